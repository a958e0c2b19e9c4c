using System.Drawing;
using System.Windows.Forms;

namespace Selbetia.MediaService
{
    /// <summary>
    /// 虚拟桌面截图
    /// </summary>
    public class VirtualDesktop
    {
        /// <summary>
        /// A screenshot of the whole virtual screen, all monitors, with the cursor drawn in where
        /// asked.
        /// </summary>
        public static Bitmap DesktopWithCursor(bool withCursor)
        {
            Rectangle bounds = SystemInformation.VirtualScreen;
            Bitmap bmp = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                if (withCursor)
                {
                    Point p = Cursor.Position;
                    Cursors.Default.Draw(g, new Rectangle(p.X - bounds.X, p.Y - bounds.Y, Cursors.Default.Size.Width, Cursors.Default.Size.Height));
                }
            }
            return bmp;
        }
    }
}
