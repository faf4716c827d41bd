/*
 * Defines a device personalization message. Fourteen public fields carry CommParameter indices 0
 * to 13 and are hidden from XmlSerializer by XmlIgnore. Properties with DataMember names and
 * orders expose those fields, and every setter raises the inherited isDirty flag. Each name string
 * is tied to its length field in two ways: ArraySizeField names the length field by a string
 * literal next to the number 25, and the FirstName and LastName setters copy the string's Length
 * into that field. Setting a length property directly leaves the string alone, so whichever of
 * name or length is set last decides the stored length.
 */
namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    using System;
    using System.Composition;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml.Serialization;

    using CalreTec.Serializers.AiOSerializer.IAiOMessage;
    using CalreTec.Serializers.AiOSerializer.KnownTypes;
    using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
    using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

    /// <summary>
    /// The device ai o personalization message.
    /// </summary>
    [Serializable]
    [ExportAiOMessageType((ushort)AiOMessageIDType.DeviceAiOPersonalization, typeof(DeviceAiOPersonalzationMessage))]
    [Export(typeof(IAiOMessageType))]
    [AiOSerializerMessage(AiOMessageIDType.DeviceAiOPersonalization)]
    public class DeviceAiOPersonalzationMessage : AiOMessage
    {
        #region Fields

        /// <summary>
        /// Index 0 holds the length of firstName, which sits far later at index 12. ArraySizeField
        /// on firstName refers to this field by the literal "firstNameLength", so renaming this
        /// field means editing that string too.
        /// </summary>
        [XmlIgnore]
        [CommParameter(0)]
        public ushort firstNameLength;

        /// <summary>
        /// The "lastNameLength" literal on lastName refers to this field, so its name must stay in
        /// step with that attribute.
        /// </summary>
        [XmlIgnore]
        [CommParameter(1)]
        public ushort lastNameLength;

        [XmlIgnore]
        [CommParameter(2)]
        public ushort height;

        [XmlIgnore]
        [CommParameter(3)]
        public ushort weight;

        [XmlIgnore]
        [CommParameter(4)]
        public Gender gender;

        [XmlIgnore]
        [CommParameter(5)]
        public ushort yearOfBirth;

        [XmlIgnore]
        [CommParameter(6)]
        public HandBeingUsedType handBeingUsed;

        [XmlIgnore]
        [CommParameter(7)]
        public EthnicityType ethnicity;

        /// <summary>
        /// param1 to param4 take indices 8 to 11, which leaves the two variable strings as the last
        /// entries in CommParameter order.
        /// </summary>
        [XmlIgnore]
        [CommParameter(8)]
        public ushort param1;

        [XmlIgnore]
        [CommParameter(9)]
        public ushort param2;

        [XmlIgnore]
        [CommParameter(10)]
        public ushort param3;

        [XmlIgnore]
        [CommParameter(11)]
        public ushort param4;

        /// <summary>
        /// The 25 beside the length field name belongs to the attribute only; nothing in this class
        /// pads, trims or checks firstName against it.
        /// </summary>
        [XmlIgnore]
        [CommParameter(12)]
        [ArraySizeField("firstNameLength", 25)]
        public string firstName;

        [XmlIgnore]
        [CommParameter(13)]
        [ArraySizeField("lastNameLength", 25)]
        public string lastName;

        #endregion

        #region BaseMessage Properties

        /// <summary>
        /// Gets or sets the first name length.
        /// </summary>
        [DataMember(IsRequired = false, Name = "FirstNameLength", Order = 10)]
        public ushort FirstNameLength
        {
            get
            {
                return this.firstNameLength;
            }

            set
            {
                // Setting the length does not touch firstName, so a later FirstName assignment
                // replaces this value with that string's own length.
                this.firstNameLength = value;
                // Every setter in this class ends by marking the message dirty, even when the new
                // value equals the old one, because no comparison is made.
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the last name length.
        /// </summary>
        [DataMember(IsRequired = false, Name = "LastNameLength", Order = 20)]
        public ushort LastNameLength
        {
            get
            {
                return this.lastNameLength;
            }

            set
            {
                this.lastNameLength = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Height", Order = 30)]
        [VisualizeAttributeRange(0, 300, 1, 0, 300, "Height")]
        public ushort Height
        {
            get
            {
                return this.height;
            }

            set
            {
                // Any ushort is stored here; the 0 to 300 bounds in VisualizeAttributeRange are
                // not enforced by the setter.
                this.height = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Weight", Order = 40)]
        [VisualizeAttributeRange(0, 300, 1, 0, 300, "Weight")]
        public ushort Weight
        {
            get
            {
                return this.weight;
            }

            set
            {
                this.weight = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the gender.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Gender", Order = 50)]
        [VisualizeAttributeEnum("Gender", typeof(Gender))]
        public Gender Gender
        {
            get
            {
                return this.gender;
            }

            set
            {
                // An enum value that matches no Gender member is stored as is, because the setter
                // makes no Enum.IsDefined check.
                this.gender = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the year of birth.
        /// </summary>
        [DataMember(IsRequired = false, Name = "YearOfBirth", Order = 60)]
        [VisualizeAttributeRange(1900, 2500, 1, 1900, 2500, "Year Of Birth")]
        public ushort YearOfBirth
        {
            get
            {
                return this.yearOfBirth;
            }

            set
            {
                // The year is stored as given, so a value outside the attribute's 1900 to 2500,
                // such as 1850, is kept.
                this.yearOfBirth = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the hand being used.
        /// </summary>
        [DataMember(IsRequired = false, Name = "HandBeingUsed", Order = 70)]
        [VisualizeAttributeEnum("Hand Being Used", typeof(HandBeingUsedType))]
        public HandBeingUsedType HandBeingUsed
        {
            get
            {
                return this.handBeingUsed;
            }

            set
            {
                this.handBeingUsed = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the ethnicity.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Ethnicity", Order = 80)]
        [VisualizeAttributeEnum("Ethnicity", typeof(EthnicityType))]
        public EthnicityType Ethnicity
        {
            get
            {
                return this.ethnicity;
            }

            set
            {
                this.ethnicity = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        [DataMember(IsRequired = false, Name = "FirstName", Order = 90)]
        [VisualizeAttributeString("First Name")]
        public string FirstName
        {
            get
            {
                return this.firstName;
            }

            set
            {
                // The string is stored first so that the length below comes from the new value;
                // for "Ann", firstNameLength becomes 3.
                this.firstName = value;
                // A null name leaves firstNameLength at its previous value rather than zeroing it,
                // so after FirstName = null the length and the string disagree.
                if (this.firstName != null)
                {
                    // Length counts UTF-16 code units, not bytes, and nothing here caps it at 25,
                    // so a 30-character name gives 30.
                    this.firstNameLength = (ushort)this.firstName.Length;
                }

                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        [DataMember(IsRequired = false, Name = "LastName", Order = 100)]
        [VisualizeAttributeString("Last Name")]
        public string LastName
        {
            get
            {
                return this.lastName;
            }

            set
            {
                this.lastName = value;
                // Same rule as FirstName: null keeps the old lastNameLength, and any other value
                // sets it to the string's Length.
                if (this.lastName != null)
                {
                    this.lastNameLength = (ushort)this.lastName.Length;
                }

                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the param 1.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Param1", Order = 110)]
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param1")]
        public ushort Param1
        {
            get
            {
                return this.param1;
            }

            set
            {
                // Param1 to Param4 carry a 0 to 1000 VisualizeAttributeRange that their setters do
                // not enforce.
                this.param1 = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the param 2.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Param2", Order = 120)]
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param2")]
        public ushort Param2
        {
            get
            {
                return this.param2;
            }

            set
            {
                this.param2 = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the param 3.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Param3", Order = 130)]
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param3")]
        public ushort Param3
        {
            get
            {
                return this.param3;
            }

            set
            {
                this.param3 = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the param 4.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Param4", Order = 140)]
        [VisualizeAttributeRange(0, 1000, 10, 0, 1000, "Param4")]
        public ushort Param4
        {
            get
            {
                return this.param4;
            }

            set
            {
                this.param4 = value;
                this.isDirty = true;
            }
        }
        #endregion

        /// <summary>
        /// The To String method formats the fields useful for logging.
        /// </summary>
        /// <returns>
        /// Formatted string with Message parameters.
        /// </returns>
        public override string ToString()
        {
            // The lines follow a display order of their own, not the CommParameter or DataMember
            // order. AppendLine ends each line with Environment.NewLine.
            StringBuilder stringBuilder = new StringBuilder(string.Empty);
            // Concatenation turns a null FirstName into an empty string, so this line reads "First
            // Name : ," and does not throw.
            stringBuilder.AppendLine("First Name : " + this.FirstName + ",");
            stringBuilder.AppendLine("First Name length : " + this.FirstNameLength + ",");
            stringBuilder.AppendLine("Last Name : " + this.LastName + ",");
            stringBuilder.AppendLine("Last Name length : " + this.LastNameLength + ",");
            // Enum values print as their member name, or as the bare number when no member
            // matches.
            stringBuilder.AppendLine("Gender : " + this.Gender + ",");
            stringBuilder.AppendLine("Year of birth : " + this.YearOfBirth + ",");
            stringBuilder.AppendLine("Height : " + this.Height + ",");
            stringBuilder.AppendLine("Weight : " + this.Weight + ",");
            stringBuilder.AppendLine("Ethnicity : " + this.Ethnicity + ",");
            stringBuilder.AppendLine("Hand being used : " + this.HandBeingUsed + ",");
            stringBuilder.AppendLine("Param - 1 : " + this.Param1 + ",");
            stringBuilder.AppendLine("Param - 2 : " + this.Param2 + ",");
            stringBuilder.AppendLine("Param - 3 : " + this.Param3 + ",");
            // The last line has no trailing comma, unlike all the lines before it.
            stringBuilder.AppendLine("Param - 4 : " + this.Param4);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Initializes for test only.
        /// </summary>
        /// <param name="dataDicVersion">The data dic version.</param>
        public override void InitializeForTestOnly(string dataDicVersion)
        {
            // Each name becomes 25 spaces, the size named in ArraySizeField, and the FirstName
            // setter already sets firstNameLength to 25 here.
            this.FirstName = new string(' ', 25);
            this.LastName = new string(' ', 25);
            // These run after the name assignments, so their values win. They repeat the 25 the
            // setters already stored, so their order matters only if the two sizes are changed
            // apart.
            this.FirstNameLength = 25;
            this.LastNameLength = 25;
        }
    }
}
