/*
 * Holds the settings of the temperature differential module in static fields backed by the General
 * section of TDModuleConfig.Config. Each setter writes to the profile first and updates the cached
 * value only when SetValue reports success, so a failed write leaves the old value in effect. The
 * static constructor loads each key separately and keeps the field default when a key is missing
 * or does not parse.
 */
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Profile;
using SelreFen.OS;

namespace BRILERO.Core.Settings
{
    public class TemperatureDifferentialModuleConfig
    {
        static iProfile _profile = null;
        static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format("{0}\\TDModuleConfig.Config", FilePath.Profiles_Config));
                }

                return _profile;
            }
        }


        static readonly string GeneralSection = "General";
        
        static bool _enable = false;
        public static bool Enable
        {
            get { return _enable; }
            set
            {
                if (Profile.SetValue(GeneralSection, "Enable", value))
                {
                    _enable = value;
                }
            }
        }


        static double _LRV = -100;
        public static double LRV
        {
            get { return _LRV; }
            set
            {
                // Rejects exactly double.MinValue and double.MaxValue. Because every comparison
                // with NaN or an infinity fails here, those values are rejected too. LRV and URV
                // are not checked against each other.
                if (value > double.MinValue && value < double.MaxValue)
                {
                    if (Profile.SetValue(GeneralSection, "LRV", value))
                    {
                        _LRV = value;
                    }
                }
            }
        }


        static double _URV = 100;
        public static double URV
        {
            get { return _URV; }
            set
            {
                if (value > double.MinValue && value < double.MaxValue)
                {
                    if (Profile.SetValue(GeneralSection, "URV", value))
                    {
                        _URV = value;
                    }
                }
            }
        }


        static int _unitID = TemperatureUnit.C.Id;
        public static int UnitID
        {
            get { return _unitID; }
            set
            {
                if (Profile.SetValue(GeneralSection, "UnitID", value))
                {
                    _unitID = value;
                }
            }
        }
        

        static bool _isCH1TOCH2 = true;
        /// <summary>
        /// 通道正逻辑
        /// </summary>
        public static bool IsCH1TOCH2
        {
            get { return _isCH1TOCH2; }
            set
            {
                if (Profile.SetValue(GeneralSection, "IsCH1TOCH2", value))
                {
                    _isCH1TOCH2 = value;
                }
            }
        }
        

        static TemperatureDifferentialModuleConfig()
        {
            // At design time nothing is read from the file, so the defaults stay: disabled, range
            // -100 to 100, the Id of TemperatureUnit.C, and channel 1 to channel 2.
            if (!Utility.IsDesignTime)
            {
                bool b;
                if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "Enable"), out b))
                    _enable = b;

                double d;
                // The same d is reused for URV; each assignment happens only if its own parse
                // succeeds.
                if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "LRV"), out d))
                    _LRV = d;
                if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "URV"), out d))
                    _URV = d;

                int i;
                if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "UnitID"), out i))
                    _unitID = i;

                if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "IsCH1TOCH2"), out b))
                    _isCH1TOCH2 = b;
            }
        }
    }
}
