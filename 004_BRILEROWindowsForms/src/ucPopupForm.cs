using System;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    /// <summary>
    /// A popup (option list, menu) shown over a control's form; it hides when it loses focus.
    /// </summary>
    public class ucPopupForm : ucForm
    {
        public ucPopupForm()
        {
            StatusBarVisible = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Shows the popup owned by the form of the control it belongs to.
        /// </summary>
        public void Show(Control anchor)
        {
            Form owner = anchor as Form ?? anchor.FindForm();
            if (owner != null && Owner != owner)
                Owner = owner;
            Show();
            Activate();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (Visible)
                Hide();
        }
    }
}
