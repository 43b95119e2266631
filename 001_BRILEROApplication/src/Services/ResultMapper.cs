/*
 * Static conversions at the boundary with the deployment engine, keeping no state. ToBusiness
 * turns the tool's computers into engine targets when a deployment starts. The two MapFrom methods
 * turn engine poll results back into plain models for the application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using APTAT.DeploymentCore;
using APTAT.DeploymentCore.Descent;
using APTAT.DeploymentCore.Facade.Descent.DataContracts.DeploymentTargets;
using BRILERO.Application.Models;
using BRILERO.Core.Descent;

namespace BRILERO.Application.Services
{
    /// <summary>
    /// Maps between the tool's models and the deployment engine's types.
    /// </summary>
    public static class ResultMapper
    {
        /// <summary>
        /// The online computers as engine targets; offline ones are not deployed to.
        /// </summary>
        public static IEnumerable<DeploymentTarget> ToBusiness(DeploymentItem[] items)
        {
            // Offline computers are filtered out here and never become targets; ToArray runs the
            // query once instead of on every enumeration.
            return items.Where(i => i.IsOnline).Select(i =>
            {
                IPAddress address;
                // An unparsable IP, such as the empty text of an unresolved name, leaves IPAddress
                // null with the name as DnsName; an unknown SystemKind becomes Unknown, and the
                // local machine is matched by name, ignoring case.
                return new DeploymentTarget
                {
                    Uid = i.TargetUid,
                    IPAddress = IPAddress.TryParse(i.IP, out address) ? address : null,
                    DnsName = i.Name,
                    SystemKind = i.SystemKind ?? SystemKind.Unknown,
                    IsLocalComputer = string.Equals(i.Name, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                };
            }).ToArray();
        }

        public static ComputerDescentResultModel MapFromIComputerDescentResult(IComputerDescentResult result)
        {
            // Only package results carry a package name and bitness; for any other result both
            // stay null.
            var packageResult = result as IPackageComputerDescentResult;
            return new ComputerDescentResultModel
            {
                TargetUid = result.Computer.Uid,
                ModifiedTime = result.Modified,
                Computer = result.Computer,
                PackageName = packageResult?.PackageName,
                Is64 = packageResult?.Is64Bit,
                Percentage = result.Percentage,
                ShortStatusMessage = result.ShortStatusMessage,
                Completed = result.Completed,
                Succeeded = result.Succeeded
            };
        }

        public static DescentResultModel MapFromDescentResult(IDescentResult result)
        {
            return new DescentResultModel { OperationUid = result.OperationUid, Completed = result.Completed };
        }
    }
}
