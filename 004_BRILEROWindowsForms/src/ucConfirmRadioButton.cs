/*
 * Draws a rounded, theme-coloured option row with header and value text and a radio image at its
 * right edge, and makes it act as one of a group of radio buttons that share a parent. A tap sets
 * Checked, whose setter clears Checked on every other ucConfirmRadioButton in the same parent and
 * then raises CheckedChanged. Mouse down, move and up only toggle Active, which switches the box
 * to the theme's active fill as press feedback. Each property change calls Refresh, and OnPaint
 * composes the whole control in an offscreen bitmap before copying it to the screen.
 */
using System;
using System.Text;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BRILERO;

using SelreFen.OS;
using BRILERO.Windows.Drawing;
using BRILERO.Windows.Forms;

namespace BRILERO.Windows.Forms {
	public class ucConfirmRadioButton : ucBaseButton {

		/// <summary>
		/// These images are shared by all instances, so they are never disposed here; only the
		/// grayscale copies made in OnPaint for the disabled state are.
		/// </summary>
		private static readonly Image RadioImage_Checked = Resources.ImagesManager.Control.Radio_Checked;
		private static readonly Image RadioImage_UnChecked = Resources.ImagesManager.Control.Radio_UnChecked;

		/// <summary>
		/// Layout constants in pixels: text starts 20 px from the left edge, and the rightmost 50
		/// px strip is kept for the radio image.
		/// </summary>
		private static int _MarginOfLineInfo = 20;
		private static int _RadioImageWidth = 50;
		private static int _ConflictMargin = 7;

		private static Font _RegularFont = new Font("Lucida Sans Unicode", 16F, FontStyle.Regular);
		private static Font _MainFont = new Font("Lucida Sans Unicode", 16F, FontStyle.Bold);
		private static Font _AdditionalFont = new Font("Lucida Sans Unicode", 15F, FontStyle.Regular);

		private static readonly Color _ReadonlyClr = Resources.ThemesManager.Theme.LabelBoxTextDisabledForeClr;
		private static readonly Color _MainHeaderClr = Resources.ThemesManager.Theme.LabelBoxHeadTextForeClr;

		#region General
		public ucConfirmRadioButton()
			: base() {
			Width = 360;
			Height = 60;

			BackColor = Resources.ThemesManager.Theme.WorkspaceBackClr;

			Font = new Font("Lucida Sans Unicode", 15F, FontStyle.Bold);
		}

		#region Font
		/// <summary>
		/// The designer persists Font only when it differs from the 15 pt bold Lucida Sans Unicode
		/// that the constructor sets.
		/// </summary>
		private bool ShouldSerializeFont() {
			return !(Font.Name.Equals("Lucida Sans Unicode") && Font.Size == 15F && Font.Style == FontStyle.Bold);
		}

		#endregion //Font

		#region BoxBackColor

		public Color BoxBackColor {
			get {
				return _BoxBackColor;
			}
			set {
				_BoxBackColor = value;
			}
		}
		/// <summary>
		/// Returning false here and in the similar methods below stops the designer from writing
		/// these colour and text properties, so their values come from the theme or from code at
		/// run time.
		/// </summary>
		private bool ShouldSerializeBoxBackColor() {
			return false;
		}

		private Color _BoxBackColor = Resources.ThemesManager.Theme.LabelBoxBackColor;
		#endregion //BoxBackColor

		#region ValueTextForeColor
		public Color ValueTextForeColor {
			get {
				return valueTextForeColor;
			}
			set {
				if (valueTextForeColor != value) {
					valueTextForeColor = value;
					this.Refresh();
				}
			}
		}
		private bool ShouldSerializeValueTextForeColor() {
			return false;
		}

		private Color valueTextForeColor = Resources.ThemesManager.Theme.LabelBoxValueTextForeClr;
		#endregion //ValueTextForeColor

		#region HeaderText
		public String HeaderText {
			get {
				// A non-empty localized string found through LocalizableTextKeyword wins; the
				// stored _HeaderText is used when the keyword is empty or the lookup returns
				// nothing.
				if (!String.IsNullOrEmpty(LocalizableTextKeyword)) {
					String localizableText = Resources.StringsManager.GetString(LocalizableTextKeyword);
					if (!String.IsNullOrEmpty(localizableText))
						return localizableText;
				}
				return _HeaderText;
			}
			set {
				if (_HeaderText != value) {
					_HeaderText = value;
					this.Refresh();
				}
			}
		}
		private bool ShouldSerializeHeaderText() {
			return false;
		}

		private String _HeaderText = String.Empty;
		#endregion //HeaderText

		#region ValueText
		public String ValueText {
			get {
				return _ValueText;
			}
			set {
				if (_ValueText != value) {
					_ValueText = value;
					this.Refresh();
				}
			}
		}
		private bool ShouldSerializeValueText() {
			return false;
		}

		private String _ValueText = String.Empty;
		#endregion //ValueText

