/*
 * Holds MedLibBle error codes as ushort values, each set explicitly to equal the constant named
 * beside it. Codes 8 to 27 each flag one parameter as outside its system limits, 40 to 55 follow
 * after a gap, and 28 to 39 are unused.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    // Defined based on MedicalLibraryBLEDefines.h below

    public enum MedLibBleError : ushort
    {
        /// <summary>
        /// Unknown is 0 and None is 1, so default(MedLibBleError) reads as Unknown; a test for "no
        /// error" has to compare against None, not 0.
        /// </summary>
        [EnumMember]
        Unknown = 0,                       //eMedLibBLEUnknown
        [EnumMember]
        None = 1,                          //eMedLibBLENone
        [EnumMember]
        FrameRateTooLow = 2,               //eMedLibBLEFrameRateTooLow
        [EnumMember]
        FingerMisplaced = 3,               //eMedLibBLEFingerMisplaced
        [EnumMember]
        NotEnoughGoodPixelsInFrame = 4,    //eMedLibBLENotEnoughGoodPixelsInFrame
        [EnumMember]
        FrameQualityTooLow = 5,            //eMedLibBLEFrameQualityTooLow
        [EnumMember]
        TissueNotFound = 6,                //eMedLibBLETissueNotFound
        [EnumMember]
        AutoLightDoesNotConverge = 7,      //eMedLibBLEAutoLightDoesNotConverge
        /// <summary>
        /// Unlike MedLibError, this enum has only system-limit codes, one per parameter and
        /// numbered 8 to 27 without gaps. The same raw number therefore means different things in
        /// the two enums: 9 is SPO2_OutOfSystemLimits here but SPO2_OutOfClinicalLimits in
        /// MedLibError.
        /// </summary>
        [EnumMember]
        PPR_OutOfSystemLimits = 8,          //eMedLibBLE_PPR_OutOfSystemLimits
        [EnumMember]
        SPO2_OutOfSystemLimits = 9,          //eMedLibBLE_SPO2_OutOfSystemLimits
        [EnumMember]
        DiastolicBP_OutOfSystemLimits = 10,  //eMedLibBLE_DiastolicBP_OutOfLimits
        [EnumMember]
        SystolicBP_OutOfSystemLimits = 11,   //eMedLibBLE_SystolicBP_OutOfLimits
        [EnumMember]
        HB_OutOfSystemLimits = 12,           //eMedLibBLE_HB_OutOfLimits
        [EnumMember]
        CBG_OutOfSystemLimits = 13,          //eMedLibBLE_CBG_OutOfSystemLimits 
        [EnumMember]
        HCT_OutOfSystemLimits = 14,          //eMedLibBLE_HCT_OutOfSystemLimits 
        [EnumMember]
        BV_OutOfSystemLimits = 15,           //eMedLibBLE_BV_OutOfSystemLimits 
        [EnumMember]
        PH_OutOfSystemLimits = 16,           //eMedLibBLE_PH_OutOfSystemLimits 
        [EnumMember]
        CO2_OutOfSystemLimits = 17,          //eMedLibBLE_CO2_OutOfSystemLimits 
        [EnumMember]
        RBC_OutOfSystemLimits = 18,          //eMedLibBLE_RCC_OutOfSystemLimits 
        [EnumMember]
        SV_OutOfSystemLimits = 19,           //eMedLibBLE_SV_OutOfSystemLimits  
        [EnumMember]
        SVV_OutOfSystemLimits = 20,          //eMedLibBLE_SVV_OutOfSystemLimits 
        [EnumMember]
        CO_OutOfSystemLimits = 21,           //eMedLibBLE_CO_OutOfSystemLimits  	
        [EnumMember]
        MAP_OutOfSyytemLimits = 22,          //eMedLibBLE_MAP_OutOfSyytemLimits
        [EnumMember]
        HgbA1C_OutOfSystemLimits = 23,       //eMedLibBLE_HgbA1C_OutOfSystemLimits
        [EnumMember]
        O2_OutOfSystemLimits = 24,           //eMedLibBLE_O2_OutOfSystemLimits
        [EnumMember]
        Param3_OutOfSystemLimits = 25,       //eMedLibBLE_Param3_OutOfSystemLimits
        [EnumMember]
        Param4_OutOfSystemLimits = 26,       //eMedLibBLE_Param4_OutOfSystemLimits
        [EnumMember]
        Param5_OutOfSystemLimits = 27,       //eMedLibBLE_Param5_OutOfSystemLimits
        /// <summary>
        /// Values jump from 27 to 40, and 28 through 39 name no member, so Enum.IsDefined is false
        /// for them and ToString prints them as plain numbers.
        /// </summary>
        [EnumMember]
        FFT_MaximumValueOutOfRange = 40,    //eMedLibBLEFFT_MaximumValueOutOfRange
        [EnumMember]
        SpO2Discrepancy = 41,               //eMedLibBLESpO2Discrepancy
        [EnumMember]
        HemoglobinOutOfRange = 42,          //eMedLibBLEHemoglobinOutOfRange
        [EnumMember]
        AbnormalBloodPressure = 43,         //eMedLibBLEAbnormalBloodPressure
        [EnumMember]
        InvalidBloodPressureRatios = 44,    //eMedLibBLEInvalidBloodPressureRatios
        [EnumMember]
        IncompatibleColorOrder = 45,        //eMedLibBLEIncompatibleColorOrder
        [EnumMember]
        HistogramWidthOutOfRange = 46,      //eMedLibBLEHistogramWidthOutOfRange
        [EnumMember]
        HistogramIsAllZeros = 47,           //eMedLibBLEHistogramIsAllZeros
        [EnumMember]
        QueueTooLarge = 48,                 //eMedLibBLEQueueTooLarge
        [EnumMember]
        DomainMatrixCalculationError = 49,  //eMedLibBLEDomainMatrixCalculationError
        [EnumMember]
        MatrixIsSingular = 50,              //eMedLibBLEMatrixIsSingular
        [EnumMember]
        MaximumVectorSizeReached = 51,      //eMedLibBLEMaximumVectorSizeReached
        [EnumMember]
        DependentSamplesFound = 52,         //eMedLibBLEDependentSamplesFound
        [EnumMember]
        SampleToReplaceWasCannotBeAutomaticallyFound = 53, //eMedLibBLESampleToReplaceWasCannotBeAutomaticallyFound
        /// <summary>
        /// The calibration codes sit at 54 and 55 here, while MedLibError puts
        /// CBPCalibrationNotConcluded at 48 and has no aborted code, so converting between the two
        /// enums has to go by name, not by value.
        /// </summary>
        [EnumMember]
        CBPCalibrationNotConcluded = 54,    //eMedLibBLECBPCalibrationNotConcluded = 54,
        [EnumMember]
        CBPCalibrationAborted = 55          //eMedLibBLECBPCalibrationAborted = 55,
    }
}
