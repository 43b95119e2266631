// Stand-in for APTAT.Common.IBusinessObject.
namespace APTAT.Common
{
    /// <summary>
    /// Marker of engine business objects.
    /// </summary>
    public interface IBusinessObject
    {
    }
}
