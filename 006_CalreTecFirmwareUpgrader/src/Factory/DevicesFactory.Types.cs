using System;
using System.Collections.Generic;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices.Features;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.Platforms;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public partial class DevicesFactory
    {
        private const ushort BleProductId = 0xFFFE;

        /// <summary>
        /// Registers every product family (product ID &amp; 0xFF00) with the device class for the port
        /// SPPortFactory gives it: CFU families build CfuDevice, firmware families build AiO devices (the
        /// AiO Standard family the Lite device), the ST DFU ids StDfuDevice, the one firmware id on an
        /// SPPort (the Control programmer, or Rapunzel development board) CfuDevice, and the BLE product
        /// ID builds AiOBleDevice.
        /// </summary>
        private void LoadTypesICanReturn()
        {
            _factoryItems = new Dictionary<ushort, FactoryItem>();

            var cfuItem = new FactoryItem(() => _loggerFactory.CreateLogger<CfuDevice>(), typeof(CfuDevice));
            foreach (CalreTecCfu.CfuType type in Enum.GetValues(typeof(CalreTecCfu.CfuType)))
                if (type != CalreTecCfu.CfuType.Unknown)
                    _factoryItems[(ushort)(CalreTecCfu.GetAttribute(type).Id & 0xFF00)] = cfuItem;

            var aioItem = new FactoryItem(() => _loggerFactory.CreateLogger<AiODevice>(), typeof(AiODevice), typeof(MeasurementResultsFeature));
            foreach (CalreTecFirmware.FirmwareType type in Enum.GetValues(typeof(CalreTecFirmware.FirmwareType)))
                if (type != CalreTecFirmware.FirmwareType.Unknown)
                    _factoryItems[(ushort)(CalreTecFirmware.GetAttribute(type).Id & 0xFF00)] = aioItem;

            _factoryItems[(ushort)(CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.AoStandard).Id & 0xFF00)] =
                new FactoryItem(() => _loggerFactory.CreateLogger<AiODeviceLite>(), typeof(AiODeviceLite), typeof(MeasurementResultsFeature));
            var stItem = new FactoryItem(() => _loggerFactory.CreateLogger<StDfuDevice>(), typeof(StDfuDevice));
            foreach (var type in new[] { CalreTecCfu.CfuType.BleDevelopmentPlatform, CalreTecCfu.CfuType.CalreTecDiabetikerDfinDfu, CalreTecCfu.CfuType.ChiaroCoreBonder, CalreTecCfu.CfuType.iChiaroBle })
                _factoryItems[(ushort)(CalreTecCfu.GetAttribute(type).Id & 0xFF00)] = stItem;
            _factoryItems[(ushort)(CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.RapunzelBleDevelopmentBoard).Id & 0xFF00)] = cfuItem;
            _factoryItems[BleProductId] = new FactoryItem(() => _loggerFactory.CreateLogger<AiOBleDevice>(), typeof(AiOBleDevice), typeof(MeasurementResultsFeature));
        }
    }
}
