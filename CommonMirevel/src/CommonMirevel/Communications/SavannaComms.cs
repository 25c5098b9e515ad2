using System;
using System.Collections.Generic;
using System.Threading;

using PeldeRo;
using Common;

namespace CommonMirevel.Communications
{
    /// <summary>
    /// TCP transport to the radio at a fixed address. Messages are framed on Send and replies are
    /// unframed by GetFramedMessageBuffer. An optional monitor thread reads packets on a second
    /// connection.
    /// </summary>
    public class SavannaComms : Comms
    {
        #region Data Fields

        #region Constants

        /// <summary>Constant that holds the Savanna radio IP port</summary>
        public const ushort IP_PORT = 65535;
		public const string STRING_RADIO_IP_ADDRESS = "10.250.46.6";
		public const string STRING_HOST_IP_ADDRESS = "10.250.46.5";
		public const string STRING_SUBNET_MASK = "255.255.255.0";
		public const string STRING_NET_ADAPTER_DESC = "NDIS";

		/// <summary>Application setting that overrides the radio's address.</summary>
		public const string SETTING_RADIO_IP_ADDRESS = "SavannaRadioIPAddress";

		#endregion

		#region Private data fields

		SavannaCommsIO m_savannaCommIO;

        Thread m_commThread;
        Thread m_monitorThread;

        bool m_isCommThreadAlive;
        bool m_isMonitorThreadAlive;
        bool m_isMonitoring;

        Queue<RadioMessage> m_sendQ;
        object m_sendQLock;

		#endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor that creates a SavannaComms object with the given callback function for
        /// processing messages received from the Savanna
        /// </summary>
        /// <param name="CommsCallbacks">Callback function for the comms object</param>
        public SavannaComms(ICommsCallbacks CommsCallbacks)
        {
            m_CommsCallbacks = CommsCallbacks;
            m_savannaCommIO = new SavannaCommsIO();
            m_sendQ = new Queue<RadioMessage>();
            m_sendQLock = new object();
        }


        #endregion
        #region Properties

        /// <summary>The radio's address: the SavannaRadioIPAddress application setting, else
        /// STRING_RADIO_IP_ADDRESS.</summary>
        public static string RadioIPAddress
        {
            get { return System.Configuration.ConfigurationManager.AppSettings[SETTING_RADIO_IP_ADDRESS] ?? STRING_RADIO_IP_ADDRESS; }
        }

        #endregion
        #region Methods

        #region Overridden methods

        /// <summary>Specifies which delegates to call to start and end Set Addressing and optionally
        /// gives the delegate to be called if the radio sets returns an error when setting addresses.
        /// If the start delegate is not supplied, it is not called.<br></br>
        /// The other two delegates have two options, only supplying the end delegate or supplying all three delegates.</summary>
        public void SetDelegatesForSetAddressing(SavannaSetAddressingStartDelegate StartSetAddressing,
            SavannaSetAddressingEndDelegate EndSetAddressing, SavannaSetAddressingErrorDelegate SetAddressingError)
        {
            m_savannaCommIO.SetDelegatesForSetAddressing(StartSetAddressing, EndSetAddressing, SetAddressingError);
        }


        /// <summary>If the call to SetAddress is called after the connection, then set this to false.<br></br>
        /// If it should be called before the connection, set this to true.</summary>
        public void SetSetAddressOnConnect(bool callSetAddress)
        {
            m_savannaCommIO.SetSetAddressOnConnect(callSetAddress);
        }


        public void SetAlwaysSkipSetAddress(bool alwaysSkip)
        {
            m_savannaCommIO.SetAlwaysSkipSetAddress(alwaysSkip);
        }

        protected override void RaiseCommTimeoutEvent(bool isRead)
        {
            base.RaiseCommTimeoutEvent(isRead);
        }

        protected override void RaiseMessageSentEvent()
        {
            base.RaiseMessageSentEvent();
        }

        /// <summary>Call the methods in the comms I/O class to set the host PC IP address,
        /// turn off the loopback adapter, and set other optional networking parameters.</summary>
        public bool SetAddressing(bool isSetting)
        {
            return m_savannaCommIO.SetAddressing(isSetting);
        }


        public override bool Connect()
        {
            if (!m_isConnected)
            {
                m_isConnected = m_savannaCommIO.Connect();
                m_isMonitoring = false;
                if (m_isConnected)
                {
                    StartCommThread();
                }
            }

            return m_isConnected;
        }


        public override void Disconnect()
        {
            // Holding the send lock keeps the comm thread from dequeuing while the connection is
            // torn down.
            lock (m_sendQLock)
            {
                if (m_isConnected)
                {
                    m_isConnected = false;
                    m_isCommThreadAlive = false;
                    //a join here would cause the GUI to be unresponsive until
                    //both comm thread/monitor thread stop repeatedly trying
                    //to operate on the photon tcp port
                    m_savannaCommIO.Disconnect();
                }

                if (m_isMonitoring)
                {
                    m_isMonitoring = false;
                    m_isMonitorThreadAlive = false;
                    //a join here would cause the GUI to be unresponsive until
                    //both comm thread/monitor thread stop repeatedly trying
                    //to operate on the photon tcp port
                    m_savannaCommIO.StopMonitoring();
                }
            }
        }


