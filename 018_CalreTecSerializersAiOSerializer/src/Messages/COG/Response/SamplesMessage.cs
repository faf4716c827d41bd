/*
 * Holds a samples response made of an entry count, a per-entry byte length and an array of
 * SampleEntry objects, kept in fields tagged CommParameter 0, 1 and 2. The properties wrap those
 * fields for DataMember naming and are XmlIgnore, so in XML only the fields appear. The
 * constructor creates 500 filled entries with a matching count, and ToString lists one line for
 * each counted sample.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG.Response;

// ReSharper disable once InconsistentNaming
/// <summary>
///   Samples Response
/// </summary>
[Export(typeof(IAiOMessageTypeCog))]
[ExportAiOMessageType((ushort)AiOMessageIDType.CBGSamples, typeof(SamplesMessage))]
[AiOSerializerMessage(AiOMessageIDType.CBGSamples)]
[Serializable]
// ReSharper disable once InconsistentNaming
public class SamplesMessage : AiOMessage, IAiOMessageTypeCog
{

    #region Constructor / destructor

    /// <summary>
    ///   Constructor
    /// </summary>
    public SamplesMessage()
    {
        // All 500 slots are allocated and filled, so indexing up to NumberOfEntries on a new
        // message never meets a null entry.
        CBGSamples = new SampleEntry[500];
        // The count starts equal to the array length; keep it in step with the 500 in
        // ArraySizeField if the size changes.
        NumberOfEntries = 500;
        for (int i = 0; i < CBGSamples.Length; ++i)
            CBGSamples[i] = new SampleEntry();
    }
    #endregion

    #region Public Members

    /// <summary>
    ///   Number of CBG Entries to be received
    /// </summary>
    [XmlElement("NumberOfEntries")]
    [CommParameter(0)]
    public ushort numberOfEntries;

    /// <summary>
    ///   Size of CBG entry in bytes
    /// </summary>
    [XmlIgnore]
    [CommParameter(1)]
    public ushort entryLength;

    /// <summary>
    /// With XmlSerializer this array becomes a CBGSampleEntries element with one Entry child for
    /// each item.
    /// </summary>
    [XmlArray("CBGSampleEntries"), XmlArrayItem("Entry")]
    [CommParameter(2)]
    [ArraySizeField("numberOfEntries", 500)]
    public SampleEntry[] cbgSamples;            // array size must be equal to numberOfEntries

    #endregion Public Members

    #region Properties

    [XmlIgnore]
    [DataMember(IsRequired = false, Name = "NumberOfEntries", Order = 10)]
    public ushort NumberOfEntries
    {
        get { return numberOfEntries; }
        set { numberOfEntries = value; }
    }

    [XmlIgnore]
    [DataMember(IsRequired = false, Name = "EntryLength", Order = 20)]
    public ushort EntryLength
    {
        get { return entryLength; }
        set { entryLength = value; }
    }

    [XmlIgnore]
    [DataMember(IsRequired = false, Name = "CBGSamples", Order = 30)]
    public SampleEntry[] CBGSamples
    {
        get { return cbgSamples; }
        set { cbgSamples = value; }
    }


    #endregion Properties

    #region ToString member
    /// <summary>
    ///   ToString override
    /// </summary>
    /// <returns> </returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder(string.Empty);


        sb.AppendLine("Number Of Entries : " + NumberOfEntries);
        // The loop runs to NumberOfEntries and not to the array length, so a count larger than the
        // array throws IndexOutOfRangeException, while a smaller count prints only the first
        // entries.
        for (int i = 0; i < NumberOfEntries; i++)
            sb.AppendLine("CBG Sample Entry " + i + " : " + CBGSamples[i]);

        return sb.ToString();
    }


    #endregion ToString member
}
