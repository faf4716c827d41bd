/*
 * Wraps the STDFU native library for one USB device, and turns its error codes into .NET
 * exceptions with structured logging. The constructor takes a device path and derives a serial
 * number from it. Open then gets a native handle, retrying a few transient errors, clears the
 * device status and stores the handle in _handle. Later operations check that handle, validate
 * arguments and call a native function through RunMethodWithRetry. Download, upload and detach run
 * on the thread pool and wait for the device to reach the idle state around each transfer. Each
 * public operation logs at start and completion; on failure it logs, calls OnError and rethrows.
 */
using CalreTec.Contracts.IO.ST;
using CalreTec.IO.Ports.USB;
using CalreTec.IO.ST.Exceptions;
using CalreTec.IO.ST.Types;
using CalreTec.Logging.ContextData;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Extensions;
using System.Runtime.InteropServices;

namespace CalreTec.IO.ST
{
	public class DFUWrapper : IDFUWrapper
	{
		/// <summary>
		/// Relative path, so the DLL is looked up against the process's search directories when the
		/// first P/Invoke runs, not when the class loads.
		/// </summary>
		private const string LIBRARY_LOCATION = @"lib\STDFU.dll";

		/// <summary>
		/// Zero means closed, and IsOpen reads it that way. Only a successful Open sets it and
		/// Close always resets it. Methods copy it into a local before each native call because the
		/// imports take the handle by ref.
		/// </summary>
		private IntPtr _handle; //STDFU library "handle"
		private readonly ILogger<DFUWrapper> _logger;

		public static string DevicePathRegex = @"\\\\\?\\usb#vid_2395&pid_\w{3}1#\w{1}&\w{8}&\w{1}&\w{1}#{[a-z0-9]{8}-([a-z0-9]{4}-){3}[a-z0-9]{12}}";

		#region DLL IMPORTS

