/*
 * Declares the 1.8 MTX data dictionary record, tagged Mtx108 by its attribute. It is a sequence of
 * header-and-value sections laid out in declaration order with no padding, so the order of the
 * fields fixes where each section lies. The repeated sections are arrays whose lengths the
 * constants give, matching their SizeConst. The constructor creates each array at that length and
 * initialises the nested records that take a constructor call.
 */
using System.Runtime.InteropServices;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary.MTX._108
{
    [DataDictionary(DataDictionaryVersion.Mtx108)]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class MtxDataDictionary
    {
        public const int SampleVectorManagementsCount = 4;
        public const int SamplesCount = 8;
        public const int MeasurementLogsCount = 8;
        /// <summary>
        /// 32 history slots, twice the 16 of the 1.7 record. Mapping down to 1.7 keeps only entries
        /// 0 to 15 and cuts NumberOfEntries to 16.
        /// </summary>
        public const int HistoryCount = 32;

        public DataDictionaryHeader MedLibConfigurationHeader;
        public MEDLIB_ConfigurationType MedLibConfiguration;

        public DataDictionaryHeader DeviceCalibrationHeader;
        public AIO_DEF_DeviceCalibrationType DeviceCalibration;

        /// <summary>
        /// Uses the non-Legacy sample vector management type, whereas the 1.7 record uses the
        /// Legacy one from DataDictCommon.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SampleVectorManagementsCount)]
        public DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_SampleVectorManagementType>[] SampleVectorManagements;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SamplesCount)]
        public DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_SampleType>[] Samples;

        public DataDictionaryHeader MeasurementLogManagementHeader;
        /// <summary>
        /// The non-Legacy log management type, unlike the 1.7 record.
        /// </summary>
        public MEDLIB_CBP_MeasurementLogManagementType MeasurementLogManagement;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MeasurementLogsCount)]
        public DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_MeasurementLogEntryType>[] MeasurementLogs;

        public DataDictionaryHeader DeviceConfigurationHeader;
        public AIO_DEF_DeviceConfigurationType DeviceConfiguration;

        public DataDictionaryHeader DevicePersonalizationHeader;
        public AIO_DEF_DevicePersonalizationType DevicePersonalization;

        public DataDictionaryHeader PersonalSettingsHeader;
        public AIO_DEF_PersonalSettingsType PersonalSettings;

        public DataDictionaryHeader HistoryManagementHeader;
        public AIO_DEF_HistoryManagementType HistoryManagement;

        /// <summary>
        /// Entries are AIO_DEF_ResultHistoryType, the same element type that HistoryResolver fills
        /// when mapping COG._105 history into COG._106.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HistoryCount)]
        public DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[] History;

        public DataDictionaryHeader LastMeasurementResultHeader;
        public AIO_DEF_MTX_LastMeasurementResultType LastMeasurementResult;

        public MtxDataDictionary(bool initializeAllFields = true)
        {
            MedLibConfiguration = new MEDLIB_ConfigurationType(true);
            DeviceCalibration = new AIO_DEF_DeviceCalibrationType(true);
            SampleVectorManagements = new DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_SampleVectorManagementType>[SampleVectorManagementsCount];
            Samples = new DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_SampleType>[SamplesCount];
            MeasurementLogs = new DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_MeasurementLogEntryType>[MeasurementLogsCount];
            // Changing a count constant or one of these lengths changes the record size, and every
            // field declared later moves with it.
            History = new DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[HistoryCount];
            LastMeasurementResult = new AIO_DEF_MTX_LastMeasurementResultType(true);
        }
    }
}
