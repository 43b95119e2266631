using System.Collections.Generic;

namespace BRILERO.Core.DataManager
{
    /// <summary>
    /// The result views of the data manager: the snapshots and the data-logger records.
    /// </summary>
    public static class DataManagers
    {
        /// <summary>
        /// The views (null until StartInitializer).
        /// </summary>
        public static List<IDataView> Views { get; private set; }

        /// <summary>
        /// Builds the views, named in the current language.
        /// </summary>
        public static void StartInitializer()
        {
            Views = new List<IDataView>
            {
                new FolderDataView(Resources.StringsManager.GetString("Snapshot"), FilePath.Snapshots),
                new FolderDataView(Resources.StringsManager.GetString("DataLogger"), FilePath.DataLoggerHeader, FilePath.DataLoggerData, FilePath.DataLoggerImage),
            };
        }
    }
}
