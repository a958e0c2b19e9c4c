// Stand-in for AForge.Video and AForge.Video.DirectShow, which no registry serves and which need
// Windows' DirectShow. Only what VideoControlEx, FrmVideoDevice and FrmCamera call. Devices come
// from devices.txt; a camera's frames are its Source image, raised on the device's own thread.
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using Stubs;

namespace AForge.Video
{
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame) { Frame = frame; }
        public Bitmap Frame { get; private set; }
    }

    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);
}

namespace AForge.Video.DirectShow
{
    using AForge.Video;

    /// <summary>Device categories, named as the Category column of devices.txt.</summary>
    public static class FilterCategory
    {
        public static readonly string VideoInputDevice = "VideoInputDevice";
        public static readonly string AudioInputDevice = "AudioInputDevice";
    }

    public class FilterInfo
    {
        public string Name { get; internal set; }
        public string MonikerString { get; internal set; }
    }

    public class FilterInfoCollection : IEnumerable
    {
        private readonly FilterInfo[] filters;

        public FilterInfoCollection(string category)
        {
            filters = DeviceList.Read(category).ConvertAll(d => new FilterInfo { Name = d.Name, MonikerString = d.Moniker }).ToArray();
        }

        public int Count
        {
            get { return filters.Length; }
        }

        public IEnumerator GetEnumerator() { return filters.GetEnumerator(); }
    }

    public class VideoCaptureDevice
    {
        private Thread thread;
        private volatile bool stopping;

        public string Source { get; set; }
        public int DesiredFrameRate { get; set; }
        /// <summary>Empty gives the Source image's own size.</summary>
        public Size DesiredFrameSize { get; set; }

        public event NewFrameEventHandler NewFrame;

        public bool IsRunning
        {
            get { return thread != null && thread.IsAlive; }
        }

        /// <summary>Throws where the list has no camera with this moniker or its image is missing.</summary>
        public void Start()
        {
            if (IsRunning)
                return;
            DeviceEntry device = DeviceList.Find(d => d.Category == FilterCategory.VideoInputDevice && d.Moniker == Source);
            if (device == null)
                throw new ArgumentException("No video device has this moniker.");
            Bitmap image = new Bitmap(device.SourcePath);
            Size size = DesiredFrameSize.IsEmpty ? image.Size : DesiredFrameSize;
            int interval = 1000 / Math.Max(1, DesiredFrameRate);
            stopping = false;
            thread = new Thread(() => Run(image, size, interval));
            thread.IsBackground = true;
            thread.Start();
        }

        private void Run(Bitmap image, Size size, int interval)
        {
            while (!stopping)
            {
                using (Bitmap frame = new Bitmap(image, size))
                {
                    NewFrameEventHandler handler = NewFrame;
                    if (handler != null)
                        handler(this, new NewFrameEventArgs(frame));
                }
                Thread.Sleep(interval);
            }
            image.Dispose();
        }

        /// <summary>Ends the device's thread and waits for it.</summary>
        public void Stop()
        {
            stopping = true;
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
            thread = null;
        }
    }
}
