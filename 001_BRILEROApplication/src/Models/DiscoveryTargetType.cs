/*
 * The three ways targets are found: Active Directory, workgroup or network address.
 */
namespace BRILERO.Application.Models
{
    public enum DiscoveryTargetType
    {
        ActiveDirectory,
        Workgroup,
        NetworkAddress,
    }
}
