/*
 * Dialog that picks a monitor and an optional capture rectangle and, when given a section name,
 * loads and saves those settings in the scenes config file named by FrmSetting. The constructor
 * lists one entry per attached screen, then either disables the region controls or calls
 * InitItemValue to fill them from that section. Control events keep the public fields Moniter,
 * RegionCapture and the four capture values in step with the UI, so a caller can read them after
 * the dialog closes. On OK, SaveUi2File rewrites the section's known keys from the controls;
 * Cancel closes without writing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Selbetia.MediaService
{
	public class FrmDesktop : Form
	{
		/// <summary>
		/// 1-based monitor number, set from the combo box's selected index.
		/// </summary>
		public int Moniter = 1;

		/// <summary>
		/// 1 while the area box is checked, 0 otherwise; changed only through
		/// cbArea_CheckedChanged.
		/// </summary>
		public int RegionCapture;
        /// <summary>
        /// The four capture values follow their text boxes through the TextChanged handlers and
        /// stay 0 until a box holds an integer.
        /// </summary>
        public int CaptureX;
        public int CaptureY;
        public int CaptureCx;
        public int CaptureCy;

        /// <summary>
        /// Screen count taken once at construction; InitItemValue uses it to reject monitor numbers
        /// out of range.
        /// </summary>
        private int screenNumber;

        /// <summary>
        /// Config section to load and save; empty means the dialog neither reads nor writes the
        /// file.
        /// </summary>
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

		public FrmDesktop(string para)
		{
			InitializeComponent();
            screenNumber = Screen.AllScreens.Length;
            for (int i = 0; i < screenNumber; i++)
            {
                // Items are the numbers 1..N, so cbMonitor.Text is the selected monitor's number,
                // which bSelectArea_Click parses back into an index.
                cbMonitor.Items.Add((i + 1));
            }
            Para = para;
            // With no section, the first monitor is chosen (raising SelectedIndexChanged, so
            // Moniter is 1) and region editing stays off because the area box starts unchecked.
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

        /// <summary>
        /// Makes two passes over the file: the first finds the section's line range, the second
        /// reads the known keys inside it into the controls.
        /// </summary>
        void InitItemValue(string sectionName)
        {
            StreamReader sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            int nLine = 0;
            // Large start value so that closing braces on lines before the section header are not
            // counted.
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
                // Any line holding three spaces then a closing brace counts, deeper-indented ones
                // included.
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
            // If the header is never found, finishLine stays 0, no line falls in range, and the
            // controls keep their defaults.
            sr.Close();

            sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            nLine = 0;
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            try
            {
                while (false == sr.EndOfStream)
                {
                    string sLine = sr.ReadLine();
                    // Both ends are excluded, so neither the header line nor the closing brace is
                    // read as a key.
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
                            // Any value other than 1 is treated as unchecked.
                            int chk = int.Parse(sLine.Split(':')[1]);
                            if (chk == 1)
                            {
                                // Changing Checked raises CheckedChanged, which also sets
                                // RegionCapture; setting it to its current state raises nothing.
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
        /// Finds the section range the same way as InitItemValue, then rebuilds the whole file in
        /// memory, replacing each known key line in range with the control's value and copying
        /// every other line unchanged.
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

            // The full text is collected before anything is written, because the writer below
            // truncates the same file.
            string content = string.Empty;
            while (false == sr.EndOfStream)
            {
                string sLine = sr.ReadLine();
                if (nLine > startLine && nLine < finishLine)
                {
                    if (sLine.Contains("monitor"))
                    {
                        // The line is rebuilt with fixed ten-space indentation; selected index 1
                        // gives "monitor : 2".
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
                        // The box text is written verbatim, so text that did not parse into
                        // CaptureX still reaches the file.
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
                    // ReadLine drops line endings and each line is rejoined with "\n", so the file
                    // is rewritten with LF endings.
                    content += (sLine + "\n");
                }
                nLine++;
            }
            // The reader is closed first so the file can be reopened for writing.
            sr.Close();
            // false overwrites the file rather than appending.
            StreamWriter sw = new StreamWriter(FrmSetting._scenesXConfigFileName, false);
            sw.Write(content);
            sw.Flush();
            sw.Close();
        }

        private void bOK_Click(object sender, EventArgs e)
        {
            // bOK carries DialogResult.OK, so a modal caller gets OK whether or not anything was
            // saved.
            if (Para.Equals(string.Empty) == false) SaveUi2File(Para);
            Close();
        }

		private void bCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Keeps RegionCapture and the enabled state of the position, size and select controls in
		/// step with the box.
		/// </summary>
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
			// The selection form is placed over the chosen monitor's bounds; monitor "2" gives
			// Screen.AllScreens[1].
			selectForm.Location = new Point(Screen.AllScreens[int.Parse(cbMonitor.Text) - 1].Bounds.X, Screen.AllScreens[int.Parse(cbMonitor.Text) - 1].Bounds.Y);
			selectForm.Width = Screen.AllScreens[int.Parse(cbMonitor.Text) - 1].Bounds.Width;
			selectForm.Height = Screen.AllScreens[int.Parse(cbMonitor.Text) - 1].Bounds.Height;
			selectForm.TopMost = true;
			selectForm.Refresh();
			// Modal with this dialog as owner; only an OK result copies the selection back.
			DialogResult dialogResult = selectForm.ShowDialog(this);
			if (dialogResult == DialogResult.OK)
			{
				// Setting each box's Text raises its TextChanged, which updates the matching
				// capture field.
				tbLocationX.Text = selectForm.OutputX.ToString();
				tbLocationY.Text = selectForm.OutputY.ToString();
				tbWidth.Text = selectForm.OutputWidth.ToString();
				tbHeight.Text = selectForm.OutputHeight.ToString();
			}
			// A form shown with ShowDialog is not disposed when it closes, so it is released here.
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

		/// <summary>
		/// Releases the designer container along with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and wires every event handler; bOK and bCancel carry
		/// DialogResult values so ShowDialog returns OK or Cancel to the caller.
		/// </summary>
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
}
