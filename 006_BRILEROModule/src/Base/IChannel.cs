/*
 * Describes one measuring or sourcing channel of a module. It covers identity, online state,
 * module and channel type, display images, accuracy and range, an optional calibration date, and
 * capability flags. It also holds unit options, a current and a profile configuration, a set of
 * TVar values, a support flag per feature and visibility flags for the secondary values. Reset and
 * SetConfig are its only operations.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.Common;
using SelreFen.Application.Core;

namespace BRILERO.Module.Base
{
    public interface IChannel
    {
        Guid Id { get; }

        string Name { get; }

        bool IsOnline { get; }

        ModuleType ModuleType { get; }

        ChannelType ChannelType { get; }

        Image Image { get; }

        Image ActiveImage { get; }

        String Accuracy { get; }

        TRange Range { get; }

        /// <summary>
        /// Nullable, so callers must handle a channel that carries no calibration date.
        /// </summary>
        DateTime? CalDate { get; }

        bool IsCanMeasure { get; }

        bool IsCanSource { get; }

        bool IsCanAutoSource { get; }

        bool IsIndication { get; }

        bool ZeroEnable { get; }

        Dictionary<Unit, bool> UnitOptions { get; }

        ChannelConfig CurrentConfig { get; }

        ChannelConfig ProfileConfig { get; }

        TVar PV { get; }

        TVar SV { get; }

        TVar FV { get; }

        TVar TV { get; }

        TVar FifthV { get; }

        TVar SixthV { get; }

        TVar ScaledVar { get; }

        TVar TaredVar { get; }

        TVar FilterVar { get; }

        TVar SensorTrimmedVar { get; }

        TVar SensorRawVar { get; }

        bool FilterSupport { get; }

        bool StableSupport { get; }

        bool TareSupport { get; }

        bool StatisticSupport { get; }

        bool ScaleSupport { get; }

        bool StepSupport { get; }

        bool SlopeSupport { get; }

        void Reset();

        /// <summary>
        /// The bool result is the only outcome the caller gets from applying a configuration.
        /// </summary>
        bool SetConfig(ChannelConfig config);

        bool SVVisible { get; }

        bool TVVisible { get; }

        bool FVVisible { get; }

        bool FifthVVisible { get; }

        bool SixthVVisible { get; }
    }
}
