using System.Collections.Generic;

namespace BRILERO.Core.DataManager
{
    /// <summary>
    /// A set of stored results (snapshots, data-logger records) the remote commands list and delete.
    /// </summary>
    public interface IDataView
    {
        /// <summary>
        /// The view's display name.
        /// </summary>
        string DMName { get; }

        /// <summary>
        /// Number of results.
        /// </summary>
        int GetResultCount();

        /// <summary>
        /// Names of up to count results from the start index, oldest first.
        /// </summary>
        List<string> GetResultInfos(int start, int count);

        /// <summary>
        /// Deletes the result of that name (without extension).
        /// </summary>
        void DeleteResult(string name);
    }
}
