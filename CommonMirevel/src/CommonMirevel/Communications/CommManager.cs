using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Common;
using PeldeRo;

namespace CommonMirevel.Communications
{
    /// <summary>
    /// Drives a radio link (RadioComms) for a form: finds a supported radio, connects, and updates
    /// the FIPSCOM firmware of a network-attached Savanna.
    /// </summary>
    /// <remarks>
    /// FIPSCOM update messages, each answered by the radio with [opcode, subcode, ...]:
    /// <list type="number">
    /// <item>START_FIPSCOM, file kind (EncryptionDevice), data length (4 bytes, low first);
    /// answered START_FIPSCOM_ACK or START_FIPSCOM_NACK.</item>
    /// <item>One message a block: PORTTION_OF_CODE with a 2-byte address (legacy files) or
    /// PORTION_OF_CACE_CODE with a 4-byte address (C-ACE files), low byte first, then the byte
    /// count and the data; answered ACK or NACK.</item>
    /// <item>C-ACE only: FIPSCOM_SIGNATURE_VERIFY with the 64-byte signature; answered
    /// FIPSCOM_SIGNATURE_RESULT with 0 for a good signature.</item>
    /// <item>END; answered ACK or NACK.</item>
    /// </list>
    /// A refused step sends CANCEL, which is not answered.
    /// </remarks>
    public class CommManager
    {
        #region Data Fields

        #region Constants

        public enum State
        {
            IDLE,
            CONNECTED,
            TRANSFERRING,
            ERROR
        }

        public enum Transfer
        {
            FIPSCOMM_DOWNLOAD
        }

        private enum TransferStep
        {
            START,
            BLOCK,
            SIGNATURE,
            END
        }

        /// <summary>Sizes of the legacy FIPSCOM images.</summary>
        public const int LEGACY_16K_FILE_SIZE = 16 * 1024;
        public const int LEGACY_32K_FILE_SIZE = 32 * 1024;

        /// <summary>A C-ACE file carries Intel HEX text from this offset, after its binary header.</summary>
        private const int CACE_HEX_OFFSET = 100;

        private const int BLOCK_SIZE = 128;
        private const int LEGACY_ADDRESS_SIZE = 2;

        /// <summary>How often a step is sent again after a comm timeout before giving up.</summary>
        private const int MAX_TIMEOUT_RETRIES = 2;

        #endregion

        private RadioComms m_radioComms;
        private State m_commState;
        private bool m_isDeviceSearchDone;

        private List<FIPSCOMBlock> m_blocks;
        private byte[] m_signature;
        private EncryptionDevice m_fileKind;
        private int m_blockIndex;
        private TransferStep m_transferStep;
        private byte[] m_lastMessageData;
        private int m_timeoutRetries;
        private bool m_isTransferComplete;
        private FIPSCOMFailureCode m_failureCode;
        private object m_transferLock = new object();

        #endregion

        #region Events

        public delegate void DeviceSearchEventHandler(object commManager, EventArgs e);
        public event DeviceSearchEventHandler OnDeviceSearchEvent = delegate { };

        public delegate void DeviceSearchEndEventHandler(object commManager, EventArgs e);
        public event DeviceSearchEndEventHandler OnDeviceSearchEndEvent = delegate { };

        public delegate void CommTimeoutEventHandler(object commManager, CommTimeoutEventArgs e);
        public event CommTimeoutEventHandler OnCommTimeoutEvent = delegate { };

        public delegate void ProgressStartEventHandler(object commManager, ProgressStartEventArgs e);
        public event ProgressStartEventHandler OnProgressStartEvent = delegate { };

        public delegate void ProgressEventHandler(object commManager, ProgressEventArgs e);
        public event ProgressEventHandler OnProgressEvent = delegate { };

        public delegate void ProgressEndEventHandler(object commManager, ProgressEndEventArgs e);
        public event ProgressEndEventHandler OnProgressEndEvent = delegate { };

        #endregion

        #region Constructor

        /// <summary>
        /// Registers deviceNotificationForm for radio arrivals and removals and, once its message
        /// loop runs, searches for a supported radio on a worker thread.
        /// </summary>
        public CommManager(Form deviceNotificationForm)
        {
            m_radioComms = new RadioComms();
            m_radioComms.OnMessageReceivedEvent += OnRadioComms_MessageReceived;
            m_radioComms.OnRadioExceptionEvent += OnRadioComms_RadioException;
            m_radioComms.OnCommTimeoutEvent += OnRadioComms_CommTimeout;

            m_commState = State.IDLE;
            m_failureCode = FIPSCOMFailureCode.NONE;

            m_radioComms.RegisterForAllDevicesNotifications(deviceNotificationForm.Handle);

            // Queued behind the form's construction, so the search events reach the handlers
            // subscribed after this constructor returns.
            deviceNotificationForm.BeginInvoke(new MethodInvoker(StartDeviceSearch));
        }

