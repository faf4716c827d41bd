/*
 * Holds the medical library's tuning values as a message. There are forty-six ushort fields, each
 * tagged with a CommParameter index from 0 through 45, and each has a property described by a
 * visualization attribute. Every property setter stores its value and then raises the inherited
 * isDirty flag, so changes made through properties are marked, while direct writes to the public
 * fields are not. Three properties show their field as an enum by casting the raw number both
 * ways. No setter checks the range named in its attribute, so any ushort from 0 to 65535 can be
 * stored.
 */
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System;
using System.Composition;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    /// <summary>
    /// The MEF export makes the class discoverable as an IAiOMessageType. ExportAiOMessageType and
    /// AiOSerializerMessage both name MedicalLibraryConfiguration, so the two stay tied to the same
    /// message ID only while they are edited together.
    /// </summary>
    [Export(typeof(IAiOMessage.IAiOMessageType))]
    [ExportAiOMessageType((int)AiOMessageIDType.MedicalLibraryConfiguration, typeof(MedicalLibraryConfigurationMessage))]
    [AiOSerializerMessage(AiOMessageIDType.MedicalLibraryConfiguration)]
    public class MedicalLibraryConfigurationMessage : AiOMessage
    {
        #region Constants
        /// <summary>
        /// A 12-bit depth gives 2^12 = 4096 levels, which matches NumberOfPixelValues.
        /// IlluminationMax, 4095, is the highest of those levels, counting from IlluminationMin at
        /// 0. The constants are protected, so derived message classes can use them too.
        /// </summary>
        [XmlIgnore]
        protected const ushort PixelColorDepth = 12;
        [XmlIgnore]
        protected const int NumberOfPixelValues = 4096;
        /// <summary>
        /// Used as both the upper attribute bound and a display limit for SpO2Discrepancy. A stored
        /// value above 50 is still accepted by the setter.
        /// </summary>
        [XmlIgnore]
        protected const ushort MaxSpo2Discrepancy = 50;
        [XmlIgnore]
        protected const ushort IlluminationMax = 4095;
        [XmlIgnore]
        protected const ushort IlluminationMin = 0;
        /// <summary>
        /// Gives the upper attribute bound, 128, for all six original and fluctuation weight
        /// properties.
        /// </summary>
        [XmlIgnore]
        protected const ushort MaxPixelWeight = 128;
        /// <summary>
        /// Declared as uint while the field it bounds is a ushort. 1024 fits easily within the
        /// ushort maximum of 65535, so the mismatch costs nothing here.
        /// </summary>
        [XmlIgnore]
        protected const uint MaxOfMaxAllowedQuadrantDiscrepancy = 1024;
        /// <summary>
        /// AutoLightTargetMin and AutoLightTargetMax (0 and 4095) appear as both pairs of bounds on
        /// the three AutoLightTarget properties. 4095 is the same number as IlluminationMax and as
        /// the 0x0fff used for the LED intensities.
        /// </summary>
        [XmlIgnore]
        protected const ushort AutoLightTargetMin = 0;
        [XmlIgnore]
        protected const ushort AutoLightTargetMax = 4095;
        #endregion
        #region Local variables
        /// <summary>
        /// CommParameter indices run 0 to 45 in declaration order, with no gap and no repeat. A new
        /// field would take index 46, and the parenthesised and bare casts, such as (ushort)(0) and
        /// (ushort)16, mean the same thing.
        /// </summary>
        [CommParameter((ushort)(0))]
        public ushort minGoodR;
        [CommParameter((ushort)(1))]
        public ushort minGoodG;
        [CommParameter((ushort)(2))]
        public ushort minGoodB;
        [CommParameter((ushort)(3))]
        public ushort maxGoodR;
        [CommParameter((ushort)(4))]
        public ushort maxGoodG;
        [CommParameter((ushort)(5))]
        public ushort maxGoodB;
        /// <summary>
        /// Indices 6 to 11 alternate weight kinds within each channel: original R, fluctuation R,
        /// original G, fluctuation G, original B, fluctuation B. So the index order is not grouped
        /// by weight kind.
        /// </summary>
        [CommParameter((ushort)(6))]
        public ushort originalWeightR;
        [CommParameter((ushort)(7))]
        public ushort fluctuationWeightR;
        [CommParameter((ushort)(8))]
        public ushort originalWeightG;
        [CommParameter((ushort)(9))]
        public ushort fluctuationWeightG;
        [CommParameter((ushort)(10))]
        public ushort originalWeightB;
        [CommParameter((ushort)(11))]
        public ushort fluctuationWeightB;
        /// <summary>
        /// Its bounding constant is a uint, but the field itself is a ushort, so its values end at
        /// 65535.
        /// </summary>
        [CommParameter((ushort)(12))]
        public ushort maxAllowedQuadrantDiscrepancy;
        [CommParameter((ushort)(13))]
        public ushort autoLightTargetR;
        [CommParameter((ushort)(14))]
        public ushort autoLightTargetG;
        [CommParameter((ushort)(15))]
        public ushort autoLightTargetB;
        /// <summary>
        /// Kept as a raw ushort so the field has the same type as its neighbours. AutoLightActive
        /// converts it to and from AutoLightState.
        /// </summary>
        [CommParameter((ushort)16)]
        public ushort autoLightActive;
        [CommParameter((ushort)17)]
        public ushort framesToWaitBeforeAutoLight;
        [CommParameter((ushort)18)]
        public ushort autoLightResolution;
        [CommParameter((ushort)19)]
        public ushort autoLightTargetRadius;
        [CommParameter((ushort)(20))]
        public ushort maxReLowerThresholdR;
        [CommParameter((ushort)(21))]
        public ushort maxReLowerThresholdG;
        [CommParameter((ushort)(22))]
        public ushort maxReLowerThresholdB;
        [CommParameter((ushort)(23))]
        public ushort maxReUpperThresholdR;
        [CommParameter((ushort)(24))]
        public ushort maxReUpperThresholdG;
        [CommParameter((ushort)(25))]
        public ushort maxReUpperThresholdB;
        [CommParameter((ushort)26)]
        public ushort histogramWidthEdgeThreshold;
        [CommParameter((ushort)27)]
        public ushort spO2Discrepancy;
        [CommParameter((ushort)28)]
        public ushort avgSphericalQuadHistogramScanStartR;
        [CommParameter((ushort)29)]
        public ushort avgSphericalQuadHistogramScanStopR;
        [CommParameter((ushort)30)]
        public ushort avgSphericalQuadHistogramScanStartG;
        [CommParameter((ushort)31)]
        public ushort avgSphericalQuadHistogramScanStopG;
        [CommParameter((ushort)32)]
        public ushort avgSphericalQuadHistogramScanStartB;
        [CommParameter((ushort)33)]
        public ushort avgSphericalQuadHistogramScanStopB;
        [CommParameter((ushort)34)]
        public ushort cycleHistogramDynamicRange;
        /// <summary>
        /// Raw ushort form of BloodPressureSensitivityType, which the BloodPressureSensitivity
        /// property casts in both directions.
        /// </summary>
        [CommParameter((ushort)35)]
        public ushort bloodPressureSensitivity;
        /// <summary>
        /// The four LED indices, 36 to 39, follow the order 740, 940, 850, 625 nm rather than
        /// sorted wavelength. Fields must therefore be matched by name, not by position or
        /// wavelength order.
        /// </summary>
        [CommParameter((ushort)36)]
        public ushort led740nmIntensity;
        [CommParameter((ushort)37)]
        public ushort led940nmIntensity;
        [CommParameter((ushort)38)]
        public ushort led850nmIntensity;
        [CommParameter((ushort)39)]
        public ushort led625nmIntensity;
        /// <summary>
        /// Raw ushort form of TensorTipPerfusionType, converted by the TensorTipPerfusion property.
        /// </summary>
        [CommParameter((ushort)40)]
        public ushort tensorTipPerfusion;
        [CommParameter((ushort)41)]
        public ushort param2;
        [CommParameter((ushort)42)]
        public ushort param3;
        [CommParameter((ushort)43)]
        public ushort param4;
        [CommParameter((ushort)44)]
        public ushort param5;
        [CommParameter((ushort)45)]
        public ushort param6;

        #endregion
        #region Properties

        /// <summary>
        /// The same shape repeats for every property. The getter returns the backing field. The
        /// setter assigns the field and then sets isDirty, even when the new value equals the old
        /// one. The attribute gives 512 and 4096 as bounds, but nothing here rejects a value
        /// outside them.
        /// </summary>
        [VisualizeAttributeRange(512u, 4096u, 1, 512, 4096, "Minimum R")]
        public ushort MinGoodR
        {
            get
            {
                return minGoodR;
            }
            set
            {
                // The field is written before the flag is raised, so the new value is already
                // present whenever isDirty reads true.
                minGoodR = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(512u, 4096u, 1, 512, 4096, "Minimum G")]
        public ushort MinGoodG
        {
            get
            {
                return minGoodG;
            }
            set
            {
                minGoodG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(512u, 4096u, 1, 512, 4096, "Minimum B")]
        public ushort MinGoodB
        {
            get
            {
                return minGoodB;
            }
            set
            {
                minGoodB = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Shares the 512 to 4096 attribute bounds of MinGoodR. Neither setter compares the minimum
        /// with the maximum, so MinGoodR can be set above MaxGoodR without any error.
        /// </summary>
        [VisualizeAttributeRange(512u, 4096u, 1, 512, 4096, "Maximum R")]
        public ushort MaxGoodR
        {
            get
            {
                return maxGoodR;
            }
            set
            {
                maxGoodR = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(512u, 4096u, 1, 512, 4096, "Maximum G")]
        public ushort MaxGoodG
        {
            get
            {
                return maxGoodG;
            }
            set
            {
                maxGoodG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(512u, 4096u, 1, 512, 4096, "Maximum B")]
        public ushort MaxGoodB
        {
            get
            {
                return maxGoodB;
            }
            set
            {
                maxGoodB = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Bounded in the attribute by 0 and MaxPixelWeight (128). The fifth argument here is 1,
        /// where the range properties above repeat their upper bound.
        /// </summary>
        [VisualizeAttributeRange(0, MaxPixelWeight, 1, 0, 1, "Red original weight")]
        public ushort OriginalWeightR
        {
            get
            {
                return originalWeightR;
            }
            set
            {
                originalWeightR = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, MaxPixelWeight, 1, 0, 1, "Red fluctuation weight")]
        public ushort FluctuationWeightR
        {
            get
            {
                return fluctuationWeightR;
            }
            set
            {
                fluctuationWeightR = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, MaxPixelWeight, 1, 0, 1, "Green original weight")]
        public ushort OriginalWeightG
        {
            get
            {
                return originalWeightG;
            }
            set
            {
                originalWeightG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, MaxPixelWeight, 1, 0, 1, "Green fluctuation weight")]
        public ushort FluctuationWeightG
        {
            get
            {
                return fluctuationWeightG;
            }
            set
            {
                fluctuationWeightG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, MaxPixelWeight, 1, 0, 1, "Blue original weight")]
        public ushort OriginalWeightB
        {
            get
            {
                return originalWeightB;
            }
            set
            {
                originalWeightB = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, MaxPixelWeight, 1, 0, 1, "Blue fluctuation weight")]
        public ushort FluctuationWeightB
        {
            get
            {
                return fluctuationWeightB;
            }
            set
            {
                fluctuationWeightB = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Both bound positions use MaxOfMaxAllowedQuadrantDiscrepancy, which the compiler accepts
        /// because it is a const.
        /// </summary>
        [VisualizeAttributeRange(0, MaxOfMaxAllowedQuadrantDiscrepancy, 1, 0, MaxOfMaxAllowedQuadrantDiscrepancy, "Max quadrant discrepancy")]
        public ushort MaxAllowedQuadrantDiscrepancy
        {
            get
            {
                return maxAllowedQuadrantDiscrepancy;
            }
            set
            {
                maxAllowedQuadrantDiscrepancy = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The three target properties share AutoLightTargetMin and AutoLightTargetMax as bounds,
        /// from 0 to 4095.
        /// </summary>
        [VisualizeAttributeRange(AutoLightTargetMin, AutoLightTargetMax, 1, AutoLightTargetMin, AutoLightTargetMax, "Target auto-light R")]
        public ushort AutoLightTargetR
        {
            get
            {
                return autoLightTargetR;
            }
            set
            {
                autoLightTargetR = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(AutoLightTargetMin, AutoLightTargetMax, 1, AutoLightTargetMin, AutoLightTargetMax, "Target auto-light G")]
        public ushort AutoLightTargetG
        {
            get
            {
                return autoLightTargetG;
            }
            set
            {
                autoLightTargetG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(AutoLightTargetMin, AutoLightTargetMax, 1, AutoLightTargetMin, AutoLightTargetMax, "Target auto-light G")]
        public ushort AutoLightTargetB
        {
            get
            {
                return autoLightTargetB;
            }
            set
            {
                autoLightTargetB = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Shows a ushort field as AutoLightState, and the attribute hands the enum type itself to
        /// the visualization layer.
        /// </summary>
        [VisualizeAttributeEnum("Use auto-light", typeof(AutoLightState))]
        public AutoLightState AutoLightActive
        {
            get
            {
                // An explicit cast from a number to an enum never fails in C#. A stored number
                // with no named AutoLightState member comes back as that bare numeric value.
                return (AutoLightState)autoLightActive;
            }
            set
            {
                // Stores the enum's numeric value, so the wire field holds a number rather than a
                // member name.
                autoLightActive = (ushort)value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The attribute range is 0 to 100 with a third argument of 1. AutoLightResolution, by
        /// contrast, uses 10 in that position.
        /// </summary>
        [VisualizeAttributeRange(0u, 100u, 1, 0u, 100, "Frames To Wait Before AutoLight")]
        public ushort FramesToWaitBeforeAutoLight
        {
            get
            {
                return framesToWaitBeforeAutoLight;
            }
            set
            {
                framesToWaitBeforeAutoLight = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The attribute spans 0 to 10000, well above the 4095 used for illumination values, and
        /// still fits in a ushort.
        /// </summary>
        [VisualizeAttributeRange(0u, 10000u, 10, 0u, 10000, "AutoLight Resolution")]
        public ushort AutoLightResolution
        {
            get
            {
                return autoLightResolution;
            }
            set
            {
                autoLightResolution = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, 100u, 1, 0, 100, "AutoLightTargetRadius")]
        public ushort AutoLightTargetRadius
        {
            get
            {
                return autoLightTargetRadius;
            }
            set
            {
                autoLightTargetRadius = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The lower thresholds for R, G and B share the 0 to 4096 attribute bounds.
        /// </summary>
        [VisualizeAttributeRange(0, 4096u, 1, 0, 4096, "Max real-part low threshold R")]
        public ushort MaxReLowerThresholdR
        {
            get
            {
                return maxReLowerThresholdR;
            }
            set
            {
                maxReLowerThresholdR = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, 4096u, 1, 0, 4096, "Max real-part low threshold G")]
        public ushort MaxReLowerThresholdG
        {
            get
            {
                return maxReLowerThresholdG;
            }
            set
            {
                maxReLowerThresholdG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, 4096u, 1, 0, 4096, "Max real-part low threshold B")]
        public ushort MaxReLowerThresholdB
        {
            get
            {
                return maxReLowerThresholdB;
            }
            set
            {
                maxReLowerThresholdB = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The upper thresholds use the same 0 to 4096 bounds as the lower ones. No setter keeps a
        /// lower threshold at or below its upper threshold.
        /// </summary>
        [VisualizeAttributeRange(0, 4096u, 1, 0, 4096, "Max real-part hi threshold R")]
        public ushort MaxReUpperThresholdR
        {
            get
            {
                return maxReUpperThresholdR;
            }
            set
            {
                maxReUpperThresholdR = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, 4096u, 1, 0, 4096, "Max real-part hi threshold G")]
        public ushort MaxReUpperThresholdG
        {
            get
            {
                return maxReUpperThresholdG;
            }
            set
            {
                maxReUpperThresholdG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, 4096u, 1, 0, 4096, "Max real-part hi threshold B")]
        public ushort MaxReUpperThresholdB
        {
            get
            {
                return maxReUpperThresholdB;
            }
            set
            {
                maxReUpperThresholdB = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Attributed with 0 to 127 on both bound pairs, one less than MaxPixelWeight.
        /// </summary>
        [VisualizeAttributeRange(0, 127, 1, 0, 127, "Histogram width threshold")]
        public ushort HistogramWidthEdgeThreshold
        {
            get
            {
                return histogramWidthEdgeThreshold;
            }
            set
            {
                histogramWidthEdgeThreshold = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Uses MaxSpo2Discrepancy (50) for both upper bounds.
        /// </summary>
        [VisualizeAttributeRange(0, MaxSpo2Discrepancy, 1, 0, MaxSpo2Discrepancy, "SpO2 discrepancy")]
        public ushort SpO2Discrepancy
        {
            get
            {
                return spO2Discrepancy;
            }
            set
            {
                spO2Discrepancy = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Each channel's stop bound is its start bound plus 3000: R goes from 9600 to 12600, G
        /// from 7400 to 10400, and B from 6200 to 9200. All of these exceed 4095 but fit in a
        /// ushort.
        /// </summary>
        [VisualizeAttributeRange(0u, 9600, 10, 0, 9600, "AvgSphericalQuadHistogramScanStartR")]
        public ushort AvgSphericalQuadHistogramScanStartR
        {
            get
            {
                return avgSphericalQuadHistogramScanStartR;
            }
            set
            {
                avgSphericalQuadHistogramScanStartR = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Nothing checks that a stop value is at least its start value. Start and stop are
        /// independent fields with indices 28 to 33.
        /// </summary>
        [VisualizeAttributeRange(0u, 12600, 10, 0, 12600, "AvgSphericalQuadHistogramScanStopR")]
        public ushort AvgSphericalQuadHistogramScanStopR
        {
            get
            {
                return avgSphericalQuadHistogramScanStopR;
            }
            set
            {
                avgSphericalQuadHistogramScanStopR = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0u, 7400, 10, 0, 7400, "Avg Spherical Quad Histogram Scan Start G")]
        public ushort AvgSphericalQuadHistogramScanStartG
        {
            get
            {
                return avgSphericalQuadHistogramScanStartG;
            }
            set
            {
                avgSphericalQuadHistogramScanStartG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0u, 10400, 10, 0, 10400, "Avg Spherical Quad Histogram Scan Stop G")]
        public ushort AvgSphericalQuadHistogramScanStopG
        {
            get
            {
                return avgSphericalQuadHistogramScanStopG;
            }
            set
            {
                avgSphericalQuadHistogramScanStopG = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0u, 6200, 10, 0, 6200, "Avg Spherical Quad Histogram Scan Start B")]
        public ushort AvgSphericalQuadHistogramScanStartB
        {
            get
            {
                return avgSphericalQuadHistogramScanStartB;
            }
            set
            {
                avgSphericalQuadHistogramScanStartB = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0, 9200, 10, 0, 9200, "Avg Spherical Quad Histogram Scan Stop B")]
        public ushort AvgSphericalQuadHistogramScanStopB
        {
            get
            {
                return avgSphericalQuadHistogramScanStopB;
            }
            set
            {
                avgSphericalQuadHistogramScanStopB = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The attribute allows only 0 to 10, the narrowest numeric range in this class.
        /// </summary>
        [VisualizeAttributeRange(0u, 10u, 1, 0, 10, "Cycle Histogram Dynamic Range")]
        public ushort CycleHistogramDynamicRange
        {
            get
            {
                return cycleHistogramDynamicRange;
            }
            set
            {
                cycleHistogramDynamicRange = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Works like AutoLightActive, with a number-to-enum cast in the getter and an
        /// enum-to-ushort cast in the setter.
        /// </summary>
        [VisualizeAttributeEnum("Blood Pressure Sensitivity", typeof(BloodPressureSensitivityType))]
        public BloodPressureSensitivityType BloodPressureSensitivity
        {
            get
            {
                return (BloodPressureSensitivityType)bloodPressureSensitivity;
            }
            set
            {
                bloodPressureSensitivity = (ushort)value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// 0x0fff is 4095, the same 12-bit maximum as IlluminationMax, and all four LED properties
        /// use it.
        /// </summary>
        [VisualizeAttributeRange(0u, 0x0fff, 1, 0u, 0x0fff, "740nm")]
        public ushort Led740NmIntensity
        {
            get
            {
                return led740nmIntensity;
            }
            set
            {
                led740nmIntensity = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0u, 0x0fff, 1, 0u, 0x0fff, "940nm")]
        public ushort Led940NmIntensity
        {
            get
            {
                return led940nmIntensity;
            }
            set
            {
                led940nmIntensity = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0u, 0x0fff, 1, 0u, 0x0fff, "850nm")]
        public ushort Led850NmIntensity
        {
            get
            {
                return led850nmIntensity;
            }
            set
            {
                led850nmIntensity = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange(0u, 0x0fff, 1, 0u, 0x0fff, "625nm")]
        public ushort Led625NmIntensity
        {
            get
            {
                return led625nmIntensity;
            }
            set
            {
                led625nmIntensity = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// Casts both ways between tensorTipPerfusion and TensorTipPerfusionType, following the
        /// pattern of the other two enum properties.
        /// </summary>
        [VisualizeAttributeEnum("Tensor Tip Perfusion", typeof(TensorTipPerfusionType))]
        public TensorTipPerfusionType TensorTipPerfusion
        {
            get
            {
                return (TensorTipPerfusionType)tensorTipPerfusion;
            }
            set
            {
                tensorTipPerfusion = (ushort)value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The attribute spans 0 to 65535, the full ushort range, so for Param2 to Param6 the
        /// attribute allows every value the field can hold.
        /// </summary>
        [VisualizeAttributeRange((ushort)0, (ushort)65535, 1, 0, 65535, "Param2")]
        public ushort Param2
        {
            get
            {
                return param2;
            }
            set
            {
                param2 = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange((ushort)0, (ushort)65535, 1, 0, 65535, "Param3")]
        public ushort Param3
        {
            get
            {
                return param3;
            }
            set
            {
                param3 = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange((ushort)0, (ushort)65535, 1, 0, 65535, "Param4")]
        public ushort Param4
        {
            get
            {
                return param4;
            }
            set
            {
                param4 = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange((ushort)0, (ushort)65535, 1, 0, 65535, "Param5")]
        public ushort Param5
        {
            get
            {
                return param5;
            }
            set
            {
                param5 = value;
                this.isDirty = true;
            }
        }

        [VisualizeAttributeRange((ushort)0, (ushort)65535, 1, 0, 65535, "Param6")]
        public ushort Param6
        {
            get
            {
                return param6;
            }
            set
            {
                param6 = value;
                // As in every setter here, the flag is set only after the assignment. Writing
                // param6 directly leaves isDirty unchanged.
                this.isDirty = true;
            }
        }


        #endregion
    }
}
