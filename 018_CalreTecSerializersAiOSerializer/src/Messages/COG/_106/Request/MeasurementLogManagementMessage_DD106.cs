/*
 * Holds the DD106 measurement-log management message as fifteen public fields tagged with
 * CommParameter indices. Each field has a wrapping property that carries Description and
 * DataMember metadata. The two conclusion fields are stored as raw bytes, and their properties
 * convert those bytes to and from enum types. The constructor pre-sizes the histogram array.
 * ToString prints every value, giving each histogram entry its own line. The class is exported
 * through System.Composition as an IAiOMessageTypeDD106 and registered under the
 * MeasurementLogManagement_DD106 ID.
 */
using System;
using System.Linq;
using System.Text;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.COG._106.Request
{
    [Serializable]
    [AiOSerializerMessage(AiOMessageIDType.MeasurementLogManagement_DD106)]
    [Export(typeof(IAiOMessageTypeDD106))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.MeasurementLogManagement_DD106, typeof(MeasurementLogManagementMessage_DD106))]
    public class MeasurementLogManagementMessage_DD106 : AiOMessage, IAiOMessageTypeDD106
    {
        /// <summary>
        /// CommParameter indices run from 0 to 14 in declaration order: two uint fields, then ten
        /// ushort fields, the ushort array, and two bytes. The DataMember Order values on the
        /// properties follow the same sequence in steps of 10.
        /// </summary>
        [CommParameter(0)]
        public uint param1;

        [CommParameter(1)]
        public uint param2;

        [CommParameter(2)]
        public ushort numberOfEntries;

        [CommParameter(3)]
        public ushort minReferenceResult;

        [CommParameter(4)]
        public ushort maxReferenceResult;

        [CommParameter(5)]
        public ushort minMeasuredResult;

        [CommParameter(6)]
        public ushort maxMeasuredResult;

        [CommParameter(7)]
        public ushort diffusion;

        [CommParameter(8)]
        public ushort param3;

        [CommParameter(9)]
        public ushort param4;

        [CommParameter(10)]
        public ushort status;

        [CommParameter(11)]
        public ushort calibrationProcessPercentage;

        /// <summary>
        /// Index 12 is the only array. Its setter accepts an array of any length, or null, without
        /// checking, and ToString then prints whatever length is present.
        /// </summary>
        [CommParameter(12)]
        public ushort[] refGroupsHistogram;

        /// <summary>
        /// These two values are kept as single bytes. Only the ClinicalTrialConclusion and
        /// CalibrationConclusion properties below expose them as enums.
        /// </summary>
        [CommParameter(13)]
        public byte clinicalTrialConclusion;

        [CommParameter(14)]
        public byte calibrationConclusion;

        /// <summary>
        /// Every property below only reads or writes its lowercase field, so setting either one
        /// changes the same stored value.
        /// </summary>
        [System.ComponentModel.Description("Param1")]
        [System.Runtime.Serialization.DataMember(Name = "Param1", IsRequired = false, Order = 10)]
        public uint Param1
        {
            get
            {
                return this.param1;
            }
            set
            {
                this.param1 = value;
            }
        }

        [System.ComponentModel.Description("Param2")]
        [System.Runtime.Serialization.DataMember(Name = "Param2", IsRequired = false, Order = 20)]
        public uint Param2
        {
            get
            {
                return this.param2;
            }
            set
            {
                this.param2 = value;
            }
        }

        [System.ComponentModel.Description("NumberOfEntries")]
        [System.Runtime.Serialization.DataMember(Name = "NumberOfEntries", IsRequired = false, Order = 30)]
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

        [System.ComponentModel.Description("MinReferenceResult")]
        [System.Runtime.Serialization.DataMember(Name = "MinReferenceResult", IsRequired = false, Order = 40)]
        public ushort MinReferenceResult
        {
            get
            {
                return this.minReferenceResult;
            }
            set
            {
                this.minReferenceResult = value;
            }
        }

        [System.ComponentModel.Description("MaxReferenceResult")]
        [System.Runtime.Serialization.DataMember(Name = "MaxReferenceResult", IsRequired = false, Order = 50)]
        public ushort MaxReferenceResult
        {
            get
            {
                return this.maxReferenceResult;
            }
            set
            {
                this.maxReferenceResult = value;
            }
        }

        [System.ComponentModel.Description("MinMeasuredResult")]
        [System.Runtime.Serialization.DataMember(Name = "MinMeasuredResult", IsRequired = false, Order = 60)]
        public ushort MinMeasuredResult
        {
            get
            {
                return this.minMeasuredResult;
            }
            set
            {
                this.minMeasuredResult = value;
            }
        }

        [System.ComponentModel.Description("MaxMeasuredResult")]
        [System.Runtime.Serialization.DataMember(Name = "MaxMeasuredResult", IsRequired = false, Order = 70)]
        public ushort MaxMeasuredResult
        {
            get
            {
                return this.maxMeasuredResult;
            }
            set
            {
                this.maxMeasuredResult = value;
            }
        }

        [System.ComponentModel.Description("Diffusion")]
        [System.Runtime.Serialization.DataMember(Name = "Diffusion", IsRequired = false, Order = 80)]
        public ushort Diffusion
        {
            get
            {
                return this.diffusion;
            }
            set
            {
                this.diffusion = value;
            }
        }

        [System.ComponentModel.Description("Param3")]
        [System.Runtime.Serialization.DataMember(Name = "Param3", IsRequired = false, Order = 90)]
        public ushort Param3
        {
            get
            {
                return this.param3;
            }
            set
            {
                this.param3 = value;
            }
        }

        [System.ComponentModel.Description("Param4")]
        [System.Runtime.Serialization.DataMember(Name = "Param4", IsRequired = false, Order = 100)]
        public ushort Param4
        {
            get
            {
                return this.param4;
            }
            set
            {
                this.param4 = value;
            }
        }

        [System.ComponentModel.Description("Status")]
        [System.Runtime.Serialization.DataMember(Name = "Status", IsRequired = false, Order = 110)]
        public ushort Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        [System.ComponentModel.Description("CalibrationProcessPercentage")]
        [System.Runtime.Serialization.DataMember(Name = "CalibrationProcessPercentage", IsRequired = false, Order = 120)]
        public ushort CalibrationProcessPercentage
        {
            get
            {
                return this.calibrationProcessPercentage;
            }
            set
            {
                this.calibrationProcessPercentage = value;
            }
        }

        [System.ComponentModel.Description("RefGroupsHistogram")]
        [System.Runtime.Serialization.DataMember(Name = "RefGroupsHistogram", IsRequired = false, Order = 130)]
        public ushort[] RefGroupsHistogram
        {
            get
            {
                return this.refGroupsHistogram;
            }
            set
            {
                this.refGroupsHistogram = value;
            }
        }

        /// <summary>
        /// The getter casts the stored byte straight to the enum. A byte that matches no defined
        /// member still comes back as an enum value holding that number.
        /// </summary>
        [System.ComponentModel.Description("ClinicalTrialConclusion")]
        [System.Runtime.Serialization.DataMember(Name = "ClinicalTrialConclusion", IsRequired = false, Order = 140)]
        public AiOClinicalTrialConclusionType ClinicalTrialConclusion
        {
            get
            {
                return (AiOClinicalTrialConclusionType)this.clinicalTrialConclusion;
            }
            set
            {
                // Convert.ToByte takes the enum's underlying value; a member whose value is 3 is
                // stored as byte 3. Values outside 0 to 255 throw OverflowException.
                this.clinicalTrialConclusion = Convert.ToByte(value);
            }
        }

        [System.ComponentModel.Description("CalibrationConclusion")]
        [System.Runtime.Serialization.DataMember(Name = "CalibrationConclusion", IsRequired = false, Order = 150)]
        public AiOCalibrationConclusionType CalibrationConclusion
        {
            get
            {
                return (AiOCalibrationConclusionType)this.calibrationConclusion;
            }
            set
            {
                // Works the same way as the ClinicalTrialConclusion setter: it keeps the
                // underlying number and throws OverflowException for values above 255 or below 0.
                this.calibrationConclusion = Convert.ToByte(value);
            }
        }

        /// <summary>
        /// Every field other than the histogram stays at its default of zero.
        /// </summary>
        public MeasurementLogManagementMessage_DD106()
        {
            // The default histogram length is 50.
            this.RefGroupsHistogram = new ushort[50];
        }
        /// <summary>
        /// Returns one comma-separated line for the scalar values, one line per histogram entry,
        /// and a final line for the two conclusions. It throws NullReferenceException if
        /// RefGroupsHistogram has been set to null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder Sb = new StringBuilder(string.Empty);
            Sb.Append("Param1 = " + this.Param1);
            Sb.Append(", Param2 = " + this.Param2);
            Sb.Append(", NumberOfEntries = " + this.NumberOfEntries);
            Sb.Append(", MinReferenceResult = " + this.MinReferenceResult);
            Sb.Append(", MaxReferenceResult = " + this.MaxReferenceResult);
            Sb.Append(", MinMeasuredResult = " + this.MinMeasuredResult);
            Sb.Append(", MaxMeasuredResult = " + this.MaxMeasuredResult);
            Sb.Append(", Diffusion = " + this.Diffusion);
            Sb.Append(", Param3 = " + this.Param3);
            Sb.Append(", Param4 = " + this.Param4);
            Sb.Append(", Status = " + this.Status);
            // AppendLine ends the scalar section, so each histogram entry starts on a fresh line.
            Sb.AppendLine(", CalibrationProcessPercentage = " + this.CalibrationProcessPercentage);
            // The loop bound is the array's actual length. With the default 50-item array this
            // gives 50 lines, numbered 0 to 49.
            for (int i = 0; i < this.RefGroupsHistogram.Length; i++)
            {
                Sb.AppendLine("RefGroupsHistogram[" + i + "] = " + this.RefGroupsHistogram[i]);
            }
            // The conclusions print as enum names when the byte matches a defined member and as
            // plain numbers otherwise. Their text starts with a comma even though it begins a new
            // line after the histogram.
            Sb.Append(", ClinicalTrialConclusion = " + this.ClinicalTrialConclusion);
            Sb.AppendLine(", CalibrationConclusion = " + this.CalibrationConclusion);
            return Sb.ToString();
        }
    }
}
