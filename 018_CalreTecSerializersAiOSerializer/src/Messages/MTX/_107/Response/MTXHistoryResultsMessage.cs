/*
 * Defines the history-results message: a count, an entry length and an array of history entries.
 * Each public field is tagged with a CommParameter index and with XML names, so the fields give
 * the XML shape. The matching properties are XML-ignored and carry DataMember names and orders
 * instead. A new instance starts with 500 allocated entries and a count of 500.
 */
using System;
using System.Composition;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Response;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.MTXHistoryResultsMessage)]
    [Export(typeof(IAiOMessage.IAiOMessageTypeDD107))]
    [ExportAiOMessageType((uint)AiOMessageIDType.MTXHistoryResultsMessage, typeof(MTXHistoryResultsMessage))]
    public class MTXHistoryResultsMessage : AiOMessage,
        IAiOMessage.IAiOMessageTypeDD107
    {
        [CommParameter(0)]
        [XmlElement("NumberOfEntries")]
        public ushort numberOfEntries;

        /// <summary>
        /// EntryLength is ignored by both the field and the property in XML, so it never appears in
        /// XML output. A new instance leaves it at 0.
        /// </summary>
        [XmlIgnore]
        [CommParameter(1)]        
        public ushort entryLength;

        /// <summary>
        /// ArraySizeField names the numberOfEntries field and the value 500. The constructor uses
        /// the same 500 for both the array size and the count.
        /// </summary>
        [CommParameter(2)]
        [XmlArray("HistoryEntries")]
        [XmlArrayItem("Result")]        
        [ArraySizeField("numberOfEntries", 500)]
        public MTXResultHistoryEntry[] historyEntries;

        [XmlIgnore]
        [DataMember(IsRequired = false, Name = nameof(NumberOfEntries), Order = 10)]
        public ushort NumberOfEntries
        {
            get { return numberOfEntries; }
            set { numberOfEntries = value;}
        }
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = nameof(EntryLength), Order = 20)]
        public ushort EntryLength
        {
            get { return entryLength; }
            set { entryLength = value; }
        }
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = nameof(HistoryEntries), Order = 30)]
        public MTXResultHistoryEntry[] HistoryEntries
        {
            get { return historyEntries; }
            set { historyEntries = value; }
        }

        /// <summary>
        /// Every slot gets its own MTXResultHistoryEntry, so no element starts null. Setting the
        /// count to 500 keeps it equal to the array length.
        /// </summary>
        public MTXHistoryResultsMessage()
        {
            HistoryEntries = new MTXResultHistoryEntry[500];
            NumberOfEntries = 500;
            for (int a = 0; a < HistoryEntries.Length; a++)
            {
                HistoryEntries[a] = new MTXResultHistoryEntry();
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(string.Empty);
            builder.AppendLine("Number Of Entries : " + NumberOfEntries);
            // The loop reads NumberOfEntries items, so HistoryEntries must hold at least that many
            // or indexing throws. A fresh instance prints the count line plus 500 entry lines,
            // numbered 0 to 499.
            for (int k = 0; k < NumberOfEntries; k++) builder.AppendLine("History Entry gluc" + k + " : " + HistoryEntries[k]);
            return builder.ToString();
        }
    }
}
