/*
 * Checks options for the UpdateDeviceInformation action against what the connected device reports.
 * The CFU check runs first, then the firmware check, and the first failed result is returned. If
 * no CFU or firmware option is given, there is nothing to compare and validation passes.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.CFU;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Firmware;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.FirmwareUpgrader.WCF.Types;
using CalreTec.Platforms.Device;
using CalreTec.Platforms.Device.Properties;
using CalreTec.Validation;
using MvvmValidation;
using Newtonsoft.Json;
using System.ServiceModel;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.Device
{
    public class DeviceToConfigurationSuitabilityValidator : IValidator<ArgumentsActionBase.Options, IDeviceInformation>
    {
        private readonly ICfuSuitabilityValidator _cfuSuitabilityValidator;
        private readonly IFirmwareSuitabilityValidator _firmwareSuitabilityValidator;

        public DeviceToConfigurationSuitabilityValidator(ICfuSuitabilityValidator cfuSuitabilityValidator,
            IFirmwareSuitabilityValidator firmwareSuitabilityValidator)
        {
            _cfuSuitabilityValidator = cfuSuitabilityValidator;
            _firmwareSuitabilityValidator = firmwareSuitabilityValidator;
        }

        public ValidationResult Validate(ArgumentsActionBase.Options options, IDeviceInformation deviceInformation)
        {
            // Options must be UpdateDeviceInformation.LocalOptions, and deviceInformation must
            // implement both property interfaces used below. Otherwise the casts throw
            // InvalidCastException.
            var localOptions = (UpdateDeviceInformation.LocalOptions) options;

            // All four CFU and firmware fields blank means nothing to compare, so the device is
            // not inspected.
            if (EmptyOptions(localOptions))
            {
                return ValidationResult.Success;
            }

            var result = _cfuSuitabilityValidator.Validate(localOptions, (IHasCfuProperties) deviceInformation);
            // ValidationResult.Success is null, so this reference comparison separates success
            // from any failure object.
            if (result != ValidationResult.Success)
            {
                return result;
            }

            result = _firmwareSuitabilityValidator.Validate(localOptions, (IHasFirmwareProperties) deviceInformation);
            if (result != ValidationResult.Success)
            {
                return result;
            }

            return ValidationResult.Success;
        }

        /// <summary>
        /// True only when all four fields are null, empty or whitespace. A single filled field
        /// triggers both checks.
        /// </summary>
        private bool EmptyOptions(UpdateDeviceInformation.LocalOptions localOptions)
        {
            if (string.IsNullOrWhiteSpace(localOptions.CfuVersion) &&
                string.IsNullOrWhiteSpace(localOptions.CfuType) &&
                string.IsNullOrWhiteSpace(localOptions.FirmwareType) &&
                string.IsNullOrWhiteSpace(localOptions.FirmwareVersion))
            {
                return true;
            }

            return false;
        }
    }
}
