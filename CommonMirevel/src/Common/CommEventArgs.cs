using System;

namespace Common
{
	//***********************************************************************
	//
	// CommTimeoutEventArgs class: a read or write on a radio link timed out
	//
	//***********************************************************************
	public class CommTimeoutEventArgs : EventArgs
	{
		/// <summary>
		/// True when a read timed out, false when a write did.
		/// </summary>
		private bool m_isRead;

		public CommTimeoutEventArgs(bool isRead)
		{
			m_isRead = isRead;
		}

		public bool IsRead
		{
			get { return m_isRead; }
		}
	}

	//***********************************************************************
	//
	// ProgressStartEventArgs class: progress runs from MinValue to MaxValue
	//
	//***********************************************************************
	public class ProgressStartEventArgs : EventArgs
	{
		private int m_minValue;
		private int m_maxValue;

		/// <summary>
		/// The pair is stored as given, with no check that minValue is below maxValue. A 16 KB
		/// legacy FIPSCOM update reports 128 as the maximum, then progress values 1 to 128.
		/// </summary>
		public ProgressStartEventArgs(int minValue, int maxValue)
		{
			m_minValue = minValue;
			m_maxValue = maxValue;
		}

		public int MinValue
		{
			get { return m_minValue; }
		}

		public int MaxValue
		{
			get { return m_maxValue; }
		}
	}

	//***********************************************************************
	//
	// ProgressEventArgs class
	//
	//***********************************************************************
	public class ProgressEventArgs : EventArgs
	{
		private int m_progressValue;

		public ProgressEventArgs(int progressValue)
		{
			m_progressValue = progressValue;
		}

		public int ProgressValue
		{
			get { return m_progressValue; }
		}
	}

	//***********************************************************************
	//
	// ProgressEndEventArgs class
	//
	//***********************************************************************
	public class ProgressEndEventArgs : EventArgs
	{
	}
}
