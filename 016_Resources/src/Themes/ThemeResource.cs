// The colours, sizes and shared fonts of a UI theme; the values here are the dark defaults.
using System.Collections.Generic;
using System.Drawing;

namespace Resources.Themes
{
    /// <summary>
    /// A named set of theme values. Controls read it through ThemesManager.Theme, many of them
    /// once, into static fields.
    /// </summary>
    public class ThemeResource
    {
        /// <summary>
        /// The theme's name, as ThemeResourceManager.CurrentThemeName reports it.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Only the name is set here. Every other value starts at its initializer below, so a new
        /// instance matches the defaults until a caller assigns properties.
        /// </summary>
        public ThemeResource(string name)
        {
            // Name has a private setter, so it stays fixed after construction.
            this.Name = name;
        }

        /// <summary>
        /// Fonts the theme shares; controls never dispose a font found here.
        /// </summary>
        public List<Font> StaticFontList { get; } = new List<Font>();

        /// <summary>
        /// Corner diameter of rounded buttons and tiles.
        /// </summary>
        public int Button_Round_Diameter { get; set; } = 12;

        #region Colours
        /// <summary>
        /// Color.FromArgb with three arguments gives full alpha, so every default colour here is
        /// opaque. Color is a struct, so reading a property returns a copy. Assigning a new value
        /// later does not reach a control that has already copied the old one into a static field.
        /// </summary>
        public Color ActiveButtonColor { get; set; } = Color.FromArgb(0,122,255);
        public Color ActivedTextClr { get; set; } = Color.FromArgb(0,160,255);
        /// <summary>
        /// AlarmTextClr and BatteryAlarmClr start with the same value but are independent
        /// properties; changing one leaves the other as it was.
        /// </summary>
        public Color AlarmTextClr { get; set; } = Color.FromArgb(255,59,48);
        /// <summary>
        /// BackColor and FormBackColor share a default, as do WorkspaceBackClr and
        /// ucControlCenterBackClr below.
        /// </summary>
        public Color BackColor { get; set; } = Color.FromArgb(0,0,0);
        public Color ForeColor { get; set; } = Color.FromArgb(255,255,255);
        public Color FormBackColor { get; set; } = Color.FromArgb(0,0,0);
        /// <summary>
        /// DiaglogBackClr starts equal to KeyPadBackColor, NumericKeyPadBackClr and ListBackClr;
        /// each must be set separately to change them all.
        /// </summary>
        public Color DiaglogBackClr { get; set; } = Color.FromArgb(28,28,30);
        public Color DisabledTextClr { get; set; } = Color.FromArgb(110,110,115);
        /// <summary>
        /// FocusedTextClr starts equal to ActivedTextClr, ButtonActivedBorderClr, ButtonFocusColor,
        /// LabelBoxSelectedBorderClr and ListOptItemSelectedForeClr.
        /// </summary>
        public Color FocusedTextClr { get; set; } = Color.FromArgb(0,160,255);
        public Color HighlightTextClr { get; set; } = Color.FromArgb(255,204,0);
        public Color InfoTextClr { get; set; } = Color.FromArgb(170,170,175);
        /// <summary>
        /// StabledTextClr and BatteryChargingClr share one default value.
        /// </summary>
        public Color StabledTextClr { get; set; } = Color.FromArgb(52,199,89);
        public Color LightLineClr { get; set; } = Color.FromArgb(72,72,74);
        /// <summary>
        /// LineClr, TableColumnHeadBorderClr, ListComboItemBorderClr and
        /// ListComboItemOptionsSeparateLineColor start equal, with lower channel values than
        /// LightLineClr.
        /// </summary>
        public Color LineClr { get; set; } = Color.FromArgb(58,58,60);
        /// <summary>
        /// ProgressBarForeClr starts equal to ActiveButtonColor, ButtonActivedBackClr,
        /// LabelBoxActivedBackColor and TextButtonActivedBackClr.
        /// </summary>
        public Color ProgressBarForeClr { get; set; } = Color.FromArgb(0,122,255);
        public Color TableColumnHeadBorderClr { get; set; } = Color.FromArgb(58,58,60);
        public Color WorkspaceBackClr { get; set; } = Color.FromArgb(18,18,18);
        public Color ucControlCenterBackClr { get; set; } = Color.FromArgb(18,18,18);
        /// <summary>
        /// ucRunningInfoBackClr shares its default with KeyPadTextBackColor, LabelBoxBackColor,
        /// ListComboItemOptionsBackColor, ListOptItemBackClr and TextButtonBackClr.
        /// </summary>
        public Color ucRunningInfoBackClr { get; set; } = Color.FromArgb(44,44,46);
        public Color BatteryAlarmClr { get; set; } = Color.FromArgb(255,59,48);
        public Color BatteryChargingClr { get; set; } = Color.FromArgb(52,199,89);
        public Color BatteryPercentClr { get; set; } = Color.FromArgb(255,255,255);
        public Color ButtonActivedBackClr { get; set; } = Color.FromArgb(0,122,255);
        public Color ButtonActivedBorderClr { get; set; } = Color.FromArgb(0,160,255);
        public Color ButtonFocusColor { get; set; } = Color.FromArgb(0,160,255);
        public Color ButtonUnTransTextClr { get; set; } = Color.FromArgb(255,255,255);
        public Color KeyPadBackColor { get; set; } = Color.FromArgb(28,28,30);
        public Color KeyPadTextBackColor { get; set; } = Color.FromArgb(44,44,46);
        public Color KeyPadTextColor { get; set; } = Color.FromArgb(255,255,255);
        public Color NumericKeyPadBackClr { get; set; } = Color.FromArgb(28,28,30);
        public Color LabelBoxActivedBackColor { get; set; } = Color.FromArgb(0,122,255);
        public Color LabelBoxBackColor { get; set; } = Color.FromArgb(44,44,46);
        public Color LabelBoxHeadTextForeClr { get; set; } = Color.FromArgb(255,255,255);
        public Color LabelBoxSelectedBorderClr { get; set; } = Color.FromArgb(0,160,255);
        public Color LabelBoxTextActivedForeClr { get; set; } = Color.FromArgb(255,255,255);
        /// <summary>
        /// LabelBoxTextDisabledForeClr starts equal to DisabledTextClr, so a theme that changes
        /// disabled text must set both.
        /// </summary>
        public Color LabelBoxTextDisabledForeClr { get; set; } = Color.FromArgb(110,110,115);
        /// <summary>
        /// LabelBoxValueTextForeClr shares its default with InfoTextClr, ListTailForeClr and
        /// ListComboItemTailTextClor.
        /// </summary>
        public Color LabelBoxValueTextForeClr { get; set; } = Color.FromArgb(170,170,175);
        public Color ListBackClr { get; set; } = Color.FromArgb(28,28,30);
        public Color ListHeadForeClr { get; set; } = Color.FromArgb(255,255,255);
        public Color ListTailForeClr { get; set; } = Color.FromArgb(170,170,175);
        public Color ListComboItemBorderClr { get; set; } = Color.FromArgb(58,58,60);
        public Color ListComboItemForeClr { get; set; } = Color.FromArgb(255,255,255);
        public Color ListComboItemOptionsBackColor { get; set; } = Color.FromArgb(44,44,46);
        public Color ListComboItemOptionsBorderColor { get; set; } = Color.FromArgb(72,72,74);
        public Color ListComboItemOptionsForeColor { get; set; } = Color.FromArgb(255,255,255);
        public Color ListComboItemOptionsSeparateLineColor { get; set; } = Color.FromArgb(58,58,60);
        public Color ListComboItemTailTextClor { get; set; } = Color.FromArgb(170,170,175);
        public Color ListOptItemBackClr { get; set; } = Color.FromArgb(44,44,46);
        public Color ListOptItemBorderClr { get; set; } = Color.FromArgb(72,72,74);
        public Color ListOptItemHeadForeClr { get; set; } = Color.FromArgb(255,255,255);
        public Color ListOptItemSelectedForeClr { get; set; } = Color.FromArgb(0,160,255);
        public Color MsgBoxForeClr { get; set; } = Color.FromArgb(255,255,255);
        /// <summary>
        /// MsgBoxMsgClr is the one message box colour whose default differs from MsgBoxForeClr.
        /// </summary>
        public Color MsgBoxMsgClr { get; set; } = Color.FromArgb(220,220,220);
        public Color TextButtonActivedBackClr { get; set; } = Color.FromArgb(0,122,255);
        public Color TextButtonActivedForeClr { get; set; } = Color.FromArgb(255,255,255);
        public Color TextButtonBackClr { get; set; } = Color.FromArgb(44,44,46);
        /// <summary>
        /// TextButtonBorderClr shares its default with LightLineClr,
        /// ListComboItemOptionsBorderColor and ListOptItemBorderClr.
        /// </summary>
        public Color TextButtonBorderClr { get; set; } = Color.FromArgb(72,72,74);
        public Color TextButtonForeClr { get; set; } = Color.FromArgb(255,255,255);
        #endregion
    }
}
