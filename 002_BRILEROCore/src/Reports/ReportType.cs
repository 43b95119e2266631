/*
 * Default and Deployment are aliases sharing value 0 with DeploymentReport.
 */
namespace BRILERO.Core.Reports
{
	public enum ReportType
	{
		DeploymentReport,
		Default = DeploymentReport,
		Deployment = DeploymentReport
	}
}
