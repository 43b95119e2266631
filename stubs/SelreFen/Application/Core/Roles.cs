// Stands in for SelreFen.Application.Core.Roles of the SelreFen framework.
namespace SelreFen.Application.Core
{
    /// <summary>
    /// Who asks for an action such as a factory restore.
    /// </summary>
    public enum Roles
    {
        User,
        Factory
    }
}
