/*
 * Signature for handlers that receive a module and its ModuleStatus.
 */
namespace BRILERO.Module.Base
{
    public delegate void OnModuleStatusChangedEventHandler(IModule sender, ModuleStatus status);
}
