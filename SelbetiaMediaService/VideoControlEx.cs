/*
 * Captures frames from a DirectShow video input device through AForge and sends each one,
 * optionally resized, flipped vertically, as raw 24-bit pixel bytes into a virtual camera.
 * OpenCameraEx reads the app settings, picks a device by name, stops any earlier capture and
 * starts a new one whose NewFrame handler passes a copy of each frame to OutputToVCam. The device
 * list is read once, in the constructor. The settings fields and the virtual camera object are
 * filled by OpenCameraEx and read by the frame path, so it must run before frames arrive.
 */
using System;
using AForge.Video;
using AForge.Video.DirectShow;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Configuration;
using VCamCOMLib;

namespace Selbetia.MediaService {
    public class VideoControlEx {
        public VideoControlEx() {
            // 枚举所有视频输入设备  
            videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
        }

        private VideoCaptureDevice videoSourceSys; // 视频源  
        private FilterInfoCollection videoDevices;   // 视频设备  
        private VCamSDK vcam;   // 虚拟摄像头

        private string config_DeviceName;    //摄像头名称
        private string config_IsUseDevice;   //是否使用指定摄像头
        private int config_Resolution_W;   //摄像头分辨率
        private int config_Resolution_H;
        private int config_Resize_W;   //输出分辨率
        private int config_Resize_H;  
        private string config_IsResize;   //是否按输出分辨率进行输出

        /// <summary>
        /// 设置相关参数
        /// </summary>
        private void LoadConfig() {
            //摄像头名称
            config_DeviceName = ConfigurationManager.AppSettings["DeviceName"];
            //摄像头分辨率
            GetResolution(ConfigurationManager.AppSettings["Resolution"], out config_Resolution_W, out config_Resolution_H);
            //是否使用指定摄像头
            config_IsUseDevice = ConfigurationManager.AppSettings["IsUseDevice"];
            //输出视频大小
            GetResolution(ConfigurationManager.AppSettings["Resize"], out config_Resize_W, out config_Resize_H);
            //是否按输出分辨率进行输出
            config_IsResize = ConfigurationManager.AppSettings["IsResize"];
        }

        // 分割分辨率
        private void GetResolution(string res, out int width,out int height) {
            // Both values stay 0 when the text has no "x" or a part fails to parse: "1280x720"
            // gives 1280 and 720, "720p" gives 0 and 0. Only the first two parts are read. A
            // missing setting is null, which throws here and makes OpenCameraEx return false.
            width = 0;
            height = 0;

            if (res.IndexOf("x") == -1) {
                return;
            }

            string[] subRes = res.Split('x');
            int.TryParse(subRes[0], out width);
            int.TryParse(subRes[1], out height);        
        }

        public bool OpenCameraEx( string camName) {
            try {
                LoadConfig();
                // The virtual camera object is made on the first open and reused by later ones.
                if (vcam == null) {
                    vcam = new VCamSDK();
                }
                // An IsUseDevice setting of "1" overrides the caller's name, and an empty name
                // also falls back to the DeviceName setting. The name must match a device exactly.
                if (config_IsUseDevice.Equals("1") || camName.Equals("")) {
                    camName = config_DeviceName;
                }
                // 先关闭摄像机  
                CloseCameraEx();
                // A new capture object is made each time, so the frame handler is attached only to
                // this instance.
                videoSourceSys = new VideoCaptureDevice();
                // 获取摄像机相关信息  
                FilterInfo device = GetDeviceByName(camName);
                // When no device has the name, GetDeviceByName returns null, this line throws and
                // the catch returns false.
                videoSourceSys.Source = device.MonikerString;
                videoSourceSys.DesiredFrameRate = 15;
                videoSourceSys.DesiredFrameSize = new System.Drawing.Size(
                    config_Resolution_W, config_Resolution_H);
              
                videoSourceSys.NewFrame
                    += new NewFrameEventHandler(video_NewFrame);
                // Start returns at once, and frames then arrive through video_NewFrame.
                videoSourceSys.Start();
                return true;
            } catch {                               
                return false;
            }
        }

        /// <summary>
        /// 关闭摄像机  
        /// </summary>
        public bool CloseCameraEx() {
            try {
                // A source that is not running is left as it is, and the call still returns true.
                if (videoSourceSys != null && videoSourceSys.IsRunning) {
                    videoSourceSys.Stop();
                    videoSourceSys = null;
                }
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// 根据名称获取视频捕捉设备信息  
        /// </summary>
        private FilterInfo GetDeviceByName(string devName) {
            // The match is exact and case-sensitive, and the first device with that name is used.
            foreach (FilterInfo filter in videoDevices) {
                if (filter.Name.Equals(devName)) {
                    return filter;
                }
            }
            return null;
        }

        private void video_NewFrame(object sender, NewFrameEventArgs eventArgs) {
           
            // The flip in OutputToVCam works in place, so it acts on this copy and not on the
            // event's own frame.
            Bitmap bmpOriginal = (Bitmap)eventArgs.Frame.Clone();  
            OutputToVCam(bmpOriginal);
            bmpOriginal.Dispose();
        }

        /// <summary>
        /// Stretches the whole source to exactly newW by newH without keeping its aspect ratio. Any
        /// exception, such as a zero size, gives null.
        /// </summary>
        public static Bitmap KiResizeImage(Bitmap bmp, int newW, int newH) {
            try {
                Bitmap b = new Bitmap(newW, newH);
                Graphics g = Graphics.FromImage(b);
                // 插值算法的质量  
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(bmp, new Rectangle(0, 0, newW, newH),
                  new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                g.Dispose();

                return b;
            } catch {
                return null;
            }
        }

        // 输出当前监控画面
        private void OutputToVCam(Bitmap bmp) {
            int width = bmp.Width;
            int height = bmp.Height;

            Bitmap bmp0 = null;
            // With IsResize "1", a Resize of "640x480" sets width 640 and height 480. Otherwise
            // bmp0 is the incoming bitmap itself at its own size.
            if (config_IsResize.Equals("1")) {
                width = config_Resize_W;
                height = config_Resize_H;
                bmp0 = KiResizeImage(bmp, config_Resize_W, config_Resize_H);
            } else {
                bmp0 = bmp;
            }
            
            // 垂直翻转
            bmp0.RotateFlip(RotateFlipType.Rotate180FlipX);

            // lock
            Rectangle rectangle = new Rectangle(0, 0, width, height);
            // Rotate180FlipX equals a vertical flip, so the rows are read bottom first. Locking as
            // Format24bppRgb yields three bytes per pixel in blue, green, red order.
            System.Drawing.Imaging.BitmapData rectData = bmp0.LockBits(rectangle, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            // scan0
            IntPtr ptr = rectData.Scan0;
            // allocate bytes array
            int bitmapBytes = width * height * 3;
            // Rows are packed with no padding: 640 by 480 gives 921,600 bytes.
            byte[] rBytes = new byte[bitmapBytes];
            // copy the values row by row: each locked row is padded to its Stride, a multiple of
            // four bytes
            for (int row = 0; row < height; row++) {
                // For width 641, each row holds 1,923 bytes of pixels, but Stride is 1,924, so the
                // padding byte is skipped.
                Marshal.Copy(ptr + row * rectData.Stride, rBytes, row * width * 3, width * 3);
            }
            // unlock
            bmp0.UnlockBits(rectData);
            // 输出到虚拟摄像头
            vcam.PlayBuffer(ref rBytes[0], (uint)width, (uint)height);

            // The resized copy and the bitmap passed in are released once the bytes are sent.
            bmp0.Dispose();
            bmp.Dispose();
        }
    }
}
