/*
 * Switches an injected composite device into the DeviceMode named by the mode option.
 * ArgsValidationRule runs after base validation and requires the option to be non-blank and to
 * parse as a DeviceMode. PerformAsyncInternal parses it again, refuses a device currently in mode
 * None, and awaits the switch. Both the validation and the action use the same case-sensitive
 * parse, so a string that passed validation parses the same way at run time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CommandLine;
using GalaSoft.MvvmLight;
using MvvmValidation;
using CalreTec.Exceptions;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [global::System.Composition.Export(typeof(IArgumentsAction))]
    [global::System.Composition.ExportMetadata("Name", "Switch Device Mode")]
    [global::System.Composition.ExportMetadata("Type", typeof(SwitchDeviceModeAction))]
    public class SwitchDeviceModeAction : ArgumentsActionBase
    {
        public override string Name => ActionName;
        private const string ActionName = "Switch Device Mode";

        public SwitchDeviceModeAction()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var device = (CompositeDevice) SequentiallyInjectedObjects["CompositeDevice"].Get();

            // The device's current mode is checked before the option is read, so a device in None
            // fails even when the requested mode is valid.
            if (device.CurrentDeviceMode == DeviceMode.None) throw new OperationFailedException("Cannot change mode since device is in not supported mode for this operation.  Device mode: " + device.CurrentDeviceMode);

            var localOptions = (LocalOptions)ArgumentsStruct;

            // Enum.Parse throws on a name that is not a DeviceMode member and is case-sensitive,
            // so "AiO" works while "aio" is refused; the code relies on validation having accepted
            // the string.
            await device.SwitchMode((DeviceMode)Enum.Parse(typeof(DeviceMode), localOptions.Mode));

            return Object;
        }

        protected override async Task<RuleResult> ArgsValidationRule()
        {
            var result = await base.ArgsValidationRule();

            if (result.IsValid)
            {
                var localOptions = (LocalOptions)ArgumentsStruct;

                try
                {
                    // A null, empty or whitespace-only mode gets the "empty string" message.
                    if (!string.IsNullOrWhiteSpace(localOptions.Mode))
                    {
                        DeviceMode mode;
                        // Enum.TryParse also accepts a numeric string, so "5" passes here even if
                        // no member has that value. An unknown name returns invalid at once
                        // instead of through result.
                        if (!Enum.TryParse(localOptions.Mode, out mode)) return RuleResult.Invalid("Wrong mode, please see the help for supported modes.");
                    }
                    else result = RuleResult.Invalid("Mode cannot be an empty string.");
                }
                catch (ArgumentException e)
                {
                    // An ArgumentException raised during these checks becomes an invalid result
                    // carrying its message.
                    result = RuleResult.Invalid(e.Message);
                }
            }
            return result;
        }

        [Verb("SwitchDeviceModeAction")]
        public class LocalOptions : Options
        {
            /// <summary>
            /// AiO mode
            /// </summary>
            public const string AiOMode = "AiO";
            /// <summary>
            /// Firmware upgrade mode
            /// </summary>
            public const string CfuMode = "Cfu";

            private string _mode;
            [Option("mode", Required = true, HelpText = "Can be: AiO or Cfu")]
            public string Mode
            {
                get { return _mode; }
                set
                {
                    // An unchanged value returns early, so neither the option-changed event nor
                    // the property-changed event fires for repeats.
                    if (_mode == value) return;
                    _mode = value;
                    RaiseOptionChangedEvent(this, "mode", value);
                    RaisePropertyChanged(nameof(Mode));
                }
            }
        }
    }
}
