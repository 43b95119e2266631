using BRILERO.Module.ExternalModules;

namespace BRILERO.UI.Base
{
    /// <summary>
    /// The pressure module in external slot A changed (null when it left).
    /// </summary>
    public delegate void OnEPMAChangedEventHandler(PressureModule module);
}
