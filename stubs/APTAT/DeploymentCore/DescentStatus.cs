// Stand-in for APTAT.DeploymentCore.DescentStatus; the numbers are the agent's response-file protocol
// (stubs/DescentHelper writes them).
namespace APTAT.DeploymentCore
{
    public enum DescentStatus
    {
        Success = 0,
        DescentInProgress = 1,
        DescentFileSaveWarning = 2,
        DescentResultRetrievedAsXml = 3,
        InstallerSuccessExitCodeAsRestartRequired = 4,
        InstallerSuccessExitCodeAsThisVersionIsAlreadyInstalled = 5,
        ScanAbortedByUser = 10,
        InvalidCommandLineArguments = 11,
        ServiceCrashedError = 12,
        RemoteStatusFileNotFound = 13,
        DescentError = 14,
        AgentFinishedDescentDueToError = 15,
        ScanTimeoutError = 16
    }
}
