/*
 * Response message that carries the CGM history as a count, an entry length and an array of
 * ResultHistoryEntry records. The public fields with CommParameter indices fix the order the AiO
 * serializer uses. The matching properties carry DataMember names and orders, and are hidden from
 * XML, where the fields appear instead. The constructor preallocates the full 500-entry array, and
 * ToString prints as many entries as NumberOfEntries states.
 */
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Response;
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._105.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.CGMHistoryResultsMessage)]
    [ExportAiOMessageType((ushort)AiOMessageIDType.CGMHistoryResultsMessage, typeof(CGMHistoryResultsMessage))]
    [Export(typeof(IAiOMessageTypeDD105))]
    public class CGMHistoryResultsMessage : AiOMessage, IAiOMessageTypeDD105
    {
        [CommParameter(0)]
        [XmlElement("NumberOfEntries")]
        public ushort numberOfEntries;
        [XmlIgnore]
        [CommParameter(1)]
        public ushort entryLength;

        /// <summary>
        /// ArraySizeField ties this array's size to numberOfEntries, with 500 as the limit;
        /// CommParameter index 0 places that count ahead of the array.
        /// </summary>
        [CommParameter(2)]
        // each Homogenous area contains 5 items, and there could be up to 100 homogenous areas
        [XmlArray("HistoryEntries")]
        [XmlArrayItem("Result")]
        [ArraySizeField("numberOfEntries", 500)]
        public ResultHistoryEntry[] historyEntries;

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "NumberOfEntries", Order = 10)]
        public ushort NumberOfEntries { get { return numberOfEntries; } set { numberOfEntries = value; } }

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "EntryLength", Order = 20)]
        public ushort EntryLength { get { return entryLength; } set { entryLength = value; } }

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "HistoryEntries", Order = 30)]
        public ResultHistoryEntry[] HistoryEntries { get { return historyEntries; } set { historyEntries = value; } }

        /// <summary>
        /// Fills all 500 slots with new entries and sets the count to match, so a fresh message has
        /// no null elements.
        /// </summary>
        public CGMHistoryResultsMessage()
        {
            HistoryEntries = new ResultHistoryEntry[500];
			NumberOfEntries = 500;
			for (int i = 0; i < HistoryEntries.Length; i++)
			{
				HistoryEntries[i] = new ResultHistoryEntry();
			}

		}
        public override string ToString()
        {
            System.Text.StringBuilder toStr = new System.Text.StringBuilder(string.Empty);

            toStr.AppendLine("Number Of Entries : " + this.NumberOfEntries);
            for (int i = 0; i < this.NumberOfEntries; i++)
                toStr.AppendLine("History Entry " + i + " : " + this.HistoryEntries[i]);

            return toStr.ToString();
        }
    }
}
