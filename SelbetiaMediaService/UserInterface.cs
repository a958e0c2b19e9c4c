using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace Selbetia.MediaService
{
    /// <summary>
    /// 无边框窗体的拖动与外形
    /// </summary>
    public class UserInterface
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;
        private const int HTCAPTION = 0x0002;

        [DllImport("user32", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();

        [DllImport("user32", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// After ReleaseCapture, asks the window to move as if its caption were dragged, so the
        /// mouse drags a borderless window.
        /// </summary>
        public static void SendMsg(IntPtr handle)
        {
            SendMessage(handle, WM_SYSCOMMAND, (IntPtr)(SC_MOVE + HTCAPTION), IntPtr.Zero);
        }

        /// <summary>
        /// The window's rectangle with rounded corners.
        /// </summary>
        public static Region SetWindowRegion(int width, int height)
        {
            int d = Math.Min(10, Math.Min(width, height));
            GraphicsPath path = new GraphicsPath();
            path.AddArc(0, 0, d, d, 180, 90);
            path.AddArc(width - d, 0, d, d, 270, 90);
            path.AddArc(width - d, height - d, d, d, 0, 90);
            path.AddArc(0, height - d, d, d, 90, 90);
            path.CloseFigure();
            return new Region(path);
        }
    }
}
