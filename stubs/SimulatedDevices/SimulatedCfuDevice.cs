// Stands in for a USB device in CFU (firmware upgrade) mode, the far end that PortFactory reaches
// through WinUSB: its memories (byte arrays), its information record in flash, and its answers to
// the SP requests the program sends.
using System;
using System.Collections.Generic;
using System.Linq;
using CalreTec.IO.MemDotH.Structs;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Serializers.ProtoBufStyle;

namespace SimulatedDevices
{
    public class SimulatedCfuDevice : ISimulatedDevice
    {
        /// <summary>
        /// Where the device keeps its information record, as CfuDevice reads it.
        /// </summary>
        public const int DeviceInformationAddress = 0x00010200;
        public const MemoryType DeviceInformationMemory = MemoryType.InternalFlash;

        public class Memory
        {
            public Memory(MemoryType type, int startAddress, int size, int sectorSize)
            {
                Type = type;
                StartAddress = startAddress;
                SectorSize = sectorSize;
                Data = new byte[size];
            }

            public MemoryType Type { get; }
            public int StartAddress { get; }
            public int SectorSize { get; }
            public byte[] Data { get; }
        }

        private readonly Dictionary<MemoryType, Memory> _memories;

        public SimulatedCfuDevice(string devicePath, DeviceInformationResponse information, params Memory[] memories)
        {
            DevicePath = devicePath;
            _memories = memories.ToDictionary(p => p.Type);
            Serializer = new ProtoBufStyleSerializer();
            Serializer.AddCatalog(typeof(SPPort).Assembly);
            Serializer.AddCatalog(typeof(GetMemoriesRequest).Assembly);
            var record = Serializer.Serialize(information);
            Array.Copy(record, 0, this[DeviceInformationMemory].Data, DeviceInformationAddress - this[DeviceInformationMemory].StartAddress, record.Length);
        }

        public string DevicePath { get; }

        public ProtoBufStyleSerializer Serializer { get; }

        public Memory this[MemoryType type] => _memories[type];

        public byte FuMode { get; private set; }

        public DeviceResetRequest LastReset { get; private set; }

        public bool IsShutDown { get; private set; }

        /// <summary>
        /// Raised on a reset, after which the device starts what the request names.
        /// </summary>
        public event Action<DeviceResetRequest> WasReset;

        public IPort NewPort() => new SimulatedPort(DevicePath, Answer);

        /// <summary>
        /// Reads the SP frames (SPM_Header, then the body) the host wrote; each answer goes back as a
        /// frame with the request's token.
        /// </summary>
        public IEnumerable<byte[]> Answer(List<byte> fromHost)
        {
            var headerSize = SPM_Header.SizeOf();
            while (fromHost.Count >= headerSize)
            {
                var frame = fromHost.ToArray();
                var header = (SPM_Header)Serializer.Deserialize(frame);
                if (frame.Length < headerSize + header.MessageLength) yield break;
                fromHost.RemoveRange(0, headerSize + header.MessageLength);

                var answer = Handle(Serializer.Deserialize(frame, headerSize));
                if (answer == null) continue;
                var body = Serializer.Serialize(answer);
                var replyHeader = SPM_Header.New();
                replyHeader.MessageLength = body.Length;
                replyHeader.Token = header.Token;
                yield return Serializer.Serialize(replyHeader);
                yield return body;
            }
        }

        /// <summary>
        /// The device's answer to one request, or null when it sends none: a reset or a shutdown
        /// ends the link, and a shut down device hears nothing.
        /// </summary>
        public SPMsgBase Handle(object request)
        {
            if (IsShutDown) return null;
            switch (request)
            {
                case GetMemoriesRequest _:
                    return new GetMemoriesResponse { Memories = _memories.Keys.Select(p => (byte)p).ToArray() };
                case GetMemoryPropertiesRequest properties:
                    if (!_memories.TryGetValue((MemoryType)properties.Memory, out var memory))
                        return new GetMemoryPropertiesResponse { ErrorInfo = "Not supported memory: " + properties.Memory };
                    return new GetMemoryPropertiesResponse { StartAddress = memory.StartAddress, Size = memory.Data.Length, SectorSize = memory.SectorSize };
                case MemCpy2Request write:
                    var writeError = Locate(write.DestMemoryType, write.DestAddress, write.Size, out var destination, out var destOffset);
                    if (writeError == null) Array.Copy(write.SrcBuffer, 0, destination.Data, destOffset, write.Size);
                    return new SPMsgErrorable { ErrorInfo = writeError };
                case MemCpy3Request read:
                    var readError = Locate(read.SrcMemoryType, read.SrcAddress, read.Size, out var source, out var srcOffset);
                    return new MemCpy3Response { ErrorInfo = readError, DestBuffer = readError == null ? source.Data.Skip(srcOffset).Take((int)read.Size).ToArray() : null };
                case SetFuModeRequest setFuMode:
                    FuMode = setFuMode.Mode;
                    return new SetFuModeResponse();
                case DeviceResetRequest reset:
                    LastReset = reset;
                    WasReset?.Invoke(reset);
                    return null;
                case DeviceShutdownRequest _:
                    IsShutDown = true;
                    return null;
                default:
                    return new SPMsgErrorable { ErrorInfo = "Not supported request: " + request?.GetType().Name };
            }
        }

        private string Locate(int memoryType, uint address, uint size, out Memory memory, out int offset)
        {
            offset = 0;
            if (!_memories.TryGetValue((MemoryType)memoryType, out memory))
                return "Not supported memory: " + memoryType;
            offset = (int)(address - memory.StartAddress);
            if (address < memory.StartAddress || offset + (long)size > memory.Data.Length)
                return $"Address out of memory: 0x{address:x8}, size {size}";
            return null;
        }
    }
}
