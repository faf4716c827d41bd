/*
 * Reports the medical library's state as a single MedLibStatus value, carried at CommParameter
 * index 0. It is registered under MedicalSubsystemStatus and marked RequestRequiringResponse.
 * Unlike the configuration message, its setter does not set isDirty.
 */
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System;
using System.Runtime.Serialization;
using System.Composition;
using CalreTec.Serializers.AiOSerializer;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    [Serializable]
    [Export(typeof(IAiOMessage.IAiOMessageType))]
    [ExportAiOMessageType((int)AiOMessageIDType.MedicalSubsystemStatus, typeof(MedicalSubSysStatusMessage))]
    [AiOSerializerMessage(AiOMessageIDType.MedicalSubsystemStatus, AiOMessageTypeType.RequestRequiringResponse)]
    public class MedicalSubSysStatusMessage : AiOMessage
    {
        #region Local variables
        /// <summary>
        /// Index 0 is the only CommParameter here.
        /// </summary>
        [CommParameter((ushort)0)]
        public MedLibStatus status;
        #endregion

        /// <summary>
        /// The DataMember name "Status" and Order 10 set how data-contract serialization names and
        /// orders this member, apart from the CommParameter index.
        /// </summary>
        [DataMember(IsRequired = false, Name="Status", Order=10)]
        public MedLibStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                // Only assigns the field; no dirty flag is raised.
                status = value;
            }
        }
    }
}
