using System.Drawing;
using BRILERO.Windows.Forms;

namespace BRILERO.Windows
{
    /// <summary>
    /// The start screen: the whole display with one line of text, shown while the program starts
    /// or resumes an interrupted update.
    /// </summary>
    public class Splash : ucForm
    {
        #region Fields
        private static Splash entity;
        private readonly ucLabel lblMessage;
        #endregion

        #region Properties
        /// <summary>
        /// The one start screen; made on first use.
        /// </summary>
        public static Splash Entity
        {
            get
            {
                if (entity == null || entity.IsDisposed)
                    entity = new Splash();
                return entity;
            }
        }
        #endregion

        #region Methods
        private Splash()
        {
            this.Text = "Splash";
            lblMessage = new ucLabel();
            lblMessage.Bounds = new Rectangle(0, 360, 480, 80);
            lblMessage.Alignment = Alignment.MiddleCenter;
            this.Controls.Add(lblMessage);
        }

        /// <summary>
        /// Shows the start screen with the message.
        /// </summary>
        public void ShowMessage(string message)
        {
            lblMessage.Text = message;
            Show();
            BringToFront();
            Refresh();
        }
        #endregion
    }
}
