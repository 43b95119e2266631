/*
 * Defines the full-screen shutdown form, which places an animation and a themed caption label on
 * the borderless base form. The static ShowDialog runs an optional callback on a pool thread while
 * the form is shown modally, and the callback's result closes the form.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;

using SelreFen.OS;

namespace App.Shuttingdown
{
    public class ShuttingdownForm : ucForm
    {
        public delegate DialogResult BackgroundCallback(ShuttingdownForm form);

		private BRILERO.Windows.Forms.ucAnimation ucAnimation;
		private BRILERO.Windows.Forms.ucLabel lblShuttingdown;

        private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ucAnimation = new BRILERO.Windows.Forms.ucAnimation();
			this.lblShuttingdown = new BRILERO.Windows.Forms.ucLabel();
			this.SuspendLayout();
			// 
			// ucAnimation
			// 
			this.ucAnimation.Location = new System.Drawing.Point(190, 350);
			this.ucAnimation.Name = "ucAnimation";
			this.ucAnimation.Size = new System.Drawing.Size(100, 100);
			this.ucAnimation.TabIndex = 0;
			// 
			// lblShuttingdown
			// 
			this.lblShuttingdown.Font = new System.Drawing.Font("Lucida Sans Unicode", 25F, System.Drawing.FontStyle.Bold);
			this.lblShuttingdown.Location = new System.Drawing.Point(90, 500);
			this.lblShuttingdown.Name = "lblShuttingdown";
			this.lblShuttingdown.Size = new System.Drawing.Size(300, 60);
			this.lblShuttingdown.TabIndex = 1;
			this.lblShuttingdown.TextImageRelationStyle = BRILERO.Windows.Forms.TextImageRelationStyle.Overlay;
			// 
			// ShuttingdownForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(480, 800);
			this.Controls.Add(this.lblShuttingdown);
			this.Controls.Add(this.ucAnimation);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ShuttingdownForm";
			this.ResumeLayout(false);

		}

        public ShuttingdownForm(string text)
        {
            InitializeComponent();
            this.lblShuttingdown.Text = text;
            this.lblShuttingdown.ForeColor = global::Resources.ThemesManager.Theme.ForeColor;
        }

        public static DialogResult ShowDialog(string text, BackgroundCallback callback)
        {
            ShuttingdownForm form = new ShuttingdownForm(text);
            if (callback != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(delegate(object state)
                {
                    DialogResult res = callback(form);
                    // The result is applied on the form's UI thread. Assigning DialogResult ends
                    // the modal loop, so ShowDialog below returns that value.
                    UIHelper.UIThreadSafe(form, delegate() { form.DialogResult = res; });
                });
            }
            DialogResult result = form.ShowDialog();
            // The form is created here, so it is disposed here once the dialog closes.
            form.Dispose();
            return result;
        }


    }

}
