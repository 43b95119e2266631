using System;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// A file of the remote upgrade file service, as its JSON list gives it.
    /// </summary>
    public class RemoteUpgradeFileDTO
    {
        /// <summary>
        /// The file's id in its download address.
        /// </summary>
        public string FileGUID { get; set; }

        /// <summary>
        /// File name.
        /// </summary>
        public string FileFullName { get; set; }

        /// <summary>
        /// Upload time.
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
