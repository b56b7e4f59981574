// Stand-in for the UniDeviceInfo plugin (no mobile device here): reads this machine's OS.
using System;

namespace UniDeviceInfo
{
    public static class DeviceInfo
    {
        // "major.minor[.build]" of the running OS, as System.Version parses it.
        public static string OSVersion
        {
            get { return Environment.OSVersion.Version.ToString(); }
        }
    }
}
