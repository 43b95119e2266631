using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using BRILERO.BGM111;
using BRILERO.Tests.Devices;
using DeviceSimulator;
using Xunit;

namespace BRILERO.Tests.Remote
{
    /// <summary>
    /// BLEService runs the BGM111 module on COM7 through libBGM111.so; the simulated module has a
    /// phone on its far side. BGLib's state is one per process and the program's start (another
    /// test) starts the BLEService singleton: these tests run alone, stop it and each drive a
    /// BLEService of their own on the port as plugged now.
    /// </summary>
    [Collection(RunsAlone.Name)]
    public class BleLinkTests
    {
        private static BLEService NewService()
        {
            BLEService.Instance.Stop();
            return (BLEService)Activator.CreateInstance(typeof(BLEService), true);
        }

        private static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        [Fact]
        public void PhoneConnectsHandshakesAndGetsItsReply()
        {
            Bgm111Role module = new Bgm111Role(new SimulatorConfig(null));
            SimulatedDevices.Plug(module, "COM7");
            BLEService ble = NewService();
            List<BLEServiceStatus> statuses = new List<BLEServiceStatus>();
            ble.OnStatusChanged = (current, previous) => { lock (statuses) statuses.Add(current); };
            ble.OnDataReceived = (connection, attribute, value) =>
                ble.SendData(Encoding.UTF8.GetBytes("reply to " + Encoding.UTF8.GetString(value.data)));
            try
            {
                Assert.True(ble.Start());
                Assert.True(WaitFor(() => ble.Status == BLEServiceStatus.Initialized));
                Assert.Equal("2.7.0.154", ble.FirmwareVersion);

                ble.StartBroadcasting();
                Assert.True(WaitFor(() => ble.HandShaked));
                Assert.Equal(ble.BLEName, module.AdvertisedName);
                Assert.True(module.PhoneWrite("SYSTem:ERRor:NEXT?\n"));
                Assert.True(WaitFor(() => module.PhoneReceived == "CODE?\r\nreply to SYSTem:ERRor:NEXT?\n"));
                lock (statuses)
                    Assert.Equal(new[] { BLEServiceStatus.Booted, BLEServiceStatus.Initialized, BLEServiceStatus.Broadcasting, BLEServiceStatus.Connected }, statuses.ToArray());

                ble.StopBroadcasting();
                Assert.True(WaitFor(() => ble.Status == BLEServiceStatus.Booted));
                Assert.False(module.Advertising);
                Assert.False(module.PhoneWrite("*IDN?\n"));
            }
            finally
            {
                // Stop aborts the service's threads: give the last events time to be handled first.
                Thread.Sleep(300);
                ble.Stop();
                module.Stop();
            }
        }

        [Fact]
        public void WithoutAnsweringModuleTheLinkStaysDown()
        {
            Bgm111Role module = new Bgm111Role(new SimulatorConfig(null));
            SimulatedDevices.Plug(module, "COM7");
            module.Stop();
            BLEService ble = NewService();

            Assert.True(ble.Start());
            Thread.Sleep(3000);
            Assert.Equal(BLEServiceStatus.Unkown, ble.Status);
            Assert.False(ble.DataLiveUpLoadStatusChanged(true, 1000));
            ble.Stop();
        }
    }
}
