/*
 * Keeps two static channel function types that are loaded from a settings file under the profiles
 * folder and saved back to it on each change. The static constructor reads both values through the
 * profile, and the setters write them back as integers.
 */
using BRILERO.Module.Base;
using SelreFen.IO.Profile;
using BRILERO.Core;

namespace BRILERO.UI.Base
{
    public class ThemometerChannelSettings
    {
        static iProfile _profile = null;
        /// <summary>
        /// The profile is created on first access, so the file is opened only when a setting is
        /// first read or written.
        /// </summary>
        static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\ThemometerSettings.Config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        static readonly string General = "General";

        static FunctionType _mChannel1Type = FunctionType.Voltage;
        public static FunctionType MChannel1Type
        {
            get { return _mChannel1Type; }
            set
            {
                // Assigning the current value again skips the profile write.
                if(_mChannel1Type != value)
                {
                    _mChannel1Type = value;
                    // The enum is stored as its integer value, which the static constructor parses
                    // back with int.Parse.
                    Profile.SetValue(General, "MChannel1Type", (int)value);
                }
            }
        }

        static FunctionType _mChannel2Type = FunctionType.Current;
        public static FunctionType MChannel2Type
        {
            get { return _mChannel2Type; }
            set
            {
                if(_mChannel2Type != value)
                {
                    _mChannel2Type = value;
                    Profile.SetValue(General, "MChannel2Type", (int)value);
                }
            }
        }

        static ThemometerChannelSettings()
        {
            try
            {
                // A missing key falls back to the given default string. If this parse throws, the
                // next line is skipped, so both fields keep their initializer values.
                _mChannel1Type = (FunctionType)int.Parse(Profile.GetValue(General, "MChannel1Type", "30"));
                _mChannel2Type = (FunctionType)int.Parse(Profile.GetValue(General, "MChannel2Type", "40"));
            }
            catch { }
        }
    }
}
