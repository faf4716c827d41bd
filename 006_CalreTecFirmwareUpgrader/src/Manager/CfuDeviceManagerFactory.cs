/*
 * Creates device managers by type through reflection, but only for the three manager classes
 * listed in LoadTypesICanReturn. The list is filled once in the constructor.
 */
using System;
using System.Collections.Generic;
using CalreTec.Types.Application;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.FirmwareUpgrader.Types;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public sealed class CfuDeviceManagerFactory : ICfuDeviceManagerFactory
    {
        private List<Type> _factoryItems;
        public CfuDeviceManagerFactory()
        {
            LoadTypesICanReturn();
        }

        public ICfuDeviceManager Create<T>(ILogger<T> logger, IApplicationInformation appInfo, IProgramConfiguration configuration, IProgramConfigurationFactory configurationFactory, IDevicesFactory devicesFactory, ICompositeDeviceBuilder compositeDeviceBuilder, IMonitoringClassesFromLicense classes)
        {
            // The check compares exact types, so a subclass of a listed manager is rejected with
            // NotImplementedException.
            if(!_factoryItems.Contains(typeof(T)))
                throw new NotImplementedException();

            // The constructor arguments are passed in this order. A listed type without a matching
            // public constructor makes Activator throw MissingMethodException.
            return (ICfuDeviceManager) Activator.CreateInstance(typeof(T), logger, appInfo, configuration, configurationFactory, devicesFactory, compositeDeviceBuilder, classes);
        }

        private void LoadTypesICanReturn()
        {
            _factoryItems = new List<Type>();
            _factoryItems.Add(typeof(CfuDeviceManagerHome));
            _factoryItems.Add(typeof(CfuDeviceManagerManufacturer));
            _factoryItems.Add(typeof(CfuDeviceManagerProfessional));
        }
    }
}
