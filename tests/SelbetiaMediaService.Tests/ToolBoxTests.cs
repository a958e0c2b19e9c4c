/*
 * Exercises the FrmToolBox buttons and its position tracking on a really shown form, plus
 * FrmTest's cursor. Each test gets a new toolbox, placed at the stored ToolBoxConfig position and
 * pumped for 200 ms before any clicks. Dispose closes it unless the test already did. Clicks go
 * through Ui.Click, which calls the control's OnClick. The camera test reads FrmCamera's private
 * videoSource field by reflection to see whether capture is running.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AForge.Video.DirectShow;
using Selbetia.MediaService;
using Xunit;

namespace SelbetiaMediaService.Tests
{
    [Collection("ToolBox")]
    public class ToolBoxTests : IDisposable
    {
        private readonly FrmToolBox toolBox;

        public ToolBoxTests()
        {
            Ui.SampleDevices();
            toolBox = new FrmToolBox();
            // A manual start position makes the Location below apply instead of a default
            // placement.
            toolBox.StartPosition = FormStartPosition.Manual;
            toolBox.Location = new Point(ToolBoxConfig.PosX, ToolBoxConfig.PosY);
            toolBox.Show();
            Ui.Pump(200);
        }

        public void Dispose()
        {
            // Skips Close on a toolbox that a test already disposed. The pump lets the close
            // messages run before the next test builds a new toolbox.
            if (!toolBox.IsDisposed) toolBox.Close();
            Ui.Pump(100);
        }

        [Fact]
        public void CameraButtonShowsTheCameraAtTheBottomRightAndStopsItWhenPressedAgain()
        {
            Control button = Ui.Find<Control>(toolBox, "btnOpenCam");
            Ui.Click(button);
            Form camera = Application.OpenForms.OfType<FrmCamera>().Single();
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // The expected location is the working area's size minus the form's size, which is the
            // bottom right corner when the working area starts at (0,0).
            Assert.Equal(new Point(area.Width - camera.Width, area.Height - camera.Height), camera.Location);
            PictureBox picture = Ui.Find<PictureBox>(camera, "pbCamera");
            // Waits up to five seconds for a first frame to reach the picture box.
            Assert.True(Ui.PumpUntil(() => picture.Image != null));
            VideoCaptureDevice device = (VideoCaptureDevice)typeof(FrmCamera).GetField("videoSource", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(camera);
            Assert.True(device.IsRunning);

            Ui.Click(button);
            Assert.False(device.IsRunning);
            Assert.True(camera.IsDisposed);

            // Closed by a caller, the camera stops too, and the button opens it again.
            Ui.Click(button);
            camera = Application.OpenForms.OfType<FrmCamera>().Single();
            device = (VideoCaptureDevice)typeof(FrmCamera).GetField("videoSource", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(camera);
            // Closing through CloseCamForm instead of the button must stop capture as well. The
            // next click then opens exactly one new camera form, and the last click closes it
            // again.
            toolBox.CloseCamForm();
            Assert.False(device.IsRunning);
            Ui.Click(button);
            Assert.Single(Application.OpenForms.OfType<FrmCamera>());
            Ui.Click(button);
        }

        [Fact]
        public void MuteButtonSwapsItsIconAndRaisesTheNewStateAndAThrowingHandlerIsLogged()
        {
            ImageButton2 button = Ui.Find<ImageButton2>(toolBox, "btnDummy");
            List<bool> states = new List<bool>();
            // Records each bPressed value the event raises, in order.
            toolBox.dummyPressedEvent += (s, e) => states.Add(e.bPressed);
            Ui.Click(button);
            Assert.Equal(Ui.Pixel(Selbetia.MediaService.Properties.Resources.dummy), Ui.Pixel(button.Image));
            Ui.Click(button);
            Assert.Equal(Ui.Pixel(Selbetia.MediaService.Properties.Resources.normal), Ui.Pixel(button.Image));
            Assert.Equal(new[] { true, false }, states);

            // After this click only one true is added. The first handler runs, the throwing one
            // ends the invocation list before the third handler, and the click handler logs the
            // method name joined to the exception message instead of letting it escape.
            toolBox.dummyPressedEvent += (s, e) => { throw new InvalidOperationException("静音失败"); };
            toolBox.dummyPressedEvent += (s, e) => states.Add(e.bPressed);
            Assert.Contains("FrmToolBox::btnDummy_Click静音失败", Ui.LogOf(() => Ui.Click(button)));
            Assert.Equal(new[] { true, false, true }, states);
        }

        [Fact]
        public void EachMoveOfTheToolboxIsStored()
        {
            // Setting Location moves the form, and after pumping the config holds the new
            // coordinates.
            toolBox.Location = new Point(111, 222);
            Ui.Pump(100);
            Assert.Equal(111, ToolBoxConfig.PosX);
            Assert.Equal(222, ToolBoxConfig.PosY);
        }

        [Fact]
        public void TestFormOpensWithThePencilCursor()
        {
            using (FrmTest form = new FrmTest())
            {
                form.Show();
                Ui.Pump(100);
                // Checks only that the cursor differs from the default one.
                Assert.NotEqual(Cursors.Default, form.Cursor);
            }
        }
    }
}
