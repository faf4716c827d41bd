/*
 * Turns a settings message into a set request. Initialize takes any
 * DeviceAiOPersonalSettingsMessage and copies its five daily alarms, their shared state value and
 * Param1 to Param4 onto this instance through the base properties.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// Identifier 6, the set counterpart of GetDevicePersonalSettings. It expects a response and
    /// reuses the personal-settings response layout.
    /// </summary>
    [Serializable()]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetDevicePersonalSettings, typeof(SetDevicePersonalSettingsMessage))]
    [AiOSerializerMessage(AiOMessageIDType.SetDevicePersonalSettings, AiOMessageTypeType.RequestRequiringResponse)]
    public class SetDevicePersonalSettingsMessage : CalreTec.Serializers.AiOSerializer.Messages.Common.Response.DeviceAiOPersonalSettingsMessage
    {
        /// <summary>
        /// Makes ten assignments in all; base members not named here keep whatever this instance
        /// already held. The cast throws InvalidCastException when the argument is some other
        /// AiOMessage type, and a subclass such as another SetDevicePersonalSettingsMessage is
        /// accepted.
        /// </summary>
        public override void Initialize(AiOMessage aiOMessage)
        {
            // The argument is never checked for null, so a null argument fails on the first read.
            DeviceAiOPersonalSettingsMessage message = (DeviceAiOPersonalSettingsMessage) aiOMessage;
            base.UsersDailyAlarm1 = message.UsersDailyAlarm1;
            base.UsersDailyAlarm2 = message.UsersDailyAlarm2;
            base.UsersDailyAlarm3 = message.UsersDailyAlarm3;
            base.UsersDailyAlarm4 = message.UsersDailyAlarm4;
            base.UsersDailyAlarm5 = message.UsersDailyAlarm5;
            base.UsersDailyAlarmsState = message.UsersDailyAlarmsState;
            // Param1 to Param4 are the only numbered parameters this method copies.
            base.Param1 = message.Param1;
            base.Param2 = message.Param2;
            base.Param3 = message.Param3;
            base.Param4 = message.Param4;
        }
    }
}
