/*
 * Carries a progress percentage and a caller-supplied object, both fixed at construction and
 * exposed read-only.
 */
namespace BRILERO.Windows.ComponentModel
{
    public class ProgressChangedEventArgs : System.EventArgs
    {

        private readonly int mProgressPercent;
        private readonly object mUserState;

        /// <summary>
        /// No range check is made, so a percentage outside 0 to 100 is stored as given.
        /// </summary>
        public ProgressChangedEventArgs(int aProgressPercent, object aUserState)
        {
            mProgressPercent = aProgressPercent;
            mUserState = aUserState;
        }

        public int ProgressPercentage
        {
            get { return mProgressPercent; }
        }

        public object UserState
        {
            get { return mUserState; }
        }
    }
}
