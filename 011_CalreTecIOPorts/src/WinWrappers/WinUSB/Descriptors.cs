/*
 * Managed forms of the values the WinUSB wrapper passes in and out: device speed, pipe type, pipe
 * policy ids, and the interface and pipe descriptors that native calls fill in place.
 */
using System.Runtime.InteropServices;

namespace CalreTec.WinWrappers.WinUSB
{
    public enum DeviceSpeed : byte
    {
        LowSpeed = 1,
        FullSpeed = 2,
        HighSpeed = 3
    }

    public enum PipeType
    {
        /// <summary>
        /// Value 2 is the bulk entry of USBD_PIPE_TYPE.
        /// </summary>
        UsbdPipeTypeBulk = 2
    }

    public enum PipeDirection
    {
        In,
        Out
    }

    public enum PipePolicy : uint
    {
        /// <summary>
        /// Policy id for WinUsb_SetPipePolicy; its value is a timeout in milliseconds, and 0 means
        /// none.
        /// </summary>
        PIPE_TRANSFER_TIMEOUT = 3
    }

    public class DeviceInformation
    {
        public DeviceSpeed Speed { get; set; }
    }

    /// <summary>
    /// USB_INTERFACE_DESCRIPTOR; Interface is the index of its string descriptor.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class InterfaceDescriptor
    {
        /// <summary>
        /// With Pack = 1 these nine bytes match the 9-byte USB interface descriptor.
        /// </summary>
        public byte Length;
        public byte DescriptorType;
        public byte InterfaceNumber;
        public byte AlternateSetting;
        public byte NumberOfEndpoints;
        public byte InterfaceClass;
        public byte InterfaceSubClass;
        public byte InterfaceProtocol;
        public byte Interface;
    }

    /// <summary>
    /// WINUSB_PIPE_INFORMATION.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class PipeInformation
    {
        public PipeType PipeType;
        public byte PipeID;
        public ushort MaximumPacketSize;
        public byte Interval;
    }

    public static class PipeExtensions
    {
        /// <summary>
        /// Bit 7 of an endpoint address is set for IN pipes.
        /// </summary>
        public static PipeDirection GetPipeDirection(this byte pipeID)
        {
            // Example: 0x81 gives In, 0x01 gives Out.
            return (pipeID & 0x80) != 0 ? PipeDirection.In : PipeDirection.Out;
        }
    }
}
