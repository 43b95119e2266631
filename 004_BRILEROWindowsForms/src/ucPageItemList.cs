/*
 * Extends the paged list so each item can show a right-aligned marker image chosen by the list's
 * item style. A caller can supply text drawing through OnDrawItem and override the active-item
 * state through OnDrawActiveItem.
 */
using System;



using System.Windows.Forms;

using System.Drawing;

using System.Drawing.Drawing2D;




namespace BRILERO.Windows.Forms
{
    /// <summary>

    /// Represents a control to dispaly and pick item from the list.

    /// </summary>

    public class ucPageItemList<T> : ucPageList<T>
    {

        /// <summary>
        /// Optional callback; when set, its return value replaces the active flag passed on to the
        /// base.
        /// </summary>
        public OnDrawActiveItemHandler OnDrawActiveItem = null;



        /// <summary>

        /// Delegate to draw the active item.

        /// </summary>

        /// <param name="active">default active value.</param>

        public delegate bool OnDrawActiveItemHandler(int rowIndex, T bindObj, bool active);



        #region Contructors ...


        public ucPageItemList()
        {

        }

        #endregion



        #region IDisposable ...

        /// <summary>

        /// 이미지를 해제한다.

        /// </summary>

        ~ucPageItemList()
        {

            this.Dispose(false);

        }



        #endregion





        protected override void DrawItem(Graphics g, int totalRowIndex, T bindingObj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {

            // Radio shows the checked image on the selected row only, and Check shows it on rows
            // in checkedItems. Any other style except 0 and Custom always shows the unchecked
            // image, while 0 and Custom show none.
            Image img = null;



            // 라디오버튼 지원

            if (this.ItemStyle == ListItemStyle.Radio)
            {

                if (this.SelectedRowIndex == totalRowIndex)

                    img = this._CheckedImage;

                else

                    img = this._Image;

            }

            // 체크박스 및 기타 스타일 지원

            else if (this.ItemStyle != 0 && this.ItemStyle != ListItemStyle.Custom)
            {



                if (this.ItemStyle == ListItemStyle.Check && this.checkedItems.ContainsKey(totalRowIndex))

                    img = this._CheckedImage;

                else

                    img = this._Image;

            }



            // The image sits 2 pixels from the right edge and is centered vertically: a 300 by 50
            // item at the origin with a 20 by 20 image places it at (278, 15). The text area
            // handed to OnDrawItem is then narrowed by the image width less 6, to 286 in that
            // example.
            if (img != null)

                GraphicsHelper.DrawImageWithDefaultColorKey(g, img, new Rectangle(itemRect.Left + itemRect.Width - 2 - img.Width,

                            itemRect.Top + (itemRect.Height - img.Height) / 2, img.Width, img.Height), Alignment.MiddleCenter);



            // 이 이미지에 대한 텍스트를 입력

            if (this.OnDrawItem != null)

                this.OnDrawItem(g, bindingObj,

                            new Rectangle(itemRect.Left, itemRect.Top, itemRect.Width - (img == null ? 0 : img.Width - 6), itemRect.Height), textFont, secondtextFont, textBrush);





        }



        protected override void DrawActiveItem(int rowIndex, T bindObj, bool active, ListItemStyle itmeStyle)
        {

            if (this.OnDrawActiveItem != null)
            {

                // With a callback set, the base receives the callback's returned flag and
                // ListItemStyle.Next in place of the list's own style.
                active = this.OnDrawActiveItem(rowIndex, bindObj, active);

                base.DrawActiveItem(rowIndex, bindObj, active, ListItemStyle.Next);

            }

            else

                base.DrawActiveItem(rowIndex, bindObj, active, this.ItemStyle);

        }

    }

}
