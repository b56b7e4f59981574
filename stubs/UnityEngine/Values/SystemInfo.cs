// Stand-in for Unity's UnityEngine.SystemInfo (engine not available here): values read from this machine.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string uniqueId;

        internal static void Reset() { uniqueId = null; }

        // A GUID made once and kept in persistentDataPath, so it stays the same across runs.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (uniqueId != null) return uniqueId;
                string file = Path.Combine(Application.persistentDataPath, "device_unique_id.txt");
                if (File.Exists(file)) uniqueId = File.ReadAllText(file).Trim();
                if (string.IsNullOrEmpty(uniqueId))
                {
                    uniqueId = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, uniqueId);
                }
                return uniqueId;
            }
        }

        public static string deviceName => Environment.MachineName;

        public static string deviceModel => ReadFirstLine("/sys/devices/virtual/dmi/id/product_name") ?? RuntimeInformation.OSArchitecture + " PC";

        /// <summary>
        /// Always Desktop in this stub; Unity reports the kind of device it actually runs on, such
        /// as Handheld or Console.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Desktop;

        public static string operatingSystem => RuntimeInformation.OSDescription;

        public static int processorCount => Environment.ProcessorCount;

        public static string processorType
        {
            get
            {
                try
                {
                    if (File.Exists("/proc/cpuinfo"))
                    {
                        string line = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name"));
                        if (line != null) return line.Substring(line.IndexOf(':') + 1).Trim();
                    }
                }
                catch (IOException) { }
                return RuntimeInformation.ProcessArchitecture.ToString();
            }
        }

        // Megabytes of memory available to this process, as the machine reports it.
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

        static string ReadFirstLine(string path)
        {
            try { return File.Exists(path) ? File.ReadLines(path).FirstOrDefault()?.Trim() : null; }
            catch (Exception) { return null; }
        }
    }
}
