/*
 * Indexes the medical library's configuration parameters as ushort values 0 to 45, each set
 * explicitly beside the constant named in its trailing comment, followed by a closing member equal
 * to their count. Most parameters come as R, G, B triples or as per-channel pairs in a fixed
 * order, so the G and B entries sit at fixed offsets from the R entry. Renumbering any member
 * breaks that match with the named constants.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    // MinGoodR, MinGoodG, MinGoodB, MaxGoodR, MaxGoodG, MaxGoodB, OriginalWeightR, FluctuationWeightR,
    // OriginalWeightG, FluctuationWeightG, OriginalWeightB, FluctuationWeightB,
    // MaxAllowedQuadrantDiscrepancy, AutoLightTargetR, AutoLightTargetG,
    // AutoLightTargetB, AutoLightActive, FramesToWaitBeforeAutoLight, AutoLightResolution,
    // AutoLightTargetRadius, MaxReLowerThresholdR, MaxReLowerThresholdG, MaxReLowerThresholdB,
    // MaxReUpperThresholdR, MaxReUpperThresholdG, MaxReUpperThresholdB, HistogramWidthEdgeThreshold,
    // SpO2Discrepancy, AvgSphericalQuadHistogramScanStartR, AvgSphericalQuadHistogramScanStopR, 
    // AvgSphericalQuadHistogramScanStartG, AvgSphericalQuadHistogramScanStopG, 
    // AvgSphericalQuadHistogramScanStartB, AvgSphericalQuadHistogramScanStopB, 
    // CycleHistogramDynamicRange, BloodPressureSensitivity, LED740nmIntensity, LED940nmIntensity,
    //LED850nmIntensity, LED625nmIntensity, TensorTipPerfusion,
    // Param5, Param6, NumberOfMedicalLibraryConfigParams - Defined based on MedicalLibraryBLEDefines.h

    public enum MedLibConfigParameterType : ushort
    {
        /// <summary>
        /// The good-pixel bounds run per channel in R, G, B order, with minimums at 0 to 2 and
        /// maximums at 3 to 5; for example, MaxGoodG is MinGoodG + 3 = 4.
        /// </summary>
        [EnumMember]
        MinGoodR = 0,                                           //eMedLibBLESignalConfigParamMinGoodR           
        [EnumMember]
        MinGoodG = 1,                                           //eMedLibBLESignalConfigParamMinGoodG
        [EnumMember]
        MinGoodB = 2,                                           //eMedLibBLESignalConfigParamMinGoodB
        [EnumMember]
        MaxGoodR = 3,                                           //eMedLibBLESignalConfigParamMaxGoodR
        [EnumMember]
        MaxGoodG = 4,                                           //eMedLibBLESignalConfigParamMaxGoodG
        [EnumMember]
        MaxGoodB = 5,                                           //eMedLibBLESignalConfigParamMaxGoodB
        /// <summary>
        /// Weights interleave by channel, not by kind: each channel has its original weight
        /// followed by its fluctuation weight, giving R at 6 and 7, G at 8 and 9, and B at 10 and
        /// 11. With R, G, B as channel 0, 1, 2, a channel's original weight is at 6 + 2 × channel,
        /// so B's is at 6 + 4 = 10.
        /// </summary>
        [EnumMember]
        OriginalWeightR = 6,                                    //eMedLibBLESignalConfigParamOriginalWeightR
        [EnumMember]
        FluctuationWeightR = 7,                                 //eMedLibBLESignalConfigParamFluctuationWeightR
        [EnumMember]
        OriginalWeightG = 8,                                    //eMedLibBLESignalConfigParamOriginalWeightG
        [EnumMember]
        FluctuationWeightG = 9,                                 //eMedLibBLESignalConfigParamFluctuationWeightG
        [EnumMember]
        OriginalWeightB = 10,                                   //eMedLibBLESignalConfigParamOriginalWeightB
        [EnumMember]
        FluctuationWeightB = 11,                                //eMedLibBLESignalConfigParamFluctuationWeightB
        /// <summary>
        /// MaxAllowedQuadrantDiscrepancy at 12 is a single value with no per-channel copies, so the
        /// auto-light targets start right after it at 13.
        /// </summary>
        [EnumMember]
        MaxAllowedQuadrantDiscrepancy = 12,                    //eMedLibBLESignalConfigParamMaxAllowedQuadrantDiscrepancy
        /// <summary>
        /// The auto-light block holds the three channel targets at 13 to 15, then the shared
        /// AutoLightActive, FramesToWaitBeforeAutoLight, AutoLightResolution and
        /// AutoLightTargetRadius at 16 to 19.
        /// </summary>
        [EnumMember]
        AutoLightTargetR = 13,                                  //eMedLibBLESignalConfigParamAutoLightTargetR
        [EnumMember]
        AutoLightTargetG = 14,                                  //eMedLibBLESignalConfigParamAutoLightTargetG
        [EnumMember]
        AutoLightTargetB = 15,                                  //eMedLibBLESignalConfigParamAutoLightTargetB
        [EnumMember]
        AutoLightActive = 16,                                   //eMedLibBLESignalConfigParamAutoLightActive
        [EnumMember]
        FramesToWaitBeforeAutoLight = 17,                       //eMedLibBLESignalConfigParamFramesToWaitBeforeAutoLight
        [EnumMember]
        AutoLightResolution = 18,                               //eMedLibBLESignalConfigParamAutoLightResolution
        [EnumMember]
        AutoLightTargetRadius = 19,                             //eMedLibBLESignalConfigParamAutoLightTargetRadius
        /// <summary>
        /// The threshold sets repeat the R, G, B order, with lower thresholds at 20 to 22 and upper
        /// thresholds at 23 to 25, so each upper entry is its lower entry + 3 (MaxReUpperThresholdB
        /// = 22 + 3 = 25).
        /// </summary>
        [EnumMember]
        MaxReLowerThresholdR = 20,                              //eMedLibBLESignalConfigParamMaxReLowerThresholdR
        [EnumMember]
        MaxReLowerThresholdG = 21,                              //eMedLibBLESignalConfigParamMaxReLowerThresholdG
        [EnumMember]
        MaxReLowerThresholdB = 22,                              //eMedLibBLESignalConfigParamMaxReLowerThresholdB
        [EnumMember]
        MaxReUpperThresholdR = 23,                              //eMedLibBLESignalConfigParamMaxReUpperThresholdR
        [EnumMember]
        MaxReUpperThresholdG = 24,                              //eMedLibBLESignalConfigParamMaxReUpperThresholdG
        [EnumMember]
        MaxReUpperThresholdB = 25,                              //eMedLibBLESignalConfigParamMaxReUpperThresholdB
        [EnumMember]
        HistogramWidthEdgeThreshold = 26,                       //eMedLibBLESignalConfigParamHistogramWidthEdgeThreshold
        [EnumMember]
        SpO2Discrepancy = 27,                                   //eMedLibBLESignalConfigParamSpO2Discrepancy
        /// <summary>
        /// Histogram scan bounds come as a start then a stop for each channel: R at 28 and 29, G at
        /// 30 and 31, B at 32 and 33. Each stop index is its start + 1.
        /// </summary>
        [EnumMember]
        AvgSphericalQuadHistogramScanStartR = 28,               //eMedLibBLESignalConfigParamAvgSphericalQuadHistogramScanStartR
        [EnumMember]
        AvgSphericalQuadHistogramScanStopR = 29,                //eMedLibBLESignalConfigParamAvgSphericalQuadHistogramScanStopR
        [EnumMember]
        AvgSphericalQuadHistogramScanStartG = 30,               //eMedLibBLESignalConfigParamAvgSphericalQuadHistogramScanStartG
        [EnumMember]
        AvgSphericalQuadHistogramScanStopG = 31,                //eMedLibBLESignalConfigParamAvgSphericalQuadHistogramScanStopG
        [EnumMember]
        AvgSphericalQuadHistogramScanStartB = 32,               //eMedLibBLESignalConfigParamAvgSphericalQuadHistogramScanStartB
        [EnumMember]
        AvgSphericalQuadHistogramScanStopB = 33,                //eMedLibBLESignalConfigParamAvgSphericalQuadHistogramScanStopB
        [EnumMember]
        CycleHistogramDynamicRange = 34,                        //eMedLibBLESignalConfigParamCycleHistogramDynamicRange
        [EnumMember]
        BloodPressureSensitivity = 35,                          //eMedLibBLESignalConfigParamBloodPressureSensitivity
        /// <summary>
        /// The four LED intensities run 740, 940, 850 and 625 nm at 36 to 39, which is not
        /// wavelength order. MedLibStatus orders its LED failure codes 625, 740, 850, 940, so map
        /// between the two by name.
        /// </summary>
        [EnumMember]
        LED740nmIntensity = 36,                                 //eMedLibBLESignalConfigParamtLED740nmIntensity
        [EnumMember]
        LED940nmIntensity = 37,                                 //eMedLibBLESignalConfigParamLED940nmIntensity
        [EnumMember]
        LED850nmIntensity = 38,                                 //eMedLibBLESignalConfigParamLED850nmIntensity
        [EnumMember]
        LED625nmIntensity = 39,                                 //eMedLibBLESignalConfigParamLED625nmIntensity
        [EnumMember]
        TensorTipPerfusion = 40,                                //eMedLibBLESignalConfigParamTensorTipPerfusion
        /// <summary>
        /// Param2 to Param6 fill 41 to 45 and numbering starts at Param2, so ParamN sits at 39 + N;
        /// for example, Param4 is 43.
        /// </summary>
        [EnumMember]
        Param2 = 41,                                            //eMedLibBLESignalConfigParamParam2
        [EnumMember]
        Param3 = 42,                                            //eMedLibBLESignalConfigParamParam3
        [EnumMember]
        Param4 = 43,                                            //eMedLibBLESignalConfigParamParam4
        [EnumMember]
        Param5 = 44,                                            //eMedLibBLESignalConfigParamParam5
        [EnumMember]
        Param6 = 45,                                            //eMedLibBLESignalConfigParamParam6
        /// <summary>
        /// NumberOfMedicalLibraryConfigParams is 46, one past Param6, and equals the number of
        /// parameter members 0 to 45. A loop from 0 while below it visits each parameter once, and
        /// a new parameter has to take 46 and push this member up by one.
        /// </summary>
        [EnumMember]
        NumberOfMedicalLibraryConfigParams = 46                 //eMedLibBLESignalConfigParamNumberOfMedicalLibraryConfigParams
    }
}
