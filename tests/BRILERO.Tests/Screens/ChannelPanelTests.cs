/*
 * Puts the thermometer's measure panels and the control centre on forms, fed by the simulated
 * temperature module of OnlineModule and the port-A pressure module of ExternalPortsFixture. Part
 * reads the panels' private labels, buttons and menus by reflection and Touch taps them.
 * Dialogs.WhenShown answers the dialogs they open, and WaitFor polls while pumping the form's
 * messages so the displayed values can change. Each test switches the channel manager to
 * thermometer mode, and Dispose switches it back to home. Units, configs, loaded channels and the
 * unplugged module that a test changes are restored in finally blocks.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BRILERO.Module.BaseChannels;
using BRILERO.Module.ChannelConfigs;
using BRILERO.Module.ExternalModules;
using BRILERO.Module.Temperature;
using BRILERO.Module.Temperature.Channels;
using BRILERO.Tests.Controls;
using BRILERO.Tests.Devices;
using BRILERO.Tests.External;
using BRILERO.UI.Base;
using BRILERO.UI.Base.Channels;
using BRILERO.UI.Base.SettingForms;
using BRILERO.UI.Components;
using BRILERO.UI.Components.Components;
using BRILERO.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature.TCS;
using Xunit;

namespace BRILERO.Tests.Screens
{
    /// <summary>
    /// The thermometer's channel panels on a form, fed by the simulated temperature module and
    /// external modules, and tapped through their own controls.
    /// </summary>
    public class ChannelPanelTests : IClassFixture<TemperatureModuleTests.OnlineModule>, IClassFixture<ExternalPortsFixture>, IDisposable
    {
        static ChannelPanelTests()
        {
            // Set once per class, so that the texts the tests match ("Filter: On", "Settings",
            // "Sensor", "Ok") are the English ones.
            global::Resources.StringsManager.SetCurrentLanguage("en-US");
        }

        private readonly ExternalPortsFixture ports;

        public ChannelPanelTests(TemperatureModuleTests.OnlineModule module, ExternalPortsFixture ports)
        {
            this.ports = ports;
            // Panels are built for thermometer mode; Dispose sets the home mode back for other
            // test classes.
            ChannelManager.Entity.Mode = ManagerMode.Thermometer;
        }

        /// <summary>
        /// Back to the home screen's mode, which the other tests start from.
        /// </summary>
        public void Dispose()
        {
            ChannelManager.Entity.Mode = ManagerMode.Home;
        }

        private static T Part<T>(Control panel, string name)
        {
            // A missing field name gives a NullReferenceException and a wrong type an
            // InvalidCastException, either failing the test.
            return (T)panel.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
        }

        /// <summary>
        /// Pumps the form's messages until the condition holds (a minute at most).
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > 60)
                    return false;
                // Runs the queued messages of the forms this thread hosts between checks.
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Whether the listener takes the channel's readings.
        /// </summary>
        private static bool Hears(BaseChannel channel, object listener)
        {
            // Reads the channel's private event delegate; null means nothing is subscribed,
            // otherwise any handler bound to the listener counts.
            Delegate handlers = (Delegate)typeof(BaseChannel).GetField("OnProcessValueChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(channel);
            return handlers != null && handlers.GetInvocationList().Any(d => d.Target == listener);
        }

        private static bool Reads(ucLabel value, double expected)
        {
            double v;
            // Unparseable text such as "---" is false; otherwise the value must lie within 0.05 of
            // the expected one.
            return double.TryParse(value.Text, out v) && Math.Abs(v - expected) < 0.05;
        }

        [Fact]
        public void PanelsShowLiveValuesOfTheModules()
        {
            var ch1 = new ucTemperatureMeasure(1);
            // Top offsets stack the extra panels below the first on the same form.
            var extA = new ucExtMeasure(2) { Top = 340 };
            // A number with no slot of its own falls back to channel 1.
            var fallback = new ucTemperatureMeasure(2) { Top = 560 };
            using (Form form = Touch.Host(ch1))
            {
                form.Controls.Add(extA);
                form.Controls.Add(fallback);
                // Once the module reports, channel 1's panel settles at 100.
                Assert.True(WaitFor(() => Reads(Part<ucNumericLabel>(ch1, "lblValue"), 100)));
                Assert.True(WaitFor(() => Part<ucNumericLabel>(fallback, "lblValue").Text == Temperature.Entity.CurrentMChannel1.PVText));
                // 150 is the pressure the port fixture gives its module.
                Assert.True(WaitFor(() => ExternalModules.Entity.ExtPA.IsOnline && Reads(Part<ucNumericLabel>(extA, "lblValue"), 150)));
            }
        }

        [Fact]
        public void UnitTapOffersTheChannelsUnitsAndTheChoiceChangesIt()
        {
            var panel = new ucTemperatureMeasure(1);
            BaseChannel channel = panel.CurrentChannel;
            using (Form form = Touch.Host(panel))
            {
                // Registered before the tap because the selection box opens during it; the handler
                // picks °F.
                Dialogs.WhenShown<SelectionsBoxForm>(box => Touch.Tap(box.Controls.OfType<ucRadioItem>().Single(r => r.Text == "°F"), 10, 10));
                try
                {
                    Touch.Tap(Part<ucLabel>(panel, "lblUnit"), 10, 10);
                    Assert.Same(TemperatureUnit.F, channel.Unit);
                    Assert.Equal("°F", Part<ucLabel>(panel, "lblUnit").Text);
                    // With the unit now °F, the 100 °C reading shows as 212.
                    Assert.True(WaitFor(() => Reads(Part<ucNumericLabel>(panel, "lblValue"), 212)));
                }
                finally
                {
                    // Back to °C so the other tests read 100.
                    channel.SetUnit(TemperatureUnit.C);
                }
            }
        }

        [Fact]
        public void ToolMenuSwitchesFilterAndTare()
        {
            var panel = new ucExtMeasure(2);
            using (Form form = Touch.Host(panel))
            {
                BaseChannel channel = panel.CurrentChannel;
                Assert.True(WaitFor(() => channel.IsOnline && Reads(Part<ucNumericLabel>(panel, "lblValue"), 150)));
                ucMeasureBtnMenu menu = Part<ucMeasureBtnMenu>(panel, "BTNMenu");
                try
                {
                    // Switched on elsewhere (as MEAS:FILT:ENAB does): the menu opens with it on.
                    channel.ChannelSettings.FilterConfig = new BRILERO.Module.Functions.FilterConfig(channel.ChannelSettings.FilterConfig) { Enable = true };
                    // Tapping the menu button opens the tool menu, whose items show the channel's
                    // current switches.
                    Touch.Tap(Part<ucButton>(panel, "btnMenu"), 10, 10);
                    Assert.True(menu.Visible);
                    ucMenuItem filter = menu.Controls.OfType<ucMenuItem>().Single(i => i.Text.StartsWith("Filter"));
                    ucMenuItem tare = menu.Controls.OfType<ucMenuItem>().Single(i => i.Text.StartsWith("Tare"));
                    Assert.Equal("Filter: On", filter.Text);
                    // Tapping Filter turns it off, since it was on; tapping Tare starts tare,
                    // taking the current 150 as zero.
                    Touch.Tap(filter, 10, 10);
                    Touch.Tap(tare, 10, 10);
                    Assert.False(channel.Filter.IsRunning);
                    Assert.True(channel.TareFunc.IsRunning);
                    Assert.Equal("Tare: On", tare.Text);
                    Assert.True(WaitFor(() => Reads(Part<ucNumericLabel>(panel, "lblValue"), 0)));

                    Thread.Sleep(400);   // a second tap sooner would be a double tap
                    // The second tare tap stops it and the reading returns to 150.
                    Touch.Tap(tare, 10, 10);
                    Assert.False(channel.TareFunc.IsRunning);
                    Assert.True(WaitFor(() => Reads(Part<ucNumericLabel>(panel, "lblValue"), 150)));
                }
                finally
                {
                    // Filter off and tare reset to a zero offset in the channel's unit, whichever
                    // taps ran.
                    channel.ChannelSettings.FilterConfig = new BRILERO.Module.Functions.FilterConfig(channel.ChannelSettings.FilterConfig) { Enable = false };
                    channel.ChannelSettings.TareConfig = new BRILERO.Module.Functions.TareConfig(false, 0, channel.Unit.Id);
                }
            }
        }

        [Fact]
        public void PanelOfAnUnpluggedModuleShowsDashesAndItsButtonsStillAnswer()
        {
            var panel = new ucExtMeasure(2);
            using (Form form = Touch.Host(panel))
            {
                Assert.True(WaitFor(() => ExternalModules.Entity.ExtPA.IsOnline && panel.CurrentChannel != null));
                // Stopping the simulated module unplugs it: the panel drops its channel and shows
                // dashes.
                ports.Pressure.Stop();
                try
                {
                    Assert.True(WaitFor(() => panel.CurrentChannel == null));
                    Assert.Equal("---", Part<ucNumericLabel>(panel, "lblValue").Text);
                    // Both taps must return without error while there is no channel, and the menu
                    // stays hidden.
                    Touch.Tap(Part<ucButton>(panel, "btnMenu"), 10, 10);
                    Touch.Tap(Part<ucButton>(panel, "btnZero"), 10, 10);
                    Assert.False(Part<ucMeasureBtnMenu>(panel, "BTNMenu").Visible);
                }
                finally
                {
                    // Plugged back in finally so later tests have port A's module again.
                    SimulatedDevices.Plug(ports.Pressure, ExternalModules.PortAName);
                }
                Assert.True(WaitFor(() => panel.CurrentChannel != null && Reads(Part<ucNumericLabel>(panel, "lblValue"), 150)));
            }
        }

        [Fact]
        public void SettingsFromTheToolMenuChangeTheChannelsSensor()
        {
            var panel = new ucTemperatureMeasure(1);
            BaseChannel channel = panel.CurrentChannel;
            // Kept to restore the sensor afterwards.
            TCConfig old = (TCConfig)channel.CurrentConfig;
            using (Form form = Touch.Host(panel))
            {
                Dialogs.WhenShown<TCSettingForm>(settings =>
                {
                    ucComboButton sensor = settings.Controls.OfType<ucComboButton>().Single(c => c.HeadText == "Sensor");
                    // Tapping the Sensor button at 200,30 opens its option popup, found as the
                    // visible popup that is not the panel's own menu.
                    Touch.Tap(sensor, 200, 30);
                    ucPopupForm options = Application.OpenForms.OfType<ucPopupForm>().Single(p => p.Visible && p != Part<ucMeasureBtnMenu>(panel, "BTNMenu"));
                    // The third option, which the assertion below expects to be type J, then Ok to
                    // apply it.
                    Touch.Tap(options.Controls.OfType<ucRadioItem>().ElementAt(2), 10, 10);
                    Touch.Tap(settings.Controls.OfType<ucButton>().Single(b => b.LocalizableTextKeyword == "Ok"), 10, 10);
                });
                try
                {
                    Touch.Tap(Part<ucButton>(panel, "btnMenu"), 10, 10);
                    ucMeasureBtnMenu menu = Part<ucMeasureBtnMenu>(panel, "BTNMenu");
                    Touch.Tap(menu.Controls.OfType<ucMenuItem>().Single(i => i.Text == "Settings"), 10, 10);

                    Assert.Same(TC.J, ((TCConfig)panel.CurrentChannel.CurrentConfig).Sensor);
                }
                finally
                {
                    // Restores the sensor the channel had before.
                    panel.CurrentChannel.SetConfig(old);
                }
            }
        }

        [Fact]
        public void ItemTapOffersTheSlotsFunctionsAndLoadsTheChosenOne()
        {
            var panel = new ucTemperatureMeasure(1);
            BaseChannel old = panel.CurrentChannel;
            using (Form form = Touch.Host(panel))
            {
                try
                {
                    // Tapping the item label opens the items menu of the functions this panel's
                    // slot offers.
                    Touch.Tap(Part<ucLabel>(panel, "lblItem"), 10, 10);
                    ucMeasureItemsMenu menu = Part<ucMeasureItemsMenu>(panel, "_itemMenu");
                    Assert.True(menu.Visible);
                    ucMenuItem rtd = menu.Controls.OfType<ucMenuItem>().First(i => i.Tag is RTD_MChannel);

                    // Choosing an RTD entry closes the menu and makes it the module's
                    // CurrentMChannel2; the panel takes it over after a while.
                    Touch.Tap(rtd, 10, 10);

                    Assert.False(menu.Visible);
                    Assert.Same(rtd.Tag, Temperature.Entity.CurrentMChannel2);
                    Assert.True(WaitFor(() => panel.CurrentChannel == rtd.Tag));
                }
                finally
                {
                    // Loads the former function again by its function type.
                    ChannelManager.Entity.LoadChannel(old.FunctionType, null);
                }
            }
        }

        [Fact]
        public void ControlCentreTilesShowTheChannelsLiveValues()
        {
            // Shown on its own rather than on a test form; the finally below ends it.
            using (ucControlCenter centre = new ucControlCenter(false))
            {
                centre.Show();
                try
                {
                    ucRuningInfoButton tm2 = Part<ucRuningInfoButton>(centre, "_TM2");
                    // The TM2 tile follows the module's second channel, which reads 100 °C.
                    Assert.True(WaitFor(() => { double v; return double.TryParse(tm2.ValueText, out v) && Math.Abs(v - 100) < 0.05; }));
                    Assert.Equal("°C", tm2.UnitText);

                    // A function change while the centre is open: the tile leaves the former channel for the new one.
                    BaseChannel old = Temperature.Entity.CurrentMChannel2;
                    // The first RTD channel of the second slot; loading it must move the centre's
                    // subscription from the old channel to it.
                    BaseChannel rtd = Temperature.MChannel2Dic.Values.OfType<RTD_MChannel>().First();
                    try
                    {
                        ChannelManager.Entity.LoadChannel(rtd.FunctionType, null);
                        Assert.True(WaitFor(() => Hears(rtd, centre) && !Hears(old, centre)));
                    }
                    finally
                    {
                        ChannelManager.Entity.LoadChannel(old.FunctionType, null);
                    }
                    // Loading the old function again moves the subscription back.
                    Assert.True(WaitFor(() => Hears(old, centre) && !Hears(rtd, centre)));
                }
                finally
                {
                    // Closed, as the program's pull-down ends it: its closing unhooks the module events. Only disposed, it
                    // stayed on the temperature module, and the next channel change ran its tile fallback on the module's
                    // thread, which ended that thread (ObjectDisposedException).
                    centre.Close();
                }
            }
        }
    }
}
