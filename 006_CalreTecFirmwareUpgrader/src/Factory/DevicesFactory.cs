/*
 * Turns a device path into an IDevice. The USB product id is read from the path and looked up in
 * the _factoryItems table, which LoadTypesICanReturn fills in the constructor. Meanwhile the port
 * factory builds the port for the same path. The matched FactoryItem names a device type to create
 * through reflection. CFU device types get a DeviceMemoryInterface built over the port, and all
 * other types get a new instance of the item's feature type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices;
using CalreTec.FirmwareUpgrader.Devices.AiODevices.Features;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.AiOBleRaw;
using CalreTec.IO.Ports.AiORaw;
using CalreTec.IO.Ports.USB;
using CalreTec.Platforms;
using CalreTec.Platforms.Device.Properties;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public partial class DevicesFactory : IDevicesFactory
    {
        /// <summary>
        /// A logger-creation callback that takes a category name.
        /// </summary>
        public delegate ILogger CreateLogger(string categoryName);

        /// <summary>
        /// One table entry holds the device class to create, plus an optional feature class used
        /// only for non-CFU devices. It also holds a callback that makes that device's logger.
        /// </summary>
        private class FactoryItem
        {
            public Type DeviceType { get; }
            public Type FeatureType { get; }

            public Func<ILogger> LoggerCreator { get; }

            public FactoryItem(Func<ILogger> loggerCreator,Type deviceType, Type featureType = null)
            {
                DeviceType = deviceType;
                FeatureType = featureType;
                LoggerCreator = loggerCreator;
            }
        }
        
        private readonly ILoggerFactory _loggerFactory;
        private readonly ISPPortFactory _spPortFactory;

        /// <summary>
        /// Casts to the concrete SPPortFactory, so this throws InvalidCastException if another
        /// ISPPortFactory was injected.
        /// </summary>
        internal SPPortFactory SpPortFactory => (SPPortFactory)_spPortFactory;
        /// <summary>
        /// Maps a product id, or a product id with its low byte cleared, to the entry used to build
        /// the device.
        /// </summary>
        private Dictionary<ushort, FactoryItem> _factoryItems;

        public DevicesFactory(ILoggerFactory loggerFactory, ISPPortFactory spPortFactory)
        {
            _loggerFactory = loggerFactory;
            _spPortFactory = spPortFactory;
            LoadTypesICanReturn();
        }

        public IDevice GetDevice(string devicePath)
        {
            // The id taken from the path is parsed as hexadecimal. A non-hex id or one above
            // 0xFFFF throws before any port is made.
            var pid = ushort.Parse(USBHelper.GetPidFromDevicePath(devicePath), NumberStyles.HexNumber);
            var port = _spPortFactory.GetPort(devicePath);

            FactoryItem receivedFunction;
            if (_factoryItems.ContainsKey(pid))
                receivedFunction = _factoryItems[pid];
            else
            {
                // When there is no exact match, the low byte is masked off to find a family entry,
                // so 0x1234 falls back to 0x1200. If that key is missing too, the indexer throws
                // KeyNotFoundException.
                var nonExistingKey = (ushort) (pid & 0xFF00);
                receivedFunction = _factoryItems[nonExistingKey];
            }

            var logger = receivedFunction.LoggerCreator();
            if (receivedFunction.DeviceType.IsSubclassOf(typeof(CfuDeviceBase)))
            {
                ILogger<DeviceMemoryInterface> dmiLogger = _loggerFactory.CreateLogger<DeviceMemoryInterface>();
                var dmi = new DeviceMemoryInterface(dmiLogger, port);

                // The device type needs a constructor taking (logger, port, memory interface) in
                // that order. Otherwise Activator throws.
                return (IDevice) Activator.CreateInstance(receivedFunction.DeviceType, logger, port, dmi);
            }
            else
            {
                // Non-CFU entries need a FeatureType with a parameterless constructor. The device
                // is then built as (logger, port, feature).
                var feature = (IDeviceFeature) Activator.CreateInstance(receivedFunction.FeatureType);
                return (IDevice) Activator.CreateInstance(receivedFunction.DeviceType, logger, port, feature);
            }

        }
    }
}
