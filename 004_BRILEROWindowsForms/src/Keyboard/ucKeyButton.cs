using System.Drawing;

namespace BRILERO.Windows.Forms.Keyboard
{
    /// <summary>
    /// One key of a keyboard panel: its type, character and place on the 480 x 350 panel.
    /// </summary>
    public class ucKeyButton
    {
        public ucKeyType KeyType { get; private set; }
        public char Key { get; private set; }
        public Rectangle Rectangle { get; private set; }

        public ucKeyButton(ucKeyType keyType, char key, Rectangle rectangle)
        {
            KeyType = keyType;
            Key = key;
            Rectangle = rectangle;
        }

        /// <summary>
        /// The key code ucKeypad decodes: character bytes swapped in the high half, type bytes
        /// swapped in the low half ('\r' of type 1 gives 0x0D000100).
        /// </summary>
        public int KeyCode
        {
            get
            {
                int t = (int)KeyType;
                return ((Key & 0xFF) << 24) | (((Key >> 8) & 0xFF) << 16) | ((t & 0xFF) << 8) | ((t >> 8) & 0xFF);
            }
        }

        /// <summary>
        /// The text drawn on the key.
        /// </summary>
        public string Label
        {
            get
            {
                switch (Key)
                {
                    case '\b': return "Del";
                    case ' ': return "Space";
                    case '\r': return "Enter";
                    case '\x0F': return "Shift";
                    case '\x10': return "123";
                    case '\x11': return "EN";
                    case '\x12': return "ABC";
                    case '\x13': return "#+=";
                    case '\x14': return "1/2";
                    default: return Key < ' ' ? string.Empty : Key.ToString();
                }
            }
        }
    }
}
