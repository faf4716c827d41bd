using System;
using System.Collections.Generic;
using System.Composition;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes
{
    /// <summary>
    /// Export metadata pairing an AiO message id with its message type; also the metadata view
    /// built from an export's metadata dictionary.
    /// </summary>
    [AttributeUsage(AttributeTargets.All), MetadataAttribute]
    public class ExportAiOMessageTypeAttribute : Attribute, IAiOMessageTypeMetadata
    {
        public int AiOMessageTypeCode { get; }
        public Type T { get; }

        public ExportAiOMessageTypeAttribute(IDictionary<string, object> dictionary)
        {
            if (dictionary.Keys.Count > 0)
            {
                AiOMessageTypeCode = (int)dictionary["AiOMessageTypeCode"];
                T = dictionary["T"] as Type;
            }
        }

        public ExportAiOMessageTypeAttribute(long aiOMessageTypeCode, Type t)
        {
            AiOMessageTypeCode = (int)aiOMessageTypeCode;
            T = t;
        }
    }
}
