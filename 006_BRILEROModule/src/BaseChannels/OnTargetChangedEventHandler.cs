/*
 * Handler signature passing a channel and a double target value.
 */
using BRILERO.Module.Base;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnTargetChangedEventHandler(IChannel sender, double target);
}
