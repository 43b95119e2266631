using BRILERO.Module.Base;
using SelreFen.Comm.Dispatcher;

namespace BRILERO.Module.BaseChannels
{
    /// <summary>
    /// An external module on a port A/B, as the port owner drives it: handshake, initialize,
    /// connect, then online work every RunningPollingInterval until MaxFailerCount failures.
    /// </summary>
    public interface IExternalChannel
    {
        /// <summary>
        /// The module's channel.
        /// </summary>
        IChannel Channel { get; }

        /// <summary>
        /// The dispatcher the module talks through.
        /// </summary>
        IDispatcher Dispatcher { get; }

        /// <summary>
        /// Failures in a row after which the module goes offline.
        /// </summary>
        int MaxFailerCount { get; set; }

        /// <summary>
        /// Polling interval in ms while online.
        /// </summary>
        int RunningPollingInterval { get; }

        /// <summary>
        /// Finds the module on the port.
        /// </summary>
        bool DoHandShake();

        /// <summary>
        /// Reads the module's identity and range.
        /// </summary>
        bool DoInitialize();

        /// <summary>
        /// Applies the stored settings and starts the module's readings.
        /// </summary>
        bool DoConnect();

        /// <summary>
        /// One reading cycle.
        /// </summary>
        bool DoOnlineWork();

        /// <summary>
        /// Stops the module's work when it goes offline.
        /// </summary>
        bool DoOfflineWork();

        /// <summary>
        /// Sets the module status.
        /// </summary>
        void SetModuleStatus(ModuleStatus status);
    }
}
