/*
 * Holds the saved settings of two temperature measurement channels in static fields, backed by a
 * TMSettings.Config profile file. The static constructor loads every field from the profile once,
 * falling back to built-in defaults. Each property setter writes its new value back to the profile
 * only when it differs from the cached field. The Config properties bundle those fields: their
 * getters build a fresh config object by resolving names and unit ids through lookup helpers, and
 * their setters split an incoming config back into the primitive setters, so every profile write
 * happens in a primitive setter. The keys are grouped into the sections TM, TC_M1, TC_M2, RTD_M1,
 * RTD_M2 and TMDIFF.
 */
using System;

using BRILERO.Module.Base;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.Temperature.Configs;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.IO.Profile;
using BRILERO.Core;

namespace BRILERO.Module.Temperature.Channels
{
    public class TMChannelProfile
    {
        /// <summary>
        /// Created on first access, not at type load. The static constructor's first GetValue call
        /// is what creates it, so the path is built from FilePath.Profiles_Config at that moment.
        /// </summary>
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                // The path is the profile folder joined to TMSettings.Config with a backslash; a
                // folder value of Cfg gives Cfg\TMSettings.Config.
                if (_profile == null) { _profile = new iProfile(String.Format(@"{0}\TMSettings.Config", FilePath.Profiles_Config)); }

