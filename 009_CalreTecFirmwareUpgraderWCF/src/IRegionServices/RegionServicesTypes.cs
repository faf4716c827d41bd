/*
 * Request, response and System.Globalization contracts for the region service, each with no
 * members. Every one serializes as a bare element, and anything the service sends inside one is
 * discarded on read. Only the contract Name and Namespace tie each class to the service's
 * messages, so they must match exactly even though no data is carried.
 */
using System;
using System.Runtime.Serialization;

namespace CalreTec.FirmwareUpgrader.WCF.IRegionServices
{
    // Data contracts the IRegionServices contract names. The Ping messages belong to the service's base
    // contract and the FirmwareUpdater contract uses them too. Members are only those the program reads or sets.

    [DataContract(Name = "PingRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class PingRequest
    {
    }

    /// <summary>
    /// An empty PingResponse shows only that the call came back; it carries nothing to inspect.
    /// </summary>
    [DataContract(Name = "PingResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class PingResponse
    {
    }

    /// <summary>
    /// The Get…Response classes declare no members, so the countries, states or regions the service
    /// returns are dropped during deserialization rather than exposed to callers.
    /// </summary>
    [DataContract(Name = "GetCountriesRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetCountriesRequest
    {
    }

    [DataContract(Name = "GetCountriesResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetCountriesResponse
    {
    }

    [DataContract(Name = "GetStatesRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetStatesRequest
    {
    }

    [DataContract(Name = "GetStatesResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetStatesResponse
    {
    }

    [DataContract(Name = "GetRegionsRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetRegionsRequest
    {
    }

    [DataContract(Name = "GetRegionsResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetRegionsResponse
    {
    }

    [DataContract(Name = "GetRegionByNameRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetRegionByNameRequest
    {
    }

    [DataContract(Name = "GetRegionByNameResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetRegionByNameResponse
    {
    }

    [DataContract(Name = "GetRegionByCodeRequest", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetRegionByCodeRequest
    {
    }

    [DataContract(Name = "GetRegionByCodeResponse", Namespace = "http://firmware.example/FirmwareUpdater/entities/2013/10/")]
    public class GetRegionByCodeResponse
    {
    }

    // System.Globalization types as the service writes them; CompareInfo and DateTimeFormatInfo stand beside
    // them in IRegionService.cs.

    [DataContract(Name = "CultureInfo", Namespace = "http://schemas.datacontract.org/2004/07/System.Globalization")]
    public class CultureInfo
    {
    }

    /// <summary>
    /// Like CultureInfo, SortVersion and Calendar keep only their contract identity, so any fields
    /// the service writes for them are skipped on read.
    /// </summary>
    [DataContract(Name = "SortVersion", Namespace = "http://schemas.datacontract.org/2004/07/System.Globalization")]
    public class SortVersion
    {
    }

    [DataContract(Name = "Calendar", Namespace = "http://schemas.datacontract.org/2004/07/System.Globalization")]
    public class Calendar
    {
    }

    /// <summary>
    /// With None as the only declared member, only the value 0 can be written or read. A nonzero
    /// flag value from the service matches no declared member or combination, so deserialization
    /// fails.
    /// </summary>
    [Flags]
    [DataContract(Name = "DateTimeFormatFlags", Namespace = "http://schemas.datacontract.org/2004/07/System.Globalization")]
    public enum DateTimeFormatFlags
    {
        /// <summary>
        /// In a DataContract enum, only members marked EnumMember take part in serialization.
        /// </summary>
        [EnumMember] None = 0,
    }
}
