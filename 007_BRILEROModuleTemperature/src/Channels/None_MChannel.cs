/*
 * Represents an unused temperature-channel slot: a channel with an empty range, every processing
 * feature switched off, no unit options and the fixed label "---". The constructor picks the name
 * from the function type, and Load reports success without sending anything, so the slot can be
 * loaded like a real channel.
 */
#region Using derectives

using System;
using System.Collections.Generic;

using SelreFen.Application.Core;

using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using BRILERO.Module.Base;

#endregion

namespace BRILERO.Module.Temperature.Channels
{
    public class None_MChannel : TemperatureMChannel
    {
        public override string ItemText
        {
            get { return "---"; }
        }

        public override Dictionary<Unit, bool> UnitOptions
        {
            get { return null; }
        }

        public None_MChannel(FunctionType functionType) :
            base(new Guid(0x00000064, 0x0001, 0x000, 0x00, 0x000, 0x000, 0x000, 0x000, 0x000, 0x000, (byte)functionType),
                 functionType == FunctionType.TNone1 ? "TMNone1" : "TMNone2", functionType, Resources.ImagesManager.Channel.Ch_RTDIn, Resources.ImagesManager.Channel.Ch_RTDIn)
        {
            ItemCode = (byte)ItemCodes.None;

            InnerRange = Range = TRange.Empty;

            SensorRawVar = new TVar(InnerRange);

            SensorTrimmedVar = new TVar(InnerRange);
            FilterVar = new TVar(Range);
            TaredVar = new TVar(Range);
            ScaledVar = new TVar(Range);
            // Every displayed value except SV points at the same empty-range variable, so nothing
            // here depends on a sensor.
            FV = PV = TV = ScaledVar;
            SV = SensorTrimmedVar;

            this.FilterSupport = false;
            this.StableSupport = false;
            this.TareSupport = false;
            this.StatisticSupport = false;
            this.ScaleSupport = false;
            this.StepSupport = false;
            this.SlopeSupport = false;

            Digits = 4;
        }

        /// <summary>
        /// Rejects every unit, so the empty range never changes.
        /// </summary>
        public override bool SetUnit(Unit targetUnit)
        {
            return false;
        }

        internal override bool Load(bool noSave, ChannelConfig config, bool autoDetect)
        {
            return true;
        }
    }
}
