using BRILERO.Core.Settings;

namespace BRILERO.SCPI
{
    /// <summary>
    /// The language the instrument shows, as SYSTem:LANGuage reads and sets it.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The name of the current language, e.g. "en-US".
        /// </summary>
        public static string GetCurrentLanguageName()
        {
            return BRILEROHost.CurrentLanguage;
        }

        /// <summary>
        /// Stores the language the instrument starts in.
        /// </summary>
        public static void SetCurrentLanguageName(string name)
        {
            BRILEROHost.CurrentLanguage = name;
        }
    }
}
