/*
 * Declares the handler that delivers a MeasurementsResults object with its sender.
 */
using CalreTec.FirmwareUpgrader.Types.MeasurementResultsData;

namespace CalreTec.FirmwareUpgrader.Types.SDK_APIs
{
    public delegate void MeasurementArrivedEventHandler(object sender, MeasurementsResults message);
}
