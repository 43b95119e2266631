/*
 * Handler signature passing a channel and a boolean stabled state flag.
 */
using BRILERO.Module.Base;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnStabledStatusChangedEventHandler(IChannel sender, bool stabled);
}
