// Stand-in for APTAT.DeploymentCore.Descent.DescentWatcherFactory; the loopback engine needs no watchers.
namespace APTAT.DeploymentCore.Descent
{
    public class DescentWatcherFactory
    {
    }
}
