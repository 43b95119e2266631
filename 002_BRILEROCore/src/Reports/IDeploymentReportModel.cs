/*
 * Read-only counts of found devices by OS family and of deployments by outcome, plus a per-device
 * Details sequence.
 */
using System.Collections.Generic;

namespace BRILERO.Core.Reports
{
	public interface IDeploymentReportModel
	{
		IEnumerable<IDetailsOfScan> Details { get;}

		int FoundDevices { get; }

		int WindowsEndpoints { get; }

		int LinuxEndpoints { get; }

		int MacEndpoints { get; }

		int OthersDevices { get; }

		int SuccessfulDeployments { get; }

		int FailedDeployments { get; }
		
		int SkippedDeployments { get; }

		int StoppedDeployments { get; }
	}
}
