/*
 * Validates the medical-subsystem options, currently accepting every input.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.MedicalSubSysWithDD
{
        internal class MedicalSubSysWithDDValidator : IMedicalSubSysWithDDValidator
        {
            public ValidationResult Validate(IHasMedicalSubSysWithDDOptions arguments)
            {
                // No checks are made, so this step in the device-information chain never fails.
                return ValidationResult.Success;
            }
        }
}
