using System.Drawing;
using System.Windows.Forms;

namespace Selbetia.MediaService
{
    /// <summary>
    /// Draws Image centred, and MouseDownImage while the mouse button is held on it.
    /// </summary>
    public class ImageButton2 : Control
    {
        private Image image;
        private bool pressed = false;

        public ImageButton2()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        public Image MouseDownImage { get; set; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image shown = (pressed && MouseDownImage != null) ? MouseDownImage : image;
            if (shown != null)
            {
                e.Graphics.DrawImage(shown, (Width - shown.Width) / 2, (Height - shown.Height) / 2, shown.Width, shown.Height);
            }
        }
    }
}
