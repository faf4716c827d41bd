/*
 * Shared run logic for actions that edit device information. Perform takes the composite device
 * from the injected objects and works on the clone of its current information. It then validates
 * the arguments, lets the subclass check and fill in the clone, and sends the clone to the device
 * model. GetDeviceInformation runs the same filling step on a fresh object without touching any
 * device.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.Platforms.Device;
using MvvmValidation;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    public abstract class DeviceInformationActionBase : ArgumentsActionBase, IDeviceInformationProvider
    {
        protected DeviceInformationActionBase()
        {
        }

        [XmlIgnore]
        public IDeviceInformation VersionInformation { get; protected set; }

        public IDeviceInformation GetDeviceInformation()
        {
            var version = new DeviceInformation();
            SetDeviceInformation(version);
            return version;
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            // Requires an object registered under the CompositeDevice key; the cast throws if that
            // entry holds another type.
            var device =
                (CompositeDevice) SequentiallyInjectedObjects["CompositeDevice"].Get();

            VersionInformation = (IDeviceInformation) ((ICloneable)device.DeviceInformation).Clone();

            var validationResult = await ArgsValidationRule();

            if (!validationResult.IsValid)
            {
                // Errors are joined with a dot after each one, so the errors "A" and "B" become
                // "A.B.".
                string err = validationResult.Errors.Aggregate(string.Empty,
                    (current, error) => current + error + ".");
                throw new ValidationException(err);
            }
            ValidateDurringProgram();

            // Runs after validation, so the options are applied to the clone only when every rule
            // passed.
            SetDeviceInformation(VersionInformation);
            
            // The model must be a CfuDeviceBase. The update is given CancellationToken.None rather
            // than the token passed to this method.
            await ((CfuDeviceBase) device.Model).UpdateDeviceInformation(VersionInformation, CancellationToken.None);

            return Object;
        }

        protected abstract void ValidateDurringProgram();

        protected abstract void SetDeviceInformation(CalreTec.Platforms.Device.IDeviceInformation deviceInformation);

        /// <summary>
        /// Null, empty and whitespace-only values skip the setter entirely.
        /// </summary>
        protected void SetDeviceInformationProperty(string propertyValue, Action setAction)
        {
            if (!string.IsNullOrWhiteSpace(propertyValue))
                setAction();
        }

        protected override Task ValidateBeforeRun()
        {
            return Task.FromResult(0);
        }
    }
}
