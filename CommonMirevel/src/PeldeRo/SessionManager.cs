/*
 * Moves messages and Intel hex files between the program and a radio over serial or the device USB
 * link. Outgoing ordinary messages go through a locked send queue that a session thread drains one
 * at a time; each waits for a response or a 2-second timeout. Incoming chunks land in a byte-level
 * receive queue that CheckReceivePort fills and that message assembly, file transfer and the
 * RadioInterface reader each take exact counts from. A queued hex-file message switches the
 * session thread into a blocking transfer, using either a record-by-record protocol driven by
 * bootloader commands or a batched protocol with an 8-byte header and an 8-byte reply. Progress
 * and errors reach the caller through RadioInterface.MessageReceived. Every loop polls
 * m_stayAlive, which Disconnect clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace PeldeRo
{
    class SessionManager
    {
        //HEX file transfer command definitions --------------------------

        //Control byte definitions (command bytes in an HEX A-S file record)
        private const byte DATA = 0x00;
        private const byte EXT_LIN_ADDR = 0x04;
        private const byte START_MESSAGE = 0x05;
        private const byte EOF = 0x01;

        //Command byte definitions (command bytes in an A-P message)
        private const byte SEND_NEXT_RECORD = 0x01;
        private const byte SEND_ADDRESS = 0x02;
        private const byte DOWNLOAD_COMPLETE = 0x03;
        private const byte RESTART_DOWNLOAD = 0x04;
        private const byte RESEND_PREV_RECORD = 0x05;

        //Error code definitions (error codes in an C-P message)
        private const byte ERROR_MARK_NOT_FOUND = 0x10;
        private const byte ERROR_CHECKSUM_INVALID = 0x11;
        private const byte ERROR_READ_TIMEOUT = 0x12;
        private const byte ERROR_OTHER = 0x13;

        //Internal file hex transfer definitions --------------------------
        private const int HEX_PROTOCOL_SR2 = 1;  //old protocol - no context specified
        /// <summary>
        /// SendHexFile compares message.HexFileProtocolVersion with these values: 1 selects
        /// SendProtocol_V0 and 2 selects SendProtocol_V1.
        /// </summary>
        private const int HEX_PROTOCOL_SR3 = 2;  //sending context, and multiple records per transfer
        /// <summary>
        /// A bootloader message is read only once this many bytes are queued: the start mark and a
        /// command byte. SEND_ADDRESS adds four more.
        /// </summary>
        private const int MIN_MSG_SIZE_SR2 = 2;
        private const int MIN_MSG_SIZE_SR3 = 8;
        /// <summary>
        /// Caps the records in one V1 message at 16. The count is stored in header byte 3, so it
        /// always fits in a byte.
        /// </summary>
        private const int MAX_HEX_RECS_SR3 = 16;

        /// <summary>
        /// InitSR3Message maps file type 3 to context 0x21 and type 4 to 0x22. Any other type
        /// throws.
        /// </summary>
        private const int HEX_FILE_TYPE_CORE_BOOTLOADER = 3;
        private const int HEX_FILE_TYPE_CORE_APPLICATION = 4;

        private const int CONTEXT_BOOTLOADER = 0x21;
        private const int CONTEXT_APPLICATION = 0x22;

        /// <summary>
        /// EvaluateResponse reads these codes from byte 7 of the 8-byte V1 reply. RESP_CODE_OK must
        /// appear in byte 1.
        /// </summary>
        private const int RESP_CODE_NEXT = 0x10;
        private const int RESP_CODE_DONE = 0x11;
        private const int RESP_CODE_RESTART = 0x12;
        private const int RESP_CODE_OK = 0x80;

        /// <summary>
        /// READY lets CheckSendQueue send the next queued message. WAITING_FOR_RESPONSE blocks it
        /// until a response arrives or the deadline passes. DISCONNECTED is set by Disconnect.
        /// </summary>
        private enum SendState { DISCONNECTED, READY, WAITING_FOR_RESPONSE };

        private RadioInterface        m_radioInterface;
        private Thread                m_sessionThread;
        private SerialInterface       m_serialInterface;
        private SendState             m_sendState;
        /// <summary>
        /// A partly assembled incoming message shared by AddBytesToMessage,
        /// CheckReceivePortForwardResponse and AddBytesToMessageFromInputParamter. Null means the
        /// next bytes start a new message.
        /// </summary>
        private RadioMessage          m_receiveMessage;
        /// <summary>
        /// In the V1 firmware transfer, if no full 8-byte reply arrives within this time, an
        /// exception ends the transfer. A queued message waits this long for its reply.
        /// </summary>
        private TimeSpan              TIMEOUT = new TimeSpan(0, 0, 2);
        /// <summary>
        /// Set to now plus TIMEOUT each time an ordinary message is written.
        /// </summary>
        private DateTime              m_responseDeadline;
        /// <summary>
        /// Polled between steps by every loop here, including the file-transfer waits, so clearing
        /// it ends a transfer part way through.
        /// </summary>
        private bool                  m_stayAlive = true;

        private Queue<RadioMessage>   m_sendQueue = new Queue<RadioMessage>();
        /// <summary>
        /// Separate locks let the caller enqueue outgoing messages while the session thread is
        /// filling the receive queue.
        /// </summary>
        private Object m_lockSendQueue = new Object();
        private Object m_lockRecvQueue = new Object();
        /// <summary>
        /// Used as a byte stream: Enqueue appends a whole chunk, Length counts the bytes queued,
        /// and Dequeue(n) removes exactly n bytes as one array.
        /// </summary>
        private Queue m_receiveQueue = new Queue();

        /// <summary>
        /// m_testCount numbers the V1 replies written to the log; m_testBaseAddress keeps the
        /// address the bootloader simulator last received.
        /// </summary>
        private int m_testCount;
        private int m_testBaseAddress;

        internal SessionManager(RadioInterface radioInterface)
        {
            m_radioInterface = radioInterface;
            m_serialInterface = new SerialInterface();
        }

        /// <summary>
        /// Sets the log file before opening the port. In RS-232 mode the full session thread (send
        /// and receive) starts; in other modes only the reading thread starts. If the port fails to
        /// open, no thread starts and false is returned.
        /// </summary>
        internal bool Connect(string serialPort, string logFileName)
        {
            Logger.LogFileName = logFileName;
            if (m_serialInterface.Connect(serialPort))
            {
                if (m_radioInterface.ComMode == RadioInterface.CommunicationsMode.RS_232)
                {
                    StartSessionThread();
                }
                else
                {
                    StartReceiveThread();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        internal void Disconnect()
        {
            // Clearing the flag first gives the loops a chance to exit on their own. Abort is only
            // used if the thread has not ended within 500 ms, longer than the serial read timeout.
            m_stayAlive = false;

            if ((m_sessionThread != null) && (!m_sessionThread.Join(500)))
            {
                m_sessionThread.Abort();
            }  
            // The port is closed only after the thread has stopped or been aborted, so the loop is
            // not reading from a closed port.
            m_serialInterface.Disconnect();
            m_sendState = SendState.DISCONNECTED;
        }

        /// <summary>
        /// In USB mode the message goes straight to RadioInterface and never touches the queue.
        /// Otherwise the session thread is started if m_sessionThread is null or has ended, and the
        /// message is queued; the actual write happens later on that thread.
        /// </summary>
        internal void SendMessage(RadioMessage message)
        {
            if (m_radioInterface.ComMode == RadioInterface.CommunicationsMode.MIREVEL_USB)
            {
                m_radioInterface.SendMessage(message);
            }
            else
            {
                if ((m_sessionThread == null) || (!m_sessionThread.IsAlive))
                {
                    StartSessionThread();
                }
                lock (m_lockSendQueue)
                {
                    m_sendQueue.Enqueue(message);
                }   
            }
        }

        private void StartSessionThread()
        {
            ThreadStart ts = new ThreadStart(RunSessionThread);
            m_sessionThread = new Thread(ts);

            // Set before Start, so a thread restarted after Disconnect does not see m_stayAlive
            // still false and exit at once.
            m_stayAlive = true;
            m_sendState = SendState.READY;
            m_sessionThread.Start();
        }

        /// <summary>
        /// Unlike StartSessionThread, this leaves m_sendState unchanged, because this thread only
        /// reads.
        /// </summary>
        private void StartReceiveThread()
        {
            ThreadStart ts = new ThreadStart(RunReceiveThread);
           m_sessionThread = new Thread(ts);
            m_stayAlive = true;
            m_sessionThread.Start();
        }

        /// <summary>
        /// Each pass sends at most one queued item, reads the port once, then assembles or
        /// simulates as the test mode requires. Any exception ends the thread for good and is
        /// reported as an exception message. A hex-file transfer runs inside CheckSendQueue, so
        /// this loop stays blocked until the transfer ends.
        /// </summary>
        private void RunSessionThread()
        {
            try
            {
                while (m_stayAlive)
                {
                    CheckSendQueue();
                    Thread.Sleep(1);
                    if (!m_stayAlive)
                    {
                        return;
                    }
                    CheckReceivePort();
                    Thread.Sleep(1);
                    if (!m_stayAlive)
                    {
                        return;
                    }
                    // The mode is read on every pass, so a change made by RadioInterface takes
                    // effect on the next pass.
                    RadioInterface.OperationMode testMode = m_radioInterface.TestMode;
                    // RS-232 replies are read packet by packet by RadioInterface from the same
                    // queue, so they are not assembled here.
                    if (testMode == RadioInterface.OperationMode.Normal && m_radioInterface.ComMode != RadioInterface.CommunicationsMode.RS_232) 
                    { 
                        AddBytesToMessage();
                    }
                    else if (testMode == RadioInterface.OperationMode.SimulateBootloader) 
                    { 
                        SimulateBootloader();
                    }
                    Thread.Sleep(1);
                }
            }
            catch (IOException e)
            {
                SendExceptionMessage("IOException: " + e.Message);
            }
            catch (Exception e)
            {
                SendExceptionMessage(e.Message);
            }
        }

        /// <summary>
        /// Only moves port data into the receive queue. Messages are neither sent nor assembled
        /// here.
        /// </summary>
        private void RunReceiveThread()
        {
            try
            {
                while (m_stayAlive)
                {
                    CheckReceivePort();
                    Thread.Sleep(1);
                    if (!m_stayAlive)
                    {
                        return;
                    }
                    Thread.Sleep(1);
                }
            }
            catch (IOException e)
            {
                SendExceptionMessage("IOException: " + e.Message);
            }
            catch (Exception e)
            {
                SendExceptionMessage(e.Message);
            }
        }

        /// <summary>
        /// Failures travel the same MessageReceived path as normal traffic. The caller tells them
        /// apart by ExceptionThrown.
        /// </summary>
        private void SendExceptionMessage(string text)
        {
            RadioMessage message = new RadioMessage();
            message.ExceptionThrown = true;
            message.ExceptionMessage = text;
            m_radioInterface.MessageReceived(message);
        }
 
        private void CheckSendQueue()
        {
            // Only one ordinary message is in flight at a time. The next one waits until
            // AddBytesToMessage sees a response and sets READY again, or until TIMEOUT has passed.
            if (m_sendState == SendState.WAITING_FOR_RESPONSE && DateTime.Now > m_responseDeadline)
            {
                m_sendState = SendState.READY;
            }
            if (m_sendState == SendState.READY)
            {
                lock (m_lockSendQueue)
                {
                    if (m_sendQueue.Count > 0)
                    {
                        RadioMessage message = m_sendQueue.Dequeue();
                        // A hex file is sent synchronously and leaves m_sendState alone. The
                        // send-queue lock stays held for the whole transfer, so SendMessage on
                        // another thread waits until it ends.
                        if (message.SendHexFile)
                        {
                            SendHexFile(message);
                        }
                        else
                        {
                            m_serialInterface.SendMessage(message);
                            m_sendState = SendState.WAITING_FOR_RESPONSE;
                            // For example, a message written at 10.0 s may be followed by the next
                            // queued one at 12.0 s at the latest, even with no reply.
                            m_responseDeadline = DateTime.Now + TIMEOUT;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads up to 3000 bytes from the USB device and feeds them directly to m_receiveMessage,
        /// skipping the receive queue. A completed message is delivered and the field reset, so the
        /// next read starts a new message.
        /// </summary>
        public void CheckReceivePortForwardResponse()
        {
            byte[] data = new byte[3000];
            int bytesread = m_radioInterface.MirevelUSBDevice.ReadBlock(ref data, 3000);
            if (m_receiveMessage == null)
            {
                m_receiveMessage = new RadioMessage();
            }
            if (bytesread > 0)
            {
                // Trims the buffer to the bytes actually read; for example, 12 bytes read leaves a
                // 12-element array, so no zero padding reaches the message.
                Array.Resize(ref data, bytesread);
                m_receiveMessage.AddBytesToMessage(data);
                if (m_receiveMessage.IsMessageComplete())
                {
                    m_radioInterface.MessageReceived(m_receiveMessage);
                    m_receiveMessage = null;
                }
            }  
        }

        /// <summary>
        /// Reads whatever the active link has and appends it as one chunk under the receive lock. A
        /// serial read of null, or a USB read of zero bytes, adds nothing.
        /// </summary>
        internal void CheckReceivePort()
        {
            if (m_radioInterface.ComMode == RadioInterface.CommunicationsMode.MIREVEL_USB)
            {
                byte[] data = new byte[3000];
                int bytesread = m_radioInterface.MirevelUSBDevice.ReadBlock(ref data, 3000);
                if (bytesread > 0)
                {
                    Array.Resize(ref data, bytesread);
                    lock (m_lockRecvQueue)
                    {
                        m_receiveQueue.Enqueue(data);
                    }
                }
            }
            else 
            {
                byte[] data = m_serialInterface.Read();
                if (data != null)
                {
                    lock (m_lockRecvQueue)
                    {
                        m_receiveQueue.Enqueue(data);
                    }
                }
            }
        }

        /// <summary>
        /// Takes exactly BytesNeeded bytes, and only once the queue holds that many. If fewer are
        /// queued, nothing is consumed and the next pass tries again, so a message may be built
        /// over several passes.
        /// </summary>
        private void AddBytesToMessage()
        {
            if (m_receiveMessage == null)
            {
                m_receiveMessage = new RadioMessage();
            }
            int needed = m_receiveMessage.BytesNeeded;
            lock (m_lockRecvQueue)
            {
                if (m_receiveQueue.Length >= needed)
                {
                    byte[] data = m_receiveQueue.Dequeue(needed);
                    m_receiveMessage.AddBytesToMessage(data);

                   if (m_receiveMessage.IsMessageComplete())
                    {
                        m_radioInterface.MessageReceived(m_receiveMessage);
                        // Only a response releases the sender. An unsolicited message is delivered
                        // but leaves a pending send still waiting for its reply or the deadline.
                        if ((m_sendState == SendState.WAITING_FOR_RESPONSE) && (m_receiveMessage.IsResponse()))
                        {
                            m_sendState = SendState.READY;
                        }
                        m_receiveMessage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Takes bytes handed in by the caller rather than from the queue. An array shorter than
        /// BytesNeeded is ignored and not stored; a longer one is added whole. CheckMessageSize
        /// runs before the completeness test.
        /// </summary>
        internal void AddBytesToMessageFromInputParamter(byte[] data)
        {
            if (m_receiveMessage == null)
            {
                m_receiveMessage = new RadioMessage();
            }
            int needed = m_receiveMessage.BytesNeeded;
            if (data.Length >= needed)
            {
                m_receiveMessage.AddBytesToMessage(data);
                m_receiveMessage.CheckMessageSize();
                if (m_receiveMessage.IsMessageComplete())
                {
                    m_radioInterface.MessageReceived(m_receiveMessage);
                    m_receiveMessage = null;
                }
            }
        }

        /// <summary>
        /// An unknown protocol version throws, which ends the session thread through its catch
        /// block.
        /// </summary>
        private void SendHexFile(RadioMessage message)
        {
            switch (message.HexFileProtocolVersion)
            {
                case HEX_PROTOCOL_SR2:
                    SendProtocol_V0(message);
                    break;
                case HEX_PROTOCOL_SR3:
                    SendProtocol_V1(message);
                    break;
                default:
                    throw new Exception("Invalid protocol version for Intel hex file transfer");
            }
        }

        /// <summary>
        /// Writes at once, bypassing the send queue and m_sendState, so nothing waits for a reply.
        /// </summary>
        internal void SendMessageNoQueue(RadioMessage message)
        {
            m_serialInterface.SendMessageData(message);
        }

        internal void SendBytesNoQueue(byte[] pkt)
        {
            m_serialInterface.SendBytes(pkt);
        }

        /// <summary>
        /// Each pass builds an 8-byte header, adds up to 16 records, fills in the count and length,
        /// sends, blocks for the 8-byte reply, and acts on it. A pass that finds no records ends
        /// the loop without sending. For example, 40 records go out as 16, 16 and 8, unless the
        /// radio answers DONE earlier.
        /// </summary>
        private void SendProtocol_V1(RadioMessage message)
        { 
            bool fileComplete = false;                                      //flag indicates all records have been sent
            IntelHexFile hexFile = InitializeFileTransfer(message);

            //loop until the file transfer is complete
            while (!fileComplete && m_stayAlive)
            {
                ArrayList messageData = InitSR3Message(message.HexFileType);

                byte totalRecordsInMsg = AddNextRecords(messageData, hexFile);
                if (totalRecordsInMsg == 0)
                {//end-of-file
                    fileComplete = true;
                }

                if (!fileComplete)
                {
                    FinalizeSR3Message(messageData, totalRecordsInMsg);
                    byte[] hexFileRecord = (byte[])messageData.ToArray(typeof(byte));

                    m_serialInterface.SendHexRecord(hexFileRecord);
                    BlockUntilResponse_V1();
                    fileComplete = EvaluateResponse(hexFile);
                    // Counts the records just sent even when the reply was a restart, so progress
                    // is reported again after each batch.
                    message.HexRecordsComplete += totalRecordsInMsg;
                    m_radioInterface.MessageReceived(message);
                }
            }
        }

        /// <summary>
        /// Consumes exactly the 8 reply bytes. A value other than OK in byte 1 throws with that
        /// byte as the error code. In byte 7, DONE ends the transfer, RESTART rewinds the file, and
        /// NEXT or any other value continues with the next batch.
        /// </summary>
        private bool EvaluateResponse(IntelHexFile hexFile)
        {
            bool fileTranferComplete = false;

            byte[] responseMessage = m_receiveQueue.Dequeue(8);
            int responseCode = responseMessage[7];

            if (responseMessage[1] != RESP_CODE_OK)
            {
                throw new Exception("An error has occurred on the radio. Error code: " + responseMessage[1]);
            }

            switch (responseCode)
            {
                case RESP_CODE_DONE:
                    fileTranferComplete = true;        //end of a successful file write
                    break;

                // A restart request sends the file again from its first record.
                case RESP_CODE_RESTART:
                    hexFile.Initialize();
                    break;

                case RESP_CODE_NEXT:                //send next set of records
                    break;
            }
            return fileTranferComplete;
        }

        /// <summary>
        /// Polls the port until 8 reply bytes are queued. The 2-second limit is counted from entry,
        /// and passing it throws. More than 8 queued bytes also throws. In SimulateResponseMessage
        /// mode, an OK/NEXT reply is queued instead of waiting for the radio.
        /// </summary>
        private void BlockUntilResponse_V1()
        {
            bool responseReceived = false;
            long ts = DateTime.Now.Ticks;

            while (!responseReceived && m_stayAlive)
            {
                CheckReceivePort();
                Thread.Sleep(1);

                if (m_radioInterface.TestMode == RadioInterface.OperationMode.SimulateResponseMessage)
                {
                    byte[] responseMessage = { 0, RESP_CODE_OK, 0, 0, 0, 0, 0, RESP_CODE_NEXT };
                    m_receiveQueue.Enqueue(responseMessage);
                    responseReceived = true;
                }
                else if (m_receiveQueue.Length >= 8 && m_stayAlive)
                {
                    m_testCount++;
                    Logger.Log("Received response " + m_testCount.ToString());
                    Logger.Log("Response size = " + m_receiveQueue.Length.ToString());
                    Logger.Log("Response data:");
                    // The bytes are removed for logging and put back unchanged, so
                    // EvaluateResponse still finds them.
                    byte[] bytes = m_receiveQueue.Dequeue(m_receiveQueue.Length);
                    Logger.Log(bytes);
                    m_receiveQueue.Enqueue(bytes);
                    if (m_receiveQueue.Length > 8)      //there is extra data in the reply message
                    {
                        throw new Exception("Reply message is too large");
                    }
                    responseReceived = true;
                }
                else
                {
                    long now = DateTime.Now.Ticks;
                    TimeSpan elapsed = new TimeSpan(now - ts);
                    if (TimeSpan.Compare(elapsed, TIMEOUT) > 0)
                    {
                        throw new Exception("Radio is not responding");
                    }
                }
            }
        }

        private byte AddNextRecords(ArrayList messageData, IntelHexFile hexFile)
        { //loops thru the hexfile, adding a maximum number of records to the message. Returns number of records added.
            bool endOfFile = false;
            byte recordsInMsg = 0;

            while ((recordsInMsg < MAX_HEX_RECS_SR3) && (!endOfFile) && m_stayAlive)
            {
                IntelHexRecord record = hexFile.GetNextRecord();

                if (record != null)
                {
                    // Appends the record's binary form directly after the header or the previous
                    // record.
                    messageData.AddRange(record.BinaryRecord);
                    recordsInMsg++;
                }
                else
                {
                    endOfFile = true;
                }
            }

            return recordsInMsg;
        }

        /// <summary>
        /// Header layout: byte 0 is 1, byte 2 is the context, byte 3 will hold the record count,
        /// bytes 4 and 5 the total length, byte 7 is 2, and the rest stay 0.
        /// </summary>
        private ArrayList InitSR3Message(int hexFileType)
        {
            byte[] data = new byte[8] { 1, 0, 0, 0, 0, 0, 0, 2 }; //first 8 bytes are dummy values - later replaced with the real values
            if (hexFileType == HEX_FILE_TYPE_CORE_BOOTLOADER)
            {
                data[2] = CONTEXT_BOOTLOADER;
            }
            else if (hexFileType == HEX_FILE_TYPE_CORE_APPLICATION)
            {
                data[2] = CONTEXT_APPLICATION;
            }
            else
            {
                throw new Exception("Unexpected file type: " + hexFileType);
            }
            ArrayList messageData = new ArrayList();            //using array list for resizing capability
            messageData.AddRange(data);

            return messageData;
        }

        /// <summary>
        /// The length counts the 8 header bytes plus the records. Only its two low-order bytes are
        /// stored; for example, 8 plus 200 bytes gives 208, stored as 0xD0, 0x00 on a little-endian
        /// machine. Each element must stay a byte, since ToArray(typeof(byte)) in SendProtocol_V1
        /// casts every one.
        /// </summary>
        private void FinalizeSR3Message(ArrayList messageData, byte recordsInMsg)
        {
            messageData[3] = recordsInMsg;

            byte[] transferSize = System.BitConverter.GetBytes(messageData.Count);
            messageData[4] = transferSize[0];
            messageData[5] = transferSize[1];
        }

        /// <summary>
        /// The first record is sent without being asked for. After that, each record is sent only
        /// in answer to a bootloader command, until DOWNLOAD_COMPLETE arrives.
        /// </summary>
        private void SendProtocol_V0(RadioMessage message)
        { //send a file to the radio's bootlaoder using the SR2 protocol

            bool fileTranferComplete;                               //flag set if file transfer is complete
            fileTranferComplete = false;

            IntelHexFile hexFile = InitializeFileTransfer(message);

            IntelHexRecord record = hexFile.GetNextRecord();
            m_serialInterface.SendHexRecord(record.BinaryRecord);

            while (!fileTranferComplete && m_stayAlive)
            {
                CheckReceivePort();
                Thread.Sleep(1);

                if (m_receiveQueue.Length >= MIN_MSG_SIZE_SR2 && m_stayAlive)
                {
                    byte[] bootLoaderMessage = ReadBootloaderMessage();
                    fileTranferComplete = ProcessBootloaderMessage(bootLoaderMessage, hexFile, message);    //if complete, flag is returned as true
                }
            }
        }

        /// <summary>
        /// Reporting before any record is sent lets the caller show 0 of N records, and the total,
        /// at the start.
        /// </summary>
        private IntelHexFile InitializeFileTransfer(RadioMessage message)
        {   //send the core to the radio's bootlaoder 
            IntelHexFile hexFile = new IntelHexFile(message.HexFileName);
            hexFile.Initialize();
            message.TotalHexRecords = hexFile.TotalHexRecords;
            message.HexRecordsComplete = 0;
            m_radioInterface.MessageReceived(message);
            return hexFile;
        }

        /// <summary>
        /// Byte 1 selects the action. Each command that sends a record also reports progress,
        /// except restart and resend. The four error codes are ignored, so the loop just waits for
        /// the next command. Any other value throws.
        /// </summary>
        private bool ProcessBootloaderMessage(byte[] bootLoaderMessage, IntelHexFile hexFile, RadioMessage message)
        {   //process a message received from the radio's bootloader
            bool transferIsComplete;
            transferIsComplete = false;
            IntelHexRecord record;
            int recordNum;

            switch (bootLoaderMessage[1])
            {
                case SEND_NEXT_RECORD:
                    record = hexFile.GetNextRecord();
                    m_serialInterface.SendHexRecord(record.BinaryRecord);
                    message.HexRecordsComplete = record.RecordNum;
                    m_radioInterface.MessageReceived(message);
                    break;

                case SEND_ADDRESS:
                    Array.Reverse(bootLoaderMessage, 2, 4);             //swap the address bytes around to little-endian order
                    // For example, address bytes 00 00 01 2C become 2C 01 00 00 after the reversal
                    // and read as record 300.
                    recordNum = BitConverter.ToInt32(bootLoaderMessage, 2);
                    record = hexFile.GetRecord(recordNum);
                    m_serialInterface.SendHexRecord(record.BinaryRecord);
                    message.HexRecordsComplete = record.RecordNum;
                    m_radioInterface.MessageReceived(message);
                    break;

                case DOWNLOAD_COMPLETE:
                    message.HexRecordsComplete = hexFile.TotalHexRecords;
                    m_radioInterface.MessageReceived(message);
                    transferIsComplete = true;
                    break;

                case RESTART_DOWNLOAD:
                    // Starts over from the beginning of the file.
                    hexFile.Initialize();
                    record = hexFile.GetNextRecord();
                    m_serialInterface.SendHexRecord(record.BinaryRecord);
                    break;

                case RESEND_PREV_RECORD:
                    record = hexFile.GetPrevRecord();
                    m_serialInterface.SendHexRecord(record.BinaryRecord);
                    break;

                case ERROR_MARK_NOT_FOUND:
                case ERROR_CHECKSUM_INVALID:
                case ERROR_READ_TIMEOUT:
                case ERROR_OTHER:
                    break;

                default:
                    throw new Exception("Unexpected command: " + bootLoaderMessage[1]);
            }
            return transferIsComplete;
        }

        /// <summary>
        /// Takes two bytes and throws if the first is not the start mark 0x3A. For SEND_ADDRESS it
        /// waits for four more bytes and returns a 6-byte message with the address in bytes 2 to 5.
        /// If m_stayAlive is cleared during that wait, the 2-byte message is returned.
        /// </summary>
        private byte[] ReadBootloaderMessage()
        {
            byte[] message = m_receiveQueue.Dequeue(MIN_MSG_SIZE_SR2);

            if (message[0] != 0x3A)
            {
                throw new Exception("Boot Loader message starting mark not found");
            }
            else if (message[1] == SEND_ADDRESS)
            {
                while (m_receiveQueue.Length < 4 && m_stayAlive)
                {
                    CheckReceivePort();     //get the rest of the message
                    Thread.Sleep(1);
                }
                if (m_stayAlive)
                {
                    byte[] address = m_receiveQueue.Dequeue(4);
                    message = new byte[MIN_MSG_SIZE_SR2 + 4]; //temporarily put four bytes (the address) onto the end of the two-byte message
                    message[0] = 0x38;
                    message[1] = SEND_ADDRESS;
                    Array.Copy(address, 0, message, 2, 4);
                }
            }

            return message;
        }

        /// <summary>
        /// Acts as the radio's bootloader for the V0 sender. It reads the mark and a length byte,
        /// then that length plus 4 more bytes, and replies according to the record type in byte 2
        /// of the remainder. For example, a length of 16 waits for 20 more bytes.
        /// </summary>
        private void SimulateBootloader()
        {
            while ((m_receiveQueue.Length < MIN_MSG_SIZE_SR2) && m_stayAlive)
            {
                CheckReceivePort();
                Thread.Sleep(1);
            }
            if (!m_stayAlive)
            {
                return;
            }

            byte[] bytes = m_receiveQueue.Dequeue(2); //get first two bytes of message
            if (bytes[0] != 0x3A)
            {
                throw new Exception("BOOTLOADER SIMULATOR ERROR - mark character not found");
            }

            // The wait is sized from this byte, so a record is consumed whole before the next one
            // is read.
            int remainingRecordBytes = bytes[1] + 4;
            while ((m_receiveQueue.Length < remainingRecordBytes) && m_stayAlive)
            {
                CheckReceivePort();
                Thread.Sleep(1);
            }
            if (!m_stayAlive)
            {
                return;
            }

            bytes = m_receiveQueue.Dequeue(remainingRecordBytes);

            switch (bytes[2])
            {
                case START_MESSAGE: //send_address
                    Array.Reverse(bytes, 3, 4);
                    // Stored only for inspection; the reply is the same SEND_NEXT_RECORD as for
                    // data records.
                    m_testBaseAddress = BitConverter.ToInt32(bytes, 3);
                    m_serialInterface.SendHexRecord(new byte[2] { 0x3A, SEND_NEXT_RECORD });
                    break;
                case EXT_LIN_ADDR:
                    m_serialInterface.SendHexRecord(new byte[2] { 0x3A, SEND_NEXT_RECORD });
                    break;
                case DATA:
                    m_serialInterface.SendHexRecord(new byte[2] { 0x3A, SEND_NEXT_RECORD });
                    break;
                case EOF: //file end
                    m_serialInterface.SendHexRecord(new byte[2] { 0x3A, DOWNLOAD_COMPLETE });
                    break;
                case 0x02: //not sure what this might be
                    break;
                case 0x03: //not sure what this might be
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the number of bytes queued, read under the receive lock.
        /// </summary>
        public int CheckReceiveQueueLenth()
        {
            lock (m_lockRecvQueue)
            {
                return m_receiveQueue.Length;
            }
        }

        /// <summary>
        /// Returns null rather than a partial read, leaving the queue untouched until byteCount
        /// bytes have arrived.
        /// </summary>
        internal byte[] GetBytesFromReceiveQueue(int byteCount)
        { //used to get a bytes from a radio read sys_data command
            lock (m_lockRecvQueue)
            {
                if (m_receiveQueue.Length < byteCount)
                {
                    return null;
                }
                return m_receiveQueue.Dequeue(byteCount);
            }
        }

        /// <summary>
        /// Returns a one-element array, or null when the queue is empty.
        /// </summary>
        internal byte[] GetByteFromReceiveQueue()
        { //used when reading a single character from the receive queue
            lock (m_lockRecvQueue)
            {
                if (m_receiveQueue.Length < 1)
                {
                    return null;
                }
                return m_receiveQueue.Dequeue(1);
            }
        }
    }
}
