/*
 * Handler signature passing a PressureChannel and a PressureUnit value to handlers.
 */
using SelreFen.Application.Core;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnPressureUnitChangedEventHnadler(PressureChannel sender, PressureUnit unit);
}
