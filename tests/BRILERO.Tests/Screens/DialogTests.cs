/*
 * These tests open the instrument's popups and value editors, drive them with synthetic taps
 * through Touch and the keypad helper, and assert what each dialog returns or changes. Dialogs
 * that block their caller are driven through Dialogs.WhenShown, which polls the open forms on a
 * timer and runs its action inside the dialog's own message loop. That action must therefore be
 * registered before the blocking call. The static constructor fixes the string language once, so
 * localized texts resolve the same way in every test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BRILERO.Tests.Controls;
using BRILERO.UI.Base.SensorLibrary;
using BRILERO.UI.Components;
using BRILERO.UI.Components.Components;
using BRILERO.UI.Components.PopupForms;
using BRILERO.Windows.Forms;
using SelreFen.Application.Core;
using Xunit;

namespace BRILERO.Tests.Screens
{
    /// <summary>
    /// The instrument's dialogs (009, 012) opened and tapped as their callers do.
    /// </summary>
    public class DialogTests
    {
        static DialogTests()
        {
            global::Resources.StringsManager.SetCurrentLanguage("en-US");
        }

        /// <summary>
        /// Centre of a key of the 352 x 352 scientific pad (4 x 4 keys of 82 px, 4 px apart).
        /// </summary>
        private static void Key(ucScientificNumericKeypad pad, int col, int row)
        {
            // Keys sit 86 px apart (82 px key plus 4 px gap) after a 5 px margin, and the tap
            // lands at the key's centre. For example, col 2, row 0 gives x = 5 + 172 + 41 = 218
            // and y = 5 + 0 + 41 = 46.
            Touch.Tap(pad, 5 + col * 86 + 41, 5 + row * 86 + 41);
        }

        [Fact]
        public void MessagePopupReturnsTheTappedButtonAndShowsOnePerKey()
        {
            Guid key = Guid.NewGuid();
            // Starts as Abort rather than None, so the None assertion proves the nested call
            // really ran and returned.
            DialogResult second = DialogResult.Abort;
            Dialogs.WhenShown<IMessagePopup>(popup =>
            {
                // A second popup with the same key is requested while the first is still showing;
                // the assertions require it to return None at once instead of opening another
                // popup.
                second = GlobalPopupManager.ShowMessagePopup(key, "again", "T", MessageBoxButtons.OK, MessageBoxIcon.None);
                // The button at Left 240 is the one whose tap makes the outer call return Yes.
                ucButton yes = popup.Controls.OfType<ucButton>().Single(b => b.Left == 240);
                Touch.Tap(yes, 10, 10);
            });

            DialogResult result = GlobalPopupManager.ShowMessagePopup(key, "Overwrite?", "Title", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            Assert.Equal(DialogResult.Yes, result);
            Assert.Equal(DialogResult.None, second);
            // Once the call returns, no message popup is left open.
            Assert.Empty(Application.OpenForms.OfType<IMessagePopup>());
        }

        [Fact]
        public void CountdownPopupAnswersItselfAndMarksTheTimeout()
        {
            using (IMessagePopup popup = new IMessagePopup("Restart?", "Title", MessageBoxButtons.YesNo, MessageBoxIcon.Question, 1000, true))
            {
                popup.Show();
                DateTime end = DateTime.Now.AddSeconds(30);
                // DoEvents lets the popup's own timer run on this thread, and the 30-second cap
                // keeps a popup that never answers from hanging the run.
                while (popup.Result == DialogResult.None && DateTime.Now < end)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                Assert.Equal(DialogResult.Yes, popup.Result);
                Assert.True(popup.IsTimeOut);
            }
        }

        [Fact]
        public void DateTimeValueTapOpensTheNumericBoxWhichRefusesAMinuteOutsideItsRange()
        {
            var editor = new ucDateTime { DateType = DateType.HourMinuteSecond, CurrentTime = new DateTime(2026, 1, 2, 10, 20, 30) };
            using (Form form = Touch.Host(editor))
            {
                bool refused = false;
                // Registered before the tap, because the tap opens the box modally and blocks
                // until it closes.
                Dialogs.WhenShown<NewNumericBox>(box =>
                {
                    ucScientificNumericKeypad pad = box.Controls.OfType<ucScientificNumericKeypad>().Single();
                    Key(pad, 2, 0);      // 3
                    Key(pad, 0, 2);      // 7 -> 37
                    Key(pad, 0, 1);      // 4 -> 374
                    Key(pad, 3, 3);      // Enter
                    // 374 is outside the minute range, so Enter must leave the box open with no
                    // result.
                    refused = box.Visible && box.DialogResult == DialogResult.None;
                    // After the refusal, new digits replace the entry rather than append, giving
                    // 45.
                    Key(pad, 0, 1);      // 4 replaces the refused entry
                    Key(pad, 1, 1);      // 5
                    Key(pad, 3, 3);
                });
                // The minute's value button is a private field, so it is read by reflection.
                ucButton minute = (ucButton)typeof(ucDateTime).GetField("btnValue2", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);

                Touch.Tap(minute, 10, 10);

                Assert.True(refused);
                // Only the minute changes, from 20 to 45; the date, hour and second are kept.
                Assert.Equal(new DateTime(2026, 1, 2, 10, 45, 30), editor.CurrentTime);
            }
        }

        [Fact]
        public void NumericBoxRefusesMoreDecimalsThanAllowed()
        {
            using (NewNumericBox box = new NewNumericBox(0, 100, 1) { TextSelected = true })
            {
                box.Show();
                ucScientificNumericKeypad pad = box.Controls.OfType<ucScientificNumericKeypad>().Single();
                Key(pad, 0, 0);      // 1
                Key(pad, 2, 3);      // .
                Key(pad, 1, 0);      // 2
                Key(pad, 2, 0);      // 3
                // With the box built as (0, 100, 1), the entry 1.23 has two decimals, and Enter
                // leaves the result at None.
                Key(pad, 3, 3);
                Assert.Equal(DialogResult.None, box.DialogResult);
            }
        }

        [Fact]
        public void SelectionsBoxOffersTheEnabledUnitsAndATapChoosesOne()
        {
            var units = new System.Collections.Generic.Dictionary<Unit, bool> { { TemperatureUnit.C, true }, { TemperatureUnit.K, false }, { TemperatureUnit.F, true } };
            using (SelectionsBoxForm box = new SelectionsBoxForm(units, TemperatureUnit.C))
            {
                box.Show();
                ucRadioItem[] rows = box.Controls.OfType<ucRadioItem>().ToArray();
                // K is mapped to false, so only the enabled units get rows, in dictionary order,
                // and the current unit C starts checked.
                Assert.Equal(new[] { "°C", "°F" }, rows.Select(r => r.Text));
                Assert.True(rows[0].Checked);

                Touch.Tap(rows[1], 10, 10);

                Assert.Same(TemperatureUnit.F, box.unit);
                Assert.Equal(DialogResult.OK, box.DialogResult);
            }
        }

        [Fact]
        public void SensorLibraryListsTheChosenKindAndReturnsATappedSensor()
        {
            using (SensorTypeSelectForm form = new SensorTypeSelectForm(true))
            {
                form.Show();
                // Tapping the industry TC item fills the form with left-aligned buttons, one per
                // thermocouple type.
                ucMenuItem tc = form.Controls.OfType<SensorMgrFormMenu>().Single().itemIndustryTC;
                Touch.Tap(tc, 10, 10);
                ucButton[] rows = form.Controls.OfType<ucButton>().Where(b => b.Alignment == Alignment.MiddleLeft).ToArray();
                Assert.Equal(new[] { "B", "E", "J", "K", "N", "R", "S", "T" }, rows.Select(r => r.Text));

                // rows[3] is "K" in the listed order.
                Touch.Tap(rows[3], 10, 10);

                Assert.Equal(SensorsCheck.TC, form.SensorsCheck);
                Assert.Equal("K", form.SensorName);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void LockedSelectedTileKeepsItsFrame()
        {
            var tile = new ucRuningInfoButton { Size = new Size(172, 135), Locked = true, Selected = true };
            using (Form form = Touch.Host(tile))
            using (Bitmap bmp = new Bitmap(tile.Width, tile.Height))
            {
                // OnPaint is called by reflection so the tile paints straight into the bitmap,
                // without depending on the screen.
                using (Graphics g = Graphics.FromImage(bmp))
                    typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(tile, new object[] { new PaintEventArgs(g, tile.ClientRectangle) });
                Color frame = global::Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr;
                // Passes if any of the five leftmost pixels at mid-height has the selected-border
                // colour.
                Assert.Contains(Enumerable.Range(0, 5).Select(x => bmp.GetPixel(x, tile.Height / 2).ToArgb()), c => c == frame.ToArgb());
            }
        }
    }
}
