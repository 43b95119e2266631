using System;

namespace BRILERO.Application.Models
{
    /// <summary>
    /// The state of a whole deployment operation.
    /// </summary>
    public class DescentResultModel
    {
        public Guid OperationUid { get; set; }

        public bool Completed { get; set; }
    }
}
