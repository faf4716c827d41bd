/*
 * Asks the model of the injected composite device to refresh its device information, then
 * completes at once and passes its input object on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CommandLine;
using GalaSoft.MvvmLight;
using MvvmValidation;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [global::System.Composition.Export(typeof(IArgumentsAction))]
    [global::System.Composition.ExportMetadata("Name", "Refresh Device Information")]
    [global::System.Composition.ExportMetadata("Type", typeof(RefreshDeviceInformationAction))]
    public class RefreshDeviceInformationAction : ArgumentsActionBase
    {
        public override string Name => ActionName;
        private const string ActionName = "Refresh Device Information";

        public RefreshDeviceInformationAction()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var device = (CompositeDevice) SequentiallyInjectedObjects["CompositeDevice"].Get();

            // Nothing returned by RefreshDeviceInformation is awaited, so this action finishes as
            // soon as the call returns. The token is handed to the model rather than checked here.
            device.Model.RefreshDeviceInformation(token);

            // SetResult makes an already-completed task carrying Object, the same result an async
            // method returning Object would give.
            var tcp = new TaskCompletionSource<object>();
            tcp.SetResult(Object);
            return tcp.Task; 
        }

        protected class LocalOptions : Options
        {
            public LocalOptions()
            {
                
            }
        }
    }
}
