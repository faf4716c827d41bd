/*
 * Request form of the measurement-log-management message for the IAiOMessageTypeDD105 set.
 * Initialize takes a received MeasurementLogManagementMessage and copies each of its public
 * properties into this instance. The log statistics, parameters, histogram and both conclusions
 * can then be sent back as a request that needs a reply.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.COG._105.Response;
using System;
using System.Composition;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._105.Request
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.SetMeasurementLogManagement, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetMeasurementLogManagement, typeof(SetMeasurementLogManagementMessage))]
    [Export(typeof(IAiOMessageTypeDD105))]
    public class SetMeasurementLogManagementMessage : MeasurementLogManagementMessage
    {
        /// <summary>
        /// The cast throws for other message types. Assigning the histogram shares it with the
        /// source rather than copying it.
        /// </summary>
        public override void Initialize(AiOMessage aiOMessage)
        {
            MeasurementLogManagementMessage message = (MeasurementLogManagementMessage)aiOMessage;
            // Each assignment goes through the property setter, so the ushort values land in the
            // fields with CommParameter indices 0 through 9.
            NumberOfValidEntries = message.NumberOfValidEntries;
            MinReferenceResult = message.MinReferenceResult;
            MaxReferenceResult = message.MaxReferenceResult;
            MinMeasuredResult = message.MinMeasuredResult;
            MaxMeasuredResult = message.MaxMeasuredResult;
            Diffusion = message.Diffusion;
            Param1 = message.Param1;
            Param2 = message.Param2;
            Param3 = message.Param3;
            Param4 = message.Param4;
            RefGroupsHistogram = message.RefGroupsHistogram;
            // The conclusions pass through their enum properties: the getter casts the stored byte
            // out and the setter converts it back, so the byte value is kept.
            ClinicalTrialConclusion = message.ClinicalTrialConclusion;
            CalibrationConclusion = message.CalibrationConclusion;
        }

    }
}
