/*
 * Checks the sensor that ThermalSettings.GetSensor builds against reference values in both
 * directions, temperature to electrical and back. Built-in types are chosen by name, and library
 * sensors are first written with TableUUTSensor.AddSensor and then chosen by name. xUnit makes a
 * new instance for each test, so the constructor gives every test its own library file and Dispose
 * deletes it. All sensor selection goes through the static ThermalSettings fields, which Select
 * writes just before each GetSensor call.
 */
using System;
using System.IO;
using BRILERO.App.ThermalCalculator;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Sensors;
using Xunit;

namespace BRILERO.Tests.Formulae
{
    /// <summary>
    /// The thermal calculator's sensor (ThermalSettings.GetSensor) against the reference tables of
    /// IEC 60584-1 (thermocouples, mV), IEC 60751 (Pt100/Pt1000, Ω) and ITS-90 (SPRT, W), both ways.
    /// </summary>
    public class ThermalSensorTests : IDisposable
    {
        public ThermalSensorTests()
        {
            // A new GUID in the name gives each test a library file that no other test writes to.
            TableUUTSensor.FileName = Path.Combine(Path.GetTempPath(), "BRILERO.Tests.SensorLib." + Guid.NewGuid() + ".txt");
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file is missing, so this also works for tests
            // that never added a sensor.
            File.Delete(TableUUTSensor.FileName);
        }

        /// <summary>
        /// GetSensor reads the static type and name, so both are set right before the call and each
        /// Select replaces the choice made by the one before it.
        /// </summary>
        static TemperatureSensor Select(SensorType type, string name)
        {
            ThermalSettings.iSensorType = (int)type;
            ThermalSettings.SensorName = name;
            return ThermalSettings.GetSensor();
        }

        /// <summary>
        /// Each row is a table point, for example K at 1000 °C gives 41.276 mV, and the points span
        /// each type's range.
        /// </summary>
        [Theory]
        [InlineData("B", 600, 1.792)]
        [InlineData("B", 1800, 13.591)]
        [InlineData("E", -200, -8.825)]
        [InlineData("E", 1000, 76.373)]
        [InlineData("J", -200, -7.890)]
        [InlineData("J", 1000, 57.953)]
        [InlineData("K", -200, -5.891)]
        [InlineData("K", 1000, 41.276)]
        [InlineData("N", -200, -3.990)]
        [InlineData("N", 1300, 47.513)]
        [InlineData("R", 1000, 10.506)]
        [InlineData("R", 1600, 18.849)]
        [InlineData("S", 1000, 9.587)]
        [InlineData("S", 1600, 16.777)]
        [InlineData("T", -200, -5.603)]
        [InlineData("T", 400, 20.872)]
        public void ThermocoupleFollowsItsReferenceTable(string type, double celsius, double mV)
        {
            TemperatureSensor tc = Select(SensorType.TC, type);
            Assert.Equal(type, tc.Name);
            // The table values have three decimals, so 0.0006 mV allows about half a unit of the
            // last digit plus a little margin.
            Assert.Equal(mV, tc.ConvertToElectrical(celsius), 0.0006);
            // Converting the table voltage back only needs to land within ±0.1 °C, because the
            // table rounding already moves the temperature.
            Assert.InRange(tc.ConvertToTemperature(mV), celsius - 0.1, celsius + 0.1);
            // The round trip must hold to 1E-6 °C, so ConvertToTemperature has to invert
            // ConvertToElectrical almost exactly.
            Assert.Equal(celsius, tc.ConvertToTemperature(tc.ConvertToElectrical(celsius)), 1E-6);
        }

        [Fact]
        public void ThermocoupleCompensatesTheColdJunction()
        {
            TemperatureSensor k = Select(SensorType.TC, "K");
            // 500 °C against a 23 °C junction: 20.644 − 0.919 mV.
            Assert.Equal(19.725, k.ConvertToElectrical(500, 23), 0.0006);
            // The inverse with the same 23 °C junction must return 500 °C to within 0.02 °C.
            Assert.Equal(500, k.ConvertToTemperature(19.725, 23), 0.02);
        }

        /// <summary>
        /// The first row is written "PT100(385)" and still expects the Pt100 value at −200 °C
        /// (18.5201 Ω), so the name match ignores case.
        /// </summary>
        [Theory]
        [InlineData("PT100(385)", -200, 18.5201)]
        [InlineData("Pt100(385)", -100, 60.2558)]
        [InlineData("Pt100(385)", 100, 138.5055)]
        [InlineData("Pt100(385)", 850, 390.4811)]
        [InlineData("Pt1000(385)", -100, 602.558)]
        public void RtdFollowsIec60751(string name, double celsius, double ohm)
        {
            TemperatureSensor rtd = Select(SensorType.RTD, name);
            Assert.Equal(ohm, rtd.ConvertToElectrical(celsius), 0.001);
            Assert.Equal(celsius, rtd.ConvertToTemperature(ohm), 0.001);
        }

