using System;

using PeldeRo;
using Common;

namespace CommonMirevel.Communications
{
	/// <summary>
	/// Base transport. Subclasses override Connect, Disconnect, Send and monitoring; the base
	/// versions do nothing and report failure.
	/// </summary>
	public class Comms
	{
        #region Data Fields

        protected const string DEFAULT_LOG_FILE = "CommDefs.log";

        #region Protected data fields

        protected bool m_isConnected;

        protected ICommsCallbacks m_CommsCallbacks;

        #endregion
        #endregion

        #region Constructor

        public Comms()
		{
            m_isConnected = false;
		}

        #endregion
        #region Methods

        #region Virtual methods

        public virtual bool Connect()
		{
			return false;
		}


		public virtual void Disconnect()
		{
		}


        public virtual bool SetMonitorPackets(bool monitor)
        {
            return false;
        }


		public virtual void Send(RadioMessage message)
		{
		}

		#endregion

		#region Delegates for Set Addressing
		/// <summary>This delegate allows the programmer to perform a specific function 
		/// when Set Addressing starts.</summary>
		/// <param name="canDelay">Whether or not the caller can delay by having the GUI, for example, exit before performing the
		/// SetAddressing calls.</param>
		public delegate void SavannaSetAddressingStartDelegate(bool canDelay);

		/// <summary>This delegate allows the programmer to perform a specific function 
		/// when Set Addressing ends.</summary>
		public delegate void SavannaSetAddressingEndDelegate();

		/// <summary>This delegate allows the programmer to perform a specific function 
		/// when Set Addressing runs into an error.</summary>
		/// <param name="errCode">Radio error code.</param>
		public delegate void SavannaSetAddressingErrorDelegate(uint errCode);
		#endregion

		#region Delegates for Comm and Message Events
		/// <summary>Delegate for processing comms timeout events</summary>
		/// <param name="comms">The SavannaComms object calling the delegate</param> 
		/// <param name="eventArgs">Arguments for tcp timeouts and read/write timeouts</param>
		public delegate void CommTimeoutEventHandler(object comms,
			CommTimeoutEventArgs eventArgs);


		/// <summary>Delegate for processing message sent events</summary>
		/// <param name="comms">The SavannaComms object calling the delegate</param> 
		/// <param name="eventArgs">Arguments relative to message sent events (none currently)</param>
		public delegate void MessageSentEventHandler(object comms,
			System.EventArgs eventArgs);

		#endregion

		#region Event handlers
		/// <summary>
		/// The empty default handlers let the events be raised without a null check.
		/// </summary>
		public event CommTimeoutEventHandler OnCommTimeoutEvent = delegate { };
		public event MessageSentEventHandler OnMessageSentEvent = delegate { };
		#endregion

		#region Utility methods

		protected virtual void RaiseCommTimeoutEvent(bool isRead)
		{
			OnCommTimeoutEvent(this, new CommTimeoutEventArgs(isRead));
		}

		protected virtual void RaiseMessageSentEvent()
		{
			OnMessageSentEvent(this, new System.EventArgs());
		}


        /// <summary>
        /// Writes byteToFrame at byteIndexToFrame, escaping the delimiters 0x80 and 0x81 and the
        /// escape byte 0x82 as two bytes. Returns the next free index. The buffer must have room
        /// for two bytes.
        /// </summary>
        public ushort FrameByte(byte byteToFrame,
                                ushort byteIndexToFrame,
                                byte[] framedMessageBuffer)
        {
            ushort j = byteIndexToFrame;

            switch (byteToFrame)
            {
                case 0x80:
                    //framed value for 0x80 is 0x82 0x00
                    framedMessageBuffer[j++] = 0x82;
                    framedMessageBuffer[j++] = 0x00;
                    break;

                case 0x82:
                    //framed value for 0x82 is 0x82 0x02
                    framedMessageBuffer[j++] = 0x82;
                    framedMessageBuffer[j++] = 0x02;
                    break;

                case 0x81:
                    //framed value for 0x81 is 0x82 0x01
                    framedMessageBuffer[j++] = 0x82;
                    framedMessageBuffer[j++] = 0x01;
                    break;

                //all other values do not need special framing to account for
                //comm framing like 0x80 does
                default:
                    framedMessageBuffer[j++] = byteToFrame;
                    break;
            }
            return j;

        }

        /// <summary>
        /// Frame layout: 0x80, the escaped payload, the escaped checksum byte, then 0x81. The
        /// checksum is the negated 8-bit sum, so payload plus checksum sums to zero. For example,
        /// payload 01 02 gives checksum FD and the frame 80 01 02 FD 81.
        /// </summary>
        public byte[] FrameMessageBuffer(byte[] messageBuffer)
        {
            ushort messageLength;
            ushort messageIndex = 0;
            ushort framedMessageIndex = 0;
            sbyte messageChecksum = 0;
            messageLength = (ushort)messageBuffer.Length;

            // Worst case is every byte escaped: (n + 1) * 2 for payload and checksum, plus the two
            // delimiters. The buffer is trimmed after framing. A payload of about 32766 bytes or
            // more overflows the ushort.
            ushort framedMessageLength = (ushort)(((messageLength + 1) * 2) + 2); //account for 0x80 start/0x8101 end in buffer and possible doubling of every byte of data
            byte[] framedMessageBuffer = new byte[framedMessageLength];

            byte tempByte;

            framedMessageBuffer[framedMessageIndex++] = 0x80;

            //message text
            while (messageLength > 0)
            {
                tempByte = messageBuffer[messageIndex++];
                messageChecksum += (sbyte)tempByte;
                framedMessageIndex = FrameByte(tempByte, framedMessageIndex, framedMessageBuffer);
                messageLength--;
            }

            //the message checksum
            messageChecksum = (sbyte)(-messageChecksum);

            framedMessageIndex = FrameByte((byte)messageChecksum, framedMessageIndex, framedMessageBuffer);

            framedMessageBuffer[framedMessageIndex++] = 0x81;
            Array.Resize<byte>(ref framedMessageBuffer, framedMessageIndex);
            return framedMessageBuffer;
        }
        #endregion
        #endregion

        #region Properties

        public bool IsConnected
        {
            get
            {
                return m_isConnected;
            }
            set
            {
                m_isConnected = value;
            }
        }
		#endregion
	} //end public class Comms
} //end namespace CommonMirevel.Communications
