using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Selbetia.MediaService;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Xunit.TestCollectionOrderer("SelbetiaMediaService.Tests.DrawingLast", "SelbetiaMediaService.Tests")]

namespace SelbetiaMediaService.Tests
{
    /// <summary>
    /// Runs the Drawing collection last: under Mono, a canvas closing after its toolbox left the
    /// MDI (FrmCanvas.SaveImage) leaves every form made afterwards disposed.
    /// </summary>
    public class DrawingLast : Xunit.ITestCollectionOrderer
    {
        public System.Collections.Generic.IEnumerable<Xunit.Abstractions.ITestCollection> OrderTestCollections(System.Collections.Generic.IEnumerable<Xunit.Abstractions.ITestCollection> collections)
        {
            return System.Linq.Enumerable.OrderBy(collections, c => c.DisplayName == "Drawing");
        }
    }

    /// <summary>Drives the real forms as a user would, and lays out the files beside the program.</summary>
    static class Ui
    {
        static Ui()
        {
            // The test domain's base folder comes without the trailing separator that the
            // program's own base folder has, and that FileHelper joins paths by.
            FileHelper.CURRENT_DIR = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
        }

        /// <summary>Runs the message loop until the condition holds or the time is out.</summary>
        public static bool PumpUntil(Func<bool> condition, int ms = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > ms)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static void Pump(int ms) { PumpUntil(() => false, ms); }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>Raises a control's own event method, as a click or a key would.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        public static System.Drawing.Color Pixel(System.Drawing.Image image) { return ((System.Drawing.Bitmap)image).GetPixel(0, 0); }

        public static void Click(Control control) { Raise(control, "OnClick", EventArgs.Empty); }

        /// <summary>Acts on the first shown form of that type name, from inside a modal loop.</summary>
        public static void WhenShown(string typeName, Action<Form> action)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name == typeName && f.Visible)
                    {
                        timer.Stop();
                        action(f);
                        return;
                    }
            };
            timer.Start();
        }

        public static string Dir { get { return FileHelper.CURRENT_DIR; } }

        /// <summary>What the call appends to today's log, read in GB2312 as FileHelper writes it.</summary>
        public static string LogOf(Action call)
        {
            string path = Path.Combine(Dir, "log", DateTime.Now.ToString("yyyyMMdd") + ".txt");
            long before = File.Exists(path) ? new FileInfo(path).Length : 0;
            call();
            byte[] log = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            return System.Text.Encoding.GetEncoding("gb2312").GetString(log, (int)before, log.Length - (int)before);
        }

        /// <summary>Writes the devices list that the stand-ins read.</summary>
        public static void Devices(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Dir, "devices.txt"), lines);
        }

        public const string Camera = "VideoInputDevice|USB Camera|@device:pnp:\\\\?\\usb#vid_0c45&pid_6340&mi_00#6&1a2b3c4d&0&0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\\global|camera.png";
        public const string Microphone = "AudioInputDevice|Microphone (USB Audio)|@device:cm:{33D9A762-90C8-11D0-BD43-00A0C911CE86}\\wave:{6C3A1F20-8E34-4B5A-9D2C-0A1B2C3D4E5F}|microphone.wav";
        public const string Speaker = "AudioRendererCategory|Speakers (USB Audio)|@device:cm:{E0F158E1-CB04-11D0-BD4E-00A0C911CE86}\\wave:{6C3A1F20-8E34-4B5A-9D2C-0A1B2C3D4E60}|";

        public static void SampleDevices() { Devices(Camera, Microphone, Speaker); }
    }
}
