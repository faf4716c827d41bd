/*
 * Selects an options validator for an action based on the name of the source file that calls
 * GetValidator. Only the UpdateDeviceInformation action is mapped. It gets an
 * UpdateDeviceInformationValidator that chains the override, CFU, firmware and medical-subsystem
 * validators.
 */
using System;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Actions.Validators.Device;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.CFU;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Firmware;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.MedicalSubSysWithDD;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Override;
using CalreTec.Validation;
using System.IO;
using System.Runtime.CompilerServices;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators
{
    public static class ArgumentsValidatorsFactory
    {
        private const string UpdatedeviceinformationAction = "UpdateDeviceInformation";

        /// <summary>
        /// C# fills sourceFilePath with the caller's source path when the argument is omitted. For
        /// example, a call from ".../UpdateDeviceInformation.cs" yields the action name
        /// "UpdateDeviceInformation".
        /// </summary>
        public static IValidator<ArgumentsActionBase.Options> GetValidator([CallerFilePath] string sourceFilePath = "")
        {
            var actionName = Path.GetFileNameWithoutExtension(sourceFilePath);

            // An empty or whitespace name, which an explicit "" argument would produce, throws.
            if (string.IsNullOrWhiteSpace(actionName)) throw new Exception("Validator name is invalid: " + actionName + ".");

            // The match ignores case. Any other name throws NotSupportedException.
            if (actionName.Equals(UpdatedeviceinformationAction, StringComparison.OrdinalIgnoreCase))
                return GetUpdateDeviceInformationValidator();

            throw new NotSupportedException("Not supported validator for: " + actionName + " action.");
        }

        private static IValidator<ArgumentsActionBase.Options> GetUpdateDeviceInformationValidator()
        {
            return new UpdateDeviceInformationValidator(new CfuValidator(),
                new FirmwareValidator(),
                new MedicalSubSysWithDDValidator(),
                new OverrideValidator());
        }
    }
}
