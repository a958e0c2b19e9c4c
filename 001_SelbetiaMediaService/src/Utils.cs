using System;
using System.Drawing;

namespace Discover.Utility
{
    public class Utils
    {
        /// <summary>
        /// 屏幕缩放比例：the screen's dpi over 96, so 96 dpi gives 1.
        /// </summary>
        public static float GetDpi()
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                return g.DpiX / 96f;
            }
        }
    }
}
