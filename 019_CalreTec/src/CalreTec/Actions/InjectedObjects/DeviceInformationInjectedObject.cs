using System;
using CalreTec.Platforms.Device;

namespace CalreTec.Actions.InjectedObjects
{
    /// <summary>
    /// Hands device information (of the device or of a package) to actions and conditions.
    /// </summary>
    public class DeviceInformationInjectedObject : IInjectedObject
    {
        private readonly IDeviceInformation _deviceInformation;

        public DeviceInformationInjectedObject(IDeviceInformation deviceInformation)
        {
            _deviceInformation = deviceInformation;
        }

        public object Get()
        {
            return _deviceInformation;
        }

        public object Get(string token)
        {
            throw new NotSupportedException();
        }

        public object Clone()
        {
            return new DeviceInformationInjectedObject((IDeviceInformation)_deviceInformation?.Clone());
        }
    }
}
