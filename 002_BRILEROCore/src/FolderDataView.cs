using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRILERO.Core.DataManager
{
    /// <summary>
    /// Results stored as files: each result is named by a file of the list folder, and deleting it
    /// removes the files of that name in every folder of the view.
    /// </summary>
    public class FolderDataView : IDataView
    {
        #region 字段
        private readonly string[] folders;
        #endregion

        #region 属性
        /// <summary>
        /// The view's display name.
        /// </summary>
        public string DMName { get; private set; }
        #endregion

        #region 构造
        /// <summary>
        /// A view named name; the first folder lists the results.
        /// </summary>
        public FolderDataView(string name, params string[] folders)
        {
            DMName = name;
            this.folders = folders.Select(f => f.Replace('\\', Path.DirectorySeparatorChar)).ToArray();
        }
        #endregion

        #region 方法
        private IEnumerable<FileInfo> Results()
        {
            DirectoryInfo dir = new DirectoryInfo(folders[0]);
            return dir.Exists ? dir.GetFiles().OrderBy(f => f.LastWriteTime).ThenBy(f => f.Name) : Enumerable.Empty<FileInfo>();
        }

        /// <summary>
        /// Number of results.
        /// </summary>
        public int GetResultCount()
        {
            return Results().Count();
        }

        /// <summary>
        /// Names (without extension) of up to count results from the start index, oldest first.
        /// </summary>
        public List<string> GetResultInfos(int start, int count)
        {
            return Results().Skip(Math.Max(0, start)).Take(Math.Max(0, count)).Select(f => Path.GetFileNameWithoutExtension(f.Name)).ToList();
        }

        /// <summary>
        /// Deletes the files of that name (any extension) in every folder of the view.
        /// </summary>
        public void DeleteResult(string name)
        {
            foreach (string folder in folders.Where(Directory.Exists))
            {
                foreach (string file in Directory.GetFiles(folder, name + ".*")) File.Delete(file);
            }
        }
        #endregion
    }
}
