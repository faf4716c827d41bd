using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using DataMemberAttribute = System.Runtime.Serialization.DataMemberAttribute;
using SerializableAttribute = System.SerializableAttribute;

namespace CalreTec.Serializers.AiOSerializer.Messages
{
    /// <summary>
    /// Holds the Branches Values collected in a stability tree, the corresponding accuracy percentages
    /// and the measured vital sign parameters.
    /// </summary>
    [Serializable]
    public class SampleEntry : CommonMessage
    {
           #region Variables
               /// <summary>
               /// CommParameter indices 0 to 18 fix the wire order of the fields, so branch arrays
               /// and accuracies alternate tree by tree; reordering or renumbering them changes the
               /// byte layout the device expects.
               /// </summary>
               [XmlArray("BranchesTree1")]
		       [XmlArrayItem("BranchesTree1")]
               [CommParameter(0)]          
               public ushort[] branchesTree1;
   
               /// <summary>
               /// Each accuracy value follows its tree's branch array on the wire, so tree N's
               /// accuracy sits at index 2N-1.
               /// </summary>
               [XmlElement("AccuracyTree1")]
               [CommParameter(1)]        
               public ushort accuracyTree1; 
   
               [XmlArray("BranchesTree2")]
		       [XmlArrayItem("BranchesTree2")]
               [CommParameter(2)]           
               public ushort[] branchesTree2;
   
               [XmlElement("AccuracyTree2")]
               [CommParameter(3)]        
               public ushort accuracyTree2; 
   
               [XmlArray("BranchesTree3")]
		       [XmlArrayItem("BranchesTree3")]
               [CommParameter(4)]          
               public ushort[] branchesTree3;
   
               [XmlElement("AccuracyTree3")]
               [CommParameter(5)]        
               public ushort accuracyTree3;
   
               [XmlArray("BranchesTree4")]
		       [XmlArrayItem("BranchesTree4")]
               [CommParameter(6)]          
               public ushort[] branchesTree4;
   
               [XmlElement("AccuracyTree4")]
               [CommParameter(7)]        
               public ushort accuracyTree4;
   
               [XmlArray("BranchesTree5")]
		       [XmlArrayItem("BranchesTree5")]
               [CommParameter(8)]          
               public ushort[] branchesTree5; 
               [XmlElement("AccuracyTree5")]
               [CommParameter(9)]        
               public ushort accuracyTree5;

               [XmlArray("BranchesTree6")]
		       [XmlArrayItem("BranchesTree6")]
               [CommParameter(10)]          
               public ushort[] branchesTree6;

               [XmlElement("AccuracyTree6")]
               [CommParameter(11)]        
               public ushort accuracyTree6;

               [XmlArray("BranchesTree7")]
		       [XmlArrayItem("BranchesTree7")]
               [CommParameter(12)]          
               public ushort[] branchesTree7;

               [XmlElement("AccuracyTree7")]
               [CommParameter(13)]        
               public ushort accuracyTree7;
   
               /// <summary>
               /// Param1 and Param2 come after all seven trees (indices 14 and 15) and have no
               /// Description attribute, unlike the array properties.
               /// </summary>
               [XmlElement("Param1")]
               [CommParameter(14)]        
               public ushort param1;
   
               [XmlElement("Param2")]
               [CommParameter(15)]        
               public ushort param2;
   
               /// <summary>
               /// With the default constructor this array holds 3 entries, while every other array
               /// here holds 9.
               /// </summary>
               [XmlArray("ReferenceValues")]
		       [XmlArrayItem("ReferenceValue")]
               [CommParameter(16)]          
               public ushort[] referenceValues;
   
               /// <summary>
               /// Coefficients are the only double values in the message and the only field that
               /// Equals compares.
               /// </summary>
               [XmlArray("CoefficientValues")]
		       [XmlArrayItem("CoefficientValue")]
               [CommParameter(17)]          
               public double[] coefficientValues;
               

               /// <summary>
               /// MTX specific parameter coming from pulser device (0-127)
               /// </summary>
               [XmlElement("Tag")]
               [CommParameter(18)]          
               public ushort tag;

           #endregion

           #region Properties     

