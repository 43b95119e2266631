// Stand-in for APTAT.DeploymentCore.IChangesTrackingItem.
namespace APTAT.DeploymentCore
{
    /// <summary>
    /// One change reported to the tracker.
    /// </summary>
    public interface IChangesTrackingItem
    {
        ChangeType ChangeType { get; }

        object ChangedItem { get; }
    }
}
