/*
 * Contract for building a report asynchronously from the targets found by IP, domain and
 * workgroup, tagged with an operation id.
 */
using BRILERO.Application.Models;
using System;
using System.Threading.Tasks;

namespace BRILERO.Application.Services
{
    public interface IReportService
    {
        Task<Tuple<string, string>> BuildDiscoveryAndDeploymentReport(
            DeploymentItem[] targetsByIp, DeploymentItem[] targetsByDomain, DeploymentItem[] targetsByWorkgroup, Guid operationUid);
    }
}
