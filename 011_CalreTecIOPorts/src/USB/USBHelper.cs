using System;
using System.Text.RegularExpressions;

namespace CalreTec.IO.Ports.USB
{
    /// <summary>
    /// Reads a device path such as \\?\usb#vid_2395&amp;pid_2001#SN0001#{guid}.
    /// </summary>
    public static class USBHelper
    {
        /// <summary>
        /// The third '#' separated part. Throws when the path has fewer than four parts.
        /// </summary>
        public static string GetSerialNumberFromDevicePath(string devicePath)
        {
            var parts = devicePath.Split('#');
            if (parts.Length < 4 || string.IsNullOrWhiteSpace(parts[2]))
                throw new ArgumentException("Bad USB device path: " + devicePath, nameof(devicePath));
            return parts[2];
        }

        /// <summary>
        /// The four hex digits after "pid_".
        /// </summary>
        public static string GetPidFromDevicePath(string devicePath)
        {
            var match = Regex.Match(devicePath, "pid_([0-9a-f]{4})", RegexOptions.IgnoreCase);
            if (!match.Success) throw new ArgumentException("Bad USB device path: " + devicePath, nameof(devicePath));
            return match.Groups[1].Value;
        }
    }
}
