/*
 * Where a deployment item came from: a domain, a workgroup or an IP address.
 */
namespace BRILERO.Application.Models
{
    public enum DeploymentItemSource
    {
        Domain,
        Workgroup,
        Ip
    }
}
