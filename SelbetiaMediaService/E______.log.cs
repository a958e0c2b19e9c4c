using Selbetia.MediaService.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Selbetia.MediaService
{
	/// <summary>
	/// Dialog choosing the capture monitor and an optional region. The public fields follow the
	/// controls through their change handlers, for the caller to read after closing.
	/// </summary>
	public class FrmDesktop : Form
	{
		public int Moniter = 1;

		public int RegionCapture;
        public int CaptureX;
        public int CaptureY;
        public int CaptureCx;
        public int CaptureCy;

        private int screenNumber;

        private string Para = string.Empty;

		private IContainer components;

		private Label label1;

		private ComboBox cbMonitor;

		private GroupBox groupBox1;

		private CheckBox cbArea;

		private Label label2;

		private Label label3;

		private TextBox tbLocationX;

		private TextBox tbLocationY;

		private TextBox tbWidth;

		private TextBox tbHeight;

		private Button bSelectArea;

		private Button bCancel;

		private Button bOK;

		/// <summary>
		/// para names the scene section; empty means nothing is loaded or saved and the area
		/// controls start disabled. Monitor entries are 1-based numbers in Screen.AllScreens order.
		/// </summary>
		public FrmDesktop(string para)
		{
			InitializeComponent();
            screenNumber = Screen.AllScreens.Length;
            for (int i = 0; i < screenNumber; i++)
            {
                cbMonitor.Items.Add((i + 1));
            }
            Para = para;
            if (Para.Equals(string.Empty))
            {
                cbMonitor.SelectedIndex = 0;
                tbLocationX.Enabled = false;
                tbLocationY.Enabled = false;
                tbWidth.Enabled = false;
                tbHeight.Enabled = false;
                bSelectArea.Enabled = false;
            }
            else
            {
                InitItemValue(para);
            }
        }

        void InitItemValue(string sectionName)
        {
            StreamReader sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            int nLine = 0;
            // If the header is never found, startLine stays 10000, so a shorter file matches no
            // line and nothing changes. With fewer than two closing lines, finishLine stays 0 and
            // the range is empty.
            int startLine = 10000;
            int finishLine = 0;
            int nSectionEnd = 0;
            while (false == sr.EndOfStream)
            {
                string sLine = sr.ReadLine();
                if (sLine.Contains(sectionName + " : {"))
                {
                    startLine = nLine;
                }
                if (sLine.Contains("   }") && nLine > startLine)
                {
                    nSectionEnd++;
                }
                if (nSectionEnd == 2)
                {
                    finishLine = nLine;
                    break;
                }
                nLine++;
            }
            sr.Close();

            sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            nLine = 0;
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            try
            {
                while (false == sr.EndOfStream)
                {
                    string sLine = sr.ReadLine();
                    if (nLine > startLine && nLine < finishLine)
                    {
                        if (sLine.Contains("monitor"))
                        {
                            // The file value is 1-based; a monitor no longer attached falls back
                            // to the first. Split keeps the leading space, which int.Parse accepts.
                            int monitor = int.Parse(sLine.Split(':')[1]);
                            cbMonitor.SelectedIndex = (monitor >= 1 && monitor <= screenNumber) ? monitor - 1 : 0;
                        }
                        else if (sLine.Contains("regionCapture"))
                        {
                            int chk = int.Parse(sLine.Split(':')[1]);
                            if (chk == 1)
                            {
                                // Checked raises cbArea_CheckedChanged only when the value actually
                                // changes, so the Enabled states are also set here directly.
                                cbArea.Checked = true;

                                tbLocationX.Enabled = true;
                                tbLocationY.Enabled = true;
                                tbWidth.Enabled = true;
                                tbHeight.Enabled = true;
                                bSelectArea.Enabled = true;
                            }
                            else
                            {
                                cbArea.Checked = false;

                                tbLocationX.Enabled = false;
                                tbLocationY.Enabled = false;
                                tbWidth.Enabled = false;
                                tbHeight.Enabled = false;
                                bSelectArea.Enabled = false;
                            }
                        }
                        else if (sLine.Contains("captureX"))
                        {
                            // Assigning Text raises TextChanged, which parses it into CaptureX; a
                            // non-numeric value leaves CaptureX as it was. Trimmed, so that saving
                            // writes it back as it was.
                            tbLocationX.Text = sLine.Split(':')[1].Trim();
                        }
                        else if (sLine.Contains("captureY"))
                        {
                            tbLocationY.Text = sLine.Split(':')[1].Trim();
                        }
                        else if (sLine.Contains("captureCX"))
                        {
                            tbWidth.Text = sLine.Split(':')[1].Trim();
                        }
                        else if (sLine.Contains("captureCY"))
                        {
                            tbHeight.Text = sLine.Split(':')[1].Trim();
                        }
                    }
                    nLine++;
                }
            }
            finally
            {
                sr.Close();
            }
        }

        /// <summary>
        /// Rewrites the whole scenes file. It replaces the monitor and capture lines inside the
        /// section, found the same way as in InitItemValue, and copies every other line as read.
        /// Lines are rejoined with "\n" only, and replaced lines get a fixed ten-space indent.
        /// </summary>
        void SaveUi2File(string sectionName)
        {
            StreamReader sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            int nLine = 0;
            int startLine = 10000;
            int finishLine = 0;
            int nSectionEnd = 0;
            while (false == sr.EndOfStream)
            {
                string sLine = sr.ReadLine();
                if (sLine.Contains(sectionName + " : {"))
                {
                    startLine = nLine;
                }
                if (sLine.Contains("   }") && nLine > startLine)
                {
                    nSectionEnd++;
                }
                if (nSectionEnd == 2)
                {
                    finishLine = nLine;
                    break;
                }
                nLine++;
            }
            sr.Close();

            sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            nLine = 0;
            sr.BaseStream.Seek(0, SeekOrigin.Begin);

            string content = string.Empty;
            while (false == sr.EndOfStream)
            {
                string sLine = sr.ReadLine();
                if (nLine > startLine && nLine < finishLine)
                {
                    if (sLine.Contains("monitor"))
                    {
                        content += "          monitor : " + (cbMonitor.SelectedIndex + 1) + "\n";
                    }
                    else if (sLine.Contains("regionCapture"))
                    {
                        if (cbArea.Checked == true)
                        {
                            content += "          regionCapture : 1\n";
                        }
                        else
                        {
                            content += "          regionCapture : 0\n";
                        }
                    }
                    else if (sLine.Contains("captureX"))
                    {
                        content += "          captureX : " + tbLocationX.Text + "\n";
                    }
                    else if (sLine.Contains("captureY"))
                    {
                        content += "          captureY : " + tbLocationY.Text + "\n";
                    }
                    else if (sLine.Contains("captureCX"))
                    {
                        content += "          captureCX : " + tbWidth.Text + "\n";
                    }
                    else if (sLine.Contains("captureCY"))
                    {
                        content += "          captureCY : " + tbHeight.Text + "\n";
                    }
                    else
                    {
                        content += (sLine + "\n");
                    }
                }
                else
                {
                    content += (sLine + "\n");
                }
                nLine++;
            }
            sr.Close();
            // The file is held entirely in content and the reader is closed before the file is
            // reopened for overwriting.
            StreamWriter sw = new StreamWriter(FrmSetting._scenesXConfigFileName, false);
            sw.Write(content);
            sw.Flush();
            sw.Close();
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            // Saves only when a section name was given; bOK's DialogResult closes the dialog
            // either way.
            if (Para.Equals(string.Empty) == false) SaveUi2File(Para);
            Close();
        }

		private void bCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void cbArea_CheckedChanged(object sender, EventArgs e)
		{
			if (cbArea.Checked)
			{
				RegionCapture = 1;
				tbLocationX.Enabled = true;
				tbLocationY.Enabled = true;
				tbWidth.Enabled = true;
				tbHeight.Enabled = true;
				bSelectArea.Enabled = true;
			}
			else
			{
				RegionCapture = 0;
				tbLocationX.Enabled = false;
				tbLocationY.Enabled = false;
				tbWidth.Enabled = false;
				tbHeight.Enabled = false;
				bSelectArea.Enabled = false;
			}
		}

		private void bSelectArea_Click(object sender, EventArgs e)
		{
			SelectForm selectForm = new SelectForm();
			// The selection overlay covers the full bounds of the chosen monitor; the combo text
			// is its 1-based number.
			selectForm.Location = new Point(Screen.AllScreens[int.Parse(cbMonitor.Text) - 1].Bounds.X, Screen.AllScreens[int.Parse(cbMonitor.Text) - 1].Bounds.Y);
			selectForm.Width = Screen.AllScreens[int.Parse(cbMonitor.Text) - 1].Bounds.Width;
			selectForm.Height = Screen.AllScreens[int.Parse(cbMonitor.Text) - 1].Bounds.Height;
			selectForm.TopMost = true;
			selectForm.Refresh();
			DialogResult dialogResult = selectForm.ShowDialog(this);
			if (dialogResult == DialogResult.OK)
			{
				tbLocationX.Text = selectForm.OutputX.ToString();
				tbLocationY.Text = selectForm.OutputY.ToString();
				tbWidth.Text = selectForm.OutputWidth.ToString();
				tbHeight.Text = selectForm.OutputHeight.ToString();
			}
			selectForm.Dispose();
		}

		private void cbMonitor_SelectedIndexChanged(object sender, EventArgs e)
		{
			Moniter = cbMonitor.SelectedIndex + 1;
		}

		private void tbLocationX_TextChanged(object sender, EventArgs e)
		{
			int value;
			// Text that does not parse, such as a field cleared to type anew, leaves the previous
			// value in place.
			if (int.TryParse(tbLocationX.Text, out value)) CaptureX = value;
		}

		private void tbLocationY_TextChanged(object sender, EventArgs e)
		{
			int value;
			if (int.TryParse(tbLocationY.Text, out value)) CaptureY = value;
		}

		private void tbWidth_TextChanged(object sender, EventArgs e)
		{
			int value;
			if (int.TryParse(tbWidth.Text, out value)) CaptureCx = value;
		}

		private void tbHeight_TextChanged(object sender, EventArgs e)
		{
			int value;
			if (int.TryParse(tbHeight.Text, out value)) CaptureCy = value;
		}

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
			label1 = new System.Windows.Forms.Label();
			cbMonitor = new System.Windows.Forms.ComboBox();
			groupBox1 = new System.Windows.Forms.GroupBox();
			bSelectArea = new System.Windows.Forms.Button();
			tbHeight = new System.Windows.Forms.TextBox();
			tbWidth = new System.Windows.Forms.TextBox();
			tbLocationY = new System.Windows.Forms.TextBox();
			tbLocationX = new System.Windows.Forms.TextBox();
			label3 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			cbArea = new System.Windows.Forms.CheckBox();
			bCancel = new System.Windows.Forms.Button();
			bOK = new System.Windows.Forms.Button();
			groupBox1.SuspendLayout();
			SuspendLayout();
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(53, 43);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(53, 12);
			label1.TabIndex = 0;
			label1.Text = "显示器：";
			cbMonitor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbMonitor.FormattingEnabled = true;
			cbMonitor.Location = new System.Drawing.Point(140, 40);
			cbMonitor.Name = "cbMonitor";
			cbMonitor.Size = new System.Drawing.Size(121, 20);
			cbMonitor.TabIndex = 1;
			cbMonitor.SelectedIndexChanged += new System.EventHandler(cbMonitor_SelectedIndexChanged);
			groupBox1.Controls.Add(bSelectArea);
			groupBox1.Controls.Add(tbHeight);
			groupBox1.Controls.Add(tbWidth);
			groupBox1.Controls.Add(tbLocationY);
			groupBox1.Controls.Add(tbLocationX);
			groupBox1.Controls.Add(label3);
			groupBox1.Controls.Add(label2);
			groupBox1.Controls.Add(cbArea);
			groupBox1.Location = new System.Drawing.Point(55, 95);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(206, 137);
			groupBox1.TabIndex = 3;
			groupBox1.TabStop = false;
			groupBox1.Text = "区域";
			bSelectArea.Location = new System.Drawing.Point(25, 108);
			bSelectArea.Name = "bSelectArea";
			bSelectArea.Size = new System.Drawing.Size(75, 23);
			bSelectArea.TabIndex = 7;
			bSelectArea.Text = "选择区域";
			bSelectArea.UseVisualStyleBackColor = true;
			bSelectArea.Click += new System.EventHandler(bSelectArea_Click);
			tbHeight.Location = new System.Drawing.Point(137, 70);
			tbHeight.Name = "tbHeight";
			tbHeight.Size = new System.Drawing.Size(46, 21);
			tbHeight.TabIndex = 6;
			tbHeight.TextChanged += new System.EventHandler(tbHeight_TextChanged);
			tbWidth.Location = new System.Drawing.Point(85, 70);
			tbWidth.Name = "tbWidth";
			tbWidth.Size = new System.Drawing.Size(46, 21);
			tbWidth.TabIndex = 5;
			tbWidth.TextChanged += new System.EventHandler(tbWidth_TextChanged);
			tbLocationY.Location = new System.Drawing.Point(137, 46);
			tbLocationY.Name = "tbLocationY";
			tbLocationY.Size = new System.Drawing.Size(46, 21);
			tbLocationY.TabIndex = 4;
			tbLocationY.TextChanged += new System.EventHandler(tbLocationY_TextChanged);
			tbLocationX.Location = new System.Drawing.Point(85, 46);
			tbLocationX.Name = "tbLocationX";
			tbLocationX.Size = new System.Drawing.Size(46, 21);
			tbLocationX.TabIndex = 3;
			tbLocationX.TextChanged += new System.EventHandler(tbLocationX_TextChanged);
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(23, 73);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(41, 12);
			label3.TabIndex = 2;
			label3.Text = "大小：";
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(23, 49);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(41, 12);
			label2.TabIndex = 1;
			label2.Text = "位置：";
			cbArea.AutoSize = true;
			cbArea.Location = new System.Drawing.Point(25, 20);
			cbArea.Name = "cbArea";
			cbArea.Size = new System.Drawing.Size(48, 16);
			cbArea.TabIndex = 0;
			cbArea.Text = "区域";
			cbArea.UseVisualStyleBackColor = true;
			cbArea.CheckedChanged += new System.EventHandler(cbArea_CheckedChanged);
			bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			bCancel.Location = new System.Drawing.Point(186, 305);
			bCancel.Name = "bCancel";
			bCancel.Size = new System.Drawing.Size(75, 23);
			bCancel.TabIndex = 4;
			bCancel.Text = "取消";
			bCancel.UseVisualStyleBackColor = true;
			bCancel.Click += new System.EventHandler(bCancel_Click);
			bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			bOK.Location = new System.Drawing.Point(55, 305);
			bOK.Name = "bOK";
			bOK.Size = new System.Drawing.Size(75, 23);
			bOK.TabIndex = 5;
			bOK.Text = "确定";
			bOK.UseVisualStyleBackColor = true;
			bOK.Click += new System.EventHandler(bOK_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(594, 372);
			base.Controls.Add(bOK);
			base.Controls.Add(bCancel);
			base.Controls.Add(groupBox1);
			base.Controls.Add(cbMonitor);
			base.Controls.Add(label1);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.Name = "FrmDesktop";
			base.Text = "FrmDesktop";
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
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

        public void SetToolBox(FrmToolBox frmToolBarEx)
        {
            toolBox = frmToolBarEx;
        }

        private void ShowToolBox(bool isDraw)
        {
            // Nothing happens while ToolBoxConfig reports a toolbox already shown.
            if(ToolBoxConfig.IsToolBoxShow)
            {
                return;
            }
            FrmToolBox f3 = new FrmToolBox();
            f3.Location = new Point(ToolBoxConfig.PosX, ToolBoxConfig.PosY);
            f3.StartPosition = FormStartPosition.Manual;
            if (isDraw)
            {
                f3.MdiParent = this;
            }
            f3.Show();
            if (isDraw)
            {
                // While drawing, the toolbox becomes a child window of the canvas. Otherwise it is
                // a top-level window at the stored position.
                SetParent((int)f3.Handle, (int)this.Handle);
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
            char keyChar = e.KeyChar;
            switch (keyChar)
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
	public class FileHelper
	{
		public static string CURRENT_DIR = AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// Appends a timestamped line to a per-day file named yyyyMMdd.txt, encoded as GB2312.
		/// FileMode.Append creates only the file, so the log folder must exist. CURRENT_DIR is
		/// concatenated with "log", so it must end in a separator.
		/// </summary>
		public static void WriteLog(string text)
		{
			try
			{
				string fname = string.Format("{0}.txt", DateTime.Now.ToString("yyyyMMdd"));
				text = string.Format("[{0}]{1}{2}", DateTime.Now, text, "\r\n");
				string path = Path.Combine(CURRENT_DIR + "log", fname);
				// FileShare.ReadWrite lets other handles on the same file stay open while this one
				// writes.
				FileStream fs = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
				byte[] buffer = Encoding.GetEncoding("gb2312").GetBytes(text);
				fs.Write(buffer, 0, buffer.Length);
				fs.Flush();
				fs.Close();
			}
			catch (Exception ex)
			{
				// Only the message is kept; the original exception is not attached as inner.
				throw new Exception(string.Format("写日志文件失败，({0})", ex.Message));
			}
		}
	}
	public class SelectForm : Form
	{
		private const int WM_NCHITTEST = 132;

		private const int HTCLIENT = 1;

		private const int HTCAPTION = 2;

		private IContainer components;

		private Label label1;

		private int cGrip = 16;

		private int cBorder = 5;

		private Size beforeResizeSize = Size.Empty;

		public int OutputX;

		public int OutputY;

		public int OutputWidth;

		public int OutputHeight;

		private int cCaption;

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
			label1 = new System.Windows.Forms.Label();
			SuspendLayout();
			label1.AutoSize = true;
			label1.Font = new System.Drawing.Font("SimSun", 20f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			label1.ForeColor = System.Drawing.Color.Black;
			label1.Location = new System.Drawing.Point(120, 110);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(394, 27);
			label1.TabIndex = 0;
			label1.Text = "按ESC键取消，按Enter键确认。";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.White;
			base.ClientSize = new System.Drawing.Size(538, 262);
			base.Controls.Add(label1);
			DoubleBuffered = true;
			ForeColor = System.Drawing.Color.Transparent;
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "SelectForm";
			Opacity = 0.6;
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			Text = "SelectForm";
			TransparencyKey = System.Drawing.Color.FromArgb(224, 224, 224);
			KeyPress += new System.Windows.Forms.KeyPressEventHandler(SelectForm_KeyPress);
			ResumeLayout(false);
			PerformLayout();
		}

		public SelectForm()
		{
			InitializeComponent();
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			DoubleBuffered = true;
			SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
		}

		private void SelectForm_KeyPress(object sender, KeyPressEventArgs e)
		{
			char keyChar = e.KeyChar;
			switch (keyChar)
			{
			case '\u001b':
				// Closing a modal dialog without a result reports Cancel to ShowDialog, leaving
				// the caller's text boxes unchanged.
				Close();
				break;
			case '\r':
				// Location is in screen coordinates, so the saved X and Y are desktop positions,
				// not offsets within the chosen monitor. Setting DialogResult ends the modal
				// dialog.
				OutputX = base.Location.X;
				OutputY = base.Location.Y;
				OutputWidth = base.Width;
				OutputHeight = base.Height;
				base.DialogResult = DialogResult.OK;
				break;
			}
		}

		/// <summary>
		/// Hides Control.Refresh rather than overriding it, so it runs only through a SelectForm
		/// reference. It centres the hint label for the current size, so it must follow setting
		/// Width and Height.
		/// </summary>
		public new void Refresh()
		{
			label1.Location = new System.Drawing.Point(base.Width / 2 - label1.Width / 2, base.Height / 2 - label1.Height / 2);
			cCaption = base.Height;
		}

		protected override void OnResizeBegin(EventArgs e)
		{
			base.OnResizeBegin(e);
			beforeResizeSize = Size;
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			Size size = Size;
			int diffx = Math.Abs(beforeResizeSize.Width - size.Width);
			int diffy = Math.Abs(beforeResizeSize.Height - size.Height);
			// Keeps the frame at 16:9, following whichever dimension changed more. Example:
			// 1600x900 dragged to 1800x950 gives diffx 200 > diffy 50, so height becomes 1800*9/16
			// = 1012 by integer division.
			if (diffx > diffy)
			{
				base.Height = base.Width * 9 / 16;
			}
			else
			{
				base.Width = base.Height * 16 / 9;
			}
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 132)
			{
				int lparam = m.LParam.ToInt32();
				// WM_NCHITTEST carries the cursor's screen position in lParam: the low 16 bits are
				// x and the bits shifted down by 16 are y, both signed, as left of or above the
				// primary monitor they are negative. The point is converted to client coordinates
				// before testing.
				Point point = new Point((short)(lparam & 0xFFFF), m.LParam.ToInt32() >> 16);
				point = PointToClient(point);
				if (point.Y > cBorder && point.Y < base.Height - cBorder && point.X > cBorder && point.X < base.Width - cBorder)
				{
					// HTCAPTION for the interior lets the frame be dragged from anywhere to move
					// it. The checks below run in order and later ones overwrite earlier ones, so
					// a corner result (13, 14, 16, 17) wins over a plain edge result (10, 11, 12,
					// 15).
					m.Result = (IntPtr)2;
				}
				if (point.X < cBorder)
				{
					m.Result = (IntPtr)10;
				}
				if (point.X > base.Width - cBorder)
				{
					m.Result = (IntPtr)11;
				}
				if (point.Y < cBorder)
				{
					m.Result = (IntPtr)12;
				}
				if (point.Y < cBorder && point.X < cBorder)
				{
					m.Result = (IntPtr)13;
				}
				if (point.Y < cBorder && point.X > base.Width - cBorder)
				{
					m.Result = (IntPtr)14;
				}
				if (point.Y > base.Height - cBorder)
				{
					m.Result = (IntPtr)15;
				}
				if (point.Y > base.Height - cBorder && point.X < cBorder)
				{
					m.Result = (IntPtr)16;
				}
				if (point.Y > base.Height - cBorder && point.X > base.Width - cBorder)
				{
					m.Result = (IntPtr)17;
				}
				label1.Location = new System.Drawing.Point(base.Width / 2 - label1.Width / 2, base.Height / 2 - label1.Height / 2);
				// Returns without calling base.WndProc, so the hit-test value set here is final.
				return;
			}
			else if (m.Msg == 70)
			{
				Rectangle workingArea = Screen.GetWorkingArea(this);
				// WM_WINDOWPOSCHANGING: the proposed position is clamped to the monitor's working
				// area and written back into lParam before the base handler runs. Right and bottom
				// are clamped first, so a window larger than the area ends up aligned to its left
				// and top.
				WINDOWPOS windowPOS = (WINDOWPOS)m.GetLParam(typeof(WINDOWPOS));
				if (windowPOS.x + windowPOS.cx > workingArea.Right)
				{
					windowPOS.x = workingArea.Right - windowPOS.cx;
				}
				if (windowPOS.y + windowPOS.cy > workingArea.Bottom)
				{
					windowPOS.y = workingArea.Bottom - windowPOS.cy;
				}
				if (windowPOS.x < workingArea.Left)
				{
					windowPOS.x = workingArea.Left;
				}
				if (windowPOS.y < workingArea.Top)
				{
					windowPOS.y = workingArea.Top;
				}
				Marshal.StructureToPtr(windowPOS, m.LParam, fDeleteOld: false);
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Field order must match the native WINDOWPOS layout, because the struct is marshalled
		/// from and back into lParam.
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
	}
}