		//Device Management
		#region STDFU_Open
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Ansi)]
		private static extern DFUError STDFU_Open([MarshalAs(UnmanagedType.LPStr)]string devicePath, out IntPtr hDevice);
		#endregion

		#region STDFU_Close
		/// <summary>
		/// Takes the handle by ref. Callers pass a local copy, so any change the library makes to
		/// it never reaches _handle.
		/// </summary>
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Ansi)]
		private static extern DFUError STDFU_Close(ref IntPtr hDevice);
		#endregion STDFU_Close

		//Descriptors Management

		#region STDFU_GetDeviceDescriptor
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Auto)]
		private static extern DFUError STDFU_GetDeviceDescriptor(ref IntPtr hDevice, ref DeviceDescriptor descriptor);
		#endregion STDFU_GetDeviceDescriptor

		#region STDFU_GetDFUDescriptor
		/// <summary>
		/// Four ref parameters, so it cannot be called with out arguments. GetDFUDescriptor works
		/// around that with locals.
		/// </summary>
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Auto)]
		public static extern DFUError STDFU_GetDFUDescriptor(ref IntPtr hDevice, ref int dfuInterfaceNum, ref int nbOfAlternates, ref FunctionalDescriptor dfuDescriptor);
		#endregion STDFU_GetDFUDescriptor

		#region STDFU_GetInterfaceDescriptor
		/// <summary>
		/// The descriptor is passed as a plain argument without ref. Whatever the library fills in
		/// reaches the caller only through the object they passed.
		/// </summary>
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Auto)]
		private static extern DFUError STDFU_GetInterfaceDescriptor(
			ref IntPtr hDevice,
			int configIndex,
			int interfaceIndex,
			int alternateIndex,
			InterfaceDescriptor usbDescriptor
		);
		#endregion STDFU_GetInterfaceDescriptor

		#region STDFU_GetStringDescriptor
		/// <summary>
		/// The caller owns the unmanaged buffer and its size. The wrapper only checks that the
		/// pointer is non-zero and the size not negative.
		/// </summary>
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Auto)]
		private static extern DFUError STDFU_GetStringDescriptor(
			ref IntPtr hDevice, int index,
			IntPtr stringBuffer,
			int bufferSize
		);
		#endregion STDFU_GetStringDescriptor

		//Control

		#region STDFU_Getstatus
		[DllImport(LIBRARY_LOCATION, EntryPoint = "STDFU_Getstatus", CharSet = CharSet.Ansi)]
		private static extern DFUError STDFU_GetStatus(ref IntPtr hDevice, ref StatusCodeStruct dfuStatus);
		#endregion STDFU_Getstatus

		#region STDFU_Clrstatus
		/// <summary>
		/// EntryPoint maps the library's lowercase-s export name to the PascalCase C# name, as the
		/// Getstatus import above does.
		/// </summary>
		[DllImport(LIBRARY_LOCATION, EntryPoint = "STDFU_Clrstatus", CharSet = CharSet.Ansi)]
		private static extern DFUError STDFU_ClrStatus(ref IntPtr hDevice);
		#endregion STDFU_Clrstatus

		#region STDFU_Dnload			
		/// <summary>
		/// The block number is UInt16 here, while the public methods take int; Dnload and Upload
		/// cast it down.
		/// </summary>
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Ansi)]
		private static extern DFUError STDFU_Dnload(
			ref IntPtr hDevice,
			[MarshalAs(UnmanagedType.LPArray)]
			byte[] pBuffer,
			int nBytes,
			UInt16 nBlocks
		);
		#endregion STDFU_Dnload

		#region STDFU_Upload
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Ansi)]
		private static extern DFUError STDFU_Upload(
			ref IntPtr hDevice,
			[MarshalAs(UnmanagedType.LPArray)]
			byte[] pBuffer,
			int nBytes,
			UInt16 nBlocks
		);
		#endregion STDFU_Upload

		//Control

		#region STDFU_SelectCurrentConfiguration		
		[DllImport(LIBRARY_LOCATION, CharSet = CharSet.Ansi)]
		private static extern DFUError STDFU_SelectCurrentConfiguration(
			ref IntPtr hDevice,
			int configIndex,
			int interfaceIndex,
			int alternateSetIndex
		);
		#endregion STDFU_SelectCurrentConfiguration

		#endregion DLL Functions Imports

		public string DevicePath { get; }

		public string SerialNumber { get; private set; }

		/// <summary>
		/// Reflects only whether Open stored a handle. It does not show whether the device is still
		/// attached.
		/// </summary>
		public bool IsOpen => _handle != IntPtr.Zero;

		/// <summary>
		/// Fails fast: a blank path throws ArgumentNullException and an unparsable path throws
		/// ArgumentException. Each is logged before it is thrown.
		/// </summary>
		public DFUWrapper(ILogger<DFUWrapper> logger, [MarshalAs(UnmanagedType.LPStr)]string devicePath)
		{
			_logger = logger;
			DevicePath = devicePath;

			// The serial number is not known yet, so the context starts with an empty one and
			// carries the raw path as its parameter.
			var contextData = new SerialNumberContextData("", new { devicePath });

			if (String.IsNullOrWhiteSpace(devicePath))
			{
				var exp = new ArgumentNullException(nameof(devicePath));

				contextData = contextData.ChangeContextData(
					errorInfo: LogHelper.GetLogError(exp, devicePath, "Correct device path, see online help.")
				);

				_logger.LogError("{@ContextData}.", contextData);

				throw exp;
			}

			// Any exception from the serial-number lookup becomes an ArgumentException carrying
			// the path. The original exception is not attached as the inner exception.
			try
			{
				SerialNumber = USBHelper.GetSerialNumberFromDevicePath(devicePath);
			}
			catch(Exception)
			{
				var exp = new ArgumentException("Bad USB device path: " + devicePath, nameof(devicePath));

				contextData = contextData.ChangeContextData(
					errorInfo: LogHelper.GetLogError(exp, devicePath, "Correct device path, see online help.")
				);

				_logger.LogError("{@ContextData}.", contextData);

				throw exp;
			}
		}

		/// <summary>
		/// Replaces the derived serial number used in log context. Open recomputes SerialNumber
		/// from DevicePath, so a value set here lasts only until the next Open.
		/// </summary>
		public void SetSerialNumber(string serialNumber)
		{
			if (String.IsNullOrWhiteSpace(serialNumber))
			{
				var exp = new ArgumentNullException(nameof(serialNumber));

				_logger.LogError("{@ContextData}.", 
					new SerialNumberContextData(SerialNumber, new { serialNumber }) { ErrorInfo = LogHelper.GetLogError(exp, serialNumber, "Correct serial number.") }
				);

				throw exp;
			}

			SerialNumber = serialNumber;
		}


		#region Base functions

		/// <summary>
		/// Opening takes up to 21 native calls, 100 ms apart. It retries only on three error codes
		/// (InvalidHandle, PathNotFound, BadParameter); any other failure throws at once. If the
		/// clear-status step fails after a successful open, the new handle is closed and _handle
		/// stays zero.
		/// </summary>
		public void Open()
		{
			var incomingParameters = new { DevicePath };
			var retriesCount = 0;
			var maxRetries = 20;
			var delayBetweenRetries = 100;
			var contextData = new SerialNumberContextDataWithRetries(SerialNumber, incomingParameters, retriesCount, maxRetries, delayBetweenRetries);

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			var handle = IntPtr.Zero;

			try
			{
				// No native call has run yet, so the catch block closes only the local handle,
				// still zero here. An already open _handle is left untouched.
				if (IsOpen)
				{
					var exp = new InvalidOperationException("Port already open.");

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp, IsOpen, !IsOpen)
					);

					throw exp;
				}

				if (string.IsNullOrWhiteSpace(DevicePath))
				{
					var exp = new ArgumentNullException(nameof(DevicePath));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp, DevicePath, "Correct device path, see online help.")
					);

					_logger.LogError("{@ContextData}.", contextData);

					throw exp;
				}

				// Re-derives the serial number from DevicePath on each Open, so a value set
				// through SetSerialNumber is overwritten.
				try
				{
					SerialNumber = USBHelper.GetSerialNumberFromDevicePath(DevicePath);
				}
				catch (Exception)
				{
					var exp = new ArgumentException("Bad USB device path: " + DevicePath, nameof(DevicePath));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp, DevicePath, "Correct device path, see online help.")
					);

					_logger.LogError("{@ContextData}.", contextData);

					throw exp;
				}

				var dfuTempErrorCode = DFUError.StdfuNoerror;

				// Trace: a first call returning PathNotFound with retriesCount 0 logs a warning,
				// closes, waits 100 ms and sets retriesCount to 1. A second call that succeeds
				// logs "succeeded after 2 calls" with the earlier error. If every call fails, the
				// 21st (retriesCount 20) reaches ThrowIfError.
				while(true)
				{
					var dfuErrorCode = STDFU_Open(DevicePath, out handle);

					if (dfuErrorCode == DFUError.StdfuNoerror)
					{
						// dfuTempErrorCode holds the last failure. The information log is written
						// only when the success follows at least one retry.
						if (dfuTempErrorCode != DFUError.StdfuNoerror)
						{
							contextData = contextData.ChangeContextData(
								calls: retriesCount + 1,
								errorInfo: dfuTempErrorCode.GetLogError()
							);

							_logger.LogInformation($"Call succeeded after {retriesCount + 1} calls. See previous error in the context." + " {@ContextData}.", contextData);
						}

						break;
					}

					//Get out if MAX_RETRIES has been reached or unknown error has been returned from the library
					if (
						retriesCount >= maxRetries ||
						!(
						dfuErrorCode == DFUError.SystemErrorInvalidHandle ||
						dfuErrorCode == DFUError.SystemErrorPathNotFound ||
						dfuErrorCode == DFUError.StdfuBadparameter
						)
					)
					{
						// This check runs before the retry bookkeeping. Its position means a
						// non-retryable code is thrown on the first call without a warning log.
						ThrowIfError(dfuErrorCode);
					}

					//Set temp error code if retrying to be able to log if exception occured and retrying now was succesful
					dfuTempErrorCode = dfuErrorCode;

					contextData = contextData.ChangeContextData(
						calls: retriesCount + 1,
						errorInfo: dfuErrorCode.GetLogError()
					);

					_logger.LogWarning("Call failed, trying again. {@ContextData}", contextData);

					// Closes the handle of the failed attempt before the next STDFU_Open
					// overwrites it through the out parameter.
					STDFU_Close(ref handle);

					Task.Delay(delayBetweenRetries).Wait();

					retriesCount++;
				}
				//Clear user status
				var clrStatusErrorCode = STDFU_ClrStatus(ref handle);
				// The status must clear on the new handle before it is stored. A failure here goes
				// to the catch block, which closes the local handle.
				ThrowIfError(clrStatusErrorCode);

				_handle = handle;

				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				STDFU_Close(ref handle);

				// If ErrorInfo was filled before the throw, that richer info is logged. Otherwise
				// an error entry is built from the exception itself. The same pattern repeats in
				// every public operation.
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}

		/// <summary>
		/// The finally block always zeroes _handle, even when the port was already closed or the
		/// native close failed. After any call IsOpen is false.
		/// </summary>
		public void Close()
		{
			var contextData = new SerialNumberContextData(SerialNumber);

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{
				if (!IsOpen)
				{
					var exp = new InvalidOperationException("Port is closed.");

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp, IsOpen, !IsOpen)
					);

					throw exp;
				}

				// The native call takes a copy of the handle, so _handle changes only in the
				// finally block.
				var tmpHandle = _handle;
				var res = STDFU_Close(ref tmpHandle);

				ThrowIfError(res);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
			finally
			{
				_handle = IntPtr.Zero;

				contextData = contextData.ChangeContextData(status: new { _handle });

				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
		}

		/// <summary>
		/// Throws ArgumentNullException when no handle is open and ArgumentException for any
		/// negative index. The native call goes through RunMethodWithRetry, so repeated failures
		/// take up to about 20 seconds before the mapped exception.
		/// </summary>
		public void GetInterfaceDescriptor(
			int configIndex,
			int interfaceIndex,
			int alternateIndex,
			InterfaceDescriptor usbDescriptor)
		{
			var incommingParameters = new { configIndex, interfaceIndex,alternateIndex, usbDescriptor };
			var contextData = new SerialNumberContextData(SerialNumber, incommingParameters);

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{
				if (_handle == IntPtr.Zero)
				{
					var exp = new ArgumentNullException(nameof(_handle));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (configIndex < 0)
				{
					var exp = new ArgumentException("Can't be negative", nameof(configIndex));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (interfaceIndex < 0)
				{
					var exp =
					new ArgumentException("Can't be negative", nameof(interfaceIndex));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (alternateIndex < 0)
				{
					var exp =
					new ArgumentException("Can't be negative", nameof(alternateIndex));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				// The null check suggests InterfaceDescriptor is a reference type, filled in
				// through the instance the caller passed.
				if (usbDescriptor == null)
				{
					var exp =
					new ArgumentNullException(nameof(usbDescriptor));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				var tmpHandle = _handle;

				RunMethodWithRetry(
					() => STDFU_GetInterfaceDescriptor(ref tmpHandle, configIndex, interfaceIndex, alternateIndex, usbDescriptor),
					CancellationToken.None
				);

				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}


			/// <summary>
			/// Zero is accepted for bufferSize; only negative sizes are rejected. The result lands
			/// in the caller's unmanaged buffer.
			/// </summary>
			public void GetStringDescriptor(int index, IntPtr stringBuffer, int bufferSize)
		{
			var contextData = new SerialNumberContextData(SerialNumber, new { index, stringBuffer, bufferSize });

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{
				if (_handle == IntPtr.Zero)
				{
					var exp = new ArgumentNullException(nameof(_handle));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (index < 0)
				{
					var exp = new ArgumentException("Can't be negative", nameof(index));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (stringBuffer == IntPtr.Zero)
				{
					var exp = new ArgumentNullException(nameof(stringBuffer));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (bufferSize < 0)
				{
					var exp = new ArgumentException("Can't be negative", nameof(bufferSize));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				var tmpHandle = _handle;

				RunMethodWithRetry(
					() => STDFU_GetStringDescriptor(ref tmpHandle, index, stringBuffer, bufferSize),
					CancellationToken.None
				);

				// Logs the buffer pointer value, not the string written into it.
				contextData.Response = new { stringBuffer };

				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}

		/// <summary>
		/// Same guard pattern as GetInterfaceDescriptor: handle first, then each index must be zero
		/// or more, then a retried native call.
		/// </summary>
		public void SelectCurrentConfiguration(int configIndex, int interfaceIndex, int alternateSetIndex)
		{
			var contextData = new SerialNumberContextData(SerialNumber, new { configIndex, interfaceIndex });

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{
				if (_handle == IntPtr.Zero)
				{
					var exp = new ArgumentNullException(nameof(_handle));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (configIndex < 0)
				{
					var exp = new ArgumentException("Can't be negative", nameof(configIndex));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (interfaceIndex < 0)
				{
					var exp = new ArgumentException("Can't be negative", nameof(interfaceIndex));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				if (alternateSetIndex < 0)
				{
					var exp = new ArgumentException("Can't be negative", nameof(alternateSetIndex));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				var hDeviceTmp = _handle;

				RunMethodWithRetry(
					() => STDFU_SelectCurrentConfiguration(ref hDeviceTmp, configIndex, interfaceIndex, alternateSetIndex),
					CancellationToken.None
				);

				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}

		/// <summary>
		/// The out values are assigned only after the native call succeeds. On any exception the
		/// method throws before reaching that assignment.
		/// </summary>
		public void GetDFUDescriptor(out int dfuInterfaceNum, out int nbOfAlternates, ref FunctionalDescriptor dfuDescriptor)
		{
			var contextData = new SerialNumberContextData(SerialNumber);

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{
				if (_handle == IntPtr.Zero)
				{
					var exp = new ArgumentNullException(nameof(_handle));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				// Locals are used because out and ref parameters cannot be captured by the lambda.
				// They are copied back only after the call succeeds.
				var dfuInterfaceNumLocal = 0;
				var nbOfAlternativesLocal = 0;
				// The caller's current descriptor is passed in as the starting value, so the
				// library sees whatever the caller set.
				var dfuDescriptorLocal = dfuDescriptor;

				var tmpHandle = _handle;

				RunMethodWithRetry(
					() => STDFU_GetDFUDescriptor(ref tmpHandle, ref dfuInterfaceNumLocal, ref nbOfAlternativesLocal, ref dfuDescriptorLocal),
					CancellationToken.None
				);

				dfuInterfaceNum = dfuInterfaceNumLocal;
				nbOfAlternates = nbOfAlternativesLocal;
				dfuDescriptor = dfuDescriptorLocal;

				contextData.Response = new { dfuInterfaceNum, nbOfAlternates, dfuDescriptor };
				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}

		/// <summary>
		/// Calls the library once, without RunMethodWithRetry, so a single failed call throws. The
		/// ref parameter is passed straight through, and the caller's struct receives the result.
		/// </summary>
		public void GetDeviceDescriptor(ref DeviceDescriptor deviceDescriptor)
		{
			var contextData = new SerialNumberContextData(SerialNumber);

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{
				if (_handle == IntPtr.Zero)
				{
					var exp = new ArgumentNullException(nameof(_handle));

					contextData = contextData.ChangeContextData(
						errorInfo: LogHelper.GetLogError(exp)
					);

					throw exp;
				}

				var tmpHandle = _handle;
				var res = STDFU_GetDeviceDescriptor(ref tmpHandle, ref deviceDescriptor);
				
				ThrowIfError(res);

				contextData.Response = new { deviceDescriptor };
				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}

		#endregion

		#region Internal functions
		/// <summary>
		/// The handle is read before Task.Run, so the worker uses the value from the moment of the
		/// call. A zero handle is caught inside Dnload. The token can cancel before the work starts
		/// and during retries or idle waits.
		/// </summary>
		public async Task DnloadAsync([MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, int nBytes, int nBlocks, CancellationToken token)
		{
			// A null buffer fails here when Length is read, inside the try. It is logged and
			// rethrown before Dnload's own null check runs.
			var contextData = new SerialNumberContextData(SerialNumber, new { length = pBuffer.Length, nBytes, nBlocks, token.IsCancellationRequested });

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{
				var tmpHandle = _handle;

				await Task.Run(
					() => Dnload(tmpHandle, pBuffer, nBytes, nBlocks, token),
					token
				);

				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}

		/// <summary>
		/// Mirrors DnloadAsync, but reads from the device into pBuffer through Upload.
		/// </summary>
		public async Task UploadAsync([MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, int nBytes, int nBlocks, CancellationToken token)
		{
			var contextData = new SerialNumberContextData(SerialNumber, new { length = pBuffer.Length, nBytes, nBlocks, token.IsCancellationRequested });

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{
				var tmpHandle = _handle;

				await Task.Run(
					() => Upload(tmpHandle, pBuffer, nBytes, nBlocks, token),
					token
				);

				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}

		/// <summary>
		/// Sends a 5-byte command: 0x21 and then the address, least significant byte first. For
		/// address 0x12345678 the bytes are 0x21, 0x78, 0x56, 0x34, 0x12. The token only governs
		/// Task.Run; the steps inside use CancellationToken.None, so once started they cannot be
		/// cancelled.
		/// </summary>
		public async Task DetachAsync(int address, CancellationToken token)
		{
			// Formats the address as eight hex digits for the log; for example 255 becomes
			// 000000ff.
			var contextData = new SerialNumberContextData(SerialNumber, new { address = $"{address:x8}", token.IsCancellationRequested });

			_logger.LogDebug("Operation started. {@ContextData}.", contextData);

			try
			{

				await Task.Run(() =>
				{
					byte[] command =
					{
						0x21,
						(byte)(address & 0xFF),
						(byte)((address >> 8) & 0xFF),
						(byte)((address >> 16) & 0xFF),
						(byte)((address >> 24) & 0xFF)
					};

					// Read inside the worker, so a zero handle surfaces as ArgumentNullException
					// from GetStatus in WaitForIdle.
					var tmpHandle = _handle;

					WaitForIdle(tmpHandle, CancellationToken.None);

					RunMethodWithRetry(
						() => STDFU_Dnload(ref tmpHandle, command, 0, 0),
						CancellationToken.None
					);

					// The return code and the status read here are not passed to ThrowIfError, so
					// this step cannot fail the operation.
					StatusCodeStruct statusCodeStruct = new StatusCodeStruct();
					STDFU_GetStatus(ref tmpHandle, ref statusCodeStruct);
				}, token);

				_logger.LogDebug("Operation completed. {@ContextData}.", contextData);
			}
			catch (Exception exp)
			{
				if (contextData.ErrorInfo.IsNotNull())
				{
					_logger.LogError("{@ContextData}.", contextData);
				}
				else
				{
					contextData.ErrorInfo = LogHelper.GetLogError(exp);
					_logger.LogError(exp, "{@ContextData}.", contextData);
				}

				OnError(exp);
				throw;
			}
		}

		#endregion Internal functions

		#region Common functions

		/// <summary>
		/// Counts calls, not retries: the code throws when retriesCount exceeds 20, that is on the
		/// 21st failure after 20 waits of 1000 ms, about 20 seconds. Cancellation is checked after
		/// each failure before that limit, so a cancelled token gives OperationCanceledException,
		/// not the mapped error. A success on the first call returns without logging.
		/// </summary>
		protected virtual void RunMethodWithRetry(Func<DFUError> method, CancellationToken token, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null, [CallerLineNumber] int callerLineNumber = 0)
		{
			DFUError dfuTempErrorCode = DFUError.StdfuNoerror;
			int maxRetries = 20;
			int retriesCount = 0;
			int delayBetweenRertiesMs = 1000;

			var contextData = new SerialNumberContextDataWithRetries(SerialNumber, null, 0, maxRetries, delayBetweenRertiesMs);

			while (true)
			{
				DFUError dfuErrorCode = method();
				retriesCount++;

				if (dfuErrorCode == DFUError.StdfuNoerror)
				{
					if (dfuTempErrorCode.IsError())
					{
						contextData.Calls = retriesCount;
						// Drops the stale warning info before the success log. If no failure was
						// ever recorded, ErrorInfo may be null, which the null-conditional
						// handles.
						contextData.ErrorInfo?.Clear();
						_logger.LogInformation("Call succeeded after {calls} calls. {@ContextData}", retriesCount, contextData);
					}

					return;
				}

				//Set temp errorCode so the next successful call will get error info if the previous one has failed
				dfuTempErrorCode = dfuErrorCode;

				token.ThrowIfCancellationRequested();

				if (retriesCount > maxRetries)
					ThrowIfError(dfuErrorCode);

				contextData.Calls = retriesCount;
				contextData.ErrorInfo = dfuTempErrorCode.GetLogError();

				_logger.LogWarning("Call failed, trying again. {@ContextData}", contextData);

				// The delay is given the token and waited on with the token, so cancellation also
				// cuts a pending 1000 ms wait short.
				Task.Delay(delayBetweenRertiesMs, token).Wait(token);
			}
		}

		/// <summary>
		/// Each public operation calls this in its catch block just before rethrowing, with the
		/// exception and the caller's member name, file and line filled in by the compiler.
		/// </summary>
		protected void OnError(Exception exp, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null, [CallerLineNumber] int callerLineNumber = 0)
		{

		}

		#endregion
		#region Internal functions

		/// <summary>
		/// Zero nBytes is accepted here but rejected by Upload. nBlocks is cast to UInt16, so
		/// values above 65535 wrap; 65536 becomes block 0. The device is brought to idle before and
		/// after the transfer.
		/// </summary>
		private void Dnload(IntPtr hDevice, [MarshalAs(UnmanagedType.LPArray)]byte[] pBuffer, int nBytes, int nBlocks, CancellationToken token)
		{
			if (hDevice == IntPtr.Zero) throw new ArgumentNullException(nameof(hDevice));
			if (pBuffer == null) throw new ArgumentNullException(nameof(pBuffer));
			if (pBuffer.Length == 0) throw new ArgumentException($"Length can't be equal to zero: {pBuffer.Length}", nameof(pBuffer));
			if (nBytes < 0) throw new ArgumentException($"Length can't be smaller than zero: {nBytes}", nameof(nBytes));
			if (pBuffer.Length < nBytes) throw new ArgumentException($"Length to send: {nBytes} can't be greater than buffer length {pBuffer.Length}", nameof(nBytes));
			if (nBlocks < 0) throw new ArgumentException($"Number of blocks can't be smaller than zero: {nBlocks}", nameof(nBlocks));

			// Brings the device to idle first, clearing a leftover download, upload or error state
			// before the new block is sent.
			WaitForIdle(hDevice, token);

			RunMethodWithRetry(
				() => STDFU_Dnload(ref hDevice, pBuffer, nBytes, (UInt16)nBlocks),
				token
			);

			// Waiting again afterwards lets the next call, or a detach, start from idle.
			WaitForIdle(hDevice, token);
		}

		/// <summary>
		/// Unlike Dnload, nBytes must be at least 1. The same UInt16 cast applies to nBlocks.
		/// </summary>
		private void Upload(IntPtr hDevice, [MarshalAs(UnmanagedType.LPArray)]byte[] pBuffer, int nBytes, int nBlocks, CancellationToken token)
		{
			if (hDevice == IntPtr.Zero) throw new ArgumentNullException(nameof(hDevice));
			if (pBuffer == null) throw new ArgumentNullException(nameof(pBuffer));
			if (pBuffer.Length == 0) throw new ArgumentException($"Length can't be equal to zero: {pBuffer.Length}", nameof(pBuffer));
			if (nBytes <= 0) throw new ArgumentException($"Length can't be smaller or equal to zero: {nBytes}", nameof(nBytes));
			if (pBuffer.Length < nBytes) throw new ArgumentException($"Length to send: {nBytes} can't be greater than buffer length {pBuffer.Length}", nameof(nBytes));
			if (nBlocks < 0) throw new ArgumentException($"Number of blocks can't be smaller or equal to zero: {nBlocks}", nameof(nBlocks));

			WaitForIdle(hDevice, token);

			RunMethodWithRetry(
				() => STDFU_Upload(ref hDevice, pBuffer, nBytes, (UInt16)nBlocks),
				token
			);

			WaitForIdle(hDevice, token);
		}

		/// <summary>
		/// Polls status until the state is DFUIdle. The download-idle, upload-idle and error states
		/// get a ClrStatus before the next poll; other states are polled again with no added delay.
		/// The loop has no count limit and ends only at idle or when a status or clear call throws.
		/// </summary>
		private void WaitForIdle(IntPtr hDevice, CancellationToken token)
		{
			var dfuStatus = GetStatus(hDevice, token);

			if (dfuStatus.bState == StateCode.DFUIdle) return;

			while (dfuStatus.bState != StateCode.DFUIdle)
			{
				if (dfuStatus.bState == StateCode.DFUDownloadIdle || dfuStatus.bState == StateCode.DFUUploadIdle)
					ClrStatus(hDevice, token);
				else if (dfuStatus.bState == StateCode.DFUError)
					ClrStatus(hDevice, token);

				dfuStatus = GetStatus(hDevice, token);
			}
		}

		/// <summary>
		/// hDevice and dfuStatus are captured by the lambda. The ref in the native call writes into
		/// the captured variable, which is returned once the retried call succeeds.
		/// </summary>
		private StatusCodeStruct GetStatus(IntPtr hDevice, CancellationToken token)
		{
			if (hDevice == IntPtr.Zero) throw new ArgumentNullException(nameof(hDevice));

			StatusCodeStruct dfuStatus = new StatusCodeStruct();

			RunMethodWithRetry(
				() => STDFU_GetStatus(ref hDevice, ref dfuStatus),
				token
			);

			return dfuStatus;
		}

		/// <summary>
		/// Each clear goes through RunMethodWithRetry, so a device that keeps refusing it throws
		/// only after the 21st failed attempt.
		/// </summary>
		private void ClrStatus(IntPtr hDevice, CancellationToken token)
		{
			if (hDevice == IntPtr.Zero) throw new ArgumentNullException(nameof(hDevice));

			RunMethodWithRetry(
				() => STDFU_ClrStatus(ref hDevice),
				token
			);
		}

		#endregion Internal functions

		/// <summary>
		/// Code StdfuNoerror returns; the other codes throw. Four codes have their own exception
		/// types, the listed transport and driver codes become IOException with the enum's
		/// description, and any other value becomes IOException naming the code.
		/// </summary>
		private void ThrowIfError(DFUError errorCode)
		{
			if (errorCode == DFUError.StdfuNoerror) return;

			var errorDesc = GetErrorDescription(errorCode);

			switch (errorCode)
			{
				case DFUError.StdfuNotImplemented:
					throw new NotImplementedException(errorDesc);
				case DFUError.StdfuBadparameter:
					throw new StdfuBadparameterException(errorDesc);
				case DFUError.StdfuMemory:
					throw new OutOfMemoryException(errorDesc);
				case DFUError.SystemErrorAlreadyExists:
					throw new SystemErrorAlreadyExistsException(errorDesc);
				case DFUError.SystemErrorPathNotFound:
				case DFUError.SystemErrorAccessIsDenied:
				case DFUError.SystemErrorInvalidHandle:
				case DFUError.SystemErrorGenFailure:
				case DFUError.SystemErrorInvalidAccessMemoryLocation:
				case DFUError.SystemErrorNoSystemResources:
				case DFUError.StdfuEnumfinished:
				case DFUError.StdfuOpendrivererror:
				case DFUError.StdfuErrordescriptorbuilding:
				case DFUError.StdfuPipecreationerror:
				case DFUError.StdfuPipereseterror:
				case DFUError.StdfuPipeaborterror:
				case DFUError.StdfuStringdescriptorerror:
				case DFUError.StdfuDriverisclosed:
				case DFUError.StdfuVendorRqPb:
				case DFUError.StdfuErrorwhilereading:
				case DFUError.StdfuErrorbeforereading:
				case DFUError.StdfuErrorwhilewriting:
				case DFUError.StdfuErrorbeforewriting:
				case DFUError.StdfuDevicereseterror:
				case DFUError.StdfuCantuseunplugevent:
				case DFUError.StdfuIncorrectbuffersize:
				case DFUError.StdfuDescriptornotfound:
				case DFUError.StdfuPipesareclosed:
				case DFUError.StdfuPipesareopen:
				case DFUError.StdfuTimeoutwaitingforreset:

					throw new System.IO.IOException(errorDesc);
				default:
					throw new System.IO.IOException("DFUWrapper not implemented error case.  Error: " + errorCode);
			}
		}

		/// <summary>
		/// Reads the DescriptionAttribute on the matching enum member through reflection.
		/// </summary>
		private string GetErrorDescription(DFUError errorCode)
		{
			var type = typeof(DFUError);
			// For a value with no named member, ToString gives no matching name, GetMember returns
			// an empty array and the method returns null.
			var memberInfos = type.GetMember(errorCode.ToString());

			// GetMember should only ever return 1, so get the first of the results
			if (memberInfos.Length > 0)
			{
				// Get the Description attribute
				var descAttributes = memberInfos[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

				return ((System.ComponentModel.DescriptionAttribute)descAttributes[0]).Description;
			}
			else
				return null;
		}
	}
}
