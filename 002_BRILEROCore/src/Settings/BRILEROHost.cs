/*
 * Exposes device identity, language lists and feature switches as static properties, all read from
 * one profile file in the static constructor. Missing identity strings default to "?", and the
 * eight feature switches are parsed as booleans inside a single try block. When no current
 * language is stored, the constructor takes the system user locale name and saves it through the
 * CurrentLanguage setter.
 */
using System;
using System.Text;
using SelreFen.IO.Profile;
using SelreFen.OS;

namespace BRILERO.Core.Settings
{
    /// <summary>
    /// Device identity, language and feature switches, kept in BRILERO.Host under the profiles folder.
    /// Values are loaded once in the static constructor. Each setter writes the profile first and
    /// updates the cached value only when SetValue reports success, so a getter never shows a value
    /// that failed to save.
    /// </summary>
    public class BRILEROHost
    {
        #region 常量
        private static iProfile _profile = null;

        private static readonly String GeneralSection = "General";
        #endregion

        #region 静态属性

        /// <summary>
        /// The iProfile is created on first access, which happens during the static constructor's
        /// first read.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                    _profile = new iProfile(string.Format("{0}\\BRILERO.Host", FilePath.Profiles));
                return _profile;
            }
        }

        /// <summary>
        /// The "?" defaults are what callers see at design time, when the static constructor reads
        /// nothing.
        /// </summary>
        private static String _Tag = "?";
        public static String Tag
        {
            get { return _Tag; }
            set
            {
                if (Profile.SetValue(GeneralSection, "Tag", value))
                {
                    _Tag = value;
                }
            }
        }

        private static String _Name = "?";
        public static String Name
        {
            get { return _Name; }
            set
            {
                if (Profile.SetValue(GeneralSection, "Name", value))
                {
                    _Name = value;
                }
            }
        }


        private static String _Guid = "?";
        public static String Guid
        {
            get { return _Guid; }
            set
            {
                if (Profile.SetValue(GeneralSection, "Guid", value))
                {
                    _Guid = value;
                }
            }
        }

        private static String _SerialNumber = "?";
        public static String SerialNumber
        {
            get { return _SerialNumber; }
            set
            {
                if (Profile.SetValue(GeneralSection, "SerialNumber", value))
                {
                    _SerialNumber = value;
                }
            }
        }

        private static String _Model = "?";
        public static String Model
        {
            get { return _Model; }
            set
           {
                if (Profile.SetValue(GeneralSection, "Model", value))
                {
                    _Model = value;
                }
           }
       }
        private static String productionDate = "?";
        public static String ProductionDate
        {
            get { return productionDate; }
            set
            {
                if (Profile.SetValue(GeneralSection, "ProductionDate", value))
                {
                    productionDate = value;
                }
            }
        }       
        private static String manufacDate = "?";
        public static String ManufacDate
        {
            get { return manufacDate; }
            set
            {
                if (Profile.SetValue(GeneralSection, "ManufacDate", value))
                {
                    manufacDate = value;
                }
            }
        }

        /// <summary>
        /// Read-only. It comes from the product version of BRILERO.exe in the startup folder, never
        /// from the profile.
        /// </summary>
        private static Version _AppVersion = new Version("0.0.0");
        public static Version AppVersion
        {
            get { return _AppVersion; }
   }

        /// <summary>
        /// Comma-separated culture names; this default matches the fallback the static constructor
        /// passes to GetValue.
        /// </summary>
        private static String _Language = "en-US,zh-CN,de-DE,fr-FR,es-ES,pt-PT,it-IT";
        public static String Language
        {
            get { return _Language; }
            set
            {
                if (Profile.SetValue(GeneralSection, "Language", value))
                {
                    _Language = value;
                }
            }
        }

        /// <summary>
        /// Stays empty if neither the profile nor the system locale supplies a name, or if saving
        /// it in the static constructor fails.
        /// </summary>
        private static String _CurrentLanguage = string.Empty;
        public static String CurrentLanguage
        {
            get { return _CurrentLanguage; }
            set
            {
                if (Profile.SetValue(GeneralSection, "CurrentLanguage", value))
                {
                    _CurrentLanguage = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Separate profile section that holds the eight feature switches.
        /// </summary>
        private static readonly string FuncSection = "Function";

        #region Function_enable
        private static bool _ElectricEnable = true;
        public static bool ElectricEnable
        {
            get { return _ElectricEnable; }
            set 
            {
                // A bool goes to SetValue here, and the static constructor reads it back with
                // bool.Parse, so the stored text has to parse as a boolean for the value to
                // survive a restart.
                if(Profile.SetValue(FuncSection, "Electric",value))
                {
                    _ElectricEnable = value;
                }
            }
        }

        private static bool _HARTEnable=true;
        public static bool HARTEnable
        {
            get { return _HARTEnable; }
            set
            {
                if (Profile.SetValue(FuncSection, "HART", value))
                {
                    _HARTEnable = value;
                }
            }
        }
        private static bool _TASKEnable=true;
        public static bool TASKEnable
        {
            get { return _TASKEnable; }
            set
            {
                if (Profile.SetValue(FuncSection, "TASK", value))
                {
                    _TASKEnable = value;
                }
            }
        }
        private static bool _WLANEnable=true;
        public static bool WLANEnable
        {
            get { return _WLANEnable; }
            set
            {
                if (Profile.SetValue(FuncSection, "WLAN", value))
                {
                    _WLANEnable = value;
                }
            }
        }
        private static bool _BTEnable=true;
        public static bool BTEnable
        {
            get { return _BTEnable; }
            set
            {
                if (Profile.SetValue(FuncSection, "BT", value))
                {
                    _BTEnable = value;
                }
            }
        }

        private static bool _IsSupportPTypeChange = true;
        public static bool IsSupportPTypeChange
        {
            get { return _IsSupportPTypeChange; }
            set
            {
                if (Profile.SetValue(FuncSection, "IsSupportPTypeChange", value))
                {
                    _IsSupportPTypeChange = value;
                }
            }
        }

        private static bool humidityEnable = true;
        public static bool HumidityEnable
        {
            get { return humidityEnable; }
            set
            {
                if (Profile.SetValue(FuncSection, "Humidity", value))
                {
                    humidityEnable = value;
                }
            }
        }

        private static bool pressureEnable = true;
        public static bool PressureEnable
        {
            get { return pressureEnable; }
            set
            {
                if (Profile.SetValue(FuncSection, "Pressure", value))
                {
                    pressureEnable = value;
                }
            }
        }
        #endregion

        #region 构造析构
        static BRILEROHost()
        {
            // At design time nothing is read, so every field keeps its default and AppVersion
            // stays 0.0.0.
            if (!Utility.IsDesignTime)
            {
                _SerialNumber = Profile.GetValue(GeneralSection, "SerialNumber", "?");
                _AppVersion = Native.GetProductVersionCe(string.Format("{0}\\BRILERO.exe", Utility.StartupPath));
                _Model = Profile.GetValue(GeneralSection, "Model", "?");
                _Tag = Profile.GetValue(GeneralSection, "Tag", "?");
                _Name = Profile.GetValue(GeneralSection, "Name", "?");
                _Guid = Profile.GetValue(GeneralSection, "Guid", "?");
                _Language = Profile.GetValue(GeneralSection, "Language", "en-US,zh-CN,de-DE,fr-FR,es-ES,pt-PT,it-IT");
                // No default is given here, so a missing or empty key leads to the system locale
                // lookup below.
                string tmp = Profile.GetValue(GeneralSection, "CurrentLanguage");
                if (string.IsNullOrEmpty(tmp))
                {
                    // The locale name is read into a 16-character buffer; a positive return means
                    // a name was written to it.
                    int LCID_MAX = 16;
                    StringBuilder buf = new StringBuilder(LCID_MAX);

                    if (Native.GetUserDefaultLocaleName(buf, LCID_MAX) > 0)
                    {
                        tmp = buf.ToString();
                        // The LCID is changed to 1033 only after the name has been read, so the
                        // language that gets stored is the locale in effect before the change.
                        Native.SetUserDefaultLCID(1033);
                    }
                    else
                        tmp = string.Empty;
                }
                // Goes through the setter, not the field: the value is written back to the profile
                // even when it was just read from it, and if that write fails _CurrentLanguage
                // stays empty.
                CurrentLanguage = tmp;
                productionDate = Profile.GetValue(GeneralSection, "ProductionDate", "?");
                manufacDate = Profile.GetValue(GeneralSection, "ManufacDate", "?");
                // bool.Parse accepts True or False in any letter case, and any other text throws.
                // One catch covers all eight reads: if the HART value cannot be parsed, HART and
                // every switch read after it stay true, while Electric keeps its parsed value.
                try
                {
                    _ElectricEnable= bool.Parse(Profile.GetValue(FuncSection, "Electric","True"));
                    _HARTEnable = bool.Parse(Profile.GetValue(FuncSection, "HART","True"));
                    _TASKEnable = bool.Parse(Profile.GetValue(FuncSection, "TASK","True"));
                    _WLANEnable = bool.Parse(Profile.GetValue(FuncSection, "WLAN","True"));
                    _BTEnable = bool.Parse(Profile.GetValue(FuncSection, "BT","True"));
                    _IsSupportPTypeChange = bool.Parse(Profile.GetValue(FuncSection, "IsSupportPTypeChange", "True"));
                    humidityEnable = bool.Parse(Profile.GetValue(FuncSection, "Humidity", "True"));
                    pressureEnable = bool.Parse(Profile.GetValue(FuncSection, "Pressure", "True"));
                }
                catch
                {
                 }
            }
        }
        #endregion
    }
}
