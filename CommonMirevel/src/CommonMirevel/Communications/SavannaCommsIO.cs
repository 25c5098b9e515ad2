using System;
using System.Net.Sockets;
using System.Threading;
using Common;
using System.Configuration.Install;
using System.Net.NetworkInformation;

namespace CommonMirevel.Communications
{
	/// <summary>This class performs the low level socket communication with the Savanna.  It connects, disconnects,
	/// sets addressing, sends/receives bytes and starts/stops monitoring</summary>
	public class SavannaCommsIO
	{
		#region Private data fields
		/// <summary>The communication socket</summary>
		private TcpClient m_tcpClient;

		/// <summary>The socket used for monitoring</summary>
		private TcpClient m_monitoringTcpClient;

		/// <summary>The semaphore for protecting threads in Set Addressing.</summary>
		private Semaphore m_setAddressSemaphore;

		/// <summary>Whether addressing has already been set so additional calls to SetAddressing
		/// can exit early.</summary>
		private bool m_isAddressingSet = false;

		/// <summary>The section of the buffer currently being read by GetByte</summary>
		private byte[] m_readBuffer;

		/// <summary>How far into the current section of the buffer GetByte has read</summary>
		private int m_readBufferIndex;

		/// <summary>How much of the buffer is currently being read (or actually is the number of 
		/// bytes in the current section of the buffer)</summary>
		private int m_readBufferDataLength;

		/// <summary>The address of the method to call when Set Addressing has started executing</summary>
		private Comms.SavannaSetAddressingStartDelegate m_SetAddressingStartDelegate;

		/// <summary>The address of the method to call when Set Addressing has finished executing</summary>
		private Comms.SavannaSetAddressingEndDelegate m_SetAddressingEndDelegate;

		/// <summary>The address of the method to call if Set Addressing gets an error from the radio</summary>
		private Comms.SavannaSetAddressingErrorDelegate m_SetAddressingErrorDelegate;

		/// <summary>Whether or not to call SetAddressing before connecting to the radio.</summary>
		private bool m_setAddressOnConnect;

		/// <summary>Wheher or not to ignore all calls to SetAddress.</summary>
		/// <remarks>This was added because Mirevel Comm needs the ability to stop the automatic setting/unsetting
		/// of the address</remarks>
		private bool m_alwaysSkipSetAddress;

		#endregion

		#region Constructor
		/// <summary>Constructor that allocates memory for variables</summary>
		public SavannaCommsIO()
		{
			m_isAddressingSet = false;
			// The index starts at the data length, so the first GetByte call reads from the
			// socket.
			m_readBuffer = new byte[150];
			m_readBufferDataLength = m_readBuffer.Length;
			m_readBufferIndex = m_readBufferDataLength;
			// A single slot, so only one thread at a time runs SetAddressing.
			m_setAddressSemaphore = new Semaphore(1, 1);

			//this delegate can always be null which SetAddressing will check for and ignore if it is null
			m_SetAddressingStartDelegate = null;
			m_SetAddressingEndDelegate = null;
			m_SetAddressingErrorDelegate = null;

			m_setAddressOnConnect = true;

			m_alwaysSkipSetAddress = false;
		}
		#endregion

		#region Methods
		/// <summary>Specifies which delegates to call to start and end Set Addressing and optionally
		/// gives the delegate to be called if the radio sets returns an error when setting addresses.
		/// If the start delegate is not supplied, it is not called.<br></br>
		/// The other two delegates have two options, only supplying the end delegate or supplying all three delegates.</summary>
		public void SetDelegatesForSetAddressing(Comms.SavannaSetAddressingStartDelegate StartSetAddressDelegate, 
			Comms.SavannaSetAddressingEndDelegate EndSetAddressDelegate, Comms.SavannaSetAddressingErrorDelegate SetAddressErrorDelegate)
		{
			if (StartSetAddressDelegate == null)
			{
				m_SetAddressingStartDelegate = null;
			}
			else
			{
				m_SetAddressingStartDelegate = new Comms.SavannaSetAddressingStartDelegate(StartSetAddressDelegate);
			}

			if (EndSetAddressDelegate == null)
			{
				m_SetAddressingEndDelegate = null;
			}
			else
			{
				m_SetAddressingEndDelegate = new Comms.SavannaSetAddressingEndDelegate(EndSetAddressDelegate);
			}

			if (SetAddressErrorDelegate == null)
			{
				m_SetAddressingErrorDelegate = null;
			}
			else
			{
				m_SetAddressingErrorDelegate = new Comms.SavannaSetAddressingErrorDelegate(SetAddressErrorDelegate);
			}
		}


