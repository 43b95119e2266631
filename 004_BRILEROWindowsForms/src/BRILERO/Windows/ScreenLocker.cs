using System;

namespace BRILERO.Windows
{
    /// <summary>
    /// The screen lock: while Locked, the instrument's screen takes no input but the unlock
    /// button of the control centre.
    /// </summary>
    public class ScreenLocker
    {
        public static readonly ScreenLocker Entity = new ScreenLocker();

        /// <summary>
        /// Whether the lock may be used at all.
        /// </summary>
        public bool Enabled { get; set; } = true;

        private bool locked = false;
        public bool Locked
        {
            get { return locked; }
            set
            {
                if (locked != value)
                {
                    locked = value;
                    if (LockedChanged != null)
                        LockedChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raised when Locked changes, for the screen that shows or hides the lock.
        /// </summary>
        public event EventHandler LockedChanged;
    }
}
