/*
 * Renders an on-screen full keyboard of fixed 480 x 350 size and turns key presses into events,
 * handing layout, painting and hit-testing to one of five ucKeyPanel instances. _currentPanel is
 * assigned only in OnResize, so painting and input rely on a resize having happened first. A
 * pointer press starts a repeat timer. The timer, the release and a keyboard Enter each pass a
 * packed key code to OnBtnClick, which raises OnFullKeyboardClick or OnKeyboardEnter or switches
 * the current panel. ProcessKeyUp moves a row/column selection across the four key rows described
 * by _columns.
 */
using System;
using System.Text;

using System.Drawing;
using System.Windows.Forms;

using BRILERO;

using SelreFen.OS;

using BRILERO.Windows;
using BRILERO.Windows.Drawing;
using BRILERO.Windows.Forms;
using SelreFen.Conversion;
using BRILERO.Windows.Forms.Keyboard;

namespace BRILERO.Windows.Forms {
	public class ucKeypad : ucBaseControl {

		private Image number = Resources.ImagesManager.Control.FullKeyboard_Number;
		private Image numberActive = Resources.ImagesManager.Control.FullKeyboard_NumberActive;
		private Image numberDisable = Resources.ImagesManager.Control.FullKeyboard_NumberDisable;

		private Image uppercase;
		private Image uppercaseActive;
		private Image uppercaseDisable;

		private Image lowercase;
		private Image lowercaseActive;
		private Image lowercaseDisable;

		private Image symbol;
		private Image symbolActive;
		private Image symbolDisable;

		private Image symbol2nd;
		private Image symbolActive2nd;

		private const int FULLKEYBOARD_HEIGHT = 350;
		private const int FULLKEYBOARD_WIDTH = 480;

		private ucKeyPanel _lowercasePanel;
		private ucKeyPanel _uppercasePanel;
		private ucKeyPanel _numericPanel;
		private ucKeyPanel _symbolPanel;
		private ucKeyPanel _symbolPanel2nd;

		private ucKeyPanel _currentPanel;

		/// <summary>
		/// Number of keys in each of the four rows; ProcessKeyUp uses it to bound the column index
		/// for each row.
		/// </summary>
		private int[] _columns;

		public event OnFullKeyboardClickEventHander OnFullKeyboardClick;
		public event OnKeyboardEnterEventHander OnKeyboardEnter;
		public event OnKeyboardLanguageChangedEventHandler OnKeyboardLanguageChanged;

		private bool isSupportLanguageChange = false;
		public bool IsSupportLanguageChange {
			get {
				return isSupportLanguageChange;
			}
			set {
				// Turning support off also forces IsChinese to false, which raises
				// OnKeyboardLanguageChanged if it was set.
				isSupportLanguageChange = value;
				if (!isSupportLanguageChange)
					IsChinese = false;
			}
		}

		private bool isChinese = false;
		public bool IsChinese {
			get {
				return isChinese;
			}
			set {
				// The language event fires only on an actual change.
				if (isChinese != value) {
					isChinese = value;

					if (OnKeyboardLanguageChanged != null)
						OnKeyboardLanguageChanged(isChinese);
				}
			}
		}

		private bool isLowercase = true;
		private bool IsLowercase {
			get {
				return isLowercase;
			}
			set {
				isLowercase = value;
			}
		}

		public new System.Drawing.Size Size {
			get {
				return base.Size;
			}
			set {
				// Any assigned size is ignored, and the control is always forced to 480 x 350.
				base.Size = new System.Drawing.Size(FULLKEYBOARD_WIDTH, FULLKEYBOARD_HEIGHT);
			}
		}

		private bool ShouldSerializeWidth() {
			return true;
		}

		private Timer _holdingTimer = null;
		private int _holdKeyCode = 0;

		public ucKeypad() {
			BackColor = Resources.ThemesManager.Theme.BackColor;
		}

