/*
 * Carries a maximum device count given on the command line and exposes it through MaxDeviceCount.
 * Performing the action does nothing except pass its input on. The count text is checked when the
 * option is set, then parsed to an int during argument validation.
 */
using System;
using System.Composition;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CalreTec.Actions;
using CommandLine;
using MvvmValidation;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [Export(typeof (IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof (DeviceCountAction))]
    public class DeviceCountAction : ArgumentsActionBase
    {
        private const string ActionName = "Device Count";

        /// <summary>
        /// Filled in by ArgsValidationRule, not by the parser, and excluded from XML serialization.
        /// </summary>
        [XmlIgnore]
        public int MaxDeviceCount { get; private set; }

        /// <summary>
        ///     Gets the action name
        /// </summary>
        public override string Name
        {
            get { return ActionName; }
        }

        /// <summary>
        ///     DeviceCountAction's ctor.
        /// </summary>
        public DeviceCountAction()
        {
            ArgumentsStruct = new LocalOptions();

            OnObjectCreated();
        }

        /// <summary>
        /// No work at run time: the input object is returned as an already completed task.
        /// </summary>
        protected override Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var task = new TaskCompletionSource<object>();
            task.SetResult(Object);
            return task.Task;
        }

        protected override async Task<RuleResult> ArgsValidationRule()
        {
            var result = await base.ArgsValidationRule();

            if (!result.IsValid)
            {
                return result;
            }

            // Reached only after the base rules have passed; for an option value of "25", this
            // sets MaxDeviceCount to 25.
            MaxDeviceCount =
                int.Parse(((LocalOptions)ArgumentsStruct).MaxDeviceCount);

            return result;
        }

        [Verb("DeviceCountAction")]
        // ReSharper disable once ClassCanBeSealed.Global
        public class LocalOptions : Options
        {
            private string _maxDeviceCount;

            [Option("maxCount", Required = true,
               HelpText = "Maximum device count to program")]
            public string MaxDeviceCount
            {
                get { return _maxDeviceCount; }
                set
                {
                    _maxDeviceCount = value;

                    RaiseOptionChangedEvent(this, "maxCount", value);

                    Validator.Validate(() => MaxDeviceCount);
                }
            }

            /// <summary>
            /// The rule accepts text that parses as an unsigned 32-bit integer: "0" and "12" pass,
            /// while "-3", "1.5" and "ten" produce the invalid message.
            /// </summary>
            public LocalOptions()
            {
                Validator.AddRule(
                    () => MaxDeviceCount,
                    () =>
                    {
                        uint count;

                        if (!UInt32.TryParse(MaxDeviceCount, NumberStyles.Integer, null, out count))
                            return
                                RuleResult.Invalid(
                                    $"Device count of {MaxDeviceCount} invalid, must be possitive integer");

                        return RuleResult.Valid();
                    });
            }
        }
    }
}
