/*
 * Builds the thermocouple settings screen on the shared sensor form. The base adds the sensor,
 * unit and decimals rows, then this constructor appends the CJC mode and CJC sensor rows below
 * them. cjcTypes and cjcSensors line up index for index with those rows' options, so a selected
 * index maps straight to a value. On OK, BuildConfig makes a fresh TCConfig from every row and
 * carries over the fixed CJC temperature of the config passed in, since no row edits it.
 */
using System;
using System.Collections.Generic;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;

namespace BRILERO.UI.Base.SettingForms
{
    /// <summary>
    /// Settings of a thermocouple channel: the thermocouple type, unit, decimals and the cold
    /// junction compensation (internal, fixed at the configured temperature, or an external RTD).
    /// </summary>
    public class TCSettingForm : SensorSettingForm
    {
        #region Fields
        private static readonly CJCType[] cjcTypes = { CJCType.Internal, CJCType.Fixed, CJCType.External };
        private static readonly TemperatureSensor[] cjcSensors = { RTD.Pt100_385, RTD.Pt1000_385 };

        private readonly BRILERO.Windows.Forms.ucComboButton cbCjc;
        private readonly BRILERO.Windows.Forms.ucComboButton cbCjcSensor;
        #endregion

        /// <summary>
        /// The configuration chosen (after OK).
        /// </summary>
        public TCConfig Config { get; private set; }

        public TCSettingForm(string channelName, TCConfig config)
            : base(channelName, new List<TemperatureSensor> { TC.B, TC.E, TC.J, TC.K, TC.N, TC.R, TC.S, TC.T, TC.mV }, config, false)
        {
            Config = config;
            // This runs after the base constructor, so NextRowTop already sits below the decimals
            // row.
            cbCjc = AddRow("CJC", new[] { "Internal", "Fixed", "External" });
            cbCjcSensor = AddRow("CJC sensor", Array.ConvertAll(cjcSensors, s => s.Name));
            if (config != null)
            {
                cbCjc.SelectedIndex = Array.IndexOf(cjcTypes, config.CjcType);
                if (config.ExtCJCSensor != null)
                    cbCjcSensor.SelectedIndex = Math.Max(0, Array.FindIndex(cjcSensors, s => s.Name == config.ExtCJCSensor.Name));
            }
        }

        protected override void BuildConfig()
        {
            TCConfig config = new TCConfig();
            Fill(config);
            config.CjcType = cjcTypes[cbCjc.SelectedIndex];
            config.FixedCJCValue_Celsius = Config == null ? 0 : Config.FixedCJCValue_Celsius;
            // The external sensor is stored whatever the CJC mode, so with an untouched row Pt100
            // (index 0) is saved even for Internal.
            config.ExtCJCSensor = cjcSensors[cbCjcSensor.SelectedIndex];
            Config = config;
        }
    }
}
