/*
 * Puts the device behind an injected composite device into firmware-upgrade mode by sending a
 * SetFuModeRequest with Mode 1 and waiting for the matching SetFuModeResponse. A port registration
 * delivers the response to a callback, while a five-second timer races it. Whichever fires first
 * stops the timer and sets the shared event the method waits on. A timeout raises
 * TimeoutException, and a response with error text raises CfuDeviceException. The finally block
 * stops the timer and removes the registration on every exit path.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using CalreTec.Actions;
using CalreTec.Extensions;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.SP.CommonStructs;
using CommandLine;
using MvvmValidation;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [global::System.Composition.Export(typeof(IArgumentsAction))]
    [global::System.Composition.ExportMetadata("Name", "Set FU Mode")]
    [global::System.Composition.ExportMetadata("Type", typeof(SetFUModeAction))]
    public class SetFUModeAction : ArgumentsActionBase
    {
        public override string Name => ActionName;
        private const string ActionName = "Set FU Mode";

        public SetFUModeAction()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var device = (CompositeDevice)SequentiallyInjectedObjects["CompositeDevice"].Get();
            // Interval is in milliseconds, so 5000 gives the device five seconds to answer.
            var timeoutTimer = new System.Timers.Timer { Interval = 5000 };
            var isTimeout = false;

            try
            {
                var mre = new ManualResetEventSlim(false);

                // isTimeout is set before mre, so once the wait ends the flag tells a timeout
                // apart from a response.
                timeoutTimer.Elapsed += (sender, args) =>
                {
                    timeoutTimer.Stop();
                    isTimeout = true;
                    mre.Set();
                };

                object response = null;

                Action<object> callback = o =>
                {
                    timeoutTimer.Stop();//Stop the timer immediately after receiving a response
                    response = o;
                    mre.Set();
                };

                // Registering before WriteAsync means a response that arrives straight after the
                // write still reaches the callback.
                device.Model.Port.Register(this, typeof (SetFuModeResponse), callback, true);

                var request = new SetFuModeRequest { Mode = 1 };
                await device.Model.Port.WriteAsync(request);


                // The timer starts only after the write completes, so the time spent writing is
                // not counted against the five seconds.
                timeoutTimer.Start();

                // mre is set only by the timer handler or the response callback, so one of them
                // ends this wait.
                await mre.WaitHandle.WaitOneAsync(-1);

                // Cancellation is checked only after the wait ends; a cancelled token does not cut
                // the wait short.
                token.ThrowIfCancellationRequested();

                if (isTimeout) throw new TimeoutException("The operation has timed out");

                // The response is read as SPMsgErrorable, and any non-empty ErrorInfo is passed on
                // inside a CfuDeviceException.
                if (!string.IsNullOrEmpty(((SPMsgErrorable) response).ErrorInfo))
                {
                    var erroMsg = "Set FU mode failed: " + ((SPMsgErrorable) response).ErrorInfo;
                    throw new CfuDeviceException(erroMsg);
                }

                return Object;
            }
            finally
            {
                timeoutTimer.Stop();
                device.Model.Port.Unregister(this, typeof(SetFuModeResponse));
            }
        }

        protected override Task<RuleResult> ArgsValidationRule()
        {
            return Task.FromResult(RuleResult.Valid());
        }

        /// <summary>
        /// Returns a completed task, so no pre-run check is done for this action.
        /// </summary>
        protected override Task ValidateBeforeRun()
        {
            return Task.FromResult(0);
        }

        [Verb("SetFUModeAction")]
        protected class LocalOptions : Options
        {
            public LocalOptions()
            {
                
            }
        }
    }
}
