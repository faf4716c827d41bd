/*
 * Validates a flash request, then creates one ISfhFlasher per serial port through GetFlasher,
 * configures each with the shared SFH path, its own port settings and a size-based timeout, and
 * relays their events upward. Progress is averaged over all flashers, errors are kept per port in
 * LastError, and Finished is raised once no flasher reports InProcess. The _starting flag, guarded
 * by _lockObject, holds that completion check back while flashers are being started, so it runs
 * once after the start loop. Abort stops every registered flasher and clears InProcess.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Exceptions;
using Microsoft.Extensions.Logging;
using CalreTec.Extensions;
using CalreTec.IO.Ports;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using CalreTec.Dictionary.Resources;
using CalreTec.Reflection;
using CalreTec.WPF.Localization;

namespace CalreTec.TIBootAndFlash
{
	public abstract class SpSfhFlasherBase : ISerialProgram
	{
		public string[] Ports { get; private set; }

		public bool InProcess { get; set; }
		public int Progress { get; set; }
		public Dictionary<string, Exception> LastError { get; set; }

		public event EventHandler ProgressChanged;
		public event EventHandler Error;
		public event EventHandler Done;
		public event EventHandler Finished;
		public event EventHandler ResetTargetRequired;
		public event EventHandler ResetDone;

		private readonly ILogger<SpSfhFlasherBase> _logger;
		private readonly object _lockObject = new object();
		/// <summary>
		/// Maps each port name to its flasher; Start clears and refills it, and the progress and
		/// completion handlers read it.
		/// </summary>
		private readonly Dictionary<string, ISfhFlasher> _registry;
		/// <summary>
		/// Template for every port: 115200 baud, no parity, 8 data bits, one stop bit; Start copies
		/// these values and replaces the port name for each flasher.
		/// </summary>
		private readonly SerialPortProperties _serialProps;
		private readonly string _sfhPath;
		/// <summary>
		/// Set only while Start is starting the flashers; the Done and Error handlers skip the
		/// Finished check while it is true.
		/// </summary>
		private bool _starting;

		protected abstract void CheckPorts(string[] ports, out string errorMsg, out Exception exc);
		protected abstract ISfhFlasher GetFlasher();
		protected abstract string GetSfhPath();

		protected SpSfhFlasherBase(ILogger<SpSfhFlasherBase> logger)
		{
			_logger = logger;
			_registry = new Dictionary<string, ISfhFlasher>();
			_serialProps = new SerialPortProperties("None", 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
			LastError = new Dictionary<string, Exception>();
			// Resolved once here, so every flasher created later gets the same SFH path.
			_sfhPath = GetSfhPath();
		}

		public void Start(string binaryFileName, string[] ports)
		{
			_logger.LogDebug(WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Starting)) + " " + nameof(ISfhFlasher));
			_logger.LogDebug(WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Validating_arguments)));

			Exception exc = null;
			string errorMsg = null;

			// The first problem found wins, in this order: already in process, null ports, empty
			// ports, the subclass port check, then an empty or missing binary file. The English
			// text is logged, the localized text goes into the thrown exception.
			if (InProcess)
			{
				errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Already_in_process));
				exc = new AlreadyInProcessException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Already_in_process)));
			}
			else if (ports == null)
			{
				errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Can_t_be_a_null));
				exc = new ArgumentException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Can_t_be_a_null)), nameof(ports));
			}
			else if (ports.Length == 0)
			{
				errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Can_t_be_a_zero_length));
				exc = new ArgumentException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Can_t_be_a_zero_length)), nameof(ports));
			}
			else
			{
				CheckPorts(ports, out errorMsg, out exc);
			}

			if (exc == null)
			{
				if (string.IsNullOrEmpty(binaryFileName))
				{
					errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.String_can_t_be_null_or_empty));
					exc = new ArgumentException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.String_can_t_be_null_or_empty)), nameof(binaryFileName));
				}
				else if (!File.Exists(binaryFileName))
				{
					errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.File_doesn_t_exists));
					exc = new ArgumentException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.File_doesn_t_exists)), nameof(binaryFileName));
				}
			}

			if (exc != null)
			{
				_logger.LogError(errorMsg + ": " + nameof(SpSfhFlasher));

				throw exc;
			}

			_logger.LogDebug(WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.All_valid)));

			// State changes only after validation, so a rejected call leaves Ports, InProcess and
			// the previous LastError entries as they were.
			Ports = ports;

			InProcess = true;
			_registry.Clear();
			LastError.Clear();

			// 115200 / 8 gives 14400; a 14400-byte file gives 14400 * 30 / 14400 = 30, so the
			// timeout is 30000, and the integer division truncates any fractional part.
			var time = 1000 * (int)((new System.IO.FileInfo(binaryFileName).Length * 10 * 3) / (_serialProps.BaudeRate / _serialProps.DataBits));

			// Flashers are keyed by port name, so a port listed twice makes Dictionary.Add throw
			// ArgumentException.
			foreach (var port in Ports)
			{
				var flasher = GetFlasher();
				flasher.SerialProps =
					new SerialPortProperties(port, _serialProps.BaudeRate, _serialProps.Parity, _serialProps.DataBits,
						_serialProps.StopBits);
				flasher.Timeout = time;
				flasher.SfhFileName = _sfhPath;
				flasher.ProgressChanged += (sender, args) =>
				{
					// Each flasher's share is divided before summing, with integer division, so
					// two flashers at 50 and 51 give 25 + 25 = 50.
					int p = _registry.Sum((r) => r.Value.Progress / _registry.Count);
					// A value of 0 is always re-reported; any other value is raised only when it
					// changes.
					if (p != Progress || Progress == 0)
					{
						Progress = p;
						ProgressChanged?.Invoke(this, new TiBootAndFlashEventArgs(Progress));
					}
				};

				// The message is prefixed with the port name, and the flasher itself is passed in
				// the event arguments so the handler can tell which target needs a reset.
				flasher.ResetTargetRequired += (sender, args) =>
				{
					var s = ((ISfhFlasher)sender);
					var e = ((TiBootAndFlashEventArgs)args);
					//To prevent freezing due to synchronization context
					if (ResetTargetRequired != null)
					    Task.Factory.StartNew(() => ResetTargetRequired.Invoke(this, new TiBootAndFlashEventArgs(s.SerialProps.PortName + ": " + e.Message, 0, sender)));
				};

				flasher.ResetDone += (sender, args) =>
				{
					var s = ((ISfhFlasher)sender);
					var e = ((TiBootAndFlashEventArgs)args);
					ResetDone?.Invoke(this, new TiBootAndFlashEventArgs(s.SerialProps.PortName + ": " + e.Message, 0, sender));
				};

				flasher.AddLog += (sender, args) =>
				{
					var s = ((ISfhFlasher)sender);
					var e = ((TiBootAndFlashEventArgs)args);

					_logger.LogDebug(s.SerialProps.PortName + ": " + e.Message);
				};

				flasher.Error += (sender, args) =>
				{
					var s = ((ISfhFlasher)sender);
					var e = ((TiBootAndFlashEventArgs)args);

					// One exception is kept per port, and a later error overwrites the earlier
					// one. A non-null message becomes a new Exception; otherwise the flasher's own
					// Error object is stored.
					if (!LastError.Keys.Contains(s.SerialProps.PortName)) LastError.Add(s.SerialProps.PortName, null);
					LastError[s.SerialProps.PortName] = e.Message != null ? new Exception(e.Message) : e.Error;
					Error?.Invoke(sender, new TiBootAndFlashEventArgs(s.SerialProps.PortName + ": " + LastError[s.SerialProps.PortName].Message, LastError[s.SerialProps.PortName]));

					// Whichever Done or Error handler sees the last flasher stop raises Finished;
					// the lock keeps this check from interleaving with the one at the end of
					// Start.
					lock (_lockObject)
					{
						if (InProcess && !_starting)
						{
							// InProcess becomes true if any flasher is still running, and false
							// once all have stopped.
							InProcess = _registry.Aggregate(false, (current, r) => current | r.Value.InProcess);

							if (!InProcess)
							{
								// The flag passed is true when at least one port recorded an
								// error.
								Finished?.Invoke(this, new TiBootAndFlashEventArgs(LastError.Count > 0));
							}
						}
					}
				};

				flasher.Done += (sender, args) =>
				{
					var s = ((ISfhFlasher)sender);
					var e = ((TiBootAndFlashEventArgs)args);

					Done?.Invoke(this, new TiBootAndFlashEventArgs(s.SerialProps.PortName + ": " + e.Message));

					lock (_lockObject)
					{
						if (InProcess && !_starting)
						{
							InProcess = _registry.Aggregate(false, (current, r) => current | r.Value.InProcess);

							if (!InProcess)
							{
								Finished?.Invoke(this, new TiBootAndFlashEventArgs(LastError.Count > 0));
							}
						}
					}
				};

				_registry.Add(port, flasher);
			}

			// From here until the flag is cleared, the handlers leave completion to Start.
			lock (_lockObject) _starting = true;
			foreach (var process in _registry)
			{
				_logger.LogDebug(WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Starting_flasher)) + ": " + process.Value.SerialProps.PortName);
				process.Value.Start(binaryFileName);
				_logger.LogDebug(WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Flasher_started)) + ": " + process.Value.SerialProps.PortName);
			}

			// Runs the same completion check once after all flashers were started, so Finished is
			// still raised for flashers that ended while _starting was set.
			lock (_lockObject)
			{
				_starting = false;
				if (InProcess)
				{
					InProcess = _registry.Aggregate(false, (current, r) => current | r.Value.InProcess);

					if (!InProcess)
					{
						Finished?.Invoke(this, new TiBootAndFlashEventArgs(LastError.Count > 0));
					}
				}
			}

			_logger.LogDebug(nameof(ISfhFlasher) + " " + WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Started)));
		}

		public void Abort()
		{
			_logger.LogDebug(WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Aborting)) + " " + nameof(ISfhFlasher));

			// InProcess is cleared here, and Abort raises no Finished itself; later Done or Error
			// events then skip their completion check because InProcess is false.
			if (InProcess)
			{
				foreach (var process in _registry)
				{
					_logger.LogDebug(WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Aborting)) + ": " + process.Value.SerialProps.PortName);
					process.Value.Abort();
					InProcess = false;
					_logger.LogDebug(process.Value.SerialProps.PortName + ": " + WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Aborted)));
				}
			}

			_logger.LogDebug(nameof(ISfhFlasher) + " " + WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Aborted)));
		}
	}

}
