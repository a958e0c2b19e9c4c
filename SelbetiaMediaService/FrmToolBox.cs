/*
 * Runs a small borderless, always-on-top toolbar that the user drags by its background or its two
 * pictures, and that its window procedure keeps inside the screen's working area. The pen button
 * hides the toolbar and any camera window, takes a desktop screenshot, opens a drawing canvas with
 * it, and moves the toolbar into that canvas; later presses only reset the pen. The arrow button
 * asks the canvas to save, the camera button opens or closes a camera window, and the mute button
 * toggles its image and raises dummyPressedEvent. Shown state, drawing state and position go to
 * the static ToolBoxConfig.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Selbetia.MediaService
{
    /// <summary>
    /// 画笔工具栏窗口
    /// </summary>
    public partial class FrmToolBox : Form
    {
        /// <summary>
        /// Null until the first pen click made while ToolBoxConfig.IsDrawing is false, so
        /// FormClosing and imgMouse_Click check it first.
        /// </summary>
        private FrmCanvas frmCanvas;     //其他窗体的实例
        private FrmCamera frmCam;
        private bool isCamOpen = false;//摄像头窗体是否打开
        /// <summary>
        /// Takes window handles as int; imgPen_Click uses it to place this toolbar inside the
        /// canvas window.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetParent")]
        public static extern int SetParent(int hWndChild, int hWndNewParent);
        private bool isView = false;
        private bool bDummyPressed = false;
        /// <summary>
        /// Raised by btnDummy_Click after each toggle, with bPressed holding the new state: true
        /// after an odd number of presses.
        /// </summary>
        public event DummyPressedEvent dummyPressedEvent;
        public class DummyPressedEventArgs : EventArgs
        {
            public bool bPressed;
        }
        public delegate void DummyPressedEvent(object sender, DummyPressedEventArgs dummyPressedEventArgs);

        public FrmToolBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The two picture handlers make the same pair of calls, so a press on either picture acts
        /// like a press on the background.
        /// </summary>
        private void FrmToolBox_MouseDown(object sender, MouseEventArgs e)
        {
            UserInterface.ReleaseCapture();
            UserInterface.SendMsg(Handle);
        }

        /// <summary>
        /// The region is rebuilt from the new width and height on every resize, so the window's
        /// shape follows its size.
        /// </summary>
        private void FrmToolBox_Resize(object sender, EventArgs e)
        {
            this.Region = UserInterface.SetWindowRegion(this.Width, this.Height);
        }

        private void FrmToolBox_MouseEnter(object sender, EventArgs e)
        {
            //鼠标进入控件
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Field order follows the Win32 WINDOWPOS layout, so GetLParam can read the message's
        /// structure and StructureToPtr can write it back.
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
        protected override void WndProc(ref Message m)
        {
            const int WM_WINDOWPOSCHANGING = 0x46;
            switch (m.Msg)
            {
                case WM_WINDOWPOSCHANGING:
                    Rectangle rect = System.Windows.Forms.Screen.GetWorkingArea(this);
                    WINDOWPOS pos = (WINDOWPOS)m.GetLParam(typeof(WINDOWPOS));
                    // Right and bottom are clamped before left and top, so a window larger than
                    // the area ends up with its left or top edge on the area's edge. Example:
                    // right 1920, cx 159 and requested x 1800 give 1959 > 1920, so x becomes 1761.
                    if (pos.x + pos.cx > rect.Right)
                    {
                        pos.x = rect.Right - pos.cx;
                    }
                    if (pos.y + pos.cy > rect.Bottom)
                    {
                        pos.y = rect.Bottom - pos.cy;
                    }
                    if (pos.x < rect.Left)
                    {
                        pos.x = rect.Left;
                    }
                    if (pos.y < rect.Top)
                    {
                        pos.y = rect.Top;
                    }
                    // The adjusted position is written back into the message before default
                    // handling, which is what makes the clamp take effect.
                    Marshal.StructureToPtr(pos, m.LParam, false);
                    base.WndProc(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
        private void FrmToolBox_Load(object sender, EventArgs e)
        {
            //添加按钮文字提示信息
            toolTip1.SetToolTip(btnDummy, "桌面静音");
            // The timer is already enabled by the designer; with this interval the live icon swaps
            // images every 800 ms, a full cycle of 1.6 s.
            timer1.Interval = 800;
            ToolBoxConfig.IsToolBoxShow = true;
            ResetMouseIcon();
        }

        private void FrmToolBox_MouseLeave(object sender, EventArgs e)
        {
        }

        private void FrmToolBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            ToolBoxConfig.IsToolBoxShow = false;
            if (null != frmCanvas)
            {
                frmCanvas.SaveImage(false);
            }
        }

        private void FrmToolBox_Move(object sender, EventArgs e)
        {
            ToolBoxConfig.PosX = this.Location.X;
            ToolBoxConfig.PosY = this.Location.Y;
        }

        /// <summary>
        /// 绘制图形
        /// </summary>
        private void imgPen_Click(object sender, EventArgs e)
        {
            int penSize = 2;
            Color customColor = Color.Red;
            // While drawing, a press only resets the canvas pen to red at width 2 and creates no
            // new canvas.
            if (ToolBoxConfig.IsDrawing)
            {
                frmCanvas.SetPen(customColor, penSize);
                return;
            }
            // The toolbar and camera window are hidden around the capture so they stay out of the
            // screenshot, then shown again.
            Hide();
            if (null != frmCam)
                frmCam.Hide();
            Bitmap screenShot = VirtualDesktop.DesktopWithCursor(false);
            this.Show();
            if (null != frmCam)
                frmCam.Show();

            frmCanvas = new FrmCanvas();
            this.MdiParent = frmCanvas;
            frmCanvas.SetToolBox(this);
            frmCanvas.SetScreenShot(screenShot);
            frmCanvas.SetPen(customColor, penSize);
            frmCanvas.Show();

            // The handles are narrowed to int to match the SetParent declaration above.
            int h1 = this.Handle.ToInt32();
            int h2 = frmCanvas.Handle.ToInt32();
            SetParent(h1, h2);

            // Sets drawing mode so the next pen press takes the early return; the pen image then
            // shows as pressed and the arrow image as released.
            ToolBoxConfig.IsDrawing = true;
            imgPen.Image = Selbetia.MediaService.Properties.Resources.tool_huabi2;
            imgMouse.Image = Selbetia.MediaService.Properties.Resources.tool_jiantou;
        }

        public void ResetPenIcon()
        {
            imgPen.Image = Selbetia.MediaService.Properties.Resources.tool_huabi;
        }

        public void ResetMouseIcon()
        {
            imgMouse.Image = Selbetia.MediaService.Properties.Resources.tool_jiantou2;
        }

        private void imgMouse_Click(object sender, EventArgs e)
        {
            if (null != frmCanvas)
            {
                frmCanvas.SaveImage(true);
            }
        }

        /// <summary>
        /// 显示或隐藏摄像头
        /// </summary>
        private void btnOpenCam_Click(object sender, EventArgs e)
        {
            btnOpenCam.Enabled = false; 
            // Example: a 1920×1040 working area and a 320×240 camera window give (1600, 800), so
            // its lower-right corner sits at the area's corner; StartPosition Manual keeps that
            // Location.
            var width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
            var height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            // The flag flips first, so clicks alternate between opening a new camera window and
            // closing the current one.
            isCamOpen = !isCamOpen;
            if (isCamOpen)
            {
                btnOpenCam.Image = Properties.Resources.camera;
                frmCam = new FrmCamera();
                frmCam.Location = new System.Drawing.Point(width - frmCam.Width, height - frmCam.Height);
                frmCam.StartPosition = FormStartPosition.Manual;
                frmCam.Show();
            }
            else
            {
                CloseCamForm();
            }
            btnOpenCam.Enabled = true;
        }

        /// <summary>
        /// Does nothing when no camera window exists; otherwise it also clears the field and the
        /// flag, so btnOpenCam_Click stays in step when other code calls this.
        /// </summary>
        public void CloseCamForm()
        {
            if (null != frmCam)
            {
                // Stops the camera and resets the button, so the next press opens the camera again.
                frmCam.FrmCameraFormClose();
                frmCam.Close();
                frmCam = null;
                isCamOpen = false;
                btnOpenCam.Image = Properties.Resources.camera_hui;
            }
        }

        /// <summary>
        /// 直播中图标
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            isView = !isView;
            if (isView)
            {
                pbLivingIcon.Image = Properties.Resources.yuan2;
            }
            else
            {
                pbLivingIcon.Image = Properties.Resources.yuan;
            }
        }
        private void pbLivingText_MouseDown(object sender, MouseEventArgs e)
        {
            UserInterface.ReleaseCapture();
            UserInterface.SendMsg(Handle);
        }

        private void pbLivingIcon_MouseDown(object sender, MouseEventArgs e)
        {
            UserInterface.ReleaseCapture();
            UserInterface.SendMsg(Handle);
        }

        private void btnDummy_Click(object sender, EventArgs e)
        {
            bDummyPressed = !bDummyPressed;
            if(bDummyPressed)
            {
                btnDummy.Image = Properties.Resources.dummy;
            }
            else
            {
                btnDummy.Image = Properties.Resources.normal;
            }
            try
            {
                // With no subscriber only the image changes; an exception thrown by a subscriber
                // is logged with this method's name and is not rethrown.
                if (dummyPressedEvent == null) return;
                DummyPressedEventArgs dummyPressedEventArgs = new DummyPressedEventArgs();
                dummyPressedEventArgs.bPressed = bDummyPressed;
                dummyPressedEvent(this, dummyPressedEventArgs);
            }
            catch (Exception ex)
            {
                FileHelper.WriteLog("FrmToolBox::btnDummy_Click" + ex.Message);
            }
        }
    }
}
