// Stand-in for APTAT.DeploymentCore.ChangesTrackingItem.
namespace APTAT.DeploymentCore
{
    public class ChangesTrackingItem : IChangesTrackingItem
    {
        public ChangesTrackingItem(ChangeType changeType, object changedItem)
        {
            ChangeType = changeType;
            ChangedItem = changedItem;
        }

        public ChangeType ChangeType { get; private set; }

        public object ChangedItem { get; private set; }
    }
}
