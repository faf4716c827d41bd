/*
 * Sends a shutdown request to a CFU device as one step of an action sequence, and has no arguments
 * to check. PerformAsyncInternal finds the device among the objects injected by earlier steps. It
 * prefers a composite device's model over a standalone CfuDeviceBase entry, writes a new request
 * to that device's port, and passes its input object on unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.IO.Ports.SP.CommonStructs;
using MvvmValidation;
using DSPShutdownRequest = CalreTec.IO.Ports.SP.CommonStructs.DeviceShutdownRequest;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [global::System.Composition.Export(typeof(IArgumentsAction))]
    [global::System.Composition.ExportMetadata("Name", "Device Shutdown")]
    [global::System.Composition.ExportMetadata("Type", typeof(DSPShutdownAction))]
    public class DSPShutdownAction : ArgumentsActionBase
    {
        public override string Name => ActionName;
        private const string ActionName = "Device Shutdown";

        public DSPShutdownAction()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            CfuDeviceBase cfuDevice = null;

            // The composite device key is checked first, so when both keys are injected the
            // composite's model is used and the standalone CfuDeviceBase entry is ignored.
            if (SequentiallyInjectedObjects.ContainsKey("CompositeDevice"))
            {
                var compdevice = (CompositeDevice)SequentiallyInjectedObjects["CompositeDevice"].Get();
                if (compdevice != null) cfuDevice = (CfuDeviceBase)compdevice.Model;
            }
            else if (SequentiallyInjectedObjects.ContainsKey("CfuDeviceBase"))
                    cfuDevice = (CfuDeviceBase)SequentiallyInjectedObjects["CfuDeviceBase"].Get();

            var request = new DSPShutdownRequest();
            await cfuDevice.Port.WriteAsync(request);
            // Returning the incoming object unchanged lets the next action in the sequence receive
            // what this one received.
            return Object;
        }

        /// <summary>
        /// There are no options, so validation always succeeds and the base argument parser is
        /// never called.
        /// </summary>
        protected override Task<RuleResult> ArgsValidationRule()
        {
            return Task.FromResult(RuleResult.Valid());
        }

        protected class LocalOptions : Options
        {
            public LocalOptions()
            {
                
            }
        }
    }
}
