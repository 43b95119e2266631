// Part of the TdxAllLibraries stand-in: the Microchip 24AA16 EEPROM (2 KB, eight 256-byte blocks
// at slave addresses 0x50-0x57), kept in the file 24AA16.eeprom beside the exe so it survives a restart.
using System;
using System.IO;

namespace BRILERO.Core.Platform.TdxAllLibraries
{
    public class Eeprom24AA16 : I2cDevice
    {
        public const int Size = 2048;
        public static readonly Eeprom24AA16 Chip = new Eeprom24AA16();

        private byte[] memory;

        /// <summary>
        /// The file holding the memory.
        /// </summary>
        public static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "24AA16.eeprom"); }
        }

        /// <summary>
        /// The memory as stored; an erased EEPROM reads 0xFF.
        /// </summary>
        public byte[] Memory
        {
            get
            {
                if (memory == null)
                {
                    memory = File.Exists(FilePath) ? File.ReadAllBytes(FilePath) : new byte[0];
                    if (memory.Length != Size)
                    {
                        memory = new byte[Size];
                        for (int i = 0; i < Size; i++) memory[i] = 0xFF;
                    }
                }
                return memory;
            }
        }

        public override bool Answers(int slaveAddress)
        {
            return (slaveAddress & 0x78) == 0x50;
        }

        /// <summary>
        /// The block (slave address bits 0-2) and the register give the byte; reads run on across
        /// block ends.
        /// </summary>
        public override byte Read(int slaveAddress, int register)
        {
            return Memory[Address(slaveAddress, register) % Size];
        }

        public override bool Write(int slaveAddress, int register, byte value)
        {
            Memory[Address(slaveAddress, register) % Size] = value;
            File.WriteAllBytes(FilePath, Memory);
            return true;
        }

        private static int Address(int slaveAddress, int register)
        {
            return ((slaveAddress & 0x07) << 8) + register;
        }
    }
}