        #endregion

        #region Properties

        public State CommState
        {
            get { return m_commState; }
        }

        #endregion

        #region Methods

        public static bool IsDeviceInterface(Message message)
        {
            return MirevelUSB.USBDevice.IsDeviceInterface(message);
        }

        public bool IsSupportedDeviceFound()
        {
            return m_radioComms.DeviceType != MirevelUSB.USBDevice.DeviceType.UNKNOWN;
        }

        public void SetCommDeviceType(MirevelUSB.USBDevice.DeviceType deviceType)
        {
            m_radioComms.SetCommDeviceType(deviceType);
        }

        public bool Connect()
        {
            bool isConnected = m_radioComms.Connect();

            m_commState = isConnected ? State.CONNECTED : State.IDLE;

            return isConnected;
        }

        public void Disconnect()
        {
            m_radioComms.Disconnect();

            if (m_commState != State.ERROR)
                m_commState = State.IDLE;
        }

        /// <summary>
        /// Tells a FIPSCOM file's kind: a C-ACE file has Intel HEX text after its 100-byte header,
        /// a legacy file is a 16K or 32K image. UNKNOWN for anything else or a file that cannot be
        /// read.
        /// </summary>
        public FlashFileType ReportFlashFileType(string fileName)
        {
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    if (stream.Length > CACE_HEX_OFFSET)
                    {
                        stream.Position = CACE_HEX_OFFSET;
                        if (stream.ReadByte() == ':')
                            return FlashFileType.CACE;
                    }

                    if (stream.Length == LEGACY_16K_FILE_SIZE)
                        return FlashFileType.LEGACY_16K;
                    if (stream.Length == LEGACY_32K_FILE_SIZE)
                        return FlashFileType.LEGACY_32K;
                }
            }
            catch (Exception)
            {
            }

