/*
 * Wraps an existing device in a CompositeDevice that gets its own logger. If the wrapped device is
 * already open, it also opens the composite, so callers get a composite whose state matches the
 * device.
 */
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public class CompositeDeviceBuilder : ICompositeDeviceBuilder
    {
        private readonly ILoggerFactory _loggerFactory;

        public CompositeDeviceBuilder(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
        }

        public async Task<CompositeDevice> Build(IDevice device){
            var compDevice = new CompositeDevice(_loggerFactory.CreateLogger<CompositeDevice>(), device);
            // A closed device is returned unopened, so the caller must open the composite itself
            // later.
            if (device.IsOpen)
            {
                await compDevice.Open();
            }

            return compDevice;
        }
    }
}
