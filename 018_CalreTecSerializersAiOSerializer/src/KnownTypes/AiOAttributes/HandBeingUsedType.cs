using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// Values start at 1, so 0 means no hand selected.
    /// </summary>
    [DataContract(Namespace = "http://www.calretec.com/Manager/2012/05")]
    // Type of hand being used for blood pressure measuremen
    public enum HandBeingUsedType: ushort
    {
        [EnumMember]
        [Description("right")] 
        Right = 1, 
        [EnumMember]
        [Description("Left")]  
        Left = 2 
    }
}
