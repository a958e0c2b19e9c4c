/*
 * Tests the scene-source dialogs FrmMediaFile, FrmVideoDevice and FrmDesktop against a copy of
 * scenes.xconfig. The constructor copies the template into a temporary file and points
 * FrmSetting._scenesXConfigFileName at it, and the assertions read that copy. Each test opens a
 * dialog on a named section, sets its controls by name and clicks its buttons, then rereads the
 * file and checks the section's lines through Section. Lines are matched whole, with their ten
 * spaces of indent, so any change in how the dialogs indent or space "key : value" fails these
 * tests. Dispose closes every form still open and deletes the copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Selbetia.MediaService;
using Xunit;

namespace SelbetiaMediaService.Tests
{
    /// <summary>The scene-source dialogs, each opened on a section of a temporary scenes file.</summary>
    [Collection("ToolBox")]
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// The value the assertions expect in both device and deviceID after OK, and the value
        /// written into an empty device entry to make a section hold that camera.
        /// </summary>
        private const string CameraTail = "\\\\?\\usb#vid_0c45&pid_6340&mi_00#6&1a2b3c4d&0&0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\\global";
        /// <summary>
        /// GetTempFileName creates an empty file at once, and xUnit builds a new instance for each
        /// test, so each test gets its own copy.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public DialogTests()
        {
            Ui.SampleDevices();
            // Overwrite must be true because GetTempFileName has already created the file.
            File.Copy(Path.Combine(Ui.Dir, "scenes.xconfig"), file, true);
            FrmSetting._scenesXConfigFileName = file;
        }

        public void Dispose()
        {
            // ToList copies Application.OpenForms first, since closing a form removes it from that
            // collection, which would break enumerating it directly.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
            File.Delete(file);
        }

        private static T Open<T>(T form) where T : Form
        {
            // Show rather than ShowDialog, so the test keeps control and can set the dialog's
            // controls while it is open; the form is returned so the Find calls can follow.
            form.Show();
            Ui.Pump(100);
            return form;
        }

        /// <summary>The lines of one source section, from its header to the line that closes it.</summary>
        private string[] Section(string name)
        {
            string[] lines = File.ReadAllLines(file);
            // FindIndex returns the first line holding the header, so where two sections share a
            // name, the first one is used.
            int start = Array.FindIndex(lines, l => l.Contains(name + " : {"));
            // TakeWhile keeps the header at index 0 and stops before the first line that is
            // exactly six spaces and a brace, so that closing line is left out. Deeper braces,
            // such as the eight-space one after the playlist entries, stay in.
            return lines.Skip(start).TakeWhile((l, i) => i == 0 || l != "      }").ToArray();
        }

        [Fact]
        public void MediaFileShowsTheSectionAddsAndRemovesEntriesAtOnceAndOkWritesTheValues()
        {
            FrmMediaFile dialog = Open(new FrmMediaFile("媒体文件"));
            Assert.Equal("640", Ui.Find<TextBox>(dialog, "tbVideoWidth").Text);
            Assert.Equal("480", Ui.Find<TextBox>(dialog, "tbVideoHeight").Text);
            // trackBar1 holds the volume: setting it to 30 below is checked as volume : 30 in the
            // file.
            Assert.Equal(100, Ui.Find<TrackBar>(dialog, "trackBar1").Value);
            Assert.Equal("none", Ui.Find<ComboBox>(dialog, "cbDeinterlacing").Text);

            // The section has no playlist line: + puts the entry inside the section's data.
            Ui.Find<TextBox>(dialog, "tbDIR").Text = "/media/a.mp4";
            Ui.Click(Ui.Find<Button>(dialog, "bAdd"));
            Ui.Find<TextBox>(dialog, "tbDIR").Text = "/media/b.mp4";
            Ui.Click(Ui.Find<Button>(dialog, "bAdd"));
            Assert.Equal(new[] { "          playlist : /media/a.mp4", "          playlist : /media/b.mp4", "        }" }, Section("媒体文件").Skip(10).Take(3));

            Ui.Find<TextBox>(dialog, "tbVideoWidth").Text = "800";
            Ui.Find<CheckBox>(dialog, "cbStretch").Checked = true;
            Ui.Find<CheckBox>(dialog, "cbPlayLoop").Checked = true;
            Ui.Find<ComboBox>(dialog, "cbDeinterlacing").Text = "yadif";
            Ui.Find<TrackBar>(dialog, "trackBar1").Value = 30;
            Ui.Click(Ui.Find<Button>(dialog, "bOK"));
            string[] section = Section("媒体文件");
            // Width becomes 800 and the two checked boxes become isStretching : 1 and
            // isPlaylistLooping : 1, while height, left untouched, keeps the template's 480.
            foreach (string line in new[] { "width : 800", "height : 480", "volume : 30", "isStretching : 1", "deinterlacing : yadif", "isPlaylistLooping : 1", "playlist : /media/a.mp4" })
                Assert.Contains("          " + line, section);

            // Reopening reads the section back, so the list shows both entries that + wrote.
            dialog = Open(new FrmMediaFile("媒体文件"));
            ListBox list = Ui.Find<ListBox>(dialog, "listBox1");
            Assert.Equal(new object[] { "/media/a.mp4", "/media/b.mp4" }, list.Items.Cast<object>());
            list.SelectedIndex = 0;
            // bSub removes the selected entry, index 0, from the file at once, without OK.
            Ui.Click(Ui.Find<Button>(dialog, "bSub"));
            Assert.Equal(new[] { "          playlist : /media/b.mp4" }, Section("媒体文件").Where(l => l.Contains("playlist")));

            // Cancel writes nothing.
            string before = File.ReadAllText(file);
            // The width is edited before Cancel, so an unchanged file shows that Cancel discarded
            // an edit, not that there was none.
            Ui.Find<TextBox>(dialog, "tbVideoWidth").Text = "1";
            Ui.Click(Ui.Find<Button>(dialog, "bCancel"));
            Assert.Equal(before, File.ReadAllText(file));
        }

        [Fact]
        public void MediaFileWithAnEmptyPlaylistKeepsTheEditedValuesOnOk()
        {
            FrmMediaFile dialog = Open(new FrmMediaFile("媒体文件"));
            Ui.Find<TextBox>(dialog, "tbVideoHeight").Text = "360";
            Ui.Click(Ui.Find<Button>(dialog, "bOK"));
            string[] section = Section("媒体文件");
            Assert.Contains("          height : 360", section);
            // Equal line counts with the template show that OK changed the values in place, adding
            // and dropping no lines, while the playlist was empty.
            Assert.Equal(File.ReadAllLines(Path.Combine(Ui.Dir, "scenes.xconfig")).Length, File.ReadAllLines(file).Length);
        }

        [Fact]
        public void MediaFileWithoutASectionShowsDefaultsAndWritesNothing()
        {
            string before = File.ReadAllText(file);
            // The empty name stands for a dialog opened on no section. The test expects defaults
            // to show, and neither + nor OK to change the file.
            FrmMediaFile dialog = Open(new FrmMediaFile(""));
            Assert.Equal("none", Ui.Find<ComboBox>(dialog, "cbDeinterlacing").Text);
            Ui.Find<TextBox>(dialog, "tbDIR").Text = "/media/c.mp4";
            Ui.Click(Ui.Find<Button>(dialog, "bAdd"));
            Ui.Click(Ui.Find<Button>(dialog, "bOK"));
            Assert.Equal(before, File.ReadAllText(file));
        }

        [Fact]
        public void EachDialogClosedWithOkUnchangedOrOnAnUnknownSectionLeavesTheFileAsItWas()
        {
            // before is read once and compared after all four dialogs, so a change by any one of
            // them fails the test.
            string before = File.ReadAllText(file);
            Ui.Click(Ui.Find<Button>(Open(new FrmMediaFile("媒体文件")), "bOK"));
            Ui.Click(Ui.Find<Button>(Open(new FrmDesktop("桌面")), "bOK"));
            Ui.Click(Ui.Find<Button>(Open(new FrmMediaFile("没有的源")), "bOK"));
            Ui.Click(Ui.Find<Button>(Open(new FrmDesktop("没有的源")), "bOK"));
            Assert.Equal(before, File.ReadAllText(file));
        }

        [Fact]
        public void VideoDeviceListsTheDevicesShowsTheSectionAndOkWritesIt()
        {
            // The last two arguments are lines in the Category|Name|Moniker|Source form of
            // devices.txt, with an empty Source. The assertions below expect the dialog to list
            // neither of them.
            Ui.Devices(Ui.Camera, Ui.Microphone, Ui.Speaker,
                "VideoInputDevice|e2eSoft VCam|@device:pnp:\\\\?\\root#image#0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\\global|",
                "AudioInputDevice|e2eSoft VAudio|@device:cm:{33D9A762-90C8-11D0-BD43-00A0C911CE86}\\wave:{E2E50F70-0000-0000-0000-000000000001}|");
            // The template's values are replaced with a custom 1280x720 resolution, an interval of
            // 400000, a vertical flip and a named microphone, so every field checked below must
            // come from the file.
            File.WriteAllText(file, File.ReadAllText(file)
                .Replace("deviceName : ", "deviceName : USB Camera").Replace("customResolution : 0", "customResolution : 1")
                .Replace("resolutionWidth : 640", "resolutionWidth : 1280").Replace("resolutionHeight : 480", "resolutionHeight : 720")
                .Replace("frameInterval : 333333", "frameInterval : 400000").Replace("flipImage : 0", "flipImage : 1")
                .Replace("audioDeviceName : 停用", "audioDeviceName : Microphone (USB Audio)"));

            FrmVideoDevice dialog = Open(new FrmVideoDevice("视频设备"));
            Assert.Equal(new object[] { "USB Camera" }, Ui.Find<ComboBox>(dialog, "cbVideoDevice").Items.Cast<object>());
            Assert.Equal(new object[] { "停用", "Microphone (USB Audio)" }, Ui.Find<ComboBox>(dialog, "cbAudioInputDevice").Items.Cast<object>());
            Assert.Equal("1280x720", Ui.Find<ComboBox>(dialog, "cbResolution").Text);
            Assert.True(Ui.Find<ComboBox>(dialog, "cbResolution").Enabled);
            // 25 is 10,000,000 / 400,000. At 20 fps in the next test, the same rule gives 500000.
            Assert.Equal("25", Ui.Find<TextBox>(dialog, "tbFPS").Text);
            Assert.True(Ui.Find<CheckBox>(dialog, "cbFlipV").Checked);
            Assert.False(Ui.Find<CheckBox>(dialog, "cbFlipH").Checked);
            Assert.Equal("Microphone (USB Audio)", Ui.Find<ComboBox>(dialog, "cbAudioInputDevice").Text);

            Ui.Click(Ui.Find<Button>(dialog, "bOK"));
            string[] section = Section("视频设备");
            foreach (string line in new[] { "device : " + CameraTail, "deviceName : USB Camera", "deviceID : " + CameraTail, "customResolution : 1",
                "resolutionWidth : 1280", "resolutionHeight : 720", "frameInterval : 400000", "flipImage : 1", "flipImageHorizontal : 0",
                "audioDevice : wave:{6C3A1F20-8E34-4B5A-9D2C-0A1B2C3D4E5F}", "audioDeviceName : Microphone (USB Audio)", "audioDeviceID : " })
                Assert.Contains("          " + line, section);

            // At 30 fps, the FPS the designer shows, OK with the FPS untouched keeps the interval and the section opens again.
            File.WriteAllText(file, File.ReadAllText(file).Replace("frameInterval : 400000", "frameInterval : 333333"));
            // 333333 is 10,000,000 / 30 with the fraction dropped, so the round trip through the
            // 30 shown must give back the same interval.
            Ui.Click(Ui.Find<Button>(Open(new FrmVideoDevice("视频设备")), "bOK"));
            Assert.Contains("          frameInterval : 333333", Section("视频设备"));
            // A third opening checks that the rewritten section still opens and shows 30.
            Assert.Equal("30", Ui.Find<TextBox>(Open(new FrmVideoDevice("视频设备")), "tbFPS").Text);
        }

        [Fact]
        public void VideoDeviceKeepsItsOwnCameraOnOkAndRefusesOneThatAnotherSectionHolds()
        {
            string text = File.ReadAllText(file);
            // Replacing "device : " followed by a newline fills the section's empty device entry,
            // so the section starts out holding the camera.
            File.WriteAllText(file, text.Replace("device : \n", "device : " + CameraTail + "\n"));
            bool shown = false;
            // shown becomes true once a message box appears, and the callback closes that box.
            Ui.WhenShown("MessageBoxForm", box => { shown = true; box.Close(); });
            FrmVideoDevice dialog = Open(new FrmVideoDevice("视频设备"));
            Ui.Find<TextBox>(dialog, "tbFPS").Text = "20";
            Ui.Click(Ui.Find<Button>(dialog, "bOK"));
            Assert.False(shown);
            // 20 fps is saved as 500000 (10,000,000 / 20), and no message appeared, so keeping the
            // section's own camera is no conflict.
            Assert.Contains("          frameInterval : 500000", Section("视频设备"));

            // A later section holds the camera: 设备被占用, the dialog cancels and writes nothing.
            int start = text.IndexOf("      视频设备 : {"), end = text.IndexOf("      桌面 : {");
            // start and end bound the 视频设备 section's text up to the 桌面 header, which must follow
            // it in the template. The copy is renamed 摄像头, given the camera and inserted before
            // 桌面, so two sections hold one camera.
            string other = text.Substring(start, end - start).Replace("视频设备", "摄像头").Replace("device : \n", "device : " + CameraTail + "\n");
            File.WriteAllText(file, text.Insert(end, other));
            // before is read after the insert, so the assertion below checks only that the refused
            // OK wrote nothing.
            string before = File.ReadAllText(file);
            dialog = Open(new FrmVideoDevice("视频设备"));
            Ui.Click(Ui.Find<Button>(dialog, "bOK"));
            Assert.True(shown);
            Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
            Assert.Equal(before, File.ReadAllText(file));

            // With no camera listed (没有找到视频设备 at opening), no camera is held and OK saves.
            Ui.Devices(Ui.Microphone);
            // text is the template copy from before either edit, so its device entry is empty
            // again.
            File.WriteAllText(file, text);
            // This callback closes the message raised while the dialog opens. shown is reset and
            // the counting callback is set only afterwards, so that opening message is not
            // counted.
            Ui.WhenShown("MessageBoxForm", box => box.Close());
            dialog = Open(new FrmVideoDevice("视频设备"));
            shown = false;
            Ui.WhenShown("MessageBoxForm", box => { shown = true; box.Close(); });
            Ui.Find<TextBox>(dialog, "tbFPS").Text = "20";
            Ui.Click(Ui.Find<Button>(dialog, "bOK"));
            Ui.Pump(200);
            Assert.False(shown);
            Assert.Contains("          frameInterval : 500000", Section("视频设备"));
        }

        [Fact]
        public void DesktopShowsTheSectionTakesTheSelectedAreaOnEnterAndOkWritesIt()
        {
            // A saved monitor that is no longer attached shows, and is saved as, the first.
            File.WriteAllText(file, File.ReadAllText(file).Replace("monitor : 1", "monitor : 9").Replace("regionCapture : 0", "regionCapture : 1").Replace("captureX : 0", "captureX : 10"));
            // The rewrite also sets regionCapture and captureX, which the checks expect as a
            // checked cbArea, an enabled X field and the value 10.
            FrmDesktop dialog = Open(new FrmDesktop("桌面"));
            TextBox x = Ui.Find<TextBox>(dialog, "tbLocationX");
            Assert.True(Ui.Find<CheckBox>(dialog, "cbArea").Checked);
            Assert.True(x.Enabled);
            Assert.Equal("10", x.Text);
            Assert.Equal("1280", Ui.Find<TextBox>(dialog, "tbWidth").Text);

            // Esc leaves the fields as they were.
            Ui.WhenShown("SelectForm", f => Ui.Raise(f, "OnKeyPress", new System.Windows.Forms.KeyPressEventArgs((char)27)));
            // bSelectArea opens a SelectForm. Esc pressed there returns with X still 10.
            Ui.Click(Ui.Find<Button>(dialog, "bSelectArea"));
            Assert.Equal("10", x.Text);

            System.Drawing.Rectangle bounds = Screen.AllScreens[0].Bounds;
            SelectForm selection = null;
            // Enter pressed without a drag: the test expects the SelectForm to cover the first
            // screen, and the fields to take that screen's X and width.
            Ui.WhenShown("SelectForm", f => { selection = (SelectForm)f; Ui.Raise(f, "OnKeyPress", new System.Windows.Forms.KeyPressEventArgs('\r')); });
            Ui.Click(Ui.Find<Button>(dialog, "bSelectArea"));
            Assert.Equal(bounds.Size, selection.Size);
            Assert.Equal(bounds.X.ToString(), x.Text);
            Assert.Equal(bounds.Width.ToString(), Ui.Find<TextBox>(dialog, "tbWidth").Text);

            // A field cleared to type anew keeps its last number until the new one parses.
            x.Text = "";
            Assert.Equal(bounds.X, dialog.CaptureX);
            x.Text = "25";
            Ui.Click(Ui.Find<Button>(dialog, "bOK"));
            string[] section = Section("桌面");
            // monitor : 1 is expected although the file held 9. captureX takes the typed 25, while
            // Y, width and height keep the first screen's bounds from the selection.
            foreach (string line in new[] { "monitor : 1", "regionCapture : 1", "captureX : 25", "captureY : " + bounds.Y, "captureCX : " + bounds.Width, "captureCY : " + bounds.Height })
                Assert.Contains("          " + line, section);
        }
    }
}
