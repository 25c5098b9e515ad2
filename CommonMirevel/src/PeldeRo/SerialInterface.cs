/*
 * Wraps a SerialPort for the radio link: Connect opens the port at 115200 baud with 8 data bits,
 * no parity, two stop bits and no handshake, and the send methods write whole byte arrays. Read
 * copies up to 3000 received bytes out of a reused buffer, and ReadByte reads a single byte; both
 * turn a read timeout into a null result or a false flag rather than an exception.
 */
using System;
using System.IO.Ports;
using Microsoft.Win32;

namespace PeldeRo
{
    /**
     * This class handles interface through the serial port.
     */ 
    class SerialInterface
    {
        // 
        // CONSTANTS
        // 
        private const int TEMP_BUF_SIZE = 3000;

        // 
        // MEMBER VARIABLES
        // 
        private SerialPort m_serialPort;
        /// <summary>
        /// Reused by every read; Read copies out of it, so arrays it returns are not overwritten by
        /// later reads.
        /// </summary>
        private Byte[] m_tempBuffer = new Byte[TEMP_BUF_SIZE];
        private int m_bytesRead;

        public int ReadTimeout
        {
            get {return m_serialPort.ReadTimeout;}
            set { m_serialPort.ReadTimeout = value; }
        }

        public int WriteTimeout
        {
            get { return m_serialPort.WriteTimeout; }
            set { m_serialPort.WriteTimeout = value;  }
        }

        /**
         * Constructor for the SerialInterface object.
         */
        internal SerialInterface() 
        {
        }

        internal bool Connect(string serialPort)
        {
            return InitSerialPort(serialPort);
        }

        internal void Disconnect()
        {
            try
            {
                // Any exception from Close is swallowed, including when Connect never ran and the
                // port is null.
                m_serialPort.Close();
            }
            catch (Exception) { }
        }

        internal void SendMessage(RadioMessage message)
        {
            Byte[] bytes = message.MessageData;
            // Writes the whole buffer, so the message needs to be trimmed to its size beforehand;
            // unlike SendMessageData this has no null or empty check.
            m_serialPort.Write(bytes, 0, bytes.Length);
        }

        internal void SendHexRecord(Byte[] record)
        {
            m_serialPort.Write(record, 0, record.Length);
        }

        internal void SendMessageData(RadioMessage message)
        {
            Byte[] bytes = message.MessageData;
            // Nothing is written before Connect or for an empty buffer.
            if (m_serialPort != null && bytes.Length != 0)
            {
                m_serialPort.Write(bytes, 0, bytes.Length);
            }
        }

        internal void SendBytes(Byte[] bytes)
        {
            if (m_serialPort != null && bytes.Length != 0)
            {
                m_serialPort.Write(bytes, 0, bytes.Length);
            }
        }

        #region Serial port initialization
        /**
         * 
         * @param serialPort Serial port associated with the radio
         */
        private bool InitSerialPort(string serialPort)
        {
            m_serialPort = new System.IO.Ports.SerialPort();
            m_serialPort.PortName = serialPort;
            m_serialPort.BaudRate = 115200;
            m_serialPort.Parity = Parity.None;
            m_serialPort.DataBits = 8;
            m_serialPort.StopBits = StopBits.Two;
            m_serialPort.Handshake = Handshake.None;
            // Reads give up after 100 ms; writes may block for up to 20 seconds.
            m_serialPort.ReadTimeout = 100;
            m_serialPort.WriteTimeout = 20000;

            try
            {
                // A failed open, for example a port that is missing or in use, returns false
                // instead of throwing.
                m_serialPort.Open();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Serial port methods
        internal Byte[] Read()
        {
            Byte[] bytes = null;
            try
            {
                m_bytesRead = 0;
                // A timeout with nothing read leaves the result null.
                m_bytesRead = m_serialPort.Read(m_tempBuffer, 0, TEMP_BUF_SIZE);
                if (m_bytesRead > 0)
                {
                    bytes = new Byte[m_bytesRead];
                    Array.Copy(m_tempBuffer, bytes, m_bytesRead);
                }
            }
            catch (TimeoutException)
            {
            }

            return bytes;
        }

        /// <summary>
        /// The returned byte is 0 when isSuccess is false, so callers have to test the flag, since
        /// 0 is also a valid data byte.
        /// </summary>
        internal Byte ReadByte(out bool isSuccess)
        {
            Byte bytes = 0;
            isSuccess = false;
            try
            {
                m_bytesRead = m_serialPort.Read(m_tempBuffer, 0, 1);
                if (m_bytesRead > 0)
                {
                    bytes = m_tempBuffer[0];
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                }
            }
            catch (TimeoutException)
            {
                isSuccess = false;
            }

            return bytes;
        }

        private void FinishCurrentPacket()
        {
        }

        private void BufferOverflow()
        {
        }


        #endregion

    }
}
