/*
 * Carries a virtual-key code and a modifier value for a key event, with a Handled flag listeners
 * can set. Both codes are fixed at construction; Empty is a shared sentinel instance.
 */
using System;
using System.Windows.Forms;

using SelreFen.OS;

namespace BRILERO.Windows.Forms
{
    public class XKeyEventArgs: EventArgs
    {
        /// <summary>
        /// Shared sentinel with key and modifier 0; IsNullOrEmpty recognises it by reference only.
        /// </summary>
        public static readonly XKeyEventArgs Empty = new XKeyEventArgs(0, 0);

        public Keys KeyCode
        {
            get { return (Keys)VK; }
        }

        private int vk;
        public int VK
        {
            get { return vk; }
            private set { vk = value; }
        }

        public XKeyEventArgs(int vk, int modifier)
        {
            this.VK = vk;
            this.Modifier = modifier;
        }

        private bool handled;
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        private int modifier;
        public int Modifier
        {
            get { return modifier; }
            private set { modifier = value; }
        }

        public static bool IsNullOrEmpty(XKeyEventArgs e)
        {
            // Reference comparison: a separately constructed instance with key 0 and modifier 0 is
            // not treated as empty.
            return e == null || e == XKeyEventArgs.Empty;
        }        
    }
}
