// Stand-in for the agent response a DescentHelper reads.
namespace APTAT.DeploymentCore.Descent.Helpers
{
    public class DescentResponse
    {
        public string Response { get; set; }

        public DescentStatus Status { get; set; }

        public int Win32Error { get; set; }

        public string ErrorString { get; set; }
    }
}
