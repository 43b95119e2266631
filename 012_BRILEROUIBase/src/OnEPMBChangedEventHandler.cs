using BRILERO.Module.ExternalModules;

namespace BRILERO.UI.Base
{
    /// <summary>
    /// The pressure module in external slot B changed (null when it left).
    /// </summary>
    public delegate void OnEPMBChangedEventHandler(PressureModule module);
}
