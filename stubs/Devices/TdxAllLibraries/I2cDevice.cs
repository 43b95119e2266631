// Part of the TdxAllLibraries stand-in: a chip on the simulated I²C bus, addressed by slave
// address and register, the register pointer advancing with each byte.
namespace BRILERO.Core.Platform.TdxAllLibraries
{
    public abstract class I2cDevice
    {
        /// <summary>
        /// True when the chip answers (ACKs) this 7-bit slave address.
        /// </summary>
        public abstract bool Answers(int slaveAddress);

        public abstract byte Read(int slaveAddress, int register);

        /// <summary>
        /// False when the chip refuses the byte.
        /// </summary>
        public abstract bool Write(int slaveAddress, int register, byte value);
    }
}
