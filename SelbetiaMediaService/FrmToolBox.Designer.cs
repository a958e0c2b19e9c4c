namespace Selbetia.MediaService
{
    partial class FrmToolBox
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmToolBox));
            this.pbLivingIcon = new System.Windows.Forms.PictureBox();
            this.pbLivingText = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btnDummy = new ImageButton2();
            this.btnOpenCam = new ImageButton2();
            this.imgMouse = new ImageButton2();
            this.imgPen = new ImageButton2();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbLivingIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLivingText)).BeginInit();
            this.SuspendLayout();
            // 
            // pbLivingIcon
            // 
            this.pbLivingIcon.BackColor = System.Drawing.Color.Transparent;
            this.pbLivingIcon.Image = Selbetia.MediaService.Properties.Resources.yuan;
            this.pbLivingIcon.Location = new System.Drawing.Point(3, 8);
            this.pbLivingIcon.Name = "pbLivingIcon";
            this.pbLivingIcon.Size = new System.Drawing.Size(8, 8);
            this.pbLivingIcon.TabIndex = 8;
            this.pbLivingIcon.TabStop = false;
            this.pbLivingIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbLivingIcon_MouseDown);
            // 
            // pbLivingText
            // 
            this.pbLivingText.BackColor = System.Drawing.Color.Transparent;
            this.pbLivingText.Image = Selbetia.MediaService.Properties.Resources.text;
            this.pbLivingText.Location = new System.Drawing.Point(14, 7);
            this.pbLivingText.Name = "pbLivingText";
            this.pbLivingText.Size = new System.Drawing.Size(45, 10);
            this.pbLivingText.TabIndex = 9;
            this.pbLivingText.TabStop = false;
            this.pbLivingText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbLivingText_MouseDown);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btnDummy
            // 
            this.btnDummy.BackColor = System.Drawing.Color.Transparent;
            this.btnDummy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnDummy.Image = Selbetia.MediaService.Properties.Resources.normal;
            this.btnDummy.Location = new System.Drawing.Point(133, 1);
            this.btnDummy.Name = "btnDummy";
            this.btnDummy.Size = new System.Drawing.Size(22, 21);
            this.btnDummy.TabIndex = 10;
            this.btnDummy.Click += new System.EventHandler(this.btnDummy_Click);
            // 
            // btnOpenCam
            // 
            this.btnOpenCam.BackColor = System.Drawing.Color.Transparent;
            this.btnOpenCam.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOpenCam.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenCam.Image")));
            this.btnOpenCam.Location = new System.Drawing.Point(106, 1);
            this.btnOpenCam.MouseDownImage = Selbetia.MediaService.Properties.Resources.tool_jiantou2;
            this.btnOpenCam.Name = "btnOpenCam";
            this.btnOpenCam.Size = new System.Drawing.Size(22, 21);
            this.btnOpenCam.TabIndex = 7;
            this.btnOpenCam.Click += new System.EventHandler(this.btnOpenCam_Click);
            // 
            // imgMouse
            // 
            this.imgMouse.BackColor = System.Drawing.Color.Transparent;
            this.imgMouse.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.imgMouse.Image = Selbetia.MediaService.Properties.Resources.tool_jiantou;
            this.imgMouse.Location = new System.Drawing.Point(84, 1);
            this.imgMouse.MouseDownImage = Selbetia.MediaService.Properties.Resources.tool_jiantou2;
            this.imgMouse.Name = "imgMouse";
            this.imgMouse.Size = new System.Drawing.Size(22, 21);
            this.imgMouse.TabIndex = 6;
            this.imgMouse.Click += new System.EventHandler(this.imgMouse_Click);
            // 
            // imgPen
            // 
            this.imgPen.BackColor = System.Drawing.Color.Transparent;
            this.imgPen.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.imgPen.Image = Selbetia.MediaService.Properties.Resources.tool_huabi;
            this.imgPen.Location = new System.Drawing.Point(62, 1);
            this.imgPen.MouseDownImage = Selbetia.MediaService.Properties.Resources.tool_huabi2;
            this.imgPen.Name = "imgPen";
            this.imgPen.Size = new System.Drawing.Size(22, 21);
            this.imgPen.TabIndex = 5;
            this.imgPen.Click += new System.EventHandler(this.imgPen_Click);
            // 
            // FrmToolBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Gray;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(159, 23);
            this.Controls.Add(this.btnDummy);
            this.Controls.Add(this.pbLivingText);
            this.Controls.Add(this.pbLivingIcon);
            this.Controls.Add(this.btnOpenCam);
            this.Controls.Add(this.imgMouse);
            this.Controls.Add(this.imgPen);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(1, 1);
            this.Name = "FrmToolBox";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "画笔";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmToolBox_FormClosing);
            this.Load += new System.EventHandler(this.FrmToolBox_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FrmToolBox_MouseDown);
            this.MouseEnter += new System.EventHandler(this.FrmToolBox_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.FrmToolBox_MouseLeave);
            this.Move += new System.EventHandler(this.FrmToolBox_Move);
            this.Resize += new System.EventHandler(this.FrmToolBox_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbLivingIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLivingText)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private ImageButton2 imgPen;
        private ImageButton2 imgMouse;
        private ImageButton2 btnOpenCam;
        private System.Windows.Forms.PictureBox pbLivingIcon;
        private System.Windows.Forms.PictureBox pbLivingText;
        private System.Windows.Forms.Timer timer1;
        private ImageButton2 btnDummy;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
