/*
 * Handler signature carrying only the sending channel, with no other data.
 */
using BRILERO.Module.Base;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnProcessValueChangedEventHandler(IChannel sender);
}
