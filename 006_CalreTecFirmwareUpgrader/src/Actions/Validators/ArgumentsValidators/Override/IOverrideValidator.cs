/*
 * Validates override options and exposes, through IsOverride, whether an override is in effect.
 */
using CalreTec.Validation;
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Override
{
    public interface IOverrideValidator : IValidator<IHasOverrideOptions>
    {
        bool IsOverride { get; }
    }
}
