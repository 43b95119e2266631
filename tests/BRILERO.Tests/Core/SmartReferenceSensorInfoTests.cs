/*
 * Builds an EEPROM image from a sensor record's version and datagram. It then checks that TryParse
 * restores the fields from that image, and that it rejects the image once one datagram byte is
 * flipped.
 */
using System;
using System.Collections.Generic;
using BRILERO.Core.Module;
using SelreFen.Application.Core;
using Xunit;

namespace BRILERO.Tests.Core
{
    /// <summary>
    /// The smart sensor's EEPROM record as TMCommands writes it (version head, checksum, body) and
    /// reads it back.
    /// </summary>
    public class SmartReferenceSensorInfoTests
    {
        /// <summary>
        /// Lays out 16 head bytes with the version big-endian in bytes 0 and 1, appends the
        /// datagram and zero-pads the whole image to 227 bytes. A datagram longer than 211 bytes
        /// gives a negative padding size, and new byte[] throws.
        /// </summary>
        private static byte[] Image(SmartReferenceSensorInfo info)
        {
            List<byte> image = new List<byte>(new byte[16]);
            image[0] = (byte)(info.Version >> 8);
            image[1] = (byte)info.Version;
            image.AddRange(info.Datagram);
            image.AddRange(new byte[227 - image.Count]);
            return image.ToArray();
        }

        private static SmartReferenceSensorInfo Sensor()
        {
            SmartReferenceSensorInfo info = new SmartReferenceSensorInfo();
            info.SensorType = 0x01;
            info.Name = "SPRT-25";
            info.SN = "A1234";
            info.Date = new DateTimeEx(2024, 5, 17);
            info.R0_Rtp = 25.5;
            info.A = -1.2e-4;
            info.TMax = 420f;
            return info;
        }

        [Fact]
        public void RecordWrittenIsReadBackWithItsChecksum()
        {
            SmartReferenceSensorInfo read;
            Assert.True(SmartReferenceSensorInfo.TryParse(Image(Sensor()), 0, out read));
            Assert.Equal("SPRT-25", read.Name);
            Assert.Equal("A1234", read.SN);
            Assert.Equal(-1.2e-4, read.A);
            Assert.Equal(2024, read.Date.Year);
            Assert.Equal(420f, read.TMax);
        }

        [Fact]
        public void RecordWithAChangedByteFailsTheChecksum()
        {
            byte[] image = Image(Sensor());
            // Offset 16 + 4 + 1 = 21 lies five bytes into the datagram. Flipping its lowest bit
            // must make the checksum disagree.
            image[16 + 4 + 1] ^= 0x01;
            SmartReferenceSensorInfo read;
            Assert.False(SmartReferenceSensorInfo.TryParse(image, 0, out read));
        }
    }
}
