/*
 * Status values and types for talking to a DFU device through STDFU.dll. DFUError holds the
 * library's return codes and the system codes it passes on, and its extensions test a code and
 * turn it into a log Error. StateCode and StatusCodeStruct describe the DFU_GETSTATUS reply, which
 * is laid out byte by byte as the USB DFU standard defines it.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using CalreTec.Logging.ContextData;

namespace CalreTec.Contracts.IO.ST
{
    /// <summary>
    /// Return codes of STDFU.dll: its own codes from 0x12340000 and the Windows system error codes
    /// it passes on. Every member needs a Description, DFUWrapper reads it for its exceptions.
    /// </summary>
    public enum DFUError : uint
    {
        /// <summary>
        /// StdfuNoerror is the only success value; every other value, declared or not, counts as an
        /// error in IsError.
        /// </summary>
        [Description("No error.")] StdfuNoerror = 0x12340000,
        [Description("Memory allocation failed.")] StdfuMemory = 0x12340001,
        [Description("Bad parameter.")] StdfuBadparameter = 0x12340002,
        [Description("Not implemented.")] StdfuNotImplemented = 0x12340003,
        [Description("Enumeration finished.")] StdfuEnumfinished = 0x12340004,
        [Description("The driver could not be opened.")] StdfuOpendrivererror = 0x12340005,
        [Description("Error while building a descriptor.")] StdfuErrordescriptorbuilding = 0x12340006,
        [Description("Pipe creation failed.")] StdfuPipecreationerror = 0x12340007,
        [Description("Pipe reset failed.")] StdfuPipereseterror = 0x12340008,
        [Description("Pipe abort failed.")] StdfuPipeaborterror = 0x12340009,
        [Description("String descriptor error.")] StdfuStringdescriptorerror = 0x1234000A,
        [Description("The driver is closed.")] StdfuDriverisclosed = 0x1234000B,
        [Description("Vendor request failed.")] StdfuVendorRqPb = 0x1234000C,
        [Description("Error while reading.")] StdfuErrorwhilereading = 0x1234000D,
        [Description("Error before reading.")] StdfuErrorbeforereading = 0x1234000E,
        [Description("Error while writing.")] StdfuErrorwhilewriting = 0x1234000F,
        [Description("Error before writing.")] StdfuErrorbeforewriting = 0x12340010,
        [Description("Device reset failed.")] StdfuDevicereseterror = 0x12340011,
        [Description("The unplug event can't be used.")] StdfuCantuseunplugevent = 0x12340012,
        [Description("Incorrect buffer size.")] StdfuIncorrectbuffersize = 0x12340013,
        [Description("Descriptor not found.")] StdfuDescriptornotfound = 0x12340014,
        [Description("The pipes are closed.")] StdfuPipesareclosed = 0x12340015,
        [Description("The pipes are open.")] StdfuPipesareopen = 0x12340016,
        [Description("Timeout while waiting for the reset.")] StdfuTimeoutwaitingforreset = 0x12340017,
        /// <summary>
        /// The system codes are small numbers outside the library's range, so one enum can hold
        /// both kinds without overlap.
        /// </summary>
        [Description("The system cannot find the path specified.")] SystemErrorPathNotFound = 3,
        [Description("Access is denied.")] SystemErrorAccessIsDenied = 5,
        [Description("The handle is invalid.")] SystemErrorInvalidHandle = 6,
        [Description("A device attached to the system is not functioning.")] SystemErrorGenFailure = 31,
        [Description("Cannot create a file when that file already exists.")] SystemErrorAlreadyExists = 183,
        [Description("Invalid access to memory location.")] SystemErrorInvalidAccessMemoryLocation = 998,
        [Description("Insufficient system resources exist to complete the requested service.")] SystemErrorNoSystemResources = 1450
    }

    public static class DFUErrorExtensions
    {
        public static bool IsError(this DFUError errorCode)
        {
            // Compares by value, so a code with no declared member still counts as an error.
            return errorCode != DFUError.StdfuNoerror;
        }

        public static Error GetLogError(this DFUError errorCode)
        {
            // Value is always eight hex digits; for example StdfuMemory gives "0x12340001". For a
            // code with no member, ToString gives the plain number.
            return new Error { ErrorType = nameof(DFUError), ErrorMessage = errorCode.ToString(), Value = $"0x{(uint)errorCode:X8}" };
        }
    }

    /// <summary>
    /// The DFU states the code waits on.
    /// </summary>
    public enum StateCode : byte
    {
        /// <summary>
        /// These numbers are the bState values defined by the USB DFU standard.
        /// </summary>
        DFUIdle = 2,
        DFUDownloadIdle = 5,
        DFUUploadIdle = 9,
        DFUError = 10
    }

    /// <summary>
    /// The answer of DFU_GETSTATUS.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StatusCodeStruct
    {
        /// <summary>
        /// With Pack = 1 the struct is the 6-byte status reply. A bStatus of 0 means OK in the DFU
        /// standard.
        /// </summary>
        public byte bStatus;
        /// <summary>
        /// Always three bytes: the poll timeout in milliseconds, least significant byte first. For
        /// example, 0x64, 0x00, 0x00 is 100 ms.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] bwPollTimeout;
        /// <summary>
        /// One byte, matching the byte-sized StateCode enum.
        /// </summary>
        public StateCode bState;
        /// <summary>
        /// Index of a string descriptor that describes the status.
        /// </summary>
        public byte iString;
    }
}
