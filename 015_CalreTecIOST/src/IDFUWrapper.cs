/*
 * Declares the operations a DFU wrapper exposes for one device: its identity and open state,
 * descriptor queries, configuration selection, and asynchronous download, upload and detach that
 * take a cancellation token. Descriptor queries hand back their results through ref, out or
 * caller-supplied descriptor objects rather than return values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.ST.Types;
using CalreTec.WinWrappers.WinUSB;

namespace CalreTec.IO.ST
{
    /// <summary>
    /// The STDFU.dll calls DFUDevice makes, on one device.
    /// </summary>
    public interface IDFUWrapper
    {
        string DevicePath { get; }
        string SerialNumber { get; }
        bool IsOpen { get; }
        void SetSerialNumber(string serialNumber);
        void Open();
        void Close();
        void GetDeviceDescriptor(ref DeviceDescriptor deviceDescriptor);
        /// <summary>
        /// Gives back the DFU interface number and the count of alternate settings as out values,
        /// and fills the functional descriptor passed by ref.
        /// </summary>
        void GetDFUDescriptor(out int dfuInterfaceNum, out int nbOfAlternates, ref FunctionalDescriptor dfuDescriptor);
        void GetInterfaceDescriptor(int configIndex, int interfaceIndex, int alternateIndex, InterfaceDescriptor usbDescriptor);
        void GetStringDescriptor(int index, IntPtr stringBuffer, int bufferSize);
        void SelectCurrentConfiguration(int configIndex, int interfaceIndex, int alternateSetIndex);
        Task DnloadAsync(byte[] pBuffer, int nBytes, int nBlocks, CancellationToken token);
        Task UploadAsync(byte[] pBuffer, int nBytes, int nBlocks, CancellationToken token);
        Task DetachAsync(int address, CancellationToken token);
    }
}
