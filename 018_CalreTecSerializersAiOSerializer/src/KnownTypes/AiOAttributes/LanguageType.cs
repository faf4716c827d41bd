/*
 * Picks the language as a byte code 0 to 6, each member carrying a Description; English is 0 and
 * therefore the default.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum LanguageType : byte
    {
        [EnumMember]
        [Description("English")]
        English = 0,
        [EnumMember]
        [Description("Spanish")]
        Spanish = 1,
        [EnumMember]
        [Description("Italian")]
        Italian = 2,
        [EnumMember]
        [Description("Turkish")]
        Turkish = 3,
        /// <summary>
        /// Language_4 to Language_6 use their own member names as Description text, unlike the four
        /// named languages above them.
        /// </summary>
        [EnumMember]
        [Description("Language_4")]
        Language_4 = 4,
        [EnumMember]
        [Description("Language_5")]
        Language_5 = 5,
        [EnumMember]
        [Description("Language_6")]
        Language_6 = 6
    }
}
