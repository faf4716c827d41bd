/*
 * Holds medical library error codes as ushort values with explicit numbers that line up with the
 * constants in the trailing comments. Codes 8 to 33 pair each parameter's system and clinical
 * limits, and 34 to 48 follow without gaps. A few codes stand apart at 60, 61, 99 and 100, and
 * every value between those groups is unused.
 */
using System.Runtime.Serialization;


namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    public enum MedLibError : ushort
    {
        /// <summary>
        /// As in MedLibBleError, Unknown is 0 and None is 1, so the default value is Unknown and
        /// "no error" has to be tested as None.
        /// </summary>
        [EnumMember]
        Unknown = 0,                       //eMedLibUnknown
        [EnumMember]
        None = 1,                          //eMedLibNone
        [EnumMember]
        FrameRateTooLow = 2,               //eMedLibFrameRateTooLow
        [EnumMember]
        FingerMisplaced = 3,               //eMedLibFingerMisplaced
        [EnumMember]
        NotEnoughGoodPixelsInFrame = 4,    //eMedLibNotEnoughGoodPixelsInFrame
        [EnumMember]
        FrameQualityTooLow = 5,            //eMedLibFrameQualityTooLow
        [EnumMember]
        TissueNotFound = 6,                //eMedLibTissueNotFound
        [EnumMember]
        AutoLightDoesNotConverge = 7,      //eMedLibAutoLightDoesNotConverge
        /// <summary>
        /// Each parameter has its system-limit code on an even number and its clinical-limit code
        /// one higher: PPR at 8 and 9, SPO2 at 10 and 11, up to SVV at 32 and 33. A code c in 8 to
        /// 33 is therefore clinical when c is odd, and its system partner is c − 1.
        /// </summary>
        [EnumMember]
        PPR_OutOfSystemLimits = 8,         //eMedLibPPR_OutOfSystemLimits
        [EnumMember]
        PPR_OutOfClinicalLimits = 9,       //eMedLibPPR_OutOfClinicalLimits
        [EnumMember]
        SPO2_OutOfSystemLimits = 10,       //eMedLibSPO2_OutOfSystemLimits
        [EnumMember]
        SPO2_OutOfClinicalLimits = 11,     //eMedLibSPO2_OutOfClinicalLimits
        [EnumMember]
        DiastolicBP_OutOfSystemLimits = 12, //eMedLibDiastolicBP_OutOfSystemLimits
        [EnumMember]
        DiastolicBP_OutOfClinicalLimits = 13, //eMedLibDiastolicBP_OutOfClinicalLimits  
        [EnumMember]
        SystolicBP_OutOfSystemLimits = 14,  //eMedLibSystolicBP_OutOfSystemLimits
        [EnumMember]
        SystolicBP_OutOfClinicalLimits = 15, //eMedLibSystolicBP_OutOfClinicalLimits
        [EnumMember]
        HB_OutOfSystemLimits = 16,          //eMedLibHB_OutOfSystemLimits
        [EnumMember]
        HB_OutOfClinicalLimits = 17,        //eMedLibHB_OutOfClinicalLimits 
        [EnumMember]
        CBG_OutOfSystemLimits = 18,         //eMedLibCBG_OutOfSystemLimits  
        [EnumMember]
        CBG_OutOfClinicalLimits = 19,       //eMedLibCBG_OutOfClinicalLimits
        [EnumMember]
        HCT_OutOfSystemLimits = 20,         //eMedLibHCT_OutOfSystemLimits  
        [EnumMember]
        HCT_OutOfClinicalLimits = 21,       //eMedLibHCT_OutOfClinicalLimits
        [EnumMember]
        BV_OutOfSystemLimits = 22,          //eMedLibBV_OutOfSystemLimits   
        [EnumMember]
        BV_OutOfClinicalLimits = 23,        //eMedLibBV_OutOfClinicalLimit 
        [EnumMember]
        PH_OutOfSystemLimits = 24,          //eMedLibPH_OutOfSystemLimits   
        [EnumMember]
        PH_OutOfClinicalLimits = 25,        //eMedLibPH_OutOfClinicalLimits 
        [EnumMember]
        CO2_OutOfSystemLimits = 26,         //eMedLibCO2_OutOfSystemLimits  
        [EnumMember]
        CO2_OutOfClinicalLimits = 27,       //eMedLibCO2_OutOfClinicalLimits
        [EnumMember]
        RCC_OutOfSystemLimits = 28,         //eMedLibRCC_OutOfSystemLimits  
        [EnumMember]
        RCC_OutOfClinicalLimits = 29,       //eMedLibRCC_OutOfClinicalLimits
        [EnumMember]
        SV_OutOfSystemLimits = 30,          //eMedLibSV_OutOfSystemLimits   
        [EnumMember]
        SV_OutOfClinicalLimits = 31,        //eMedLibSV_OutOfClinicalLimits 
        [EnumMember]
        SVV_OutOfSystemLimits = 32,         //eMedLibSVV_OutOfSystemLimits  
        [EnumMember]
        SVV_OutOfClinicalLimits = 33,       //eMedLibSVV_OutOfClinicalLimits
        /// <summary>
        /// From here the codes continue at 34, six lower than the same names in MedLibBleError.
        /// FFT_MaximumValueOutOfRange is 34 here and 40 there, and CBPCalibrationNotConcluded is 48
        /// here and 54 there, because this limit block spans 26 codes against 20 there.
        /// </summary>
        [EnumMember]
        FFT_MaximumValueOutOfRange = 34,    //eMedLibFFT_MaximumValueOutOfRange
        [EnumMember]
        SpO2Discrepancy = 35,               //eMedLibSpO2Discrepancy
        [EnumMember]
        HemoglobinOutOfRange = 36,          //eMedLibHemoglobinOutOfRange
        [EnumMember]
        AbnormalBloodPressure = 37,         //eMedLibAbnormalBloodPressure
        [EnumMember]
        InvalidBloodPressureRatios = 38,    //eMedLibInvalidBloodPressureRatios
        [EnumMember]
        IncompatibleColorOrder = 39,        //eMedLibIncompatibleColorOrder
        [EnumMember]
        HistogramWidthOutOfRange = 40,      //eMedLibHistogramWidthOutOfRange
        [EnumMember]
        HistogramIsAllZeros = 41,           //eMedLibHistogramIsAllZeros
        [EnumMember]
        QueueTooLarge = 42,                 //eMedLibQueueTooLarge
        [EnumMember]
        DomainMatrixCalculationError = 43,  //eMedLibDomainMatrixCalculationError
        [EnumMember]
        MatrixIsSingular = 44,              //eMedLibMatrixIsSingular
        [EnumMember]
        MaximumVectorSizeReached = 45,      //eMedLibMaximumVectorSizeReached
        [EnumMember]
        DependentSamplesFound = 46,         //eMedLibDependentSamplesFound
        [EnumMember]
        SampleToReplaceWasCannotBeAutomaticallyFound = 47, //eMedLibSampleToReplaceWasCannotBeAutomaticallyFound
        [EnumMember]
        CBPCalibrationNotConcluded = 48,    //eMedLibCBPCalibrationNotConcluded
        /// <summary>
        /// Values 49 to 59 and 62 to 98 name no member. CBGMeasurementFailed and
        /// HBMeasurementFailed take 60 and 61, and WatchdogExpired and MeasurementLogFull take 99
        /// and 100; none of these four has a counterpart in MedLibBleError.
        /// </summary>
        [EnumMember]
        CBGMeasurementFailed = 60,          //eMedLibCBGMeasurementFailed
        [EnumMember]
        HBMeasurementFailed = 61,           //eMedLibHBMeasurementFailed
        [EnumMember]
        WatchdogExpired = 99,               //eMedLibWatchdogExpired
        [EnumMember]
        MeasurementLogFull = 100,           //eMedLibMeasurementLogFull
    }
}
