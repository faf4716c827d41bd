using System;
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.Types.Enums;
using CalreTec.FirmwareUpgrader.Types.MeasurementResultsData;
using CalreTec.Platforms.Device;

namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    /// <summary>
    /// Commands return tasks, and measurement data arrives through MeasurementArrived rather than
    /// as a return value.
    /// </summary>
    public interface IOPSWDevice
    {
        #region Properties

        /// <summary>
        /// IsOpen used to detected if OPSW Device is open
        /// </summary>
        bool IsOpen { get; }

        IDeviceInformation DeviceInformation { get; }

        /// <summary>
        /// Capabilities come as raw bytes whose layout is not defined in this interface.
        /// </summary>
        DeviceCapabilities DeviceCapabilities { get; }

        #endregion

        #region Commands

        /// <summary>
        /// Call it to trigger Measurement on OPSW device.
        /// Use callback functions to get informed about status and new data.
        /// </summary>
        Task StartMeasurement();

        /// <summary>
        /// Call it to Stop Measurement on OPSW device.
        /// Use callback functions to get informed about status and new data.
        /// </summary>
        Task StopMeasurement();

        /// <summary>
        /// Call it to get Battery Status.
        /// Event that indicate that Battery Status have been arrived will be fired.
        /// </summary>
        Task<ushort> GetBatteryStatus();

        /// <summary>
        /// Call it to get Arm cuff size from OPWS device.
        /// Event that indicate that Arm cuff size have been arrived will be fired.
        /// </summary>
        Task<AiOTypesEnums.ArmCuff> GetArmCuffSize();

        /// <summary>
        /// Call it set Arm cuff size to OPSW device.
        /// </summary>
        /// <param name="size">value according AiOTypesEnums.ArmCuff enumerator</param>
        Task SetArmCuffSize(AiOTypesEnums.ArmCuff size);

        #endregion

        #region Events

        /// <summary>
        /// Event that indicate change measurements status for instance:
        /// started, stopped, etc.
        /// </summary>
        event MeasurementsStatusChangedEventHandler MeasurementsStatusChanged;

        /// <summary>
        /// Event that indicate measurements has stated
        /// </summary>
        [Obsolete("Event MeasurementStarted is deprecated, use event MeasurementsStatusChanged instead.")]
        event MeasurementsStatusEventHandler MeasurementStarted;

        /// <summary>
        /// Event that indicate measurements has stopped
        /// </summary>
        [Obsolete("Event MeasurementStopped is deprecated, use event MeasurementsStatusChanged instead.")]
        event MeasurementsStatusEventHandler MeasurementStopped;

        /// <summary>
        /// Event that measurement data has arrived to the PC
        /// Event used to notify UIApp that the new measurement data has arrived
        /// </summary>
        event MeasurementArrivedEventHandler MeasurementArrived;

        #endregion
    }
}
