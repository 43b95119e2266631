using System;
using System.Collections.Generic;
using System.Drawing;
using BRILERO.Module.Base;
using BRILERO.Module.Common;
using SelreFen.Application.Core;

namespace BRILERO.Module.BaseChannels
{
    /// <summary>
    /// A pressure channel: the module's own range (InnerRange) and the displayed one (PRange, in the
    /// chosen unit and gauge/absolute type), the module's model data and the atmosphere source.
    /// </summary>
    public abstract class PressureChannel : BaseChannel
    {
        #region Fields
        private static readonly Dictionary<Unit, bool> unitOptions = BuildUnitOptions();
        #endregion

        #region Properties
        /// <summary>
        /// The range as the module reports it.
        /// </summary>
        public TPressureRange InnerRange { get; protected set; }

        /// <summary>
        /// The displayed range (unit and type applied).
        /// </summary>
        public TPressureRange PRange { get; protected set; }

        /// <summary>
        /// The displayed range: PRange.
        /// </summary>
        public override TRange Range
        {
            get { return PRange; }
            protected set { PRange = value as TPressureRange; }
        }

        /// <summary>
        /// Gauge or absolute, as displayed (UnKnown without a range).
        /// </summary>
        public PressureType PType
        {
            get { return PRange == null ? PressureType.UnKnown : PRange.PType; }
        }

        /// <summary>
        /// The displayed pressure unit.
        /// </summary>
        public PressureUnit PUnit
        {
            get { return PRange == null ? null : PRange.PUnit; }
        }

        /// <summary>
        /// Every pressure unit, all enabled.
        /// </summary>
        public override Dictionary<Unit, bool> UnitOptions
        {
            get { return unitOptions; }
        }

        /// <summary>
        /// Pressure channels can be zeroed.
        /// </summary>
        public override bool ZeroEnable
        {
            get { return true; }
        }

        /// <summary>
        /// The module's model family.
        /// </summary>
        public PressureModelCategory Model { get; protected set; }

        /// <summary>
        /// Whether the module has a quartz sensor.
        /// </summary>
        public bool IsQuartzSensor { get; protected set; }

        /// <summary>
        /// Whether the module takes factory calibration.
        /// </summary>
        public bool IsFactoryCalibrationEnable { get; protected set; }

        /// <summary>
        /// The module's manufacturing date text.
        /// </summary>
        public string MFRDate { get; protected set; }

        /// <summary>
        /// Digits of the module's range: 7 for a quartz sensor, else 6.
        /// </summary>
        public int SettledDigits
        {
            get { return IsQuartzSensor ? 7 : 6; }
        }

        /// <summary>
        /// Whether the user may switch gauge/absolute.
        /// </summary>
        public bool IsSupportPressureTypeChange { get; protected set; }

        /// <summary>
        /// Gives the atmosphere in kPa (for gauge/absolute conversion); null: 100 kPa is used.
        /// </summary>
        public GetAtmosphereHandler GetAtmosphere { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// A pressure channel with its id, name, function and icons.
        /// </summary>
        protected PressureChannel(Guid id, string name, FunctionType functionType, Image image, Image activeImage)
            : base(id, name, functionType, image, activeImage)
        {
        }
        #endregion

        #region Methods
        private static Dictionary<Unit, bool> BuildUnitOptions()
        {
            Dictionary<Unit, bool> options = new Dictionary<Unit, bool>();
            foreach (PressureUnit u in PressureUnit.All) options.Add(u, true);
            return options;
        }

        /// <summary>
        /// Takes new process values measured as the pressure type given.
        /// </summary>
        public abstract bool SetProcessValues(PressureType dataPType, params double[] processValues);
        #endregion
    }
}
