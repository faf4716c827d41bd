/*
 * Validates the options of the UpdateDeviceInformation action by running four injected validators
 * in a fixed order: override, CFU, firmware, then medical subsystem. It stops at the first failed
 * result.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.CFU;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Firmware;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.MedicalSubSysWithDD;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Override;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.Device
{
    internal class UpdateDeviceInformationValidator : IValidator<ArgumentsActionBase.Options>
    {
        private readonly ICfuValidator _cfuValidator;
        private readonly IFirmwareValidator _firmwareValidator;
        /// <summary>
        /// Holds the medical-subsystem validator used as the last step of the chain.
        /// </summary>
        private readonly IMedicalSubSysWithDDValidator _othersValidator;
        private readonly IOverrideValidator _overrideValidator;

        public UpdateDeviceInformationValidator(ICfuValidator cfuValidator,
            IFirmwareValidator firmwareValidator,
            IMedicalSubSysWithDDValidator othersValidator, IOverrideValidator overrideValidator)
        {
            _cfuValidator = cfuValidator;
            _firmwareValidator = firmwareValidator;
            _othersValidator = othersValidator;
            _overrideValidator = overrideValidator;
        }

        /// <summary>
        /// Virtual so a subclass can replace or extend the chain.
        /// </summary>
        public virtual ValidationResult Validate(ArgumentsActionBase.Options options)
        {
            // Throws InvalidCastException for options of any other action.
            var localOptions = (UpdateDeviceInformation.LocalOptions) options;

            // Override is checked first, so a malformed Override value is reported before any CFU
            // or firmware error.
            var result = _overrideValidator.Validate(localOptions);
            if (result != ValidationResult.Success)
            {
                return result;
            }

            result = _cfuValidator.Validate(localOptions);
            if (result != ValidationResult.Success)
            {
                return result;
            }

            result = _firmwareValidator.Validate(localOptions);
            if (result != ValidationResult.Success)
            {
                return result;
            }

            result = _othersValidator.Validate(localOptions);
            if (result != ValidationResult.Success)
            {
                return result;
            }

            return ValidationResult.Success;
        }
    }
}
