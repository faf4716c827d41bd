/*
 * Stands in for the serial flasher when no hardware is used. Ports are checked against a fixed
 * list, the SFH tool output comes from an embedded text file, and the flasher returned is a
 * simulator. COM1 to COM4 count as free. COM17 exists but reports in use, and any other name does
 * not exist.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using CalreTec.Extensions;
using System.IO;
using CalreTec.Dictionary.Resources;
using CalreTec.Reflection;
using CalreTec.WPF.Localization;

namespace CalreTec.TIBootAndFlash
{
	public class SpSfhFlasherSimulator : SpSfhFlasherBase
	{
		public const string SupportedPort1 = "COM1";
		public const string SupportedPort2 = "COM2";
		public const string SupportedPort3 = "COM3";
		public const string SupportedPort4 = "COM4";
		private const string SupportedPort5 = "COM17";//Simulated port in use
		public const string PortInUse = SupportedPort5;
		public static string[] ExistentPorts = { SupportedPort1, SupportedPort2, SupportedPort3, SupportedPort4, SupportedPort5 };

		public SpSfhFlasherSimulator(ILogger<SpSfhFlasherBase> logger)
			: base(logger)
		{
		}

		protected override string GetSfhPath()
		{
			// The resource is written beside the executing assembly on every call, and that file
			// path is returned.
			var path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "//" + "SFHOutput.txt";
			Assembly.GetExecutingAssembly().ExtractEmbeddedResourceToFile("CalreTec.TIBootAndFlash.Resources.SFHOutput.txt", path);
			return path;
		}

		protected override void CheckPorts(string[] ports, out string errorMsg, out Exception exc)
		{
			errorMsg = null;
			exc = null;

			foreach (var port in ports)
			{
				// A missing port ends the loop at once. The in-use case does not, so a later
				// missing port replaces it: ["COM17", "COM9"] ends with the "doesn't exist"
				// ArgumentException. errorMsg gets the English text and the exception gets the
				// UI-language text, with the port name passed as the parameter name.
				if (!ExistentPorts.Any(x => x == port))
				{
					errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Port_doesn_t_exists));
					exc = new ArgumentException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Port_doesn_t_exists)), port);
					break;
				}

				if (port == PortInUse)
				{
					errorMsg = WpfLocExtHelper.GetUiEnglishString(ReflectionHelper.GetPropertyName(() => Strings.Port_already_in_use));
					exc = new IOException(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.Port_already_in_use)) + ": " + port);
				}
			}
		}

		protected override ISfhFlasher GetFlasher()
		{
			return new SfhFlasherSimulator();
		}
	}
}
