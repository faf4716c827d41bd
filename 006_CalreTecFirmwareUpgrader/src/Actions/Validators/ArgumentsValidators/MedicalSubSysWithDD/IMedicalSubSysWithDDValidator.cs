/*
 * A validator interface over IHasMedicalSubSysWithDDOptions, adding no members of its own.
 */
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.MedicalSubSysWithDD
{
    public interface IMedicalSubSysWithDDValidator : IValidator<IHasMedicalSubSysWithDDOptions>
    {
    }
}