        public override void Send(RadioMessage message)
        {
            lock (m_sendQLock)
            {
                // Framing happens here, so MessageData is replaced by its framed form in the
                // caller's message object.
                message.MessageData = FrameMessageBuffer(message.MessageData);

                m_sendQ.Enqueue(message);
            }
        }

        #endregion
        #region Utility methods

        /// <summary>Only called by CommThread.  If there are messages in the queue, the first one
        /// is removed from the queue and sent.  The isResponseExpected is read from the message and
        /// returned to RunCommThread.</summary>
        /// <returns>
        /// True if a message was sent<br></br>
        /// False if either the queue is empty (isResponseExpected is false) or
        /// the message could not be sent (isResponseExpected is true)
        /// </returns>
        private bool CheckSending(out bool isResponseExpected)
        {
            bool isSent = false;
            bool isWriteFailed = false;
            isResponseExpected = false;

            lock (m_sendQLock)
            {
                if (m_sendQ.Count > 0)
                {
                    RadioMessage message = m_sendQ.Dequeue();
                    isResponseExpected = message.IsResponseExpected;
                    try
                    {
                        m_savannaCommIO.SendBytes(message.MessageData);
                        isSent = true;
                    }
                    catch (System.TimeoutException)
                    {
                        isSent = false;
                        isWriteFailed = true;
                    }
                    catch (System.IO.IOException)
                    {
                        isSent = false;
                        isWriteFailed = true;
                    }
                }
            }

            // Raised outside the lock: a listener may send or disconnect, which takes the lock.
            if (isWriteFailed)
            {
                RaiseCommTimeoutEvent(false);
            }

            return isSent;
        }


        private void ClearSendQ()
        {
            lock (m_sendQLock)
            {
                m_sendQ.Clear();
            }
        }


        #endregion

        #region Monitoring methods

        /// <summary>
        /// Monitoring of packets coming over port 65535<br></br>
        /// To start monitoring, call SetMonitorPackets( true ). To stop monitoring,
        /// call SetMonitorPackets( false ).
        /// </summary>
        public override bool SetMonitorPackets(bool monitor)
        {
            if (monitor)
            {
                m_isMonitoring = m_savannaCommIO.StartMonitoring();
                if (m_isMonitoring)
                {
                    StartMonitoringThread();
                }
            }
            else
            {
                if (m_isMonitoring)
                {
                    m_isMonitoring = false;
                    m_isMonitorThreadAlive = false;
                    //a join here would cause a deadlock - the connect will not complete until
                    //this thread exits, but staying in the thread causes the deadlock!
                    m_savannaCommIO.StopMonitoring();
                }
            }
            return m_isMonitoring;
        }

        #endregion
        #region Thread methods

        private void StartCommThread()
        {
            m_isCommThreadAlive = true;
            m_commThread = new System.Threading.Thread(new ThreadStart(RunCommThread));
            m_commThread.Start();
        }


        private void StartMonitoringThread()
        {
            m_isMonitorThreadAlive = true;
            m_monitorThread = new System.Threading.Thread(new ThreadStart(RunMonitorThread));
            m_monitorThread.Start();
        }

        private void RunCommThread()
        {
            byte[] buffer;
            bool isResponseExpected;

            RadioMessage message = new RadioMessage();

            // Spins without sleeping while the queue is empty. A reply is read only for messages
            // that expect one, and a missing reply drops all pending messages and raises a read
            // timeout.
            while (m_isCommThreadAlive)
            {
                if (CheckSending(out isResponseExpected))
                {
                    if (isResponseExpected)
                    {
                        buffer = GetFramedMessageBuffer(false);

                        RaiseMessageSentEvent();

                        if (buffer == null)
                        {
                            ClearSendQ();
                            RaiseCommTimeoutEvent(true);
                        }
                    }
                    else
                    {
                        buffer = null;

                        RaiseMessageSentEvent();
                    }

                    if (buffer != null)
                    {
                        message.MessageData = buffer;

                        // The same message object is reused for every callback.
                        m_CommsCallbacks.MessageReceived(message);
                    }
                }
            }

        } //end of private void RunCommThread()


        /// <summary>Run thread for monitoring packets.</summary>
        private void RunMonitorThread()
        {
            byte[] buffer;

            RadioMessage message = new RadioMessage();

            while (m_isMonitorThreadAlive)
            {
                buffer = GetFramedMessageBuffer(true);

                if (buffer != null)
                {
                    message.MessageData = buffer;

                    m_CommsCallbacks.MessageReceived(message);
                }
            }
        } //end of private void RunMonitorThread()

