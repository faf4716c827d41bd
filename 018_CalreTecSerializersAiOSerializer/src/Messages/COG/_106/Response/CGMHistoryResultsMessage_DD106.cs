/*
 * Carries a DD106 CGM history response: an entry count, an entry length and an array of history
 * entries, each tagged with a CommParameter index. The default constructor fills the array with
 * 2000 fresh entries and sets the count to match. The second constructor only allocates an array
 * of a requested size. ToString trusts NumberOfEntries rather than the array length. XML uses the
 * fields, because every property is marked XmlIgnore.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.Messages.Response;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Runtime.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._106.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.CGMHistoryResultsMessage_DD106)]
    [Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.CGMHistoryResultsMessage_DD106, typeof(CGMHistoryResultsMessage_DD106))]
    public class CGMHistoryResultsMessage_DD106 : AiOMessage, IAiOMessageTypeDD106
    {
        [CommParameter(0)]
        [XmlElement("NumberOfEntries")]
        public ushort numberOfEntries;

        /// <summary>
        /// XmlIgnore leaves the entry length out of XML output, while the field still carries its
        /// CommParameter index.
        /// </summary>
        [XmlIgnore]
        [CommParameter(1)]
        public ushort entryLength;

        /// <summary>
        /// ArraySizeField names the numberOfEntries field together with 2000, the same size the
        /// default constructor allocates.
        /// </summary>
        [CommParameter(2)]
        [XmlArray("HistoryEntries"), XmlArrayItem("Result")]
        [ArraySizeField("numberOfEntries", 2000)]
        public CGMResultHistoryEntry_DD106[] historyEntries;

        [DataMember(Name = "NumberOfEntries", IsRequired = false, Order = 10)]
        [XmlIgnore]
        public ushort NumberOfEntries
        {
            get
            {
                return this.numberOfEntries;
            }
            set
            {
                this.numberOfEntries = value;
            }
        }

        [DataMember(Name = "EntryLength", IsRequired = false, Order = 20)]
        [XmlIgnore]
        public ushort EntryLength
        {
            get
            {
                return this.entryLength;
            }
            set
            {
                this.entryLength = value;
            }
        }

        [DataMember(Name = "HistoryEntries", IsRequired = false, Order = 30)]
        [XmlIgnore]
        public CGMResultHistoryEntry_DD106[] HistoryEntries
        {
            get
            {
                return this.historyEntries;
            }
            set
            {
                this.historyEntries = value;
            }
        }

        /// <summary>
        /// Each of the 2000 slots gets its own new entry object, so no slot starts out null.
        /// </summary>
        public CGMHistoryResultsMessage_DD106()
        {
            this.HistoryEntries = new CGMResultHistoryEntry_DD106[2000];
            this.NumberOfEntries = 2000;
            for (int entry = 0; entry < this.HistoryEntries.Length; entry++)
            {
                this.HistoryEntries[entry] = new CGMResultHistoryEntry_DD106();
            }
        }

        /// <summary>
        /// The slots stay null, and NumberOfEntries stays 0 instead of matching the array length.
        /// For example, passing 10 creates ten null slots, and ToString prints only the count line
        /// until NumberOfEntries is set.
        /// </summary>
        public CGMHistoryResultsMessage_DD106(uint historyEntriesNumber)
        {
            this.HistoryEntries = new CGMResultHistoryEntry_DD106[historyEntriesNumber];
        }

        public override string ToString()
        {
            StringBuilder Sb = new StringBuilder(string.Empty);
            Sb.AppendLine("Number Of Entries : " + NumberOfEntries.ToString());
            // The loop runs to NumberOfEntries, not HistoryEntries.Length, so a count larger than
            // the array throws IndexOutOfRangeException. A null slot prints as an empty string
            // after the label.
            for (int gluc = 0; gluc < NumberOfEntries; gluc++)
                Sb.AppendLine("History Entry gluc" + gluc + " : " + this.HistoryEntries[gluc]);
            return Sb.ToString();
        }

    }
}
