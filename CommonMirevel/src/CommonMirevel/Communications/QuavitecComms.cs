/*
 * Adapts a RadioInterface to the Comms methods. The constructor hands it the callbacks'
 * MessageReceived, so received messages go straight to the caller. Connect, Disconnect and Send
 * forward to it, and IsConnected holds the last Connect result until Disconnect.
 */
using CommonMirevel.Communications;
using PeldeRo;

namespace CommonMirevel.Communications
{
	public class QuavitecComms : Comms
		{
        #region Data Fields

        #region Private data fields

		RadioInterface m_quavitecUSB2SerialRadioInterface;

		#endregion
        #endregion

        #region Constructor

        public QuavitecComms(ICommsCallbacks CommsCallbacks)
		{
			m_CommsCallbacks = CommsCallbacks;

			m_quavitecUSB2SerialRadioInterface = new RadioInterface(m_CommsCallbacks.MessageReceived);
		}

        #endregion

        #region Overridden methods

        public override bool Connect()
        {
            // The inherited DEFAULT_LOG_FILE name is passed on.
            m_isConnected = m_quavitecUSB2SerialRadioInterface.Connect(DEFAULT_LOG_FILE);
            return m_isConnected;
        }


        public override void Disconnect()
        {
            // Disconnect is forwarded only while connected.
            if (m_isConnected)
            {
                m_isConnected = false;
                m_quavitecUSB2SerialRadioInterface.Disconnect();
            }

		}


		public override void Send(RadioMessage message)
		{
			m_quavitecUSB2SerialRadioInterface.SendMessage(message);
		}
		#endregion
	}
}
