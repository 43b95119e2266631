/*
 * Lists six reading-rate modes numbered 0 to 5, each with an EnumDescription string identical to
 * its member name.
 */
using SelreFen.Application.Core;



namespace BRILERO.Module.ExternalModules
{
    public enum PMReadingRate
    {
        /// <summary>
        /// Each value is set explicitly, so reordering the members does not change their numbers.
        /// </summary>
        [EnumDescription("UltraStableMode")]
        UltraStableMode =0,
        [EnumDescription("HighSpeedMode")]
        HighSpeedMode = 1,
        [EnumDescription("NormalMode")]
        NormalMode = 2,
        [EnumDescription("LowPowerMode")]
        LowPowerMode = 3,
        [EnumDescription("ControllerMode1")]
        ControllerMode1 = 4,
        [EnumDescription("ControllerMode2")]
        ControllerMode2 = 5
    }
}
