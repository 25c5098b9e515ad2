/*
 * Carries a text message to event handlers; Message returns the string given to the constructor,
 * and nothing here changes it afterwards.
 */
using System;

namespace CommonMirevel.Communications
{
	public class RadioExceptionEventArgs : System.EventArgs
	{
        #region Data Fields

        #region Private data fields

        private string m_message;

        #endregion
        #endregion

        #region Constructor

        public RadioExceptionEventArgs(string message)
        {
            m_message = message;
        }

        #endregion

        #region Properties
        public string Message
        {
            get
            {
                return m_message;
            }
        }

        #endregion

    }
}