            return FlashFileType.UNKNOWN;
        }

        /// <summary>
        /// Starts sending fileName to the connected radio. Progress and the end are reported
        /// through the progress events; IsFipscomUpdateSuccess tells the result. transferData is
        /// for transfers that send a buffer rather than a file; FIPSCOMM_DOWNLOAD takes none.
        /// </summary>
        public bool StartTransfer(Transfer transfer, string fileName, byte[] transferData)
        {
            m_isTransferComplete = false;
            m_failureCode = FIPSCOMFailureCode.NONE;
            m_timeoutRetries = 0;
            m_blockIndex = 0;

            if (!LoadFipscomFile(fileName))
            {
                m_failureCode = FIPSCOMFailureCode.INVALID_FILE;
                OnProgressStartEvent(this, new ProgressStartEventArgs(0, 0));
                OnProgressEndEvent(this, new ProgressEndEventArgs());
                return false;
            }

            OnProgressStartEvent(this, new ProgressStartEventArgs(0, m_blocks.Count));

            lock (m_transferLock)
            {
                int dataLength = 0;
                foreach (FIPSCOMBlock block in m_blocks)
                    dataLength += block.m_numBytesToSend;

                m_commState = State.TRANSFERRING;
                m_transferStep = TransferStep.START;
                SendStep(new byte[] {
                    CommandDefs.CODE_UPDATE_OPCODE, CommandDefs.CODE_UPDATE_SUBCODE_START_FIPSCOM, (byte)m_fileKind,
                    (byte)dataLength, (byte)(dataLength >> 8), (byte)(dataLength >> 16), (byte)(dataLength >> 24) });
            }

            return true;
        }

        /// <summary>
        /// Called after a comm timeout: the step is sent again, and after MAX_TIMEOUT_RETRIES the
        /// update ends with CommState ERROR.
        /// </summary>
        public void FipscomUpdateTimeout()
        {
            lock (m_transferLock)
            {
                if (m_commState == State.TRANSFERRING && m_timeoutRetries < MAX_TIMEOUT_RETRIES)
                {
                    m_timeoutRetries++;
                    SendStep(m_lastMessageData);
                }
                else
                {
                    m_failureCode = FIPSCOMFailureCode.TIMEOUT;
                    m_commState = State.ERROR;
                    m_radioComms.Disconnect();
                }
            }
        }

        /// <summary>
        /// True when the last update was completed by the radio; otherwise the reason is given in
        /// additionalErrorDetails.
        /// </summary>
        public bool IsFipscomUpdateSuccess(ref string additionalErrorDetails)
        {
            switch (m_failureCode)
            {
                case FIPSCOMFailureCode.NONE:
                    if (m_isTransferComplete)
                        return true;
                    additionalErrorDetails = "the update did not complete";
                    break;
                case FIPSCOMFailureCode.UNABLE_TO_START:
                    additionalErrorDetails = "the radio could not start the update";
                    break;
                case FIPSCOMFailureCode.BAD_SIGNATURE:
                    additionalErrorDetails = "the radio rejected the file's signature";
                    break;
                case FIPSCOMFailureCode.BAD_DATA_BLOCK:
                    additionalErrorDetails = "the radio rejected a data block";
                    break;
                case FIPSCOMFailureCode.INVALID_FILE:
                    additionalErrorDetails = "the file is not a valid FIPSCOM update";
                    break;
                case FIPSCOMFailureCode.TIMEOUT:
                    additionalErrorDetails = "the radio stopped answering";
                    break;
            }

            return false;
        }

        #endregion

        #region Utility methods

        private void StartDeviceSearch()
        {
            if (m_isDeviceSearchDone)
                return;
            m_isDeviceSearchDone = true;

            Thread searchThread = new Thread(new ThreadStart(RunDeviceSearch));
            searchThread.IsBackground = true;
            searchThread.Start();
        }

        private void RunDeviceSearch()
        {
            OnDeviceSearchEvent(this, EventArgs.Empty);

            try
            {
                m_radioComms.FindFirstSupportedDevice();
            }
            catch (Exception)
            {
                // A search that fails finds nothing.
            }

            OnDeviceSearchEndEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the file into blocks; false when it is not a FIPSCOM file or does not check out.
        /// </summary>
        private bool LoadFipscomFile(string fileName)
        {
            m_blocks = new List<FIPSCOMBlock>();
            m_signature = null;

            switch (ReportFlashFileType(fileName))
            {
                case FlashFileType.CACE:
                {
                    CACEFile caceFile = new CACEFile();
                    try
                    {
                        using (FileStream stream = File.OpenRead(fileName))
                        {
                            if (!caceFile.ParseFile(stream))
                                return false;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    FIPSCOMBlock block;
                    while ((block = caceFile.GetNextBlock()) != null)
                        m_blocks.Add(block);

                    m_signature = caceFile.GetSignature();
                    m_fileKind = EncryptionDevice.CACE;
                    return m_blocks.Count > 0;
                }

                case FlashFileType.LEGACY_16K:
                case FlashFileType.LEGACY_32K:
                {
                    byte[] image = File.ReadAllBytes(fileName);

                    for (int offset = 0; offset < image.Length; offset += BLOCK_SIZE)
                    {
                        FIPSCOMBlock block = new FIPSCOMBlock();
                        block.m_numBytesToSend = Math.Min(BLOCK_SIZE, image.Length - offset);
                        block.m_data = new byte[block.m_numBytesToSend];
                        Array.Copy(image, offset, block.m_data, 0, block.m_numBytesToSend);
                        block.SetAddress((uint)offset, LEGACY_ADDRESS_SIZE);
                        m_blocks.Add(block);
                    }

                    m_fileKind = EncryptionDevice.LEGACY;
                    return true;
                }

                default:
                    return false;
            }
        }

        private void SendStep(byte[] messageData)
        {
            m_lastMessageData = messageData;

            RadioMessage message = new RadioMessage();
            message.MessageData = (byte[])messageData.Clone();
            m_radioComms.Send(message);
        }

        private void SendBlock()
        {
            FIPSCOMBlock block = m_blocks[m_blockIndex];
            bool isCACE = m_fileKind == EncryptionDevice.CACE;
            int addressSize = isCACE ? FIPSCOMBlock.MAX_ADDRESS_SIZE : LEGACY_ADDRESS_SIZE;
            byte[] messageData = new byte[3 + addressSize + block.m_numBytesToSend];

            messageData[0] = CommandDefs.CODE_UPDATE_OPCODE;
            messageData[1] = isCACE ? CommandDefs.CODE_UPDATE_SUBCODE_PORTION_OF_CACE_CODE : CommandDefs.CODE_UPDATE_SUBCODE_PORTTION_OF_CODE;
            Array.Copy(block.m_address, 0, messageData, 2, addressSize);
            messageData[2 + addressSize] = (byte)block.m_numBytesToSend;
            Array.Copy(block.m_data, 0, messageData, 3 + addressSize, block.m_numBytesToSend);

            m_transferStep = TransferStep.BLOCK;
            SendStep(messageData);
        }

        private void SendEnd()
        {
            m_transferStep = TransferStep.END;
            SendStep(new byte[] { CommandDefs.CODE_UPDATE_OPCODE, CommandDefs.CODE_UPDATE_SUBCODE_END });
        }

        private void FailTransfer(FIPSCOMFailureCode failureCode)
        {
            m_failureCode = failureCode;
            m_commState = State.CONNECTED;

            RadioMessage cancel = new RadioMessage();
            cancel.MessageData = new byte[] { CommandDefs.CODE_UPDATE_OPCODE, CommandDefs.CODE_UPDATE_SUBCODE_CANCEL };
            cancel.IsResponseExpected = false;
            m_radioComms.Send(cancel);
        }

        #endregion

        #region Callback handlers

        /// <summary>
        /// Each radio reply moves the update one step on.
        /// </summary>
        private void OnRadioComms_MessageReceived(object radioComm, RadioCommEventArgs commEventArgs)
        {
            byte[] reply = commEventArgs.Message.MessageData;

            if (reply == null || reply.Length < (int)Opcodes.LENGTH || reply[(int)Opcodes.OPCODE_INDEX] != CommandDefs.CODE_UPDATE_OPCODE)
                return;

            byte subcode = reply[(int)Opcodes.SUBCODE_INDEX];
            bool isProgress = false;
            bool isEnd = false;

            lock (m_transferLock)
            {
                if (m_commState != State.TRANSFERRING)
                    return;

                m_timeoutRetries = 0;

                switch (m_transferStep)
                {
                    case TransferStep.START:
                        if (subcode == CommandDefs.CODE_UPDATE_SUBCODE_START_FIPSCOM_ACK)
                            SendBlock();
                        else
                            FailTransfer(FIPSCOMFailureCode.UNABLE_TO_START);
                        break;

                    case TransferStep.BLOCK:
                        if (subcode != CommandDefs.CODE_UPDATE_SUBCODE_ACK)
                        {
                            FailTransfer(FIPSCOMFailureCode.BAD_DATA_BLOCK);
                            break;
                        }

                        m_blockIndex++;
                        isProgress = true;

                        if (m_blockIndex < m_blocks.Count)
                        {
                            SendBlock();
                        }
                        else if (m_fileKind == EncryptionDevice.CACE)
                        {
                            byte[] messageData = new byte[(int)Opcodes.LENGTH + m_signature.Length];
                            messageData[0] = CommandDefs.CODE_UPDATE_OPCODE;
                            messageData[1] = CommandDefs.CODE_UPDATE_SUBCODE_FIPSCOM_SIGNATURE_VERIFY;
                            Array.Copy(m_signature, 0, messageData, 2, m_signature.Length);

                            m_transferStep = TransferStep.SIGNATURE;
                            SendStep(messageData);
                        }
                        else
                        {
                            SendEnd();
                        }
                        break;

                    case TransferStep.SIGNATURE:
                        if (subcode == CommandDefs.CODE_UPDATE_SUBCODE_FIPSCOM_SIGNATURE_RESULT && reply.Length > 2 && reply[2] == 0)
                            SendEnd();
                        else
                            FailTransfer(FIPSCOMFailureCode.BAD_SIGNATURE);
                        break;

                    case TransferStep.END:
                        if (subcode == CommandDefs.CODE_UPDATE_SUBCODE_ACK)
                        {
                            m_isTransferComplete = true;
                            m_commState = State.CONNECTED;
                        }
                        else
                        {
                            FailTransfer(FIPSCOMFailureCode.BAD_DATA_BLOCK);
                        }
                        break;
                }

                isEnd = m_isTransferComplete || m_failureCode != FIPSCOMFailureCode.NONE;
            }

            if (isProgress)
                OnProgressEvent(this, new ProgressEventArgs(m_blockIndex));
            if (isEnd)
                OnProgressEndEvent(this, new ProgressEndEventArgs());
        }

        /// <summary>
        /// RadioComms needs a listener; a radio that stops answering is handled by the comm
        /// timeouts instead.
        /// </summary>
        private void OnRadioComms_RadioException(object radioComm, RadioExceptionEventArgs exceptionEventArgs)
        {
        }

        private void OnRadioComms_CommTimeout(object radioComms, CommTimeoutEventArgs e)
        {
            OnCommTimeoutEvent(this, new CommTimeoutEventArgs(e.IsRead));
        }

        #endregion
    }
}
