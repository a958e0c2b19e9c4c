using System;
using System.Drawing;

namespace Discover.Utility
{
    public class Utils
    {
        /// <summary>
        /// The screen's dpi over 96, so 96 dpi gives 1.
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