		private bool active = false;
		private bool _checked = false;

		/// <summary>
		/// Last pointer position seen, which lets OnMouseMove tell when the pointer crosses the
		/// client-rectangle boundary.
		/// </summary>
		private int lastCursorCoordinateX = 0;
		private int lastCursorCoordinateY = 0;

		public event EventHandler CheckedChanged;

		public bool Active {
			get {
				return active;
			}
			set {
				if (active != value) {
					active = value;
					Refresh();
				}
			}
		}
		/// <summary>
		/// Active and Checked are persisted only when true.
		/// </summary>
		private bool ShouldSerializeActive() {
			return active;
		}

		#region Checked
		public bool Checked {
			get {
				return _checked;
			}
			set {
				// There is no equality check, so assigning the current value still refreshes and
				// raises CheckedChanged.
				_checked = value;
				this.Refresh();
				if (value) {
					// Each sibling is cleared through its own setter with false, which does not
					// recurse but does raise that sibling's CheckedChanged before this control
					// raises its own.
					if (Parent != null) {
						for (int i = 0; i < Parent.Controls.Count; ++i) {
							if (Parent.Controls[i] is ucConfirmRadioButton && !Parent.Controls[i].Equals(this)) {
								((ucConfirmRadioButton)Parent.Controls[i]).Checked = false;
							}
						}
					}
				}

				if (CheckedChanged != null) {
					CheckedChanged(this, EventArgs.Empty);
				}
			}
		}
		private bool ShouldSerializeChecked() {
			return Checked;
		}
		#endregion //Checked

