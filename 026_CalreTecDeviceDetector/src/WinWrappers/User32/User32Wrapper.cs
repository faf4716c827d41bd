/*
 * Declares P/Invoke entry points that start and stop Windows device-change notifications for a
 * window; SetLastError lets failures be read through Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace CalreTec.WinWrappers.User32
{
    public enum DeviceNotify : uint
    {
        WindowHandle = 0
    }

    public static class User32Wrapper
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotificationW(IntPtr hRecipient, IntPtr notificationFilter, DeviceNotify flags);

        [DllImport("user32.dll", EntryPoint = "UnregisterDeviceNotification", SetLastError = true)]
        public static extern bool UnregisterDeviceNotificationW(IntPtr handle);
    }
}
