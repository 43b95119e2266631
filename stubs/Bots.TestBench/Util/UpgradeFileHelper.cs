// Stand-in for Bots.TestBench.Util.UpgradeFileHelper, the client of the remote upgrade file service. There is
// no such server here: a "file:" service path (or a plain folder) is taken as the service's file store.
using System;
using System.IO;
using System.Linq;
using Bots.TestBench.Device.Upgrade;
using Newtonsoft.Json;

namespace Bots.TestBench.Util
{
    /// <summary>
    /// Lists the upgrade files of the remote file service and fetches one.
    /// </summary>
    public static class UpgradeFileHelper
    {
        /// <summary>
        /// JSON list ({FileGUID, FileFullName, CreateTime}) of the files with extension in folder dir of the
        /// service; empty when the service is not reachable. The other query fields are not used here.
        /// </summary>
        public static string GetFiles(string userName, string password, string servicePath, string fileName, string dir, string extension,
            string p7, string p8, string p9, string p10, string p11, string p12, string p13)
        {
            Uri uri;
            if (!Uri.TryCreate(servicePath, UriKind.Absolute, out uri) || !uri.IsFile)
            {
                return string.Empty;
            }
            string folder = Path.Combine(uri.LocalPath, dir.Replace('\\', Path.DirectorySeparatorChar));
            if (!Directory.Exists(folder))
            {
                return string.Empty;
            }
            return JsonConvert.SerializeObject(Directory.GetFiles(folder, "*" + extension).OrderBy(f => f, StringComparer.Ordinal).Select(f => new
            {
                FileGUID = Path.Combine(dir, Path.GetFileName(f)).Replace('\\', '/'),
                FileFullName = Path.GetFileName(f),
                CreateTime = File.GetLastWriteTime(f)
            }));
        }

        /// <summary>
        /// Fetches the package the file's download address names (the part after api/upgradeFile/Download/) from the
        /// service into the file's cache folder (under the program's folder); gives its path, null when there is none.
        /// </summary>
        public static string Download(UpgradeFile file)
        {
            const string marker = "api/upgradeFile/Download/";
            int at = file.RemoteFilePath.IndexOf(marker);
            Uri uri;
            if (at < 0 || !Uri.TryCreate(file.RemoteServicePath, UriKind.Absolute, out uri) || !uri.IsFile)
            {
                return null;
            }
            string source = Path.Combine(uri.LocalPath, file.RemoteFilePath.Substring(at + marker.Length).Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(source))
            {
                return null;
            }
            string cache = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file.LocalCachePath ?? string.Empty);
            Directory.CreateDirectory(cache);
            string package = Path.Combine(cache, Path.GetFileName(source));
            File.Copy(source, package, true);
            return package;
        }
    }
}
