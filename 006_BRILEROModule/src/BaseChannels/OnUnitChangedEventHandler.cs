/*
 * Handler signature passing a channel and a Unit value to handlers.
 */
using BRILERO.Module.Base;
using SelreFen.Application.Core;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnUnitChangedEventHandler(IChannel sender, Unit unit);
}
