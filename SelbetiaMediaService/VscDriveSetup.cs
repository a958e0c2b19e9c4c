/*
 * Detects, installs and registers a virtual audio driver. Install checks IsInstalled through
 * DirectShow and, if the driver is absent, starts InstallDrive on a new thread; that method picks
 * the devcon path with GetOSBit, runs it through ExecCommand and raises OnVscInstallComplete.
 * RegisterSDK reuses ExecCommand by pointing cmdPath at regsvr32. ExecCommand prepends cmdPath, so
 * each caller sets it immediately before calling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Microsoft.Win32;
using System.Threading;
using DirectShowLib;
using System.Management;

namespace Selbetia.MediaService
{
    public class VscDriveSetup
    {
        /// <summary>
        /// A single instance is reused for every raised event, so later installs overwrite what
        /// earlier handlers received.
        /// </summary>
        InstallEventArgs eventArgs = new InstallEventArgs();
        public event InstallComplete OnVscInstallComplete;

        public void Install()
        {
            // On this path the event is raised synchronously, before Install returns, and Data
            // keeps whatever value it had before.
            if (IsInstalled)
            {
                eventArgs.Status = InstallStatus.Success;
                OnVscInstallComplete?.Invoke(this, eventArgs);
                return;
            }
            // Otherwise the event is raised from this worker thread, not the caller's.
            Thread thread = new Thread(InstallDrive);
            thread.Start();
        }

        void InstallDrive()
        {
            // GetOSBit falls back to 32 on any failure, so the x86 devcon is the default.
            int os = GetOSBit();
            if (os == 64)
            {
                this.cmdPath = FileHelper.CURRENT_DIR + "\\vsc\\x64\\devcon.exe";
            }
            else
            {
                this.cmdPath = FileHelper.CURRENT_DIR + "\\vsc\\x86\\devcon.exe";
            }
            // The relative .inf path resolves against cmd.exe's working directory, inherited from
            // this process, not against FileHelper.CURRENT_DIR.
            string result = ExecCommand(" install vsc\\driver\\VAud_WDM.inf VAud_WDM");
            // Success depends only on this exact text appearing in the output; any other output
            // counts as Failed.
            if (result.IndexOf("Drivers installed successfully.") > -1)
            {
                eventArgs.Status = InstallStatus.Success;
            }
            else
            {
                eventArgs.Status = InstallStatus.Failed;
            }
            eventArgs.Data = result;
            OnVscInstallComplete?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Program path that ExecCommand quotes and places before the argument string.
        /// </summary>
        private string cmdPath;

        public bool RegisterSDK()
        {
            int os = GetOSBit();
            // The output is not inspected, so true is returned in every case that does not throw.
            cmdPath = "regsvr32";
            if (os == 64)
            {
                ExecCommand(" vsc\\x64\\VSCSDK.dll /s");
            }
            else
            {
                ExecCommand(" vsc\\x86\\VSCSDK.dll /s");
            }
            return true;
        }

        /// <summary>
        /// Only the existence of the class key under HKEY_CLASSES_ROOT\CLSID is checked.
        /// </summary>
        private bool IsRegisterVsc()
        {
            RegistryKey regkey = Registry.ClassesRoot.OpenSubKey("CLSID\\{4CE240BB-62D3-4B56-8E90-9D1A39958A1E}");
            if (regkey != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Devices are enumerated on every read and matched by substring, so any audio renderer
        /// whose name contains this text counts.
        /// </summary>
        public bool IsInstalled
        {
            get
            {
                string name = "e2eSoft VAudio";
                DsDevice[] capDevices;
                capDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioRendererCategory);

                foreach (DsDevice device in capDevices)
                {
                    string devname = device.Name;
                    if (devname.IndexOf(name) > -1)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// With several processor rows the last value wins; with none, int.Parse on an empty string
        /// throws and 32 is returned.
        /// </summary>
        public static int GetOSBit()
        {
            try
            {
                string addressWidth = string.Empty;
                ConnectionOptions conn = new ConnectionOptions();
                ManagementScope scope = new ManagementScope("\\\\localhost", conn);
                ObjectQuery query = new ObjectQuery("select AddressWidth from Win32_Processor");
                ManagementObjectSearcher mo = new ManagementObjectSearcher(scope, query);
                ManagementObjectCollection moc = mo.Get();
                foreach (ManagementObject mm in moc)
                {
                    addressWidth = mm["AddressWidth"].ToString();

                     }
                return int.Parse(addressWidth);
            }
            catch
            {
                return 32;
            }
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        private string ExecCommand(string cmd)
        {
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Reset();
                stopwatch.Start();
                // With cmdPath "C:\app\devcon.exe" and cmd " install x", the line sent is
                // "\"C:\app\devcon.exe\" install x".
                cmd = string.Format("\"{0}\"{1}", cmdPath, cmd);
                // Disposed on every path, with its handles and redirected streams.
                using (Process proc = new Process())
                {
                    proc.StartInfo.FileName = "cmd.exe";
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.RedirectStandardInput = true;
                    proc.StartInfo.RedirectStandardOutput = true;
                    proc.StartInfo.RedirectStandardError = false;
                    proc.StartInfo.CreateNoWindow = true;
                    proc.Start();

                    //在cmd窗口中输入命令
                    proc.StandardInput.WriteLine(cmd);
                    // Ending cmd.exe lets ReadToEnd below reach the end of the stream.
                    proc.StandardInput.WriteLine("exit");
                    FileHelper.WriteLog(cmd);
                    // Output is read fully before WaitForExit so a full output pipe cannot stall
                    // the child.
                    string retVal = proc.StandardOutput.ReadToEnd();

                    proc.WaitForExit();
                    stopwatch.Stop();
                    FileHelper.WriteLog("执行时间：" + stopwatch.ElapsedMilliseconds + " ms");

                    return retVal;
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the original message.
                throw new Exception(ex.Message);
            }
        }
    }

    /// <summary>
    /// Status and Data are plain fields set by VscDriveSetup before the event fires.
    /// </summary>
    public class InstallEventArgs : EventArgs
    {
        public InstallStatus Status;
        public string Data;
    }
}
