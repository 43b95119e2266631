using System;
using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// System-wide user settings (temperature unit, beeps, brightness, power-saving options), kept
    /// in SystemSettings.Config under the profiles config folder. As in BRILEROHost, a setter writes
    /// the profile first and keeps the value only when that succeeds.
    /// </summary>
    public class SystemSettings
    {
        #region 常量
        private static iProfile _profile = null;
        private static readonly string GeneralSection = "General";

        /// <summary>
        /// Backlight-off timeouts in seconds, indexed by AutoBacklightOffOption (0: never).
        /// </summary>
        public static readonly int[] BacklightOffTimeoutOptions = { 0, 15, 30, 60, 120, 300 };

        /// <summary>
        /// Sleep timeouts in seconds after the backlight went off, indexed by AutoSleepOption (0: never).
        /// </summary>
        public static readonly int[] AutoSleepTimeoutOptions = { 0, 60, 300, 600, 1800 };

        /// <summary>
        /// Power-off timeouts in seconds after sleep began, indexed by PowerOffOption (0: never).
        /// </summary>
        public static readonly int[] PowerOffTimeoutOptions = { 0, 600, 1800, 3600, 7200, 14400 };
        #endregion

        #region 静态属性
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                    _profile = new iProfile(string.Format("{0}\\SystemSettings.Config", FilePath.Profiles_Config));
                return _profile;
            }
        }

        private static int _TempUnitID = 1001;
        /// <summary>
        /// Unit id of temperatures shown outside the temperature channels (°C by default).
        /// </summary>
        public static int TempUnitID
        {
            get { return _TempUnitID; }
            set { if (Profile.SetValue(GeneralSection, "TempUnitID", value)) _TempUnitID = value; }
        }

        private static bool _TouchBeepEnable = true;
        /// <summary>
        /// Beep on touch.
        /// </summary>
        public static bool TouchBeepEnable
        {
            get { return _TouchBeepEnable; }
            set { if (Profile.SetValue(GeneralSection, "TouchBeepEnable", value)) _TouchBeepEnable = value; }
        }

        private static bool _PromptBeepEnable = true;
        /// <summary>
        /// Beep on prompts and errors.
        /// </summary>
        public static bool PromptBeepEnable
        {
            get { return _PromptBeepEnable; }
            set { if (Profile.SetValue(GeneralSection, "PromptBeepEnable", value)) _PromptBeepEnable = value; }
        }

        private static bool _OverRangeBeepEnable = true;
        /// <summary>
        /// Beep on over-range.
        /// </summary>
        public static bool OverRangeBeepEnable
        {
            get { return _OverRangeBeepEnable; }
            set { if (Profile.SetValue(GeneralSection, "OverRangeBeepEnable", value)) _OverRangeBeepEnable = value; }
        }

        private static bool _StableBeepEnable = true;
        /// <summary>
        /// Beep when a value becomes stable.
        /// </summary>
        public static bool StableBeepEnable
        {
            get { return _StableBeepEnable; }
            set { if (Profile.SetValue(GeneralSection, "StableBeepEnable", value)) _StableBeepEnable = value; }
        }

        private static bool _CameraBeepEnable = true;
        /// <summary>
        /// Beep on a snapshot.
        /// </summary>
        public static bool CameraBeepEnable
        {
            get { return _CameraBeepEnable; }
            set { if (Profile.SetValue(GeneralSection, "CameraBeepEnable", value)) _CameraBeepEnable = value; }
        }

        private static uint _Brightness = 80;
        /// <summary>
        /// Backlight brightness in percent.
        /// </summary>
        public static uint Brightness
        {
            get { return _Brightness; }
            set { if (Profile.SetValue(GeneralSection, "Brightness", value)) _Brightness = value; }
        }

        private static int _AutoBacklightOffOption = 0;
        /// <summary>
        /// Index into BacklightOffTimeoutOptions.
        /// </summary>
        public static int AutoBacklightOffOption
        {
            get { return _AutoBacklightOffOption; }
            set { if (Profile.SetValue(GeneralSection, "AutoBacklightOffOption", value)) _AutoBacklightOffOption = value; }
        }

        private static int _AutoSleepOption = 0;
        /// <summary>
        /// Index into AutoSleepTimeoutOptions.
        /// </summary>
        public static int AutoSleepOption
        {
            get { return _AutoSleepOption; }
            set { if (Profile.SetValue(GeneralSection, "AutoSleepOption", value)) _AutoSleepOption = value; }
        }

        private static int _PowerOffOption = 0;
        /// <summary>
        /// Index into PowerOffTimeoutOptions.
        /// </summary>
        public static int PowerOffOption
        {
            get { return _PowerOffOption; }
            set { if (Profile.SetValue(GeneralSection, "PowerOffOption", value)) _PowerOffOption = value; }
        }
        #endregion

        #region 构造
        static SystemSettings()
        {
            int i;
            uint u;
            bool b;
            if (int.TryParse(Profile.GetValue(GeneralSection, "TempUnitID"), out i)) _TempUnitID = i;
            if (bool.TryParse(Profile.GetValue(GeneralSection, "TouchBeepEnable"), out b)) _TouchBeepEnable = b;
            if (bool.TryParse(Profile.GetValue(GeneralSection, "PromptBeepEnable"), out b)) _PromptBeepEnable = b;
            if (bool.TryParse(Profile.GetValue(GeneralSection, "OverRangeBeepEnable"), out b)) _OverRangeBeepEnable = b;
            if (bool.TryParse(Profile.GetValue(GeneralSection, "StableBeepEnable"), out b)) _StableBeepEnable = b;
            if (bool.TryParse(Profile.GetValue(GeneralSection, "CameraBeepEnable"), out b)) _CameraBeepEnable = b;
            if (uint.TryParse(Profile.GetValue(GeneralSection, "Brightness"), out u)) _Brightness = u;
            if (int.TryParse(Profile.GetValue(GeneralSection, "AutoBacklightOffOption"), out i)) _AutoBacklightOffOption = i;
            if (int.TryParse(Profile.GetValue(GeneralSection, "AutoSleepOption"), out i)) _AutoSleepOption = i;
            if (int.TryParse(Profile.GetValue(GeneralSection, "PowerOffOption"), out i)) _PowerOffOption = i;
        }
        #endregion
    }
}
