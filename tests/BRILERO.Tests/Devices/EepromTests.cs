using BRILERO.Core.Platform;
using BRILERO.Core.Platform.TdxAllLibraries;
using Xunit;

namespace BRILERO.Tests.Devices
{
    /// <summary>
    /// The EEPROM writer (MP24AA16) on the board's I²C bus. The tests of the board's bus run one
    /// at a time: MP24AA16 selects the address and writes in separate calls.
    /// </summary>
    [Collection("Board")]
    public class EepromTests
    {
        [Fact]
        public void BytesLandAtTheirAddressAcrossBlocksAndTheEndIsGuarded()
        {
            Assert.Equal(0, MP24AA16.Initialize());
            byte[] memory = Eeprom24AA16.Chip.Memory;

            Assert.True(MP24AA16.Write(255, new byte[] { 0x11, 0x22 }));
            Assert.Equal(0x11, memory[255]);
            Assert.Equal(0x22, memory[256]);

            Assert.True(MP24AA16.Write(2040, new byte[] { 0xA5 }));
            Assert.False(MP24AA16.Write(2040, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }));
            Assert.Equal(0xA5, memory[2040]);
            Assert.True(MP24AA16.Write(2040, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
            Assert.Equal(8, memory[2047]);
        }
    }
}
