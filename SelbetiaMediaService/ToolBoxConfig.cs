/*
 * Holds shared toolbox flags and default toolbox and camera screen positions, all computed once
 * from the primary screen size scaled by Utils.GetDpi().
 */
using Discover.Utility;
using System.Windows.Forms;

namespace Selbetia.MediaService
{
    public class ToolBoxConfig
    {
        public static bool IsToolBoxShow = false;
        public static bool IsDrawing = false;
        public static int PosX = (int)(32 * Utils.GetDpi());
        /// <summary>
        /// With a 1080-pixel-high screen and a factor of 1, PosY is 1080 - 430 = 650.
        /// </summary>
        public static int PosY = (Screen.PrimaryScreen.Bounds.Height - (int)(430 * Utils.GetDpi()));
        public static int CamPosX = Screen.PrimaryScreen.Bounds.Width - (int)(300 * Utils.GetDpi());
        public static int CamPosY = (Screen.PrimaryScreen.Bounds.Height - (int)(250 * Utils.GetDpi()));
    }
}
