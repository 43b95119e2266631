// Stand-in for APTAT.DeploymentCore.Properties.ServerSideMessagesResources: the engine's progress texts.
using APTAT.DeploymentCore;

namespace APTAT.DeploymentCore.Properties
{
    public static class ServerSideMessagesResources
    {
        public static ResourceText InstallationTimeoutMessage { get; } = new ResourceText("InstallationTimeoutMessage", "Installation did not finish within {0} minutes.");

        public static ResourceText DescentProgressAgentInstallConnectingToTarget { get; } = new ResourceText("DescentProgressAgentInstallConnectingToTarget", "Connecting to target...");

        public static ResourceText DescentProgressAgentInstallCopyingAgentPackage { get; } = new ResourceText("DescentProgressAgentInstallCopyingAgentPackage", "Copying package...");

        public static ResourceText DescentProgressAgentInstallFinalizingAgentInstallation { get; } = new ResourceText("DescentProgressAgentInstallFinalizingAgentInstallation", "Finalizing installation...");
    }
}
