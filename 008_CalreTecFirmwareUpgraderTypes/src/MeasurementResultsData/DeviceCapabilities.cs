/*
 * Carries clinical-parameter capabilities as a raw byte array, null until set.
 */
namespace CalreTec.FirmwareUpgrader.Types.MeasurementResultsData
{
    public class DeviceCapabilities
    {
        public byte[] ClinicalParamsCapabilities { get; set; }
    }
}
