/*
 * Request form of the measurement-log-management message for the IAiOMessageTypeDD106 set.
 * Initialize casts a received MeasurementLogManagementMessage_DD106, throwing for other types, and
 * copies each listed property into this instance.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.COG._106.Response;
using System;
using System.Composition;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._106.Request
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.SetMeasurementLogManagement, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetMeasurementLogManagement, typeof(SetMeasurementLogManagementMessage_DD106))]
    [Export(typeof(IAiOMessageTypeDD106))]
    public class SetMeasurementLogManagementMessage_DD106 : MeasurementLogManagementMessage_DD106
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            MeasurementLogManagementMessage_DD106 message = (MeasurementLogManagementMessage_DD106)aiOMessage;
            Param1 = message.Param1;
            Param2 = message.Param2;
            // This version has NumberOfEntries, Status and CalibrationProcessPercentage, where the
            // DD105 version has NumberOfValidEntries and neither of the other two, so the two
            // Initialize methods are not interchangeable.
            NumberOfEntries = message.NumberOfEntries;
            MinReferenceResult = message.MinReferenceResult;
            MaxReferenceResult = message.MaxReferenceResult;
            MinMeasuredResult = message.MinMeasuredResult;
            MaxMeasuredResult = message.MaxMeasuredResult;
            Diffusion = message.Diffusion;
            Param3 = message.Param3;
            Param4 = message.Param4;
            // Assignments run through the property setters, so any conversion those setters
            // perform applies here as well.
            Status = message.Status;
            CalibrationProcessPercentage = message.CalibrationProcessPercentage;
            RefGroupsHistogram = message.RefGroupsHistogram;
            ClinicalTrialConclusion = message.ClinicalTrialConclusion;
            CalibrationConclusion = message.CalibrationConclusion;
        }

    }
}
