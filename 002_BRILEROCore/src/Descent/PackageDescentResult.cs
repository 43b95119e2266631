/*
 * Collects package deployment results per computer and applies the system-kind and package-name
 * changes from the tracker to them. The factory handed to the base DescentResult makes every
 * per-computer result it creates a PackageComputerDescentResult.
 */
using System;
using System.Collections.Generic;

using APTAT.Common;
using APTAT.DeploymentCore.Descent;
using APTAT.DeploymentCore.Descent.Helpers.Cache;
using APTAT.DeploymentCore.Descent.Helpers.RemoteRegistry;
using APTAT.DeploymentCore.Descent.Helpers.WMI;
using APTAT.DeploymentCore.Messages;
using APTAT.DeploymentCore.Directory;
using APTAT.DeploymentCore;
using APTAT.DeploymentCore.Facade.Descent.DataContracts;
using APTAT.DeploymentCore.Facade.Descent.DataContracts.Reports;
using APTAT.DeploymentCore.Diagnostics;

namespace BRILERO.Core.Descent
{
    internal class PackageDescentResult : DescentResult
    {
        public PackageDescentResult(IEnumerable<IComputer> computers, IDevicesSourceDescription devicesSourceDescription)
            : base(computers, devicesSourceDescription, new PackageComputerDescentResultFactory(), new DescentWatcherFactory())
        {
        }

        public override void Changed(params IChangesTrackingItem[] items)
        {
            base.Changed(items);

            foreach (var item in items)
            {
                // Only Added items that carry a system kind for this operation and a known target
                // are applied here; everything else is left to the base.
                if (item.ChangeType == ChangeType.Added && item.ChangedItem is ISystemKindItem)
                {
                    var prop = (ISystemKindItem)item.ChangedItem;
                    if (prop.OperationUid == OperationUid && ResultsByUid.ContainsKey(prop.TargetUid))
                    {
                        var computerResult = ResultsByUid[prop.TargetUid];
                        // A package-aware result takes the whole item. Any other result only has
                        // its system kind updated, and only when it differs.
                        if (computerResult is IPackageComputerDescentResultInternal)
                        {
                            ((IPackageComputerDescentResultInternal)computerResult).UpdateResult(prop);
                        }
                        else
                        {
                            if (computerResult.Computer.SystemKind != prop.SystemKind)
                            {
                                computerResult.SetSystemKind(prop.SystemKind);
                            }
                        }
                    }
                }
            }
        }

        protected sealed class PackageComputerDescentResultFactory : IComputerDescentResultFactory
        {
            public IComputerDescentResultInternal CreateComputerDescentResult(IComputer computer, Guid operationUid, ITimeStampProvider timeStampProvider)
            {
                return new PackageComputerDescentResult(computer, operationUid, timeStampProvider);
            }
        }
    }
}
