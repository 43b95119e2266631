namespace BRILERO.Module.Base
{
    public enum ModuleStatus
    {
        None = -1,
        Initialized = 10,
        Offline = 20,
        Connected = 30,
        Online = 40
    }
}
