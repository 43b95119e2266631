// Stand-in for APTAT.DeploymentCore.Descent.IChangeTrackingSubSystem.
namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// Receives the changes of running jobs.
    /// </summary>
    public interface IChangeTrackingSubSystem
    {
        /// <summary>
        /// The flag asks for the change to be kept for a later batch; every change is applied at once here.
        /// </summary>
        void NotifyChanged(IChangesTrackingItem item, bool deferred);
    }
}
