/*
 * A response message describing the device. It is exported under IAiOMessageTypeInit and
 * IAiOMessageType, so the Init set and every set that includes the common contract (SwitchMode,
 * Cog and MTX) collect it. Its nine fields are written in CommParameter order 0 to 8.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common
{
    /// <summary>
    /// Answer to GetDeviceInformationMessage: the serial number and the ids and versions of model,
    /// CFU and firmware, as fixed 15-character strings.
    /// </summary>
    [Serializable]
    [Export(typeof(IAiOMessageTypeInit))]
    [Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((int)AiOMessageIDType.DeviceInformationResponse, typeof(DeviceInformationResponse))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceInformationResponse)]
    public class DeviceInformationResponse : AiOMessage, IAiOMessageTypeInit
    {
        /// <summary>
        /// No size field is named, so by ArraySizeField's rule this string's length is always its
        /// maximum of 15.
        /// </summary>
        [CommParameter(0), ArraySizeField(15)]
        public string SerialNumber;

        /// <summary>
        /// The 16-bit ids sit between strings, so changing the type or index of any field moves
        /// every parameter that follows it.
        /// </summary>
        [CommParameter(1)]
        public ushort ModelId;

        [CommParameter(2), ArraySizeField(15)]
        public string ModelVersion;

        [CommParameter(3)]
        public ushort CfuId;

        [CommParameter(4), ArraySizeField(15)]
        public string CfuVersion;

        [CommParameter(5)]
        public ushort FirmwareId;

        [CommParameter(6), ArraySizeField(15)]
        public string FirmwareVersion;

        [CommParameter(7), ArraySizeField(15)]
        public string MedicalLibraryVersion;

        /// <summary>
        /// This is the last index. A new field takes index 9 so that the existing fields keep their
        /// positions.
        /// </summary>
        [CommParameter(8), ArraySizeField(15)]
        public string DataDictionaryVersion;
    }
}
