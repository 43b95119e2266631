/*
 * Kinds of directory item. Domain and Group are aliases with the same values as Root and OrgUnit.
 */
namespace BRILERO.Application.Models
{
    public enum DirectoryItemType
    {
        Root,
        OrgUnit,
        Computer,
        Domain = Root,
        Group = OrgUnit,
    }
}
