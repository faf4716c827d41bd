/*
 * Switches history auto-save as a byte with display text: Off is 0 and the default, and On is 1.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum HistoryAutoSaveType: byte
    {
        [EnumMember]
        [Description("Off")]
        Off = 0,
        [EnumMember]
        [Description("On")]
        On= 1
    }
}