		/// <summary>If the call to SetAddress is called after the connection, then set this to false.<br></br>
		/// If it should be called before the connection, set this to true.</summary>
		public void SetSetAddressOnConnect(bool callSetAddress)
		{
			m_setAddressOnConnect = callSetAddress;
		}


		/// <summary>If the caller is setting the addressing manually (with Mirevel Comm), then one is allowed to 
		/// function pass this function atrue and have see the current value each time SetAdressing is called.</summary>
		public void SetAlwaysSkipSetAddress(bool alwaysSkipSetAddress)
		{
			m_alwaysSkipSetAddress = alwaysSkipSetAddress;
		}


		/// <summary>Call the methods defined in the CommonMirevel Common.Util class to set the host PC IP address,
		/// turn off the loopback adapter, and set other optional networking parameters.</summary>
		public bool SetAddressing(bool isSetting)
		{
			if (m_alwaysSkipSetAddress)
			{
				return true;
			}

			m_setAddressSemaphore.WaitOne();

			if (m_SetAddressingStartDelegate != null)
			{
				// Tells the start delegate whether the adapter will actually be reconfigured on
				// this call.
				m_SetAddressingStartDelegate(isSetting && !m_isAddressingSet);
			}

			var wasAddressingSet = true;

			//If the caller is setting the addressing and it isn't already set, then call SetNetworkAdapterIP.
			//If the caller is unsetting the addressing set the flag to true so that it can be set again.
			if (isSetting)
			{
				if (!m_isAddressingSet)
				{
					// The flag is set before the attempt, so a failed attempt is not retried until
					// SetAddressing(false) is called.
					m_isAddressingSet = true;
					uint errCode = 0;
					wasAddressingSet = Util.SetNetworkAdapterIP(SavannaComms.STRING_HOST_IP_ADDRESS, 
						SavannaComms.STRING_SUBNET_MASK, SavannaComms.STRING_NET_ADAPTER_DESC, ref errCode);
					if (errCode != 0 &&
						m_SetAddressingErrorDelegate != null)
					{
						m_SetAddressingErrorDelegate(errCode);
					}
				}
			}
			else
			{
				m_isAddressingSet = false;
			}

			if (m_SetAddressingEndDelegate != null)
			{
				m_SetAddressingEndDelegate();
			}

			m_setAddressSemaphore.Release();
			return wasAddressingSet;
		}

		/// <summary>Sets the addressing then connects to the radio at port 65535</summary>
		/// <returns>Whether or not the connection to the Savanna was successful.</returns>
		public bool Connect()
		{
			bool isConnected;
			if (m_setAddressOnConnect)
			{
				//NOTE: this call to SetAddressing has to happen before Connect - what was happening is that SetAddressing got called twice - once in connect and once in flash
				//and sometimes that connecting/reconnecting would fail to the new IP address.
				isConnected = SetAddressing(true);
			}
			else
			{
				isConnected = true;
			}

			if (isConnected)
			{
				try
				{
					m_tcpClient = new TcpClient();
					m_tcpClient.NoDelay = true;
					m_tcpClient.Connect(SavannaComms.RadioIPAddress, SavannaComms.IP_PORT);
					isConnected = m_tcpClient.Connected;
					if (isConnected)
					{
						// Timeouts are in milliseconds, 16 s to receive and 12 s to send; they
						// make a blocked read or write throw IOException.
						m_tcpClient.ReceiveTimeout = 16000;
						m_tcpClient.SendTimeout = 12000;
					}

				}
				catch (SocketException)
				{
					isConnected = false;
				}
			}
			return isConnected;
		}

		/// <summary>Disconnects from the Savanna radio, closing the socket</summary>
		public void Disconnect()
		{
			// m_tcpClient is still null if Connect was never reached.
			if (m_tcpClient != null && m_tcpClient.Connected)
			{
				m_tcpClient.GetStream().Close();

				m_tcpClient.Close();
			}
		}

		/// <summary>Starts monitoring packets over port 65535</summary>
		public bool StartMonitoring()
		{
			bool isClientConnected;

			try
			{
				Disconnect();

				// Main connection bytes still buffered are not handed to the monitor's reader.
				m_readBufferDataLength = m_readBuffer.Length;
				m_readBufferIndex = m_readBufferDataLength;

				m_monitoringTcpClient = new TcpClient();
				m_monitoringTcpClient.Connect(SavannaComms.RadioIPAddress, SavannaComms.IP_PORT);
				isClientConnected = m_monitoringTcpClient.Connected;
				if (isClientConnected)
				{
					// Zero means reads on the monitor socket block with no timeout.
					m_monitoringTcpClient.ReceiveTimeout = 0;
				}
			}
			catch (SocketException)
			{
				isClientConnected = false;
			}

			return isClientConnected;
		}

