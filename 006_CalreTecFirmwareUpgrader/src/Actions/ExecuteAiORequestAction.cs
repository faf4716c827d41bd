/*
 * Switches a composite device into AiO mode and runs one AiO request chosen by name in the
 * action's arguments. ArgsValidationRule resolves that name against the message types catalogued
 * from the assembly that defines SwitchModeOfOperationRequestMessage. It accepts only
 * InitializeSecuredDSPRequest and stores a new instance in _request. PerformAsyncInternal then
 * sends that instance and expects a SecuredDSPMessage reply, so validation has to succeed first or
 * _request is still null.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.Serializers.AiOSerializer;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Factory;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Request;
using CalreTec.Serializers.AiOSerializer.Serializers;
using CommandLine;
using MvvmValidation;
using CalreTec.Exceptions;
using SecuredDSPMessage = CalreTec.Serializers.AiOSerializer.Messages.Common.Response.SecuredDSPMessage;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [global::System.Composition.Export(typeof(IArgumentsAction))]
    [global::System.Composition.ExportMetadata("Name", "Execute AiO Request")]
    [global::System.Composition.ExportMetadata("Type", typeof(ExecuteAiORequestAction))]
    public class ExecuteAiORequestAction : ArgumentsActionBase
    {
        public override string Name => ActionName;
        private const string ActionName = "Execute AiO Request";
        /// <summary>
        /// Set only by ArgsValidationRule; holds the request instance that PerformAsyncInternal
        /// sends.
        /// </summary>
        private object _request;

        public ExecuteAiORequestAction()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var device = (CompositeDevice)SequentiallyInjectedObjects["CompositeDevice"].Get();

            // A device in mode None is refused before any switch is tried; any other mode goes on
            // to the switch to AiO.
            if (device.CurrentDeviceMode == DeviceMode.None) throw new OperationFailedException("Cannot change mode since device is in not supported mode for this operation.  Device mode: " + device.CurrentDeviceMode);

            // The switch is awaited before ExecuteRequest, so the request is sent only after
            // SwitchMode's task has completed.
            await device.SwitchMode(DeviceMode.AiO);
            await device.ExecuteRequest(_request, typeof(SecuredDSPMessage));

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
                    Assembly requestbaseAssembly = Assembly.GetAssembly(typeof(SwitchModeOfOperationRequestMessage));
                    IAiOMessageTypes aioFactory = new AiOMessageTypesFactory().CreateInstance(AiOFactoryId.SwitchMode);
                    aioFactory.AddCatalog(requestbaseAssembly);
                    // The lookup compares against each type's short Name only, so the argument
                    // must be a class name such as InitializeSecuredDSPRequest. FirstOrDefault
                    // takes the first match if several catalogued types share a name.
                    IAiOMessageTypeMetadata request = aioFactory.Types.FirstOrDefault(item => item.T.Name == localOptions.Request);
                    if (request == null) return RuleResult.Invalid("The request is not valid.");
                    // Even a type found in the catalog fails validation unless it is exactly
                    // InitializeSecuredDSPRequest; the error names the rejected type.
                    if (request.T != typeof(InitializeSecuredDSPRequest)) return RuleResult.Invalid("Not supported request: " + request.T.Name);
                    // Each successful validation creates a new instance and replaces any earlier
                    // one held in _request.
                    _request = Activator.CreateInstance(request.T);
                }
                catch (ArgumentException e)
                {
                    // An ArgumentException from building the catalog or creating the instance
                    // becomes an invalid result with its message; other exceptions propagate.
                    result = RuleResult.Invalid(e.Message);
                }
            }
            return result;
        }

        [Verb("ExecuteAiORequestAction")]
        public class LocalOptions : Options
        {
            private string _request;

            [Option("rqst", Required = true, HelpText = "Can be one of the AiO supported request or requests IDs.  For example: \"SwitchModeOfOperation\" or \"SwitchModeOfOperationRequestMessage\"")]
            public string Request
            {
                get { return _request; }
                set
                {
                    // An unchanged value returns early, so neither the option-changed event nor
                    // the property-changed event fires for repeats.
                    if (_request == value) return;
                    _request = value;
                    RaiseOptionChangedEvent(this, "rqst", value);
                    RaisePropertyChanged(nameof(Request));
                }
            }
        }
    }
}
