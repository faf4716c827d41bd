/*
 * Request form of the sample-management message for the IAiOMessageTypeDD106 set, registered under
 * SetSampleManagement. Initialize casts the argument to SampleManagementMessage_DD106, throwing
 * for any other type. It then copies the properties one by one into this instance so received
 * sample settings can be sent back as a request requiring a response.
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
    [AiOSerializerMessage(AiOMessageIDType.SetSampleManagement, AiOMessageTypeType.RequestRequiringResponse)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.SetSampleManagement, typeof(SetSampleManagementMessage_DD106))]
    [Export(typeof(IAiOMessageTypeDD106))]
    public class SetSampleManagementMessage_DD106 : SampleManagementMessage_DD106
    {
        public override void Initialize(AiOMessage aiOMessage)
        {
            SampleManagementMessage_DD106 message = (SampleManagementMessage_DD106)aiOMessage;
            // The DD106 version carries members the DD105 SampleManagementMessage lacks, such as
            // LastCalibrationDate, AlgorithmVersion and TimeGroups. A member added to
            // SampleManagementMessage_DD106 needs a matching line here, or the request keeps
            // whatever this instance held before.
            ActiveDomainGroup = message.ActiveDomainGroup;
            MaxNumberOfSamples = message.MaxNumberOfSamples;
            Param1 = message.Param1;
            Param2 = message.Param2;
            Param3 = message.Param3;
            LastCalibrationDate = message.LastCalibrationDate;
            ScdPct = message.ScdPct;
            StartSampleIndex = message.StartSampleIndex;
            NumberOfSamples = message.NumberOfSamples;
            AlgorithmVersion = message.AlgorithmVersion;
            MinRef = message.MinRef;
            MaxRef = message.MaxRef;
            NumberOfMeasurmentsSinceLastCalibration = message.NumberOfMeasurmentsSinceLastCalibration;
            NumOfMsrPerDayScdPct = message.NumOfMsrPerDayScdPct;
            NumOfDaysBtwMsrScdPct = message.NumOfDaysBtwMsrScdPct;
            TimeGroups = message.TimeGroups;
            TimeGroupsFences = message.TimeGroupsFences;
        }
    }
}
