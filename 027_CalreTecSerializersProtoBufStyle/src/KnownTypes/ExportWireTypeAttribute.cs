/*
 * Carries an integer wire type code and a CLR type as composition metadata on IWireType exports;
 * the dictionary constructor rebuilds both values from a metadata dictionary when the attribute
 * serves as a metadata view.
 */
using System;
using System.Collections.Generic;
using System.Composition;

namespace CalreTec.Serializers.ProtoBufStyle.KnownTypes
{
    [AttributeUsage(AttributeTargets.All), MetadataAttribute]
    public class ExportWireTypeAttribute : Attribute
    {
        public int WireTypeCode { get; }
        public Type T { get; }

        public ExportWireTypeAttribute(IDictionary<string, object> dictionary)
        {
            // An empty dictionary leaves WireTypeCode at 0 and T null.
            if (dictionary.Keys.Count > 0)
            {
                WireTypeCode = (int)dictionary["WireTypeCode"];
                T = dictionary["T"] as Type;
            }
        }

        public ExportWireTypeAttribute(int wireTypeCode, Type t)
        {
            WireTypeCode = wireTypeCode;
            T = t;
        }
    }
}
