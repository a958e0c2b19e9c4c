/*
 * Drives the drawing feature end to end. The pen button on a shown FrmToolBox opens a single
 * FrmCanvas and sets ToolBoxConfig.IsDrawing. Simulated mouse events draw a horizontal stroke, and
 * an Esc key press closes the canvas and writes JPEG files into the images folder. The test then
 * checks the saved pixels, the cleared drawing flag, the disposed canvas and the restored button
 * icons. It belongs to the Drawing collection, which the assembly's orderer runs after every other
 * collection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Selbetia.MediaService;
using Xunit;

namespace SelbetiaMediaService.Tests
{
    [Collection("Drawing")]
    public class DrawingTests
    {
        [Fact]
        public void PenDragDrawsARedLineAndEscSavesIt()
        {
            Ui.SampleDevices();
            string images = Path.Combine(Ui.Dir, "images");
            // Empties the images folder so every file found after Esc comes from this run, since
            // the checks below loop over all files there.
            foreach (string f in Directory.GetFiles(images)) File.Delete(f);
            FrmToolBox toolBox = new FrmToolBox();
            toolBox.Show();
            Ui.Pump(200);
            Ui.Click(Ui.Find<Control>(toolBox, "imgPen"));
            Form canvas = Application.OpenForms.OfType<Form>().Single(f => f.Name == "FrmCanvas");
            Assert.True(ToolBoxConfig.IsDrawing);
            ImageButton2 pen = Ui.Find<ImageButton2>(toolBox, "imgPen"), mouse = Ui.Find<ImageButton2>(toolBox, "imgMouse");
            // Ui.Pixel compares only the top-left pixel of each image, which tells which resource
            // the button shows without comparing whole bitmaps.
            Assert.Equal(Ui.Pixel(Selbetia.MediaService.Properties.Resources.tool_huabi2), Ui.Pixel(pen.Image));
            PictureBox picture = Ui.Find<PictureBox>(canvas, "pictureBox1");
            // A move with no button pressed comes before the press. The stroke then runs from x
            // 300 to x 500 in steps of 20 at y 300, which is eleven move events.
            Ui.Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 300, 300, 0));
            Ui.Raise(picture, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 300, 300, 0));
            for (int x = 300; x <= 500; x += 20)
                Ui.Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x, 300, 0));
            Ui.Raise(picture, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 500, 300, 0));
            // Pen again while drawing only resets the pen: still the one canvas.
            Ui.Click(Ui.Find<Control>(toolBox, "imgPen"));
            Assert.Single(Application.OpenForms.OfType<Form>().Where(f => f.Name == "FrmCanvas"));

            // Character 27 is Esc, raised through the form's OnKeyPress as a key would be. The
            // pump gives the close and the save time to finish.
            Ui.Raise(canvas, "OnKeyPress", new KeyPressEventArgs((char)27));
            Ui.Pump(200);

            // Under Mono the toolbox is closed as it leaves the canvas, and its closing saves too.
            string[] saved = Directory.GetFiles(images);
            Assert.NotEmpty(saved);
            foreach (string path in saved)
                using (Bitmap bmp = new Bitmap(path))
                {
                    // The file name must be exactly twelve digits followed by .jpg.
                    Assert.Matches(@"^\d{12}\.jpg$", Path.GetFileName(path));
                    // (400, 300) lies in the middle of the stroke. (400, 320) is 20 pixels below
                    // it, so the drawn line must be thinner than that for the second pixel not to
                    // be red.
                    Color line = bmp.GetPixel(400, 300), off = bmp.GetPixel(400, 320);
                    Assert.True(line.R > 200 && line.G < 60 && line.B < 60, line.ToString());
                    Assert.False(off.R > 200 && off.G < 60, off.ToString());
                }
            Assert.False(ToolBoxConfig.IsDrawing);
            Assert.True(canvas.IsDisposed);
            Assert.Equal(Ui.Pixel(Selbetia.MediaService.Properties.Resources.tool_huabi), Ui.Pixel(pen.Image));
            Assert.Equal(Ui.Pixel(Selbetia.MediaService.Properties.Resources.tool_jiantou2), Ui.Pixel(mouse.Image));
        }
    }
}
