/*
 * Handler signature passing a channel with integer digits and decimials counts.
 */
using BRILERO.Module.Base;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnResolutionChangedEventHandler(IChannel sender, int digits, int decimials);
}
