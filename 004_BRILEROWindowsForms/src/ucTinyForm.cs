using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using SelreFen.OS;

namespace BRILERO.Windows.Forms
{
	/// <summary>
	/// Borderless form that paints its own title bar and one-pixel frame through a subclassed
	/// window procedure.
	/// </summary>
	public class ucTinyForm : System.Windows.Forms.Form
	{
		private const int TITLEBAR_HEIGHT = 24;

		protected IntPtr prevWndProc;
		protected WndProcDelegate newWndProc;

		protected IntPtr m_hwndControl;

		public ucTinyForm()
		{
			Initialize();
			BackColor = Color.Black;
		}

		private void Initialize()
		{
			SuspendLayout();
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			AutoScroll = false;
			ControlBox = true;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			// 722 x 565 is the 720 x 540 client area plus 1 pixel of frame on each side, plus 24
			// of title bar and 1 of bottom frame.
			ClientSize = new System.Drawing.Size(720, 540);
			Size = new Size(722, 565);
			// Centres the form on the primary screen. On a 1024 x 768 screen it lands at (151,
			// 101), because integer division drops the half pixel.
			Location = new Point((Screen.PrimaryScreen.Bounds.Width - Size.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - Size.Height) / 2);  /*title height is 24*/
			Name = "ucTinyForm";
			ResumeLayout(false);
		}

		#region Override to hide properties from designer 
		/// <summary>
		/// Returning false keeps the designer from writing these values, so the constructor's
		/// values apply.
		/// </summary>
		private bool ShouldSerializeBackColor()
		{ return false; }

		private bool ShouldSerializeClientSize()
		{ return false; }

		private bool ShouldSerializeLocation()
		{ return false; }

		private bool ShouldSerializeFormBorderStyle()
		{ return false; }
		#endregion

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// Only subclasses at run time, never in the designer.
			if (!IsDesignMode)
				Subclass();
		}

		private void Subclass()
		{
			// The delegate is kept in a field so it cannot be collected while Windows holds its
			// function pointer.
			newWndProc = DefWndProc;
			// The previous procedure is saved before it is replaced, because unhandled messages
			// are forwarded to it.
			prevWndProc = (IntPtr)Native.GetWindowLong(Handle, GWL.WNDPROC);
			Native.SetWindowLong(Handle, GWL.WNDPROC, Marshal.GetFunctionPointerForDelegate(newWndProc));

			int style = (int)Native.GetWindowLong(Handle, GWL.STYLE);
			style &= (~(0x00020000)); // No WS_MINIMIZEBOX
			style &= (~(0x00010000)); // No WS_MAXIMIZEBOX
			style &= (~0x80000);      // No WS_SYSMENU
			Native.SetWindowLong(Handle, GWL.STYLE, style);

			int exstyle = (int)Native.GetWindowLong(Handle, GWL.EXSTYLE);
			exstyle |= (0x40000000);
			Native.SetWindowLong(Handle, GWL.EXSTYLE, exstyle);
		}

		private void Unsubclass()
		{
			if (prevWndProc == IntPtr.Zero) return;
			Native.SetWindowLong(Handle, GWL.WNDPROC, prevWndProc.ToInt32()); prevWndProc = IntPtr.Zero;
		}

		protected virtual IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
		{
			switch (msg)
			{
				case WM.DESTROY:
					// Unsubclass clears prevWndProc, so the old procedure is captured first. That
					// way it still receives WM_DESTROY.
					IntPtr prevWndProcTmp = prevWndProc; Unsubclass();
					return Native.CallWindowProc(prevWndProcTmp, hWnd, msg, wParam, lParam);

				case WM.NCACTIVATE:
				case WM.ACTIVATE:
					IntPtr activateResult = Native.CallWindowProc(prevWndProc, hWnd, msg, wParam, lParam);
					// Determines where will be the client rect
					RECT rc = new RECT();
					Native.GetWindowRect(hWnd, ref rc);

					// Gets the window's device context
					IntPtr hDC = Native.GetWindowDC(hWnd);
					Graphics g = Graphics.FromHdc(hDC);

					// Defines the color of the border depending on  if the window
					// is focused or not
					Brush border = ((int)wParam == 1) ? new SolidBrush(BorderColor) : new SolidBrush(Color.Gray);

					// Draws the border
					g.FillRectangle(border, new Rectangle(0, 0, Width, TITLEBAR_HEIGHT));

					// Disposes useds resources
					border.Dispose();
					g.Dispose();
					Native.ReleaseDC(hWnd, hDC);
					return activateResult;

				// These messages return zero and are never passed to the previous procedure.
				case WM.SHOWWINDOW:
					return IntPtr.Zero;

				case WM.WINDOWPOSCHANGING:

					return IntPtr.Zero;

				case WM.NCPAINT:
					// Determines where will be the client rect
					RECT rcWin = new RECT();
					Native.GetWindowRect(hWnd, ref rcWin);

					// Ajust the client rect to be just the size of the form's client
					// area, excluding the borders
					RECT rcClient = new RECT();
					Native.GetClientRect(hWnd, ref rcClient);

					// Inicializes the paint process
					Native.PAINTSTRUCT ps = new Native.PAINTSTRUCT();
					Native.BeginPaint(hWnd, ref ps);


					// Gets the window device contexts
					IntPtr hWindowDC = Native.GetWindowDC(hWnd);
					Graphics DC = Graphics.FromHdc(hWindowDC);

					// Says to the DC that we don't want to draw outside the window's bounds
					DC.Clip = new Region(new Rectangle(0, 0, rcWin.Width, rcWin.Height));

					// Paints the border
					DC.Clear(BorderColor);
					// Paints the system window client area in black
					Brush clientBrush = new SolidBrush(Color.Black);
					// Inside the 722 x 565 window, this fills 720 x 563 from (1, 1). Only a
					// 1-pixel BorderColor frame stays visible.
					DC.FillRectangle(clientBrush, new Rectangle(1, 1, rcWin.Width - 2, rcWin.Height - 2));

					// Create the event args paint event
					PaintEventArgs eventArgs = new PaintEventArgs(DC, ClientRectangle);

					// Call the OnPaint Method
					this.OnPaint(eventArgs);

					// Disposes used resources
					clientBrush.Dispose();
					DC.Dispose();

					// Releases the device context
					Native.ReleaseDC(hWnd, hWindowDC);
					Native.EndPaint(hWnd, ref ps);

					// The form wont call any more the paint requests
					return IntPtr.Zero;
				case WM.SETFOCUS:
					return Native.CallWindowProc(prevWndProc, hWnd, msg, wParam, lParam);
				default:
					return Native.CallWindowProc(prevWndProc, hWnd, msg, wParam, lParam);
			}
		}

		/// <summary>
		/// This hides Control.OnPaint. Subclasses override this method to draw during WM_NCPAINT,
		/// using the window DC and ClientRectangle.
		/// </summary>
		protected virtual void OnPaint(PaintEventArgs e)
		{
		}

		protected static readonly bool IsDesignMode = Utility.IsDesignTime;

		private static Color BorderColor = Color.FromArgb(90, 163, 252);
	}
}
