/*
 * Declares a callback that reports progress as an integer.
 */
using CalreTec.Delegates.Progress;
using System;

namespace CalreTec.Delegates.Progress
{
	#region Delegates

	public delegate void ProgressCallBack(int progress);
	#endregion
}
