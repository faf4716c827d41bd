/*
 * A validator interface over IHasModelOptions, adding no members of its own.
 */
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Model
{
    public interface IModelValidator : IValidator<IHasModelOptions>
    {
    }
}
