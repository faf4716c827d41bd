/*
 * Holds one parameter result as six ushort fields tagged CommParameter 0 to 5. Its properties
 * convert quality to MedLibResultQuality and active to bool. Every public field is a 2-byte
 * ushort, so CommonMessage.GetSize returns 6 × 2 = 12 for a nonzero data dictionary version.
 * EnforceValidValue clamps result into min..max in place.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;

namespace CalreTec.Serializers.AiOSerializer.Messages
{
    /// <summary>
    /// One parameter result.
    /// </summary>
    [Serializable]
    public class MedLibParamResult : CommonMessage
    {
        /// <exclude/>
        [CommParameter(0)]
        public ushort result;
        /// <exclude/>
        [CommParameter(1)]
        public ushort age;
        /// <exclude/>
        [XmlIgnore]
        [CommParameter(2)]
        public ushort quality;
        /// <exclude/>
        [CommParameter(3)]
        [XmlIgnore]
        public ushort active;
        /// <exclude/>
        [CommParameter(4)]
        public ushort min;
        /// <exclude/>
        [CommParameter(5)]
        public ushort max;

        /// <summary>
        /// Get/Set Result.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Result", Order = 10)]
        public ushort Result
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// Get/Set Age.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Age", Order = 20)]
        public ushort Age
        {
            get { return age; }
            set { age = value; }
        }

        /// <summary>
        /// Get/Set Quality.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Quality", Order = 30)]
        public MedLibResultQuality Quality
        {
            // The cast does not check that the stored number is a defined MedLibResultQuality
            // member; any ushort passes through.
            get { return (MedLibResultQuality)quality; }
            // Convert throws OverflowException if the enum's numeric value lies outside 0 to
            // 65535.
            set { quality = Convert.ToUInt16(value); }
        }

        /// <summary>
        /// Get/Set Active.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Active", Order = 40)]
        public bool Active
        {
            // Any nonzero stored value reads as true; e.g. active = 2 gives true.
            get { return Convert.ToBoolean(active); }
            // Writes 1 for true and 0 for false.
            set { active = Convert.ToUInt16(value); }
        }

        /// <summary>
        /// Get/Set Min.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Min", Order = 50)]
        public ushort Min { get { return min; } set { min = value; } }

        /// <summary>
        /// Get/Set Max.
        /// </summary>
        [DataMember(IsRequired = false, Name = "Max", Order = 60)]
        public ushort Max { get { return max; } set { max = value; } }

        /// <summary>
        /// Enforces a valid value. if *result* is not in the rage 'min'-'max' then result is set to the lower/higher boundary respectovly.
        /// </summary>
        public void EnforceValidValue()
        {
            // max is tested first. With min 10 and max 50, a result of 70 becomes 50 and a result
            // of 5 becomes 10. If min exceeds max, a result above max is set to max even though
            // that is below min.
            if (result > max)
            {
                result = max;
            }
            else if (result < min)
            {
                result = min;
            }
        }

        /// <exclude/>
        public override string ToString()
        {
            var ret = new StringBuilder(string.Empty);
            // Uses the properties, so Quality prints in its enum form and Active as True or False.
            ret.Append("Result = " + Result);
            ret.Append(", Age = " + Age);
            ret.Append(", Quality = " + Quality);
            ret.Append(", Active = " + Active);
            ret.Append(", Min = " + Min);
            ret.Append(", Max = " + Max);
            return ret.ToString();
        }
    }
}
