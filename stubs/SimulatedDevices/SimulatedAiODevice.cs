// Stands in for a USB device in AiO mode, the far end that PortFactory reaches through WinUSB as an
// AiODevice: it reads the AiO raw frames written to it (header, message id, classifier, length, body)
// with the AiO serializer of its data dictionary version, answers the information, licence,
// statistics, capability and secured-DSP requests, and on the switch request leaves and comes back as its
// simulated CFU device (the same serial); a reset of that device into its application brings it back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalreTec.IO.Ports;
using MemoryType = CalreTec.IO.Ports.SP.CommonStructs.MemoryType;
using CalreTec.IO.Ports.USB;
using CalreTec.Serialization;
using CalreTec.Serializers.AiOSerializer;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Common;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Request;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Request;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Response;
using CalreTec.Serializers.AiOSerializer.Serializers;

namespace SimulatedDevices
{
    public class SimulatedAiODevice : ISimulatedDevice
    {
        private const int FrameHeaderSize = 8;
        private readonly SimulatedPortFactory _factory;
        private readonly SimulatedCfuDevice _cfuMode;

        /// <summary>
        /// The serial number is the one in the device path; cfuMode is the device it becomes on the switch.
        /// </summary>
        public SimulatedAiODevice(SimulatedPortFactory factory, string devicePath, ushort firmwareId, string firmwareVersion, string dataDictionaryVersion, SimulatedCfuDevice cfuMode)
        {
            _factory = factory;
            _cfuMode = cfuMode;
            DevicePath = devicePath;
            Information = NewInformation<DeviceInformationResponse>(devicePath, firmwareId, firmwareVersion, dataDictionaryVersion);
            Serializer = new AiOSerializerFactory().CreateInstance((AiOFactoryId)(1100 + Version.Parse(dataDictionaryVersion).Minor));
            _cfuMode.WasReset += reset =>
            {
                if (reset.Memory == (MemoryType)(-1)) Switch(_cfuMode, this);
            };
        }

        public string DevicePath { get; }

        public DeviceInformationResponse Information { get; }

        public ISerializable Serializer { get; }

        public DeviceLicenseResponse License { get; } = new DeviceLicenseResponse { MeasurementCount = 100 };

        public IPort NewPort() => new SimulatedPort(DevicePath, Answer);

        /// <summary>
        /// Each data frame's body is one request; each answer goes back as a data frame with its id.
        /// </summary>
        public IEnumerable<byte[]> Answer(List<byte> fromHost)
        {
            while (fromHost.Count >= FrameHeaderSize && fromHost.Count >= FrameHeaderSize + BitConverter.ToUInt16(fromHost.ToArray(), 6))
            {
                var frame = fromHost.ToArray();
                var length = BitConverter.ToUInt16(frame, 6);
                fromHost.RemoveRange(0, FrameHeaderSize + length);
                var answer = Handle(Serializer.Deserialize(frame.Skip(FrameHeaderSize).Take(length).ToArray()));
                if (answer == null) continue;
                var body = Serializer.Serialize(answer);
                yield return new[] { BitConverter.GetBytes((ushort)0xE38C), frame.Skip(2).Take(2).ToArray(), BitConverter.GetBytes((ushort)AiOClassifier.Data), BitConverter.GetBytes((ushort)body.Length), body }
                    .SelectMany(p => p).ToArray();
            }
        }

        /// <summary>
        /// The answer to one request, or null when it sends none (the switch ends the link).
        /// </summary>
        public object Handle(object request)
        {
            switch (request)
            {
                case GetDeviceInformationMessage _:
                    return Information;
                case GetDeviceLicenseMessage _:
                    return License;
                case GetDeviceStatsMessage _:
                    return new DeviceStatsResponse();
                case GetDeviceCapabilitiesAiOMessage _:
                    return new DeviceCapabilitiesAiOMessage();
                case InitializeSecuredDSPRequest _:
                    return new SecuredDSPMessage();
                case SwitchModeOfOperationRequestMessage switchMode when switchMode.StartupApplication == StartupApplicationType.DFU:
                    Switch(this, _cfuMode);
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The device leaves and comes back in its other mode once the request is written.
        /// </summary>
        private void Switch(ISimulatedDevice from, ISimulatedDevice to)
        {
            Task.Run(() =>
            {
                _factory.Unplug(from);
                _factory.Plug(to);
            });
        }

        /// <summary>
        /// The information a device of this serial (the one in the device path) answers with.
        /// </summary>
        internal static T NewInformation<T>(string devicePath, ushort firmwareId, string firmwareVersion, string dataDictionaryVersion) where T : DeviceInformationResponse, new()
        {
            return new T
            {
                SerialNumber = Text(USBHelper.GetSerialNumberFromDevicePath(devicePath)), ModelVersion = Text(""), CfuVersion = Text(""), FirmwareId = firmwareId,
                FirmwareVersion = Text(firmwareVersion), MedicalLibraryVersion = Text(""), DataDictionaryVersion = Text(dataDictionaryVersion)
            };
        }

        /// <summary>
        /// The message's fixed 15-character text, padded with NULs.
        /// </summary>
        private static string Text(string value) => value.PadRight(15, '\0');
    }
}
