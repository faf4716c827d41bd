/*
 * Adds the concrete steps SpSfhFlasherBase leaves open: it writes the embedded SFH.exe next to the
 * running assembly, checks that each requested serial port exists and can be opened, and supplies
 * a new SfhFlasher for each port.
 */
using System;
using System.Linq;
using System.Reflection;
using CalreTec.Exceptions;
using Microsoft.Extensions.Logging;
using CalreTec.Extensions;
using CalreTec.IO.Ports;
using System.IO;
using System.Linq.Expressions;
using CalreTec.Dictionary.Resources;
using CalreTec.Reflection;
using CalreTec.WPF.Localization;

namespace CalreTec.TIBootAndFlash
{
	public class SpSfhFlasher : SpSfhFlasherBase
	{
		public SpSfhFlasher(ILogger<SpSfhFlasherBase> logger)
			: base(logger)
		{
		}

		protected override string GetSfhPath()
		{
			var path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "//" + "SFH.exe";
			// The resource is extracted on every call, so the file at this path is rewritten from
			// the embedded copy each time a flasher object is built.
			Assembly.GetExecutingAssembly().ExtractEmbeddedResourceToFile("CalreTec.TIBootAndFlash.Resources.SFH.exe", path);
			return path;
		}

		protected override void CheckPorts(string[] ports, out string errorMsg, out Exception exc)
		{
			errorMsg = null;
			exc = null;

			var portNames = SerialPort.GetPortNames();

			// Stops at the first failing port, so only one error message and exception are
			// returned even when several ports are bad.
			foreach (var port in ports)
			{
				if (!portNames.Any(x => x == port))
				{
					errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Port_doesn_t_exists));
					exc = new ArgumentException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Port_doesn_t_exists)), nameof(ports));
					break;
				}

				// Opening and closing the port tests whether another process holds it; any
				// exception thrown here is reported as "already in use" for that port.
				var sp = new SerialPort(port);
				try
				{
					sp.Open().Wait();
					sp.Close().Wait();
				}
				catch (Exception)
				{
					errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Port_already_in_use));
					exc = new IOException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Port_already_in_use)) + ": " + port);
					break;
				}


			}
		}

		protected override ISfhFlasher GetFlasher()
		{
			return new SfhFlasher();
		}
	}

}
