/*
 * Response message reporting whether the data dictionary is synchronized, stored as one byte and
 * exposed as a bool. It is exported under the DD106, DD107 and DD108 message contracts and bound
 * to the DataDictionarySynchronizedStatus ID, and it also implements the Cog, MTX and general
 * message interfaces.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    [Serializable()]
    [AiOSerializerMessage(AiOMessageIDType.DataDictionarySynchronizedStatus)]
    [Export(typeof(IAiOMessageTypeDD106))]
    [Export(typeof(IAiOMessageTypeDD107))]
    [Export(typeof(IAiOMessageTypeDD108))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.DataDictionarySynchronizedStatus, typeof(DataDictionarySynchronizedStatusMessage))]
    public class DataDictionarySynchronizedStatusMessage : AiOMessage, IAiOMessageTypeDD106, IAiOMessageTypeCog, IAiOMessageType, IAiOMessageTypeDD107, IAiOMessageTypeMTX, IAiOMessageTypeDD108
    {
        [CommParameter(0)]
        public byte isDataDictionarySynchronized;

        [DataMember(IsRequired = false, Name = "IsDataDictionarySynchronized", Order = 10)]
        [XmlElement("IsDataDictionarySynchronized")]
        public bool IsDataDictionarySynchronized
        {
            get { return Convert.ToBoolean(isDataDictionarySynchronized); }
            // Setting the property also sets the inherited isDirty flag, but writing the field
            // directly does not. A nonzero byte such as 5 reads as true, and true is stored as 1.
            set { isDataDictionarySynchronized = Convert.ToByte(value); isDirty = true; }
        }

        public DataDictionarySynchronizedStatusMessage()
            : base()
        {
        }
    }
}
