// Stands in for an ST device in DFU mode behind STDFU.dll, at the IDFUWrapper seam that DFUDevice
// calls: one "Internal Flash" interface at 0x08000000 described by its ST string descriptor, the flash
// kept in a byte array, and the DFU downloads (set address pointer, erase, data blocks) and uploads
// carried out on it.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.Ports;
using CalreTec.IO.ST;
using CalreTec.IO.ST.Types;
using CalreTec.IO.Ports.USB;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging.Abstractions;

namespace SimulatedDevices
{
    public class SimulatedStDfuDevice : IDFUWrapper, ISimulatedDevice
    {
        public const uint FlashAddress = 0x08000000;

        /// <summary>
        /// Four read-only 16K sectors, one 64K and three 128K ones.
        /// </summary>
        private const string Descriptor = "@Internal Flash  /0x08000000/04*016Kg,01*064Kg,03*128Kg";

        private uint _addressPointer;

        public SimulatedStDfuDevice(string devicePath)
        {
            DevicePath = devicePath;
            SerialNumber = USBHelper.GetSerialNumberFromDevicePath(devicePath);
        }

        public byte[] Flash { get; } = new byte[4 * 0x4000 + 0x10000 + 3 * 0x20000];

        public string DevicePath { get; }
        public string SerialNumber { get; private set; }
        public bool IsOpen { get; private set; }
        public void SetSerialNumber(string serialNumber) => SerialNumber = serialNumber;
        public void Open() => IsOpen = true;
        public void Close() => IsOpen = false;
        public IPort NewPort() => new DFUDevice(NullLogger<DFUDevice>.Instance, this);

        /// <summary>
        /// Bootloader 0x200, which moves 1024 bytes a block.
        /// </summary>
        public void GetDeviceDescriptor(ref DeviceDescriptor deviceDescriptor) => deviceDescriptor.BcdDevice = 0x200;

        public void GetDFUDescriptor(out int dfuInterfaceNum, out int nbOfAlternates, ref FunctionalDescriptor dfuDescriptor)
        {
            dfuInterfaceNum = 0;
            nbOfAlternates = 1;
        }

        public void GetInterfaceDescriptor(int configIndex, int interfaceIndex, int alternateIndex, InterfaceDescriptor usbDescriptor)
        {
            usbDescriptor.Interface = 4;
            usbDescriptor.AlternateSetting = (byte)alternateIndex;
        }

        public void GetStringDescriptor(int index, IntPtr stringBuffer, int bufferSize)
        {
            var bytes = Encoding.ASCII.GetBytes(Descriptor + "\0");
            Marshal.Copy(bytes, 0, stringBuffer, bytes.Length);
        }

        public void SelectCurrentConfiguration(int configIndex, int interfaceIndex, int alternateSetIndex)
        {
        }

        /// <summary>
        /// Block 0 carries a command (0x21 set the address pointer, 0x41 erase the sector at the
        /// address); block n from 2 up is data for the pointer plus (n - 2) blocks.
        /// </summary>
        public Task DnloadAsync(byte[] pBuffer, int nBytes, int nBlocks, CancellationToken token)
        {
            if (nBlocks >= 2)
                Array.Copy(pBuffer, 0, Flash, Offset(nBlocks, nBytes), nBytes);
            else if (pBuffer[0] == 0x21)
                _addressPointer = BitConverter.ToUInt32(pBuffer, 1);
            else if (pBuffer[0] == 0x41)
            {
                var offset = (int)(BitConverter.ToUInt32(pBuffer, 1) - FlashAddress);
                Array.Fill(Flash, (byte)0xFF, offset, offset < 0x10000 ? 0x4000 : offset < 0x20000 ? 0x10000 : 0x20000);
            }
            return Task.CompletedTask;
        }

        public Task UploadAsync(byte[] pBuffer, int nBytes, int nBlocks, CancellationToken token)
        {
            Array.Copy(Flash, Offset(nBlocks, nBytes), pBuffer, 0, nBytes);
            return Task.CompletedTask;
        }

        public Task DetachAsync(int address, CancellationToken token) => Task.CompletedTask;

        private int Offset(int block, int blockSize) => (int)(_addressPointer - FlashAddress) + (block - 2) * blockSize;
    }
}
