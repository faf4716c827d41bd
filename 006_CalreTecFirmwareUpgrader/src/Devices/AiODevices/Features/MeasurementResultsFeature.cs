/*
 * Listens on the device's port for the two MTX measurement results message types. Each message is
 * mapped to MeasurementsResults and passed to the parent's OnMeasurementArrived. Setting
 * FeaturePort removes this feature's handlers from the previous port before registering both types
 * on the new one.
 */
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.Types.MeasurementResultsData;
using CalreTec.IO.Ports;
using CalreTec.Serializers.AiOSerializer.Messages.MTX._107.Response;
using CalreTec.Serializers.AiOSerializer.Messages.Response;

namespace CalreTec.FirmwareUpgrader.Devices.AiODevices.Features
{
    /// <summary>
    /// Receives the measurement results the device sends on its port and hands them to the parent
    /// device as MeasurementsResults.
    /// </summary>
    public class MeasurementResultsFeature : IDeviceFeature
    {
        private ISPPort _port;

        public AiODeviceBase Parent { get; set; }

        public ISPPort FeaturePort
        {
            set
            {
                _port?.Unregister(this);
                _port = value;
                _port.Register(this, typeof(MTXMeasurementResultsWithPPWMessage), OnResults, true);
                _port.Register(this, typeof(MTXMeasurementResultsWithPPWMessage_DD106DD108), OnResults, true);
            }
        }

        private void OnResults(object message)
        {
            // Parent must be set before any result arrives, or this line throws
            // NullReferenceException.
            Parent.OnMeasurementArrived(TypeMapper.Mapper.Map<MeasurementsResults>(message));
        }
    }
}