		protected override void OnResize(System.EventArgs e) {
			base.OnResize(e);

			// Every resize rebuilds all panels from the current IsSupportLanguageChange and
			// IsChinese values and returns to the lowercase panel. Later changes to those
			// properties do not reach the panels until the next resize.
			FetchImageBySupportLanguage();

			_lowercasePanel = new ucLowercaseKeyPanel(IsSupportLanguageChange, IsChinese, lowercase, lowercaseActive, null);
			_uppercasePanel = new ucUppercaseKeyPanel(IsSupportLanguageChange, IsChinese, uppercase, uppercaseActive, null);
			_numericPanel = new ucNumericKeyPanel(IsSupportLanguageChange, IsChinese, number, numberActive, null);
			_symbolPanel = new ucSymbolKeyPanel(IsSupportLanguageChange, IsChinese, symbol, symbolActive, null);
			_symbolPanel2nd = new ucSymbolKeyPanel2nd(IsSupportLanguageChange, IsChinese, symbol2nd, symbolActive2nd, null);
			_currentPanel = _lowercasePanel;

			// The last row has one more key when language switching is supported.
			_columns = new int[] { 10, 9, 9, IsSupportLanguageChange ? 5 : 4 };
			
		}

		private void FetchImageBySupportLanguage() {
			if (IsSupportLanguageChange) {
				lowercase = Resources.ImagesManager.Control.FullKeyboard_Lowercase_Language;
				lowercaseActive = Resources.ImagesManager.Control.FullKeyboard_LowercaseActive_Language;

				uppercase = Resources.ImagesManager.Control.FullKeyboard_Uppercase_Language;
				uppercaseActive = Resources.ImagesManager.Control.FullKeyboard_UppercaseActive_Language;

				symbol = Resources.ImagesManager.Control.FullKeyboard_Symbol_Language;
				symbolActive = Resources.ImagesManager.Control.FullKeyboard_SymbolActive_Language;

				symbol2nd = Resources.ImagesManager.Control.FullKeyboard_Symbol2nd_Language;
				symbolActive2nd = Resources.ImagesManager.Control.FullKeyboard_Symbol2ndActive_Language;
			}
			else {
				// Only this branch loads the Disable images, and it also clears Chinese mode.
				IsChinese = false;

				uppercase = Resources.ImagesManager.Control.FullKeyboard_Uppercase;
				uppercaseActive = Resources.ImagesManager.Control.FullKeyboard_UppercaseActive;
				uppercaseDisable = Resources.ImagesManager.Control.FullKeyboard_UppercaseDisable;

				lowercase = Resources.ImagesManager.Control.FullKeyboard_Lowercase;
				lowercaseActive = Resources.ImagesManager.Control.FullKeyboard_LowercaseActive;
				lowercaseDisable = Resources.ImagesManager.Control.FullKeyboard_LowercaseDisable;

				symbol = Resources.ImagesManager.Control.FullKeyboard_Symbol;
				symbolActive = Resources.ImagesManager.Control.FullKeyboard_SymbolActive;
				symbolDisable = Resources.ImagesManager.Control.FullKeyboard_SymbolDisable;

				symbol2nd = Resources.ImagesManager.Control.FullKeyboard_Symbol2nd;
				symbolActive2nd = Resources.ImagesManager.Control.FullKeyboard_Symbol2ndActive;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			Graphics g = CreateGraphics();
			_currentPanel.OnMouseDown(g, e.X, e.Y);
			g.Dispose();

			// The timer is created once and reused, but OnBtnClick drops it after Enter, so it is
			// created again on the next press.
			if (_holdingTimer == null) {
				_holdingTimer = new Timer();
				_holdingTimer.Tick += new EventHandler(_holdingTimer_Tick);
			}
			// Hold-to-repeat: the first repeat of the pressed key fires after 500 ms, and the tick
			// then shortens the interval to 200 ms.
			_holdKeyCode = _currentPanel.GetKeycode(e.X, e.Y);
			_holdingTimer.Interval = 500;
			_holdingTimer.Enabled = true;
		}

		private void _holdingTimer_Tick(object sender, EventArgs e) {
			_holdingTimer.Interval = 200;
			OnBtnClick(_holdKeyCode);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			// A missing timer means a held Enter has already been sent by the timer.
			bool enterSent = _holdingTimer == null;
			if (_holdingTimer != null)
				_holdingTimer.Enabled = false;
			_holdKeyCode = 0;

			Graphics g = CreateGraphics();
			// The key code the panel returns for the release point is sent once more, so a held
			// key sends its repeats and then one final press on release.
			int keycode = _currentPanel.OnMouseUp(g, e.X, e.Y);
			if (!enterSent)
				OnBtnClick(keycode);
			g.Dispose();
		}

		private void OnBtnClick(int keycode) {
			if (keycode != 0) {
				Utils.TouchingSound();
				// The 32-bit key code holds a type in its low 16 bits and a character in its high
				// 16 bits, each with its two bytes swapped. On a little-endian machine, 0x0D000100
				// gives the bytes 00 01 00 0D, so type = ToInt16(01, 00) = 1 and key value =
				// ToChar(0D, 00) = '\r'.
				byte[] bt = BitConverter.GetBytes(keycode);
				ucKeyType type = (ucKeyType)BitConverter.ToInt16(new byte[] { bt[1], bt[0] }, 0);
				char keyvalue = BitConverter.ToChar(new byte[] { bt[3], bt[2] }, 0);
				if (type == ucKeyType.Alpha || type == ucKeyType.BackgroundFunction) {
					// A carriage return ends input only outside Chinese mode; in Chinese mode it
					// is passed on as an ordinary character. The timer is stopped and dropped
					// here.
					if (keyvalue == '\r' && !IsChinese) {
						if (_holdingTimer != null) {
							_holdingTimer.Enabled = false;
							_holdingTimer = null;
						}
						if (OnKeyboardEnter != null)
							OnKeyboardEnter();
						
					}
					else {
						if (OnFullKeyboardClick != null)
							OnFullKeyboardClick(keyvalue);
					}
				}
				else {
					// Every other key type is a panel command chosen by its key value; an unknown
					// value changes nothing except the repaint below.
					const int CHANGED_NUMERIC = 16;
					const int CHANGED_LOWERCASE = 17;
					const int CHANGED_UPPERCASE = 18;
					const int CHANGED_SYMBOL = 19;
					const int CHANGED_EX_SYMBOL = 20;

					const int BACKGROUNDFUNC_CASE = 15;

					const int BACKGROUNDFUNC_SPACE = 7;

					if (keyvalue == CHANGED_NUMERIC) {
						_currentPanel = _numericPanel;
						_currentPanel.RefreshPanelKey(IsChinese);
					}
					else if (keyvalue == CHANGED_LOWERCASE) {
						// This key toggles Chinese mode. In Chinese mode the lowercase panel is
						// always used; otherwise the remembered case chooses the panel.
						IsChinese = !IsChinese;
						if (IsChinese) {
							_currentPanel = _lowercasePanel;
							_currentPanel.RefreshPanelKey(IsChinese);
						}
						else {
							if (IsLowercase) {
								_currentPanel = _lowercasePanel;
								_currentPanel.RefreshPanelKey(IsChinese);
							}
							else {
								_currentPanel = _uppercasePanel;
								_currentPanel.RefreshPanelKey(IsChinese);
							}
						}
					}
					else if (keyvalue == CHANGED_UPPERCASE) {
						// Unlike the key above, this one toggles nothing: it returns to the letter
						// panel that matches the current mode and case.
						if (IsChinese) {
							_currentPanel = _lowercasePanel;
							_currentPanel.RefreshPanelKey(IsChinese);
						}
						else {
							if (IsLowercase) {
								_currentPanel = _lowercasePanel;
								_currentPanel.RefreshPanelKey(IsChinese);
							}
							else {
								_currentPanel = _uppercasePanel;
								_currentPanel.RefreshPanelKey(IsChinese);
							}						
						}
					}
					else if (keyvalue == CHANGED_SYMBOL)
					{
						_currentPanel = _symbolPanel;
						_currentPanel.RefreshPanelKey(IsChinese);
					}
					else if (keyvalue == CHANGED_EX_SYMBOL)
					{
						// Pressing the extra-symbol key again flips back to the first symbol page.
						if (_currentPanel == _symbolPanel2nd)
							_currentPanel = _symbolPanel;
						else
							_currentPanel = _symbolPanel2nd;

						_currentPanel.RefreshPanelKey(IsChinese);
					}
					else if (keyvalue == BACKGROUNDFUNC_CASE) {
						IsLowercase = !IsLowercase;
						if (IsLowercase) {
							_currentPanel = _lowercasePanel;
							_currentPanel.RefreshPanelKey(IsChinese);
						}
						else {
							_currentPanel = _uppercasePanel;
							_currentPanel.RefreshPanelKey(IsChinese);
						}
					}
					else if (keyvalue == BACKGROUNDFUNC_SPACE)
					{
						// Space arrives as a command key but is still forwarded as a character.
						if (OnFullKeyboardClick != null)
							OnFullKeyboardClick(keyvalue);

					}

					// The new panel is painted straight onto the control instead of through
					// Refresh.
					Graphics g = this.CreateGraphics();
					_currentPanel.OnPaint(g, this.Selected, _selectedRowIndex, _selectedColumnIndex);
					g.Dispose();
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e) {
			Graphics vGraphics = e.Graphics;

			// The panel is composed offscreen and copied in one call; OnPaintBackground stays
			// empty, so nothing erases the control in between.
			Bitmap vBitmap = new Bitmap(this.Width, this.Height);
			Graphics vG = Graphics.FromImage(vBitmap);
			vG.Clear(this.BackColor);

			_currentPanel.OnPaint(vG, this.Selected, _selectedRowIndex, _selectedColumnIndex);

			vGraphics.DrawImage(vBitmap, 0, 0);

			vG.Dispose();
			vBitmap.Dispose();
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
		}

		protected override void Dispose(bool disposing) {
			// Stops and releases the repeat timer before the base dispose runs.
			if (_holdingTimer != null) {
				_holdingTimer.Enabled = false;
				_holdingTimer.Dispose();
				_holdingTimer = null;
			}
			base.Dispose(disposing);
		}

		private int _selectedRowIndex = 0;
		private int _selectedColumnIndex = 0;
		public override bool Selected {
			get {
				return base.Selected;
			}
			set {
				if (this.Selected != value) {
					// Gaining or losing selection restarts keyboard navigation at row 0, column 0.
					_selectedRowIndex = _selectedColumnIndex = 0;
					base.Selected = value;
				}
			}
		}

		public override bool ProcessKeyUp(XKeyEventArgs e) {
			// Arrow keys move the selection over rows 0 to 3, clamping or wrapping the column by
			// the row lengths in _columns. A move that leaves the grid resets to 0,0 and does not
			// set e.Handled, so the host can move focus elsewhere.
			switch (e.KeyCode) {
				case Keys.Up:
					_selectedRowIndex--;
					if (_selectedRowIndex >= 0 && _selectedRowIndex <= 3) {
						e.Handled = true;
						// Example: at row 0, column 9, Down moves to row 1, whose last index is 8,
						// so the column is clamped to 8.
						if (_selectedColumnIndex > _columns[_selectedRowIndex] - 1)
							_selectedColumnIndex = _columns[_selectedRowIndex] - 1;
						this.Refresh();
					}
					else {
						_selectedRowIndex = _selectedColumnIndex = 0;
					}
					break;
				case Keys.Down:
					_selectedRowIndex++;
					if (_selectedRowIndex >= 0 && _selectedRowIndex <= 3) {
						e.Handled = true;
						if (_selectedColumnIndex > _columns[_selectedRowIndex] - 1)
							_selectedColumnIndex = _columns[_selectedRowIndex] - 1;
						this.Refresh();
					}
					else {
						_selectedRowIndex = _selectedColumnIndex = 0;
					}
					break;
				case Keys.Left:
					_selectedColumnIndex--;
					if (_selectedColumnIndex >= 0 && _selectedColumnIndex <= _columns[_selectedRowIndex] - 1) {
						e.Handled = true;
						this.Refresh();
					}
					else if (_selectedColumnIndex < 0 && _selectedRowIndex - 1 >= 0) {
						e.Handled = true;
						_selectedRowIndex--;
						_selectedColumnIndex = _columns[_selectedRowIndex] - 1;
						this.Refresh();
					}
					else {
						_selectedRowIndex = _selectedColumnIndex = 0;
					}
					break;
				case Keys.Right:
					_selectedColumnIndex++;
					if (_selectedColumnIndex >= 0 && _selectedColumnIndex <= _columns[_selectedRowIndex] - 1) {
						e.Handled = true;
						this.Refresh();
					}
					else if (_selectedColumnIndex > _columns[_selectedRowIndex] - 1 && _selectedRowIndex + 1 <= 3) {
						e.Handled = true;
						_selectedRowIndex++;
						_selectedColumnIndex = 0;
						this.Refresh();
					}
					else {
						_selectedRowIndex = _selectedColumnIndex = 0;
					}
					break;
				case Keys.Enter:
					// Enter sends the highlighted key through the same path as a tap, asking the
					// panel for that key's code by row and column.
					if (_selectedRowIndex >= 0 && _selectedRowIndex <= 3 && _selectedColumnIndex >= 0 && _selectedColumnIndex <= _columns[_selectedRowIndex] - 1) {
						e.Handled = true;
						int keyCode = _currentPanel.GetSelectedKeycode(_selectedRowIndex, _selectedColumnIndex);
						OnBtnClick(keyCode);
					}
					break;
				default:
					break;
			}
			return e.Handled;
		}
	}
}