		#region Mouse & Focus
		protected override void OnMouseDown(MouseEventArgs e) {
			// Input while disabled or Locked is ignored entirely, including the base handlers.
			if (Enabled && !Locked) {
				lastCursorCoordinateX = e.X;
				lastCursorCoordinateY = e.Y;

				this.Active = true;
				base.OnMouseDown(e);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			if (Enabled && !Locked) {
				// Active changes only when the pointer crosses the boundary: moving out clears it
				// and coming back in sets it again, so dragging off a pressed button removes the
				// highlight.
				if (this.ClientRectangle.Contains(e.X, e.Y) != this.ClientRectangle.Contains(lastCursorCoordinateX, lastCursorCoordinateY)) {
					if (this.ClientRectangle.Contains(e.X, e.Y))
						this.Active = true;
					else
						this.Active = false;
				}
				lastCursorCoordinateX = e.X;
				lastCursorCoordinateY = e.Y;
				base.OnMouseMove(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			if (Enabled && !Locked) {
				this.Active = false;
				base.OnMouseUp(e);
			}
		}
		#endregion //Mouse & Focus

		#region Gesture
		/// <summary>
		/// Only a tap checks the button; mouse events just drive the Active highlight. Unlike the
		/// mouse handlers, this checks Locked but not Enabled.
		/// </summary>
		protected override void OnTap(GestureEventArgs e) {
			if (!Locked) {
				Utils.TouchingSound();

				this.Checked = true;

				base.OnTap(e);
			}
		}
		#endregion //Gesture

		#endregion //General

		protected override void OnPaint(PaintEventArgs e) {
			Graphics g = e.Graphics;

			// The control is drawn into an offscreen bitmap and copied in one DrawImage call, and
			// OnPaintBackground is empty, so the screen is never erased and redrawn in separate
			// steps.
			Bitmap vBitmap = new Bitmap(this.Width, this.Height);
			Graphics vG = Graphics.FromImage(vBitmap);
			vG.Clear(BackColor);

			#region Background
			Color fillClr = Color.Empty;
			Color borderClr = Color.Empty;
			Image bgImage = null;

			// An enabled, active box uses the theme's active fill; in every other case the box
			// keeps BoxBackColor.
			if (Enabled) {
				if (Active) {
					fillClr = Resources.ThemesManager.Theme.LabelBoxActivedBackColor;
				}
				else {
					fillClr = BoxBackColor;
				}
			}
			else {
				fillClr = BoxBackColor;
				borderClr = Resources.ThemesManager.Theme.DisabledTextClr;
			}

			SelreFen.OS.Native.RoundRect(vG,
				DashStyle.Solid,
				1,
				fillClr,
				fillClr,
				new Rectangle(0, 0, this.Width, this.Height),
				Resources.ThemesManager.Theme.Button_Round_Diameter,
				Resources.ThemesManager.Theme.Button_Round_Diameter
			);
			#endregion //Background

			#region RadioImage
			Rectangle btnOK = this.ClientRectangle;
			Image img = Checked ? RadioImage_Checked : RadioImage_UnChecked;
			if (img != null) {
				bool imgCreated = false;
				// The disabled state draws a grayscale copy, which this method owns and disposes
				// right after drawing.
				if (!Enabled) {
					Bitmap noactiveImg = Drawing.ImageConverter.ConvertToGray(img);
					img = noactiveImg;
					imgCreated = true;
				}
				// The image is centred in the rightmost _RadioImageWidth strip: with Width 360 and
				// a 30 px image, x = 360 - 50 + (50 - 30) / 2 = 320, and y centres it vertically.
				GraphicsHelper.DrawImageWithDefaultColorKey(vG, img, new Rectangle(Width - _RadioImageWidth + ((_RadioImageWidth - img.Width) / 2), (Height - img.Height) / 2, img.Width, img.Height));
				if (imgCreated)
					img.Dispose();
			}
			#endregion //RadioImage

			#region Text
			// The text area runs from _MarginOfLineInfo to the radio strip, 290 px wide at Width
			// 360. A header or value shown alone is centred across it. With both, each gets half
			// (145 px): the header is left-aligned at x 20 and the value is right-aligned at x
			// 165. With neither, no text is drawn.
			if (Enabled) {
				if (String.IsNullOrEmpty(ValueText) && !String.IsNullOrEmpty(HeaderText))
					GraphicsHelper.DrawString(
						vG, HeaderText, _MainFont, _MainHeaderClr,
						new Rectangle(_MarginOfLineInfo, 0, Width - _RadioImageWidth - _MarginOfLineInfo, Height),
						Alignment.MiddleCenter, true
					);
				else if (!String.IsNullOrEmpty(ValueText) && String.IsNullOrEmpty(HeaderText))
					GraphicsHelper.DrawString(
						vG, ValueText, _MainFont, ValueTextForeColor,
						new Rectangle(_MarginOfLineInfo, 0, Width - _RadioImageWidth - _MarginOfLineInfo, Height),
						Alignment.MiddleCenter, true
					);
				else if (!String.IsNullOrEmpty(ValueText) && !String.IsNullOrEmpty(HeaderText)) {
					GraphicsHelper.DrawString(
						vG, HeaderText, _MainFont, _MainHeaderClr,
						new Rectangle(_MarginOfLineInfo, 0, (Width - _RadioImageWidth - _MarginOfLineInfo) / 2, Height),
						Alignment.MiddleLeft, true
					);
					GraphicsHelper.DrawString(
						vG, ValueText, _MainFont, ValueTextForeColor,
						new Rectangle(_MarginOfLineInfo + (Width - _RadioImageWidth - _MarginOfLineInfo) / 2, 0, (Width - _RadioImageWidth - _MarginOfLineInfo) / 2, Height),
						Alignment.MiddleRight, true
					);
				}
			}
			else {
				// Disabled rendering uses the same layout but paints all text in _ReadonlyClr.
				if (String.IsNullOrEmpty(ValueText) && !String.IsNullOrEmpty(HeaderText))
					GraphicsHelper.DrawString(
						vG, HeaderText, _MainFont, _ReadonlyClr,
						new Rectangle(_MarginOfLineInfo, 0, Width - _RadioImageWidth - _MarginOfLineInfo, Height),
						Alignment.MiddleCenter, true
					);
				else if (!String.IsNullOrEmpty(ValueText) && String.IsNullOrEmpty(HeaderText))
					GraphicsHelper.DrawString(
						vG, ValueText, _MainFont, _ReadonlyClr,
						new Rectangle(_MarginOfLineInfo, 0, Width - _RadioImageWidth - _MarginOfLineInfo, Height),
						Alignment.MiddleCenter, true
					);
				else if (!String.IsNullOrEmpty(ValueText) && !String.IsNullOrEmpty(HeaderText)) {
					GraphicsHelper.DrawString(vG,
						HeaderText,
						_MainFont,
						_ReadonlyClr,
						new Rectangle(_MarginOfLineInfo, 0, (Width - _RadioImageWidth - _MarginOfLineInfo) / 2, Height),
						Alignment.MiddleLeft,
						true);
					GraphicsHelper.DrawString(
						vG, ValueText, _MainFont, _ReadonlyClr,
						new Rectangle(_MarginOfLineInfo + (Width - _RadioImageWidth - _MarginOfLineInfo) / 2, 0, (Width - _RadioImageWidth - _MarginOfLineInfo) / 2, Height),
						Alignment.MiddleRight, true
					);
				}
			}
			#endregion //Text

			#region Selected
			// The selection border is inset by 1 px and drawn 2 px wide, so the stroke stays
			// inside the bitmap.
			if (Selected) {
				GraphicsHelper.DrawHollowRoundRectangle(
					vG, DashStyle.Solid, 2,
					Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr,
					new Rectangle(
						this.ClientRectangle.X + 1,
						this.ClientRectangle.Y + 1,
						this.ClientRectangle.Width - 2,
						this.ClientRectangle.Height - 2
					),
					24,
					24
				);
			}
			#endregion //Selected

			g.DrawImage(vBitmap, 0, 0);

			vG.Dispose();
			vBitmap.Dispose();
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
		}
	}
}
