/*
 * Lets the user pick an AForge DirectShow camera and audio input, image flips, a custom resolution
 * and a frame rate, and stores them in one named section of the scenes config file. The
 * constructor fills both device lists and then, given a section name, loads that section's values
 * into the controls. Control event handlers copy each choice into the public fields. On OK, the
 * chosen camera is first looked up in the rest of the file. Only if it is not found there, and a
 * section name was given, is the file rewritten with the new values.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AForge.Video.DirectShow;
using System.IO;

namespace Selbetia.MediaService
{
    public partial class FrmVideoDevice : Form
    {
        
        /// <summary>
        /// device holds the last colon-separated part of the selected camera's moniker string;
        /// deviceID gets the same value. Both are written on save, and device is the value looked
        /// up by the occupancy check.
        /// </summary>
        public string device = "";
        public string deviceName = "";
        public string deviceID = "";

        /// <summary>
        /// Filled by the audio selection handler: a real device leaves audioDeviceID empty, and the
        /// fixed first list entry stores "Disabled" there.
        /// </summary>
        public string audioDevice = "";
        public string audioDeviceName = "";
        public string audioDeviceID = "";

        /// <summary>
        /// These 0/1 flags mirror their checkboxes for callers; the save writes flip and
        /// custom-resolution values from the checkboxes themselves.
        /// </summary>
        public int filpImage = 0;
        public int filpImageHorizontal = 0;
        public int customResolution = 0;
        /// <summary>
        /// Stays 0 until an item of the resolution list is selected, and is written as-is on save.
        /// </summary>
        public int resolutionWidth;
        public int resolutionHeight;
        /// <summary>
        /// Holds 10000000 divided by frames per second; the default 333333 is 10000000 / 30 in
        /// integer division, matching tbFPS's initial text.
        /// </summary>
        public int frameInterval = 333333;

        /// <summary>
        /// Kept after enumeration so the selection handlers can map a chosen name back to its
        /// moniker string.
        /// </summary>
        private FilterInfoCollection videoDevices;//视频设备;
        private FilterInfoCollection audioDevices;//音频输入设备

        /// <summary>
        /// Section name in the config file; empty means nothing is loaded or saved, and OK only
        /// runs the occupancy check.
        /// </summary>
        private string Para = "";
        /// <summary>
        /// Controls must exist before the lists are filled, and the lists must be filled before
        /// saved names are assigned, so that a saved name can match a listed entry.
        /// </summary>
        public FrmVideoDevice(string para)
        {
            
            Para = para;
            InitializeComponent();
            InitVideoList();
            InitAudioList();
            
            if (Para.Equals(""))
            {
                // Selecting the first item fires its handler, so the width and height fields start
                // at 320 and 240.
                this.cbResolution.SelectedIndex = 0;
            }
            else
            {
                InitVideoDeviceItemValue(para);
            }
        }

        private void InitVideoDeviceItemValue(string sectionName)
        {
            StreamReader objReader = new StreamReader(FrmSetting._scenesXConfigFileName);

            int nLine = 0;
            // startLine starts at 10000 so braces are not counted before the header; without a
            // header in a shorter file, finishLine stays 0 and no line falls in the range.
            int startLine = 10000;
            int finishLine = 0;
            int nSectionEnd = 0;
            while (!objReader.EndOfStream)
            {
                string sLine = objReader.ReadLine();
                if (sLine.Contains(sectionName + " : {"))
                {
                    startLine = nLine;
                }
                if (sLine.Contains("   }") && nLine > startLine)
                {
                    nSectionEnd++;
                }
                if (nSectionEnd == 2) { finishLine = nLine; break; }
                nLine++;
            }
            objReader.Close();
            
            objReader = new StreamReader(FrmSetting._scenesXConfigFileName);
            nLine = 0;
            objReader.BaseStream.Seek(0, SeekOrigin.Begin);
            string resWidth = "";
            string resHeight = "";
            try
            {
                while (!objReader.EndOfStream)
                {
                    string str = objReader.ReadLine();
                    if (nLine > startLine && nLine < finishLine && !str.Contains("device :"))
                    {
                        // The tests are case-sensitive substrings, so "audioDeviceName :" does not
                        // match "deviceName :". Assigning a listed name selects it, and
                        // cbVideoDevice_SelectedIndexChanged then recomputes device and deviceID
                        // from the live moniker, which is why the deviceID line is not read.
                        if (str.Contains("deviceName :"))
                        {
                            // The value is the text between the first and second colon, trimmed so
                            // that it matches the listed name.
                            this.cbVideoDevice.Text = str.Split(':')[1].Trim();
                        }
                        else if (str.Contains("deviceID :"))
                        {
                        }
                        else if (str.Contains("flipImage :"))
                        {
                            // int.Parse accepts the leading space after the colon; a non-numeric
                            // value throws out of the constructor, after the finally block closes
                            // the reader.
                            int flipImageTF = int.Parse(str.Split(':')[1]);
                            this.cbFlipV.Checked = (flipImageTF == 1);   
                        }
                        else if (str.Contains("flipImageHorizontal :"))
                        {
                            int flipImageHorizontalTF = int.Parse(str.Split(':')[1]);
                            this.cbFlipH.Checked = (flipImageHorizontalTF == 1);
                        }
                        else if (str.Contains("customResolution :"))
                        {
                            int customResolutionF = int.Parse(str.Split(':')[1]);
                            this.cbCustomResolution.Checked = (customResolutionF == 1);
                        }
                        else if (str.Contains("resolutionWidth :"))
                        {
                            resWidth = str.Split(':')[1].Trim();
                        }
                        else if (str.Contains("resolutionHeight :"))
                        {
                            resHeight = str.Split(':')[1].Trim();
                            // Needs the width line to come before the height line, otherwise resWidth
                            // is still empty here. A listed resolution selects its item, whose
                            // handler sets resolutionWidth and resolutionHeight.
                            this.cbResolution.Text = resWidth + "x" + resHeight;
                        }
                        else if (str.Contains("frameInterval :"))
                        {
                            int frameIntervalSetValue = int.Parse(str.Split(':')[1]);
                            // The stored interval becomes whole frames per second, for example
                            // 333333 gives 10000000 / 333333 = 30.
                            this.tbFPS.Text = (10000000 / frameIntervalSetValue).ToString();
                        }
                        else if (str.Contains("audioDevice :"))
                        {
                        
                        }
                        else if (str.Contains("audioDeviceName :"))
                        {
                            // Selecting the matching listed entry fires the audio selection
                            // handler, which sets the audio fields.
                            this.cbAudioInputDevice.Text = str.Split(':')[1].Trim();
                        }
                        else if (str.Contains("audioDeviceID :"))
                        {
                        }
                        else if (str.Contains("usePreferredType :"))
                        {
                        }
                        else if (str.Contains("preferredType :"))
                        {
                        }
                    }
                    nLine++;
                }
            }
            finally
            {
                objReader.Close();
            }
        }
        /// <summary>
        /// When no camera is found, the thrown exception is only shown in a message box, so the
        /// form still opens with an empty list.
        /// </summary>
        private void InitVideoList()
        {
            try
            {
                videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);//视频设备
                if (videoDevices.Count == 0)
                    throw new ApplicationException("没有找到视频设备");
                FillDeviceList();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }
        /// <summary>
        /// With no audio input found, FillAudioList is not reached, so even the fixed first entry
        /// is missing.
        /// </summary>
        private void InitAudioList()
        {
            try
            {
                audioDevices = new FilterInfoCollection(FilterCategory.AudioInputDevice);
                if (audioDevices.Count == 0)
                    throw new ApplicationException("没有找到视频设备");
                FillAudioList();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }
        /// <summary>
        /// Devices whose names contain the fixed marker string are left out here and in the
        /// selection handlers, which match by name rather than by list index. If every device is
        /// left out, nothing is selected and device stays empty.
        /// </summary>
        private void FillDeviceList()
        {
            foreach (FilterInfo device in videoDevices)
            {
                if (device.Name.IndexOf("e2eSoft") > -1)
                {
                    continue;
                }
                this.cbVideoDevice.Items.Add(device.Name);
            }
            if (this.cbVideoDevice.Items.Count > 0)
                SetDeviceListSelectIndex();
        }
        /// <summary>
        /// The fixed entry goes first, so the count is never 0 here and index 0 always selects it,
        /// setting the disabled audio values.
        /// </summary>
        private void FillAudioList()
        {
            this.cbAudioInputDevice.Items.Add("停用");
            foreach (FilterInfo device in audioDevices)
            {
                if (device.Name.IndexOf("e2eSoft") > -1)
                {
                    continue;
                }
                this.cbAudioInputDevice.Items.Add(device.Name);
            }
            if (this.cbAudioInputDevice.Items.Count > 0)
                SetAudioListSelectIndex();
        }

        /// <summary>
        /// Setting SelectedIndex raises SelectedIndexChanged, so the first camera's fields are
        /// filled without user action.
        /// </summary>
        private void SetDeviceListSelectIndex()
        {
            this.cbVideoDevice.SelectedIndex = 0;
        }
        private void SetAudioListSelectIndex()
        {
            this.cbAudioInputDevice.SelectedIndex = 0;
        }
        /// <summary>
        /// Unchecking only disables the list; resolutionWidth and resolutionHeight keep their
        /// values and are still saved.
        /// </summary>
        private void cbCustomResolution_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cbCustomResolution.Checked)
            {
                this.cbResolution.Enabled = true;
                this.customResolution = 1;
            }
            else
            {
                this.cbResolution.Enabled = false;
                this.customResolution = 0;   
            }
        }

        /// <summary>
        /// Both controls are hidden by the designer; this only toggles whether the format list can
        /// be used.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox1.Checked)
            {
                this.cbOutputFormat.Enabled = true;
            }
            else
            {
                this.cbOutputFormat.Enabled = false;
            }
        }

        /// <summary>
        /// Uses the same bounds search as InitVideoDeviceItemValue, then rebuilds the whole file in
        /// memory. Lines between the bounds with a known key are replaced by a ten-space-indented
        /// key and its current value. All other lines, including the preferred-type lines, are
        /// copied unchanged. ReadLine drops each line ending and every line is rejoined with "\n",
        /// so a CRLF file is written back with LF endings plus a final newline.
        /// </summary>
        private void SaveVideoDeviceUi2File(string sectionName)
        {
            StreamReader objReader = new StreamReader(FrmSetting._scenesXConfigFileName);

            int nLine = 0;
            int startLine = 10000;
            int finishLine = 0;
            int nSectionEnd = 0;
            while (!objReader.EndOfStream)
            {
                string sLine = objReader.ReadLine();
                if (sLine.Contains(sectionName + " : {"))
                {
                    startLine = nLine;
                }
                if (sLine.Contains("   }") && nLine > startLine)
                {
                    nSectionEnd++ ;
                }
                if(nSectionEnd == 2){finishLine = nLine; break;}
                nLine++;
            }
            objReader.Close();

            objReader = new StreamReader(FrmSetting._scenesXConfigFileName);
            nLine = 0;
            objReader.BaseStream.Seek(0, SeekOrigin.Begin);
            
            string content = "";
            while (!objReader.EndOfStream)
            {
                string str = objReader.ReadLine();
                if (nLine > startLine && nLine < finishLine)
                {
                    if (str.Contains("device :"))
                    {
                        // Only lowercase "device :" matches, so "audioDevice :" lines reach their
                        // own branch below.
                        content = content + "          device : " + this.device + "\n";
                    }
                    else if (str.Contains("deviceName :"))
                    {
                        content = content + "          deviceName : " + this.deviceName + "\n";
                    }
                    else if (str.Contains("deviceID :"))
                    {
                        content = content + "          deviceID : " + this.deviceID + "\n";
                    }
                    else if (str.Contains("customResolution :"))
                    {
                        // Flags are taken from the checkboxes at save time, while resolution,
                        // interval and device values come from the fields set by the handlers.
                        if (cbCustomResolution.Checked)
                            content = content + "          customResolution : " + "1" + "\n";
                        else
                            content = content + "          customResolution : " + "0" + "\n";
                    }
                    else if (str.Contains("resolutionWidth :"))
                    {
                        content = content + "          resolutionWidth : " + resolutionWidth + "\n";
                    }
                    else if (str.Contains("resolutionHeight :"))
                    {
                        content = content + "          resolutionHeight : " + resolutionHeight + "\n";
                    }
                    else if (str.Contains("frameInterval :"))
                    {
                        content = content + "          frameInterval : " + frameInterval + "\n";
                    }
                    else if (str.Contains("flipImage :"))
                    {
                        if (cbFlipV.Checked)
                            content = content + "          flipImage : " + "1" + "\n";
                        else
                            content = content + "          flipImage : " + "0" + "\n";
                    }
                    else if (str.Contains("flipImageHorizontal :"))
                    {
                        if (cbFlipH.Checked)
                            content = content + "          flipImageHorizontal : " + "1" + "\n";
                        else
                            content = content + "          flipImageHorizontal : " + "0" + "\n";
                    }

                    else if (str.Contains("audioDevice :"))
                    {
                        content = content + "          audioDevice : " + this.audioDevice + "\n";
                    }
                    else if (str.Contains("audioDeviceName :"))
                    {
                        content = content + "          audioDeviceName : " + this.audioDeviceName + "\n";
                    }
                    else if (str.Contains("audioDeviceID :"))
                    {
                        content = content + "          audioDeviceID : " + this.audioDeviceID + "\n";
                    }
                    else
                    {
                        content = content + str + "\n";
                    }   
                }
                else
                {
                    content = content + str + "\n";
                }
                nLine++;
            }
            objReader.Close();

            // Opening with append false truncates the file before the rebuilt text is written,
            // even if no section was found.
            StreamWriter sw = new StreamWriter(FrmSetting._scenesXConfigFileName, false);
            sw.Write(content);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Reports whether a line of the config file outside the edited section contains device as
        /// a substring; the section runs from its header to its second closing line, as in
        /// SaveVideoDeviceUi2File. An empty device, with no camera listed, is held nowhere.
        /// </summary>
        private static bool CheckIfExist(string device, string sectionName)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            StreamReader objReader = new StreamReader(FrmSetting._scenesXConfigFileName);
            bool isExist = false;
            int nLine = 0;
            int startLine = 10000;
            int nSectionEnd = 0;

            while (!objReader.EndOfStream)
            {
                string str = objReader.ReadLine();
                // With an empty section name, startLine stays 10000, so in any shorter file no
                // line is excluded and the whole file is searched.
                if (!sectionName.Equals("") && str.Contains(sectionName + " : {"))
                {
                    startLine = nLine;
                }
                if (str.Contains("   }") && nLine > startLine)
                {
                    nSectionEnd++;
                }
                if (device.Length > 0 && str.Contains(device) && !(nLine > startLine && nSectionEnd < 2))
                {
                    isExist = true;
                    break;
                }
                nLine++;
            }
            objReader.Close();

            return isExist;
        }
        
        
        /// <summary>
        /// The occupancy check runs even without a section name; a caller then reads only the
        /// public fields.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            if (CheckIfExist(this.device, Para))
            {
                MessageBox.Show("设备被占用");
                // Replaces the OK result already assigned by the button's DialogResult, so a modal
                // caller sees Cancel; the section is not saved.
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            if (!Para.Equals(""))
            {
                SaveVideoDeviceUi2File(Para);
            }
            this.Close();
        }
        private void bCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Matches by name against the filtered devices; if two devices share a name, the last one
        /// wins. For a moniker a:b:c, the stored value is c.
        /// </summary>
        private void cbVideoDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (FilterInfo device in videoDevices)
            {
                if (device.Name.IndexOf("e2eSoft") > -1)
                {
                    continue;
                }

                if (device.Name.Equals(this.cbVideoDevice.Text))
                {
                    this.device = device.MonikerString.Split(':')[device.MonikerString.Split(':').Length - 1];
                    this.deviceID = this.device;
                    this.deviceName = device.Name;
                }
            }
        }

        private void cbFlipV_CheckedChanged(object sender, EventArgs e)
        {   
            if(this.cbFlipV.Checked)
            {
                this.filpImage = 1;
            }
            else
            {
                this.filpImage = 0;   
            }
        }

        private void cbFlipH_CheckedChanged(object sender, EventArgs e)
        {   
            if(this.cbFlipH.Checked)
            {
                this.filpImageHorizontal = 1;
            }
            else
            {
                this.filpImageHorizontal = 0;   
            }
        }

        /// <summary>
        /// Splits the list text on 'x', so "1280x720" gives 1280 and 720. This runs only when a
        /// list item is selected, not when text is typed.
        /// </summary>
        private void cbResolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.resolutionWidth = int.Parse(this.cbResolution.Text.Split('x')[0]);
            this.resolutionHeight = int.Parse(this.cbResolution.Text.Split('x')[1]);
        }

        /// <summary>
        /// Non-numeric, zero or negative text keeps the previous interval; 25 gives 10000000 / 25 =
        /// 400000.
        /// </summary>
        private void tbFPS_TextChanged(object sender, EventArgs e)
        {
            int fps;
            if (int.TryParse(this.tbFPS.Text, out fps) && fps > 0)
                this.frameInterval = 10000000 / fps;
        }

        /// <summary>
        /// Takes the last backslash-separated part of the moniker, so "x\y\z" yields "z". The fixed
        /// first entry matches no device, so the check below overrides the fields with fixed values
        /// on each pass.
        /// </summary>
        private void cbAudioInputDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
                foreach (FilterInfo device in audioDevices)
                {
                    if (device.Name.IndexOf("e2eSoft") > -1)
                    {
                        continue;
                    }

                    if (device.Name.Equals(this.cbAudioInputDevice.Text))
                    {
                        this.audioDevice = device.MonikerString.Split('\\')[device.MonikerString.Split('\\').Length - 1];
                        this.audioDeviceID = "";
                        this.audioDeviceName = device.Name;
                    }

                    if (this.cbAudioInputDevice.Text.Equals("停用"))
                    {
                        this.audioDevice = "停用";
                        this.audioDeviceID = "Disabled";
                        this.audioDeviceName = "停用";
                    }
                }
        }
    }
}
