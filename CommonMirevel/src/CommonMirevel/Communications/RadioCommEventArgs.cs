/*
 * Carries one RadioMessage to event handlers; Message returns the same reference given to the
 * constructor, so handlers see the sender's object.
 */
using System;

using PeldeRo;

namespace CommonMirevel.Communications
{
	public class RadioCommEventArgs : System.EventArgs
	{
        #region Data Fields

        #region Private data fields

        private RadioMessage m_message;

        #endregion
        #endregion

        #region Constructor

        public RadioCommEventArgs(RadioMessage message)
        {
            m_message = message;
        }

        #endregion

        #region Properties
        public RadioMessage Message
        {
            get
            {
                return m_message;
            }
        }

        #endregion
    }
}
