/*
 * Builds the first symbol page of the full keyboard. Row 1 holds brackets and math signs, row 2
 * other symbols including the euro, pound and yen signs, row 3 the shared punctuation with "1/2"
 * and Del at its ends, and row 4 "ABC", "123", space and Enter. Layout and the row 4 rebuild
 * follow the numeric page: InitialPanelKeys writes the four-key row and calls RefreshPanelKey only
 * when the language key is supported. RefreshPanelKey removes the space and language keys by
 * character before inserting the right pair.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BRILERO.Windows.Forms.Keyboard
{
    /// <summary>
    /// First page of the symbols; the first key of row 3 turns to the second page.
    /// </summary>
    internal class ucSymbolKeyPanel : ucKeyPanel
    {
        public ucSymbolKeyPanel(bool isSupportCH, bool isChinese, Image normal, Image active, Image disable)
            : base(isSupportCH, isChinese, normal, active, disable)
        {
            InitialPanelKeys();
        }

        /// <summary>
        /// Rows at y 30, 109, 188 and 267, keys 44 wide on a 46 pixel stride; row 4 as on the
        /// letter panels, with the language key beside a shorter space key when supported.
        /// </summary>
        protected override void InitialPanelKeys()
        {
            // Characters above U+00FF fill both character bytes of KeyCode. '€' (U+20AC, Alpha)
            // puts 0xAC in the top byte and 0x20 below it, giving 0xAC200000, which is negative as
            // an int; '£' gives 0xA3000000.
            KeyButtons = new Dictionary<int, List<ucKeyButton>>()
            {
                { 1, new List<ucKeyButton>() {
                    new ucKeyButton(ucKeyType.Alpha, '[', new Rectangle(10, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, ']', new Rectangle(56, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '{', new Rectangle(102, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '}', new Rectangle(148, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '#', new Rectangle(194, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '%', new Rectangle(240, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '^', new Rectangle(286, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '*', new Rectangle(332, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '+', new Rectangle(378, 30, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '=', new Rectangle(424, 30, 44, 65)),
                } },
                { 2, new List<ucKeyButton>() {
                    new ucKeyButton(ucKeyType.Alpha, '_', new Rectangle(34, 109, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '\\', new Rectangle(80, 109, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '|', new Rectangle(126, 109, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '~', new Rectangle(172, 109, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '<', new Rectangle(218, 109, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '>', new Rectangle(264, 109, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '€', new Rectangle(310, 109, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '£', new Rectangle(356, 109, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '¥', new Rectangle(402, 109, 44, 65)),
                } },
                { 3, new List<ucKeyButton>() {
                    new ucKeyButton(ucKeyType.Function, '\x14', new Rectangle(10, 188, 68, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '.', new Rectangle(80, 188, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, ',', new Rectangle(126, 188, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '?', new Rectangle(172, 188, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '!', new Rectangle(218, 188, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '\'', new Rectangle(264, 188, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '"', new Rectangle(310, 188, 44, 65)),
                    new ucKeyButton(ucKeyType.Alpha, '`', new Rectangle(356, 188, 44, 65)),
                    new ucKeyButton(ucKeyType.BackgroundFunction, '\b', new Rectangle(402, 188, 68, 65)),
                } },
                { 4, new List<ucKeyButton>() {
                    new ucKeyButton(ucKeyType.Function, '\x12', new Rectangle(10, 267, 68, 65)),
                    new ucKeyButton(ucKeyType.Function, '\x10', new Rectangle(80, 267, 68, 65)),
                    new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 204, 65)),
                    new ucKeyButton(ucKeyType.BackgroundFunction, '\r', new Rectangle(356, 267, 112, 65)),
                } },
            };
            // Skipped without support, because row 4 above already holds the 204 wide space key
            // and no language key.
            if (IsSupportLanguageChange)
                RefreshPanelKey(IsChineseInput);
        }

        /// <summary>
        /// Rebuilds the row 4 space slot (and the language key beside it) for the current
        /// language-change setting.
        /// </summary>
        public override void RefreshPanelKey(bool isChineseInput)
        {
            IsChineseInput = isChineseInput;
            // Whatever earlier calls left, row 4 is now "ABC", "123" and Enter, so repeated
            // refreshes don't stack duplicate keys.
            KeyButtons[4].RemoveAll(k => k.Key == ' ' || k.Key == '\x11');
            // IsSupportLanguageChange cannot change after construction, so between calls only
            // isChineseInput varies. It is stored, but it doesn't change the layout here.
            if (IsSupportLanguageChange)
            {
                // Space (150 to 284) and the "EN" key (284 to 352) fill the space key's old 204
                // pixels. Enter stays at 356 as column 4 for GetSelectedKeycode and the selection
                // frame in OnPaint.
                KeyButtons[4].Insert(2, new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 134, 65)));
                KeyButtons[4].Insert(3, new ucKeyButton(ucKeyType.Function, '\x11', new Rectangle(284, 267, 68, 65)));
            }
            else
                KeyButtons[4].Insert(2, new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 204, 65)));
        }
    }
}
