/*
 * Defines the SetDeviceConfiguration request on the DeviceAiOConfigurationMessage layout from the
 * response namespace, marked as needing a reply. Initialize fills this request from a received
 * configuration message, so its values mirror that message's.
 */
using System;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [Serializable()]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.SetDeviceConfiguration, typeof(SetDeviceConfigurationMessage))]
    [CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.SetDeviceConfiguration, AiOSerializer.KnownTypes.AiOEnums.AiOMessageTypeType.RequestRequiringResponse)]
    public class SetDeviceConfigurationMessage : CalreTec.Serializers.AiOSerializer.Messages.Common.Response.DeviceAiOConfigurationMessage
    {
        /// <summary>
        /// Assigns twenty-one settings through the base properties: device date and time, display
        /// brightness, unit system, glucose unit formats, date and time formats, time zone,
        /// daylight saving, language, measurement and history auto-save modes, the CBG reference
        /// count, and Param1 to Param9. The order of these independent assignments does not affect
        /// the result.
        /// </summary>
        public override void Initialize(AiOMessage aiOMessage)
        {
            // The cast throws InvalidCastException for any argument that is not a
            // DeviceAiOConfigurationMessage or a subclass. A null argument passes the cast and
            // throws on the first member read.
            CalreTec.Serializers.AiOSerializer.Messages.Common.Response.DeviceAiOConfigurationMessage message = (CalreTec.Serializers.AiOSerializer.Messages.Common.Response.DeviceAiOConfigurationMessage) aiOMessage;
            base.DeviceDateTime = message.DeviceDateTime;
            base.DisplayBrightness = message.DisplayBrightness;
            base.UnitSystem = message.UnitSystem;
            base.BloodGlucoseUnitsFormats = message.BloodGlucoseUnitsFormats;
            base.DateFormat = message.DateFormat;
            base.TimeFormat = message.TimeFormat;
            base.TimeZone = message.TimeZone;
            base.DaylightSaving = message.DaylightSaving;
            base.Language = message.Language;
            base.MeasurementMode = message.MeasurementMode;
            base.HistoryAutoSaveMode = message.historyAutoSaveMode;
            base.NumberOfCBGReferences = (message.NumberOfCBGReferences);
            base.Param1 = message.Param1;
            base.Param2 = message.Param2;
            base.Param3 = message.Param3;
            base.Param4 = message.Param4;
            base.Param5 = message.Param5;
            base.Param6 = message.Param6;
            base.Param7 = message.Param7;
            base.Param8 = message.Param8;
            base.Param9 = message.Param9;
        }
    }
}
