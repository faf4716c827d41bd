/*
 * Gives the managed layouts of the device-broadcast structures used with Windows device
 * notifications. Equality lets these headers act as dictionary keys: a plain header matches by
 * device type, and an interface header must also match by class GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace CalreTec.WinWrappers.DBT
{
    /// <summary>
    /// DEV_BROADCAST_HDR. Equal headers (same device type and class) are one key of the registered devices.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DevBroadcastHdr
    {
        public uint dbch_size;
        public DbtDevtyp dbch_devicetype;
        public uint dbch_reserved;

        /// <summary>
        /// The exact-type check keeps a plain header from equalling an interface header that has
        /// the same device type.
        /// </summary>
        public override bool Equals(object obj) => obj is DevBroadcastHdr hdr && hdr.GetType() == GetType() && hdr.dbch_devicetype == dbch_devicetype;

        public override int GetHashCode() => dbch_devicetype.GetHashCode();
    }

    /// <summary>
    /// DEV_BROADCAST_DEVICEINTERFACE_W.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class DevBroadcastDeviceinterface : DevBroadcastHdr
    {
        public Guid dbcc_classguid;
        /// <summary>
        /// ByValTStr with SizeConst 255 marshals a fixed buffer of 255 characters, so longer names
        /// are cut.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string dbcc_name;

        public override bool Equals(object obj) => base.Equals(obj) && ((DevBroadcastDeviceinterface)obj).dbcc_classguid == dbcc_classguid;

        public override int GetHashCode() => dbcc_classguid.GetHashCode();
    }

    public enum DbtDevtyp : uint
    {
        DeviceInterface = 5
    }

    /// <summary>
    /// wParam codes of WM_DEVICECHANGE.
    /// </summary>
    public static class WindowsAPICodes
    {
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
    }
}
