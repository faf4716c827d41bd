using System.Threading.Tasks;
using MvvmValidation;
using CalreTec.Platforms.Device;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.Device
{
    /// <summary>
    /// Contains all the validation for device against configuration. 
    /// </summary>
    public interface IConfigurationVsDeviceValidation
    {
        /// <summary>
        /// The result is a MvvmValidation RuleResult rather than a DataAnnotations
        /// ValidationResult.
        /// </summary>
        Task<RuleResult> ValidateConfigurationVsDevice(IDeviceInformation deviceInformation);
    }
}
