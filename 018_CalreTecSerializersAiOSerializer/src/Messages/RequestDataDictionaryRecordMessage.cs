using System;
using System.Runtime.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;

namespace CalreTec.Serializers.AiOSerializer.Messages 
{
    /// <summary>
    /// A message that holds a request for the data from a certain record
    /// </summary>
    [Serializable]
    public class RequestDataDictionaryRecordMessage : AiOMessage
    {
        /// <exclude/>
        /// <summary>
        /// Record Type.
        /// </summary>
        [CommParameter(0)]
        public DataDictionaryRecordType recordType;
        /// <exclude/>
        /// <summary>
        /// Record Index.
        /// </summary>
        [CommParameter(1)]
        public ushort recordIndex;

        /// <summary>
        /// Get/set the requested record type
        /// </summary>
        [DataMember(IsRequired = false, Name = "RecordType", Order = 10)]
        public DataDictionaryRecordType RecordType
        {
            get
            {
                return recordType;
            }
            set
            {
                recordType = value;
            }
        }

        /// <summary>
        /// Get/set the requested record index
        /// </summary>
        [DataMember(IsRequired = false, Name = "RecordIndex", Order = 20)]
        public ushort RecordIndex
        {
            get
            {
                return recordIndex;
            }
            set
            {
                recordIndex = value;
            }
        }
    }
}
