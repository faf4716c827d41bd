/*
 * Calls winusb.dll, kernel32 and setupapi through P/Invoke. Each instance method makes one native
 * call and passes its bool result to Check, which turns a failure into an exception chosen by the
 * Win32 error code. Pipe reads and writes pin the managed array and pass the address of the
 * element at the offset. The overlapped pointer is null, so each transfer blocks the calling
 * thread. GetDevicePaths lists device paths through setupapi and frees the list in every case.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace CalreTec.WinWrappers.WinUSB
{
    /// <summary>
    /// winusb.dll, kernel32 CreateFile and setupapi device enumeration. Runs on Windows only.
    /// </summary>
    public class WinUSBWrapper : IWinUSBWrapper
    {
        /// <summary>
        /// CreateFile access, sharing and creation values, and the setupapi DIGCF flags used by
        /// GetDevicePaths.
        /// </summary>
        private const uint GenericRead = 0x80000000;
        private const uint GenericWrite = 0x40000000;
        private const uint FileShareReadWrite = 0x3;
        private const uint OpenExisting = 3;
        private const uint FileAttributeNormal = 0x80;
        private const uint FileFlagOverlapped = 0x40000000;
        private const uint DigcfPresent = 0x2;
        private const uint DigcfDeviceInterface = 0x10;
        /// <summary>
        /// Win32 error codes that ThrowLastError maps to specific exception types.
        /// </summary>
        private const int ErrorInvalidHandle = 6;
        private const int ErrorNotEnoughMemory = 8;
        private const int ErrorOutOfMemory = 14;
        private const int ErrorSemTimeout = 121;
        private const int ErrorOperationAborted = 995;

        /// <summary>
        /// SP_DEVICE_INTERFACE_DATA; CbSize must hold its marshalled size before it is enumerated.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SpDeviceInterfaceData
        {
            public int CbSize;
            public Guid InterfaceClassGuid;
            public int Flags;
            public IntPtr Reserved;
        }

        #region DLL imports
        /// <summary>
        /// Every import sets SetLastError, so Marshal.GetLastWin32Error returns the native error
        /// after a false result.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode,
            IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_Initialize(SafeFileHandle deviceHandle, out IntPtr interfaceHandle);

        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_Free(IntPtr interfaceHandle);

        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_QueryDeviceInformation(IntPtr interfaceHandle, uint informationType,
            ref uint bufferLength, [Out] byte[] buffer);

        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_QueryInterfaceSettings(IntPtr interfaceHandle, byte alternateInterfaceNumber,
            [Out] InterfaceDescriptor usbAltInterfaceDescriptor);

        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_QueryPipe(IntPtr interfaceHandle, byte alternateInterfaceNumber, byte pipeIndex,
            [Out] PipeInformation pipeInformation);

        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_SetPipePolicy(IntPtr interfaceHandle, byte pipeID, uint policyType,
            uint valueLength, ref int value);

        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_AbortPipe(IntPtr interfaceHandle, byte pipeID);

        /// <summary>
        /// The buffer is taken as a pointer so the caller can start at an offset inside a pinned
        /// array.
        /// </summary>
        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_ReadPipe(IntPtr interfaceHandle, byte pipeID, IntPtr buffer, uint bufferLength,
            out uint lengthTransferred, IntPtr overlapped);

        [DllImport("winusb.dll", SetLastError = true)]
        private static extern bool WinUsb_WritePipe(IntPtr interfaceHandle, byte pipeID, IntPtr buffer, uint bufferLength,
            out uint lengthTransferred, IntPtr overlapped);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, IntPtr enumerator, IntPtr hwndParent, uint flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData,
            ref Guid interfaceClassGuid, uint memberIndex, ref SpDeviceInterfaceData deviceInterfaceData);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet,
            ref SpDeviceInterfaceData deviceInterfaceData, IntPtr deviceInterfaceDetailData,
            int deviceInterfaceDetailDataSize, out int requiredSize, IntPtr deviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
        #endregion

        /// <summary>
        /// Paths of the present devices exposing the device interface class guid.
        /// </summary>
        public static List<string> GetDevicePaths(Guid deviceInterfaceGuid)
        {
            var paths = new List<string>();
            var infoSet = SetupDiGetClassDevs(ref deviceInterfaceGuid, IntPtr.Zero, IntPtr.Zero,
                DigcfPresent | DigcfDeviceInterface);
            // SetupDiGetClassDevs signals failure with INVALID_HANDLE_VALUE, which is -1.
            if (infoSet == new IntPtr(-1)) ThrowLastError();
            try
            {
                var data = new SpDeviceInterfaceData { CbSize = Marshal.SizeOf<SpDeviceInterfaceData>() };
                // Enumeration stops at the first index where SetupDiEnumDeviceInterfaces returns
                // false; that result isn't turned into an exception.
                for (uint i = 0; SetupDiEnumDeviceInterfaces(infoSet, IntPtr.Zero, ref deviceInterfaceGuid, i, ref data); i++)
                {
                    // With no buffer, this call only reports the size it needs. Its false result
                    // is expected and not checked.
                    SetupDiGetDeviceInterfaceDetail(infoSet, ref data, IntPtr.Zero, 0, out var size, IntPtr.Zero);
                    var detail = Marshal.AllocHGlobal(size);
                    try
                    {
                        // SP_DEVICE_INTERFACE_DETAIL_DATA_W: cbSize, then the path.
                        Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
                        // The second call fills the buffer of that size, and a failure here
                        // throws.
                        if (!SetupDiGetDeviceInterfaceDetail(infoSet, ref data, detail, size, out size, IntPtr.Zero))
                            ThrowLastError();
                        // cbSize is a 4-byte DWORD, so the path string starts 4 bytes in.
                        paths.Add(Marshal.PtrToStringUni(detail + 4));
                    }
                    finally
                    {
                        // Freed for each device, even when reading its path throws.
                        Marshal.FreeHGlobal(detail);
                    }
                }
            }
            finally
            {
                // Runs after a throw too, so the device list is always released.
                SetupDiDestroyDeviceInfoList(infoSet);
            }

            return paths;
        }

        /// <summary>
        /// Throws ArgumentException when the device can't be opened, e.g. it is not there yet.
        /// </summary>
        public SafeFileHandle WinUSBCreateFile(string devicePath)
        {
            // OPEN_EXISTING fails when the device is missing, and WinUSB needs a handle opened
            // with FILE_FLAG_OVERLAPPED.
            var handle = CreateFile(devicePath, GenericRead | GenericWrite, FileShareReadWrite, IntPtr.Zero, OpenExisting,
                FileAttributeNormal | FileFlagOverlapped, IntPtr.Zero);
            if (!handle.IsInvalid) return handle;
            var error = Marshal.GetLastWin32Error();
            // Every error code becomes an ArgumentException here, unlike ThrowLastError, which
            // maps each code separately.
            throw new ArgumentException(new Win32Exception(error).Message, nameof(devicePath));
        }

        public void WinUSBInitialize(SafeFileHandle deviceHandle, ref IntPtr interfaceHandle)
        {
            Check(WinUsb_Initialize(deviceHandle, out interfaceHandle));
        }

        public void WinUSBFree(IntPtr interfaceHandle)
        {
            Check(WinUsb_Free(interfaceHandle));
        }

        public void WinUSBQueryDeviceInformation(IntPtr interfaceHandle, uint informationType, ref uint bufferLength,
            byte[] buffer)
        {
            Check(WinUsb_QueryDeviceInformation(interfaceHandle, informationType, ref bufferLength, buffer));
        }

        public void WinUSBQueryInterfaceSettings(IntPtr interfaceHandle, byte alternateInterfaceNumber,
            InterfaceDescriptor interfaceDescriptor)
        {
            Check(WinUsb_QueryInterfaceSettings(interfaceHandle, alternateInterfaceNumber, interfaceDescriptor));
        }

        public void WinUSBQueryPipe(IntPtr interfaceHandle, byte alternateInterfaceNumber, byte pipeIndex,
            PipeInformation pipeInformation)
        {
            Check(WinUsb_QueryPipe(interfaceHandle, alternateInterfaceNumber, pipeIndex, pipeInformation));
        }

        public void WinUSBSetPipePolicy(IntPtr interfaceHandle, byte pipeID, PipePolicy policyType, uint valueLength,
            int value)
        {
            // The native call takes a pointer to the value, so it is passed by ref; valueLength is
            // its size in bytes, for example 4 for an int timeout.
            Check(WinUsb_SetPipePolicy(interfaceHandle, pipeID, (uint)policyType, valueLength, ref value));
        }

        public void WinUSBAbortPipe(IntPtr interfaceHandle, byte pipeID)
        {
            Check(WinUsb_AbortPipe(interfaceHandle, pipeID));
        }

        public void WinUSBReadPipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length,
            ref uint lengthTransferred)
        {
            // Pinned so the GC can't move the array during the native call. Example: offset 10 and
            // length 64 let the device fill buffer[10] through buffer[73].
            var pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                // Blocks until the transfer completes, the pipe timeout runs out or the pipe is
                // aborted.
                Check(WinUsb_ReadPipe(interfaceHandle, pipeID, Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset),
                    (uint)length, out lengthTransferred, IntPtr.Zero));
            }
            finally
            {
                pin.Free();
            }
        }

        public void WinUSBWritePipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length,
            ref uint lengthTransferred)
        {
            // Pinned for the same reason as in the read: the native call works on the address of
            // buffer[offset].
            var pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                Check(WinUsb_WritePipe(interfaceHandle, pipeID, Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset),
                    (uint)length, out lengthTransferred, IntPtr.Zero));
            }
            finally
            {
                pin.Free();
            }
        }

        /// <summary>
        /// Every instance method except WinUSBCreateFile reports failure through here.
        /// </summary>
        private static void Check(bool succeeded)
        {
            if (!succeeded) ThrowLastError();
        }

        private static void ThrowLastError()
        {
            // Must run right after the failing call, before any other call can change the thread's
            // last error.
            var error = Marshal.GetLastWin32Error();
            var message = new Win32Exception(error).Message;
            switch (error)
            {
                case ErrorInvalidHandle: throw new ArgumentException(message);
                case ErrorNotEnoughMemory:
                case ErrorOutOfMemory: throw new OutOfMemoryException(message);
                // ERROR_SEM_TIMEOUT is what a pipe timeout gives, so callers can tell "nothing
                // arrived" from a real failure.
                case ErrorSemTimeout: throw new TimeoutException(message);
                // A transfer cut off by WinUsb_AbortPipe ends with this code.
                case ErrorOperationAborted: throw new OperationCanceledException(message);
                // Other codes become an IOException, with the error code kept as its HResult.
                default: throw new IOException(message, error);
            }
        }
    }
}
