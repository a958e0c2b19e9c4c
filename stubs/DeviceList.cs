// Stand-in: this machine has no devices. This reads stubs/devices.txt, copied beside the program,
// afresh at each call: one device a line, Category|Name|Moniker|Source. Source, relative to the
// list, is the image a camera's frames are made from or the 16-bit PCM WAV a microphone gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Stubs
{
    internal class DeviceEntry
    {
        public string Category;
        public string Name;
        public string Moniker;
        public string Source;

        /// <summary>The Source file's full path, or null where the line names none.</summary>
        public string SourcePath
        {
            get { return Source.Length == 0 ? null : Path.Combine(DeviceList.Folder, Source); }
        }

        /// <summary>A Guid that stays the same for the same moniker, as a driver's Guid does.</summary>
        public Guid Guid
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                    return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Moniker)));
            }
        }
    }

    internal static class DeviceList
    {
        public static string Folder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static List<DeviceEntry> Read(string category)
        {
            List<DeviceEntry> devices = new List<DeviceEntry>();
            string path = Path.Combine(Folder, "devices.txt");
            if (!File.Exists(path))
                return devices;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('|');
                if (parts.Length < 3 || (category != null && parts[0] != category))
                    continue;
                devices.Add(new DeviceEntry { Category = parts[0], Name = parts[1], Moniker = parts[2], Source = parts.Length > 3 ? parts[3].Trim() : "" });
            }
            return devices;
        }

        public static DeviceEntry Find(Predicate<DeviceEntry> match)
        {
            return Read(null).Find(match);
        }
    }
}
