/*
 * Builds one shared AutoMapper configuration in a static constructor. It converts between device
 * protocol messages from the AiO serializer and the upgrader's own device-information, license,
 * status, capability and measurement types. The two device-information maps that produce
 * DeviceInformation carry only numeric ids, so SetTypes fills in the model, CFU and firmware types
 * after mapping. Both measurement-results messages send their Results list through a resolver.
 * Each resolver builds a separate small mapper that knows only MedLibParamResult to
 * ClinicalParametersResults.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using AutoMapper;
using CalreTec.Platforms.Device;
using CalreTec.Serializers.AiOSerializer.Messages;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Request;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Response;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._108.Response;
using CalreTec.Serializers.AiOSerializer.Messages.Response;
using MvvmValidation;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;
using CalreTec.FirmwareUpgrader.Types.MeasurementResultsData;
using CalreTec.FirmwareUpgrader.Types.Device;


namespace CalreTec.FirmwareUpgrader.Types
{
    public static class TypeMapper
    {
        /// <summary>
        /// Assigned once by the static constructor; because the setter is public, any later
        /// assignment replaces the mapper for every caller.
        /// </summary>
        public static IMapper Mapper { get; set; }

        /// <summary>
        /// Runs once, before the first use of TypeMapper; if building the configuration throws, the
        /// type fails to initialise and every later access fails too.
        /// </summary>
        static TypeMapper()
        {

            var config = new MapperConfiguration(configurator =>
                                                     {
                                                         // AutoMapper 8 tries every System.Linq extension, private ones included, on
                                                         // the member types; on this runtime some private ones reject uint and ushort.
                                                         ((List<System.Reflection.MethodInfo>)((AutoMapper.Configuration.IProfileConfiguration)configurator).SourceExtensionMethods)
                                                             .RemoveAll(method => !method.IsPublic);
                                                         // ValidationResult to RuleResult
                                                         configurator.CreateMap<ValidationResult, RuleResult>()
                                                                     .ConvertUsing((result, destination) =>
                                                                                   {
                                                                                       // ValidationResult.Success is null, so only a null
                                                                                       // result counts as valid; any other result becomes
                                                                                       // Invalid carrying its ErrorMessage.
                                                                                       return result != ValidationResult.Success
                                                                                                  ? RuleResult.Invalid(result.ErrorMessage)
                                                                                                  : RuleResult.Valid();
                                                                                   });

                                                         // AfterMap follows ReverseMap, so it applies to the
                                                         // reverse direction only: the types are set when a
                                                         // response is mapped into DeviceInformation, not
                                                         // when DeviceInformation is mapped out.
                                                         configurator.CreateMap<DeviceInformation, DeviceInformationResponse>().ReverseMap().AfterMap((record, information) => SetTypes(information, record.ModelId, record.CfuId, record.FirmwareId));
                                                         // The AiO record's DataDictionaryVersion field hides the message's numeric property of that name.
                                                         configurator.CreateMap<CalreTec.Serializers.AiOSerializer.Messages.Common.DeviceInformationResponse, DeviceInformation>().ForMember(information => information.DataDictionaryVersion, options => options.MapFrom(record => record.DataDictionaryVersion)).AfterMap((record, information) => SetTypes(information, record.ModelId, record.CfuId, record.FirmwareId));
                                                         // These four ReverseMap pairs map both ways purely
                                                         // by matching member names, so renaming a member on
                                                         // either side silently leaves it unmapped.
                                                         configurator.CreateMap<LicenseInfo, DeviceLicenseResponse>().ReverseMap();
                                                         configurator.CreateMap<LicenseInfo, SetDeviceLicenseMessage>().ReverseMap();
                                                         configurator.CreateMap<DeviceStatusInfo, DeviceStatsResponse>().ReverseMap();
                                                         configurator.CreateMap<MedicalLibraryConfigurationMessage, SetMedicalLibraryConfigurationMessage>().ReverseMap();

                                                        // The DD106DD108 message uses the 108 resolver for
                                                        // ClinicalParametersResults; its other members map
                                                        // by name.
                                                        configurator.CreateMap<MTXMeasurementResultsWithPPWMessage_DD106DD108, MeasurementsResults>()
                                                                    .ForMember(dest => dest.ClinicalParametersResults, opt => opt.MapFrom<Mtx108MeasurementResultsResolver>());

                                                        // The plain message uses the 107 resolver; apart
                                                        // from the message type, the two resolvers behave
                                                        // the same.
                                                        configurator.CreateMap<MTXMeasurementResultsWithPPWMessage, MeasurementsResults>()
                                                            .ForMember(dest => dest.ClinicalParametersResults, opt => opt.MapFrom<Mtx107MeasurementResultsResolver>());

                                                        // The source and destination names differ
                                                        // (DeviceCapabilities versus
                                                        // ClinicalParamsCapabilities), so this member needs
                                                        // an explicit MapFrom to be copied.
                                                        configurator.CreateMap<DeviceCapabilitiesAiOMessage, DeviceCapabilities>().ForMember(dest => dest.ClinicalParamsCapabilities, opt => opt.MapFrom(src => src.DeviceCapabilities));
                                                     });

            var mapper = config.CreateMapper();
            Mapper = mapper;
        }

        /// <summary>
        /// Builds a new configuration on every call and does not share it with Mapper, so the main
        /// maps are unknown to it and its one map is unknown to Mapper.
        /// </summary>
        private static IMapper GetCommonMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<MedLibParamResult, ClinicalParametersResults>();
            });

            return config.CreateMapper();
        }

        /// <summary>
        /// A record carries the ids only (its types are not on the wire); the types are looked up from them.
        /// </summary>
        private static void SetTypes(DeviceInformation information, ushort modelId, ushort cfuId, ushort firmwareId)
        {
            // The ids come from the mapped record; the lookups turn each numeric id into its
            // platform type.
            information.ModelType = CalreTec.Platforms.CalreTecDeviceModel.GetModelType(modelId);
            information.CfuType = CalreTec.Platforms.CalreTecCfu.GetCfuType(cfuId);
            information.FirmwareType = CalreTec.Platforms.CalreTecFirmware.GetFirmwareType(firmwareId);
        }

        /// <summary>
        /// Maps each element of source.Results to a ClinicalParametersResults, in order; an empty
        /// Results gives an empty list. The list is assigned to the destination and also returned,
        /// so AutoMapper sets the same list again.
        /// </summary>
        internal class Mtx108MeasurementResultsResolver : IValueResolver<MTXMeasurementResultsWithPPWMessage_DD106DD108, MeasurementsResults, List<ClinicalParametersResults>>
        {
            public List<ClinicalParametersResults> Resolve(MTXMeasurementResultsWithPPWMessage_DD106DD108 source, MeasurementsResults destination, List<ClinicalParametersResults> destMember, ResolutionContext context)
            {
                var commonMapper = TypeMapper.GetCommonMapper();
                destination.ClinicalParametersResults = commonMapper.Map<List<ClinicalParametersResults>>(source.Results);
                return destination.ClinicalParametersResults;
            }
        }

        /// <summary>
        /// Same steps as the 108 resolver, applied to MTXMeasurementResultsWithPPWMessage.
        /// </summary>
        internal class Mtx107MeasurementResultsResolver : IValueResolver<MTXMeasurementResultsWithPPWMessage, MeasurementsResults, List<ClinicalParametersResults>>
        {
            public List<ClinicalParametersResults> Resolve(MTXMeasurementResultsWithPPWMessage source, MeasurementsResults destination, List<ClinicalParametersResults> destMember, ResolutionContext context)
            {
                var commonMapper = TypeMapper.GetCommonMapper();
                destination.ClinicalParametersResults = commonMapper.Map<List<ClinicalParametersResults>>(source.Results);
                return destination.ClinicalParametersResults;
            }
        }
    }
}
