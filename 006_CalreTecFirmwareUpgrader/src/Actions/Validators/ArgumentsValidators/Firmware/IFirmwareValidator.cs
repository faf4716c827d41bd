/*
 * Declares two validator interfaces with no members of their own: one over IHasFirmwareOptions
 * alone, the other over those options paired with IHasFirmwareProperties.
 */
using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
using CalreTec.Platforms.Device.Properties;
using CalreTec.Validation;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Firmware
{
    public interface IFirmwareValidator : IValidator<IHasFirmwareOptions>
    {
    }

    public interface IFirmwareSuitabilityValidator : IValidator<IHasFirmwareOptions, IHasFirmwareProperties>
    {
    }
}