        /// <summary>Gets a framed buffer from either the main comm thread or the monitor thread</summary>
        /// <param name="fromMonitorThread">Whether the buffer needed is for the main thread or the monitor thread</param>
        /// <returns>The framed message received or null if no message could be received.</returns>
        private byte[] GetFramedMessageBuffer(bool fromMonitorThread)
        {
            int i;
            bool recvCharValid, isMessageReceived = false;
            byte recvChar;
            int messageIndex, framedMessageIndex, messageLength;
            byte[] framedMessageBuffer, messageBuffer;
            sbyte messageChecksum;
            bool isMessageBufferExceeded = false;

            //init
            framedMessageIndex = 0;
            isMessageReceived = false;

            //reserve declared bytes for framed message buffer since within this do loop
            //the message buffer (not the framed message buffer which requires at least twice the 
            //size of the given buffer) can exceed its given resolution (which would crash the app)
            framedMessageBuffer = new byte[296];
            messageBuffer = new byte[296];

            while (!isMessageReceived && !isMessageBufferExceeded)
            {
                //if this method call is from the monitor thread, call GetMonitorByte to get the monitoring
                //message byte
                if (fromMonitorThread)
                {
                    recvChar = m_savannaCommIO.GetMonitorByte(out recvCharValid);
                }
                //else if this method call is from the main comm thread, call GetByte to get a byte over the 
                //main socket port 65535
                else
                {
                    recvChar = m_savannaCommIO.ReadByte(out recvCharValid);
                }

                //if last char was read correctly, continue
                if (recvCharValid)
                {
                    //if started, then reset framed buffer index and start data saving
                    if (recvChar == 0x80)
                    {
                        // A new start delimiter throws away any partial frame, so reading can
                        // resynchronize after noise.
                        framedMessageIndex = 0;
                    }
                    //do nothing with end delimiter, just let loop exit when while condition fails
                    else if (recvChar == 0x81)
                    {
                    }
                    //else just add to end of framed message buffer
                    else if (framedMessageIndex < framedMessageBuffer.Length)
                    {
                        framedMessageBuffer[framedMessageIndex++] = recvChar;
                    }
                    //frame is longer than the framed message buffer can hold
                    else
                    {
                        isMessageBufferExceeded = true;
                    }

                    //if end delimiter, extract message block
                    if (recvChar == 0x81)
                    {
                        //save away the index of the end delimiter
                        messageLength = framedMessageIndex;

                        //reset framed message index for parsing rest of buffer
                        framedMessageIndex = 0;

                        //set index into the buffer
                        i = 0;

                        while (i < messageLength)
                        {
                            recvChar = framedMessageBuffer[i++];
                            if (recvChar == 0x82)
                            {
                                if (i >= messageLength)
                                {
                                    break;
                                }
                                recvChar = framedMessageBuffer[i++];
                                switch (recvChar)
                                {
                                    case 0x00:
                                        messageBuffer[framedMessageIndex++] = 0x80;
                                        break;
                                    case 0x01:
                                        messageBuffer[framedMessageIndex++] = 0x81;
                                        break;
                                    case 0x02:
                                        messageBuffer[framedMessageIndex++] = 0x82;
                                        break;
                                    // An unknown escape code drops both bytes.
                                    default:
                                        break;
                                } //end of switch
                            } //end of if 0x82 char received and resolved into where it belongs
                            else
                            {
                                messageBuffer[framedMessageIndex++] = recvChar;
                            }
                        } //end of while leaving resolved message buffer

                        //compute message checksum to make sure message is ok (this includes message checksum at end byte)
                        messageChecksum = 0;
                        for (i = 0; i < framedMessageIndex; i++)
                        {
                            messageChecksum += (sbyte)messageBuffer[i];
                        }
                        //if checksum matches then indicate that a complete message has been received
                        //anything after this point the caller should be able to parse the buffer and make
                        //sense out of it. Calling methods should double check that the length of the buffer
                        //makes sense in relation to what message type was received in the buffer
                        if (messageChecksum == 0 && framedMessageIndex > 0)
                        {
                            //set new length to reflect error free byte count (remember sum was 
                            //on all bytes in buffer up to and including message checksum at end which
                            //was set to zero to zero out message checksum)
                            framedMessageIndex--;

                            Array.Resize<byte>(ref messageBuffer, framedMessageIndex);

                            isMessageReceived = true;
                        }
                        else
                        {
                            // A failed checksum starts a fresh frame; the loop keeps reading.
                            framedMessageIndex = 0;
                        }
                    }
                } //end of if last was valid
                else
                {
                    isMessageBufferExceeded = true;
                }
            }

            if (isMessageBufferExceeded)
            {
                messageBuffer = null;
            }

            return messageBuffer;
        } //end of private byte[] GetFramedMessageBuffer(bool fromMonitorThread)

        #endregion

        #endregion
    }
}
