using Selbetia.MediaService.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selbetia.MediaService
{
    /// <summary>
    /// Full-screen drawing surface over a screenshot. SetScreenShot must run before Load shows it,
    /// and SetPen and SetToolBox before drawing or saving.
    /// </summary>
    public class FrmCanvas : Form
    {
        private IContainer components;
        private Button button1;
        private PictureBox pictureBox1;
        private Bitmap bmp;
        private bool drawing;
        private Graphics g;
        private int x;
        private int y;
        private Color m_Color;
        private Pen m_Pen;

        private FrmToolBox toolBox;

        [DllImport("user32", EntryPoint = "SetParent")]
        public static extern int SetParent(int hWndChild, int hWndNewParent);
        [DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
        private static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            button1 = new System.Windows.Forms.Button();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            SuspendLayout();
            // button1
            button1.Location = new System.Drawing.Point(28, 21);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 0;
            button1.Text = "button1";
            button1.UseVisualStyleBackColor = true;
            // pictureBox1
            pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pictureBox1.Location = new System.Drawing.Point(0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(300, 300);
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;
            pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(pictureBox1_MouseMove);
            pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(pictureBox1_MouseDown);
            pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(pictureBox1_Paint);
            pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(pictureBox1_MouseUp);
            // FrmCanvas
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(284, 262);
            Controls.Add(pictureBox1);
            Controls.Add(button1);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            IsMdiContainer = true;
            KeyPreview = true;
            Name = "FrmCanvas";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "FrmCanvas";
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            Load += new System.EventHandler(FrmCanvas_Load);
            Enter += new EventHandler(FrmCanvas_Enter);
            KeyPress += new System.Windows.Forms.KeyPressEventHandler(FrmCanvas_KeyPress);
            KeyUp += new System.Windows.Forms.KeyEventHandler(FrmCanvas_KeyUp);
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(FrmCanvas_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            ResumeLayout(false);
        }

        public FrmCanvas()
        {
            this.InitializeComponent();
            using (MemoryStream ms = new MemoryStream(Resources.Pencil))
            {
                this.Cursor = new Cursor(ms);
            }
        }

        private void FrmCanvas_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void FrmCanvas_Load(object sender, EventArgs e)
        {
            pictureBox1.Image = bmp;
        }

        public void SetScreenShot(Bitmap m_bmp)
        {
            bmp = m_bmp;
            // g draws straight into bmp, the same bitmap pictureBox1 shows, so strokes become part
            // of the saved image.
            g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
        }

        public void SetToolBox(FrmToolBox frmToolBox)
        {
            toolBox = frmToolBox;
        }

        private void ShowToolBox(bool isDraw)
        {
            // Nothing happens while ToolBoxConfig reports a toolbox already shown.
            if(ToolBoxConfig.IsToolBoxShow)
            {
                return;
            }
            FrmToolBox frmToolBox = new FrmToolBox();
            frmToolBox.Location = new Point(ToolBoxConfig.PosX, ToolBoxConfig.PosY);
            frmToolBox.StartPosition = FormStartPosition.Manual;
            if (isDraw)
            {
                frmToolBox.MdiParent = this;
            }
            frmToolBox.Show();
            if (isDraw)
            {
                // While drawing, the toolbox becomes a child window of the canvas. Otherwise it is
                // a top-level window at the stored position.
                SetParent((int)frmToolBox.Handle, (int)this.Handle);
            }
        }

        public void SetPen(Color color, int width)
        {
            m_Color = color;
            SolidBrush b = new SolidBrush(m_Color);
            // Stroke width is twice the width passed in.
            m_Pen = new Pen(b, width * 2);
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (drawing)
            {
                // Moves the segment start one pixel away from the pointer, so each segment
                // overlaps the end of the previous one.
                if (e.X > x)
                {
                    x = x - 1;
                }
                else
                {
                    x = x + 1;
                }
                if (e.Y > y)
                {
                    y = y - 1;
                }
                else
                {
                    y = y + 1;
                }
                g.DrawLine(m_Pen, x, y, e.X, e.Y);
                pictureBox1.Refresh();
            }
            // Updated on every move, even when not drawing, so a stroke starts at the last
            // position seen before the button went down.
            x = e.X;
            y = e.Y;
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a stroke; releasing any button ends it.
            if (e.Button == MouseButtons.Left)
            {
                drawing = true;
            }
            pictureBox1.Refresh();
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            drawing = false;
            x = 0;
            y = 0;
        }

        private void FrmCanvas_Enter(object sender, EventArgs e)
        {
        }

        private void FrmCanvas_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                // Escape saves and closes; KeyPreview lets the form see the key before child
                // controls.
                case (char)27:
                    SaveImage(true);
                    break;
            }
        }

        /// <summary>
        /// The file name is the time to the second, so two saves within one second share a name.
        /// The images folder must already exist.
        /// </summary>
        public void SaveImage(bool isShowToolBox)
        {
            toolBox.ResetPenIcon();
            toolBox.ResetMouseIcon();
            // Detached from this form as MDI parent before Close.
            toolBox.MdiParent = null;
            // Built with Path.Combine: Image.Save hands the path to GDI+ as it stands, so a
            // backslash path names no folder off Windows.
            string path = Path.Combine(FileHelper.CURRENT_DIR, "images", DateTime.Now.ToString("yyMMddHHmmss") + ".jpg");
            bmp.Save(path);
            Close();
            if (isShowToolBox)
            {
                ShowToolBox(false);
            }
        }

        private void FrmCanvas_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clears the flag however the form closes.
            ToolBoxConfig.IsDrawing = false;
        }
    }
}
