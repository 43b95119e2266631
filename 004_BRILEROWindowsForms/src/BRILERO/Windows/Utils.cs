using System;
using System.Drawing;
using System.Windows.Forms;
using BRILERO.Windows.Forms;

namespace BRILERO.Windows
{
    /// <summary>
    /// Touch helpers of the instrument's UI.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The folder of the running program.
        /// </summary>
        public static string StartupPath
        {
            get { return SelreFen.OS.Utility.StartupPath; }
        }

        /// <summary>
        /// The screen's rectangle (480 x 800 on the instrument).
        /// </summary>
        public static Rectangle ScreenRectangle
        {
            get { return Screen.PrimaryScreen.Bounds; }
        }

        private static bool touchEnabled = true;
        /// <summary>
        /// Whether the screen takes touch input; a popup that closes by key turns it back on.
        /// </summary>
        public static bool TouchEnabled
        {
            get { return touchEnabled; }
            set { touchEnabled = value; }
        }

        /// <summary>
        /// How many touch clicks were sounded; the instrument plays its key click here, this
        /// machine has no speaker to drive.
        /// </summary>
        public static int TouchSounds { get; private set; }

        public static void TouchingSound()
        {
            TouchSounds++;
        }

        /// <summary>
        /// Taps the control at its centre, as a finger would.
        /// </summary>
        public static void OnTouch(IntPtr handle)
        {
            Control c = Control.FromHandle(handle);
            if (c != null)
                OnTouch(handle, c.Width / 2, c.Height / 2);
        }

        /// <summary>
        /// Taps the control at a point of its client area.
        /// </summary>
        public static void OnTouch(IntPtr handle, int x, int y)
        {
            ucBaseControl c = Control.FromHandle(handle) as ucBaseControl;
            if (c != null)
                c.PerformTap(x, y);
        }
    }
}
