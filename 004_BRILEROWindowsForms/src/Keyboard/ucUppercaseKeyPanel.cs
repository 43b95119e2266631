/*
 * Builds the uppercase on-screen keyboard as a map from row numbers 1 to 4 to lists of key buttons
 * with fixed pixel rectangles, and stores it in KeyButtons. Row 4's space slot depends on
 * IsSupportLanguageChange: when it is set, the space bar is shortened and a language key follows
 * it. RefreshPanelKey later swaps those row 4 entries in place, so its indexes rely on the list
 * order that InitialPanelKeys creates.
 */
using System.Drawing;
using System.Collections.Generic;

namespace BRILERO.Windows.Forms.Keyboard
{
    public class ucUppercaseKeyPanel : ucKeyPanel
    {
        public ucUppercaseKeyPanel(bool isSupportCH, bool isChinese, Image normal, Image active, Image disable)
            : base(isSupportCH, isChinese, normal, active, disable)
        {
            // Builds the layout once the base constructor has run, reading IsSupportLanguageChange
            // as it stands at that point.
            InitialPanelKeys();
        }

        protected override void InitialPanelKeys()
        {
            Dictionary<int, List<ucKeyButton>> keys = new Dictionary<int, List<ucKeyButton>>();

            // Row 1 uses keys 44 wide on a 46-pixel pitch from x = 10, so Q spans 10 to 54 and P
            // ends at 424 + 44 = 468.
            keys.Add(1, new List<ucKeyButton>() {
				new ucKeyButton(ucKeyType.Alpha,'Q',new Rectangle(10,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'W',new Rectangle(56,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'E',new Rectangle(102,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'R',new Rectangle(148,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'T',new Rectangle(194,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'Y',new Rectangle(240,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'U',new Rectangle(286,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'I',new Rectangle(332,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'O',new Rectangle(378,30,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'P',new Rectangle(424,30,44,65))});
            // Row 2 starts at x = 34 with the same 46-pixel pitch, and the rows step down by 79
            // pixels each (y = 30, 109, 188, 267).
            keys.Add(2, new List<ucKeyButton>() {
				new ucKeyButton(ucKeyType.Alpha, 'A',new Rectangle(34,109,44,65)),
				new ucKeyButton(ucKeyType.Alpha, 'S',new Rectangle(80,109,44,65)),
				new ucKeyButton(ucKeyType.Alpha, 'D',new Rectangle(126,109,44,65)),
				new ucKeyButton(ucKeyType.Alpha, 'F',new Rectangle(172,109,44,65)),
				new ucKeyButton(ucKeyType.Alpha, 'G',new Rectangle(218,109,44,65)),
				new ucKeyButton(ucKeyType.Alpha, 'H',new Rectangle(264,109,44,65)),
				new ucKeyButton(ucKeyType.Alpha, 'J',new Rectangle(310,109,44,65)),
				new ucKeyButton(ucKeyType.Alpha, 'K',new Rectangle(356,109,44,65)),
				new ucKeyButton(ucKeyType.Alpha, 'L',new Rectangle(402,109,44,65))});
            // Row 3 has a 68-wide key at each end, with Z to M on the 46-pixel pitch between them.
            keys.Add(3, new List<ucKeyButton>() {
				new ucKeyButton(ucKeyType.Function, '\x000F',new Rectangle(10,188,68,65)),                
				new ucKeyButton(ucKeyType.Alpha,'Z',new Rectangle(80,188,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'X',new Rectangle(126,188,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'C',new Rectangle(172,188,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'V',new Rectangle(218,188,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'B',new Rectangle(264,188,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'N',new Rectangle(310,188,44,65)),
				new ucKeyButton(ucKeyType.Alpha,'M',new Rectangle(356,188,44,65)),
				new ucKeyButton(ucKeyType.BackgroundFunction, '\x0008',new Rectangle(402,188,68,65))});
            // Index 2 of row 4 is the space bar, spanning 150 to 354, and the code below replaces
            // that entry by its position.
            keys.Add(4, new List<ucKeyButton>() {
				new ucKeyButton(ucKeyType.Function, '\x0013',new Rectangle(10,267,68,65)),
				new ucKeyButton(ucKeyType.Function, '\x0010',new Rectangle(80,267,68,65)),
				new ucKeyButton(ucKeyType.BackgroundFunction, ' ',new Rectangle(150,267,204,65)),
				new ucKeyButton(ucKeyType.BackgroundFunction,'\r',new Rectangle(356,267,112,65))});

            KeyButtons = keys;

            // Splits the 204-pixel space into a 134-wide space (150 to 284) and a 68-wide key at
            // 284, so row 4 grows from four to five entries and the new key sits at index 3.
            if (IsSupportLanguageChange)
            {
                KeyButtons[4].RemoveAt(2);
                KeyButtons[4].Insert(2, new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 134, 65)));
                KeyButtons[4].Insert(3, new ucKeyButton(ucKeyType.Function, '\x0011', new Rectangle(284, 267, 68, 65)));
            }
        }

        /// <summary>
        /// Rebuilds the row 4 space slot (and the language key beside it) for the current
        /// language-change setting.
        /// </summary>
        public override void RefreshPanelKey(bool isChineseInput)
        {
            IsChineseInput = isChineseInput;

            if (IsSupportLanguageChange)
            {
                // Removes indexes 2 and 3 before reinserting them, which expects the five-entry
                // row 4 built when the flag is set, with the language key at index 3.
                KeyButtons[4].RemoveRange(2, 2);
                KeyButtons[4].Insert(2, new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 134, 65)));
                KeyButtons[4].Insert(3, new ucKeyButton(ucKeyType.Function, '\x0011', new Rectangle(284, 267, 68, 65)));
            }
            else
            {
                // Replaces only index 2 with the full 204-wide space bar and leaves the other row
                // 4 entries as they are.
                KeyButtons[4].RemoveAt(2);
                KeyButtons[4].Insert(2, new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 204, 65)));
            }
        }
    }
}
