/*
 * A response message holding the device licence as five 32-bit unsigned values, written in
 * CommParameter order 0 to 4. It is exported under the Init and common contracts, so the Init,
 * SwitchMode, Cog and MTX sets collect it.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    /// <summary>
    /// The device's licence; dates are Unix seconds. Field names match LicenseInfo for mapping.
    /// </summary>
    [Serializable]
    [Export(typeof(IAiOMessageTypeInit))]
    [Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((int)AiOMessageIDType.DeviceLicenseResponse, typeof(DeviceLicenseResponse))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceLicenseResponse)]
    public class DeviceLicenseResponse : AiOMessage, IAiOMessageTypeInit
    {
        /// <summary>
        /// As unsigned seconds these dates cannot be earlier than the Unix epoch.
        /// </summary>
        [CommParameter(0)]
        public uint ModifiedDateTime;

        [CommParameter(1)]
        public uint ExpirationDateTime;

        [CommParameter(2)]
        public uint MeasurementCount;

        [CommParameter(3)]
        public uint CRC;

        [CommParameter(4)]
        public uint LicenseSupportStatus;
    }
}
