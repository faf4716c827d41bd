// Stands in for an AiO device found over Bluetooth LE, the far end of BleDevice (WinRT GATT): it reads
// the BLE frames written to it (header with stamp, number and message id, body, CRC16 footer) with the
// BLE serializer of its data dictionary version and answers the information request with a response
// frame (stamp, number, message id, the request's number and status, body, CRC16).
using System;
using System.Collections.Generic;
using System.Linq;
using CalreTec.Cryptography.CRC;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.BLE;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOBleEnums;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.HeadersAndFooters;
using CalreTec.Serializers.AiOSerializer.Serializers;

namespace SimulatedDevices
{
    public class SimulatedAiOBleDevice : ISimulatedDevice
    {
        private const int RequestHeaderSize = 6;
        private const int FooterSize = 2;
        private ushort _messageNumber;

        /// <summary>
        /// The BLE address, which is also the serial number, is the one in the device path.
        /// </summary>
        public SimulatedAiOBleDevice(string devicePath, ushort firmwareId, string firmwareVersion, string dataDictionaryVersion)
        {
            DevicePath = devicePath;
            Information = SimulatedAiODevice.NewInformation<BLE_DeviceInformationMessage>(devicePath, firmwareId, firmwareVersion, dataDictionaryVersion);
            Serializer = new AiOSerializerFactory().CreateInstance((AiOFactoryId)(2100 + Version.Parse(dataDictionaryVersion).Minor));
        }

        public string DevicePath { get; }

        public BLE_DeviceInformationMessage Information { get; }

        public ISerializable Serializer { get; }

        public IPort NewPort() => new SimulatedBlePort(DevicePath, Answer);

        public IEnumerable<byte[]> Answer(List<byte> fromHost)
        {
            while (fromHost.Count >= RequestHeaderSize)
            {
                var frame = fromHost.ToArray();
                var messageId = BitConverter.ToUInt16(frame, 4);
                var bodySize = Serializer.GetObjectSize(messageId);
                if (frame.Length < RequestHeaderSize + bodySize + FooterSize) yield break;
                fromHost.RemoveRange(0, RequestHeaderSize + bodySize + FooterSize);
                var request = Serializer.Deserialize(frame.Skip(4).Take(2 + bodySize).ToArray());
                if (!(request is GetBLEDeviceInformationMessage)) continue;

                var message = Serializer.Serialize(Information);
                var header = Serializer.Serialize(new AiOBleMessageResponseHeader(++_messageNumber, BitConverter.ToUInt16(message, 0),
                    BitConverter.ToUInt16(frame, 2), (ushort)AiOBleRequestStatusType.Success));
                var headerAndBody = header.Concat(message.Skip(2)).ToArray();
                yield return headerAndBody.Concat(Serializer.Serialize(new AiOBleMessageFooter(CRC.CalculateCRC16(headerAndBody)))).ToArray();
            }
        }

        /// <summary>
        /// The BLE link; the device never drops it here.
        /// </summary>
        private class SimulatedBlePort : SimulatedPort, IBlePort
        {
            public SimulatedBlePort(string devicePath, Func<List<byte>, IEnumerable<byte[]>> answer) : base(devicePath, answer)
            {
            }

            public event DeviceDisconnectedEventHandler DeviceDisconnected { add { } remove { } }
        }
    }
}
