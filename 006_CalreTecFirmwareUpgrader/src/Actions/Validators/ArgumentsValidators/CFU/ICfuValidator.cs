/*
 * Declares two validator interfaces with no members of their own: one over IHasCfuOptions alone,
 * the other over those options paired with IHasCfuProperties.
 */
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.Platforms.Device.Properties;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.CFU
{
    public interface ICfuValidator : IValidator<IHasCfuOptions>
    {
    }

    public interface ICfuSuitabilityValidator : IValidator<IHasCfuOptions, IHasCfuProperties>
    {
    }
}
