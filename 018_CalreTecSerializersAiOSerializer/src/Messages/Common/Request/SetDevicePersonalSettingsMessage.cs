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
        /// Copies the five daily alarms, their state and four generic parameters from a
        /// personal-settings response. A different message type fails with InvalidCastException.
        /// </summary>
        public override void Initialize(AiOMessage aiOMessage)
        {
            // The argument is cast again on every line. It is never checked for null, so a null
            // argument fails on the first line.
            base.UsersDailyAlarm1 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).UsersDailyAlarm1;
            base.UsersDailyAlarm2 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).UsersDailyAlarm2;
            base.UsersDailyAlarm3 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).UsersDailyAlarm3;
            base.UsersDailyAlarm4 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).UsersDailyAlarm4;
            base.UsersDailyAlarm5 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).UsersDailyAlarm5;
            base.UsersDailyAlarmsState = ((DeviceAiOPersonalSettingsMessage) aiOMessage).UsersDailyAlarmsState;
            // The generic parameters are copied so values this code does not interpret are kept.
            base.Param1 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).Param1;
            base.Param2 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).Param2;
            base.Param3 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).Param3;
            base.Param4 = ((DeviceAiOPersonalSettingsMessage) aiOMessage).Param4;
        }
    }
}