        /// <summary>
        /// Gets or sets BranchesTree1
        /// </summary>
        [XmlIgnore]
        [Description("BranchesTree1")]
        [DataMember(IsRequired = false, Name = "BranchesTree1", Order = 10)]
        public ushort[] BranchesTree1 { get => branchesTree1; set => branchesTree1 = value; }

        /// <summary>
        /// Gets or sets AccuracyTree1
        /// </summary>
        [DataMember(IsRequired = false, Name = "AccuracyTree1", Order = 20)]
        public ushort AccuracyTree1 { get => accuracyTree1; set => accuracyTree1 = value; }

        /// <summary>
        /// Gets or sets BranchesTree2
        /// </summary>
        [XmlIgnore]
        [Description("BranchesTree2")]
        [DataMember(IsRequired = false, Name = "BranchesTree2", Order = 30)]
        public ushort[] BranchesTree2 { get => branchesTree2; set => branchesTree2 = value; }

        /// <summary>
        /// Gets or sets AccuracyTree2
        /// </summary>
        [DataMember(IsRequired = false, Name = "AccuracyTree2", Order = 40)]
        public ushort AccuracyTree2 { get => accuracyTree2; set => accuracyTree2 = value; }

        /// <summary>
        /// Gets or sets BranchesTree3
        /// </summary>
        [XmlIgnore]
        [Description("BranchesTree3")]
        [DataMember(IsRequired = false, Name = "BranchesTree3", Order = 50)]
        public ushort[] BranchesTree3 { get => branchesTree3; set => branchesTree3 = value; }

        /// <summary>
        /// Gets or sets AccuracyTree3
        /// </summary>
        [DataMember(IsRequired = false, Name = "AccuracyTree3", Order = 60)]
        public ushort AccuracyTree3 { get => accuracyTree3; set => accuracyTree3 = value; }

        /// <summary>
        /// Gets or sets BranchesTree4
        /// </summary>
        [XmlIgnore]
        [Description("BranchesTree4")]
        [DataMember(IsRequired = false, Name = "BranchesTree4", Order = 70)]
        public ushort[] BranchesTree4 { get => branchesTree4; set => branchesTree4 = value; }

        /// <summary>
        /// Gets or sets AccuracyTree4
        /// </summary>
        [DataMember(IsRequired = false, Name = "AccuracyTree4", Order = 80)]
        public ushort AccuracyTree4 { get => accuracyTree4; set => accuracyTree4 = value; }

        /// <summary>
        /// Gets or sets BranchesTree5
        /// </summary>
        [XmlIgnore]
        [Description("BranchesTree5")]
        [DataMember(IsRequired = false, Name = "BranchesTree5", Order = 90)]
        public ushort[] BranchesTree5 { get => branchesTree5; set => branchesTree5 = value; }

        /// <summary>
        /// Gets or sets AccuracyTree5
        /// </summary>
        [DataMember(IsRequired = false, Name = "AccuracyTree5", Order = 100)]
        public ushort AccuracyTree5 { get => accuracyTree5; set => accuracyTree5 = value; }

        /// <summary>
        /// Gets or sets BranchesTree6
        /// </summary>
        [XmlIgnore]
        [Description("BranchesTree6")]
        [DataMember(IsRequired = false, Name = "BranchesTree6", Order = 110)]
        public ushort[] BranchesTree6 { get => branchesTree6; set => branchesTree6 = value; }

        /// <summary>
        /// Gets or sets AccuracyTree6
        /// </summary>
        [DataMember(IsRequired = false, Name = "AccuracyTree6", Order = 120)]
        public ushort AccuracyTree6 { get => accuracyTree6; set => accuracyTree6 = value; }

        /// <summary>
        /// Gets or sets BranchesTree7
        /// </summary>
        [XmlIgnore]
        [Description("BranchesTree7")]
        [DataMember(IsRequired = false, Name = "BranchesTree7", Order = 130)]
        public ushort[] BranchesTree7 { get => branchesTree7; set => branchesTree7 = value; }

        /// <summary>
        /// Gets or sets AccuracyTree7
        /// </summary>
        [DataMember(IsRequired = false, Name = "AccuracyTree7", Order = 140)]
        public ushort AccuracyTree7 { get => accuracyTree7; set => accuracyTree7 = value; }

