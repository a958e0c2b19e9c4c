using System;
using System.Drawing;
using System.Windows.Forms;
using AForge.Video;
using AForge.Video.DirectShow;

namespace Selbetia.MediaService
{
    /// <summary>
    /// A small top-most window with the live picture of the first camera that is not the virtual
    /// one, listed as FrmVideoDevice lists them.
    /// </summary>
    public class FrmCamera : Form
    {
        private PictureBox pbCamera;
        private VideoCaptureDevice videoSource;

        public FrmCamera()
        {
            pbCamera = new PictureBox();
            pbCamera.Dock = DockStyle.Fill;
            pbCamera.SizeMode = PictureBoxSizeMode.StretchImage;
            pbCamera.Name = "pbCamera";
            Controls.Add(pbCamera);
            ClientSize = new Size(320, 240);
            FormBorderStyle = FormBorderStyle.None;
            Name = "FrmCamera";
            ShowInTaskbar = false;
            Text = "摄像头";
            TopMost = true;
            Load += new EventHandler(FrmCamera_Load);
        }

        private void FrmCamera_Load(object sender, EventArgs e)
        {
            foreach (FilterInfo device in new FilterInfoCollection(FilterCategory.VideoInputDevice))
            {
                if (device.Name.IndexOf("e2eSoft") > -1)
                {
                    continue;
                }
                videoSource = new VideoCaptureDevice();
                videoSource.Source = device.MonikerString;
                videoSource.DesiredFrameRate = 15;
                videoSource.NewFrame += new NewFrameEventHandler(videoSource_NewFrame);
                try
                {
                    videoSource.Start();
                }
                catch (Exception ex)
                {
                    FileHelper.WriteLog("FrmCamera::Load" + ex.Message);
                }
                break;
            }
        }

        private void videoSource_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            // The frame belongs to the camera's thread; a copy is shown on the window's thread.
            Bitmap frame = (Bitmap)eventArgs.Frame.Clone();
            if (!IsHandleCreated || IsDisposed)
            {
                frame.Dispose();
                return;
            }
            BeginInvoke(new Action(() =>
            {
                Image old = pbCamera.Image;
                pbCamera.Image = frame;
                if (old != null) old.Dispose();
            }));
        }

        /// <summary>
        /// 关闭摄像头
        /// </summary>
        public void FrmCameraFormClose()
        {
            if (videoSource != null)
            {
                videoSource.NewFrame -= new NewFrameEventHandler(videoSource_NewFrame);
                videoSource.Stop();
                videoSource = null;
            }
        }
    }
}
