/*
 * Implements a touch keypad control that draws sixteen keys itself and edits the text of an
 * attached ucTextBox, including scientific notation with an exponent part. Resizing re-lays out
 * the grid and rebuilds the backspace and enter glyph bitmaps. OnPaint draws the resting keys into
 * an off-screen bitmap. A press is handled across two events: OnMouseDown records the hit key and
 * paints it in the active colours, and OnMouseUp applies the key only if the release lands on that
 * same key, then repaints it in the resting look. The Style property enables or disables the sign
 * and decimal keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace BRILERO.Windows.Forms
{
    public class ucScientificNumericKeypad : ucBaseControl
    {
        #region vars

        /// <summary>
        /// These theme colours are static and are read once, when the type is first used, so a
        /// theme change made later does not reach this keypad.
        /// </summary>
        private static Color BtnActiveBackColor = Resources.ThemesManager.Theme.ActiveButtonColor;
        private static Color BtnActiveBorderColor = Resources.ThemesManager.Theme.ButtonActivedBorderClr;
        private static Color BtnBackColor = Resources.ThemesManager.Theme.KeyPadTextBackColor;
        private static Color TextColor = Resources.ThemesManager.Theme.KeyPadTextColor;
        private static Color BtnBorderColor = Resources.ThemesManager.Theme.KeyPadBackColor;
        private static Color ActivedTextColor = Resources.ThemesManager.Theme.ActivedTextClr;

        /// <summary>
        /// Last size that was laid out, so InitializeComponents can skip work when the size has not
        /// changed.
        /// </summary>
        private Size oldSize = new Size(0, 0);

        /// <summary>
        /// The index order matters: Style, the layout code and the image rebuilding address keys by
        /// position (10 sign, 11 decimal, 12 backspace, 13 clear, 14 exponent, 15 enter). The
        /// backspace and enter keys have empty text because they are shown through generated images
        /// instead.
        /// </summary>
        private NumericButton[] _buttons = new NumericButton[]
        {
            new NumericButton("1", Keys.D1),
            new NumericButton("2", Keys.D2),
            new NumericButton("3", Keys.D3),
            new NumericButton("4", Keys.D4),
            new NumericButton("5", Keys.D5),
            new NumericButton("6", Keys.D6),
            new NumericButton("7", Keys.D7),
            new NumericButton("8", Keys.D8),
            new NumericButton("9", Keys.D9),
            new NumericButton("0", Keys.D0),
            new NumericButton("+/-", Keys.Subtract),
            new NumericButton(".", Keys.Decimal),
            new NumericButton("", Keys.Back),
            new NumericButton("C", Keys.Clear),
            new NumericButton("Exp", Keys.E),
            new NumericButton("", Keys.Enter)
        };

        #endregion

        #region events declaration

        /// <summary>
        /// Raised from OnMouseUp when the enter key is released, after OnPadKeyPressed has fired
        /// for that key.
        /// </summary>
        public event OnPadEnterEventHandler OnPadEnter;
        /// <summary>
        /// Raised for every completed key press, before the attached text box is edited, and even
        /// when no text box is attached.
        /// </summary>
        public event OnPadKeyPressedHandler OnPadKeyPressed;

        #endregion

        #region properties

        /// <summary>
        /// Target of all editing; while it is null, key presses still raise events but change no
        /// text.
        /// </summary>
        private ucTextBox textBox = null;
        
        public ucTextBox TextBox
        {
            get { return textBox; }
            set { textBox = value;}
        }

        [Bindable(false)]
        public override string Text
        {
            // Reads and writes are forwarded to the attached text box. With no box attached the
            // getter returns an empty string and the setter discards the value, so the editing
            // code in OnMouseUp sees an empty text.
            get { if (textBox != null) return textBox.Text; else return string.Empty; }
            set
            {
                if (textBox != null)
                {
                    textBox.Text = value;
                }
            }
        }
        private bool ShouldSerializeEditBox()
        {
            return textBox != null;
        }

        /// <summary>
        /// Fallback face for keys without their own image. It is also baked into the backspace and
        /// enter bitmaps when they are built, so after a change those two keys show it only once
        /// the layout is rebuilt, which happens on a size change.
        /// </summary>
        private Image image = null;
        public Image Image
        {
            get { return image; }
            set { image = value; Refresh(); }
        }
        private bool ShouldSerializeImage()
        {
            return Image != null;
        }

        /// <summary>
        /// Pressed face for keys without their own active image. Unlike Image, setting it does not
        /// repaint the control.
        /// </summary>
        private Image activeImage = null;
        public Image ActiveImage
        {
            get { return activeImage; }
            set { activeImage = value; }
        }
        private bool ShouldSerializeActiveImage()
        {
            return activeImage != null;
        }

        /// <summary>
        /// Double is the default, which is why ShouldSerializeStyle below only persists the other
        /// values.
        /// </summary>
        private TextStyle _PadStyle = TextStyle.Double;
        public TextStyle Style
        {
            get { return _PadStyle; }
            set
            {
                _PadStyle = value;
                if (value == TextStyle.Integer)
                {
                    // Integer disables both sign and decimal. IPAddress disables only the sign and
                    // enables the decimal key. Exp is never disabled here.
                    _buttons[10].Enabled = _buttons[11].Enabled = false;
                }
                else if (value == TextStyle.IPAddress)
                {
                    _buttons[10].Enabled = false;
                    _buttons[11].Enabled = true;
                }
                else
                {
                    _buttons[10].Enabled = _buttons[11].Enabled = true;
                }
                // Refresh repaints so that disabled keys switch to the disabled text colour at
                // once.
                Refresh();
            }
        }
        private bool ShouldSerializeStyle()
        {
            return Style != TextStyle.Double;
        }

        /// <summary>
        /// True once the text holds an 'E'. That letter only comes from the exponent key, so this
        /// flag decides whether the sign key toggles the whole number or only the exponent.
        /// </summary>
        private bool isExponent
        {
            get
            {
                return Text.Contains('E');
            }
        }
        #endregion

        public ucScientificNumericKeypad()
            : base()
        {
            BackColor = BRILERO.Windows.Forms.Resources.ThemesManager.Theme.DiaglogBackClr;
            // Records the starting size so that a first resize to the same size does not trigger a
            // layout.
            oldSize = Size;
            Font = new Font("Lucida Sans Unicode", 24, FontStyle.Regular);
        }

        protected override void OnResize(EventArgs e)
        {
            // Layout runs before the base handler and the invalidate, so the next paint already
            // uses the new key rectangles.
            InitializeComponents();
            base.OnResize(e);
            Invalidate();
        }

        private void InitializeComponents()
        {
            // Outside design mode, layout is skipped until the control sits under a top-level
            // window, and also when the size is unchanged. In the designer the layout always runs.
            if (!IsDesignMode && (TopLevelControl == null || (oldSize.Width == Size.Width && oldSize.Height == Size.Height))) 
                return;

            oldSize.Width = Size.Width;
            oldSize.Height = Size.Height;

            // Gaps grow with the control, about one eighty-eighth of each dimension, rounded up.
            // For example, 352 by 264 gives a margin of 4 and a topMargin of 3.
            int margin = (int)Math.Ceiling(Width / 88f);
            int topMargin = (int)Math.Ceiling(Height / 88f);

            // Each cell is a quarter of what remains after five gaps, rounded up and then made
            // even. With 352 by 264 the width is ceil(332 / 4) = 83, lowered to 82. The height
            // also subtracts five horizontal margins: ceil(244 / 4) = 61, lowered to 60.
            int width = (int)Math.Ceiling((Width - margin * 5) / 4f);
            width = width % 2 == 0 ? width : width - 1;
            int height = (int)Math.Ceiling((Height - margin * 5) / 4f);
            height = height % 2 == 0 ? height : height - 1;

            // Fixed five-pixel offset of the grid from the top-left corner.
            Point spot = new Point(5, 5);

            // Digits 1 to 9 fill a three-by-three block row by row. For i = 4 the column is 1 and
            // the row is 1, giving left = 82 + 5 + 4 = 91 in the example.
            for (int i = 0; i < 9; i++)
            {
                int left = (i % 3) * width + spot.X + (i % 3) * margin;
                int top = (i / 3) * (height) + spot.Y + (i / 3) * topMargin;

                _buttons[i].ClientRectangle = new Rectangle(left, top, width, height);
            }
            // The bottom row reads sign, 0, decimal point from left to right, in the fourth row of
            // the grid.
            _buttons[9].ClientRectangle = new Rectangle(width + spot.X + margin, (topMargin + height) * 3 + spot.Y, width, height);
            _buttons[10].ClientRectangle = new Rectangle(spot.X, (topMargin + height) * 3 + spot.Y, width, height);
            _buttons[11].ClientRectangle = new Rectangle(spot.X + (width + margin) * 2, (topMargin + height) * 3 + spot.Y, width, height);
            // The fourth column holds backspace, clear, exponent and enter from top to bottom.
            _buttons[12].ClientRectangle = new Rectangle(spot.X + (width + margin) * 3, spot.Y, width, height);
            // The old glyph bitmaps are disposed before they are replaced, because they were sized
            // for the previous layout and are created anew on every layout pass.
            if (_buttons[12].Image != null)
            {
                _buttons[12].Image.Dispose();
                _buttons[12].Image = null;
            }
            if (_buttons[12].ActiveImage != null)
            {
                _buttons[12].ActiveImage.Dispose();
                _buttons[12].ActiveImage = null;
            }
            _buttons[12].Image = CreateBackImage(_buttons[12].ClientRectangle.Width, _buttons[12].ClientRectangle.Height, false);
            _buttons[12].ActiveImage = CreateBackImage(_buttons[12].ClientRectangle.Width, _buttons[12].ClientRectangle.Height, true);

            _buttons[13].ClientRectangle = new Rectangle(spot.X + (width + margin) * 3, spot.Y + (height + topMargin), width, height);
            _buttons[14].ClientRectangle = new Rectangle(spot.X + (width + margin) * 3, spot.Y + (height + topMargin) * 2, width, height);
            // The enter key is one topMargin taller than the other keys, so it reaches further
            // down the control.
            _buttons[15].ClientRectangle = new Rectangle(spot.X + (width + margin) * 3, spot.Y + (height + topMargin) * 3, width, height + topMargin);
            if (_buttons[15].Image != null)
            {
                _buttons[15].Image.Dispose();
                _buttons[15].Image = null;
            }
            if (_buttons[15].ActiveImage != null)
            {
                _buttons[15].ActiveImage.Dispose();
                _buttons[15].ActiveImage = null;
            }
            // The enter bitmaps are built at the size of the exponent key, and the draw calls then
            // stretch them into the taller enter rectangle.
            _buttons[15].Image = CreateEnterImage(_buttons[14].ClientRectangle.Width, _buttons[14].ClientRectangle.Height, false);
            _buttons[15].ActiveImage = CreateEnterImage(_buttons[14].ClientRectangle.Width, _buttons[14].ClientRectangle.Height, true);
        }

        /// <summary>
        /// Index of the key hit by the last mouse-down, or -1 if none was hit. OnMouseUp compares
        /// against it and repaints that key.
        /// </summary>
        private int _activeIndex = -1;

        /// <summary>
        /// Paints the pressed key straight onto the screen with CreateGraphics instead of going
        /// through a paint cycle, so the highlight lasts until OnMouseUp or the next full paint
        /// draws over it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _activeIndex = -1;
            Graphics g = CreateGraphics();
            Brush backgBush = new SolidBrush(BtnActiveBackColor);
            Pen pen = new Pen(BtnActiveBorderColor);
            Brush txtBrush = new SolidBrush(ActivedTextColor);
            for (int i = 0; i < _buttons.Length; i++)
            {
                NumericButton btn = _buttons[i];
                // Disabled and hidden keys cannot be pressed, so presses on the sign or decimal
                // keys in Integer style do nothing.
                if (btn.Visible && btn.Enabled)
                {
                    // The hit test includes the right and bottom edges. Since keys are separated
                    // by margins, at most one key matches, and the loop stops at the first match.
                    if (!(e.X < btn.ClientRectangle.Left || e.X > btn.ClientRectangle.Left + btn.ClientRectangle.Width
                        || e.Y < btn.ClientRectangle.Top || e.Y > btn.ClientRectangle.Top + btn.ClientRectangle.Height))
                    {
                        _activeIndex = i;
                        if (btn.ActiveImage != null)
                        {
                            g.DrawImage(btn.ActiveImage, new Rectangle(btn.ClientRectangle.Left, btn.ClientRectangle.Top,
                            btn.ClientRectangle.Width, btn.ClientRectangle.Height), new Rectangle(0, 0, btn.ActiveImage.Width,
                            btn.ActiveImage.Height), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            g.FillRectangle(backgBush, btn.ClientRectangle);
                            g.DrawRectangle(pen, btn.ClientRectangle.Left, btn.ClientRectangle.Top,
                            btn.ClientRectangle.Width - 1, btn.ClientRectangle.Height - 1);
                            // A key without its own active image falls back to the control-wide
                            // ActiveImage, drawn over the active fill and border.
                            if (ActiveImage != null)
                                g.DrawImage(ActiveImage, new Rectangle(btn.ClientRectangle.Left, btn.ClientRectangle.Top,
                            btn.ClientRectangle.Width, btn.ClientRectangle.Height), new Rectangle(0, 0, ActiveImage.Width,
                            ActiveImage.Height), GraphicsUnit.Pixel);
                        }
                        if (!string.IsNullOrEmpty(btn.Text))
                        {
                            // The caption is centred by measuring it in the control font: left =
                            // (key width - text width) / 2.
                            SizeF size = g.MeasureString(btn.Text, Font);
                            float left = (float)(btn.ClientRectangle.Width - size.Width) / 2;
                            float top = (float)(btn.ClientRectangle.Height - size.Height) / 2;
                            g.DrawString(btn.Text, Font,
                            txtBrush,
                            btn.ClientRectangle.Left + left,
                            btn.ClientRectangle.Top + top);
                        }
                        break;
                    }
                    // The rounded outline is redrawn only for enabled, visible keys examined
                    // before the hit key. The loop breaks once the key is found.
                    GraphicsHelper.DrawRoundRect(g, btn.ClientRectangle);
                }
            }

            // Everything created above is disposed here. The pens, brushes and graphics are not
            // kept between events.
            g.Dispose();
            backgBush.Dispose(); backgBush = null;
            pen.Dispose(); pen = null;
            txtBrush.Dispose(); txtBrush = null;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Graphics g = CreateGraphics();
            Brush backgBush = new SolidBrush(BtnBackColor);
            Pen pen = new Pen(BtnBorderColor);
            Brush txtBrush = new SolidBrush(TextColor);
            for (int i = 0; i < _buttons.Length; i++)
            {
                NumericButton btn = _buttons[i];
                if (btn.Visible && btn.Enabled)
                {
                    if (!(e.X < btn.ClientRectangle.Left || e.X > btn.ClientRectangle.Left + btn.ClientRectangle.Width
                        || e.Y < btn.ClientRectangle.Top || e.Y > btn.ClientRectangle.Top + btn.ClientRectangle.Height))
                    {
                        // A key counts only if the release is on the key that was pressed.
                        // Dragging off the key cancels it, although the pressed key is still
                        // repainted below.
                        if (_activeIndex == i)
                        {
                            Utils.TouchingSound();
                            if (OnPadKeyPressed != null) OnPadKeyPressed(this, _buttons[i].Key);
                            if (textBox != null)
                            {
                                // With the text box content selected, any key except enter first
                                // clears the text, so typing replaces the selection.
                                if (textBox.TextSelected && _buttons[i].Key != Keys.Enter)
                                    Text = string.Empty;

                                if (_buttons[i].Key >= Keys.D0 &&
                                    _buttons[i].Key <= Keys.D9)
                                {
                                    // A lone "0" is replaced instead of extended, so pressing 5 on
                                    // "0" gives "5", not "05".
                                    if (Text == "0")
                                    {
                                        Text = string.Empty;
                                    }
                                    // Digits stop at the text box MaxLength. Other keys below do
                                    // not check it, so sign, point or exponent text can go past
                                    // it.
                                    if (Text.Length < textBox.MaxLength)
                                    {
                                        Text += _buttons[i].Text;
                                    }
                                }
                                else if (_buttons[i].Key == Keys.Clear)
                                {//input "C"
                                    Text = string.Empty;
                                }
                                else if (_buttons[i].Key == Keys.Back)
                                {//input "Backspace"
                                    // Backspace on an empty text does nothing, and otherwise
                                    // removes one character at a time from the end.
                                    if (Text.Length > 0)
                                    {
                                        Text = Text.Remove(Text.Length - 1, 1);
                                    }
                                }
                                else if (_buttons[i].Key == Keys.Decimal)
                                {
                                    // Outside IP address style, only one point is allowed in the
                                    // whole text, exponent included. After "12.E+" a decimal press
                                    // does nothing.
                                    if (Style == TextStyle.IPAddress || Text.IndexOf('.') == -1)
                                    {
                                        Text += ".";
                                    }
                                }
                                else if (_buttons[i].Key == Keys.Subtract)
                                {
                                    // Before an exponent exists, the sign key toggles a leading
                                    // minus: "" or "0" becomes "-", "-5" becomes "5", and "5"
                                    // becomes "-5".
                                    if (!isExponent)
                                    {
                                        if (Text.Length>0)
                                        {
                                            if(Text=="0")
                                            {
                                                Text="-";
                                            }
                                            else if (Text[0] == '-')
                                            {
                                                Text = Text.Remove(0, 1);
                                            }
                                            else
                                            {
                                                Text = Text.Insert(0, "-");
                                            }
                                        }
                                        else
                                        {
                                            Text = "-";
                                        }
                                    }
                                    else 
                                    {
                                        // After the exponent key, the part after 'E' is edited.
                                        // "1.E+" becomes "1.E-", "1.E-3" becomes "1.E+3", and a
                                        // bare "1.E3" becomes "1.E-3". If nothing follows 'E', for
                                        // example after backspacing the '+', a '-' is added.
                                        string[] strArray = Text.Split('E');
                                        if ( strArray[1].Length == 0)
                                        {
                                            Text += '-';
                                        }
                                        else if (strArray[1][0] == '-')
                                        {
                                                Text = strArray[0] + 'E' + strArray[1].Replace('-', '+');
                                        }
                                        else if (strArray[1][0] == '+')
                                        {
                                            Text = strArray[0] + 'E' + strArray[1].Replace('+', '-');
                                        }
                                        else
                                        {
                                            Text = strArray[0] + "E-" + strArray[1];
                                        }
                                    }
                                }
                                else if (_buttons[i].Key == Keys.Enter)
                                {
                                    // Enter only raises the event. The text is left as it is and
                                    // is not validated.
                                    if (OnPadEnter != null)
                                    {
                                        OnPadEnter(this, EventArgs.Empty);
                                    }
                                }
                                else if (_buttons[i].Key == Keys.E)
                                {//科学计数
                                    // Only one exponent can be added. The mantissa gets a point
                                    // first if it has none, so "12" becomes "12.E+", "1.5" becomes
                                    // "1.5E+", and an empty text becomes ".E+".
                                    if (!isExponent)
                                    {
                                        if (Text.IndexOf('.') == -1)
                                        {
                                            Text += ".";
                                        }
                                        Text += "E+";
                                    }
                                }

                            }
                        }
                        break;
                    }
                }
            }
            // The pressed key goes back to its resting look even when the release was elsewhere.
            // The order here matches OnPaint: image or fallback Image or fill, then caption, then
            // rounded outline.
            if (_activeIndex >= 0 && _activeIndex < _buttons.Length)
            {
                if (_buttons[_activeIndex].Image != null)
                {
                    g.DrawImage(_buttons[_activeIndex].Image, new Rectangle(_buttons[_activeIndex].ClientRectangle.Left, _buttons[_activeIndex].ClientRectangle.Top,
                    _buttons[_activeIndex].ClientRectangle.Width, _buttons[_activeIndex].ClientRectangle.Height), new Rectangle(0, 0, _buttons[_activeIndex].Image.Width,
                    _buttons[_activeIndex].Image.Height), GraphicsUnit.Pixel);
                }
                else
                {
                    g.FillRectangle(backgBush, _buttons[_activeIndex].ClientRectangle);
                    g.DrawRectangle(pen, _buttons[_activeIndex].ClientRectangle.Left, _buttons[_activeIndex].ClientRectangle.Top,
                    _buttons[_activeIndex].ClientRectangle.Width - 1, _buttons[_activeIndex].ClientRectangle.Height - 1);
                    if (Image != null)
                        g.DrawImage(Image, new Rectangle(_buttons[_activeIndex].ClientRectangle.Left, _buttons[_activeIndex].ClientRectangle.Top,
                    _buttons[_activeIndex].ClientRectangle.Width, _buttons[_activeIndex].ClientRectangle.Height), new Rectangle(0, 0, Image.Width,
                    Image.Height), GraphicsUnit.Pixel);
                }
                if (!string.IsNullOrEmpty(_buttons[_activeIndex].Text))
                {
                    SizeF size = g.MeasureString(_buttons[_activeIndex].Text, Font);
                    float left = (float)(_buttons[_activeIndex].ClientRectangle.Width - size.Width) / 2;
                    float top = (float)(_buttons[_activeIndex].ClientRectangle.Height - size.Height) / 2;
                    g.DrawString(_buttons[_activeIndex].Text, Font,
                    txtBrush,
                    _buttons[_activeIndex].ClientRectangle.Left + left,
                    _buttons[_activeIndex].ClientRectangle.Top + top);
                }
                GraphicsHelper.DrawRoundRect(g, _buttons[_activeIndex].ClientRectangle);
            }

            g.Dispose();
            backgBush.Dispose(); backgBush = null;
            pen.Dispose(); pen = null;
            txtBrush.Dispose(); txtBrush = null;
        }

        /// <summary>
        /// Everything is drawn into a bitmap the size of the control, which is copied to the screen
        /// in one call. Together with the empty OnPaintBackground, this means the screen is not
        /// cleared before the finished image arrives.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitmap);
            Region region = new Region(ClientRectangle);
            g.Clip = region;
            g.Clear(Resources.ThemesManager.Theme.KeyPadBackColor);
            Brush backgBush = new SolidBrush(BtnBackColor);
            Pen pen = new Pen(Resources.ThemesManager.Theme.KeyPadBackColor);
            Brush txtBrush = new SolidBrush(TextColor);
            Brush disableTxtBrush = new SolidBrush(Resources.ThemesManager.Theme.DisabledTextClr);
            for (int i = 0; i < _buttons.Length; i++)
            {
                NumericButton btn = _buttons[i];
                // Disabled keys are still drawn, with their caption in the theme disabled colour.
                if (btn.Visible)
                {
                    // Image precedence: the key's own image (backspace and enter), then the
                    // control Image, then a plain fill in the key colour.
                    if (btn.Image != null)
                    {
                        g.DrawImage(btn.Image, new Rectangle(btn.ClientRectangle.Left, btn.ClientRectangle.Top,
                            btn.ClientRectangle.Width, btn.ClientRectangle.Height), new Rectangle(0, 0, btn.Image.Width,
                            btn.Image.Height), GraphicsUnit.Pixel);
                    }
                    else if (Image != null)
                    {
                        g.DrawImage(Image, new Rectangle(btn.ClientRectangle.Left, btn.ClientRectangle.Top,
                            btn.ClientRectangle.Width, btn.ClientRectangle.Height), new Rectangle(0, 0, Image.Width,
                            Image.Height), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.FillRectangle(backgBush, btn.ClientRectangle);
                    }

                    GraphicsHelper.DrawRoundRect(g, btn.ClientRectangle);
                    // The one-pixel border is drawn in the pad background colour over the rounded
                    // outline, which visually separates neighbouring keys.
                    g.DrawRectangle(pen, btn.ClientRectangle.Left, btn.ClientRectangle.Top,
                        btn.ClientRectangle.Width - 1, btn.ClientRectangle.Height - 1);

                    if (!string.IsNullOrEmpty(btn.Text))
                    {
                        // The text is measured with the screen graphics but drawn on the bitmap
                        // graphics. Offsets are cut to whole pixels, which differs from the float
                        // positions used in the mouse handlers.
                        SizeF size = e.Graphics.MeasureString(btn.Text, Font);
                        int left = (int)((btn.ClientRectangle.Width - size.Width) / 2);
                        int top = (int)((btn.ClientRectangle.Height - size.Height) / 2);
                        g.DrawString(
                            btn.Text
                             , Font
                            , btn.Enabled ? txtBrush : disableTxtBrush,
                            btn.ClientRectangle.Left + left,
                            btn.ClientRectangle.Top + top
                        );
                    }
                }
            }

            e.Graphics.DrawImage(bitmap, 0, 0);
            g.Dispose();
            bitmap.Dispose();
            backgBush.Dispose(); backgBush = null;
            pen.Dispose(); pen = null;
            txtBrush.Dispose(); txtBrush = null;
            disableTxtBrush.Dispose(); disableTxtBrush = null;
            region.Dispose(); region = null;
        }

        #region image
        /// <summary>
        /// Builds the enter glyph, a left-pointing arrow with a short upward stroke at its right
        /// end, on the resting or active key face. Its size is fixed in pixels: the head is 8
        /// pixels deep and the shaft about 2 pixels thick, whatever the key size.
        /// </summary>
        private Image CreateEnterImage(int width, int height, bool active)
        {
            Bitmap bitmap = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(bitmap);
            Region reg = new Region(new Rectangle(0, 0, width, height));
            g.Clip = reg;
            if (active)
            {
                g.Clear(BtnActiveBackColor);
                Pen pen = new Pen(BtnActiveBorderColor);
                g.DrawRectangle(pen, 0, 0, width - 1, height - 1);
                pen.Dispose(); pen = null;
                if (ActiveImage != null)
                    g.DrawImage(ActiveImage, new Rectangle(0, 0, width, height), new Rectangle(0, 0, ActiveImage.Width,
                                    ActiveImage.Height), GraphicsUnit.Pixel);
            }
            else
            {
                g.Clear(BtnBackColor);
                Pen pen = new Pen(BtnBorderColor);
                g.DrawRectangle(pen, 0, 0, width - 1, height - 1);
                pen.Dispose(); pen = null;
                if (Image != null)
                    g.DrawImage(Image, new Rectangle(0, 0, width, height), new Rectangle(0, 0, Image.Width,
                                    Image.Height), GraphicsUnit.Pixel);
            }
            int drawWidth = 2, offsetWidth = 8;
            List<Point> ptList = new List<Point>();
            // Points go round the outline clockwise starting from the arrow tip. For an 82 by 60
            // bitmap, the tip is at (30, 30), the shaft ends at x = 51, and the upright stroke
            // rises to y = 22 with a width of 3.
            ptList.Add(new Point(bitmap.Width * 3 / 8, bitmap.Height / 2));
            ptList.Add(new Point(bitmap.Width * 3 / 8 + offsetWidth, bitmap.Height / 2 + offsetWidth - 1));
            ptList.Add(new Point(bitmap.Width * 3 / 8 + offsetWidth, bitmap.Height / 2 + drawWidth / 2));
            ptList.Add(new Point(bitmap.Width * 5 / 8, bitmap.Height / 2 + drawWidth / 2));
            ptList.Add(new Point(bitmap.Width * 5 / 8, bitmap.Height / 2 - offsetWidth));
            ptList.Add(new Point(bitmap.Width * 5 / 8 - drawWidth * 3 / 2, bitmap.Height / 2 - offsetWidth));
            ptList.Add(new Point(bitmap.Width * 5 / 8 - drawWidth * 3 / 2, bitmap.Height / 2 - drawWidth / 2));
            ptList.Add(new Point(bitmap.Width * 3 / 8 + offsetWidth, bitmap.Height / 2 - drawWidth / 2));
            ptList.Add(new Point(bitmap.Width * 3 / 8 + offsetWidth, bitmap.Height / 2 - offsetWidth - 1));

            SolidBrush brush = new SolidBrush(active ? ActivedTextColor : TextColor);
            g.FillPolygon(brush, ptList.ToArray());
            brush.Dispose(); brush = null;
            g.Dispose();
            reg.Dispose(); reg = null;

            return bitmap;
        }

        /// <summary>
        /// Builds the backspace glyph: a left-pointing outline made of a 20-pixel square with a
        /// triangular point, drawn with a 2-pixel pen, and an X inside it. The offsets are fixed in
        /// pixels and do not scale with the key.
        /// </summary>
        private Image CreateBackImage(int width, int height, bool active)
        {
            Bitmap bitmap = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(bitmap);
            Region reg = new Region(new Rectangle(0, 0, width, height));
            g.Clip = reg;
            if (active)
            {
                g.Clear(BtnActiveBackColor);
                Pen pen = new Pen(BtnActiveBorderColor);
                g.DrawRectangle(pen, 0, 0, width - 1, height - 1);
                pen.Dispose(); pen = null;
                if (ActiveImage != null)
                    g.DrawImage(ActiveImage, new Rectangle(0, 0, width, height), new Rectangle(0, 0, ActiveImage.Width,
                                    ActiveImage.Height), GraphicsUnit.Pixel);
            }
            else
            {
                g.Clear(BtnBackColor);
                Pen pen = new Pen(BtnBorderColor);
                g.DrawRectangle(pen, 0, 0, width - 1, height - 1);
                pen.Dispose(); pen = null;
                if (Image != null)
                    g.DrawImage(Image, new Rectangle(0, 0, width, height), new Rectangle(0, 0, Image.Width,
                                    Image.Height), GraphicsUnit.Pixel);
            }

            List<Point> layout = new List<Point>();
            int width1 = 10, width2 = 6;
            // For an 82 by 60 bitmap the centre is (40, 29), the point is at x = 20, the square
            // spans x 30 to 50 and y 19 to 39, and the X arms reach six pixels from the centre.
            Point center = new Point(bitmap.Width / 2 - 1, bitmap.Height / 2 - 1);
            layout.Add(new Point(center.X - 2 * width1, center.Y));
            layout.Add(new Point(center.X - width1, center.Y - width1));
            layout.Add(new Point(center.X + width1, center.Y - width1));
            layout.Add(new Point(center.X + width1, center.Y + width1));
            layout.Add(new Point(center.X - width1, center.Y + width1));
            Pen symbolPen = new Pen(active ? ActivedTextColor : TextColor, 2);
            g.DrawPolygon(symbolPen, layout.ToArray());
            g.DrawLine(symbolPen, center.X - width2, center.Y - width2, center.X + width2, center.Y + width2);
            g.DrawLine(symbolPen, center.X - width2, center.Y + width2, center.X + width2, center.Y - width2);
            symbolPen.Dispose(); symbolPen = null;
            g.Dispose();
            reg.Dispose(); reg = null;

            return bitmap;
        }

        #endregion

        /// <summary>
        /// Left empty on purpose, because OnPaint fills the whole client area from its bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Disposes the keys the control created and drops its references to the images and text
        /// box without disposing them, since those are supplied from outside. Any exception in this
        /// cleanup is swallowed, and the finally block still runs the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    image = null;
                    activeImage = null;
                    textBox = null;
                    if (_buttons != null)
                    {
                        foreach (NumericButton btn in _buttons)
                        {
                            if (btn != null)
                            {
                                btn.Dispose();
                            }
                        }
                        // The array is cleared and nulled after disposal, so later use of the
                        // buttons fails fast instead of touching disposed keys.
                        Array.Clear(_buttons, 0, _buttons.Length);
                        _buttons = null;
                    }
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
