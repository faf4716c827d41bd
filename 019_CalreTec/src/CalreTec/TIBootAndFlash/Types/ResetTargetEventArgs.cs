/*
 * Carries a message together with the name of the serial port it concerns.
 */
using System;

namespace CalreTec.TIBootAndFlash.Types
{
	public class ResetTargetEventArgs : EventArgs
	{
		public string Message { get; }
		public string PortName { get; }

		public ResetTargetEventArgs(string message, string portName)
		{
			Message = message;
			PortName = portName;
		}
	}
}
