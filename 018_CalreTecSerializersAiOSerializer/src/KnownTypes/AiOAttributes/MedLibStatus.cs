/*
 * Reports the medical library's state as ushort codes in four numeric blocks: 1 to 12 for
 * operating and self-test states, 256 to 265 for sample integration and CBP calibration, 4096 to
 * 4108 for failed tests and calibrations, and 8192 to 8197 for system errors. Each higher block
 * starts on a power of two (256 is 0x100, 4096 is 0x1000, 8192 is 0x2000), so a range check finds
 * the block: 4100 lies between 4096 and 8191.
 */
using System.Runtime.Serialization;


namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
       public enum MedLibStatus : ushort
    {
        /// <summary>
        /// No member is 0, so default(MedLibStatus) is not a defined state and prints as 0.
        /// </summary>
        [EnumMember]
        PowerSave = 1,                          //eMedLibPowerSave;
        [EnumMember]
        InitCompleted = 2,                      //eMedLibInitCompleted;
        [EnumMember]
        Idle = 3,                               //eMedLibIdle;
        [EnumMember]
        Measuring = 4,                          //eMedLibMeasuring;
        /// <summary>
        /// From 5 to 12, each step has an in-progress code on an odd number and its completed code
        /// one above: LightSealingTest at 5 and 6, CleanGlassTest at 7 and 8, LEDCalibration at 9
        /// and 10, DeviceCalibration at 11 and 12.
        /// </summary>
        [EnumMember]
        LightSealingTest = 5,                   //eMedLibLightSealingTest;
        [EnumMember]
        LightSealingTestCompleted = 6,          //eMedLibLightSealingTestCompleted;
        [EnumMember]
        CleanGlassTest = 7,                     //eMedLibCleanGlassTest;
        [EnumMember]
        CleanGlassTestCompleted = 8,            //eMedLibCleanGlassTestCompleted;
        [EnumMember]
        LEDCalibration = 9,                     //eMedLibLEDCalibration;
        [EnumMember]
        LEDCalibrationCompleted = 10,           //eMedLibLEDCalibrationCompleted;
        [EnumMember]
        DeviceCalibration = 11,                 //eMedLibDeviceCalibration;
        [EnumMember]
        DeviceCalibrationCompleted = 12,        //eMedLibDeviceCalibrationCompleted;
        /// <summary>
        /// SampleIntegrated, SampleDiscarded and SampleIntegrationFailed are 257 to 259 here, but
        /// PostMeasurementActionType numbers the same names 1 to 3, so a cast between the two enums
        /// does not carry the meaning over.
        /// </summary>
        [EnumMember]
        SampleIntegration = 256,                //eMedLibSampleIntegration;
        [EnumMember]
        SampleIntegrated = 257,                 //eMedLibSampleIntegrated;
        [EnumMember]
        SampleDiscarded = 258,                  //eMedLibSampleDiscarded;
        [EnumMember]
        SampleIntegrationFailed = 259,          //eMedLibSampleIntegrationFailed;
        [EnumMember]
        CBPCalibration = 260,                   //eMedLibCBPCalibration;
        [EnumMember]
        CBPCalibrationCompleted = 261,          //eMedLibCBPCalibrationCompleted
        [EnumMember]
        CBPCalibrationNotConcluded = 262,       //eMedLibCBPCalibrationNotConcluded;
        [EnumMember]
        CBPCalibrationFailed = 263,             //eMedLibCBPCalibrationFailed;
        [EnumMember]
        CBPCalibrationError = 264,              //eMedLibCBPCalibrationError;
        [EnumMember]
        CBPCalibrationAborted = 265,            //eMedLibCBPCalibrationAborted;
        [EnumMember]
        LightSealingTestFailed = 4096,          //eMedLibLightSealingTestFailed;
        /// <summary>
        /// LED failures come in test and calibration pairs in wavelength order: 625 nm at 4097 and
        /// 4098, 740 nm at 4099 and 4100, 850 nm at 4101 and 4102, 940 nm at 4103 and 4104. Each
        /// test code is odd and its calibration code is one higher.
        /// </summary>
        [EnumMember]
        LED625nmTestFailed = 4097,              //eMedLibLED625nmTestFailed;
        [EnumMember]
        LED625nmCalibrationFailed = 4098,       //eMedLibLED625nmCalibrationFailed;
        [EnumMember]
        LED740nmTestFailed = 4099,              //eMedLibLED740nmTestFailed;
        [EnumMember]
        LED740nmCalibrationFailed = 4100,       //eMedLibLED740nmCalibrationFailed;
        [EnumMember]
        LED850nmTestFailed = 4101,              //eMedLibLED850nmTestFailed;
        [EnumMember]
        LED850nmCalibrationFailed = 4102,       //eMedLibLED850nmCalibrationFailed;
        [EnumMember]
        LED940nmTestFailed = 4103,              //eMedLibLED940nmTestFailed;
        [EnumMember]
        LED940nmCalibrationFailed = 4104,       //eMedLibLED940nmCalibrationFailed;
        [EnumMember]
        CleanGlassTestFailed = 4105,            //eMedLibCleanGlassTestFailed;
        [EnumMember]
        LEDCalibrationFailed = 4106,            //eMedLibLEDCalibrationFailed;
        [EnumMember]
        SelfTestTimeout = 4107,                 //eMedLibSelfTestTimeout;
        [EnumMember]
        DeviceCalibrationFailed = 4108,         //eMedLibDeviceCalibrationFailed;
        [EnumMember]
        SystemError = 8192,                     //eMedLibSystemError;
        [EnumMember]
        InitError = 8193,                       //eMedLibInitError;
        [EnumMember]
        NoInputSignal = 8194,                   //eMedLibNoInputSignal;
        [EnumMember]
        DeadLock = 8195,                        //eMedLibDeadLock;
        [EnumMember]
        DataDictionaryCorruption = 8196,        //eMedLibDataDictionaryCorruption;
        [EnumMember]
        MemoryAllocationFailed = 8197,          //eMedLibMemoryAllocationFailed;
    }
}
