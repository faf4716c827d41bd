/*
 * Holds a measurement log results response made of an entry count, a per-entry byte length and an
 * array of MeasurementLogEntry objects, kept in public fields tagged CommParameter 0, 1 and 2. The
 * DataMember properties read and write those same fields, so both views share one storage. The
 * constructor gives the array 250 filled entries and a matching count, the same 250 named in
 * ArraySizeField. ToString prints the count and then one line for each entry up to that count.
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
///   Measurement Results packet
/// </summary>
[Export(typeof(IAiOMessageTypeCog))]
[ExportAiOMessageType((ushort)AiOMessageIDType.MeasurementLogResults, typeof(MeasurementLogResultsMessage))]
[AiOSerializerMessage(AiOMessageIDType.MeasurementLogResults)]
[Serializable]
// ReSharper disable once InconsistentNaming
public class MeasurementLogResultsMessage : AiOMessage, IAiOMessageTypeCog
{

    #region Constructor / destructor

    /// <summary>
    ///   Constructor
    /// </summary>
    public MeasurementLogResultsMessage()
    {
        // Every slot gets an object here, so a fresh message has no null entries and ToString can
        // run before any data is filled in.
        MeasurementLogEntries = new MeasurementLogEntry[250];
        // The count is set to match the array length; if either number changes, change the other
        // and the ArraySizeField limit with it.
        NumberOfEntries = 250;
        for (int i = 0; i < MeasurementLogEntries.Length; ++i)
            MeasurementLogEntries[i] = new MeasurementLogEntry();

    }
    #endregion

    #region Public Members

    /// <summary>
    ///   Number of log entries to be received
    /// </summary>
    [CommParameter(0)]
    public ushort numberOfEntries;

    /// <summary>
    ///   measurement log entry size in bytes
    /// </summary>
    [XmlIgnore]
    [CommParameter(1)]
    public ushort entryLength;


    /// <summary>
    ///   Measurement Log Vector
    /// </summary>
    [CommParameter(2)]
    [ArraySizeField("numberOfEntries", 250)]
    public MeasurementLogEntry[] measurementLogEntries;    // array size must be equal to numberOfEntries

    #endregion Public Members

    #region Properties

    /// <summary>
    /// Because these properties are XmlIgnore, XmlSerializer writes the public fields instead, and
    /// entryLength is left out because it is also XmlIgnore.
    /// </summary>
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
    [DataMember(IsRequired = false, Name = "MeasurementLogEntries", Order = 30)]
    public MeasurementLogEntry[] MeasurementLogEntries
    {
        get { return measurementLogEntries; }
        set { measurementLogEntries = value; }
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
        // The loop trusts NumberOfEntries and not the array length, so the array must hold at
        // least that many items; with a count of 3 it prints the header and then entries 0, 1 and
        // 2.
        for (int i = 0; i < NumberOfEntries; i++)
            sb.AppendLine("Measurement Entry " + i + " : " + measurementLogEntries[i]);

        return sb.ToString();
    }


    #endregion ToString member

}
