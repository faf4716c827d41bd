/*
 * Carries what is needed to start reading one firmware package: its name, an open stream over its
 * bytes, and a numeric identifier for the download. The constructor only assigns the three values
 * and does no checks, so any of them may be null or zero.
 */
using System;
using System.IO;
using AutoMapper;
using CalreTec.Types.Application;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater;

using ApplicationInformation = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.ApplicationInformation;
using RequestAuthentication = CalreTec.Types.Authentication.RequestAuthentication;
using DeviceInformation = CalreTec.Platforms.Device.DeviceInformation;
using Version = System.Version;
using FirmwareVersionInfo = CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionInfo;
using FirmwareVersionDesignationRule = CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignationRule;


namespace CalreTec.FirmwareUpgrader.WCF.IUpdater
{
    public class FirmwareVersionPackageBeginReadStruct
    {
        public string PackageName { get; set; }

        /// <summary>
        /// Nothing in this class opens, reads, rewinds or disposes the stream, so whoever builds or
        /// receives this object handles its position and lifetime.
        /// </summary>
        public Stream PackageStream { get; set; }

        public int UniqueDownloadIdentifier { get; set; }

        public FirmwareVersionPackageBeginReadStruct(string packageName, Stream packageStream, int uniqueDownloadIdentifier)
        {
            PackageName = packageName;
            PackageStream = packageStream;
            UniqueDownloadIdentifier = uniqueDownloadIdentifier;
        }
    }
}
