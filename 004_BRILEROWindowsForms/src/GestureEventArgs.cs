/*
 * Carries an X/Y position for gesture events, and both coordinates can be changed after
 * construction.
 */
namespace BRILERO.Windows.Forms
{
    public class GestureEventArgs : System.EventArgs
    {
        #region Member

        private int cx;
        private int cy;
        #endregion

        #region Constructor

        public GestureEventArgs(int x, int y) {
            X = x;
            Y = y;
        }

        /// <summary>
        /// A single shared instance at (-1, -1) that hides System.EventArgs.Empty, so a change made
        /// through X or Y is seen by every user of Empty.
        /// </summary>
        static public readonly new GestureEventArgs Empty = new GestureEventArgs(-1, -1);
        #endregion

        #region Property

        public int X {
            get { return cx; }
            set { cx = value; }
        }

        public int Y {
            get { return cy; }
            set { cy = value; }
        }
        #endregion

    }
}
