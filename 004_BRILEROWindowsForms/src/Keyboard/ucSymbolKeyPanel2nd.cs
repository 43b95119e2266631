/*
 * Lays out the second symbol key panel of the on-screen keyboard as four numbered rows of key
 * buttons with fixed pixel rectangles, mostly 2 pixels apart. The bottom row holds the space and
 * enter keys. When language change is supported, the space key is narrowed and a '\x11' function
 * key is placed after it. RefreshPanelKey later rebuilds that bottom row and relies on the layout
 * InitialPanelKeys left behind.
 */
using System.Collections.Generic;


using System.Drawing;



namespace BRILERO.Windows.Forms.Keyboard
{
    internal class ucSymbolKeyPanel2nd : ucKeyPanel
    {

        #region ucSymbolKeyPanel ...



        /// <summary>

        /// 키 패널 객체를 생성하면서 symbol 지원 여부를 지정한다.

        /// </summary>

        public ucSymbolKeyPanel2nd(bool isSupportCH, bool isChinese, Image normal, Image active, Image disable)
            : base(isSupportCH, isChinese, normal, active, disable)
        {

            // Fills KeyButtons during construction; InitialPanelKeys reads IsSupportLanguageChange
            // to choose the bottom row.
            this.InitialPanelKeys();

        }



        #endregion



        #region IPanelKeyInitializer 멤버 ...



        protected override void InitialPanelKeys()
        {

            this.KeyButtons = new Dictionary<int, List<ucKeyButton>>()
			{
				{1,new List<ucKeyButton>() {
					new ucKeyButton(ucKeyType.Alpha, '\x15', new Rectangle(  10, 30, 89, 65)),
					new ucKeyButton(ucKeyType.Alpha, '·', new Rectangle( 101, 30, 44, 65)),
					new ucKeyButton(ucKeyType.Alpha, '…', new Rectangle( 147, 30, 44, 65)),
					new ucKeyButton(ucKeyType.Alpha, '&', new Rectangle( 193, 30, 44, 65)),
					new ucKeyButton(ucKeyType.Alpha, '|', new Rectangle( 239, 30, 44, 65)),
					new ucKeyButton(ucKeyType.Alpha, '^',new Rectangle(285,30,44,65)),
					new ucKeyButton(ucKeyType.Alpha, '°',new Rectangle(331,30,44,65)),
					new ucKeyButton(ucKeyType.Alpha, '\x16', new Rectangle(377, 30, 89, 65))
				}},
				{2,new List<ucKeyButton>(){
					new ucKeyButton(ucKeyType.Alpha, '{', new Rectangle(  34, 109, 44, 65)),
					new ucKeyButton(ucKeyType.Alpha, '}', new Rectangle( 80, 109, 44, 65))
				}},
				{3,new List<ucKeyButton>(){
					new ucKeyButton(ucKeyType.Function, '\x14', new Rectangle( 10, 188, 68, 65)),
					new ucKeyButton(ucKeyType.BackgroundFunction, '\b', new Rectangle(402, 188, 68, 65))
				}},
				{4,new List<ucKeyButton>(){
					new ucKeyButton(ucKeyType.Function, '\x12', new Rectangle( 10, 267, 68, 65)),
					new ucKeyButton(ucKeyType.Function, '\x10', new Rectangle( 80, 267, 68, 65)),
					new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267,204, 65)),
					new ucKeyButton(ucKeyType.BackgroundFunction, '\r', new Rectangle(356, 267,112, 65))
				}}

			};



            // Replaces the 204-pixel space key with a 134-pixel one and inserts the 68-pixel
            // '\x11' key at 284 (150 + 134), ending at 352, so enter moves to index 4 and keeps
            // its place at 356.
            if (this.IsSupportLanguageChange)
            {

                this.KeyButtons[4].RemoveAt(2);

                this.KeyButtons[4].Insert(2, new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 134, 65)));

                this.KeyButtons[4].Insert(3, new ucKeyButton(ucKeyType.Function, '\x11', new Rectangle(284, 267, 68, 65)));

            }

        }



        /// <summary>

        /// 한/영 전환 버튼의 유무에 따라 위치를 변경한다.

        /// </summary>

        public override void RefreshPanelKey(bool isChineseInput)
        {

            this.IsChineseInput = isChineseInput;



            // Index 2 (and the language key at index 3) is removed and rebuilt with the width that
            // matches whether the language key follows it.
            if (this.IsSupportLanguageChange)
            {

                // Requires the row built with language support, laid out as function, function,
                // space, '\x11', enter; removing two entries from index 2 takes out the space and
                // '\x11' keys and leaves enter last.
                this.KeyButtons[4].RemoveRange(2, 2);

                this.KeyButtons[4].Insert(2, new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 134, 65)));

                this.KeyButtons[4].Insert(3, new ucKeyButton(ucKeyType.Function, '\x11', new Rectangle(284, 267, 68, 65)));

            }

            else
            {

                // Only the space key at index 2 is swapped, back to its full 204-pixel width
                // ending at 354, two pixels before the enter key at 356.
                this.KeyButtons[4].RemoveAt(2);

                this.KeyButtons[4].Insert(2, new ucKeyButton(ucKeyType.BackgroundFunction, ' ', new Rectangle(150, 267, 204, 65)));

            }

        }



        #endregion

    }

}
