/*
 * Holds one set of cycle-average results as plain ushort values plus two arrays, AverageR with 64
 * entries and DebugParams with 6, both created zero-filled by the constructor. Each public field
 * carries its XML element name. Each property passes one field through unchanged and is hidden
 * from XmlSerializer by XmlIgnore, so XML output comes from the fields alone. The properties carry
 * DataMember names and orders from 10 to 150 in steps of 10. Unlike the CommonMessage types beside
 * it, the class has no base class and its fields carry no CommParameter attributes.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages
{
    /// <summary>
    /// Common algorithms - Cycle Averages.
    /// </summary>
    [Serializable]
    public class MedLibCycleAverages
    {
        /// <exclude/>
        [XmlArray("PPW")]
        [XmlArrayItem("AverageR")]
        public ushort[] averageR;
        /// <exclude/>
        [XmlElement("SegmentAverageR")]
        public ushort segmentAverageR;
        /// <exclude/>
        [XmlElement("CycleAverageR")]
        public ushort cycleAverageR;
        /// <exclude/>
        [XmlElement("CycleAverageG")]
        public ushort cycleAverageG;
        /// <exclude/>
        [XmlElement("CycleAverageB")]
        public ushort cycleAverageB;
        /// <exclude/>
        [XmlElement("CycleMinR")]
        public ushort cycleMinR;
        /// <exclude/>
        [XmlElement("CycleMinG")]
        public ushort cycleMinG;
        /// <exclude/>
        [XmlElement("CycleMinB")]
        public ushort cycleMinB;
        /// <exclude/>
        [XmlElement("CycleMaxR")]
        public ushort cycleMaxR;
        /// <exclude/>
        [XmlElement("CycleMaxG")]
        public ushort cycleMaxG;
        /// <exclude/>
        [XmlElement("CycleMaxB")]
        public ushort cycleMaxB;
        /// <exclude/>
        [XmlElement("CycleOccR")]
        public ushort cycleOccR;
        /// <exclude/>
        [XmlElement("CycleOccG")]
        public ushort cycleOccG;
        /// <exclude/>
        [XmlElement("CycleOccB")]
        public ushort cycleOccB;
        /// <exclude/>
        [XmlArray("DebugParams")]
        [XmlArrayItem("DebugParam")]
        public ushort[] debugParams;
        /// <summary>
        /// Get/Set Average R.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "AverageR", Order = 10)]
        public ushort[] AverageR
        {
            // Returns the stored array itself, not a copy, so changes made through the result
            // change this object's averageR. In XML its items appear under PPW as AverageR
            // elements.
            get { return averageR; }
            // Stores the caller's array by reference with no length check, so a null or an array
            // whose length is not 64 replaces the constructor's array as given.
            set { averageR = value; }
        }

        /// <summary>
        /// Get/Set Segment Average R.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "SegmentAverageR", Order = 20)]
        public ushort SegmentAverageR
        {
            // A single value, unlike the AverageR array. Any ushort from 0 to 65535 is accepted
            // and returned exactly as stored.
            get { return segmentAverageR; }
            set { segmentAverageR = value; }
        }

        /// <summary>
        /// Get/Set Cycle Average R.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleAverageR", Order = 30)]
        public ushort CycleAverageR
        {
            // CycleAverageR, G and B form a triple of separate XML elements, with DataMember
            // orders 30, 40 and 50.
            get { return cycleAverageR; }
            set { cycleAverageR = value; }
        }

        /// <summary>
        /// Get/Set Cycle Average G.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleAverageG", Order = 40)]
        public ushort CycleAverageG
        {
            get { return cycleAverageG; }
            set { cycleAverageG = value; }
        }

        /// <summary>
        /// Get/Set Cycle Average B.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleAverageB", Order = 50)]
        public ushort CycleAverageB
        {
            get { return cycleAverageB; }
            set { cycleAverageB = value; }
        }

        /// <summary>
        /// Get/Set Cycle Min R.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleMinR", Order = 60)]
        public ushort CycleMinR
        {
            // No check ties the min, average and max values together; CycleMinR may be set above
            // CycleMaxR and is kept as given.
            get { return cycleMinR; }
            set { cycleMinR = value; }
        }

        /// <summary>
        /// Get/Set Cycle Min G.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleMinG", Order = 70)]
        public ushort CycleMinG
        {
            get { return cycleMinG; }
            set { cycleMinG = value; }
        }

        /// <summary>
        /// Get/Set Cycle Min B.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleMinB", Order = 80)]
        public ushort CycleMinB
        {
            get { return cycleMinB; }
            set { cycleMinB = value; }
        }

        /// <summary>
        /// Get/Set Cycle Max R.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleMaxR", Order = 90)]
        public ushort CycleMaxR
        {
            // The max triple R, G, B takes DataMember orders 90, 100 and 110, after the min triple
            // at 60 to 80.
            get { return cycleMaxR; }
            set { cycleMaxR = value; }
        }

        /// <summary>
        /// Get/Set Cycle Max G.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleMaxG", Order = 100)]
        public ushort CycleMaxG
        {
            get { return cycleMaxG; }
            set { cycleMaxG = value; }
        }

        /// <summary>
        /// Get/Set Cycle Max B.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleMaxB", Order = 110)]
        public ushort CycleMaxB
        {
            get { return cycleMaxB; }
            set { cycleMaxB = value; }
        }

        /// <summary>
        /// Get/Set Cycle OccR.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleOccR", Order = 120)]
        public ushort CycleOccR
        {
            // The Occ triple follows the same R, G, B pattern, with DataMember orders 120, 130 and
            // 140.
            get { return cycleOccR; }
            set { cycleOccR = value; }
        }

        /// <summary>
        /// Get/Set Cycle OccG.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleOccG", Order = 130)]
        public ushort CycleOccG
        {
            get { return cycleOccG; }
            set { cycleOccG = value; }
        }

        /// <summary>
        /// Get/Set Cycle OccB.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "CycleOccB", Order = 140)]
        public ushort CycleOccB
        {
            get { return cycleOccB; }
            set { cycleOccB = value; }
        }

        /// <summary>
        /// Get/Set Debug Params.
        /// </summary>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "DebugParams", Order = 150)]
        public ushort[] DebugParams
        {
            // Returns the stored array itself, shared with the caller in the same way as AverageR.
            get { return debugParams; }
            // Accepts any array or null, with no length check against the 6 entries made by the
            // constructor.
            set { debugParams = value; }
        }

        /// <exclude/>
        /// <summary>
        /// Initializes a new instance of the MedLibCycleAverages class.
        /// </summary>
        public MedLibCycleAverages()
        {
            // Assigning through the setters gives a fresh object 64 zeros, so AverageR is non-null
            // until a caller replaces it.
            AverageR = new ushort[64];
            // Six zeros by default. The scalar fields start at 0 by the language's default for
            // ushort.
            DebugParams = new ushort[6];
        }
    }
}
