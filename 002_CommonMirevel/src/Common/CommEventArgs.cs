using System;

namespace Common
{
	/// <summary>A read or write on a radio link that timed out.</summary>
	public class CommTimeoutEventArgs : EventArgs
	{
		public CommTimeoutEventArgs(bool isRead)
		{
			IsRead = isRead;
		}

		public bool IsRead { get; private set; }
	}

	/// <summary>A transfer has started; progress runs from MinValue to MaxValue.</summary>
	public class ProgressStartEventArgs : EventArgs
	{
		public ProgressStartEventArgs(int minValue, int maxValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public int MinValue { get; private set; }
		public int MaxValue { get; private set; }
	}

	public class ProgressEventArgs : EventArgs
	{
		public ProgressEventArgs(int progressValue)
		{
			ProgressValue = progressValue;
		}

		public int ProgressValue { get; private set; }
	}

	public class ProgressEndEventArgs : EventArgs
	{
	}
}
