// Stand-in for the APTAT change tracker.
namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// Hands each change to the result object of its scan.
    /// </summary>
    public class ChangeTrackingSubSystem : IChangeTrackingSubSystem
    {
        private readonly DescentResult _result;

        public ChangeTrackingSubSystem(DescentResult result)
        {
            _result = result;
        }

        public void NotifyChanged(IChangesTrackingItem item, bool deferred)
        {
            lock (_result)
            {
                _result.Changed(item);
            }
        }
    }
}
