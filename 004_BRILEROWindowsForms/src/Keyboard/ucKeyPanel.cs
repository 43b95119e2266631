using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BRILERO.Windows.Forms.Keyboard
{
    /// <summary>
    /// One page of the full keyboard: its keys by row (1 to 4), drawn from the panel's images
    /// (cut out per key) with the key labels on top, and hit-tested to key codes.
    /// </summary>
    public abstract class ucKeyPanel
    {
        #region Fields
        private readonly Image normalImage;
        private readonly Image activeImage;
        private readonly Image disableImage;
        private ucKeyButton pressed = null;
        private static readonly Font labelFont = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);
        #endregion

        #region Properties
        /// <summary>
        /// The keys by row, 1 (top) to 4 (bottom), left to right.
        /// </summary>
        protected Dictionary<int, List<ucKeyButton>> KeyButtons { get; set; }

        /// <summary>
        /// The panel shows the language switch key (set at construction).
        /// </summary>
        public bool IsSupportLanguageChange { get; private set; }

        public bool IsChineseInput { get; set; }
        #endregion

        #region Methods
        protected ucKeyPanel(bool isSupportCH, bool isChinese, Image normal, Image active, Image disable)
        {
            IsSupportLanguageChange = isSupportCH;
            IsChineseInput = isChinese;
            normalImage = normal;
            activeImage = active;
            disableImage = disable;
        }

        /// <summary>
        /// Builds KeyButtons.
        /// </summary>
        protected abstract void InitialPanelKeys();

        /// <summary>
        /// Called when the panel becomes current, with the input language.
        /// </summary>
        public virtual void RefreshPanelKey(bool isChineseInput)
        {
            IsChineseInput = isChineseInput;
        }

        private ucKeyButton KeyAt(int x, int y)
        {
            foreach (List<ucKeyButton> row in KeyButtons.Values)
                foreach (ucKeyButton key in row)
                    if (key.Rectangle.Contains(x, y))
                        return key;
            return null;
        }

        /// <summary>
        /// The code of the key at the point; 0 where there is none.
        /// </summary>
        public int GetKeycode(int x, int y)
        {
            ucKeyButton key = KeyAt(x, y);
            return key == null ? 0 : key.KeyCode;
        }

        /// <summary>
        /// The code of the key in a zero-based row and column; 0 outside the rows.
        /// </summary>
        public int GetSelectedKeycode(int row, int col)
        {
            List<ucKeyButton> keys;
            if (!KeyButtons.TryGetValue(row + 1, out keys) || col < 0 || col >= keys.Count)
                return 0;
            return keys[col].KeyCode;
        }

        /// <summary>
        /// Draws the pressed key active.
        /// </summary>
        public void OnMouseDown(Graphics g, int x, int y)
        {
            pressed = KeyAt(x, y);
            if (pressed != null)
                DrawKey(g, pressed, true, false);
        }

        /// <summary>
        /// Draws the pressed key normal again; returns its code when released on it, else 0.
        /// </summary>
        public int OnMouseUp(Graphics g, int x, int y)
        {
            ucKeyButton down = pressed;
            pressed = null;
            if (down == null)
                return 0;
            DrawKey(g, down, false, false);
            return down == KeyAt(x, y) ? down.KeyCode : 0;
        }

        /// <summary>
        /// Draws every key; with selected, frames the key in the zero-based row and column.
        /// </summary>
        public void OnPaint(Graphics g, bool selected, int row, int col)
        {
            foreach (KeyValuePair<int, List<ucKeyButton>> r in KeyButtons)
                for (int i = 0; i < r.Value.Count; i++)
                    DrawKey(g, r.Value[i], false, selected && r.Key == row + 1 && i == col);
        }

        private void DrawKey(Graphics g, ucKeyButton key, bool active, bool selected)
        {
            Image image = active ? activeImage : normalImage ?? disableImage;
            Rectangle rect = key.Rectangle;
            Color back = active ? global::Resources.ThemesManager.Theme.ButtonActivedBackClr : global::Resources.ThemesManager.Theme.KeyPadTextBackColor;
            SelreFen.OS.Native.RoundRect(g, DashStyle.Solid, 1, back, back, rect, 8, 8);
            if (image != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, image, rect, rect);
            GraphicsHelper.DrawString(g, key.Label, labelFont, global::Resources.ThemesManager.Theme.KeyPadTextColor, rect, Alignment.MiddleCenter, true);
            if (selected)
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, global::Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr, rect, 8, 8);
        }
        #endregion
    }
}
