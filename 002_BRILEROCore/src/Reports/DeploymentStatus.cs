/*
 * Outcomes a deployment report can record: failed, skipped, stopped or succeeded.
 */
namespace BRILERO.Core.Reports
{
    public enum DeploymentStatus
    {
        Failed,
        Skipped,
        Stopped,
        Succeded
    }


}
