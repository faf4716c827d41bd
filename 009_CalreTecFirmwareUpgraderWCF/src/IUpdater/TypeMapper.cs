/*
 * Builds the single AutoMapper configuration that converts the service contract types to the
 * platform and application types and back. Most pairs are plain two-way maps built with
 * ReverseMap. Custom converters handle three cases: remote streams are copied into an in-memory
 * buffer, and firmware designations are rebuilt by hand in each direction so that their version
 * parts convert correctly. Firmware version info maps skip the Version member.
 */
using AutoMapper;
using CalreTec.FirmwareUpgrader.Types.Firmware;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.IO.WCF;
using CalreTec.Localization;
using CalreTec.Platforms.Device;
using CalreTec.Types.Application;
using CalreTec.Types.Authentication;
using System.Collections.Generic;
using System.Globalization;
using CRegionServicesInterface = CalreTec.FirmwareUpgrader.WCF.IRegionServices;
using FirmwareVersionInfo = CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionInfo;
using MemoryStream = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.MemoryStream;
using DeviceInformation = CalreTec.Platforms.Device.DeviceInformation;
using ApplicationInformation = CalreTec.Types.Application.ApplicationInformation;
using RequestAuthentication = CalreTec.Types.Authentication.RequestAuthentication;
using Version = System.Version;
using FirmwareVersionDesignated = CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated;
using VersionWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.Version;

using ApplicationInformationWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.ApplicationInformation;
using RequestAuthenticationWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.RequestAuthentication;
using RegistrationFormWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.SimplePersonDetails;
using SimpleAddressWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.SimpleAddress;
using SignInDetailsWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.SignInDetails;
using DeviceInformationWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.DeviceInformation;
using FirmwareVersionInfoWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionInfo;
using FirmwareVersionDesignatedWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionDesignated;
using FirmwareVersionDesignationRuleWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionDesignationRule;
using CRegionInfoWCF = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.CRegionInfo;

using CultureInfo_WCF = CalreTec.FirmwareUpgrader.WCF.IRegionServices.CultureInfo;

