using System.Windows.Forms;
using BRILERO.Windows.Forms;
using Xunit;

namespace BRILERO.Tests.Controls
{
    /// <summary>
    /// The full keyboard tapped on a form.
    /// </summary>
    [Collection("Screen")]
    public class KeypadTests
    {
        private static ucKeypad Keyboard(Form form, bool languageKey)
        {
            var keypad = new ucKeypad { IsSupportLanguageChange = languageKey };
            form.Controls.Add(keypad);
            // The keyboard builds its panels when sized on a form.
            keypad.Size = new System.Drawing.Size(480, 350);
            return keypad;
        }

        private static void Press(ucKeypad keypad, Keys key)
        {
            keypad.ProcessKeyUp(new XKeyEventArgs((int)key, 0));
        }

        [Fact]
        public void PanelSwitchesKeepTheBottomRowSoItsLastKeyStaysEnter()
        {
            using (Form form = Touch.Host(new Panel()))
            {
                ucKeypad keypad = Keyboard(form, true);
                string typed = string.Empty;
                int enters = 0;
                keypad.OnFullKeyboardClick += c => typed += c;
                keypad.OnKeyboardEnter += () => enters++;

                Touch.Tap(keypad, 40, 220);     // case key: uppercase panel
                Touch.Tap(keypad, 30, 60);      // Q
                Touch.Tap(keypad, 40, 220);     // case key: lowercase panel
                Touch.Tap(keypad, 30, 60);      // q
                Touch.Tap(keypad, 40, 220);     // uppercase again
                Assert.Equal("Qq", typed);

                // Bottom row by the arrow keys: its fifth key is Enter.
                keypad.Selected = true;
                for (int i = 0; i < 3; i++)
                    Press(keypad, Keys.Down);
                for (int i = 0; i < 4; i++)
                    Press(keypad, Keys.Right);
                Press(keypad, Keys.Enter);
                Assert.Equal(1, enters);
                Assert.Equal("Qq", typed);

                // Enter held past the repeat delay is sent once.
                Touch.Hold(keypad, 440, 300, 800);
                Assert.Equal(2, enters);
            }
        }

        [Fact]
        public void NumericAndSymbolPanelsTypeTheirKeys()
        {
            using (Form form = Touch.Host(new Panel()))
            {
                ucKeypad keypad = Keyboard(form, false);
                string typed = string.Empty;
                keypad.OnFullKeyboardClick += c => typed += c;

                Touch.Tap(keypad, 110, 300);    // 123
                Touch.Tap(keypad, 30, 60);      // 1
                Touch.Tap(keypad, 40, 220);     // #+=
                Touch.Tap(keypad, 30, 60);      // [
                Touch.Tap(keypad, 250, 300);    // space
                Touch.Tap(keypad, 430, 220);    // backspace
                Assert.Equal("1[ \b", typed);
            }
        }
    }
}
