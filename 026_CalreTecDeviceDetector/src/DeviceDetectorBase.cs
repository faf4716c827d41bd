/*
 * Detects device arrival and removal by running a hidden window's message loop on a background
 * task. The constructor blocks until that window has a handle. Registrations are marshalled onto
 * the window's thread, and messages on that thread are filtered against the registered class
 * GUIDs. Matches are queued for a second task, which raises DeviceArrived or DeviceRemoved on its
 * own thread, so handlers never run inside the window procedure. Dispose stops both tasks and
 * removes every registration.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalreTec.DeviceDetector.Helper;
using CalreTec.DeviceDetector.RegistrationAPIs;
using CalreTec.WinWrappers.DBT;
using CalreTec.WinWrappers.User32;
using static CalreTec.DeviceDetector.Helper.CommTypeHelper;

namespace CalreTec.DeviceDetector 
{
    public abstract class DeviceDetectorBase : IDisposable, IDeviceDetector
    {
        /// <summary>
        /// Queue item that pairs the kind of change with the header received from the window
        /// message.
        /// </summary>
        public class DeviceChanged
        {
            public ChangeType Type { get; }
            public DeviceChangedEventArgs DeviceDetails { get; }

            public DeviceChanged(DeviceDetectorBase.DeviceChanged.ChangeType type, DeviceChangedEventArgs deviceDetails)
            {
                DeviceDetails = deviceDetails;
                Type = type;
            }

            public enum ChangeType
            {
                Arrived,
                Removed
            }
        }

        /// <summary>
        /// Wakes the dispatch task after each enqueue. Several Sets before a wait collapse into one
        /// wake-up, so the task drains the whole queue each time.
        /// </summary>
        private readonly AutoResetEvent _autoResetEvent;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly ConcurrentQueue<DeviceChanged> _changedDevices;
        private readonly Task _deviceChangedTask;
        private readonly Task _detectorTask;

        // Devicenotificationinterface handle & ptr 
        protected ConcurrentDictionary<DevBroadcastHdr, IntPtr> RegisteredDevices;
        private HidenForm _hidenWindow;

        /// <summary>
        /// The base getter and setter throw NotSupportedException, so subclasses must override
        /// both.
        /// </summary>
        public virtual bool IsScanning
        {
            get => throw new NotSupportedException();
            protected set => throw new NotSupportedException();
        }

        public virtual int ScanningDuration
        {
            get => throw new NotSupportedException();
            protected set => throw new NotSupportedException();
        }

        public Dictionary<string, bool> OperationCommunication { get; set; }

        public event DeviceChangeEventHandler DeviceArrived;
        public event DeviceChangeEventHandler DeviceRemoved;
        public event DetectionFinishedEventHandler DetectionFinished;
        public event DetectionStateChangedEventHandler DetectionStatusChanged;

        protected DeviceDetectorBase()
        {
            RegisteredDevices = new ConcurrentDictionary<DevBroadcastHdr, IntPtr>();

            _changedDevices = new ConcurrentQueue<DeviceChanged>();
            _autoResetEvent = new AutoResetEvent(false);

            _cancellationTokenSource = new CancellationTokenSource();

            _deviceChangedTask = Task.Run(() =>
            {
                 // Dispatch loop: it sleeps until signalled, then raises one event per queued
                 // change until the queue is empty or Dispose cancels.
                 var token = _cancellationTokenSource.Token;

                while (!token.IsCancellationRequested)
                {
                    _autoResetEvent.WaitOne();

                    while (!_changedDevices.IsEmpty && !token.IsCancellationRequested)
                    {
                        // A failed dequeue just re-tests the loop condition.
                        if (!_changedDevices.TryDequeue(out var deviceChanged)) continue;

                        if (deviceChanged.Type == DeviceDetectorBase.DeviceChanged.ChangeType.Arrived)
                            DeviceArrived?.Invoke(this,
                                new  DeviceDetectedEventArgs(
                                    ((DevBroadcastDeviceinterface)deviceChanged.DeviceDetails.DeviceInterface)
                                    .dbcc_name));
                        else
                            DeviceRemoved?.Invoke(this,
                                new DeviceDetectedEventArgs(
                                    ((DevBroadcastDeviceinterface)deviceChanged.DeviceDetails.DeviceInterface)
                                    .dbcc_name));
                    }
                }
            });

            // WndProc is handed to the form so device messages reach CheckForRegisteredDevices on
            // the window's thread.
            _hidenWindow = new HidenForm(WndProc);

            var waitForHandle = new AutoResetEvent(false);
            _hidenWindow.HandleCreated += (sender, args) => waitForHandle.Set();

            // Application.Run gives the form its own message loop on a pool thread, and it returns
            // only when the form closes.
            _detectorTask = Task.Run(() =>
            {
                Application.Idle += OnApplicationIdle;
                Application.Run(_hidenWindow);
            });

            // Blocks the constructor until the window handle exists, because RegisterDeviceHdr
            // uses it and calls Invoke on the form.
            waitForHandle.WaitOne();

            // Marks USB as supported in the shared static table, once per constructed detector.
            CommTypeHelper.GetSupportedCommTypes[CommType.USB] = new CommAttributs(true);
        }

        public void Add(IDeviceDetector deviceDetector)
        {
            throw new NotSupportedException();
        }

        public virtual void StartScan()
        {
            throw new NotImplementedException();
        }

        public virtual void StopScan()
        {
            throw new NotImplementedException();
        }

        public virtual void Register(IRegistable registrationData)
        {
            throw new NotImplementedException();
        }

        public virtual void Unregister(IRegistable registrationData)
        {
            throw new NotImplementedException();
        }

        public void UnregisterAll()
        {
            // Unregisters each entry by its stored handle and removes it from the dictionary.
            foreach (var deviceHdr in RegisteredDevices) UnregisterDeviceHdr(deviceHdr.Key);
        }

        #region Dispose Pattern

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }

            // Runs for both the explicit and finalizer paths.
            UnregisterAll();

            if (_detectorTask != null)
            {
                // Cancel comes before Set so that, once the dispatch task wakes, it sees the
                // cancellation and leaves its loop.
                _cancellationTokenSource.Cancel();

                _autoResetEvent.Set();
                _deviceChangedTask.Wait();
            }


            if (_hidenWindow != null)
            {
                // Closing the form through Invoke ends Application.Run, so _detectorTask can
                // complete and the Wait below returns.
                if (_hidenWindow.InvokeRequired)
                    _hidenWindow.Invoke(new Action(() =>
                    {
                        _hidenWindow.Close();
                        _hidenWindow.Dispose();
                        _hidenWindow = null;
                    }));

                _detectorTask.Wait();
            }
        }

        ~DeviceDetectorBase()
        {
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Returns true without a second registration if an equal header is already in the
        /// dictionary.
        /// </summary>
        protected bool RegisterDeviceHdr(DevBroadcastHdr deviceHdr)
        {
            if (RegisteredDevices.ContainsKey(deviceHdr)) return true;

            // The size comes from the header's runtime type, so a derived filter such as
            // DevBroadcastDeviceinterface is marshalled at full length.
            deviceHdr.dbch_size = (uint)Marshal.SizeOf(deviceHdr);

            var deviceInfoPtr = Marshal.AllocHGlobal((int)deviceHdr.dbch_size);
            Marshal.StructureToPtr(deviceHdr, deviceInfoPtr, true);

            IntPtr handle = IntPtr.Zero;
            // Registration runs on the window's thread through Invoke, which blocks until the call
            // returns and handle is set.
            _hidenWindow.Invoke(new Action(() =>
            {
                handle = User32Wrapper.RegisterDeviceNotificationW(_hidenWindow.Handle,
                deviceInfoPtr, DeviceNotify.WindowHandle);
            }));

            // The unmanaged copy is needed only for the duration of the registration call.
            Marshal.FreeHGlobal(deviceInfoPtr);

            // A zero handle means the registration failed; nothing is stored and the caller
            // decides how to react.
            if (handle == IntPtr.Zero) return false;

            RegisteredDevices.TryAdd(deviceHdr, handle);
            return true;
        }

        protected void UnregisterDeviceHdr(DevBroadcastHdr deviceHdr)
        {
            if (RegisteredDevices.TryRemove(deviceHdr, out var handle))
                User32Wrapper.UnregisterDeviceNotificationW(handle);
        }

        protected virtual void DeviceArrivedHandler(DeviceChangedEventArgs args)
        {
            // A change is queued only if a subscriber exists at that moment. Changes seen with no
            // handlers attached are dropped, not replayed later.
            if (DeviceArrived != null)
            {
                _changedDevices.Enqueue(new DeviceChanged(DeviceChanged.ChangeType.Arrived, args));
                _autoResetEvent.Set();
            }
        }

        protected virtual void DeviceRemovedHandler(DeviceChangedEventArgs args)
        {
            if (DeviceRemoved != null)
            {
                _changedDevices.Enqueue(new DeviceChanged(DeviceChanged.ChangeType.Removed, args));
                _autoResetEvent.Set();
            }
        }
        
        protected virtual void OnDeviceArrived(IntPtr lParam)
        {
            throw new NotImplementedException();
        }

        protected virtual void OnDeviceRemoved(IntPtr lParam)
        {
            throw new NotImplementedException();
        }

        private void WndProc(ref System.Windows.Forms.Message m)
        {
            // Only messages with this code are inspected. WParam then separates arrival from
            // removal-complete, and any other value is ignored.
            if (m.Msg == 537)
            {
               if ((int)m.WParam == WindowsAPICodes.DBT_DEVICEARRIVAL)
                {
                    if (CheckForRegisteredDevices(m.LParam, out var deviceInfo))
                        DeviceArrivedHandler(new DeviceChangedEventArgs(deviceInfo));
                }
             else if (((int)m.WParam == WindowsAPICodes.DBT_DEVICEREMOVECOMPLETE))
            {
                    if (CheckForRegisteredDevices(m.LParam, out var deviceInfo))
                        DeviceRemovedHandler(new DeviceChangedEventArgs(deviceInfo));
                }
            }
        }

        private bool CheckForRegisteredDevices(System.IntPtr lParam, out DevBroadcastHdr deviceInfo)
        {
            deviceInfo = null;

            // Reads just the common header first to learn the device type before reading the
            // larger structure.
            var hdr = (DevBroadcastHdr)Marshal.PtrToStructure(lParam, typeof(DevBroadcastHdr));
            switch (hdr.dbch_devicetype)
            {
                case DbtDevtyp.DeviceInterface:
                    var device = (DevBroadcastDeviceinterface)Marshal.PtrToStructure(lParam,
                        typeof(DevBroadcastDeviceinterface));

                    // A message matches when any registered entry has the same class GUID. Every
                    // key is cast to DevBroadcastDeviceinterface, so all entries must be of that
                    // type.
                    if (RegisteredDevices.Count(pair => ((DevBroadcastDeviceinterface)pair.Key).dbcc_classguid == device.dbcc_classguid) > 0)
                    {
                        deviceInfo = device;
                        return true;
                    }

                    // Device-interface messages with no matching GUID fall through to return
                    // false; other device types return false at once.
                    break;
                
                default:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// On each idle pass the form is shown if hidden, and hidden if visible. The handler
        /// detaches itself once it hides the form, so it stops reacting to later idle passes.
        /// </summary>
        private void OnApplicationIdle(object sender, EventArgs args)
        {
            if (_hidenWindow.Visible)
            {
                _hidenWindow.Invoke(new Action(() =>
                _hidenWindow.Hide()));
                Application.Idle -= OnApplicationIdle;
            }
            else if (_hidenWindow.Visible == false)
            {
                _hidenWindow.Invoke(new Action(() =>
                _hidenWindow.Show()));
            
            }
        }
    }
}
