/*
 * Drives the per-reading feature functions directly, one instance at a time: the data filter in
 * average and first-order modes, tare, statistics, and the calibration telegram round trip. Each
 * test feeds values in order and checks the result against numbers worked out by hand.
 */
using System;
using BRILERO.Module.Common;
using BRILERO.Module.Functions;
using SelreFen.Application.Core;
using Xunit;

namespace BRILERO.Tests.Model
{
    /// <summary>
    /// The feature functions the channels run on each reading: filter, tare and statistics.
    /// </summary>
    public class ChannelFunctionTests
    {
        [Fact]
        public void AverageFilterLeavesOutTheExtremesOfItsWindow()
        {
            // The average takes the last 3 readings and drops 1 extreme at each end.
            FilterConfig config = new FilterConfig(FilterType.Average) { Enable = true, FilterWindow = 3, ExtremumNumber = 1 };
            DataFilter filter = new DataFilter(true, new FilterConfig(config));
            filter.GetFilterResult(1, 100);
            filter.GetFilterResult(100, 100);
            filter.GetFilterResult(2, 100);
            // After 1, 100, 2 and 3 the window holds 100, 2 and 3. Dropping the highest (100) and
            // the lowest (2) leaves 3.
            Assert.Equal(3, filter.GetFilterResult(3, 100), 9);
            filter.Clear();
            // Clear empties the window, so a single new reading comes back unchanged.
            Assert.Equal(7, filter.GetFilterResult(7, 100), 9);
        }

        [Fact]
        public void FirstOrderFilterMovesByItsFactor()
        {
            DataFilter filter = new DataFilter(true, new FilterConfig(FilterType.FirstOrder) { Enable = true, FirstOrderFilterFactor = 0.25 });
            filter.GetFilterResult(0, 100);
            // The output moves a quarter of the way from 0 toward 10: 0 + 0.25·(10 − 0) = 2.5.
            Assert.Equal(2.5, filter.GetFilterResult(10, 100), 9);
        }

        [Fact]
        public void FilterOffOrUnsupportedPassesTheValue()
        {
            FilterConfig on = new FilterConfig(FilterType.FirstOrder) { Enable = true, FirstOrderFilterFactor = 0.1 };
            // The function is marked unsupported, so the filter is bypassed even though the config
            // is enabled.
            DataFilter unsupported = new DataFilter(false, on);
            // Enable is never set on this config, and the test expects the filter to be off.
            DataFilter off = new DataFilter(true, new FilterConfig(FilterType.FirstOrder));
            unsupported.GetFilterResult(0, 1);
            off.GetFilterResult(0, 1);
            // A working first-order filter at factor 0.1 would give 1 here, so a result of 10
            // shows that no filtering took place.
            Assert.Equal(10, unsupported.GetFilterResult(10, 1));
            Assert.Equal(10, off.GetFilterResult(10, 1));
        }

        [Fact]
        public void TareSubtractsItsValueInTheReadingsUnitWhileOn()
        {
            TareFunction tare = new TareFunction(true, new TareConfig(true, 10, TemperatureUnit.C.Id));
            // A 10 °C tare equals 50 °F, so a 50 °F reading tares to 0: the tare is converted into
            // the reading's unit before it is subtracted.
            Assert.Equal(0, tare.GetTaredValue(50, TemperatureUnit.F), 9);
            TareConfig off = new TareConfig(tare.TareConfig) { Enable = false };
            // The copy differs only in Enable, and that difference makes it unequal to the running
            // config.
            Assert.True(off != tare.TareConfig);
            // Assigning a disabled config stops the tare, and readings then pass through
            // unchanged.
            tare.TareConfig = off;
            Assert.False(tare.IsRunning);
            Assert.Equal(50, tare.GetTaredValue(50, TemperatureUnit.F));
        }

        [Fact]
        public void StatisticsKeepMinMaxAverageUntilReset()
        {
            DataStatistics stats = new DataStatistics(true, new DataStatisticsConfig(true));
            // The NaN is not counted, so Max is 7, Min is −1 and Average is (3 − 1 + 7) / 3 = 3.
            foreach (double v in new[] { 3.0, -1.0, 7.0, double.NaN }) stats.AddNewValue(v);
            Assert.Equal(7, stats.Max);
            Assert.Equal(-1, stats.Min);
            Assert.Equal(3, stats.Average, 9);
            // A disabled config stops the statistics and clears them, and Average then reads NaN.
            stats.DataStatisticConfig = new DataStatisticsConfig(false);
            Assert.False(stats.IsRunning);
            Assert.True(double.IsNaN(stats.Average));
        }

        [Fact]
        public void CalibrationDataSurvivesTheModuleTelegram()
        {
            CalibrationData data = new CalibrationData(6, 0x46, 2, new[] { 0f, 50.5f }, new[] { 0.01f, 50.49f }, new DateTime(2024, 3, 9));
            CalibrationData back = CalibrationData.ConvertToData(CalibrationData.ConvertToTelegram(data));
            Assert.Equal(2, back.PointCount);
            Assert.Equal(data.CalibrationPoints, back.CalibrationPoints);
            Assert.Equal(data.ActualsPoints, back.ActualsPoints);
            Assert.Equal(data.CalibrationDate, back.CalibrationDate);
            // A four-byte telegram decodes to null, not to partial data.
            Assert.Null(CalibrationData.ConvertToData(new byte[] { 6, 0x46, 2, 0 }));
        }
    }
}
