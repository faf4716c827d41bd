/*
 * Exception for a configuration whose device information doesn't match a device's. It keeps both
 * descriptions and the error text as properties, and builds them into the message through their
 * string forms when it is constructed.
 */
using CalreTec.Platforms.Device;

namespace CalreTec.FirmwareUpgrader.Configuration.Configuration
{
    public class WrongConfiguration : ProgramConfigurationException
    {
        public IDeviceInformation ConfigrationInfo { get; set; }
        public IDeviceInformation DeviceInfo { get; set; }
        public string Error { get; set; }
        
        public WrongConfiguration(IDeviceInformation configurationInfo, IDeviceInformation deviceInfo, string error) :
            base($"The configuration doesn't match the device . Configuration info: {configurationInfo}, Device info: {deviceInfo}.  Error: {error}.")
        {

            this.ConfigrationInfo = configurationInfo;
            this.DeviceInfo = deviceInfo;
            this.Error = error;
        }

    }
}
