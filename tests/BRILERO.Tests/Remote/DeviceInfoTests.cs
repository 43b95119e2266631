using System;
using BRILERO.Core.Settings;
using BRILERO.RemoteLink;
using BRILERO.RemoteLink.Serialization;
using Xunit;

namespace BRILERO.Tests.Remote
{
    /// <summary>
    /// The device info a remote client asks for (DATA:DEV?): filled from the host settings and
    /// serialized with protobuf, it decodes back to the same values.
    /// </summary>
    public class DeviceInfoTests
    {
        [Fact]
        public void DeviceInfoDecodesBackToTheHostValues()
        {
            DeviceInfo info = new DeviceInfo();
            info.InitialData();
            ProtobufSerializer serializer = new ProtobufSerializer();

            DeviceInfo decoded = serializer.Deserialize<DeviceInfo>(serializer.Serialize(info));

            Assert.Equal("BRILERO", decoded.Category);
            Assert.Equal(BRILEROHost.AppVersion.ToString(), decoded.MainVersion);
            Assert.Equal(BRILEROHost.SerialNumber, decoded.DeviceID);
            Assert.Equal(BRILEROHost.SerialNumber, decoded.SN);
            Assert.Equal(BRILEROHost.Model, decoded.Model);
            Assert.Equal(BRILEROHost.HumidityEnable ? 1 : 0, decoded.ControllerType);
            Assert.Equal(DateTime.MinValue, decoded.ManufactureDate);
        }
    }
}
