/*
 * Runs one firmware programming pass through a device manager from a configuration file and
 * forwards progress to reporters supplied by the caller. Initialize hands off to the manager only
 * when it is not yet initialized. ProgramAsync checks the path and loads the configuration into
 * the manager. It then subscribes to progress changes on the manager and on each device, and
 * awaits the manager's programming. It returns only after every progress value it reported has
 * been raised. The finally block removes all subscriptions whatever the outcome, and disposing
 * this object disposes the manager.
 */
using CalreTec.Logging.ContextData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using CalreTec.Exceptions;
using CalreTec.Exceptions.Exceptions.CalreTecExceptions;
using CalreTec.Logging;
using Microsoft.Extensions.Logging;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.Threading;
using CalreTec.Extensions;

namespace CalreTec.FirmwareUpgrader.Manager {
	public class CfuProgrammer : ICfuProgrammer, IDisposable {
		private readonly IProgramConfigurationFactory _configurationFactory;
		private readonly ILogger<CfuDeviceManagerProfessional> _logger;
		private readonly ICfuDeviceManager _programManager;
		/// <summary>
		/// Reads the manager's device collection on each access.
		/// </summary>
		public int DeviceCount => _programManager.Devices.Count;
		public CfuProgrammer(ILogger<CfuDeviceManagerProfessional> logger, ICfuDeviceManager<CfuDeviceManagerProfessional> programManager, IProgramConfigurationFactory configurationFactory) {
			_logger = logger;
			_programManager = programManager;
			_configurationFactory = configurationFactory;
		}
		
		/// <summary>
		/// Returns an already completed task when the manager reports it is initialized, so
		/// repeated calls do not initialize it again.
		/// </summary>
		public Task Initialize() {
			if (_programManager.IsInitialized) {
				return Task.FromResult(0);
			}
			return _programManager.Initialize();
		}

		public async Task<ProgramResult> ProgramAsync(string configurationFile, ICProgress<KeyValuePair<string, Tuple<string, int>>> itemProgress, ICProgress<int> totalProgress, CancellationToken token) {
			var itemsEventHandlers = new Dictionary<CfuDeviceBase, PropertyChangedEventHandler>();
			PropertyChangedEventHandler totalProgressHandler = null;
			EventHandler<int> totalProgressEventHandler = null;
			EventHandler<KeyValuePair<string, Tuple<string, int>>> itemProgressEventHandler = null;
			// Captures the cancellation state at entry; this context is attached to every log
			// entry below.
			var contextData = new ContextData(new {configurationFile, isCanceled = token.IsCancellationRequested});
			try {
				_logger.LogInformation("Operation started. {@ContextData}.", contextData);
				// A token already cancelled throws here, and the outer catch logs it at
				// information level.
				token.ThrowIfCancellationRequested();
				// An empty string also produces ArgumentNullException, not an argument-format
				// error.
				if (String.IsNullOrEmpty(configurationFile)) {
					var e = new ArgumentNullException(nameof(configurationFile));
					contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
					_logger.LogError("{@ContextData}.", contextData);
					throw e;
				}
				if (!File.Exists(configurationFile)) {
					var e = new ArgumentFileNotFoundException("File not found: " + configurationFile + ".", nameof(configurationFile));
					contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
					_logger.LogError("{@ContextData}.", contextData);
					throw e;
				}
				try {
					// The static path is set before Load and stays set even if Load throws.
					ProgramConfiguration.ConfigurationFilePath = configurationFile;
					_programManager.Configuration = _configurationFactory.Load(configurationFile);
				} catch (Exception e) {
					contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
					_logger.LogError("{@ContextData}.", contextData);
					OnError(e);
					throw;
				}

				// The initial count of 1 stands for the programming call and is released by the
				// Signal after it. Each Report adds one count and each ProgressChanged releases
				// one. For example, two reports raise the count to 3; two ProgressChanged events
				// plus that final Signal bring it to 0 and end the wait.
				var progressEventsCount = new CountdownEvent(1);
				if (totalProgress != null) {
					totalProgressHandler = (sender, args) => {
						var mgr = (ICfuDeviceManager) sender;
						if (args.PropertyName == nameof(ICfuDeviceManager.Progress)) {
							// The count is added before Report so that a ProgressChanged raised
							// during Report cannot release a count that was never added.
							progressEventsCount.AddCount();
							totalProgress.Report(mgr.Progress);
						}
					};
					totalProgressEventHandler = (sender, value) => progressEventsCount.Signal();
					totalProgress.ProgressChanged += totalProgressEventHandler;
					_programManager.PropertyChanged += totalProgressHandler;
				}
				if (itemProgress != null) {
					var itemProgressHandler = new PropertyChangedEventHandler((sender, args) => {
						// Locking on the reporter serializes events coming from different devices.
						lock (itemProgress) {
							var item = (CfuDeviceBase) sender;
							if (args.PropertyName == nameof(CfuDeviceBase.Progress)) {
								progressEventsCount.AddCount();
								// Each item is keyed by device serial number, and its name is
								// always "NoName".
								itemProgress.Report(new KeyValuePair<string, Tuple<string, int>>(item.DeviceInformation.SerialNumber, new Tuple<string, int>("NoName", item.Progress)));
							}
						}
					});
					itemProgressEventHandler = (sender, value) => progressEventsCount.Signal();
					itemProgress.ProgressChanged += itemProgressEventHandler;
					// Only devices listed at this moment are subscribed.
					foreach (var cfuDevice in _programManager.CfuDevices) {
						// Each device gets its own delegate, stored so the finally block can
						// detach exactly that one.
						var evt = new PropertyChangedEventHandler(itemProgressHandler.Invoke);
						itemsEventHandlers.Add(cfuDevice, evt);
						cfuDevice.PropertyChanged += evt;
					}
				}
				var result = await _programManager.ProgramAsync(token);
				progressEventsCount.Signal();
				// Waits until every reported progress value has been raised before the result is
				// returned.
				await progressEventsCount.WaitHandle.WaitOneAsync(-1);
				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
				return result;
			} catch (Exception e) {
				// Cancellation is logged as information and skips OnError, while other failures
				// are logged as errors.
				if (e is OperationCanceledException) {
					contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
					_logger.LogInformation("{@ContextData}.", contextData);
				} else {
					contextData = contextData.ChangeContextData(errorInfo: LogHelper.GetLogError(e));
					_logger.LogError(e, "{@ContextData}.", contextData);
					OnError(e);
				}
				throw;
			} finally {
				if (totalProgress != null) totalProgress.ProgressChanged -= totalProgressEventHandler;
				if (itemProgress != null) itemProgress.ProgressChanged -= itemProgressEventHandler;
				// This runs even without a total reporter; the handler is then null, and removing
				// a null handler has no effect.
				_programManager.PropertyChanged -= totalProgressHandler;
				foreach (var handler in itemsEventHandlers)
					handler.Key.PropertyChanged -= handler.Value;
			}
		}

		private void OnError(Exception exp, [System.Runtime.CompilerServices.CallerMemberName] String callerMemberName = null, [System.Runtime.CompilerServices.CallerFilePath] String callerFilePath = null, [System.Runtime.CompilerServices.CallerLineNumber] Int32 callerLineNumber = 0) {
		}
		public class ProgramItem {
			public IProgress<Tuple<string, int>> Progress { get; set; }
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		~CfuProgrammer() {
			Dispose(false);
		}

		/// <summary>
		/// Only the Dispose() path disposes the manager; the finalizer passes false and leaves the
		/// manager alone.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				_programManager?.Dispose();
			}
		}
	}
}
