/*
 * Installs a virtual camera driver and registers its COM and filter binaries by running devcon.exe
 * and regsvr32 through a hidden cmd.exe. Install first checks IsInstalled, which scans DirectShow
 * video input devices. If no matching device is found, Install runs InstallDrive on a new thread,
 * which picks the devcon build by GetOSBit and reports through OnVCamInstallComplete using one
 * reused eventArgs instance. InstallDrive and Regsvr32 both set the shared cmdPath field just
 * before calling ExecCommand, which reads it to build the command line.
 */
using System;
using System.Threading;

namespace Selbetia.MediaService
{
    internal class VCamDriveSetup
    {

        /// <summary>
        /// Raised when Install ends; with no handler attached, Install still runs.
        /// </summary>
        public event InstallComplete OnVCamInstallComplete;
        /// <summary>
        /// The event fires synchronously on the caller's thread when the device already exists, but
        /// on the worker thread otherwise, so handlers may run on either. In the already-installed
        /// case only Status is set, and Data keeps whatever an earlier run left there.
        /// </summary>
        public void Install()
        {
            if (IsInstalled)
            {
                eventArgs.Status = InstallStatus.Success;
                OnVCamInstallComplete?.Invoke(this, eventArgs);
            }
            else
            {
                Thread t = new Thread(new ThreadStart(InstallDrive));
                t.Start();
            }

        }

        private void InstallDrive()
        {
            // A result of 64 selects the x64 devcon. Any other value, including the fallback of
            // 32, selects x86.
            int bit=GetOSBit();
            if (bit==64)
            {
                cmdPath = FileHelper.CURRENT_DIR + "\\vsc\\x64\\devcon.exe";
            }
            else
            {
                cmdPath = FileHelper.CURRENT_DIR + "\\vsc\\x86\\devcon.exe";
            }
            // Success is judged only by this text appearing in devcon's captured stdout; any other
            // output, including an empty string, counts as Failed. The raw output is kept in
            // eventArgs.Data.
            string returnStr = ExecCommand(" install vcam\\driver\\VCam_WDM.inf VCam_WDM");
            
            //使用"已安装驱动"来判断安装是否成功
                if(returnStr.IndexOf("Drivers installed successfully.") > -1)
                {
                    
                    eventArgs.Status = InstallStatus.Success;
                }
                else
                {
                    eventArgs.Status = InstallStatus.Failed;
                }
                // Data receives the whole captured standard output of the cmd.exe session, not
                // only devcon's own lines.
                eventArgs.Data = returnStr;
               OnVCamInstallComplete?.Invoke(this, eventArgs);
           

        }

        /// <summary>
        /// 注册SDK
        /// </summary>
        /// <returns></returns>
        public bool RegisterSDK()
        {
            // Each binary is registered silently with /s. The output of each regsvr32 run is
            // discarded, and the method returns true whatever it contained. These paths are
            // relative, so they resolve against the working directory that cmd.exe inherits.
            int bit = GetOSBit();
            if (bit == 64)
            {
                Regsvr32("vcam\\x64\\VCamCOM.dll");
                Regsvr32("vcam\\x64\\VCamFilter.ax");
                Regsvr32("codecs\\x64\\LAVSplitter.ax");
                Regsvr32("codecs\\x64\\LAVVideo.ax");
                Regsvr32("codecs\\x64\\LAVAudio.ax");
            }
            else
            {
                Regsvr32("vcam\\x86\\VCamCOM.dll");
                Regsvr32("vcam\\x86\\VCamFilter.ax");
                Regsvr32("codecs\\x86\\LAVSplitter.ax");
                Regsvr32("codecs\\x86\\LAVVideo.ax");
                Regsvr32("codecs\\x86\\LAVAudio.ax");
            }
            return true;
        }
        private string Regsvr32(string path)
        {
            // ExecCommand reads cmdPath, so it must be set here before the call. This overwrites
            // the value InstallDrive uses.
            cmdPath = "regsvr32";
            string returnStr = ExecCommand(string.Format(" {0} /s", path));
            return returnStr;
        }

