/*
 * Edits one named section of the scenes configuration file: video width and height, stretching,
 * deinterlacing, volume, looping and a playlist. The constructor takes the section name, and when
 * it is not empty, InitMediaFileItemValue copies that section's values into the controls. The
 * control event handlers then copy control values into the public fields, where the caller can
 * read them. Loading and both save methods first scan the file for the section's header and
 * closing line, and the saves then rewrite the whole file from a string built line by line.
 * Playlist changes are written at once through SavePlayList, while the other settings are written
 * only when OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace Selbetia.MediaService
{
    public partial class FrmMediaFile : Form
    {
        /// <summary>
        /// Set from the combo box text in cbDeinterlacing_SelectedIndexChanged. With an empty
        /// section name the constructor selects index 0, so this becomes "none".
        /// </summary>
        public string Deinterlacing = string.Empty;//去隔行
        public int VedioWidth;//视频宽度
        public int VedioHeight;//视频高度
        /// <summary>
        /// Stays 0 until cbStretch's checked state changes, including a change made while loading
        /// the section.
        /// </summary>
        public int Stretch;//是否拉伸，1拉伸，0非拉伸
        public int PlayLoop;//是否循环播放1循环
        /// <summary>
        /// Copied from trackBar1 in trackBar1_Scroll, so it lies within the slider's 0-100 range.
        /// </summary>
        public int Volume;//音量
        /// <summary>
        /// Kept in step with listBox1 by load, add and remove, but both save methods write
        /// listBox1's items, not this list.
        /// </summary>
        public List<string> playList = new List<string>();//播放列表
        /// <summary>
        /// The section name given to the constructor. Empty means there is no section, so nothing
        /// is loaded and OK saves nothing.
        /// </summary>
        string Para = string.Empty;
        #region FrmMediaFile构造函数

        public FrmMediaFile(string para)
        {
            InitializeComponent();
            Para = para;
            // Selecting index 0 raises SelectedIndexChanged, so Deinterlacing is set to "none"
            // without reading the file.
            if (Para.Equals(string.Empty))
            {
                cbDeinterlacing.SelectedIndex = 0;
            }
            else
            {
                InitMediaFileItemValue(para);
            }
        }

        /// <summary>
        /// Makes two passes over the file. The first pass finds the header line index and the
        /// section's closing line. The second pass reads only the lines strictly between them and
        /// routes each known key to its control.
        /// </summary>
        private void InitMediaFileItemValue(string sectionName)
        {
            int line = 0;
            // Acts as a "header not yet seen" marker, so closing braces before the header are not
            // counted.
            int mediaLine = 10000;
            int finishLine = 0;
            int nSectionEnd = 0;

            StreamReader sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            while (!sr.EndOfStream)
            {
                string sLine = sr.ReadLine();
                if (sLine.Contains(sectionName + " : {"))
                {
                    mediaLine = line;
                }
                // Counts only lines that contain three spaces followed by "}" and come after the
                // header.
                if (sLine.Contains(@"   }") && line > mediaLine)
                {
                    nSectionEnd = nSectionEnd + 1;
                }
                // The section ends at the second "   }" line after its header, and finishLine holds
                // that closing line. If the header is missing, mediaLine stays 10000 and finishLine
                // stays 0, so nothing is loaded.
                if (nSectionEnd == 2)
                {
                    finishLine = line;
                    break;
                }
                line += 1;
            }
            sr.Close();

            // A new reader starts again at the first line, because the first pass stopped partway
            // through the file.
            sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            line = 0;
            sr.BaseStream.Seek(0, SeekOrigin.Begin);

            try
            {
                while (!sr.EndOfStream)
                {
                    string fileStr = sr.ReadLine();
                    // The strict bounds leave out both the header line and the closing line.
                    if ((line > mediaLine) && (line < finishLine))
                    {
                        if (fileStr.Contains(@"width :"))
                        {
                            // Only the text between the first and second colon is kept, trimmed. For
                            // example, "width : 640" gives "640".
                            tbVideoWidth.Text = fileStr.Split(':')[1].Trim();
                        }
                        else if (fileStr.Contains(@"height :"))
                        {
                            tbVideoHeight.Text = fileStr.Split(':')[1].Trim();
                        }
                        else if (fileStr.Contains(@"volume :"))
                        {
                            // int.Parse accepts spaces around the number. A non-number throws
                            // FormatException, and a value outside 0-100 makes the TrackBar throw.
                            // The finally block still closes the reader, and the exception leaves
                            // the constructor.
                            trackBar1.Value = int.Parse(fileStr.Split(':')[1]);
                        }
                        else if (fileStr.Contains(@"isStretching :"))
                        {
                            // Any value other than 1 leaves the box unchecked. For example,
                            // "isStretching : 2" counts as off.
                            int isStretch = int.Parse(fileStr.Split(':')[1]);
                            cbStretch.Checked = (isStretch == 1);
                        }
                        else if (fileStr.Contains(@"deinterlacing : "))
                        {
                            cbDeinterlacing.Text = fileStr.Split(':')[1].Trim();
                        }
                        else if (fileStr.Contains(@"isPlaylistLooping :"))
                        {
                            int isPlayLoop = int.Parse(fileStr.Split(':')[1]);
                            cbPlayLoop.Checked = (isPlayLoop == 1);
                        }
                        else if (fileStr.Contains(@"playlist :"))
                        {
                            // Splitting on " : " rather than ':' keeps drive-letter colons. For
                            // example, "          playlist : C:\media\a.mp4" gives
                            // "C:\media\a.mp4".
                            listBox1.Items.Add(fileStr.Split(new string[] { @" : " }, StringSplitOptions.None)[1]);
                            playList.Add(fileStr.Split(new string[] { @" : " }, StringSplitOptions.None)[1]);
                        }
                    }
                    line += 1;
                }
            }
            finally
            {
                sr.Close();
            }
        }

        /// <summary>
        /// Rewrites only the playlist lines of the section from listBox1 and leaves every other
        /// line as read. It is called after each add or remove.
        /// </summary>
        private void SavePlayList(string sectionName)
        {
            // Without a section there is nothing to rewrite.
            if (sectionName.Equals(string.Empty)) return;
            string str = string.Empty;
            int line = 0;
            int mediaLine = 10000;
            int nSectionEnd = 0;
            int finishLine = 0;

            StreamReader sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            while (!sr.EndOfStream)
            {
                string sLine = sr.ReadLine();
                if (sLine.Contains(sectionName + " : {"))
                {
                    mediaLine = line;
                }
                if (sLine.Contains(@"   }") && line > mediaLine)
                {
                    nSectionEnd = nSectionEnd + 1;
                }
                if (nSectionEnd == 2)
                {
                    finishLine = line;
                    break;
                }
                line += 1;
            }
            sr.Close();

            sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            line = 0;
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            // Records whether any playlist line lies in the section. The bounds here are
            // inclusive, which the header and closing lines never affect.
            bool isEx = false;

            while (!sr.EndOfStream)
            {
                string fileStr = sr.ReadLine();
                if (line >= mediaLine && line <= finishLine)
                {
                    if (fileStr.Contains(@"playlist :"))
                    {
                        isEx = true;
                    }
                }
                line += 1;
            }
            sr.Close();

            sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            line = 0;
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            bool isOk = false;
            if (isEx)
            {
                while (!sr.EndOfStream)
                {
                    string fileStr = sr.ReadLine();
                    // Lines up to and including the header, and from the closing line on, are
                    // copied unchanged.
                    if (line <= mediaLine)
                    {
                        str = str + fileStr + "\n";
                    }
                    else if (line >= finishLine)
                    {
                        str = str + fileStr + "\n";
                    }
                    else if (line > mediaLine && line < finishLine)
                    {
                        if (fileStr.Contains(@"playlist :"))
                        {
                            if (!isOk)
                            {
                                foreach (var item in listBox1.Items)
                                {
                                    str = str + @"          playlist : " + item.ToString() + "\n";
                                }
                                isOk = true;
                            }
                        }
                        else
                        {
                            str = str + fileStr + "\n";
                        }
                    }
                    line += 1;
                }
            }
            else
            {
                // If the header was never found, mediaLine stays 10000, so a file shorter than
                // 10010 lines is written back exactly as read.
                while (!sr.EndOfStream)
                {
                    string fileStr = sr.ReadLine();
                    // With no playlist line present, the entries go in before the line ten
                    // below the header, the line that closes the section's data.
                    if (line == (mediaLine + 10))
                    {
                        foreach (var item in listBox1.Items)
                        {
                            str = str + @"          playlist : " + item.ToString() + "\n";
                        }
                    }
                    str = str + fileStr + "\n";
                    line += 1;
                }
            }
            sr.Close();

            // The file is overwritten with false for append. Each line, the last one included,
            // ends in "\n".
            StreamWriter sw = new StreamWriter(FrmSetting._scenesXConfigFileName, false);
            sw.Write(str);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Runs on OK. It replaces each known key line in the section with the current control
        /// value, writes the playlist the same way SavePlayList does, and then overwrites the file.
        /// </summary>
        private void SaveMediaFileUi2File(string sectionName)
        {
            int line = 0;
            int mediaLine = 10000;
            int finishLine = 0;
            int nSectionEnd = 0;

            StreamReader sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            while (!sr.EndOfStream)
            {
                string sLine = sr.ReadLine();
                if (sLine.Contains(sectionName + " : {"))
                {
                    mediaLine = line;
                }
                if (sLine.Contains(@"   }") && line > mediaLine)
                {
                    nSectionEnd = nSectionEnd + 1;
                }
                if (nSectionEnd == 2)
                {
                    finishLine = line;
                    break;
                }
                line += 1;
            }
            sr.Close();

            sr = new StreamReader(FrmSetting._scenesXConfigFileName);
            line = 0;
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            string str = string.Empty;
            bool isEx = false;
            bool isOk = false;
            while (!sr.EndOfStream)
            {
                string fileStr = sr.ReadLine();
                // Lines outside the section, the header and the closing line among them, go to the
                // else branch and are copied unchanged.
                if ((line > mediaLine) && (line < finishLine))
                {
                    if (fileStr.Contains(@"width :"))
                    {
                        // The text box content is written as it stands, with no check that it is a
                        // number.
                        str = str + @"          width : " + tbVideoWidth.Text + "\n";
                    }
                    else if (fileStr.Contains(@"height :"))
                    {
                        str = str + @"          height : " + tbVideoHeight.Text + "\n";
                    }
                    else if (fileStr.Contains(@"volume :"))
                    {
                        // The slider's value is written, not the Volume field.
                        str = str + @"          volume : " + trackBar1.Value + "\n";
                    }
                    else if (fileStr.Contains(@"isStretching :"))
                    {
                        if (cbStretch.Checked)
                        {
                            str += @"          isStretching : 1" + "\n";
                        }
                        else
                        {
                            str += @"          isStretching : 0" + "\n";
                        }
                    }
                    else if (fileStr.Contains(@"deinterlacing : "))
                    {
                        str = str + @"          deinterlacing : " + cbDeinterlacing.Text + "\n";
                    }
                    else if (fileStr.Contains(@"isPlaylistLooping :"))
                    {
                        if (cbPlayLoop.Checked)
                        {
                            str += @"          isPlaylistLooping : 1" + "\n";
                        }
                        else
                        {
                            str += @"          isPlaylistLooping : 0" + "\n";
                        }
                    }
                    else if (fileStr.Contains(@"playlist :"))
                    {
                        // Every playlist line sets isEx, but only the first one emits the list box
                        // entries. The rest are dropped.
                        isEx = true;
                        if (!isOk)
                        {
                            foreach (var item in listBox1.Items)
                            {
                                str = str + @"          playlist : " + item.ToString() + "\n";
                            }
                            isOk = true;
                        }
                    }
                    else
                    {
                        str = str + fileStr + "\n";
                    }
                }
                else
                {
                    str = str + fileStr + "\n";
                }
                line += 1;
            }

            // The file reader is still open here and is closed before the in-memory pass replaces
            // it.
            if (!isEx)
            {
                sr.Close();
                // The second pass reads the edited text, so the values written above stay.
                sr = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(str)));
                line = 0;
                sr.BaseStream.Seek(0, SeekOrigin.Begin);
                str = string.Empty;
                while (!sr.EndOfStream)
                {
                    string fileStr = sr.ReadLine();
                    // The insertion index is counted in the already rewritten text. No lines were
                    // added or removed above this point, so the index matches the file.
                    if (line == (mediaLine + 10))
                    {
                        foreach (var item in listBox1.Items)
                        {
                            str = str + @"          playlist : " + item.ToString() + "\n";
                        }
                    }
                    str = str + fileStr + "\n";
                    line += 1;
                }
            }
            // In the isEx case this closes the file reader. Otherwise it closes the in-memory
            // reader.
            sr.Close();

            StreamWriter sw = new StreamWriter(FrmSetting._scenesXConfigFileName, false);
            sw.Write(str);
            sw.Flush();
            sw.Close();
        }
        #endregion

        /// <summary>
        /// Each key press that leaves a valid integer updates VedioWidth. Loading the section also
        /// sets the text and so runs this handler.
        /// </summary>
        private void tbVideoWidth_TextChanged(object sender, EventArgs e)
        {
            int width;
            // Text that does not parse leaves the previous width in place.
            if (int.TryParse(this.tbVideoWidth.Text, out width))
            {
                this.VedioWidth = width;
            }
        }

        private void tbVideoHeight_TextChanged(object sender, EventArgs e)
        {
            int height;
            if (int.TryParse(this.tbVideoHeight.Text, out height))
            {
                this.VedioHeight = height;
            }
        }

        /// <summary>
        /// Copies the displayed text, so a value typed into the combo box is kept only once the
        /// selection index changes.
        /// </summary>
        private void cbDeinterlacing_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Deinterlacing = this.cbDeinterlacing.Text;
        }

        private void cbStretch_CheckedChanged(object sender, EventArgs e)
        {
            if (cbStretch.Checked)
            {
                this.Stretch = 1;
            }
            else
            {
                this.Stretch = 0;
            }
        }

        private void cbPlayLoop_CheckedChanged(object sender, EventArgs e)
        {
            if (cbPlayLoop.Checked)
            {
                this.PlayLoop = 1;
            }
            else
            {
                this.PlayLoop = 0;
            }
        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            this.Volume = this.trackBar1.Value;
        }

        /// <summary>
        /// The text is added as it stands, even when empty or already listed, and the file is
        /// rewritten at once, so Cancel does not undo it.
        /// </summary>
        private void bAdd_Click(object sender, EventArgs e)
        {
            listBox1.Items.Add(tbDIR.Text);
            playList.Add(tbDIR.Text);
            SavePlayList(Para);
        }

        private void bSub_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no entry is selected, and the button then does nothing.
            if (listBox1.SelectedIndex != -1)
            {
                // Removes the first equal string. With duplicates this can be a different copy
                // than the selected row, but the two lists still hold the same entries.
                playList.Remove(listBox1.SelectedItem.ToString());
                listBox1.Items.RemoveAt(listBox1.SelectedIndex);
                SavePlayList(Para);
            }
        }

        /// <summary>
        /// The designer gives this button DialogResult.OK, so a caller using ShowDialog gets OK
        /// once the form closes.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
            if (!Para.Equals(string.Empty))
            {
                SaveMediaFileUi2File(Para);
            }
            this.Close();
        }

        /// <summary>
        /// The designer gives this button DialogResult.Cancel. Playlist edits already saved by add
        /// or remove stay in the file.
        /// </summary>
        private void bCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