namespace CalreTec.FirmwareUpgrader.WCF.IUpdater
{
    internal static class TypeMapper
    {
        /// <summary>
        /// Each call builds a new MapperConfiguration and a new IMapper from it, so callers should
        /// keep and reuse the result rather than call this for every conversion.
        /// </summary>
        public static IMapper InitializeMapper()
        {
            var mapperConfiguration = new MapperConfiguration(configurator =>
            {
                // ReverseMap adds the opposite direction with the same member matching, so each of
                // these lines gives a conversion both ways between the contract type and the
                // platform type.
                configurator.CreateMap<ApplicationInformationWCF, ApplicationInformation>().ReverseMap();
                configurator.CreateMap<RequestAuthenticationWCF, RequestAuthentication>().ReverseMap();
                configurator.CreateMap<RegistrationFormWCF, RegistrationForm>().ReverseMap();
                configurator.CreateMap<RegistrationFormWCF, SimplePersonDetails>().ReverseMap();
                configurator.CreateMap<CRegionInfoWCF, Localization.CRegionInfo>().ReverseMap();
                configurator.CreateMap<CRegionServicesInterface.IRegionServices, Localization.CRegionInfo>().ReverseMap();
                configurator.CreateMap<SimpleAddressWCF, SimpleAddress>().ReverseMap();
                configurator.CreateMap<SignInDetailsWCF, SignInDetails>().ReverseMap();
                configurator.CreateMap<DeviceInformationWCF, DeviceInformation>().ReverseMap();
                // AutoMapper 8 fails on this runtime for any map type that implements a generic interface, as
                // System.Version does, so neither Version nor a constructor taking one is mapped: the version
                // travels in VersionString, whose setter also sets Version.
                configurator.CreateMap<FirmwareVersionInfoWCF, FirmwareVersionInfo>().ConstructUsing(s => new FirmwareVersionInfo())
                    .ForMember(d => d.Version, o => o.Ignore()).ReverseMap().ForMember(d => d.Version, o => o.Ignore());

                // The converter ignores any existing destination and returns a new contract
                // RemoteStream whose content is read from src.Stream into memory now, so the
                // source stream is consumed up to src.Length bytes by the mapping.
                configurator.CreateMap<CalreTec.IO.WCF.RemoteStream, CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.RemoteStream>().ConvertUsing((src, dest) =>
                {
                    var rs = new IFirmwareUpdater.RemoteStream() { Name = src.Name, Length = src.Length };
                    // The buffer is sized to the declared src.Length before any reading, and
                    // capacity and length start equal to that size and are marked open so the
                    // object acts as a full stream.
                    var memStream = new MemoryStream() { _buffer = new byte[src.Length] };
                    memStream._capacity = memStream._buffer.Length;
                    memStream._length = memStream._capacity;
                    memStream._isOpen = true;

                    // Read is repeated until the buffer is full or the source ends. If the source
                    // ends early, the length is cut to the bytes actually read.
                    int offset = 0;
                    while (offset < memStream._buffer.Length)
                    {
                        int read = src.Stream.Read(memStream._buffer, offset, memStream._buffer.Length - offset);
                        // A Read result of zero or less means the source has ended, so the loop
                        // stops instead of spinning on a finished stream.
                        if (read <= 0)
                            break;
                        offset += read;
                    }
                    // For example, with src.Length 10 and a source that returns 6 bytes and then
                    // 0, the length becomes 6 while the buffer and capacity stay at 10.
                    memStream._length = offset;
                    rs.Stream = memStream;
                    return rs;
                });

                // A custom converter is used so the version is rebuilt from its set parts.
                // Designation rules always come back empty here and are never copied from the
                // source.
                configurator.CreateMap<FirmwareVersionDesignatedWCF, FirmwareVersionDesignated>().ConvertUsing((src, dest) =>
                {
                    // The version uses the first constructor whose parts are set, since a part
                    // below zero is unset: with _Major 2, _Minor 1 and _Build -1 it becomes 2.1;
                    // with _Build 3 and _Revision -1 it becomes 2.1.3; with every part set, all
                    // four parts are used.
                    var fvd = new FirmwareVersionDesignated()
                    {
                        CreatedDateTime = src.CreatedDateTime,
                        IsPublic = src.IsPublic,
                        ModifiedDateTime = src.ModifiedDateTime,
                        Version = src.Version._Build < 0 ? new Version(src.Version._Major, src.Version._Minor)
                            : src.Version._Revision < 0 ? new Version(src.Version._Major, src.Version._Minor, src.Version._Build)
                            : new Version(src.Version._Major, src.Version._Minor, src.Version._Build, src.Version._Revision),
                        FirmwareId = src.FirmwareId,
                        ProductName = src.ProductName,
                        DesignationRules = new List<FirmwareVersionDesignationRule>(),
                        VersionString = src.VersionString
                    };

                    return fvd;
                });

                // This direction also returns a new object, with designation rules always empty.
                // Unset System.Version parts read as -1 for Build and Revision, and these -1
                // values are copied into the contract Version, so the converter above reads them
                // back as the same two-part or three-part version.
                configurator.CreateMap<FirmwareVersionDesignated, FirmwareVersionDesignatedWCF>().ConvertUsing((src, dest) =>
                {
                    var fvdWCF = new FirmwareVersionDesignatedWCF()
                    {
                        CreatedDateTime = src.CreatedDateTime,
                        IsPublic = src.IsPublic,
                        ModifiedDateTime = src.ModifiedDateTime,
                        Version = new IFirmwareUpdater.Version() { _Major = src.Version.Major, _Minor = src.Version.Minor, _Revision = src.Version.Revision, _Build = src.Version.Build },
                        FirmwareId = src.FirmwareId,
                        ProductName = src.ProductName,
                        DesignationRules = new List<CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.FirmwareVersionDesignationRule>(),
                        VersionString = src.VersionString
                    };

                    return fvdWCF;
                });

                // Rule maps are still registered even though neither designation converter copies
                // rules, so a rule can be mapped on its own.
                configurator.CreateMap<FirmwareVersionDesignationRuleWCF, FirmwareVersionDesignationRule>().ReverseMap();

                configurator.CreateMap<CultureInfo, CultureInfo_WCF>().ReverseMap();
                configurator.CreateMap<CultureInfo_WCF, CultureInfo>().ReverseMap();
            });

            // CreateMapper gives the mapper that carries out every map and converter registered
            // above.
            return mapperConfiguration.CreateMapper();
        }
    }
}