        /// <summary>
        /// 判断驱动是否已经安装
        /// </summary>
        public bool IsInstalled
        {
            get
            {

                // A device counts as installed only by name: any video input device whose name
                // contains this fixed substring (a case-sensitive IndexOf match) returns true.
                string vcamName = "e2eSoft";
                DirectShowLib.DsDevice[] devices = DirectShowLib.DsDevice.GetDevicesOfCat(DirectShowLib.FilterCategory.VideoInputDevice);
                foreach (DirectShowLib.DsDevice device in devices)
                {
                    string name = device.Name;
                    if (name.IndexOf(vcamName) > -1) return true;
                }
                return false;
            }
        }



        /// <summary>
        /// One instance is shared by every Install call, so handlers receive the same object each
        /// time and its fields change on the next run.
        /// </summary>
        private InstallEventArgs eventArgs = new InstallEventArgs();
        /// <summary>
        /// 获取系统位数
        /// </summary>
        /// <returns></returns>
        public static int GetOSBit()
        {
            try
            {
                string addressWidth = string.Empty;
                System.Management.ConnectionOptions mConnOption = new System.Management.ConnectionOptions();
                System.Management.ManagementScope mMs = new System.Management.ManagementScope(@"\\localhost", mConnOption);
                System.Management.ObjectQuery mQuery = new System.Management.ObjectQuery("select AddressWidth from Win32_Processor");
                System.Management.ManagementObjectSearcher mSearcher = new System.Management.ManagementObjectSearcher(mMs, mQuery);
                System.Management.ManagementObjectCollection mObjectCollection = mSearcher.Get();
                foreach (System.Management.ManagementObject mObject in mObjectCollection)
                {
                    addressWidth = mObject["AddressWidth"].ToString();
                }
                // With several processors, the last one enumerated supplies the width. If the WMI
                // query fails or no value parses, the catch returns 32.
                return int.Parse(addressWidth);
            }
            catch
            {
                return 32;
            }
        }

        private string cmdPath;

        private string ExecCommand(string cmd)
        {

            try
            {
                //格式化命令
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Reset();
                sw.Start();
                // Example: cmdPath "regsvr32" and cmd " vcam\x64\VCamCOM.dll /s" give "regsvr32"
                // in quotes followed by the arguments. Each argument string carries its own
                // leading space.
                cmd = string.Format("\"{0}\"{1}", cmdPath, cmd);
                //实例一个Process类，启动一个独立进程
                using (System.Diagnostics.Process p = new System.Diagnostics.Process())
                {

                    //文件名
                    p.StartInfo.FileName = "cmd.exe";
                    //是否使用操作系统shell启动
                    p.StartInfo.UseShellExecute = false;
                    // 接受来自调用程序的输入信息 
                    p.StartInfo.RedirectStandardInput = true;

                    //由调用程序获取输出信息
                    p.StartInfo.RedirectStandardOutput = true;
                    //重定向标准错误输出
                    p.StartInfo.RedirectStandardError = false;
                    //显式的隐藏cmd
                    p.StartInfo.CreateNoWindow = true;

                    //启动程序
                    p.Start();

                    //向CMD窗口发送输入信息
                    p.StandardInput.WriteLine(cmd);

                    // Without this line cmd.exe would keep waiting for input, and the ReadToEnd
                    // below would never return.
                    p.StandardInput.WriteLine("exit");
                    FileHelper.WriteLog(cmd);

                    //CMD窗口的输出信息赋给strOuput字符串
                    string strOuput = p.StandardOutput.ReadToEnd();
                    //一直等到cmd窗口发出EXIT命令，进程才结束 
                    p.WaitForExit();
                    sw.Stop();
                    FileHelper.WriteLog("执行时间：" + sw.ElapsedMilliseconds + " ms");
                    // Only standard output is returned. Standard error is not redirected, so error
                    // text never reaches the callers' success checks.
                    return strOuput;
                }
            }
            catch (Exception e)
            {
                // A failure to start the process or read from it reaches the caller as a plain
                // Exception carrying the original message.
                throw new Exception(e.Message);
            }
        }

        


    }
}
