/*
 * Handler signature passing a channel and a TVar value to handlers.
 */
using BRILERO.Module.Base;
using BRILERO.Module.Common;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnTaredVarChangedEventHandler(IChannel sender, TVar value);
}
