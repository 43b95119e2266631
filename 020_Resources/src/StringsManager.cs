/*
 * Static facade over one shared StringResourceManager rooted at a "lang" folder beside the
 * executing assembly; each member forwards to it, so SetCurrentLanguage changes later lookups
 * process-wide.
 */
using System;
using System.IO;
using System.Reflection;
using SelreFen.Resources.Strings;

namespace Resources
{
    public class StringsManager
    {
        /// <summary>
        /// Joined with a backslash, so an assembly in C:\app gives C:\app\lang.
        /// </summary>
        public static readonly string LangRootPath = string.Format(@"{0}\lang",
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        /// <summary>
        /// Must stay below LangRootPath, since static initializers run in text order.
        /// </summary>
        private static readonly StringResourceManager StrResMgr = new StringResourceManager(LangRootPath);

        public static string GetString(string name)
        {
            return StrResMgr.GetString(name);
        }

        public static void SetCurrentLanguage(string langName)
        {
            StrResMgr.SetCurrentLanguage(langName);
        }

        public static StringResource GetCurrentStringResource()
        {
            return StrResMgr.CurrentStringResource;
        }

        public static StringResource LoadStringResourceInfo(string langName)
        {
            return StrResMgr.LoadStringResourceInfo(langName);
        }

        public static bool IsSimplifiedChinese
        {
            // False when no language is loaded; "ZH-cn" also matches.
            get{return StrResMgr.CurrentStringResource == null ? false: 
                "zh-CN".Equals(StrResMgr.CurrentStringResource.LangName, 
                StringComparison.OrdinalIgnoreCase);
                }
        }
    }
}
