/*
 * Reads the barometer through BMP while the simulated chip senses standard atmosphere. It then
 * stores user multi-point and single-point calibration records and checks that the live pressures
 * shift, that the stored record keeps its flag and date, and that clearing both records brings
 * back the raw reading. The records stay on the shared board, so they are cleared in finally even
 * when an assertion fails.
 */
using System;
using BRILERO.Core.Platform.BMP;
using BRILERO.Module.Common;
using BRILERO.Module.ExternalModules;
using Xunit;

namespace BRILERO.Tests.Devices
{
    /// <summary>
    /// The barometer's readings through BMP, from the BMP388 on the I²C bus (sensing 101.325 kPa,
    /// 25 °C, as DeviceSimulator.config beside the tests says).
    /// </summary>
    [Collection("Board")]
    public class BarometerTests
    {
        [Fact]
        public void ReadingFollowsTheChipAndItsCalibrationRecords()
        {
            Assert.True(BMP.Entity.GetLiveData(out BMPLiveData data));
            Assert.Equal(101.325, data.PressureRaw, 3);
            Assert.Equal(25.0, data.Temperature, 2);

            DateTime day = new DateTime(2026, 12, 1);
            Assert.True(BMP388.WriteMultiPointCalibrationData(CalibrationRole.User, new BMPCalibrationPointData(true, 90f, 90.5f, 110f, 110.5f, day)));
            Assert.True(BMP388.WriteSinglePointCalibrationData(CalibrationRole.User, new BMPCalibrationPointData(true, 100.2f, 100f, day)));
            try
            {
                Assert.True(BMP.Entity.GetLiveData(out data));
                // Both multi-point pairs differ by 0.5 kPa, and the raw 101.325 moves by 0.5 to
                // 100.825. The single-point pair differs by 0.2, which fits Pressure being 100.825
                // + 0.2 = 101.025.
                Assert.Equal(100.825, data.PressureMulti, 3);
                Assert.Equal(101.025, data.Pressure, 3);
                Assert.True(BMP388.ReadMultiPointCalibrationData(CalibrationRole.User, out BMPCalibrationPointData record));
                Assert.Equal(BMPCalibrationPointData.ValidFlag, record.Flag);
                BMP388.ReadCalibrationDate(record, out int year, out int month, out int dayOfMonth);
                Assert.Equal(new[] { 2026, 12, 1 }, new[] { year, month, dayOfMonth });
            }
            finally
            {
                Assert.True(BMP388.ClearMultiPointCalibrationData(CalibrationRole.User));
                Assert.True(BMP388.ClearSinglePointCalibrationData());
            }
            Assert.True(BMP.Entity.GetLiveData(out data));
            // With both records cleared, Pressure equals the raw reading again.
            Assert.Equal(101.325, data.Pressure, 3);
        }
    }
}