        [Theory]
        [InlineData(SensorType.TC, "X", "K")]
        [InlineData(SensorType.RTD, "Pt99", "Pt100(385)")]
        [InlineData(SensorType.RTD, "Ω", "Pt100(385)")]
        public void UnknownOrUnconvertibleNameFallsBack(SensorType type, string name, string fallback)
        {
            TemperatureSensor sensor = Select(type, name);
            // "X" becomes type K, and "Pt99" or "Ω" becomes Pt100(385): an unknown name still
            // yields a usable built-in sensor.
            Assert.Equal(fallback, sensor.Name);
            Assert.True(sensor.IsTemperatureConvertible);
        }

        [Fact]
        public void UnknownLibrarySensorGivesNone()
        {
            // Unlike the built-in types, a library sensor that cannot be found gives null and no
            // fallback.
            Assert.Null(Select(SensorType.Calibration_Sensor, "NoSuchProbe"));
        }

        [Fact]
        public void LibraryRtdUsesItsOwnCoefficients()
        {
            var entry = new RTDCVDSensor(Guid.NewGuid(), "PRT-7", ElectricUnit.ohm.Id, TemperatureUnit.C.Id, -50, 400,
                new DateTimeEx(2024, 3, 1), 365, "SN7", "", 100.05, 0, 400, 3.9083E-3, -5.775E-7, -4.183E-12, false);
            TableUUTSensor.AddSensor(entry);

            // The lower-case "prt-7" finds the entry saved as "PRT-7", and the result keeps the
            // entry's serial number and the entry itself.
            TemperatureSensor sensor = Select(SensorType.Calibration_Sensor, "prt-7");
            Assert.Equal("SN7", sensor.Sn);
            Assert.Equal(entry.Id, ((RTDCVDSensor)sensor.BindingSensorInfo).Id);
            // R0 = 100.05 Ω scales the IEC 60751 curve: 138.5055 Ω·1.0005 at 100 °C.
            Assert.Equal(138.5748, sensor.ConvertToElectrical(100), 0.001);
            // Converting the scaled resistance back must return 100 °C to within 0.001 °C.
            Assert.Equal(100, sensor.ConvertToTemperature(138.5748), 0.001);
        }

        /// <summary>
        /// The temperatures are the ITS-90 argon, mercury, tin and aluminium fixed points, each
        /// paired with its reference ratio Wr.
        /// </summary>
        [Theory]
        [InlineData(-189.3442, 0.21585975)]
        [InlineData(-38.8344, 0.84414211)]
        [InlineData(231.928, 1.89279768)]
        [InlineData(660.323, 3.37600860)]
        public void LibrarySprtFollowsItsReferenceFunction(double celsius, double wr)
        {
            // Every deviation coefficient is zero, so W equals Wr and the resistance is Wr·25.5,
            // for example 1.89279768·25.5 ≈ 48.2663 Ω at 231.928 °C.
            TableUUTSensor.AddSensor(new SPRTSensor(Guid.NewGuid(), "SPRT-1", ElectricUnit.ohm.Id, TemperatureUnit.C.Id, -189.3442, 660.323,
                new DateTimeEx(2024, 3, 1), 365, "S1", "", 25.5, 3.376, 0, 0, 0, 0, 0, 0, false, 0, 0));

            TemperatureSensor sprt = Select(SensorType.Calibration_Sensor, "SPRT-1");
            Assert.Equal(wr * 25.5, sprt.ConvertToElectrical(celsius), 1E-5);
            Assert.Equal(celsius, sprt.ConvertToTemperature(wr * 25.5), 1E-4);
        }

        [Fact]
        public void LibrarySprtAppliesItsDeviationFunctions()
        {
            // W − Wr = a(W−1) above 0.01 °C and a4(W−1) + b4(W−1)·ln W below it.
            TableUUTSensor.AddSensor(new SPRTSensor(Guid.NewGuid(), "SPRT-2", ElectricUnit.ohm.Id, TemperatureUnit.C.Id, -189.3442, 660.323,
                new DateTimeEx(2024, 3, 1), 365, "S2", "", 25.5, 3.376, -2E-4, 0, 0, 0, -1E-4, 2E-5, false, 0, 0));

            TemperatureSensor sprt = Select(SensorType.Calibration_Sensor, "SPRT-2");
            // Above 0.01 °C the deviation is linear in W, so W has a closed form: W = Wr +
            // a(Wr−1)/(1−a), which gives ≈ 1.892619 for a = −2E-4.
            double wSn = 1.89279768 + (-2E-4) * (1.89279768 - 1) / (1 + 2E-4);
            Assert.Equal(231.928, sprt.ConvertToTemperature(wSn * 25.5), 1E-4);
            double wHg = 0.84414211;
            // Below 0.01 °C the ln W term makes W implicit, so it is found by iteration. It starts
            // from Wr, and ten steps are enough because the deviation is tiny.
            for (int i = 0; i < 10; i++) wHg = 0.84414211 - 1E-4 * (wHg - 1) + 2E-5 * (wHg - 1) * Math.Log(wHg);
            Assert.Equal(-38.8344, sprt.ConvertToTemperature(wHg * 25.5), 1E-4);
        }
    }
}
