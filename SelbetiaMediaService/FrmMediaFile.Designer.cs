namespace Selbetia.MediaService
{
    partial class FrmMediaFile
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbDeinterlacing = new System.Windows.Forms.ComboBox();
            this.tbVideoHeight = new System.Windows.Forms.TextBox();
            this.tbVideoWidth = new System.Windows.Forms.TextBox();
            this.cbStretch = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.label4 = new System.Windows.Forms.Label();
            this.cbPlayLoop = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbDIR = new System.Windows.Forms.TextBox();
            this.bAdd = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.bSub = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbDeinterlacing);
            this.groupBox1.Controls.Add(this.tbVideoHeight);
            this.groupBox1.Controls.Add(this.tbVideoWidth);
            this.groupBox1.Controls.Add(this.cbStretch);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 17);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(269, 136);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "视频设置";
            // 
            // cbDeinterlacing
            // 
            this.cbDeinterlacing.FormattingEnabled = true;
            this.cbDeinterlacing.Items.AddRange(new object[] {
            "none",
            "blend",
            "bob",
            "discard",
            "liner",
            "mean",
            "x",
            "yadif",
            "yadif2x"});
            this.cbDeinterlacing.Location = new System.Drawing.Point(121, 99);
            this.cbDeinterlacing.Name = "cbDeinterlacing";
            this.cbDeinterlacing.Size = new System.Drawing.Size(121, 20);
            this.cbDeinterlacing.TabIndex = 6;
            this.cbDeinterlacing.SelectedIndexChanged += new System.EventHandler(this.cbDeinterlacing_SelectedIndexChanged);
            // 
            // tbVideoHeight
            // 
            this.tbVideoHeight.Location = new System.Drawing.Point(121, 47);
            this.tbVideoHeight.Name = "tbVideoHeight";
            this.tbVideoHeight.Size = new System.Drawing.Size(100, 21);
            this.tbVideoHeight.TabIndex = 5;
            this.tbVideoHeight.TextChanged += new System.EventHandler(this.tbVideoHeight_TextChanged);
            // 
            // tbVideoWidth
            // 
            this.tbVideoWidth.Location = new System.Drawing.Point(121, 21);
            this.tbVideoWidth.Name = "tbVideoWidth";
            this.tbVideoWidth.Size = new System.Drawing.Size(100, 21);
            this.tbVideoWidth.TabIndex = 4;
            this.tbVideoWidth.TextChanged += new System.EventHandler(this.tbVideoWidth_TextChanged);
            // 
            // cbStretch
            // 
            this.cbStretch.AutoSize = true;
            this.cbStretch.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbStretch.Location = new System.Drawing.Point(23, 75);
            this.cbStretch.Name = "cbStretch";
            this.cbStretch.Size = new System.Drawing.Size(48, 16);
            this.cbStretch.TabIndex = 3;
            this.cbStretch.Text = "拉伸";
            this.cbStretch.UseVisualStyleBackColor = true;
            this.cbStretch.CheckedChanged += new System.EventHandler(this.cbStretch_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 102);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "去隔行:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "视频宽高度:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "视频宽度:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.trackBar1);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(313, 17);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(269, 136);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "音频设置";
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(23, 68);
            this.trackBar1.Maximum = 100;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(228, 45);
            this.trackBar1.TabIndex = 1;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar1.Value = 50;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(21, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(95, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "音量控制(0-100)";
            // 
            // cbPlayLoop
            // 
            this.cbPlayLoop.AutoSize = true;
            this.cbPlayLoop.Location = new System.Drawing.Point(12, 159);
            this.cbPlayLoop.Name = "cbPlayLoop";
            this.cbPlayLoop.Size = new System.Drawing.Size(72, 16);
            this.cbPlayLoop.TabIndex = 2;
            this.cbPlayLoop.Text = "循环播放";
            this.cbPlayLoop.UseVisualStyleBackColor = true;
            this.cbPlayLoop.CheckedChanged += new System.EventHandler(this.cbPlayLoop_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 184);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 12);
            this.label5.TabIndex = 3;
            this.label5.Text = "输入文件地址";
            // 
            // tbDIR
            // 
            this.tbDIR.Location = new System.Drawing.Point(93, 181);
            this.tbDIR.Name = "tbDIR";
            this.tbDIR.Size = new System.Drawing.Size(442, 21);
            this.tbDIR.TabIndex = 4;
            // 
            // bAdd
            // 
            this.bAdd.Location = new System.Drawing.Point(553, 179);
            this.bAdd.Name = "bAdd";
            this.bAdd.Size = new System.Drawing.Size(29, 23);
            this.bAdd.TabIndex = 5;
            this.bAdd.Text = "+";
            this.bAdd.UseVisualStyleBackColor = true;
            this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(12, 210);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(520, 88);
            this.listBox1.TabIndex = 6;
            // 
            // bSub
            // 
            this.bSub.Location = new System.Drawing.Point(553, 210);
            this.bSub.Name = "bSub";
            this.bSub.Size = new System.Drawing.Size(29, 23);
            this.bSub.TabIndex = 7;
            this.bSub.Text = "-";
            this.bSub.UseVisualStyleBackColor = true;
            this.bSub.Click += new System.EventHandler(this.bSub_Click);
            // 
            // bOK
            // 
            this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOK.Location = new System.Drawing.Point(12, 322);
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
            this.bCancel.Location = new System.Drawing.Point(179, 322);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 8;
            this.bCancel.Text = "取消";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // FrmMediaFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 374);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bSub);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.bAdd);
            this.Controls.Add(this.tbDIR);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cbPlayLoop);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmMediaFile";
            this.Text = "FrmMediaFile";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbPlayLoop;
        private System.Windows.Forms.CheckBox cbStretch;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.TextBox tbVideoWidth;
        private System.Windows.Forms.TextBox tbVideoHeight;
        private System.Windows.Forms.ComboBox cbDeinterlacing;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbDIR;
        private System.Windows.Forms.Button bAdd;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button bSub;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.Button bCancel;
    }
}
