/*
 * Handler signature passing a PressureChannel and a PressureType value to handlers.
 */
using SelreFen.Application.Core;

namespace BRILERO.Module.BaseChannels
{
    public delegate void OnPressureTypeChangedEventHandler(PressureChannel sender, PressureType value);
}
