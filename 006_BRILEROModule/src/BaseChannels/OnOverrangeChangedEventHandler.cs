/*
 * Handler signature passing a channel and its over-range flag state.
 */
using BRILERO.Module.Base;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnOverrangeChangedEventHandler(IChannel sender, bool isOverrange);
}
