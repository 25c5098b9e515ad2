/*
 * Carries RadioMessage traffic between the application and a radio over one of three links chosen
 * by m_comMode: a serial port located by ComPortLocator (USB mode), an RS-232 port, or the
 * USBDevice (MIREVEL_USB mode). Plain sends go through SessionManager or the USBDevice. On RS-232,
 * SendMessageData splits a message into CRC-checked, SLIP-framed packets, and SendPacket and
 * GetAckResult send each one and wait for the radio's Ack or Nak. ForwardRadioResponse then reads
 * the radio's reply packets, acknowledges each and hands the joined payload to the session
 * manager. The flags bSendData, bResendData and bNextPacketArrived and the msgData buffer carry
 * state from step to step, so these methods depend on running in that order, and incoming messages
 * and caught errors both reach the caller through the receiver callback.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using System.IO.Ports;
using System.Management;
using System.Windows.Forms;
using System.Diagnostics;

namespace PeldeRo
{
    public class RadioInterface
    {
        // 
        // CONSTANTS
        // 
        public enum CommunicationsMode
        {
            /// <summary>
            /// USB is the zero value, so a new RadioInterface starts in USB mode, and the
            /// parameterless Connect takes the port-locator path until ComMode is set to
            /// MIREVEL_USB.
            /// </summary>
            USB = 0,
            RS_232,
            MIREVEL_USB
        }

        public enum OperationMode
        {
            /// <summary>
            /// Normal is the zero value; SimulateResponseMessage makes SendMessage on a non-RS-232
            /// link return the message through the callback instead of sending it.
            /// </summary>
            Normal = 0,
            SimulateBootloader,
            SimulateResponseMessage
        }

        // protocol commands
        private const int SLIP_END = 0xC0;
        /// <summary>
        /// SLIP framing bytes: END opens and closes each frame, and an END or ESC inside the data
        /// is sent as ESC followed by ESC_END or ESC_ESC, so END never appears inside a frame body.
        /// </summary>
        private const int SLIP_ESC = 0xDB;
        private const int SLIP_ESC_END = 0xDC;
        private const int SLIP_ESC_ESC = 0xDD;
        private const string DEFAULT_LOG_FILE = "RadioInterface.log";
        /// <summary>
        /// Largest unframed RS-232 packet: 120 payload bytes plus 6 header and 2 CRC bytes; it is
        /// also the size of UnFrame's output buffer.
        /// </summary>
        private const int MAX_MESSAGE_SIZE = 128;
        /// <summary>
        /// Used both as the byte length of a framed Ack or Nak (END, 6 header bytes, 2 CRC bytes,
        /// END) and as the sleep in milliseconds between receive-queue checks.
        /// </summary>
        private const int MIN_RESPONSE_SIZE = 10;

        // 
        // DELEGATES
        // 
        public delegate void ReceiverCallbackDelegate(RadioMessage message);

        // 
        // MEMBER VARIABLES
        // 
        private ReceiverCallbackDelegate m_receiverCallback;
        private SessionManager m_sessionManager;
        private OperationMode m_testMode;
        private CommunicationsMode m_comMode;
        /// <summary>
        /// Collects the payloads of a multi-packet radio reply, up to 1024 bytes; msgDataIx is the
        /// next free index and carries over between calls, returning to zero only when a reply
        /// completes or overflows.
        /// </summary>
        private Byte[] msgData = new Byte[1024];
        private int msgDataIx;
        /// <summary>
        /// bSendData is false after a failed attempt; bResendData is set by a Nak or a bad response
        /// CRC and cleared by a timeout or an Ack.
        /// </summary>
        private bool bSendData = true;
        private bool bResendData;
        /// <summary>
        /// Set by GetAckResult when the bytes it read are the start of a radio data packet rather
        /// than an Ack or Nak; ForwardRadioResponse then restores the two bytes already consumed.
        /// </summary>
        private bool bNextPacketArrived = false;

        private CommonMirevel.Communications.MirevelUSB.USBDevice m_mirevelUSBDevice = null;
        public CommonMirevel.Communications.MirevelUSB.USBDevice MirevelUSBDevice { get { return m_mirevelUSBDevice; } }

        /**
         * Constructor for the RadioInterface object.
         * 
         * @callback Callback delegate to receive radio messages
         */
        public RadioInterface(ReceiverCallbackDelegate callback)
        {
            // The callback may be null: MessageReceived checks for it, but SendErrorMessage and
            // SimulateResponseMessage call it directly.
            m_receiverCallback = callback;
            m_sessionManager = new SessionManager(this);
            m_mirevelUSBDevice = new CommonMirevel.Communications.MirevelUSB.USBDevice();
        }

        /**
         * Connect to the hardware radio's USB port.
         */
        public bool Connect()
        {
            bool result = false;
            // Only an explicitly set MIREVEL_USB mode uses the USBDevice; the default USB mode
            // locates the radio's COM port and connects with the default log file.
            if (m_comMode == CommunicationsMode.MIREVEL_USB)
            {
                // Open is attempted only after the device is found, and either step failing
                // returns false.
                result = m_mirevelUSBDevice.FindDeviceJayhawk();
                if (result)
                    result = m_mirevelUSBDevice.Open();
            }
            else
            {
                result = Connect(DEFAULT_LOG_FILE);
            }
            return result;
        }

        /**
         * Connect to the hardware radio's USB port.
         * 
         * @filename Log file name
         */
        public bool Connect(string logFileName)
        {
            // Returns false before any state changes when FindRadio does not report the radio.
            if (!ComPortLocator.FindRadio("KNG-P150"))
                return false;

            Logger.LogFileName = logFileName;
            string comPort = ComPortLocator.ComPort;

            bool success = false;
            try
            {
                // The mode is set to USB even if MIREVEL_USB was set earlier, so later Disconnect
                // and SendMessage calls take the session-manager path.
                m_comMode = CommunicationsMode.USB;
                success = m_sessionManager.Connect(comPort, logFileName);
            }
            catch (Exception e)
            {
                // A connect exception leaves success false and is reported to the callback as an
                // error message instead of propagating.
                SendErrorMessage(e.Message);
            }

            return success;
        }

        /**
         * Connect to the hardware radio's RS232 port.
         * 
         * @param comPort COMM port
         */
        public bool Connect(string comPort, bool bIsUartEnabled)
        {
            // A disabled UART fails at once and leaves the current mode unchanged.
            if (!bIsUartEnabled)
                return false;

            string logFileName = DEFAULT_LOG_FILE;
            // RS_232 is set before connecting; on failure the mode falls back to USB, so
            // SendMessage does not packetize for a port that never opened.
            m_comMode = CommunicationsMode.RS_232;
            if (!m_sessionManager.Connect(comPort, logFileName))
            {
                m_comMode = CommunicationsMode.USB;
                return false;
            }

            return true;
        }

        /**
         * Connect to the hardware radio's RS232 port.
         * 
         * @param comPort COMM port
         * @param filename Log file name
         */
        public bool Connect(string comPort, string logFileName, bool bIsUartEnabled)
        {
            if (!bIsUartEnabled)
                return false;

            // As in the two-argument overload, a failed connect restores USB mode.
            m_comMode = CommunicationsMode.RS_232;
            if (!m_sessionManager.Connect(comPort, logFileName))
            {
                m_comMode = CommunicationsMode.USB;
                return false;
            }

            return true;
        }

        /**
         * Disconnect from the hardware radio.
         */
        public void Disconnect()
        {
            // In MIREVEL_USB mode the USBDevice is closed directly and the session manager is not
            // involved.
            if (m_comMode == CommunicationsMode.MIREVEL_USB)
            {
                m_mirevelUSBDevice.Close();
                return;
            }

            try
            {
                // Exceptions from the session's disconnect go to the callback as error messages.
                m_sessionManager.Disconnect();                
            }
            catch (Exception e)
            {
                SendErrorMessage(e.Message);
            }
        }

        /**
         * Sends message to hardware radio.
         * 
         * @param message Message to be sent to target
         */
        public void SendMessage(RadioMessage message)
        {
            // RS-232 takes the packetized path and returns early, so neither the size trim nor
            // response simulation below applies to it.
            if (m_comMode == RadioInterface.CommunicationsMode.RS_232)
            {
                SendMessageData(message);
                return;
            }

            // Check for proper message size
            message.CheckMessageSize();

            // When simulating, call callback with data
            if (m_testMode == OperationMode.SimulateResponseMessage)
            {
                // The message never reaches the radio; it comes back through the callback with its
                // context raised by 16.
                SimulateResponseMessage(message);
                return;
            }

            try
            {
                if (m_comMode == CommunicationsMode.MIREVEL_USB)
                {
                    // The whole buffer is written, which is why CheckMessageSize trimmed it to the
                    // message size above; the session manager's receive check follows straight
                    // after the write.
                    m_mirevelUSBDevice.WriteBlock(message.MessageData, message.MessageData.Length);
                    m_sessionManager.CheckReceivePortForwardResponse();
                }
                else
                    m_sessionManager.SendMessage(message);
            }
            catch (Exception e)
            {
                SendErrorMessage(e.Message);
            }
        }

        public bool SendHexFile(string fileName, int fileType, int protocolVersion)
        {
            try
            {
                // Only protocol versions 1 and 2 are accepted; the throw is caught below, so a bad
                // version is reported through the callback and the method still returns true.
                if (protocolVersion < 1 || protocolVersion > 2)
                    throw new Exception("Unexpected protocol version");

                if (File.Exists(fileName))
                {
                    // The hex file goes to the session manager as a flagged message carrying only
                    // its name, type and protocol version.
                    RadioMessage message = new RadioMessage();
                    message.SendHexFile = true;
                    message.HexFileName = fileName;
                    message.HexFileType = fileType;
                    message.HexFileProtocolVersion = protocolVersion;
                    m_sessionManager.SendMessage(message);
                }
                else
                {
                    // A missing file is the only case that returns false.
                    return false;
                }
            }
            catch (Exception e)
            {
                SendErrorMessage(e.Message);
            }

            return true;
        }

        public void SetOperationMode(OperationMode testMode)
        {
            m_testMode = testMode;
        }

        /// <summary>
        /// Hands an incoming message to the application; does nothing when no callback was given.
        /// </summary>
        internal void MessageReceived(RadioMessage message)
        {
            if (m_receiverCallback != null)
            {
                m_receiverCallback(message);
            }
        }

        internal OperationMode TestMode
        {
            get
            {
                return m_testMode;
            }
        }

        public CommunicationsMode ComMode
        {
            get { return m_comMode; }
            set { m_comMode = value; }
        }

        private void SendErrorMessage(String msg)
        {
            // Errors travel as ordinary RadioMessage objects with ExceptionThrown set and an empty
            // data buffer, so the callback has to check that flag before reading the message's
            // data.
            RadioMessage message = new RadioMessage();
            message.ExceptionThrown = true;
            message.ExceptionMessage = msg;
            m_receiverCallback(message);
        }

        /*
         * Send the message 
         */
        public void SendMessageData(RadioMessage message)
        {
            // GetMessageSize is the logical length; the bytes are copied out first because
            // SendPacket overwrites the message's own buffer with each framed packet.
            ushort length = message.GetMessageSize();
            Byte[] data = new Byte[length];
            // pull off msg data
            Array.Copy(message.MessageData, data, length);

            ushort crcResult = 0;
            CheckSum crc = new CheckSum();
            Byte[] packet = new Byte[MAX_MESSAGE_SIZE];
            // Number of 120-byte packets, rounded up: a 250-byte message gives 250 / 120 = 2.08,
            // so 3 packets carrying 120, 120 and 10 bytes.
            double packetCount = length / 120.0;
            int numPackets = (int)Math.Ceiling(packetCount);
            int dataIx = 0;
            // Advances only after an Ack, so a retried packet keeps its number.
            int payloadAmt = 1; // start at 1 as the host comm payload portion starts at 1
            int payloadSize = 0;
            int bytesSent = 0;
            // Failed attempts allowed for the whole message, not per packet: after 4 failures in
            // total, sending stops and no reply is read.
            int numRetries = 4;

            // Start in send mode with no pending resend, so SendPacket transmits the first packet.
            bSendData = true;
            bResendData = false;

            while ((bytesSent < length) && numRetries > 0)
            {
                // Each packet carries at most 120 bytes, so with 6 header and 2 CRC bytes it fits
                // MAX_MESSAGE_SIZE.
                payloadSize = ((length - dataIx) > 120) ? 120 : (length - dataIx);
                // Packet type
                packet[0] = 1;
                // Client ID MSB
                packet[1] = 0;
                // Client ID LSB
                packet[2] = 0;
                // Length = payload + OpCode + hdrVer + TNP + PKTNumber + CRC
                packet[3] = (Byte)(payloadSize + 8);
                // Packet Number
                packet[4] = (Byte)payloadAmt;
                // Total number of packets
                packet[5] = (Byte)numPackets;

                // The payload follows the 6-byte header; for the third packet of a 250-byte
                // message, data[240..249] goes to packet[6..15].
                Array.Copy(data, dataIx, packet, 6, payloadSize);
                // create and add Crc
                crcResult = crc.CalcCrc(packet, payloadSize + 6, 0);
                // The CRC covers header and payload and is appended most significant byte first,
                // giving payloadSize + 8 bytes in all, the same byte order GetAckResult reads in
                // responses.
                packet[payloadSize + 6] = (Byte)(crcResult >> 8);
                packet[payloadSize + 6 + 1] = (Byte)(crcResult & 0xff);

                // On an Ack the next chunk is taken and send mode resumes; otherwise dataIx is
                // unchanged, so the next pass rebuilds and retries the same packet.
                if (SendPacket(packet, payloadSize + 8, message))
                {
                    bytesSent += payloadSize;
                    dataIx += payloadSize;
                    payloadAmt++;
                    bSendData = true;
                    bResendData = false;
                }
                else
                {
                    bSendData = false;
                    numRetries--;
                }
            }

            // Out of retries: the method returns without reading a reply, and being void it gives
            // the caller no result.
            if (numRetries < 1)
                return;
            
            // ForwardRadioResponse is called before the count is tested, so it runs up to 4 times
            // with 100 ms pauses between calls, and each call can wait up to 5 seconds for its
            // first byte.
            numRetries = 3;
            while (!ForwardRadioResponse() && (numRetries > 0))
            {
                Thread.Sleep(100);
                numRetries--;
            }
        }

        /*
         * Send a packet to the radio port, will resend if nak or timeout occurs
         */
        private bool SendPacket(Byte[] origPacket, int size, RadioMessage message)
        {
            // Packet number and total are read from the unframed header, since framing can shift
            // byte positions.
            int curPacket = origPacket[4];
            int totalPackets = origPacket[5];

            // frame the message and load it as the message to send
            Byte[] framedBytes = Frame(origPacket, size);
            // The framed packet replaces the message's data; if it cannot be copied in, the
            // attempt counts as a failure.
            if (!message.OverWriteMessageData(framedBytes))
                return false;

            // Trims the buffer to the framed length, so only these bytes are sent.
            message.CheckMessageSize();

            // Transmits on a first attempt, after an Ack, or after a Nak or bad CRC; after a
            // timeout both flags are false, so it skips sending and only listens again for a late
            // Ack.
            if (bSendData || bResendData)
                m_sessionManager.SendMessageNoQueue(message);

            return GetAckResult(curPacket, totalPackets);
        }

        /// <summary>
        /// Reads one framed response from the session's receive queue and returns true only for a
        /// ten-byte frame with a valid CRC whose type byte is 2 (Ack); a Nak (3) or a CRC error
        /// sets bResendData, a timeout clears it, and the start of a radio data packet sets
        /// bNextPacketArrived.
        /// </summary>
        public bool GetAckResult(int packetNum, int tnp)
        {
            // slp on receiving host side
            Thread.Sleep(50);

            ushort receivedCrc = 0;
            CheckSum crc = new CheckSum();
            int respLength = 0;
            int byteCount = 0;
            int endCount = 0;
            bool bPacketStarted = false;
            bool bPacketCompleted = false;
            Byte[] packet = new Byte[512];
            Byte[] tempData = new Byte[1];
            // Cleared on each call, so the flag describes only this response.
            bNextPacketArrived = false;

            // Wait for a response message for up to 0.5 second
            DateTime timeoutTime = System.DateTime.Now.AddMilliseconds(500);
            // Each wait here polls the queue every 10 ms and gives up after 500 ms, clearing
            // bResendData.
            while (m_sessionManager.CheckReceiveQueueLenth() < 1)
            {
                Thread.Sleep(MIN_RESPONSE_SIZE);
                // Timeout
                if (System.DateTime.Now >= timeoutTime)
                {
                    bResendData = false;
                    return false;
                }
            }

            // check for packet start
            tempData = m_sessionManager.GetByteFromReceiveQueue();
            // The usual case: the first byte is the frame's opening END.
            if (tempData[0] == SLIP_END)
            {
                bPacketStarted = true;
                packet[endCount++] = tempData[0];
            }
            else
            {
                // wait until the second packet arrives
                timeoutTime = System.DateTime.Now.AddMilliseconds(500);
                // Otherwise bytes are dropped until an END appears, and the byte after it is
                // stored unless it is a second END.
                while (!bPacketStarted)
                {
                    // Timeout
                    if (System.DateTime.Now > timeoutTime)
                    {
                        bResendData = false;
                        return false;
                    }

                    // get the response off the receive queue
                    respLength = m_sessionManager.CheckReceiveQueueLenth();
                    for (int i = 0; i < respLength; i++)
                    {
                        tempData = m_sessionManager.GetByteFromReceiveQueue();
                        if (tempData[0] == SLIP_END)
                        {
                            packet[endCount++] = tempData[0];
                            if (i < respLength)
                            {
                                // grab the next character
                                tempData = m_sessionManager.GetByteFromReceiveQueue();
                                // ignore double end messages
                                if (tempData[0] != SLIP_END)
                                    packet[endCount++] = tempData[0];

                                bPacketStarted = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Wait for the Ack/Nak response message for up to 0.5 second
            timeoutTime = System.DateTime.Now.AddMilliseconds(500);
            while (m_sessionManager.CheckReceiveQueueLenth() < 1)
            {
                Thread.Sleep(MIN_RESPONSE_SIZE);
                // Timeout
                if (System.DateTime.Now >= timeoutTime)
                {
                    bResendData = false;
                    return false;
                }
            }

            // check for the start of the next data packet
            tempData = m_sessionManager.GetByteFromReceiveQueue();
            // A 1 here is taken as the type byte of a radio data packet, not an Ack or Nak; that
            // packet's END and type byte are now consumed, so the flag tells ForwardRadioResponse
            // to restore them.
            if (tempData[0] == 1)
            {
                bNextPacketArrived = true;
                return false;
            }
            packet[endCount++] = tempData[0];
            // wait until the second packet arrives
            timeoutTime = System.DateTime.Now.AddMilliseconds(500);
            // Bytes are stored until the closing END arrives, within 500 ms.
            while (!bPacketCompleted)
            {
                // Timeout
                if (System.DateTime.Now > timeoutTime)
                {
                    bResendData = false;
                    return false;
                }

                // get the response off the receive queue
                respLength = m_sessionManager.CheckReceiveQueueLenth();
                for (int i = 0; i < respLength; i++)
                {
                    tempData = m_sessionManager.GetByteFromReceiveQueue();
                    packet[endCount] = tempData[0];
                    if (packet[endCount++] == SLIP_END)
                    {
                        bPacketCompleted = true;
                        break;
                    }
                }
            }

            // byteCount stays 0, so this tests the frame length alone: END, type, two client ID
            // bytes, length, packet number, total, two CRC bytes, END, as built by GetAckPacket
            // and GetNakPacket; any other length returns false.
            if (bPacketCompleted && (endCount - byteCount) == MIN_RESPONSE_SIZE) // SLIP_END + 10 + SLIP_END
            {
                Array.Resize(ref packet, MIN_RESPONSE_SIZE);

                // frame and check crc on response
                Byte[] unframedBytes = UnFrame(packet);
                // The CRC is the last two unframed bytes, most significant first, computed over
                // the six bytes before them.
                receivedCrc = (ushort)((unframedBytes[unframedBytes.Length - 2] << 8) | unframedBytes[unframedBytes.Length - 1]);

                // error check packet
                if (crc.CalcCrc(unframedBytes, unframedBytes.Length - 2, 0) != receivedCrc)
                {
                    bResendData = true;
                    return false;
                }

                // return the proper result
                if (unframedBytes[0] == 2) // Ack
                {
                    return true;
                }
                else if (unframedBytes[0] == 3) // Nak
                {
                    bResendData = true;
                    return false;
                }
            }

            // Reached for other lengths or type bytes; bResendData keeps whatever value it had
            // before the call.
            return false;
        }

        /// <summary>
        /// Reads the radio's reply as a series of data packets, checking each CRC, sending an Ack
        /// with the packet's number and total, and appending its payload to msgData until a
        /// packet's number equals its total, then passes the joined payload to the session manager.
        /// Returns false on a timeout, a wrong start byte, a CRC error (after sending a Nak), a
        /// type byte other than 1 or a payload overflow.
        /// </summary>
        private bool ForwardRadioResponse()
        {
            Byte[] tempData = new Byte[1];
            Byte[] respData = new Byte[3000];
            Byte[] packet = new Byte[MIN_RESPONSE_SIZE];
            Byte[] unframedBytes;
            bool bPacketComplete = false;
            const ushort Pkt_Start = 0xC0;
            int byteCount = 0;
            int respLength = 0;
            // Milliseconds to wait for the first byte of each packet; the rest of a packet gets
            // half of this, 2.5 seconds.
            int timeout = 5000; // 5 Seconds
            ushort receivedCrc = 0;

            do
            {
                bPacketComplete = false;
                respLength = m_sessionManager.CheckReceiveQueueLenth();

                // Wait for a response message for up to 5 seconds
                DateTime timeoutTime = DateTime.Now;
                timeoutTime = timeoutTime.AddMilliseconds(timeout);
                while (respLength < 1)
                {
                    // Timeout
                    if (System.DateTime.Now > timeoutTime)
                    {
                        Debug.WriteLine("Timout Failure");
                        return false;
                    }

                    Thread.Sleep(MIN_RESPONSE_SIZE);
                    respLength = m_sessionManager.CheckReceiveQueueLenth();
                }

                // get response bytes
                if (bNextPacketArrived)
                {
                    if (byteCount >= respData.Length - 2)
                        Array.Resize(ref respData, respData.Length + 2);
                    // GetAckResult already consumed this packet's opening END and its type byte 1,
                    // so they are written back before the rest is read.
                    respData[byteCount++] = SLIP_END;
                    respData[byteCount++] = 1;
                }
                else
                {
                    tempData = m_sessionManager.GetByteFromReceiveQueue();

                    // verify the message starts correctly
                    if (tempData[0] != Pkt_Start)
                    {
                        Debug.WriteLine("Wrong StartByte");
                        return false;
                    }

                    // The opening END is stored and taken off the count of bytes still to read.
                    respData[byteCount++] = tempData[0];
                    respLength--;
                }
                bNextPacketArrived = false;

                // read out any data in the queue
                for (int i = 0; i < respLength; i++)
                {
                    tempData = m_sessionManager.GetByteFromReceiveQueue();
                    respData[byteCount] = tempData[0];
                    // The next END closes the frame, since escaping keeps END out of the frame
                    // body.
                    if (respData[byteCount++] == Pkt_Start)
                    {
                        bPacketComplete = true;
                        break;
                    }
                }

                //Wait for rest of Data for 2.5 seconds
                timeoutTime = System.DateTime.Now;
                timeoutTime = timeoutTime.AddMilliseconds(timeout / 2);
                // If the closing END has not arrived yet, the queue is polled for it for up to 2.5
                // seconds.
                while (!bPacketComplete)
                {
                    // Timeout
                    if (System.DateTime.Now > timeoutTime)
                    {
                        Debug.WriteLine("Timout Failure");
                        return false;
                    }
                    respLength = m_sessionManager.CheckReceiveQueueLenth();
                    for (int i = 0; i < respLength; i++)
                    {
                        tempData = m_sessionManager.GetByteFromReceiveQueue();
                        respData[byteCount] = tempData[0];
                        if (respData[byteCount++] == Pkt_Start)
                        {
                            bPacketComplete = true;
                            break;
                        }
                    }
                }

                // Only this frame's bytes are unframed; the buffer keeps its size for the next
                // packet and is cleared.
                unframedBytes = UnFrame(respData.Take(byteCount).ToArray());
                byteCount = 0;
                Array.Clear(tempData, 0, tempData.Length);
                Array.Clear(respData, 0, respData.Length);

                // frame and check crc on response
                receivedCrc = (ushort)((unframedBytes[unframedBytes.Length - 2] << 8) | unframedBytes[unframedBytes.Length - 1]);

                // error check packet
                CheckSum crc = new CheckSum();
                if (crc.CalcCrc(unframedBytes, unframedBytes.Length - 2, 0) != receivedCrc)
                {
                    // A bad CRC gets a Nak written straight to the port, and GetAckResult then
                    // consumes whatever the radio sends next before this call fails.
                    packet = GetNakPacket();
                    m_sessionManager.SendBytesNoQueue(packet);
                    GetAckResult(1, 1);
                    Debug.WriteLine("Nak Message");
                    return false;
                }
                else if (unframedBytes[0] != 1) // check for ACK or NAK returned on Client to Host
                {
                    Debug.WriteLine("Invalid ResponseType");
                    return false;
                }

                // save off packet numbers
                byte packetNum = unframedBytes[4];
                byte totalPackets = unframedBytes[5];

                packet = GetAckPacket(packetNum, totalPackets);
                m_sessionManager.SendBytesNoQueue(packet);
                try
                {
                    // The payload lies between the 6-byte header and the 2-byte CRC, so a 128-byte
                    // packet adds 120 bytes; a reply longer than msgData's 1024 bytes makes the
                    // copy throw.
                    Array.Copy(unframedBytes, 6, msgData, msgDataIx, unframedBytes.Length - 8);
                }
                catch
                {
                    // The reply is dropped, and the next one starts filling msgData from the
                    // beginning.
                    msgDataIx = 0;
                    return false;
                }
                msgDataIx += (unframedBytes.Length - 8);
                // After the Ack this reads the radio's next bytes; if they open its next data
                // packet, bNextPacketArrived is set for the next pass of the loop.
                GetAckResult(1, 1);
            } while (unframedBytes[4] != unframedBytes[5]);

            // Example: packets with 120, 120 and 30 payload bytes leave msgDataIx at 270, so a
            // 270-byte array is passed on and the index returns to zero for the next reply.
            Byte[] msgDataOn = new Byte[msgDataIx];
            Array.Copy(msgData, msgDataOn, msgDataIx);
            msgDataIx = 0;
            m_sessionManager.AddBytesToMessageFromInputParamter(msgDataOn);
            return true;
        }

        #region Framing Protocol
        /*
         * Frames and inputted byte array
         */
        public static Byte[] Frame(Byte[] data, int size)
        {
            // 258 bytes fits the worst case for a 128-byte packet: two ENDs plus 128 data bytes
            // that each need escaping (2 + 2 × 128).
            Byte[] bytes = new Byte[258];
            bytes[0] = SLIP_END;
            int ix = 1;
            // Example: {0x01, 0xC0} becomes C0 01 DB DC C0.
            for (int i = 0; i < size; i++)
            {
                // if data byte is SLIP_END byte, em[bed with SLIP_ESC > SLIP_ESC_END
                if (data[i] == SLIP_END)
                {
                    bytes[ix] = SLIP_ESC;
                    ix++;
                    bytes[ix] = SLIP_ESC_END;
                }
                // else, if data byte is SLIP_ESC byte, embed with SLIP_ESC > SLIP_ESC_ESC
                else if (data[i] == SLIP_ESC)
                {
                    bytes[ix] = SLIP_ESC;
                    ix++;
                    bytes[ix] = SLIP_ESC_ESC;
                }
                // else, just add the data byte
                else
                {
                    bytes[ix] = data[i];
                }
                ix++;
            }
            bytes[ix] = SLIP_END;
            ix++;
            // Trimmed to the bytes used, so the array's length is the framed length.
            Array.Resize(ref bytes, ix);
            return bytes;
        }

        /*
         * Unframes an inputted byte array
         */
        public static Byte[] UnFrame(Byte[] respPkt)
        {
            // Holds at most MAX_MESSAGE_SIZE decoded bytes.
            Byte[] bytes = new Byte[MAX_MESSAGE_SIZE];

            // A frame has to start and end with END; otherwise null is returned.
            if (respPkt[0] != SLIP_END)
                return null;

            if (respPkt[respPkt.GetUpperBound(0)] != SLIP_END)
                return null;

            int ix = 0;
            // Walks the bytes between the two ENDs; for example C0 01 DB DC C0 decodes to {0x01,
            // 0xC0}.
            for (int i = 1; i < respPkt.GetUpperBound(0); i++)
            {
                if (respPkt[i] == SLIP_ESC)
                {
                    // Any byte after ESC other than ESC_END decodes as ESC.
                    if (respPkt[i + 1] == SLIP_ESC_END)
                        bytes[ix] = SLIP_END;
                    else
                        bytes[ix] = SLIP_ESC;
                    i++;
                }
                else
                {
                    if (respPkt[i] == SLIP_END)
                    {
                        if (i != respPkt[respPkt.Length - 1])
                        {
                            ix = 0;
                            i++;
                            continue;
                        }
                    }
                    else
                        bytes[ix] = respPkt[i];
                }

                ix++;
            }

            // Trimmed to the decoded length; a ten-byte Ack frame without escapes gives 8 bytes.
            Array.Resize(ref bytes, ix);
            return bytes;
        }
        #endregion

        #region Ack/Nak Packets
        /**
         * Gets a Nak Packet.
         * 
         * @retrun Packet[] An array of the bytes for a Nak packet.
         */
        public static Byte[] GetNakPacket()
        {
            // type length port# code
            Byte[] nakResponse = { 3, 0x00, 0x00, 8, 1, 1 };

            // calculate CRC and add to end of response msg
            CheckSum crc = new CheckSum();
            // The CRC covers the six header bytes; the length byte 8 counts those six plus the two
            // CRC bytes.
            ushort crcCode = crc.CalcCrc(nakResponse, 6, 0);

            // Slip encode it only.  Done here due to the request to bypass the radio's transmit queue functionality 
            Byte[] frmNakResponse = new Byte[10];
            // Built by hand as END, header, CRC most significant byte first, END, the ten bytes
            // GetAckResult expects; the header and CRC bytes are not run through Frame.
            frmNakResponse[0] = SLIP_END;
            frmNakResponse[7] = (Byte)(crcCode >> 8);
            frmNakResponse[8] = (Byte)(crcCode & 0xff);
            frmNakResponse[9] = SLIP_END;
            Array.Copy(nakResponse, 0, frmNakResponse, 1, 6);

            return frmNakResponse;
        }

        /**
         * Gets a Ack Packet
         * 
         * @retrun Packet[] An array of the bytes for a Ack packet.
         */
        public static Byte[] GetAckPacket(int pktNum, int totalNumPkts)
        {
            // type length port# code
            Byte[] nakResponse = { 2, 0x00, 0x00, 8, (byte)pktNum, (byte)totalNumPkts };

            // calculate CRC and add to end of response msg
            CheckSum crc = new CheckSum();
            // Same layout as the Nak, but with type 2 and the acknowledged packet's number and
            // total; values above 255 are cut to their low byte by the casts.
            ushort crcCode = crc.CalcCrc(nakResponse, 6, 0);

            // Slip encode it only.  Done here due to the request to bypass the radio's transmit queue functionality 
            Byte[] frmNakResponse = new Byte[10];
            frmNakResponse[0] = SLIP_END;
            frmNakResponse[7] = (Byte)(crcCode >> 8);
            frmNakResponse[8] = (Byte)(crcCode & 0xff);
            frmNakResponse[9] = SLIP_END;
            Array.Copy(nakResponse, 0, frmNakResponse, 1, 6);

            return frmNakResponse;
        }
        #endregion

        #region Test Methods
        /// <summary>
        /// Returns the same message object to the callback with its context byte raised by 16,
        /// wrapping within a byte: context 3 becomes 19, and 250 becomes 10.
        /// </summary>
        private void SimulateResponseMessage(RadioMessage message)
        {
            message.Context = (byte)(message.Context + 16);
            m_receiverCallback(message);
        }
        #endregion
    }
}
