/*
 * Hosts controls of the touch library on Touch.Host forms and presses them with Touch.Tap and
 * Touch.Key. The tests cover the combo popup's choice and its Escape handling, toggling and
 * locking a switch, localized head text, Enter on a switch, and keypad entry into a text box. The
 * tests belong to the Screen collection, whose fixture sets the language to en-US; the head-text
 * test depends on that.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BRILERO.Windows;
using BRILERO.Windows.Forms;
using Xunit;

namespace BRILERO.Tests.Controls
{
    /// <summary>
    /// Controls of the touch library tapped on a form.
    /// </summary>
    [Collection("Screen")]
    public class TouchControlsTests
    {
        [Fact]
        public void ComboTapOpensItsOptionsAndAChoiceSelectsIt()
        {
            // Three options, with index 0 chosen to start with.
            var combo = new ucComboButton { OptionsTexts = new[] { "K", "°C", "°F" }, SelectedIndex = 0 };
            using (Form form = Touch.Host(combo))
            {
                int changes = 0;
                combo.OnOptionsSelectedChanged += delegate { changes++; };
                // A tap at (180, 30) opens a ucPopupForm; Single requires that exactly one is
                // open.
                Touch.Tap(combo, 180, 30);
                ucPopupForm popup = Application.OpenForms.OfType<ucPopupForm>().Single();
                ucRadioItem[] rows = popup.Controls.OfType<ucRadioItem>().ToArray();
                Assert.Equal(3, rows.Length);
                Assert.True(rows[0].Checked);

                // Tapping the third row selects index 2, raises the change event once and disposes
                // the popup.
                Touch.Tap(rows[2], 10, 10);

                Assert.Equal(2, combo.SelectedIndex);
                Assert.Equal(1, changes);
                Assert.True(popup.IsDisposed);
            }
        }

        [Fact]
        public void EscapeInTheComboOptionsFirstDropsTheSelectionThenHidesThem()
        {
            var combo = new ucComboButton { OptionsTexts = new[] { "kPa", "bar" } };
            using (Form form = Touch.Host(combo))
            {
                Touch.Tap(combo, 180, 30);
                ucPopupForm popup = Application.OpenForms.OfType<ucPopupForm>().Single();
                // A row is selected as keys would select it, and the static Utils.TouchEnabled is
                // turned off; the second Escape must turn it back on.
                popup.Selection = popup.Controls.OfType<ucRadioItem>().First();
                Utils.TouchEnabled = false;

                // The first Escape only drops the selection and leaves the popup shown.
                Touch.Key(popup, Keys.Escape);
                Assert.Null(popup.Selection);
                Assert.True(popup.Visible);

                // The second Escape hides the popup and restores touch; the popup is only hidden,
                // so Close is called afterwards.
                Touch.Key(popup, Keys.Escape);
                Assert.False(popup.Visible);
                Assert.True(Utils.TouchEnabled);
                popup.Close();
            }
        }

        [Fact]
        public void SwitchTapTogglesUnlessLocked()
        {
            var sw = new ucSwitchButton { HeadText = "Beep" };
            using (Form form = Touch.Host(sw))
            {
                int changes = 0;
                sw.OnOptionsSelectedChanged += delegate { changes++; };
                // A tap at (300, 40) turns the switch on and raises the event once.
                Touch.Tap(sw, 300, 40);
                Assert.True(sw.SwitchOn);
                Assert.Equal(1, changes);

                sw.Locked = true;
                // With Locked set, the tap changes neither the state nor the count.
                Touch.Tap(sw, 300, 40);
                Assert.True(sw.SwitchOn);
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void HeadTextComesFromTheLanguageFileElseStaysAsSet()
        {
            // The keyword set after HeadText takes priority; in en-US, "Sensor_SensorLib" gives
            // "Sensor library".
            var sw = new ucSwitchButton { HeadText = "Library", LocalizableHeadTextKeyword = "Sensor_SensorLib" };
            Assert.Equal("Sensor library", sw.HeadText);
            // For a keyword the language file lacks, HeadText falls back to the text that was set.
            sw.LocalizableHeadTextKeyword = "NoSuchKey";
            Assert.Equal("Library", sw.HeadText);
        }

        [Fact]
        public void EnterKeyOnASwitchTapsIt()
        {
            var sw = new ucSwitchButton();
            using (Form form = Touch.Host(sw))
            {
                // ProcessKeyUp returns true when Enter is handled, and the switch is toggled on.
                Assert.True(sw.ProcessKeyUp(new XKeyEventArgs((int)Keys.Enter, 0)));
                Assert.True(sw.SwitchOn);
            }
        }

        /// <summary>
        /// Centre of a key of the 352 x 352 scientific pad (4 x 4 keys of 82 px, 4 px apart).
        /// </summary>
        private static void Key(ucScientificNumericKeypad pad, int col, int row)
        {
            // The same geometry as the calculator's Type: pitch 86, margin 5 and centre offset 41;
            // (3, 3) taps (304, 304).
            Touch.Tap(pad, 5 + col * 86 + 41, 5 + row * 86 + 41);
        }

        [Fact]
        public void KeypadEntryGoesIntoItsTextBox()
        {
            // MaxLength 5 limits the entry below.
            var box = new ucTextBox { Size = new System.Drawing.Size(300, 50), MaxLength = 5 };
            var pad = new ucScientificNumericKeypad { TextBox = box };
            var panel = new Panel { Size = new System.Drawing.Size(480, 500) };
            panel.Controls.Add(box);
            panel.Controls.Add(pad);
            // The pad sits under the text box inside the 480 x 500 panel.
            pad.Location = new System.Drawing.Point(0, 100);
            using (Form form = Touch.Host(panel))
            {
                // The pad lays its keys out only when sized on a form.
                pad.Size = new System.Drawing.Size(352, 352);
                bool entered = false;
                pad.OnPadEnter += delegate { entered = true; };
                Key(pad, 0, 0);     // 1
                Key(pad, 2, 3);     // .
                Key(pad, 1, 1);     // 5
                Key(pad, 0, 3);     // +/-
                // +/- negates the number already typed, which gives four characters.
                Assert.Equal("-1.5", box.Text);

                Key(pad, 2, 2);     // 9
                Key(pad, 2, 2);     // 9: past MaxLength, ignored
                // The minus sign counts toward MaxLength: "-1.59" is five characters, so the
                // second 9 does not fit.
                Assert.Equal("-1.59", box.Text);

                // While the text is selected, the next key replaces the text instead of appending
                // to it.
                box.TextSelected = true;
                Key(pad, 0, 2);     // 7 replaces the selected text
                Assert.Equal("7", box.Text);

                Key(pad, 3, 3);     // Enter
                // Enter raises OnPadEnter.
                Assert.True(entered);
            }
        }
    }
}
