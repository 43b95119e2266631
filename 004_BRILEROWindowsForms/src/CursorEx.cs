using System.Windows.Forms;
using SelreFen.OS;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// Cursor
    /// </summary>
    public sealed class CursorEx
    {
        /// <summary>
        /// Display the cursor.
        /// </summary>
        public static void Show()
        {
            // Repeats until the returned display count is non-negative, so any number of earlier
            // hides is undone.
            while (Native.ShowCursor(true) < 0)
            { 
            }
        }

        /// <summary>
        /// Hide the cursor.
        /// </summary>
        public static void Hide()
        {
            // Repeats until the count drops below zero, so any number of earlier shows is undone.
            while (Native.ShowCursor(false) >= 0)
            { 
            }
        }
    }
}
