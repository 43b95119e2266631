/*
 * Switches the module power lines through Gpios and reads the pins back through the gpio library
 * to see that they follow. Power is switched back on in finally, because later tests on the board
 * need it.
 */
using BRILERO.Core.Platform;
using BRILERO.Core.Platform.TdxAllLibraries;
using Xunit;

namespace BRILERO.Tests.Devices
{
    /// <summary>
    /// The board's power lines as Gpios drives and reads them.
    /// </summary>
    [Collection("Board")]
    public class PowerLineTests
    {
        /// <summary>
        /// Reads one pin straight from the gpio library, so the check does not rest on Gpios' own
        /// view of the line.
        /// </summary>
        private static tIoLevel Level(ushort pin)
        {
            return gpio.Gpio_GetLevel(gpio.Gpio_Init(null), new uIo { type = 32, number = pin });
        }

        [Fact]
        public void ModulePowerFollowsItsSwitchesAndInputsReadActiveLow()
        {
            Assert.True(Gpios.Initialize());
            Gpios.InitializeBoardCard();
            try
            {
                Gpios.SetDTMEnable(false);
                Gpios.SetExtABEnable(false);
                Assert.Equal(tIoLevel.ioLow, Level(85));
                Assert.Equal(tIoLevel.ioLow, Level(79));
                Assert.Equal(tIoLevel.ioLow, Level(98));
            }
            finally
            {
                Gpios.SetDTMEnable(true);
                Gpios.SetExtABEnable(true);
            }
            Assert.Equal(tIoLevel.ioHigh, Level(85));
            Assert.Equal(tIoLevel.ioHigh, Level(98));
            // Per the test name inputs are active low, so pin 63 reading low goes with
            // IsAdapterOnline being true.
            Assert.Equal(tIoLevel.ioLow, Level(63));
            Assert.True(Gpios.IsAdapterOnline);
            Assert.False(Gpios.IsPowerWillOFF);
        }
    }
}
