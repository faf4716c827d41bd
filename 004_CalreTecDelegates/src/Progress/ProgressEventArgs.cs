/*
 * Carries a completion percentage capped at 100, computed from counts or given directly.
 */
using System;

namespace CalreTec.Delegates.Progress
{
	public class ProgressEventArgs : EventArgs
	{
		public float PercentComplete { get; }

		public ProgressEventArgs(long processed, long total)
		{
			// For example, 50 of 200 gives 25; a zero total gives infinity or NaN, and both become
			// 100 on the next line.
			float pc = 100f * ((float)processed / total);

			PercentComplete = (pc <= 100f) ? pc : 100f;
		}

		public ProgressEventArgs(float percentComplete) => PercentComplete = (percentComplete <= 100f) ? percentComplete : 100f;
	}
}
