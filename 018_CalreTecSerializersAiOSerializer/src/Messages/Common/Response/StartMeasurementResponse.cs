/*
 * Carries one ushort result at CommParameter index 0 for StartMeasurementResponse. Its structure
 * matches SetLedsResponse, including the DD108 and DD106 exports and the five implemented
 * interfaces. Setting the value through the property is possible only from inside the class.
 */
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System;
using System.Composition;
using System.Runtime.Serialization;
using CalreTec.Serializers.AiOSerializer;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    /// <summary>
    /// MEF exports it under the DD108 and DD106 contracts only. ExportAiOMessageType and
    /// AiOSerializerMessage both name StartMeasurementResponse.
    /// </summary>
    [Serializable]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD108))]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD106))]
    [ExportAiOMessageType((int)AiOMessageIDType.StartMeasurementResponse, typeof(StartMeasurementResponse))]
    [AiOSerializerMessage(AiOMessageIDType.StartMeasurementResponse)]
    public class StartMeasurementResponse : AiOMessage, IAiOMessage.IAiOMessageTypeDD108, IAiOMessage.IAiOMessageTypeMTX, IAiOMessage.IAiOMessageType, IAiOMessage.IAiOMessageTypeDD106, IAiOMessage.IAiOMessageTypeCog
    {

        #region Local variables
        /// <summary>
        /// The attribute order differs from SetLedsResponse (CommParameter first here), but the
        /// order of attributes has no effect in C#.
        /// </summary>
        [CommParameter((ushort)0)]
        [XmlElement(ElementName = "successeResponse")]
        public ushort successeResponse;

        #endregion
        #region properties
        [DataMember(IsRequired = false, Name = "successeResponse", Order = 10)]
        public ushort SuccesseResponse
        {
            get
            {
                return successeResponse;
            }
            // Being private, this setter is not called by outside code. Writes from outside go
            // through the public field instead, without any dirty flag.
            private set
            {
                successeResponse = value;
            }
        }

        #endregion
    }
}