                return _profile;
            }
        }

        /// <summary>
        /// Section holding only the two channel-type keys; the per-sensor settings live in their
        /// own sections.
        /// </summary>
        private static readonly string TM_Module = "TM";
        /// <summary>
        /// This initializer survives only if the static constructor throws before it reads
        /// MChannel1Type. Otherwise it is replaced by the stored value, or by the enum value parsed
        /// from the default "30".
        /// </summary>
        private static FunctionType _mChannel1Type = FunctionType.TMCH1_TC_PROBE;
        public static FunctionType MChannel1Type
        {
            get { return _mChannel1Type; }

            set
            {
                // Comparing before assigning skips a profile write when the same type is set
                // again. The enum is stored as its integer so that the constructor can read it
                // back with Int32.Parse.
                if (_mChannel1Type != value)
                {
                    _mChannel1Type = value;

                    Profile.SetValue(TM_Module, "MChannel1Type", (int)value);
                }
            }
        }

        private static FunctionType _mChannel2Type = FunctionType.TMCH2_RTD_4W;
        public static FunctionType MChannel2Type
        {
            get { return _mChannel2Type; }

            set
            {
                if (_mChannel2Type != value)
                {
                    _mChannel2Type = value;

                    Profile.SetValue(TM_Module, "MChannel2Type", (int)value);
                }
            }
        }

        /// <summary>
        /// Section for the first thermocouple channel. The second channel uses TC_M2 with mostly
        /// the same key names, so only the section name keeps the two apart.
        /// </summary>
        private static readonly string TCM1 = "TC_M1";

	    // Configs
        public static TCConfig MTC1Config
        {
            get
            {
                // Builds a new TCConfig on every read from the cached primitives, resolving the
                // thermocouple name and the CJC RTD name to sensor objects and the unit id to a
                // unit. Changing the returned object persists nothing until it is assigned back
                // through the setter.
                return new TCConfig(
                    (TemperatureSensor)TCS.TC.GetTCByName(MTC1Name),
                    (TemperatureUnit)Units.GetUnitById(MTC1UnitID),
                    MTC1Decimals,
                    MCJCType1,
                    MTC1_FixedCJC_C,
                    (TemperatureSensor)RTDS.RTD.GetRTDByName(MTC1CJCRTDName, false));
            }

            set
            {
                // A null config is ignored. Each part is compared with its cached field, and only
                // the differing parts go to the primitive setters, which each write one key. A
                // config with two changes therefore causes two separate profile writes.
                if (value != null)
                {
                    if (_mTC1Name != value.Sensor.Name) MTC1Name = value.Sensor.Name;
                    if (_mCJCType1 != value.CjcType) MCJCType1 = value.CjcType;
                    if (_mTC1UnitID != value.TUnit.Id) MTC1UnitID = value.TUnit.Id;
                    // The fixed CJC temperature is compared with TextConverter.IsEqual rather than
                    // !=, so a new value that IsEqual reports equal to the cached one is not
                    // stored. The primitive setter itself compares exactly.
                    if (!TextConverter.IsEqual(_mTC1_FixedCJC_C, value.FixedCJCValue_Celsius)) MTC1_FixedCJC_C = value.FixedCJCValue_Celsius;
                    if (_mTC1Decimals != value.DecimalsForSensor) MTC1Decimals = value.DecimalsForSensor;                    
                    // Only the CJC sensor's name is kept. Every getter call resolves it again
                    // through GetRTDByName with false.
                    if (_mTC1CJCRTDName != value.ExtCJCSensor.Name) MTC1CJCRTDName = value.ExtCJCSensor.Name;
                }
            }
        }

        // Primitives
        private static CJCType _mCJCType1 = CJCType.INTERNAL;
        public static CJCType MCJCType1
        {
            get { return _mCJCType1; }

            set
            {
                if (_mCJCType1 != value)
                {
                    _mCJCType1 = value;

                    // Stored under the key MCJCType1 in TC_M1, while channel 2 uses MCJCType2 in
                    // TC_M2. The constructor reads back these exact key names.
                    Profile.SetValue(TCM1, "MCJCType1", (int)value);
                }
            }
        }

        private static string _mTC1Name = "K";
        public static string MTC1Name
        {
            get { return _mTC1Name; }

            set
            {
                if (_mTC1Name != value)
                {
                    _mTC1Name = value;

                    Profile.SetValue(TCM1, "MTCName", value);
                }
            }
        }

        private static int _mTC1UnitID = 1001;
        public static int MTC1UnitID
        {
            get { return _mTC1UnitID; }

            set
            {
                if (_mTC1UnitID != value)
                {
                    _mTC1UnitID = value;

                    Profile.SetValue(TCM1, "MTCUnitID", value);
                }
            }
        }

        private static double _mTC1_FixedCJC_C = 0;
        public static double MTC1_FixedCJC_C
        {
            get { return _mTC1_FixedCJC_C; }

            set
            {
                // Exact double comparison, so a value that differs from the cached one only in its
                // last bit still triggers a write.
                if (_mTC1_FixedCJC_C != value)
                {
                    _mTC1_FixedCJC_C = value;

                    Profile.SetValue(TCM1, "MTC_FixedCJC_C", value);
                }
            }
        }

        private static int _mTC1Decimals = 2;
        public static int MTC1Decimals
        {
            get { return _mTC1Decimals; }

            set
            {
                if (_mTC1Decimals != value)
                {
                    _mTC1Decimals = value;

                    Profile.SetValue(TCM1, "MTCDecimals", value);
                }
            }
        }

        private static string _mTC1CJCRTDName = "Pt100(385)";
        public static string MTC1CJCRTDName
        {
            get { return _mTC1CJCRTDName; }

            set
            {
                if (_mTC1CJCRTDName != value)
                {
                    _mTC1CJCRTDName = value;

                    // This key carries the channel number (MTC1CJCRTDName), unlike MTCName or
                    // MTCUnitID, and the constructor reads that exact key.
                    Profile.SetValue(TCM1, "MTC1CJCRTDName", value);
                }
            }
        }

        private static readonly string TCM2 = "TC_M2";

        // Configs
        public static TCConfig MTC2Config
        {
            get
            {
                // Same construction as MTC1Config, but built from the second channel's cached
                // fields.
                return new TCConfig(
                    (TemperatureSensor)TCS.TC.GetTCByName(MTC2Name),
                    (TemperatureUnit)Units.GetUnitById(MTC2UnitID),
                    MTC2Decimals,
                    MCJCType2,
                    MTC2_FixedCJC_C,
                    (TemperatureSensor)RTDS.RTD.GetRTDByName(MTC2CJCRTDName, false));
            }

            set
            {
                if (value != null)
                {
                    if (_mTC2Name != value.Sensor.Name) MTC2Name = value.Sensor.Name;
                    if (_mCJCType2 != value.CjcType) MCJCType2 = value.CjcType;
                    if (_mTC2UnitID != value.TUnit.Id) MTC2UnitID = value.TUnit.Id;
                    // Same tolerance-based comparison as channel 1's fixed CJC value.
                    if (!TextConverter.IsEqual(_mTC2_FixedCJC_C, value.FixedCJCValue_Celsius)) MTC2_FixedCJC_C = value.FixedCJCValue_Celsius;
                    if (_mTC2Decimals != value.DecimalsForSensor) MTC2Decimals = value.DecimalsForSensor;
                    if (_mTC2CJCRTDName != value.ExtCJCSensor.Name) MTC2CJCRTDName = value.ExtCJCSensor.Name;
                }
            }
        }

        private static CJCType _mCJCType2 = CJCType.INTERNAL;
        public static CJCType MCJCType2
        {
            get { return _mCJCType2; }

            set
            {
                if (_mCJCType2 != value)
                {
                    _mCJCType2 = value;

                    Profile.SetValue(TCM2, "MCJCType2", (int)value);
                }
            }
        }

        private static string _mTC2Name = "K";
        public static string MTC2Name
        {
            get { return _mTC2Name; }

            set
            {
                if (_mTC2Name != value)
                {
                    _mTC2Name = value;

                    Profile.SetValue(TCM2, "MTCName", value);
                }
            }
        }

        private static int _mTC2UnitID = 1001;
        public static int MTC2UnitID
        {
            get { return _mTC2UnitID; }

            set
            {
                if (_mTC2UnitID != value)
                {
                    _mTC2UnitID = value;

                    Profile.SetValue(TCM2, "MTCUnitID", value);
                }
            }
        }

        private static double _mTC2_FixedCJC_C = 0;
        public static double MTC2_FixedCJC_C
        {
            get { return _mTC2_FixedCJC_C; }

            set
            {
                if (_mTC2_FixedCJC_C != value)
                {
                    _mTC2_FixedCJC_C = value;

                    Profile.SetValue(TCM2, "MTC_FixedCJC_C", value);
                }
            }
        }

        private static int _mTC2Decimals = 2;
        public static int MTC2Decimals
        {
            get { return _mTC2Decimals; }

            set
            {
                if (_mTC2Decimals != value)
                {
                    _mTC2Decimals = value;

                    Profile.SetValue(TCM2, "MTCDecimals", value);
                }
            }
        }

        private static string _mTC2CJCRTDName = "Pt100(385)";
        public static string MTC2CJCRTDName
        {
            get { return _mTC2CJCRTDName; }

            set
            {
                if (_mTC2CJCRTDName != value)
                {
                    _mTC2CJCRTDName = value;

                    Profile.SetValue(TCM2, "MTC2CJCRTDName", value);
                }
            }
        }

        // 차온
        public static readonly string TMDIFF = "TMDIFF";

        // Configs
        public static TemperatureDifferentialConfig TMDIFFConfig
        {
            get
            {
                // The differential config carries only a unit and a decimal count, so no sensor
                // name is stored for it.
                return new TemperatureDifferentialConfig(                    
                    (TemperatureUnit)Units.GetUnitById(TMDIFFUnitID),
                    TMDIFFDecimals);
            }

            set
            {
                if (value != null)
                {
                    // Only the unit id and the decimals are copied back. Any other content of the
                    // incoming config is not persisted.
                    if (_mTMDIFFUnitID != value.TUnit.Id) TMDIFFUnitID = value.TUnit.Id;
                    if (_mTMDIFFDecimals != value.DecimalsForSensor) TMDIFFDecimals = value.DecimalsForSensor;
                }
            }
        }

        // Primitives
        private static int _mTMDIFFUnitID = 1001;
        public static int TMDIFFUnitID
        {
            get { return _mTMDIFFUnitID; }

            set
            {
                if (_mTMDIFFUnitID != value)
                {
                    _mTMDIFFUnitID = value;

                    Profile.SetValue(TMDIFF, "TMDIFFUnitID", value);
                }
            }
        }

        private static int _mTMDIFFDecimals = 2;
        public static int TMDIFFDecimals
        {
            get { return _mTMDIFFDecimals; }

            set
            {
                if (_mTMDIFFDecimals != value)
                {
                    _mTMDIFFDecimals = value;

                    Profile.SetValue(TMDIFF, "TMDIFFDecimals", value);
                }
            }
        }


        /// <summary>
        /// Section for the first RTD channel. RTD_M2 repeats the same key names.
        /// </summary>
        private static readonly string RTDM1 = "RTD_M1";

	    // Configs
        public static RTDConfig MRTD1Config
        {
            get
            {
                // Passes true to GetRTDByName here, while the CJC sensor lookups in the
                // thermocouple configs pass false.
                return new RTDConfig(
                    (TemperatureSensor)RTDS.RTD.GetRTDByName(MRTD1Name, true),
                    (TemperatureUnit)Units.GetUnitById(MRTD1UnitID),
                    MRTD1Decimals);
            }

            set
            {
                if (value != null)
                {
                    // Same change-only pattern as the thermocouple configs, with three keys
                    // instead of six.
                    if (_mRTD1Name != value.Sensor.Name) MRTD1Name = value.Sensor.Name;
                    if (_mRTD1UnitID != value.TUnit.Id) MRTD1UnitID = value.TUnit.Id;
                    if (_mRTD1Decimals != value.DecimalsForSensor) MRTD1Decimals = value.DecimalsForSensor;
                }
            }
        }

	    private static string _mRTD1Name = "Pt100(385)";
        public static string MRTD1Name
        {
            get { return _mRTD1Name; }

            set
            {
                if (_mRTD1Name != value)
                {
                    _mRTD1Name = value;

                    Profile.SetValue(RTDM1, "MRTDName", value);
                }
            }
        }

        private static int _mRTD1UnitID = 1001;
        public static int MRTD1UnitID
        {
            get { return _mRTD1UnitID; }

            set
            {
                if (_mRTD1UnitID != value)
                {
                    _mRTD1UnitID = value;

                    Profile.SetValue(RTDM1, "MRTDUnitID", value);
                }
            }
        }

        private static int _mRTD1Decimals = 2;
        public static int MRTD1Decimals
        {
            get { return _mRTD1Decimals; }

            set
            {
                if (_mRTD1Decimals != value)
                {
                    _mRTD1Decimals = value;

                    Profile.SetValue(RTDM1, "MRTDDecimals", value);
                }
            }
        }

        private static readonly string RTDM2 = "RTD_M2";

        // Configs
        public static RTDConfig MRTD2Config
        {
            get
            {
                // Same construction as MRTD1Config, but built from the second RTD channel's cached
                // fields.
                return new RTDConfig(
                    (TemperatureSensor)RTDS.RTD.GetRTDByName(MRTD2Name, true),
                    (TemperatureUnit)Units.GetUnitById(MRTD2UnitID),
                    MRTD2Decimals);
            }

            set
            {
                if (value != null)
                {
                    if (_mRTD2Name != value.Sensor.Name) MRTD2Name = value.Sensor.Name;
                    if (_mRTD2UnitID != value.TUnit.Id) MRTD2UnitID = value.TUnit.Id;
                    if (_mRTD2Decimals != value.DecimalsForSensor) MRTD2Decimals = value.DecimalsForSensor;
                }
            }
        }

        private static string _mRTD2Name = "Pt100(385)";
        public static string MRTD2Name
        {
            get { return _mRTD2Name; }

            set
            {
                if (_mRTD2Name != value)
                {
                    _mRTD2Name = value;

                    Profile.SetValue(RTDM2, "MRTDName", value);
                }
            }
        }

        private static int _mRTD2UnitID = 1001;
        public static int MRTD2UnitID
        {
            get { return _mRTD2UnitID; }

            set
            {
                if (_mRTD2UnitID != value)
                {
                    _mRTD2UnitID = value;

                    Profile.SetValue(RTDM2, "MRTDUnitID", value);
                }
            }
        }

        private static int _mRTD2Decimals = 2;
        public static int MRTD2Decimals
        {
            get { return _mRTD2Decimals; }

            set
            {
                if (_mRTD2Decimals != value)
                {
                    _mRTD2Decimals = value;

                    Profile.SetValue(RTDM2, "MRTDDecimals", value);
                }
            }
        }
        
        /// <summary>
        /// 생성자
        /// </summary>
        static TMChannelProfile()
        {
            // Field initializers have already run when this body starts, so every field holds its
            // default. Values are read in order. If a stored string fails to parse, the exception
            // is swallowed: the fields before it keep what was loaded, and the fields after it
            // keep their initializer values. For example, a stored MTCUnitID of "abc" leaves
            // _mCJCType1 and _mTC1Name loaded, but _mTC1UnitID stays at 1001 and every later field
            // stays at its default.
            try
            {
                // 기본 정보
                _mChannel1Type = (FunctionType)Int32.Parse(Profile.GetValue(TM_Module, "MChannel1Type", "30"));
                // Backing fields are assigned directly rather than through the properties, so
                // loading never writes values back to the file. The defaults "30" and "40" are
                // parsed as integers and cast to FunctionType.
                _mChannel2Type = (FunctionType)Int32.Parse(Profile.GetValue(TM_Module, "MChannel2Type", "40"));

                // TC Procing
                _mCJCType1 = (CJCType)Int32.Parse(Profile.GetValue(TCM1, "MCJCType1", "0"));
                _mTC1Name = Profile.GetValue(TCM1, "MTCName", "K");
                _mTC1UnitID = Int32.Parse(Profile.GetValue(TCM1, "MTCUnitID", "1001"));
                // Double.Parse uses the current culture, so the stored text is read with that
                // culture's decimal separator.
                _mTC1_FixedCJC_C = Double.Parse(Profile.GetValue(TCM1, "MTC_FixedCJC_C", "0"));
                _mTC1Decimals = Int32.Parse(Profile.GetValue(TCM1, "MTCDecimals", "2"));
                _mTC1CJCRTDName = Profile.GetValue(TCM1, "MTC1CJCRTDName", "Pt100(385)");

                _mCJCType2 = (CJCType)Int32.Parse(Profile.GetValue(TCM2, "MCJCType2", "0"));
                _mTC2Name = Profile.GetValue(TCM2, "MTCName", "K");
                _mTC2UnitID = Int32.Parse(Profile.GetValue(TCM2, "MTCUnitID", "1001"));
                _mTC2_FixedCJC_C = Double.Parse(Profile.GetValue(TCM2, "MTC_FixedCJC_C", "0"));
                _mTC2Decimals = Int32.Parse(Profile.GetValue(TCM2, "MTCDecimals", "2"));
                _mTC2CJCRTDName = Profile.GetValue(TCM2, "MTC2CJCRTDName", "Pt100(385)");

                // RTD
                _mRTD1Name = Profile.GetValue(RTDM1, "MRTDName", "Pt100(385)");
                _mRTD1UnitID = Int32.Parse(Profile.GetValue(RTDM1, "MRTDUnitID", "1001"));
                _mRTD1Decimals = Int32.Parse(Profile.GetValue(RTDM1, "MRTDDecimals", "2"));

                // Reads the same key names as the first RTD channel, but from the RTD_M2 section.
                _mRTD2Name = Profile.GetValue(RTDM2, "MRTDName", "Pt100(385)");
                _mRTD2UnitID = Int32.Parse(Profile.GetValue(RTDM2, "MRTDUnitID", "1001"));
                _mRTD2Decimals = Int32.Parse(Profile.GetValue(RTDM2, "MRTDDecimals", "2"));

                // 차온
                _mTMDIFFUnitID = Int32.Parse(Profile.GetValue(TMDIFF, "TMDIFFUnitID", "1001"));
                _mTMDIFFDecimals = Int32.Parse(Profile.GetValue(TMDIFF, "TMDIFFDecimals", "2"));
            }
            catch { }
        }
    }
}
