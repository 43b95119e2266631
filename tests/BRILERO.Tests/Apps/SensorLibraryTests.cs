/*
 * Tests the sensor library opened from its home tile. Each test instance points the static
 * TableUUTSensor.FileName at a new temporary file, and Dispose deletes that file. The test stores
 * one sensor, then queues a handler for SensorTypeSelectForm before tapping the tile. The handler
 * reads the list buttons on the RTD page and again after switching to the CVD menu item, then
 * closes the form. The asserts run after the dialog has closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BRILERO.Tests.Controls;
using BRILERO.Tests.Screens;
using BRILERO.UI.Base.SensorLibrary;
using BRILERO.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Sensors;
using Xunit;

namespace BRILERO.Tests.Apps
{
    /// <summary>
    /// The sensor library, opened from its tile on the home screen.
    /// </summary>
    public class SensorLibraryTests : IDisposable
    {
        public SensorLibraryTests()
        {
            // The Guid keeps the file apart from those of other runs; the field is static, so
            // every user of the table in the process reads this file.
            TableUUTSensor.FileName = Path.Combine(Path.GetTempPath(), "BRILERO.Tests.SensorLib." + Guid.NewGuid() + ".txt");
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file was never written.
            File.Delete(TableUUTSensor.FileName);
        }

        [Fact]
        public void TileOpensTheLibraryListingItsSensors()
        {
            // The stored sensor is an RTDCVDSensor named "PRT-7", the one name expected on the CVD
            // page.
            TableUUTSensor.AddSensor(new RTDCVDSensor(Guid.NewGuid(), "PRT-7", ElectricUnit.ohm.Id, TemperatureUnit.C.Id, -50, 400,
                new DateTimeEx(2024, 3, 1), 365, "SN7", "", 100.05, 0, 400, 3.9083E-3, -5.775E-7, -4.183E-12, false));
            // Both arrays stay null if the dialog never shows, so the final asserts fail.
            string[] rtds = null, cvds = null;
            Dialogs.WhenShown<SensorTypeSelectForm>(form =>
            {
                try
                {
                    // Only buttons below y = 60 are taken as list entries; the controls above that
                    // line are left out.
                    rtds = form.Controls.OfType<ucButton>().Where(b => b.Top > 60).Select(b => b.Text).ToArray();
                    SensorMgrFormMenu menu = form.Controls.OfType<SensorMgrFormMenu>().Single();
                    Touch.Tap(menu.itemCVD, 10, 10);
                    cvds = form.Controls.OfType<ucButton>().Where(b => b.Top > 60).Select(b => b.Text).ToArray();
                }
                finally
                {
                    // In finally, so the form is closed even when a lookup such as Single throws.
                    form.DialogResult = DialogResult.Cancel;
                }
            });
            using (MainForm home = Home.Show())
            {
                // Find with false searches only the home form's direct children; the tap lands at
                // (75, 60) inside the tile.
                Touch.Tap(home.Controls.Find("SensorLibraryApp", false).Single(), 75, 60);
            }
            // The RTD page lists the two built-in Pt entries; the CVD page lists only the stored
            // sensor.
            Assert.Equal(new[] { "Pt100(385)", "Pt1000(385)" }, rtds);
            Assert.Equal(new[] { "PRT-7" }, cvds);
        }
    }
}
