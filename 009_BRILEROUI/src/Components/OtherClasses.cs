/*
 * Shared UI callback delegates and small enums for date parts, title-bar layouts, popup placement
 * and running-info button size; the range-box and tap delegates sit in a nested Components
 * namespace.
 */
using System;
using SelreFen.Application.Core;
using BRILERO.Windows.Forms;


namespace BRILERO.UI.Components
{
    /// <summary>
    /// The handler gets the typed text, an MD5 string and a list of passwords, and returns whether
    /// the input is accepted.
    /// </summary>
    public delegate bool PasswordCompareHandle( string inputText,string passwordInMD5,string[] passwords);

    namespace Components
    {
        //----------------------------
        // Old
        //----------------------------
        public delegate void NumericRangeBoxUnitHandler(NumericRangeBox rangeBox, ucButton btnUnit, Unit unit);


        //----------------------------
        // New
        //----------------------------
        public delegate void NewNumericRangeBoxUnitHandler(NewNumericRangeBox rangeBox, ucButton btnUnit, Unit unit);

        public delegate void RightButtonTapHandler(SelectionsBoxForm selectionsBoxForm);
    }

    /// <summary>
    /// Values are explicit and not contiguous (1, 2, 10), so integers cast to this enum must use
    /// exactly these.
    /// </summary>
    public enum DateType
{
  YearMonthDay = 1,
  HourMinuteSecond = 2,
  TimeSpan = 0xa,
}

    public enum TitleBarStyle
    {
        Back,
        Cancel,
        BackOK,
        CancelOK,
        BackRightCustom,
        CancelRightCustom,
        LeftCustomRightCustom,
    }

    public delegate bool ValidatingHandle();
    public delegate bool ValidatedHandle();

    public enum MenuPopupDirection
    {
        BottomLeft,
        BottomRight,
        TopLeft,
        TopRight,
        LeftMiddle,
        LeftBottom,
        LeftTop,
        RightMiddle,
        RightBottom,
        RightTop,
        /// <summary>
        /// Sides combined by the panels (Left | Top, Left | Bottom); they lie outside 0-9.
        /// </summary>
        Left = 0x10,
        /// <summary>
        /// Each side is its own bit, so Left | Top is 0x50 and cannot clash with a corner value.
        /// </summary>
        Right = 0x20,
        Top = 0x40,
        Bottom = 0x80
    }

    public enum RuningInfoButtonStyle
    {
        Small,
        Big
    }

    public delegate bool ValidatingInputRangeHandler(double inputValue);
}
