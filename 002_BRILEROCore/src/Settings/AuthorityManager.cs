using System.Security.Cryptography;
using System.Text;
using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// The service passwords, read from Authority.Config under the profiles config folder
    /// ("[Passwords]": FacturerAdmin, Engineer, and Data as an MD5 hex digest). The instrument ships
    /// the file without values; a password that is not set is null and matches nothing.
    /// </summary>
    public class AuthorityManager
    {
        #region 常量
        private static readonly string PasswordSection = "Passwords";
        #endregion

        #region 静态属性
        /// <summary>
        /// The manufacturer administrator password (null when not set).
        /// </summary>
        public static string FacturerAdminPassword
        {
            get { return Read("FacturerAdmin"); }
        }

        /// <summary>
        /// The engineer password (null when not set).
        /// </summary>
        public static string EngineerPassword
        {
            get { return Read("Engineer"); }
        }

        /// <summary>
        /// MD5 hex digest of the data password (null when not set).
        /// </summary>
        public static string DataPassword
        {
            get { return Read("Data"); }
        }
        #endregion

        #region 方法
        private static string Read(string key)
        {
            iProfile profile = new iProfile(string.Format("{0}\\Authority.Config", FilePath.Profiles_Config));
            string value = profile.GetValue(PasswordSection, key);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// The MD5 hex digest (upper case) of the UTF-8 text.
        /// </summary>
        public static string GetPasswordMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty))) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
        #endregion
    }
}
