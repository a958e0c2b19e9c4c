using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selbetia.MediaService
{
	public class SelectForm : Form
	{
		private const int WM_NCHITTEST = 132;

		private const int HTCLIENT = 1;

		private const int HTCAPTION = 2;

		private IContainer components;

		private Label label1;

		private int cGrip = 16;

		private int cBorder = 5;

		private Size beforeResizeSize = Size.Empty;

		public int OutputX;

		public int OutputY;

		public int OutputWidth;

		public int OutputHeight;

		private int cCaption;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			label1 = new System.Windows.Forms.Label();
			SuspendLayout();
			label1.AutoSize = true;
			label1.Font = new System.Drawing.Font("SimSun", 20f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			label1.ForeColor = System.Drawing.Color.Black;
			label1.Location = new System.Drawing.Point(120, 110);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(394, 27);
			label1.TabIndex = 0;
			label1.Text = "按ESC键取消，按Enter键确认。";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.White;
			base.ClientSize = new System.Drawing.Size(538, 262);
			base.Controls.Add(label1);
			DoubleBuffered = true;
			ForeColor = System.Drawing.Color.Transparent;
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "SelectForm";
			Opacity = 0.6;
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			Text = "SelectForm";
			TransparencyKey = System.Drawing.Color.FromArgb(224, 224, 224);
			KeyPress += new System.Windows.Forms.KeyPressEventHandler(SelectForm_KeyPress);
			ResumeLayout(false);
			PerformLayout();
		}

		public SelectForm()
		{
			InitializeComponent();
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			DoubleBuffered = true;
			SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
		}

		private void SelectForm_KeyPress(object sender, KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
			case '\u001b':
				// Closing a modal dialog without a result reports Cancel to ShowDialog, leaving
				// the caller's text boxes unchanged.
				Close();
				break;
			case '\r':
				// Location is in screen coordinates, so the saved X and Y are desktop positions,
				// not offsets within the chosen monitor. Setting DialogResult ends the modal
				// dialog.
				OutputX = base.Location.X;
				OutputY = base.Location.Y;
				OutputWidth = base.Width;
				OutputHeight = base.Height;
				base.DialogResult = DialogResult.OK;
				break;
			}
		}

		/// <summary>
		/// Hides Control.Refresh rather than overriding it, so it runs only through a SelectForm
		/// reference. It centres the hint label for the current size, so it must follow setting
		/// Width and Height.
		/// </summary>
		public new void Refresh()
		{
			label1.Location = new System.Drawing.Point(base.Width / 2 - label1.Width / 2, base.Height / 2 - label1.Height / 2);
			cCaption = base.Height;
		}

		protected override void OnResizeBegin(EventArgs e)
		{
			base.OnResizeBegin(e);
			beforeResizeSize = Size;
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			Size size = Size;
			int diffx = Math.Abs(beforeResizeSize.Width - size.Width);
			int diffy = Math.Abs(beforeResizeSize.Height - size.Height);
			// Keeps the frame at 16:9, following whichever dimension changed more. Example:
			// 1600x900 dragged to 1800x950 gives diffx 200 > diffy 50, so height becomes 1800*9/16
			// = 1012 by integer division.
			if (diffx > diffy)
			{
				base.Height = base.Width * 9 / 16;
			}
			else
			{
				base.Width = base.Height * 16 / 9;
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_NCHITTEST)
			{
				int lparam = m.LParam.ToInt32();
				// WM_NCHITTEST carries the cursor's screen position in lParam: the low 16 bits are
				// x and the bits shifted down by 16 are y, both signed, as left of or above the
				// primary monitor they are negative. The point is converted to client coordinates
				// before testing.
				Point point = new Point((short)(lparam & 0xFFFF), lparam >> 16);
				point = PointToClient(point);
				if (point.Y > cBorder && point.Y < base.Height - cBorder && point.X > cBorder && point.X < base.Width - cBorder)
				{
					// HTCAPTION for the interior lets the frame be dragged from anywhere to move
					// it. The checks below run in order and later ones overwrite earlier ones, so
					// a corner result (13, 14, 16, 17) wins over a plain edge result (10, 11, 12,
					// 15).
					m.Result = (IntPtr)HTCAPTION;
				}
				if (point.X < cBorder)
				{
					m.Result = (IntPtr)10;
				}
				if (point.X > base.Width - cBorder)
				{
					m.Result = (IntPtr)11;
				}
				if (point.Y < cBorder)
				{
					m.Result = (IntPtr)12;
				}
				if (point.Y < cBorder && point.X < cBorder)
				{
					m.Result = (IntPtr)13;
				}
				if (point.Y < cBorder && point.X > base.Width - cBorder)
				{
					m.Result = (IntPtr)14;
				}
				if (point.Y > base.Height - cBorder)
				{
					m.Result = (IntPtr)15;
				}
				if (point.Y > base.Height - cBorder && point.X < cBorder)
				{
					m.Result = (IntPtr)16;
				}
				if (point.Y > base.Height - cBorder && point.X > base.Width - cBorder)
				{
					m.Result = (IntPtr)17;
				}
				label1.Location = new System.Drawing.Point(base.Width / 2 - label1.Width / 2, base.Height / 2 - label1.Height / 2);
				// Returns without calling base.WndProc, so the hit-test value set here is final.
				return;
			}
			else if (m.Msg == 70)
			{
				Rectangle workingArea = Screen.GetWorkingArea(this);
				// WM_WINDOWPOSCHANGING: the proposed position is clamped to the monitor's working
				// area and written back into lParam before the base handler runs. Right and bottom
				// are clamped first, so a window larger than the area ends up aligned to its left
				// and top.
				WINDOWPOS windowPOS = (WINDOWPOS)m.GetLParam(typeof(WINDOWPOS));
				if (windowPOS.x + windowPOS.cx > workingArea.Right)
				{
					windowPOS.x = workingArea.Right - windowPOS.cx;
				}
				if (windowPOS.y + windowPOS.cy > workingArea.Bottom)
				{
					windowPOS.y = workingArea.Bottom - windowPOS.cy;
				}
				if (windowPOS.x < workingArea.Left)
				{
					windowPOS.x = workingArea.Left;
				}
				if (windowPOS.y < workingArea.Top)
				{
					windowPOS.y = workingArea.Top;
				}
				Marshal.StructureToPtr(windowPOS, m.LParam, fDeleteOld: false);
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Field order must match the native WINDOWPOS layout, because the struct is marshalled
		/// from and back into lParam.
		/// </summary>
		internal struct WINDOWPOS
		{
			internal IntPtr hWnd;

			internal IntPtr hWndInsertAfter;

			internal int x;

			internal int y;

			internal int cx;

			internal int cy;

			internal int flags;
		}
	}
}
