/*
 * Defines AutoMapper maps that convert data dictionary structures between older and newer layouts:
 * COG 105 and 106, MTX 107 and 108, and legacy MEDLIB records to their DataDictCommon
 * counterparts. The record-level maps (measurement log management, sample vector management, last
 * results, result histories) are available to AutoMapper when it maps nested members of the whole
 * dictionaries. Those dictionaries fill their history members through separate resolver types. The
 * two wrapper maps sit on top. After all members are copied, their AfterMap callbacks recompute
 * each header CRC16 from the destination's bytes, so the checksums describe the new layout rather
 * than carrying over the source's values. Most maps also declare a reverse for downgrading.
 */
using AutoMapper;
using CalreTec.Cryptography.CRC;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary
{
    /// <summary>
    /// All maps are declared in the constructor, so a configuration that includes this profile
    /// receives every one of them when it is built.
    /// </summary>
    internal class DataDictionaryMappingProfile : Profile
    {
        /// <summary>
        /// Written to AlgorithmVersion in both directions of the sample vector management map. No
        /// source field feeds it, so every converted record gets 0.
        /// </summary>
        private const int DefaultAlgorithmVersion = 0;

        public DataDictionaryMappingProfile()
        {
            // Param3 and Param4 of the current type are ignored and keep whatever the
            // destination's construction leaves there. Param1 and Param2 are copied. The ForMember
            // calls after ReverseMap configure only the reverse map, where both values are cast to
            // ushort. In an unchecked context a value of 70000 would wrap to 4464 (70000 − 65536).
            CreateMap<DataDictCommon.Legacy.MEDLIB_CBP_MeasurementLogManagementType,
                    DataDictCommon.MEDLIB_CBP_MeasurementLogManagementType>()
                .ForMember(type => type.Param3, opt => opt.Ignore())
                .ForMember(type => type.Param4, opt => opt.Ignore())
                .ForMember(type => type.Param1, opt => opt.MapFrom(src => src.Param1))
                .ForMember(type => type.Param2, opt => opt.MapFrom(src => src.Param2))
                .ReverseMap()
                .ForMember(type => type.Param1, opt => opt.MapFrom(src => (ushort)src.Param1))
                .ForMember(type => type.Param2, opt => opt.MapFrom(src => (ushort)src.Param2));

            // The 106 result is created through its constructor taking true instead of default
            // construction, so whatever that constructor prepares exists before members are
            // copied. Results goes through Resolver in both directions. The reverse map ignores
            // Reserved2, so the 105 value is not filled from the 106 object.
            CreateMap<COG._105.AIO_DEF_COG_LastMeasurementResultType,
                    COG._106.AIO_DEF_COG_LastMeasurementResultType>()
                .ConstructUsing(type => new COG._106.AIO_DEF_COG_LastMeasurementResultType(true))
                .ForMember(type => type.Results, opt => opt.MapFrom<Resolver>())
                .ReverseMap()
                .ForMember(type => type.Reserved2, opt => opt.Ignore())
                .ForMember(type => type.Results, opt => opt.MapFrom<Resolver>());

            // Same pattern as the COG last-result map, targeting the shared history type:
            // true-argument construction, and Results through Resolver both ways.
            CreateMap<COG._105.AIO_DEF_COG_ResultHistoryType,
                    DataDictCommon.AIO_DEF_ResultHistoryType>()
                .ConstructUsing(type => new DataDictCommon.AIO_DEF_ResultHistoryType(true))
                .ForMember(type => type.Results, opt => opt.MapFrom<Resolver>())
                .ReverseMap()
                .ForMember(type => type.Results, opt => opt.MapFrom<Resolver>());

            // Only the 107-to-108 direction is defined. BP_WaveAnalysis is ignored and stays as
            // the destination starts out.
            CreateMap<MTX._107.AIO_DEF_MTX_LastMeasurementResultType,
                    MTX._108.AIO_DEF_MTX_LastMeasurementResultType>()
                .ForMember(type => type.BP_WaveAnalysis, opt => opt.Ignore());

            // Convention only and forward only: members with matching names are copied and nothing
            // is customised.
            CreateMap<MTX._107.AIO_DEF_MTX_ResultHistoryType, DataDictCommon.AIO_DEF_ResultHistoryType>();

            // LastCalibrationDate is taken from the legacy Param4. AlgorithmVersion is forced to
            // DefaultAlgorithmVersion in both directions, so a round trip resets any version the
            // current record held to 0.
            CreateMap<DataDictCommon.Legacy.MEDLIB_CBP_SampleVectorManagementType, MEDLIB_CBP_SampleVectorManagementType>()
                .ForMember(type => type.LastCalibrationDate, opt => opt.MapFrom(src => src.Param4))
                .ForMember(type => type.AlgorithmVersion, opt => opt.MapFrom(src => DefaultAlgorithmVersion))
                .ReverseMap()
                .ForMember(type => type.AlgorithmVersion, opt => opt.MapFrom(src => DefaultAlgorithmVersion));

            // History is filled by HistoryResolver in both directions. The reverse map also
            // rebuilds HistoryManagement through HistoryManagementResolver. The ConstructUsing
            // placed before ReverseMap builds the 108 dictionary; the one after it builds the 107
            // dictionary, each with its true-argument constructor.
            CreateMap<MTX._107.MtxDataDictionary, MTX._108.MtxDataDictionary>()
                .ForMember(dictionary => dictionary.History, opt => opt.MapFrom<HistoryResolver>())
                .ConstructUsing(dictionary => new MTX._108.MtxDataDictionary(true))
                .ReverseMap()
                .ForMember(dictionary => dictionary.HistoryManagement, opt => opt.MapFrom<HistoryManagementResolver>())
                .ForMember(dictionary => dictionary.History, opt => opt.MapFrom<HistoryResolver>())
                .ConstructUsing(dictionary => new MTX._107.MtxDataDictionary(true));
            
            // Same shape as the MTX dictionary map, for COG 105 and 106. History uses
            // HistoryResolver both ways, and HistoryManagement uses its resolver only when
            // downgrading.
            CreateMap<COG._105.CogDataDictionary, COG._106.CogDataDictionary>()
                .ForMember(dictionary => dictionary.History, opt => opt.MapFrom<HistoryResolver>())
                .ConstructUsing(dictionary => new COG._106.CogDataDictionary(true))
                .ReverseMap()
                .ForMember(dictionary => dictionary.HistoryManagement, opt => opt.MapFrom<HistoryManagementResolver>())
                .ForMember(dictionary => dictionary.History, opt => opt.MapFrom<HistoryResolver>())
                .ConstructUsing(dictionary => new COG._105.CogDataDictionary(true));

            // The wrapper's dictionary is mapped by member convention through the dictionary maps
            // above. The destination wrapper is constructed with a new DataDictionaryValidator
            // over the 106 dictionary type.
            CreateMap<COG._105.CogDataDictionaryWrapper, COG._106.CogDataDictionaryWrapper>()
                .ConstructUsing(wrapper => new COG._106.CogDataDictionaryWrapper(new COG._105.DataDictionaryValidator<COG._106.CogDataDictionary>()))
                .AfterMap((src, dest) =>
                {
                    // AfterMap runs once every member, including the nested dictionary, has been
                    // mapped, so the CRCs below hash the finished destination data. Any later
                    // change to these structures leaves their headers stale.
                    var dataDictionary = dest.DataDictionary;

                    // Each header CRC is CRC16 over the byte image of its own section, not of the
                    // header. These eight assignments each read a single section, so their order
                    // does not matter.
                    dataDictionary.DeviceCalibrationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dest.DataDictionary.DeviceCalibration));
                    dataDictionary.DeviceConfigurationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.DeviceConfiguration));
                    dataDictionary.DevicePersonalizationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.DevicePersonalization));
                    dataDictionary.HistoryManagementHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.HistoryManagement));
                    dataDictionary.LastMeasurementResultHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.LastMeasurementResult));
                    dataDictionary.MeasurementLogManagementHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.MeasurementLogManagement));
                    dataDictionary.MedLibConfigurationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.MedLibConfiguration));
                    dataDictionary.PersonalSettingsHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.PersonalSettings));

                    // Array entries carry their own header, and each entry's CRC covers only its
                    // DataDictionaryStructure. An empty array leaves nothing to update; a null
                    // array throws when Length is read.
                    var sampleVectorManagements = dataDictionary.SampleVectorManagements;
                    for (var i = 0; i < sampleVectorManagements.Length; i++)
                        sampleVectorManagements[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(sampleVectorManagements[i]
                                .DataDictionaryStructure));

                    var history = dataDictionary.History;
                    for (var i = 0; i < history.Length; i++)
                    {
                        // The CRC is computed before Validity is written. Because it covers only
                        // the DataDictionaryStructure, setting Validity afterwards does not change
                        // it.
                        history[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(history[i].DataDictionaryStructure));

                        // Every history entry is stamped with the fixed value 0xA55A in this
                        // direction, whatever the source entry held.
                        history[i].Header.Validity = 0xA55A;
                    }

                    // Measurement log entries get the same per-entry recalculation as the sample
                    // vector managements.
                    var measurementLogs = dataDictionary.MeasurementLogs;
                    for (var i = 0; i < measurementLogs.Length; i++)
                        measurementLogs[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(measurementLogs[i]
                                .DataDictionaryStructure));

                    // Sample entries are handled the same way. This is the last array, so after
                    // this loop every header set here matches the current data.
                    var samples = dataDictionary.Samples;
                    for (var i = 0; i < samples.Length; i++)
                        samples[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(samples[i].DataDictionaryStructure));

                    // Writing the local back keeps the header updates if DataDictionary yields a
                    // copy of a value type; for a reference type it reassigns the same object.
                    dest.DataDictionary = dataDictionary;
                })
                .ReverseMap()
                .ConstructUsing(dictionary => new COG._105.CogDataDictionaryWrapper(new COG._105.DataDictionaryValidator<COG._105.CogDataDictionary>()))
                .AfterMap((src, dest) =>
                {
                    // Downgrade pass: the same recalculation runs on the freshly mapped 105
                    // dictionary, so its headers carry CRCs of the 105 layout rather than values
                    // copied from 106.
                    var dataDictionary = dest.DataDictionary;

                    // Same eight section CRCs as the forward pass, each computed over its own
                    // section only.
                    dataDictionary.DeviceCalibrationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dest.DataDictionary.DeviceCalibration));
                    dataDictionary.DeviceConfigurationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.DeviceConfiguration));
                    dataDictionary.DevicePersonalizationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.DevicePersonalization));
                    dataDictionary.HistoryManagementHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.HistoryManagement));
                    dataDictionary.LastMeasurementResultHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.LastMeasurementResult));
                    dataDictionary.MeasurementLogManagementHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.MeasurementLogManagement));
                    dataDictionary.MedLibConfigurationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.MedLibConfiguration));
                    dataDictionary.PersonalSettingsHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.PersonalSettings));

                    // Per-entry CRCs for the array sections follow the same rule as upgrading.
                    var sampleVectorManagements = dataDictionary.SampleVectorManagements;
                    for (var i = 0; i < sampleVectorManagements.Length; i++)
                        sampleVectorManagements[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(sampleVectorManagements[i]
                                .DataDictionaryStructure));

                    // Unlike the forward pass, history entries here only get a new CRC. Validity
                    // keeps whatever the member mapping produced.
                    var history = dataDictionary.History;
                    for (var i = 0; i < history.Length; i++)
                        history[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(history[i].DataDictionaryStructure));

                    var measurementLogs = dataDictionary.MeasurementLogs;
                    for (var i = 0; i < measurementLogs.Length; i++)
                        measurementLogs[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(measurementLogs[i]
                                .DataDictionaryStructure));

                    var samples = dataDictionary.Samples;
                    for (var i = 0; i < samples.Length; i++)
                        samples[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(samples[i].DataDictionaryStructure));

                    // Write-back for the same reason as in the forward callback.
                    dest.DataDictionary = dataDictionary;
                });

            // The MTX wrapper follows the COG wrapper step for step. Its validator is the generic
            // type from the COG._105 namespace, closed over the MTX 108 dictionary type.
            CreateMap<MTX._107.MtxDataDictionaryWrapper, MTX._108.MtxDataDictionaryWrapper>()
                .ConstructUsing(wrapper => new MTX._108.MtxDataDictionaryWrapper(new COG._105.DataDictionaryValidator<MTX._108.MtxDataDictionary>()))
                .AfterMap((src, dest) =>
                {
                    // Runs after the 107 dictionary has been mapped into the 108 one, so the CRCs
                    // match the 108 layout.
                    var dataDictionary = dest.DataDictionary;

                    // Section header CRCs are each taken over their own section's bytes.
                    dataDictionary.DeviceCalibrationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dest.DataDictionary.DeviceCalibration));
                    dataDictionary.DeviceConfigurationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.DeviceConfiguration));
                    dataDictionary.DevicePersonalizationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.DevicePersonalization));
                    dataDictionary.HistoryManagementHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.HistoryManagement));
                    dataDictionary.LastMeasurementResultHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.LastMeasurementResult));
                    dataDictionary.MeasurementLogManagementHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.MeasurementLogManagement));
                    dataDictionary.MedLibConfigurationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.MedLibConfiguration));
                    dataDictionary.PersonalSettingsHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.PersonalSettings));

                    // Array entries are rechecksummed one by one; an empty array is skipped and a
                    // null one throws.
                    var sampleVectorManagements = dataDictionary.SampleVectorManagements;
                    for (var i = 0; i < sampleVectorManagements.Length; i++)
                        sampleVectorManagements[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(sampleVectorManagements[i]
                                .DataDictionaryStructure));

                    var history = dataDictionary.History;
                    for (var i = 0; i < history.Length; i++)
                    {
                        // As in the COG forward pass, the CRC is taken before Validity is set, and
                        // the stamp does not affect it.
                        history[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(history[i].DataDictionaryStructure));

                        // Same fixed 0xA55A stamp as the COG upgrade, applied to every history
                        // entry.
                        history[i].Header.Validity = 0xA55A;
                    }

                    var measurementLogs = dataDictionary.MeasurementLogs;
                    for (var i = 0; i < measurementLogs.Length; i++)
                        measurementLogs[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(measurementLogs[i]
                                .DataDictionaryStructure));

                    var samples = dataDictionary.Samples;
                    for (var i = 0; i < samples.Length; i++)
                        samples[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(samples[i].DataDictionaryStructure));

                    // Write-back so the changes survive if DataDictionary is a value type.
                    dest.DataDictionary = dataDictionary;
                })
                .ReverseMap()
                .ConstructUsing(dictionary => new MTX._107.MtxDataDictionaryWrapper(new COG._105.DataDictionaryValidator<MTX._107.MtxDataDictionary>()))
                .AfterMap((src, dest) =>
                {
                    // Downgrade to 107: the wrapper is built with a validator over the 107
                    // dictionary type before these CRCs are recomputed.
                    var dataDictionary = dest.DataDictionary;

                    dataDictionary.DeviceCalibrationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dest.DataDictionary.DeviceCalibration));
                    dataDictionary.DeviceConfigurationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.DeviceConfiguration));
                    dataDictionary.DevicePersonalizationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.DevicePersonalization));
                    dataDictionary.HistoryManagementHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.HistoryManagement));
                    dataDictionary.LastMeasurementResultHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.LastMeasurementResult));
                    dataDictionary.MeasurementLogManagementHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.MeasurementLogManagement));
                    dataDictionary.MedLibConfigurationHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.MedLibConfiguration));
                    dataDictionary.PersonalSettingsHeader.CRC = CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(dataDictionary.PersonalSettings));

                    var sampleVectorManagements = dataDictionary.SampleVectorManagements;
                    for (var i = 0; i < sampleVectorManagements.Length; i++)
                        sampleVectorManagements[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(sampleVectorManagements[i]
                                .DataDictionaryStructure));

                    // As in the COG downgrade, only the CRC is refreshed here; Validity is left as
                    // mapped.
                    var history = dataDictionary.History;
                    for (var i = 0; i < history.Length; i++)
                        history[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(history[i].DataDictionaryStructure));

                    var measurementLogs = dataDictionary.MeasurementLogs;
                    for (var i = 0; i < measurementLogs.Length; i++)
                        measurementLogs[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(measurementLogs[i]
                                .DataDictionaryStructure));

                    // Samples are last; once this loop ends, all headers touched by this callback
                    // match the 107 data.
                    var samples = dataDictionary.Samples;
                    for (var i = 0; i < samples.Length; i++)
                        samples[i].Header.CRC = CRC.CalculateCRC16(
                            DataDictionaryFactory.StructureToByteArray(samples[i].DataDictionaryStructure));

                    // Final write-back, needed only if DataDictionary hands out a copy.
                    dest.DataDictionary = dataDictionary;
                });
        }
    }
}
