/*
 * Drives the port and device classes against in-process far ends rather than hardware. SpFarEnd
 * answers SP requests from a byte array, SimulatedPort acknowledges AiO chunks,
 * SimulatedStDfuDevice plays an ST DFU device, and WinUsbFake replaces the WinUSB calls. Each test
 * opens its port or device before use and then checks what reaches the far end: reply routing by
 * token, memory copies, the chunking of a long write, sector mapping and pipe selection. The SP
 * tests share SpFarEnd: its Write parses the host's frames and queues a reply, which its Read then
 * hands back byte by byte.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.MemDotH;
using CalreTec.IO.MemDotH.Structs;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.AiORaw;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.IO.Ports.USB;
using CalreTec.IO.ST;
using CalreTec.IO.ST.Types;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Win32.SafeHandles;
using SimulatedDevices;
using Xunit;

namespace CalreTec.Tests
{
    public class PortsTests
    {
        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        public async Task SPPort_HandsAReplyOnlyToTheCallerOfItsToken(int tokenShift, bool matched)
        {
            // Each reply carries the request's token plus TokenShift, so with 1 the reply no
            // longer matches the 7 the handler registered for.
            var farEnd = new SpFarEnd { TokenShift = tokenShift };
            using (var port = new SPPort(NullLogger<SPPort>.Instance, farEnd, new ProtoBufStyleSerializer()))
            {
                await port.Open();
                var replied = new ManualResetEventSlim();
                port.Register(this, typeof(SPMsgErrorable), o => replied.Set(), 7, true);

                await port.WriteAsync(new GetDeviceInformationRequest(), 7);

                // A matching reply gets five seconds to arrive. A mismatched one gets half a
                // second to show it is not delivered, which keeps that case short.
                Assert.Equal(matched, replied.Wait(matched ? 5000 : 500));
            }
        }

        [Fact]
        public async Task DeviceMemoryInterface_CopiesToDeviceMemoryAndComparesBack()
        {
            var farEnd = new SpFarEnd();
            using (var port = new SPPort(NullLogger<SPPort>.Instance, farEnd, new ProtoBufStyleSerializer()))
            {
                var memory = new DeviceMemoryInterface(NullLogger<DeviceMemoryInterface>.Instance, port);
                await port.Open();
                // Task.Run starts Initialize on a thread-pool thread that has no synchronization
                // context, unlike the next test.
                await Task.Run(memory.Initialize);
                // The byte cast wraps i*7, so the pattern varies across all 1000 bytes. Written at
                // 0x10, the data ends at 0x3F8, inside SpFarEnd's 4096-byte Memory.
                var data = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();

                await memory.Memcpy(0x10, MemoryType.SpiFlash, data, 0, (uint)data.Length, null, CancellationToken.None);

                // Checks SpFarEnd's array directly at offset 0x10, without reading the data back
                // through the port.
                Assert.Equal(data, farEnd.Memory.Skip(0x10).Take(data.Length));
                Assert.True(await memory.Memcmp(data, 0, 0x10, MemoryType.SpiFlash, (uint)data.Length, null, CancellationToken.None));
                // Only the last byte differs, so a false result shows that Memcmp compares up to
                // offset 999.
                data[999]++;
                Assert.False(await memory.Memcmp(data, 0, 0x10, MemoryType.SpiFlash, (uint)data.Length, null, CancellationToken.None));
            }
        }

        [Fact]
        public async Task DeviceMemoryInterface_InitializesOnASingleThreadedContext()
        {
            var farEnd = new SpFarEnd();
            using (var port = new SPPort(NullLogger<SPPort>.Instance, farEnd, new ProtoBufStyleSerializer()))
            {
                var memory = new DeviceMemoryInterface(NullLogger<DeviceMemoryInterface>.Instance, port);
                await port.Open();
                var context = new SingleThreadContext();
                Task initialize = null;
                // Like a UI thread: it starts Initialize, then runs only what is posted to it.
                var uiThread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                    initialize = memory.Initialize();
                    // Suppose Initialize blocked this thread while waiting for work it had posted
                    // to the context. The loop could then never run that work, and Join would time
                    // out after ten seconds. TryTake waits at most 100 ms, so IsCompleted is
                    // rechecked even when nothing is posted.
                    while (!initialize.IsCompleted)
                        if (context.Posted.TryTake(out var work, 100)) work();
                }) { IsBackground = true };
                uiThread.Start();

                Assert.True(uiThread.Join(10000), "Initialize did not finish on the single-threaded context.");
                // Awaiting the task rethrows any exception that Initialize ended with.
                await initialize;
            }
        }

        [Fact]
        public async Task AiOPort_SendsALargeMessageWhoseTailIsShorterThanOneRecord()
        {
            var frames = new List<byte[]>();
            // The callback takes the bytes sent by the host as one frame and clears them, so the
            // next frame starts empty.
            var farEnd = new SimulatedPort(@"\\?\usb#vid_2395&pid_2001#SN42#{00000000-0000-0000-0000-000000000000}", fromHost =>
            {
                var frame = fromHost.ToArray();
                fromHost.Clear();
                frames.Add(frame);
                // Acknowledges each chunk: header, message id, the ack classifier and the chunk number.
                return new[] { frame.Take(4).Concat(BitConverter.GetBytes((ushort)AiOClassifier.Ack)).Concat(frame.Skip(6).Take(2)).ToArray() };
            });
            // 7 leading bytes, the last two giving a record size of 100, then 29 records and a 50-byte tail.
            var payload = Enumerable.Range(0, 2957).Select(i => (byte)(i * 7)).ToArray();
            // 7 + 29 × 100 + 50 = 2957, the payload length above.
            payload[5] = 100;
            payload[6] = 0;
            using (var port = new AiOPort(NullLogger<AiOPort>.Instance, farEnd, new RawSerializer()))
            {
                await port.Open();

                // WriteAsync runs on a pool thread and races a ten-second delay, so a write that
                // stalls waiting for an ack fails the test instead of hanging it.
                var write = Task.Run(() => port.WriteAsync(payload));

                Assert.True(await Task.WhenAny(write, Task.Delay(10000)) == write, "The write did not finish.");
                await write;
                // Each frame starts with 10 bytes of framing. With those skipped, the frames in
                // order must give back the whole payload, tail included.
                Assert.Equal(payload, frames.SelectMany(frame => frame.Skip(10)));
                // Bytes 4 and 5 of the final frame hold the classifier, which must mark it as the
                // last chunk.
                Assert.Equal((ushort)AiOClassifier.LastChunk, BitConverter.ToUInt16(frames.Last(), 4));
            }
        }

        [Fact]
        public async Task DFUDevice_MapsTheStSectorString()
        {
            var device = new DFUDevice(NullLogger<DFUDevice>.Instance,
                new SimulatedStDfuDevice(@"\\?\usb#vid_0483&pid_df11#6&12345678&0&1#{00000000-0000-0000-0000-000000000000}"));

            await device.Open();

            // Item2 of the FlashLow entry is the sector list mapped from the simulator's sector
            // string.
            var sectors = device.Sectors[MemoryType.FlashLow].Item2;
            Assert.Equal(8, sectors.Count);
            // Sector 0 is 16 KB and read-only at the flash base; sector 4 starts at 0x08010000,
            // holds 64 KB and can be erased and written.
            Assert.Equal((0x08000000u, 16384u, SectorType.Read), (sectors[0].StartAddress, sectors[0].SectorSize, sectors[0].MappingSectorType));
            Assert.Equal((0x08010000u, 65536u, SectorType.ReadWriteAndErase), (sectors[4].StartAddress, sectors[4].SectorSize, sectors[4].MappingSectorType));
            Assert.Equal(0x08060000u, sectors[7].StartAddress);
            Assert.Equal(512 * 1024, device.SupportedMemories[MemoryType.FlashLow].Size);
            // 512 KB from 0x08000000 ends at 0x08080000, so a read starting there lies just past
            // the end.
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() =>
                device.ReadAsync(MemoryType.FlashLow, 0x08080000, new byte[4], 0, 4, null, CancellationToken.None));
        }

        [Fact]
        public async Task DFUDevice_WritesAcrossIntoALargerSectorAndRefusesRangesPastTheEnd()
        {
            var simulator = new SimulatedStDfuDevice(@"\\?\usb#vid_0483&pid_df11#6&12345678&0&1#{00000000-0000-0000-0000-000000000000}");
            var device = new DFUDevice(NullLogger<DFUDevice>.Instance, simulator);
            await device.Open();
            // Starts 0x100 bytes before the end of the 64K sector and runs 0x10100 bytes into the next 128K one.
            var data = Enumerable.Range(0, 0x10200).Select(i => (byte)(i * 7)).ToArray();

            // 0x10200 bytes from 0x0801FF00 end at 0x08030100.
            await device.WriteAsync(MemoryType.FlashLow, 0x0801FF00, data, 0, data.Length, null, CancellationToken.None);

            // Flash index 0 is address 0x08000000, so the data must appear from index 0x1FF00.
            Assert.Equal(data, simulator.Flash.Skip(0x1FF00).Take(data.Length));
            // 0x08070000 lies inside the flash, but 0x08070000 + 0x10200 = 0x08080200 runs 0x200
            // past the end at 0x08080000, so WriteAsync throws.
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() =>
                device.WriteAsync(MemoryType.FlashLow, 0x08070000, data, 0, data.Length, null, CancellationToken.None));
        }

        [Fact]
        public async Task USBDevice_OpensOnBulkInAndOutAndRefusesOtherPipeCounts()
        {
            // WinUsbFake maps pipe index 0 to 0x81 and every other index to 0x02, so two endpoints
            // give one bulk IN and one bulk OUT pipe.
            var wrapper = new WinUsbFake { Endpoints = 2 };
            var device = new BulkInBulkOutDevice(NullLogger<BulkInBulkOutDevice>.Instance, @"\\?\usb#vid_2395&pid_2001#SN42#{00000000-0000-0000-0000-000000000000}", wrapper);

            await device.Open();
            device.Write(new byte[3], 0, 3);
            device.Read(new byte[2], 0, 2);

            // The device path carries SN42, which SerialNumber must report.
            Assert.Equal("SN42", device.SerialNumber);
            // The write went out on 0x02 and the read came in on 0x81, in call order.
            Assert.Equal(new byte[] { 0x02, 0x81 }, wrapper.Transfers);
            await device.Close();
            // A third endpoint makes Open throw IOException, and the device must not be left open
            // afterwards.
            wrapper.Endpoints = 3;
            await Assert.ThrowsAsync<IOException>(device.Open);
            Assert.False(device.IsOpen);
        }

        /// <summary>
        /// The device end of an SP link: reads the header and body frames written to it and answers
        /// each request, keeping its memory in a byte array.
        /// </summary>
        private class SpFarEnd : IPort
        {
            /// <summary>
            /// Reply bytes queued by Write. Read blocks on this queue until a byte arrives or the
            /// token is cancelled.
            /// </summary>
            private readonly BlockingCollection<byte> _toHost = new BlockingCollection<byte>();
            /// <summary>
            /// Host bytes gathered across Write calls until one header and its body are complete.
            /// </summary>
            private readonly List<byte> _fromHost = new List<byte>();
            private readonly ProtoBufStyleSerializer _serializer = new ProtoBufStyleSerializer();
            /// <summary>
            /// The device memory that MemCpy2 writes into and MemCpy3 reads from; its length is
            /// also reported as the memory size.
            /// </summary>
            public readonly byte[] Memory = new byte[4096];
            /// <summary>
            /// Added to the request's token in each reply header.
            /// </summary>
            public int TokenShift;

            public SpFarEnd()
            {
                // Both assemblies are cataloged so that the serializer knows the SP header and the
                // memory requests and responses.
                _serializer.AddCatalog(typeof(SPPort).Assembly);
                _serializer.AddCatalog(typeof(DeviceMemoryInterface).Assembly);
            }

            public bool IsOpen { get; private set; }
            public string DevicePath => "sp-far-end";
            public string SerialNumber => "SP1";
            public int ReadTimeout { get; set; }
            public int WriteTimeout { get; set; }
            public void SetSerialNumber(string serialNumber) { }
            public Task Open() { IsOpen = true; return Task.CompletedTask; }
            public Task Close() { IsOpen = false; return Task.CompletedTask; }
            public void Dispose() { }
            public int Read(byte[] buffer, int offset, int size) => Read(buffer, offset, size, CancellationToken.None);
            public int Write(byte[] buffer, int offset, int size) => Write(buffer, offset, size, CancellationToken.None);

            public int Read(byte[] buffer, int offset, int size, CancellationToken token)
            {
                for (var i = 0; i < size; i++) buffer[offset + i] = _toHost.Take(token);
                return size;
            }

            public int Write(byte[] buffer, int offset, int size, CancellationToken token)
            {
                _fromHost.AddRange(buffer.Skip(offset).Take(size));
                var headerSize = SPM_Header.SizeOf();
                // Nothing can be parsed until a full header is in; the bytes stay in _fromHost for
                // the next call.
                if (_fromHost.Count < headerSize) return size;
                var header = (SPM_Header)_serializer.Deserialize(_fromHost.ToArray());
                // MessageLength is the body size. For example, with a 20-byte body, Write waits
                // until the header size plus 20 bytes are gathered.
                if (_fromHost.Count < headerSize + header.MessageLength) return size;
                // Deserializes the body starting right after the header, answers it and serializes
                // the answer.
                var body = _serializer.Serialize(Answer(_serializer.Deserialize(_fromHost.ToArray(), headerSize)));
                // Clearing here keeps the next message's header at index 0.
                _fromHost.Clear();
                var replyHeader = SPM_Header.New();
                replyHeader.MessageLength = body.Length;
                replyHeader.Token = header.Token + TokenShift;
                // Header and body go into the queue as one byte stream, which Read hands out one
                // byte at a time.
                foreach (var b in _serializer.Serialize(replyHeader).Concat(body)) _toHost.Add(b);
                return size;
            }

            /// <summary>
            /// Answers by request type; any request not listed gets an empty SPMsgErrorable.
            /// </summary>
            private object Answer(object request)
            {
                switch (request)
                {
                    case GetMemoriesRequest _:
                        return new GetMemoriesResponse { Memories = new[] { (byte)MemoryType.SpiFlash } };
                    case GetMemoryPropertiesRequest _:
                        // Reports one memory of 4096 bytes starting at address 0, with 256-byte
                        // sectors.
                        return new GetMemoryPropertiesResponse { StartAddress = 0, Size = Memory.Length, SectorSize = 256 };
                    case MemCpy2Request write:
                        // Copies Size bytes of the request's buffer into Memory at DestAddress.
                        Array.Copy(write.SrcBuffer, 0, Memory, write.DestAddress, write.Size);
                        return new SPMsgErrorable();
                    case MemCpy3Request read:
                        return new MemCpy3Response { DestBuffer = Memory.Skip((int)read.SrcAddress).Take((int)read.Size).ToArray() };
                    default:
                        return new SPMsgErrorable();
                }
            }
        }

        /// <summary>
        /// Like a UI thread's context: what is posted waits until the owning thread runs it.
        /// </summary>
        private class SingleThreadContext : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();
            /// <summary>
            /// Post only queues the callback; the thread that drains Posted must take and run each
            /// item.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Posted.Add(() => d(state));
        }

        /// <summary>
        /// Takes byte arrays as already serialized messages.
        /// </summary>
        private class RawSerializer : ISerializable
        {
            /// <summary>
            /// Serialize only casts, so every message must already be a byte array.
            /// </summary>
            public byte[] Serialize(object message) => (byte[])message;
            public object Deserialize(byte[] byteArray) => byteArray;
            /// <summary>
            /// Returns the bytes after offset as a new array.
            /// </summary>
            public object Deserialize(byte[] byteArray, int offset) => byteArray.Skip(offset).ToArray();
            public bool IsSupportedObject(object message) => message is byte[];
            public int GetObjectSize(ushort messageId) => 0;
            public void AddCatalog(System.Reflection.Assembly assembly) { }
        }

        /// <summary>
        /// A WinUSB interface with bulk pipes 0x81 (IN) and 0x02 (OUT); records the pipe of each transfer.
        /// </summary>
        private class WinUsbFake : IWinUSBWrapper
        {
            /// <summary>
            /// WinUSBQueryInterfaceSettings reports this as the interface's endpoint count.
            /// </summary>
            public int Endpoints;
            public readonly List<byte> Transfers = new List<byte>();
            /// <summary>
            /// With ownsHandle false, releasing this handle closes nothing.
            /// </summary>
            public SafeFileHandle WinUSBCreateFile(string devicePath) => new SafeFileHandle(IntPtr.Zero, false);
            public void WinUSBInitialize(SafeFileHandle deviceHandle, ref IntPtr interfaceHandle) => interfaceHandle = new IntPtr(1);
            public void WinUSBFree(IntPtr interfaceHandle) { }
            public void WinUSBQueryDeviceInformation(IntPtr interfaceHandle, uint informationType, ref uint bufferLength, byte[] buffer) => buffer[0] = 3;
            public void WinUSBQueryInterfaceSettings(IntPtr interfaceHandle, byte alternateInterfaceNumber, InterfaceDescriptor interfaceDescriptor) => interfaceDescriptor.NumberOfEndpoints = (byte)Endpoints;
            public void WinUSBSetPipePolicy(IntPtr interfaceHandle, byte pipeID, PipePolicy policyType, uint valueLength, int value) { }
            public void WinUSBAbortPipe(IntPtr interfaceHandle, byte pipeID) { }

            public void WinUSBQueryPipe(IntPtr interfaceHandle, byte alternateInterfaceNumber, byte pipeIndex, PipeInformation pipeInformation)
            {
                pipeInformation.PipeType = PipeType.UsbdPipeTypeBulk;
                // Pipe index 0 is bulk IN 0x81, and every other index is bulk OUT 0x02.
                pipeInformation.PipeID = pipeIndex == 0 ? (byte)0x81 : (byte)0x02;
            }

            public void WinUSBReadPipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length, ref uint lengthTransferred)
            {
                Transfers.Add(pipeID);
                // Reports the full length as transferred, so no read comes up short.
                lengthTransferred = (uint)length;
            }

            public void WinUSBWritePipe(IntPtr interfaceHandle, byte pipeID, byte[] buffer, int offset, int length, ref uint lengthTransferred)
            {
                Transfers.Add(pipeID);
                // As with reads, the whole length counts as written.
                lengthTransferred = (uint)length;
            }
        }
    }
}
