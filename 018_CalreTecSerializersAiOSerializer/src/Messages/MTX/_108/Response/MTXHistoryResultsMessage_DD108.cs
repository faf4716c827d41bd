/*
 * Response message that carries result history: an entry count, a per-entry length and an array of
 * result entries. Each value is a field tagged with a CommParameter position, wrapped by a
 * property that uses the same storage for data-contract naming. The constructor fills the message
 * to its 2000-entry capacity.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using XmlIgnoreAttribute = System.Xml.Serialization.XmlIgnoreAttribute;
using SerializableAttribute = System.SerializableAttribute;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Response
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.MTXHistoryResultsMessage)]
    [Export(typeof(IAiOMessageTypeDD108))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.MTXHistoryResultsMessage, typeof(Response.MTXHistoryResultsMessage_DD108))]
    public class MTXHistoryResultsMessage_DD108 : AiOMessage, IAiOMessageTypeDD108, IAiOMessageTypeMTX
    {
        #region Variables

            #region Result History Reply
            /// <summary>
            /// Position 0 comes before the array at position 2. That array's ArraySizeField
            /// attribute names this field as its size.
            /// </summary>
            [CommParameter(0)]
            [XmlElement("NumberOfEntries")]
            public ushort numberOfEntries;

            /// <summary>
            /// Length of each HistoryEntry within Union
            /// </summary>
            [XmlIgnore]
            [CommParameter(1)]
            public ushort entryLength;
                        
            /// <summary>
            /// ArraySizeField names numberOfEntries with a limit of 2000, the same figure the
            /// constructor uses for both the array length and the count.
            /// </summary>
            [CommParameter(2)]
            [XmlArray("HistoryEntries")]
            [XmlArrayItem("Result")]
            [ArraySizeField("numberOfEntries", 2000)]
            public Messages.Response.MTXResultHistoryEntry[] historyEntries;
            #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets NumberOfEntries.
        /// </summary>
        /// <value>
        /// The Number of Entries.
        /// </value>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "NumberOfEntries", Order = 10)]
        public ushort NumberOfEntries { get => numberOfEntries; set => numberOfEntries = value; }

        /// <summary>
        /// Gets or sets the entry length.
        /// </summary>
        /// <value>
        /// The length of the entry.
        /// </value>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "EntryLength", Order = 20)]
        public ushort EntryLength { get => entryLength; set => entryLength = value; }

        /// <summary>
        /// Gets or sets the history entries.
        /// </summary>
        /// <value>
        /// The history entries.
        /// </value>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "HistoryEntries", Order = 30)]
        public Messages.Response.MTXResultHistoryEntry[] HistoryEntries { get => historyEntries; set => historyEntries = value; }

        #endregion

        /// <summary>
        /// A new message holds 2000 non-null default entries and reports 2000 as its count, while
        /// entryLength stays 0 until something sets it.
        /// </summary>
        public MTXHistoryResultsMessage_DD108() : base()
        {
            HistoryEntries = new Messages.Response.MTXResultHistoryEntry[2000];
            // The count is set to match the array length allocated just above.
            this.NumberOfEntries = 2000;
            for (var count = 0; count < HistoryEntries.Length; count++)
            {
                // Each slot gets its own instance, so no two entries share one object.
                this.HistoryEntries[count] = new Messages.Response.MTXResultHistoryEntry();
            }            
        }
    }
}