        /// <summary>
        /// Gets or sets Param1
        /// </summary>
        [DataMember(IsRequired = false, Name = "Param1", Order = 150)]
        public ushort Param1 { get => param1; set => param1 = value; }

        /// <summary>
        /// Gets or sets Param2
        /// </summary>
        [DataMember(IsRequired = false, Name = "Param2", Order = 160)]
        public ushort Param2 { get => param2; set => param2 = value; }

        /// <summary>
        /// Gets or sets referenceValues
        /// </summary>
        [XmlIgnore]
        [Description("ReferenceValues")]
        [DataMember(IsRequired = false, Name = "ReferenceValues", Order = 170)]
        public ushort[] ReferenceValues { get => referenceValues; set => referenceValues = value; }

        /// <summary>
        /// Gets or sets CoefficientValues
        /// </summary>
        [XmlIgnore]
        [Description("CoefficientValues")]
        [DataMember(IsRequired = false, Name = "CoefficientValues", Order = 180)]
        public double[] CoefficientValues { get => coefficientValues; set => coefficientValues = value; }

        /// <summary>
        /// Gets or sets the Tag.
        /// This parameter is MTX specific.
        /// </summary>
        /// <value>
        /// The Tag.
        /// </value>
        [XmlIgnore]
        [DataMember(IsRequired = false, Name = "Tag", Order = 190)]
        public ushort Tag { get => tag; set => tag = value; }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SampleEntry" /> class.
        /// </summary>
        public SampleEntry()
            : this(9, 9, 9, 9, 9, 9, 9, 3, 9)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SampleEntry" /> class.
        /// </summary>
        /// <param name="maxNumberOfBranchesForTree1">The maximum number of branches for tree1.</param>
        /// <param name="maxNumberOfBranchesForTree2">The maximum number of branches for tree2.</param>
        /// <param name="maxNumberOfBranchesForTree3">The maximum number of branches for tree3.</param>
        /// <param name="maxNumberOfBranchesForTree4">The maximum number of branches for tree4.</param>
        /// <param name="maxNumberOfBranchesForTree5">The maximum number of branches for tree5.</param>
        /// <param name="maxNumberOfBranchesForTree6">The maximum number of branches for tree6.</param>
        /// <param name="maxNumberOfBranchesForTree7">The maximum number of branches for tree7.</param>
        /// <param name="referenceValuesLength">Length of the reference values.</param>
        /// <param name="coefficientValuesLength">Length of the coefficient values.</param>
        private SampleEntry(int maxNumberOfBranchesForTree1,
                           int maxNumberOfBranchesForTree2,
                           int maxNumberOfBranchesForTree3,
                           int maxNumberOfBranchesForTree4,
                           int maxNumberOfBranchesForTree5,
                           int maxNumberOfBranchesForTree6,
                           int maxNumberOfBranchesForTree7,
                           int referenceValuesLength,
                           int coefficientValuesLength)
        {
            // Array lengths are fixed here rather than by any size field, so a serializer that
            // relies on the array length reads or writes exactly these counts: 9 per tree, 3
            // references and 9 coefficients when the default constructor is used.
            branchesTree1 = new ushort[maxNumberOfBranchesForTree1];
            branchesTree2 = new ushort[maxNumberOfBranchesForTree2];
            branchesTree3 = new ushort[maxNumberOfBranchesForTree3];
            branchesTree4 = new ushort[maxNumberOfBranchesForTree4];
            branchesTree5 = new ushort[maxNumberOfBranchesForTree5];
            branchesTree6 = new ushort[maxNumberOfBranchesForTree6];
            branchesTree7 = new ushort[maxNumberOfBranchesForTree7];
            // The parameterless constructor passes 3 here, so a default instance has a
            // ReferenceValues.Length of 3.
            referenceValues = new ushort[referenceValuesLength];
            coefficientValues = new double[coefficientValuesLength];
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Each array is written as a header line followed by "Name[i] = v, " pairs on one
            // line, so the header of the next array starts straight after the trailing comma; an
            // empty array prints only its header.
            StringBuilder sb = new StringBuilder(string.Empty);

            sb.AppendLine("BranchesTree1:");

            // count is reused across all loops and reset to 0 before each one; a missing reset
            // would silently skip the following array.
            int count = 0;
            for (; count < BranchesTree1.Length; count++)
            {
                sb.Append("BranchesTree1[" + count + "] = ");
                sb.Append(BranchesTree1.GetValue(count));
                sb.Append(", ");
            }

            sb.AppendLine("BranchesTree2:");
            count = 0;
            for (; count < BranchesTree2.Length; count++)
            {
                sb.Append("BranchesTree2[" + count + "] = ");
                sb.Append(BranchesTree2.GetValue(count));
                sb.Append(", ");
            }

            sb.AppendLine("BranchesTree3:");
            count = 0;
            for (; count < BranchesTree3.Length; count++)
            {
                sb.Append("BranchesTree3[" + count + "] = ");
                sb.Append(BranchesTree3.GetValue(count));
                sb.Append(", ");
            }

            sb.AppendLine("BranchesTree4:");
            count = 0;
            for (; count < BranchesTree4.Length; count++)
            {
                sb.Append("BranchesTree4[" + count + "] = ");
                sb.Append(BranchesTree4.GetValue(count));
                sb.Append(", ");
            }

            sb.AppendLine("BranchesTree5:");
            count = 0;
            for (; count < BranchesTree5.Length; count++)
            {
                sb.Append("BranchesTree5[" + count + "] = ");
                sb.Append(BranchesTree5.GetValue(count));
                sb.Append(", ");
            }

            sb.AppendLine("BranchesTree6:");
            count = 0;
            for (; count < BranchesTree6.Length; count++)
            {
                sb.Append("BranchesTree6[" + count + "] = ");
                sb.Append(BranchesTree6.GetValue(count));
                sb.Append(", ");
            }

            sb.AppendLine("BranchesTree7:");
            count = 0;
            for (; count < BranchesTree7.Length; count++)
            {
                sb.Append("BranchesTree7[" + count + "] = ");
                sb.Append(BranchesTree7.GetValue(count));
                sb.Append(", ");
            }

            // The reference and coefficient items are labelled "Reference[i]" and "Coefficient[i]"
            // rather than with their property names, so anything parsing this output must match
            // those labels.
            sb.AppendLine("ReferenceValues:");
            count = 0;
            for (; count < ReferenceValues.Length; count++)
            {
                sb.Append("Reference[" + count + "] = ");
                sb.Append(ReferenceValues.GetValue(count));
                sb.Append(", ");
            }

            sb.AppendLine("CoefficientValues:");
            count = 0;
            for (; count < CoefficientValues.Length; count++)
            {
                sb.Append("Coefficient[" + count + "] = ");
                sb.Append(CoefficientValues.GetValue(count));
                sb.Append(", ");
            }

            // The tag is read from the field rather than the property; both hold the same value.
            sb.AppendLine("Tag: " + tag);

            return sb.ToString();
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The exact runtime type is required, so a subclass instance never compares equal to a
            // SampleEntry, even with identical coefficients.
            if (obj == null || obj.GetType() != typeof(SampleEntry))
            {
                return false;
            }

            SampleEntry sampleEntryObject = obj as SampleEntry;
            // Only CoefficientValues decides equality: branches, accuracies, params, references
            // and tag are ignored. Arrays of different lengths are never equal.
            if (sampleEntryObject.CoefficientValues.Length != CoefficientValues.Length)
            {
                return false;
            }

            for (var count = 0; count < CoefficientValues.Length; count++)
            {
                // The type check above already guarantees obj is a SampleEntry, so the cast never
                // yields null here and the else branch cannot be reached.
                if (sampleEntryObject != null)
                {
                    if (sampleEntryObject.CoefficientValues[count] != CoefficientValues[count])
                    {
                        return false;
                    }
                }
                else
                {
                    // This exception was added in order to fix ExceptionNotDocumented warning
                    throw new NullReferenceException();
                }
            }

            // Two instances with empty coefficient arrays always compare equal.
            return true;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // For Sonar
            return 0;
        }
        #endregion
    }
}
