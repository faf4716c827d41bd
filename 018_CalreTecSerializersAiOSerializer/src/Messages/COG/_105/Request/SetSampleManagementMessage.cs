/*
 * Defines the DD-105 set request for sample management, registered as a request requiring a
 * response. Its Initialize copies the settings of another SampleManagementMessage into this
 * instance.
 */
using System;
using System.Composition;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.COG._105.Response;
using MoreLinq;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._105.Request {
    // DD-105
    [AiOSerializerMessage(AiOMessageIDType.SetSampleManagement, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetSampleManagement, typeof(SetSampleManagementMessage))]
    [Export(typeof(IAiOMessageTypeDD105))]
    [Serializable()]
    public class SetSampleManagementMessage : SampleManagementMessage {
        public override void Initialize(AiOMessage aiOMessage) {
            // The cast throws InvalidCastException if the argument is not a
            // SampleManagementMessage. A null argument passes the cast, then throws
            // NullReferenceException at the first property read.
            var message = (SampleManagementMessage)aiOMessage;

            // Ten properties are copied one at a time. A property added to SampleManagementMessage
            // is not carried over unless it is also added here.
            this.StartSampleIndex = message.StartSampleIndex;
            this.NumberOfSamples = message.NumberOfSamples;
            this.Param5 = message.Param5;
            this.MinRef = message.MinRef;
            this.MaxRef = message.MaxRef;
            this.ActiveDomainGroup = message.ActiveDomainGroup;
            this.MaxNumberOfSamples = message.MaxNumberOfSamples;
            this.Param2 = message.Param2;
            this.Param3 = message.Param3;
            this.Param4 = message.Param4;
        }
    }
}
