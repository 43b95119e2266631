/*
 * Base class for borderless 480x800 themed forms that paint themselves from one cached bitmap. The
 * bitmap is built on first paint, either from Image or from BackColor with an optional border
 * line, and is then reused. The default background erase is suppressed, so only this bitmap is
 * drawn. Layout suspension is replaced by turning window redrawing off and on, and the form
 * disposes its font, image and cached bitmap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

using SelreFen.OS;

using BRILERO.Core.Platform;
using BRILERO.Windows.Forms;

namespace App.Shuttingdown
{
    public class ucForm : global::System.Windows.Forms.Form
    {
        protected static readonly bool IsDesignMode = SelreFen.OS.Utility.IsDesignTime;
        private bool _border = false;
        public bool Border
        {
            get {
                return this._border;
            }
            set {
                this._border = value;
            }
        }
        #region Serializable properities
        /// <summary>
        /// Lets the designer persist Border only when it is true, the non-default value.
        /// </summary>
        private bool ShouldSerializeBorder()
        {
            return this._border;
        }

        private System.Drawing.Font font = new System.Drawing.Font("Lucida Sans Unicode", 12f, System.Drawing.FontStyle.Bold);
        public override System.Drawing.Font Font
        {
            get
            {
                return this.font;
            }
            // At run time a replaced font is disposed. Assigning the same instance again is
            // skipped, so a font still in use is not disposed. In design mode the old font is left
            // alone.
            set
            {
                if (IsDesignMode)
                {
                    this.font = value;
                }
                else if (!object.ReferenceEquals(this.font, value))
                {
                    Font old = this.font;
                    this.font = value;
                    if (old != null)
                    {
                        old.Dispose();
                        old = null;
                    }
                }
            }
        }
        #endregion

        private System.Drawing.Image image = null;
        private System.Drawing.Bitmap background = null;

        public ucForm()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (background != null)
                    {
                        background.Dispose();
                        background = null;
                    }
                    if (image != null)
                    {
                        image.Dispose();
                        image = null;
                    }
                    // The font is not disposed in design mode, which matches the Font setter.
                    if (!IsDesignMode && font!=null)
                    {
                        font.Dispose();
                        font = null;
                    }
                }
            }
            catch
            { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Hides Control.SuspendLayout and applies only through a ucForm-typed reference. It stops
        /// window redrawing with WM_SETREDRAW instead of deferring layout. Reading Handle creates
        /// the window handle if none exists yet.
        /// </summary>
        public new void SuspendLayout()
        {
            if (!IsDesignMode)
            {
                Native.SendMessage(this.Handle, WM.SETREDRAW, System.IntPtr.Zero, System.IntPtr.Zero);
            }
        }

        public new void ResumeLayout()
        {
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Redrawing is turned back on. When performLayout is true, a WM_PAINT is sent directly so
        /// the window repaints at once.
        /// </summary>
        public new void ResumeLayout(bool performLayout)
        {
            if (!IsDesignMode)
            {
                Native.SendMessage(this.Handle, WM.SETREDRAW, new System.IntPtr(1), System.IntPtr.Zero);
                if (performLayout)
                {
                    Native.SendMessage(this.Handle, WM.PAINT, System.IntPtr.Zero, System.IntPtr.Zero);
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = global::Resources.ThemesManager.Theme.FormBackColor;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucForm";
            this.ResumeLayout(false);
        }

        public System.Drawing.Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }
        public System.Drawing.Image Background
        {
            get
            {
                // Built once at the form's size at that moment. Nothing in this class rebuilds it
                // when Image, Border or size change later.
                if (background == null)
                {
                    background = new Bitmap(this.Width,this.Height);
                    Graphics graphics;
                    if (this.image != null)
                    {
                        graphics = Graphics.FromImage(background);
                        graphics.DrawImage(this.image, 0, 0);
                        graphics.Dispose();
                    }
                    else
                    {
                        graphics = Graphics.FromImage(background);
                        graphics.Clear(this.BackColor);
						if (this.Border) GraphicsHelper.DrawRectangle(graphics, new Pen(global::Resources.ThemesManager.Theme.LineClr, 2), this.ClientRectangle);
						graphics.Dispose();
                    }
                }
                return background;
            }
        }
        protected override void OnPaint(global::System.Windows.Forms.PaintEventArgs e)
        {
            if (this.Background != null)
            {
                e.Graphics.DrawImage(this.Background, 0, 0, new Rectangle(0, 0, background.Width, background.Height), GraphicsUnit.Pixel);
            }
            else
            {
                Pen pen = new Pen(global::Resources.ThemesManager.Theme.LineClr);
                e.Graphics.DrawRectangle(pen, this.ClientRectangle);
                pen.Dispose();
            }

        }
        /// <summary>
        /// Left empty so the default erase does not paint over the screen before OnPaint draws the
        /// full bitmap.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {

        }

    }

}