		/// <summary>Stops monitoring packet over port 65535</summary>
		public void StopMonitoring()
		{
			// A monitor connection the radio dropped is closed too.
			if (m_monitoringTcpClient.Connected)
			{
				m_monitoringTcpClient.GetStream().Close();
			}
			m_monitoringTcpClient.Close();

			// Monitor bytes still buffered are not handed to the main connection's reader.
			m_readBufferDataLength = m_readBuffer.Length;
			m_readBufferIndex = m_readBufferDataLength;

			// Restores the main connection that StartMonitoring closed.
			Connect();
		}

		/// <summary>This is the guts of receiving bytes from the Savanna.  It gets more bytes if none are already buffered.<br></br>
		/// If the connection is lost, it reinitializes the buffer.</summary>
		private byte GetByte(out bool isByteRead)
		{
			byte recvByte = 0;
			isByteRead = true;

			if (m_readBufferIndex >= m_readBufferDataLength)
			{
				try
				{

					//if there is no data already read into buffer then read some bytes from the socket
					m_readBufferDataLength = m_tcpClient.GetStream().Read(m_readBuffer, 0, m_readBuffer.Length);

					//if the number of bytes read is greater than 0 then there is data to parse
					if (m_readBufferDataLength > 0)
					{
						//start parsing at index 0 (note first byte in buffer is parsed in this statement)
						m_readBufferIndex = 0;

						recvByte = m_readBuffer[m_readBufferIndex++];
					}
					//else there was a comm error on read from socket
					else
					{
						isByteRead = false;
					}
				}
				catch (System.IO.IOException)
				{
					isByteRead = false;
				}
				catch (System.InvalidOperationException)
				{
					isByteRead = false;
				}
			}
			else
			{
				recvByte = m_readBuffer[m_readBufferIndex++];
			}

			//If the connection is lost, reload the whole buffer
			if (!isByteRead)
			{
				m_readBufferDataLength = m_readBuffer.Length;
				m_readBufferIndex = m_readBufferDataLength;
			}

			return recvByte;
		}

		/// <summary>This is the guts of receiving bytes from the Savanna over the monitor port.  It gets more bytes if none are already buffered.<br></br>
		/// If the connection is lost, it reinitializes the buffer.</summary>
		public byte GetMonitorByte(out bool isByteRead)
		{
			// Shares m_readBuffer and its indexes with GetByte; StartMonitoring and StopMonitoring
			// empty it when they switch connections.
			byte recvByte = 0;
			isByteRead = true;

			if (m_readBufferIndex >= m_readBufferDataLength)
			{
				try
				{
					//if there is no data already read into buffer then read some bytes from the socket
					m_readBufferDataLength = m_monitoringTcpClient.GetStream().Read(m_readBuffer, 0, m_readBuffer.Length);

					//if the number of bytes read is greater than 0 then there is data to parse
					if (m_readBufferDataLength > 0)
					{
						//start parsing at index 0 (note first byte in buffer is parsed in this statement)
						m_readBufferIndex = 0;

						recvByte = m_readBuffer[m_readBufferIndex++];
					}
					//else there was a comm error on read from socket
					else
					{
						isByteRead = false;
					}
				}
				catch (System.IO.IOException)
				{
					isByteRead = false;
				}
				catch (System.InvalidOperationException)
				{
					isByteRead = false;
				}
			}
			else
			{
				recvByte = m_readBuffer[m_readBufferIndex++];
			}

			//If the connection is lost, reload the whole buffer
			if (!isByteRead)
			{
				m_readBufferDataLength = m_readBuffer.Length;
				m_readBufferIndex = m_readBufferDataLength;
			}

			return recvByte;
		}

        /// <summary>Reads a byte from the buffer, reloading the buffer if needed</summary>
        /// <returns>If the bytes in buffer are all read, then zero, otherwise the next byte read from the buffer</returns>
        public byte ReadByte(out bool isByteRead)
        {
            byte recvByte = GetByte(out isByteRead);

            return recvByte;
        }


        /// <summary>Sends a byte array to the radio</summary>
        public void SendBytes(byte[] buffer)
        {
            // A failed write reaches CheckSending as an IOException.
            try
            {
                NetworkStream stream = m_tcpClient.GetStream();
                if (stream != null)
                {
                    stream.Write(buffer, 0, buffer.Length);
                }
            }
            catch (System.InvalidOperationException e)
            {
                throw new System.IO.IOException(e.Message, e);
            }
        }

        #endregion


    } //end of public class SavannaCommsIO
} //end of namespace CommonMirevel.Communications
