/*
 * Orders module states by value; names alias, e.g. Connected and Ready both equal 30.
 */
namespace BRILERO.Module.Base
{
    public enum ModuleStatus
    {
        None = -1,
        Invalid = -1,
        PowerOff = -1,
        Initialized = 10,
        NoPower = 10,
        Offline = 20,
        Connected = 30,
        Ready = 30,
        Online = 40,
        Normal = 40
    }
}
