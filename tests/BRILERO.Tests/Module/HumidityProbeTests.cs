/*
 * Parses the humidity probe's semicolon-separated live-data line. The fields are the humidity and
 * its alarm flag, then the temperature and its alarm flag, and more fields may follow. Numbers are
 * read with '.' under any culture, and a line that is short, malformed or null is refused.
 */
using BRILERO.Module.ExternalModules;
using Xunit;

namespace BRILERO.Tests.Module
{
    /// <summary>
    /// The humidity probe's live-data line as HumidityModule reads it.
    /// </summary>
    public class HumidityProbeTests
    {
        [Fact]
        public void LiveDataLineGivesHumidityTemperatureAndAlarms()
        {
            // A flag of 1 sets the alarm and 0 clears it, and the trailing fields "x;y" are
            // ignored.
            Assert.True(HMLiveData.TryParse("RH;45.5;HA;1;T;23.25;TA;0;x;y", out HMLiveData data));
            Assert.Equal(45.5f, data.Humidity);
            Assert.True(data.HumidityAlarm);
            Assert.Equal(23.25f, data.Temperature);
            Assert.False(data.TemperatureAlarm);
            // The probe's '.' stays the decimal point where the culture writes ','.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // German culture writes ',' as the decimal separator, so a culture-bound parse
                // would misread 45.5.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Assert.True(HMLiveData.TryParse("RH;45.5;HA;1;T;23.25;TA;0;x;y", out data));
                Assert.Equal(45.5f, data.Humidity);
            }
            finally
            {
                // Puts the thread's culture back even when an assertion fails.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ShortOrBrokenLineIsRefused()
        {
            // A line of only four fields has no temperature part and is refused.
            Assert.False(HMLiveData.TryParse("RH;45.5;HA;1", out _));
            // "4x" is not a number, so the whole line is refused.
            Assert.False(HMLiveData.TryParse("RH;4x;HA;1;T;23.25;TA;0;x;y", out _));
            Assert.False(HMLiveData.TryParse(null, out _));
        }
    }
}
