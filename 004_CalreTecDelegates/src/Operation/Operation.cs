/*
 * Defines the event signatures for an operation starting, finishing, reporting progress and
 * completing asynchronously, plus their argument classes. Start and done arguments share one
 * read-only string from a common base, and completion arguments add a message to the framework's
 * AsyncCompletedEventArgs.
 */
using CalreTec.Delegates.Progress;
using System;
using System.ComponentModel;

namespace CalreTec.Delegates.Operation
{
	#region Delegates 

	public delegate void OperationDoneEventHandler(object sender, OperationDoneEventArgs e);

	public delegate void OperationStartedEventHandler(object sender, OperationStartedEventArgs e);

	public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

	public delegate void CAsyncCompletedEventHandler(object sender, CAsyncCompletedEventArgs e);

	#endregion

	#region EventArgs

	public class StringEventArgs
	{
		public string String { get; }

		public StringEventArgs(string s) => String = s;
	}

	public class OperationDoneEventArgs : StringEventArgs
	{
		public OperationDoneEventArgs(string s) : base(s)
		{
		}
	}

	public class CAsyncCompletedEventArgs : AsyncCompletedEventArgs
	{
		public string Message { get; }

		/// <summary>
		/// Error, cancellation flag and user state go to the framework base unchanged; only the
		/// message is kept here.
		/// </summary>
		public CAsyncCompletedEventArgs(Exception error, bool cancelled, object userState, string message) : base(
			error, cancelled, userState) => Message = message;
	}

	public class OperationStartedEventArgs : StringEventArgs
	{
		public OperationStartedEventArgs(string s) : base(s)
		{
		}
	}
	#endregion
}
