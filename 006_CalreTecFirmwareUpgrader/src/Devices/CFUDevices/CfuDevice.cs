/*
 * Supplies the base CFU device with fixed internal-flash addresses for device information and the
 * license, and lets a refresh continue when no information is stored. License and status requests
 * finish at once without reading anything.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.SP.CommonStructs;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Devices.CFUDevices
{
    public class CfuDevice : CfuDeviceBase
    {
        #region Properties

        protected override int DeviceInformationAddress => 0x00010200;

        protected override int DeviceLicenseAddress => 0x1F0100;

        protected override MemoryType DeviceInformationMemoryLocation => MemoryType.InternalFlash;

        protected override MemoryType DeviceLicenseMemoryLocation => MemoryType.InternalFlash;

        #endregion

        #region ctors

        public CfuDevice(
            ILogger<CfuDevice> logger,
            ISPPort port,
            IDeviceMemoryInterface memDotH) : base(logger, port, memDotH)
        {
        }

        #endregion

        public override async Task RefreshDeviceInformation(CancellationToken token)
        {
            try
            {
                // If the base read throws DeviceInformationMissingExceptionException, the error is
                // caught and the current DeviceInformation is written back unchanged instead.
                await base.RefreshDeviceInformation(token);
            }
            catch (DeviceInformationMissingExceptionException)
            {
                // no information stored on the device; keep the current values
                await UpdateDeviceInformationWithoutRefresh(DeviceInformation, token);
                // Raised only after the write-back completes, so listeners re-read
                // DeviceInformation once it is settled.
                RaisePropertyChanged(DeviceInformationPropertyName);
            }
        }

        /// <summary>
        /// This override and GetDeviceStatus do nothing and return an already completed task.
        /// </summary>
        public override async Task GetDeviceLicense(CancellationToken token) => await Task.CompletedTask;

        public override async Task GetDeviceStatus(CancellationToken token) => await Task.CompletedTask;
    }
}
