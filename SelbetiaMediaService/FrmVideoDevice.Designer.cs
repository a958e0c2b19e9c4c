namespace Selbetia.MediaService
{
    partial class FrmVideoDevice
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbVideoDevice = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbFlipV = new System.Windows.Forms.CheckBox();
            this.cbFlipH = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbResolution = new System.Windows.Forms.ComboBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.cbOutputFormat = new System.Windows.Forms.ComboBox();
            this.tbFPS = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbCustomResolution = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbAudioInputDevice = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbVideoDevice
            // 
            this.cbVideoDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVideoDevice.FormattingEnabled = true;
            this.cbVideoDevice.Location = new System.Drawing.Point(94, 26);
            this.cbVideoDevice.Name = "cbVideoDevice";
            this.cbVideoDevice.Size = new System.Drawing.Size(192, 20);
            this.cbVideoDevice.TabIndex = 3;
            this.cbVideoDevice.SelectedIndexChanged += new System.EventHandler(this.cbVideoDevice_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(47, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "设备：";
            // 
            // cbFlipV
            // 
            this.cbFlipV.AutoSize = true;
            this.cbFlipV.Location = new System.Drawing.Point(94, 65);
            this.cbFlipV.Name = "cbFlipV";
            this.cbFlipV.Size = new System.Drawing.Size(72, 16);
            this.cbFlipV.TabIndex = 4;
            this.cbFlipV.Text = "垂直翻转";
            this.cbFlipV.UseVisualStyleBackColor = true;
            this.cbFlipV.CheckedChanged += new System.EventHandler(this.cbFlipV_CheckedChanged);
            // 
            // cbFlipH
            // 
            this.cbFlipH.AutoSize = true;
            this.cbFlipH.Location = new System.Drawing.Point(214, 64);
            this.cbFlipH.Name = "cbFlipH";
            this.cbFlipH.Size = new System.Drawing.Size(72, 16);
            this.cbFlipH.TabIndex = 5;
            this.cbFlipH.Text = "水平翻转";
            this.cbFlipH.UseVisualStyleBackColor = true;
            this.cbFlipH.CheckedChanged += new System.EventHandler(this.cbFlipH_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbResolution);
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.cbOutputFormat);
            this.groupBox1.Controls.Add(this.tbFPS);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cbCustomResolution);
            this.groupBox1.Location = new System.Drawing.Point(49, 107);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(533, 167);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "视频";
            // 
            // cbResolution
            // 
            this.cbResolution.Enabled = false;
            this.cbResolution.FormattingEnabled = true;
            this.cbResolution.Items.AddRange(new object[] {
            "320x240",
            "424x240",
            "352x288",
            "640x360",
            "800x448",
            "640x480",
            "960x544",
            "1280x720"});
            this.cbResolution.Location = new System.Drawing.Point(131, 31);
            this.cbResolution.Name = "cbResolution";
            this.cbResolution.Size = new System.Drawing.Size(121, 20);
            this.cbResolution.TabIndex = 7;
            this.cbResolution.SelectedIndexChanged += new System.EventHandler(this.cbResolution_SelectedIndexChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(279, 31);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(72, 16);
            this.checkBox1.TabIndex = 5;
            this.checkBox1.Text = "输出格式";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Visible = false;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // cbOutputFormat
            // 
            this.cbOutputFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOutputFormat.Enabled = false;
            this.cbOutputFormat.FormattingEnabled = true;
            this.cbOutputFormat.Items.AddRange(new object[] {
            "MJPG",
            "YUY2"});
            this.cbOutputFormat.Location = new System.Drawing.Point(384, 29);
            this.cbOutputFormat.Name = "cbOutputFormat";
            this.cbOutputFormat.Size = new System.Drawing.Size(121, 20);
            this.cbOutputFormat.TabIndex = 4;
            this.cbOutputFormat.Visible = false;
            // 
            // tbFPS
            // 
            this.tbFPS.Location = new System.Drawing.Point(131, 59);
            this.tbFPS.Name = "tbFPS";
            this.tbFPS.Size = new System.Drawing.Size(121, 21);
            this.tbFPS.TabIndex = 2;
            this.tbFPS.Text = "30";
            this.tbFPS.TextChanged += new System.EventHandler(this.tbFPS_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 62);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "FPS:";
            // 
            // cbCustomResolution
            // 
            this.cbCustomResolution.AutoSize = true;
            this.cbCustomResolution.Location = new System.Drawing.Point(26, 35);
            this.cbCustomResolution.Name = "cbCustomResolution";
            this.cbCustomResolution.Size = new System.Drawing.Size(102, 16);
            this.cbCustomResolution.TabIndex = 0;
            this.cbCustomResolution.Text = "自定义分辨率 ";
            this.cbCustomResolution.UseVisualStyleBackColor = true;
            this.cbCustomResolution.CheckedChanged += new System.EventHandler(this.cbCustomResolution_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbAudioInputDevice);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(328, 26);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(254, 77);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "音频";
            // 
            // cbAudioInputDevice
            // 
            this.cbAudioInputDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAudioInputDevice.FormattingEnabled = true;
            this.cbAudioInputDevice.Location = new System.Drawing.Point(24, 45);
            this.cbAudioInputDevice.Name = "cbAudioInputDevice";
            this.cbAudioInputDevice.Size = new System.Drawing.Size(215, 20);
            this.cbAudioInputDevice.TabIndex = 6;
            this.cbAudioInputDevice.SelectedIndexChanged += new System.EventHandler(this.cbAudioInputDevice_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(22, 17);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "输入设备:";
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(49, 311);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(75, 23);
            this.bOK.TabIndex = 9;
            this.bOK.Text = "确定";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(180, 311);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 8;
            this.bCancel.Text = "取消";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // FrmVideoDevice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 372);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cbFlipH);
            this.Controls.Add(this.cbFlipV);
            this.Controls.Add(this.cbVideoDevice);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmVideoDevice";
            this.Text = "FrmVideoDevice";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox cbVideoDevice;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbFlipV;
        private System.Windows.Forms.CheckBox cbFlipH;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.CheckBox cbCustomResolution;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbFPS;
        private System.Windows.Forms.ComboBox cbOutputFormat;
        private System.Windows.Forms.ComboBox cbAudioInputDevice;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ComboBox cbResolution;
    }
}
