/*
 * Gives names to 16-bit message identifiers. Request IDs carry an EnumDescription with display
 * text, an AiOMessageClassifierType and a flag, while response, notification and frame-marker IDs
 * carry a plain Description or none at all. Values are not unique: the Bluetooth LE requests reuse
 * 1, 2, 3, 5, 6 and 7, five BLE responses reuse values in 0x1001–0x1007, and 0x100C appears twice.
 * C# lets enum members share a value, so such names compare equal, ToString on a shared value
 * returns only one of the names, and a switch cannot list two of them as separate cases.
 */
using System.Linq;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using System.ComponentModel;


namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum AiOMessageIDType : ushort
    {
        /// <summary>
        /// Zero is also default(AiOMessageIDType), so an uninitialized field reads as NotSupported.
        /// It is one of the four members whose EnumDescription flag is false; the other three are
        /// 39, 40 and 0x4001.
        /// </summary>
        [EnumDescription("Not Supported", AiOMessageClassifierType.Get, false)]
        NotSupported = 0,
        [EnumDescription("Get Device Identification", AiOMessageClassifierType.Get, true)]
        GetDeviceIdentification = 1,
        [EnumDescription("Get Battery Status", AiOMessageClassifierType.Get, true)]
        GetBatteryStatus = 2,
        [EnumDescription("Get Device Configuration", AiOMessageClassifierType.Get, true)]
        GetDeviceAiOConfiguration = 3,
        [EnumDescription("Set Device Configuration", AiOMessageClassifierType.Set, true)]
        SetDeviceConfiguration = 4,
        [EnumDescription("Get Device Personal Settings", AiOMessageClassifierType.Get, true)]
        GetDevicePersonalSettings = 5,
        [EnumDescription("Set Device Personal Settings", AiOMessageClassifierType.Set, true)]
        SetDevicePersonalSettings = 6,
        [EnumDescription("Get Device Personalization Settings", AiOMessageClassifierType.Get, true)]
        GetDevicePersonalizationSettings = 7,
        [EnumDescription("Set Device Personalization Settings", AiOMessageClassifierType.Set, true)]
        SetDevicePersonalizationSettings = 8,

        /// <summary>
        /// Numbering skips 9. A 9 cast to this type has no name: Enum.IsDefined returns false and
        /// ToString yields "9".
        /// </summary>
        [EnumDescription("Get MedicalLibrary Configuration", AiOMessageClassifierType.Get, true)]
        GetMedicalLibraryConfiguration = 10,
        [EnumDescription("Set MedicalLibrary Configuration", AiOMessageClassifierType.Set, true)]
        SetMedicalLibraryConfiguration = 11,
        /// <summary>
        /// Values 12 to 15 pair the Get, Start, Stop and Delete classifiers in one run, so the
        /// classifier cannot be inferred from a value range and has to come from the attribute.
        /// </summary>
        [EnumDescription("Get Measurement Results With PPW DD106", AiOMessageClassifierType.Get, true)]
        GetMTXMeasurementResultsWithPPW = 12,
        [EnumDescription("Start Measurement Results Sending", AiOMessageClassifierType.Start, true)]
        StartMeasurementResultsSending = 13,
        [EnumDescription("Stop Measurement Results Sending", AiOMessageClassifierType.Stop, true)]
        StopMeasurementResultsSending = 14,
        [EnumDescription("Delete Measurement Results", AiOMessageClassifierType.Delete, true)]
        DeleteMeasurementResults = 15,
        /// <summary>
        /// Numbering jumps from 15 to 20. Values 19, 22, 25, 26 and 27 are declared further down,
        /// and 16, 17, 18, 23 and 24 are not named at all.
        /// </summary>
        [EnumDescription("Get Device Calibration", AiOMessageClassifierType.Get, true)]
        GetDeviceCalibration = 20,
        [EnumDescription("Set Device Calibration", AiOMessageClassifierType.Set, true)]
        SetDeviceCalibration = 21,
        [EnumDescription("Get History Results", AiOMessageClassifierType.Get, true)]
        GetHistoryResults = 28,
        [EnumDescription("Set History Results", AiOMessageClassifierType.Set, true)]
        SetHistoryResults = 29,
        [EnumDescription("Delete History Results", AiOMessageClassifierType.Delete, true)]
        DeleteHistoryResults = 30,

        /// <summary>
        /// Get, Set and Delete for the sample vector occupy 31 to 33. Value 34 is unused before the
        /// measurement log trio at 35 to 37.
        /// </summary>
        [EnumDescription("Get Sample Vector", AiOMessageClassifierType.Get, true)]
        GetSamples = 31,
        [EnumDescription("Set Sample Vector", AiOMessageClassifierType.Set, true)]
        SetSamples = 32,
        [EnumDescription("Delete Sample Vector", AiOMessageClassifierType.Delete, true)]
        DeleteSampleVector = 33,
        [EnumDescription("Get Measurement Log", AiOMessageClassifierType.Get, true)]
        GetMeasurementLogResults = 35,
        [EnumDescription("Set Measurement Log Results", AiOMessageClassifierType.Set, true)]
        SetMeasurementLogResults = 36,
        [EnumDescription("Delete Measurement Log", AiOMessageClassifierType.Delete, true)]
        DeleteMeasurementLog = 37,
        [EnumDescription("Get Ambient Temperature", AiOMessageClassifierType.Get, true)]
        GetAmbientTemperature = 41,
        [EnumDescription("Get CBG Sample Vector Management", AiOMessageClassifierType.Get, true)]
        GetSampleVectorManagement = 50,
        [EnumDescription("Set Sample Vector Management", AiOMessageClassifierType.Set, true)]
        SetSampleManagement = 51,
        [EnumDescription("Get Measurement Log Management", AiOMessageClassifierType.Get, true)] 
        GetMeasurementLogManagement = 52,
        [EnumDescription("Set Measurement Log Management", AiOMessageClassifierType.Set, true)]
        SetMeasurementLogManagement = 53,
        /// <summary>
        /// After 56, the declarations return to 39 and 40. Order in the source does not affect any
        /// value here, because every member states its number.
        /// </summary>
        [EnumDescription("Get Medical Library Status", AiOMessageClassifierType.Get, true)]
        GetMedicalLibraryStatus = 56,
        /// <summary>
        /// Values 39 and 40 fill the gap between 37 and 41. Both use the Set classifier with a
        /// false flag.
        /// </summary>
        [EnumDescription("Send authorization message from CALRETEC application", AiOMessageClassifierType.Set, false)]
        SetHostWithCalretecAppConnected = 39,
        [EnumDescription("Send Stop communicate with Host", AiOMessageClassifierType.Set, false)]
        SetHostWithCalretecAppUnregistered = 40,
        /// <summary>
        /// 0x4001 is 16385, far outside the 0–82 range of the other requests. It is classified as
        /// Get with a false flag.
        /// </summary>
        [EnumDescription("Initialize Secured DSP", AiOMessageClassifierType.Get, false)]
        GetInitializeSecuredDSP = 0x4001,    
        [EnumDescription("Get Last Measurement Result", AiOMessageClassifierType.Get, true)]
        GetLastMeasurementResult = 19,
        [EnumDescription("Set Last Measurement Result", AiOMessageClassifierType.Set, true)]
        SetLastMeasurementResult = 27,
        /// <summary>
        /// PerformMaintenance (22) is the only request member with no attribute, so reflection's
        /// GetCustomAttribute for EnumDescription returns null for it.
        /// </summary>
        PerformMaintenance = 22,
        /// <summary>
        /// PrintScreen and SwitchModeOfOperation use the Execute classifier, whose value is 5.
        /// </summary>
        [EnumDescription("Print Screen", AiOMessageClassifierType.Execute, true)]
        PrintScreen = 25 ,
        [EnumDescription("Switch Mode Of Operation", AiOMessageClassifierType.Execute, true)]
        SwitchModeOfOperation = 26,
        [EnumDescription("Get device information", AiOMessageClassifierType.Get, true)]
        GetDeviceInformation = 65,
        /// <summary>
        /// Pause and Resume use Execute rather than Start or Stop, even though they sit at 54 and
        /// 55 next to other measurement requests.
        /// </summary>
        [EnumDescription("Pause Measurement Results Sending", AiOMessageClassifierType.Execute, true)]
        PauseMeasurementResultsSending = 54,
        [EnumDescription("Resume Measurement Results Sending", AiOMessageClassifierType.Execute, true)]
        ResumeMeasurementResultsSending = 55,
        /// <summary>
        /// From here the request values run 65, 66 and then 69 to 82, leaving 67 and 68 unused.
        /// Values 74 to 79 form Start/Stop pairs.
        /// </summary>
        [EnumDescription("Get Device Capabilities", AiOMessageClassifierType.Get,true)]
        GetDeviceCapabilities = 66,
        [EnumDescription("Get Device Leds", AiOMessageClassifierType.Get,true)]
        GetDeviceLeds = 69,
        [EnumDescription("Set Device Leds", AiOMessageClassifierType.Set,true)]
        SetDeviceLeds = 70,
        [EnumDescription("DSP Power On", AiOMessageClassifierType.Execute, true)]
        DSPPowerOn = 71,
        [EnumDescription("DSP Power Off", AiOMessageClassifierType.Execute, true)]
        DSPPowerOff = 72,
        [EnumDescription("Get Device Status", AiOMessageClassifierType.Get, true)]
        GetDeviceStatus = 73,
        [EnumDescription("Start Measurement", AiOMessageClassifierType.Start, true)]
        StartMeasurementSending = 74,
        [EnumDescription("Stop Measurement", AiOMessageClassifierType.Stop, true)]
        StopMeasurementSending = 75,
        [EnumDescription("Start Device Status Sending", AiOMessageClassifierType.Start, true)]
        StartDeviceStatusSending = 76,
        [EnumDescription("Stop Device Status Sending", AiOMessageClassifierType.Stop, true)]
        StopDeviceStatusSending = 77,
        [EnumDescription("StartAmbientTemperatureSending", AiOMessageClassifierType.Start, true)]
        StartAmbientTemperatureSending = 78,
        [EnumDescription("StopAmbientTemperatureSending", AiOMessageClassifierType.Stop, true)]
        StopAmbientTemperatureSending = 79,
        [EnumDescription("Get Device License", AiOMessageClassifierType.Get, true)]
        GetDeviceLicense = 80,
        [EnumDescription("Set Device License", AiOMessageClassifierType.Set, true)]
        SetDeviceLicense = 81,
        [EnumDescription("Get Device Stats", AiOMessageClassifierType.Get, true)]
        GetDeviceStats = 82,
        /// <summary>
        /// These Bluetooth LE requests reuse 1, 2, 3, 5, 6 and 7; only 4 is not reused. Enum.Parse
        /// of "GetBLEDeviceInformation" gives 1, which equals GetDeviceIdentification. Value 6 is
        /// both SetDevicePersonalSettings (Set) and GetVirtualArmCuff (Get), so any lookup that
        /// goes from a value to a name may read either member's classifier.
        /// </summary>
        [EnumDescription("Get Bluetooth LE Device Information", AiOMessageClassifierType.Get, true)]
        GetBLEDeviceInformation = 0x0001,
        [EnumDescription("Get Bluetooth LE Device Status", AiOMessageClassifierType.Get, true)]
        GetBLEDeviceStatus = 0x0002,
        [EnumDescription("Get Bluetooth LE Pairing Request", AiOMessageClassifierType.Get, true)]
        GetPairingPermission = 0x0003,
        [EnumDescription("Get Bluetooth LE Measurements Capabilities", AiOMessageClassifierType.Get, true)]
        GetBLEDeviceMeasurementsCapabilities = 0x0005,
        [EnumDescription("Get Virtual Arm Cuff", AiOMessageClassifierType.Get, true)]
        GetVirtualArmCuff = 0x0006,
        /// <summary>
        /// Source order is free only because every member has an explicit value. A new member added
        /// right after this one without a value would become 8 and collide with
        /// SetDevicePersonalizationSettings.
        /// </summary>
        [EnumDescription("Set Virtual Arm Cuff", AiOMessageClassifierType.Set, true)]
        SetVirtualArmCuff = 0x0007,


        //message responses
        [Description("DeviceCapabilities_Message")]
        DeviceCapabilities = 0x1042,
        /// <summary>
        /// Response IDs mostly lie in 0x1000–0x10FF (4096–4351), with DD106 and DD108 variants from
        /// 0x1100 upward. DeviceCapabilities at 0x1042 is declared above this entry despite its
        /// higher value.
        /// </summary>
        [Description("MedicalSubSysStatusAiOMessage")]
        MedicalSubsystemStatus = 0x1000,
        [Description("DeviceIdentificationAiOMessage")]
        DeviceIdentification = 0x1001,
        [Description("BatteryStatusAiOMessage")]
        BatteryStatus = 0x1002,
        [Description("DeviceConfigurationAiOMessage")]
        DeviceAiOConfiguration = 0x1003,
        [Description("PersonalDataAiOMessage")]
        DeviceAiOPersonalSettings = 0x1005,
        [Description("PersonalzationDataAiOMessage")]
        DeviceAiOPersonalization = 0x1007,
        [Description("MedLibParamResult")]
        MedicalLibraryConfigurationParameter = 0x1009,
        [Description("MedicalLibraryConfigurationAiOMessage")]
        MedicalLibraryConfiguration = 0x100a,
        /// <summary>
        /// CGM history has two distinct values: 0x1034 and the DD106 variant 0x1105 below. Code
        /// that matches one of them does not match the other.
        /// </summary>
        [Description("CGMHistoryResultsAiOMessage")]
        CGMHistoryResultsMessage = 0x1034,
        [Description("CGMHistoryResultsMessage_DD106")]
        CGMHistoryResultsMessage_DD106 = 0x1105,

        [Description("MTXHistoryResultsMessage_DD106")]
        MTXHistoryResultsMessage = 0x100B,

        [Description("DeviceCalibrationAiOMessage")]
        DeviceCalibration = 0x1014,
        /// <summary>
        /// 0x1017 and, further down, 0x101C are described as not implemented. Keeping their names
        /// means those numbers still map to a member when cast.
        /// </summary>
        [Description("Debug Message Not implemented")]
        DebugMessage = 0x1017, //not implemented
        [Description("AiO_Error_Message")]
        ErrorMessage = 0x1018,
        [Description("AiO_Display_Message")]
        DisplayMessage = 0x1019,
        [Description("CBGSamplesAiOMessage")]
        CBGSamples = 0x101A,
        [Description("MeasurementLogResultsAiOMessage")]
        MeasurementLogResults = 0x101B,
        [Description("Sample Integrated Message Not implemented")]
        SampleIntegrated = 0x101C, //not implemented
        /// <summary>
        /// The DD106 form of sample vector management is 0x1102, not the neighbouring 0x101E, which
        /// belongs to MeasurementLogManagement.
        /// </summary>
        [Description("CBGSampleManagementAiOMessage")]
        SampleVectorManagement = 0x101D,
        [Description("CBGSampleManagementAiOMessage_DD106")]
        SampleVectorManagement_DD106 = 0x1102,
        [Description("MeasurementLogManagementAiOMessage")]
        MeasurementLogManagement = 0x101E,
        [Description("MeasurementLogManagementAiOMessage_DD106")]
        MeasurementLogManagement_DD106 = 0x1103,
        [Description("AmbientTemperatureAiOMessage")]
        AmbientTemperature = 0x1029,
        [Description("ConfigDateTimeWasSetAiOMessage")]
        ConfigDateTimeWasSet = 0x1031,
        [Description("DataDictionarySynchronizedStatusAiOMessage")]
        DataDictionarySynchronizedStatus = 0x1032,
        /// <summary>
        /// RequestStatus at 0x2000 (8192) sits just below the BLE notifications, which run from
        /// 0x2001 to 0x200c.
        /// </summary>
        [Description("RequestStatusAiOMessage")]
        RequestStatus = 0x2000,
        /// <summary>
        /// These three carry no Description. NotApplicable is 0xFFFF = 65535, the largest ushort,
        /// one above the BLE frame markers 0xfffb–0xfffe.
        /// </summary>
        TestResponse = 0x3101,
        SecuredDSP_Response = 0x4101,
        NotApplicable = 0xFFFF,

        /// <summary>
        /// The LED responses take 0x1045 and 0x1046, leaving 0x1043 and 0x1044 unnamed after
        /// DeviceCapabilities at 0x1042.
        /// </summary>
        [Description("GetLedsResponse")]
        GetLedsResponse = 0x1045,
        [Description("SetLedsResponse")]
        SetLedsResponse = 0x1046,

        [Description("DSPPowerOnResponse")]
        DSPPowerOnResponse = 0x1047,
        [Description("DSPPowerOffResponse")]
        DSPPowerOffResponse = 0x1048,

        [Description("GetDeviceStatusResponse")]
        GetDeviceStatusResponse = 0x1049,
        [Description("StartMeasurementResponse")]
        StartMeasurementResponse = 0x104A,
        [Description("StopMeasurementResponse")]
        StopMeasurementResponse = 0x104B,

        /// <summary>
        /// Besides the request IDs 0 to 82, these two filters, 0x0D05 = 3333 and 0x0D03 = 3331, are
        /// the only values below 0x1000.
        /// </summary>
        [Description("General Results Data Filter")]
        GeneralResultsDataFilter = 0x0D05,
        [Description("Results Data Filter")]
        ResultsDataFilter = 0x0D03,
        /// <summary>
        /// 0x100C (4108) is the same number as MeasurementResultsWithPPW further down. Both names
        /// compare equal, and a switch can hold only one of them.
        /// </summary>
        [Description("MTX Measurement Results With PPW DD106")]
        MTXMeasurementResultsWithPPW_DD106 = 0x100C,
        [Description("MTXLastMeasurementResult_DD106")]
        MTXLastMeasurementResult = 0x1013,
        [Description("CGMLastMeasurementResult")]
        CGMLastMeasurementResult = 0x1035,
        [Description("CGMLastMeasurementResult_DD106")]
        CGMLastMeasurementResult_DD106 = 0x1106, 

        [Description("DeviceInformationAiOMessage")]
        DeviceInformationResponse = 0x1041,

        /// <summary>
        /// Shares its Description text with the DD108 variant at 0x1100, so that text alone does
        /// not tell the two values apart, while its number matches
        /// MTXMeasurementResultsWithPPW_DD106.
        /// </summary>
        [Description("MeasurementResultsWithPPW_AiOMessage")]
        MeasurementResultsWithPPW = 0x100C,
        [Description("MeasurementResultsWithPPW_AiOMessage")]
        MeasurementResultsWithPPW_DD108 = 0x1100,

        /// <summary>
        /// The DD108 last-result ID is 0x1101, directly after the DD108 results ID 0x1100.
        /// </summary>
        [Description("MTXLastMeasurementResult_DD108")]
        MTXLastMeasurementResult_DD108 = 0x1101,
        /// <summary>
        /// The license and statistics responses run 0x1050 to 0x1052.
        /// </summary>
        [Description("DeviceLicenseResponse")]
        DeviceLicenseResponse = 0x1050,
        [Description("DeviceUpdateLicenseResponse")]
        DeviceUpdateLicenseResponse = 0x1051,
        [Description("DeviceStatsResponse")]
        DeviceStatsResponse = 0x1052,

        //Blue tooth LE messages
        //Responses
        [Description("Bluetooth LE Device Information Response")]
        BLE_DeviceInformationResponse = 0x1001,
        /// <summary>
        /// The BLE responses at 0x1001, 0x1002, 0x1003, 0x1005 and 0x1007 equal
        /// DeviceIdentification, BatteryStatus, DeviceAiOConfiguration, DeviceAiOPersonalSettings
        /// and DeviceAiOPersonalization; only 0x1006 is unique. A received 0x1002 cast to this type
        /// cannot show whether it was BatteryStatus or BLE_DeviceStatusResponse.
        /// </summary>
        [Description("Bluetooth LE Device Status Response")]
        BLE_DeviceStatusResponse = 0x1002,
        [Description("Bluetooth LE Pairing Permission Response")]
        PairingPermissionResponse = 0x1003,
        [Description("Bluetooth LE Device Measurements Capabilities Response")]
        BLE_DeviceMeasurementsCapabilitiesResponse = 0x1005,
        [Description("Bluetooth LE Get Virtual Arm Cuff Response")]
        BLE_GetVirtualArmCuffResponse = 0x1006,
        [Description("Bluetooth LE Set Virtual Arm Cuff Response")]
        BLE_SetVirtualArmCuffResponse = 0x1007,
        //Notifications
        [Description("Bluetooth LE Device Measurements Results Notification")]
        BLE_MeasurementResultsNotification = 0x2001,
        /// <summary>
        /// The BLE notification values are 0x2001, 0x2002, 0x200a and 0x200c; 0x2003 to 0x2009 and
        /// 0x200b are unnamed.
        /// </summary>
        [Description("Bluetooth LE Device Status Notification")]
        BLE_DeviceStatusNotification = 0x2002,
        [Description("Bluetooth LE Device MedLib Error Notification")]
        BLE_MedLibErrorNotification = 0x200a,
        [Description("Bluetooth LE Virtual Arm Cuff Notification")]
        BLE_VirtualArmCuffNotification = 0x200c,

        //frame headers  
        BLE_MessageRequestHeader = 0xfffe,
        /// <summary>
        /// The frame markers count down from 0xfffe for requests to 0xfffc for notifications, with
        /// the footer at 0xfffb. None of them has a Description.
        /// </summary>
        BLE_MessageResponseHeader = 0xfffd,
        BLE_MessageNotificationHeader = 0xfffc,
        BLE_MessageFooter = 0xfffb,
    }
}
