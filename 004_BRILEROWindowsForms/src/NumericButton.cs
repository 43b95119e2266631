/*
 * Holds one numeric pad key: its text, its Keys value, its rectangle, its enabled and visible
 * flags, and a normal and an active image. The button owns both images, so an Image set here is
 * disposed along with the button and can't be used by other owners afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BRILERO.Windows.Forms
{
    public class NumericButton : IDisposable
    {
        private string _text = string.Empty;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private Rectangle _clientRectangle = new Rectangle(0, 0, 0, 0);
        public Rectangle ClientRectangle
        {
            get { return _clientRectangle; }
            set { _clientRectangle = value; }
        }

        private bool _Enabled = true;
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        private bool _visible = true;
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        private Keys _key = Keys.D0;
        public Keys Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private Image image = null;
        public Image Image
        {
            get { return image; }
            set { image = value; }
        }

        private Image activeImage = null;
        public Image ActiveImage
        {
            get { return activeImage; }
            set { activeImage = value; }
        }

        public NumericButton(string text, Keys key)
        {
            Text = text;
            Key = key;
        }

        bool disposed = false;
        /// <summary>
        /// The finalizer passes false, so only the flag is set; the images are managed objects that
        /// may already have been finalized.
        /// </summary>
        ~NumericButton()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose do nothing, so the images are not disposed twice.
            if (disposed) return;
            // Each image field is set to null after disposal, so the getters return null rather
            // than a disposed Image.
            if (disposing)
            {
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }
                if (activeImage != null)
                {
                    activeImage.Dispose();
                    activeImage = null;
                }
                _text = string.Empty;
            }

            disposed = true;
        }
    }
}
