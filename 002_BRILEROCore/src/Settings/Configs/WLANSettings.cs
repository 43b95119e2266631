/*
 * Keeps Wi-Fi connection settings in static fields backed by the WLAN section of
 * WLANSettings.Config in the profile config folder. The static constructor loads all values once,
 * on first use of the class. After that, getters return only the cached fields, and each setter
 * writes to the profile only when the value actually changes.
 */
using SelreFen.IO.Profile;

namespace BRILERO.Core.Settings.Configs
{
    public class WLANSettings
    {
        static iProfile _profile = null;
        static iProfile Profile
        {
            get
            {
                // Created on first access, which happens in the static constructor below.
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format("{0}\\WLANSettings.Config", FilePath.Profiles_Config));
                }

                return _profile;
            }
        }


        static readonly string Section = "WLAN";
        

        static bool _isOpened = false;
        public static bool IsOpened
        {
            get { return _isOpened; }
            set
            {
                if (_isOpened != value)
                {
                    _isOpened = value;
                    Profile.SetValue(Section, "IsOpened", value);
                }
            }
        }

        static string _lastSSIDName;
        public static string LastSSIDName
        {
            get { return _lastSSIDName; }
            set
            {
                // Null or empty values are ignored, so the last SSID, like the last password, can
                // be replaced but never cleared through this property.
                if (!string.IsNullOrEmpty(value) )
                {
                    if (_lastSSIDName != value)
                    {
                        _lastSSIDName = value;
                        Profile.SetValue(Section, "LastSSIDName", value);
                    }
                }
            }
        }

        static string _lastPassword;
        public static string LastPassword
        {
            get { return _lastPassword; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (_lastPassword != value)
                    {
                        _lastPassword = value;
                        Profile.SetValue(Section, "LastPassword", value);
                    }
                }
            }
        }

        static bool _DHCP = true;
        public static bool DHCP
        {
            get { return _DHCP; }
            set
            {
                if (_DHCP != value)
                {
                    _DHCP = value;
                    Profile.SetValue(Section, "DHCP", value);
                }
            }
        }

        static string _defaultStaticIP = null;
        public static string DefaultStaticIP
        {
            get { return _defaultStaticIP; }
            set
            {
                if (_defaultStaticIP != value)
                {
                    _defaultStaticIP = value;
                    Profile.SetValue(Section, "DefaultStaticIP", value);
                }
            }
        }

        static string _defaultStaticGateway = null;
        public static string DefaultStaticGateway
        {
            get { return _defaultStaticGateway; }
            set
            {
                if (_defaultStaticGateway != value)
                {
                    _defaultStaticGateway = value;
                    Profile.SetValue(Section, "DefaultStaticGateway", value);
                }
            }
        }

        static string _defaultStaticNetmask = null;
        public static string DefaultStaticNetmask
        {
            get { return _defaultStaticNetmask; }
            set
            {
                if (_defaultStaticNetmask != value)
                {
                    _defaultStaticNetmask = value;
                    Profile.SetValue(Section, "DefaultStaticNetmask", value);
                }
            }
        }

        static WLANSettings()
        {
            try
            {
                _isOpened = bool.Parse(Profile.GetValue(Section, "IsOpened", "false"));
                _lastSSIDName = Profile.GetValue(Section, "LastSSIDName", "");
                _lastPassword = Profile.GetValue(Section, "LastPassword", "");
                _DHCP = bool.Parse(Profile.GetValue(Section, "DHCP", "true"));
                _defaultStaticIP = Profile.GetValue(Section, "DefaultStaticIP", "0.0.0.0");
                _defaultStaticGateway = Profile.GetValue(Section, "DefaultStaticGateway", "0.0.0.0");
                _defaultStaticNetmask = Profile.GetValue(Section, "DefaultStaticNetmask", "0.0.0.0");
            }
            catch
            {
            }
        }
    }
}
