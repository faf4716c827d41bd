using System;
using Microsoft.Win32.SafeHandles;

namespace CalreTec.WinWrappers.WinUSB
{
    /// <summary>
    /// The WinUSB calls USBDeviceBase makes. Each throws on failure: ArgumentException for a bad
    /// handle or path, TimeoutException, OperationCanceledException for an aborted transfer,
    /// OutOfMemoryException, or IOException.
    /// </summary>
    public interface IWinUSBWrapper
    {
        SafeFileHandle WinUSBCreateFile(string devicePath);
        void WinUSBInitialize(SafeFileHandle deviceHandle, ref IntPtr interfaceHandle);
        void WinUSBFree(IntPtr interfaceHandle);
        void WinUSBQueryDeviceInformation(IntPtr interfaceHandle, uint informationType, ref uint bufferLength, byte[] buffer);
        void WinUSBQueryInterfaceSettings(IntPtr interfaceHandle, byte alternateInterfaceNumber, InterfaceDescriptor interfaceDescriptor);
        void WinUSBQueryPipe(IntPtr interfaceHandle, byte alternateInterfaceNumber, byte pipeIndex, PipeInformation pipeInformation);
        void WinUSBSetPipePolicy(IntPtr interfaceHandle, byte pipeID, PipePolicy policyType, uint valueLength, int value);
        void WinUSBAbortPipe(IntPtr interfaceHandle, byte pipeID);
        void WinUSBReadPipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length, ref uint lengthTransferred);
        void WinUSBWritePipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length, ref uint lengthTransferred);
    }
}
