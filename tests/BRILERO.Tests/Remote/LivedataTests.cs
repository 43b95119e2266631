/*
 * Starts the temperature module against a simulated device on COM4, which has a Pt100 at 25 °C on
 * channel 1 and a type K at 100 °C with a 23 °C junction on channel 2. It waits for initialisation
 * and for channel 2 to settle. It then snapshots new Livedata, serializes it, and decodes it the
 * way a client would. The decoded channels must carry the simulated values, the right channel
 * kinds and units, and an empty, disabled external slot.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BRILERO.Module.Base;
using BRILERO.Module.Temperature;
using BRILERO.RemoteLink;
using BRILERO.RemoteLink.Serialization;
using BRILERO.Tests.Devices;
using DeviceSimulator;
using ProtoBuf;
using ProtoBuf.Meta;
using Xunit;

namespace BRILERO.Tests.Remote
{
    /// <summary>
    /// The live data a remote client gets (DATA:LIV?, the BLE live-data tick): a snapshot of the
    /// running temperature module, serialized with protobuf, decodes back to the simulated values.
    /// Runs alone: it restarts the temperature module that other tests share.
    /// </summary>
    [Collection(RunsAlone.Name)]
    public class LivedataTests
    {
        /// <summary>
        /// Decodes as a client does: into the contracts, without running their constructors.
        /// </summary>
        private static Livedata Decode(byte[] bytes)
        {
            // A separate type model, so the decode does not use the serializer's own setup.
            RuntimeTypeModel client = RuntimeTypeModel.Create();
            // Registers every protobuf contract in Livedata's namespace with constructors off, so
            // decoded values come only from the bytes.
            foreach (Type contract in typeof(Livedata).Assembly.GetTypes().Where(t => t.Namespace == typeof(Livedata).Namespace && t.IsDefined(typeof(ProtoContractAttribute), false)))
                client.Add(contract, true).UseConstructor = false;
            return (Livedata)client.Deserialize(new MemoryStream(bytes), null, typeof(Livedata));
        }

        [Fact]
        public void LivedataDecodesBackToTheSimulatedChannels()
        {
            SimulatorConfig config = new SimulatorConfig(null);
            config.Set("DTM.CH1.Sensor", "Pt100");
            config.Set("DTM.CH1.Value", 25);
            config.Set("DTM.CH2.Sensor", "K");
            config.Set("DTM.CH2.Value", 100);
            config.Set("DTM.CJC", 23);
            DtmRole dtm = new DtmRole(config);
            SimulatedDevices.Plug(dtm, "COM4");
            try
            {
                // The flag is cleared before starting, so the wait below waits for this start and
                // not an earlier one.
                Temperature.IsTemperatureInitializedFinish = false;
                Temperature.Initializer();
                // Waits up to 400 × 50 ms = 20 s for initialisation to finish.
                for (int i = 0; i < 400 && !Temperature.IsTemperatureInitializedFinish; i++) Thread.Sleep(50);
                Assert.True(Temperature.IsTemperatureInitializedOk);
                Temperature tm = Temperature.Entity;
                Assert.True(tm.LoadMChannel(FunctionType.TMChannel1_External));
                Assert.True(tm.LoadMChannel(FunctionType.TMChannel2));
                // Waits up to 40 × 100 ms = 4 s for channel 2 to come within 0.05 °C of 100 °C.
                for (int i = 0; i < 40 && Math.Abs(tm.CurrentMChannel2.PV.Value - 100) > 0.05; i++) Thread.Sleep(100);

                // The Livedata constructor takes the snapshot, and it is encoded the way the
                // device sends it.
                Livedata decoded = Decode(new ProtobufSerializer().Serialize(new Livedata()));

                Assert.Equal("1.0.0", decoded.Version);
                LDSensor_Channel ch1 = Assert.IsType<LDSensor_Channel>(decoded.TM_CH1.Data);
                Assert.True(decoded.TM_CH1.IsEnabled);
                Assert.Equal(tm.CurrentMChannel1.FunctionType, ch1.ChannelType);
                Assert.Equal(25.0, ch1.PV.Value, 2);
                Assert.Equal(tm.CurrentMChannel1.PV.Unit.Id, ch1.PV.UnitId);
                // Channel 2 decodes as the thermocouple kind, which also carries the junction
                // temperature.
                LDTC_Channel ch2 = Assert.IsType<LDTC_Channel>(decoded.TM_CH2.Data);
                Assert.Equal(100.0, ch2.PV.Value, 2);
                Assert.Equal(23.0, ch2.CJCValue.Value, 2);
                Assert.False(decoded.ExternalA.IsEnabled);
                Assert.Null(decoded.ExternalA.Data);
            }
            finally
            {
                // Stops the simulated device even when an assertion fails.
                dtm.Stop();
            }
        }
    }
}
