/*
 * Holds one radio message as a byte buffer plus its logical size. For sending, CreateMessage
 * writes a 7-byte header (id, sub-id, context, record count, a 16-bit size at bytes 4–5, version
 * at byte 6), and each AddCommand and AddParameter call appends fields and rewrites the header's
 * size and record count. For receiving, AddBytesToMessage appends chunks and reads the size from
 * the header once six bytes are present, and IsMessageComplete compares the buffer length against
 * that size. CheckMessageSize trims the 1024-byte build buffer to the logical size, which
 * RadioInterface does before a message is written out.
 */
using System;
using System.Text;

namespace PeldeRo
{
    public class RadioMessage
    {
        // 
        // CONSTANTS
        // 
        private const int MSG_HEADER_SIZE = 7;
        private const int CMD_HEADER_SIZE = 4;
        private const int MSG_ID_INDEX = 0;
        private const int MSG_SUBID_INDEX = 1;
        private const int MSG_CONTEXT_INDEX = 2;
        private const int MSG_REC_COUNT_INDEX = 3;
        private const int MSG_SIZE_INDEX = 4;
        private const int MSG_VERSION_INDEX = 6;
        private const int FIRST_CMD_CODE_INDEX = 8;
        private const int FIRST_PARAM_COUNT_INDEX = 10;

        private const int MSG_ID = 1;
        private const int MSG_SUBID = 0;
        private const int MSG_VERSION = 0;
        private const int MAX_PAYLOAD_SIZE = 255;
        private const int MAX_PARAMETER_COUNT = 5;
        private const int MAX_MESSAGE_SIZE = 1024;

        // 
        // MEMBER VARIABLES
        // 
        private ushort m_messageSize;
        private byte[] m_data = new byte[0];
        /// <summary>
        /// Starts at 6, a value AddBytesToMessage treats as "header not yet read"; afterwards it
        /// holds the message size minus those 6 bytes.
        /// </summary>
        private int m_bytesNeeded = MSG_HEADER_SIZE - 1;
        private bool m_sendHexFile;
        private string m_hexFileName;
        private int m_hexRecordsComplete;
        private int m_totalHexRecords;
        private bool m_exceptionThrown;
        private string m_exceptionMessage;
        private int m_hexFileProtocolVersion;
        private int m_hexFileType;
        private byte m_commandsInMessage;
        /// <summary>
        /// Index of the current command's parameter-count byte, which each AddParameter call
        /// increments.
        /// </summary>
        private int m_paramCountPos;

        public bool IsResponseExpected;

        /**
         * Constructor for the RadioMessage object.
         */
        public RadioMessage()
        {
            IsResponseExpected = true;
        }

        internal void AddBytesToMessage(Byte[] bytes)
        {
            try
            {
                int curSize = m_data.Length;
                int newSize = bytes.Length;

                Array.Resize(ref m_data, curSize + newSize);
                Array.Copy(bytes, 0, m_data, curSize, newSize);

                // check the message header
                if (m_bytesNeeded == (MSG_HEADER_SIZE - 1) && m_data.Length >= (MSG_HEADER_SIZE - 1))
                {
                    // Bytes 4 and 5 hold the size, so six bytes are enough; a size of 13 sets
                    // BytesNeeded to 7, the count beyond those six.
                    m_messageSize = BitConverter.ToUInt16(m_data, MSG_SIZE_INDEX);
                    m_bytesNeeded = m_messageSize - (MSG_HEADER_SIZE - 1);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal bool IsMessageComplete()
        {
            // Complete only when the size is known and the buffer holds exactly that many bytes:
            // with size 13, 10 bytes give false and 14 bytes throw.
            if (m_messageSize != 0 && m_data.Length == m_messageSize)
            {
                return true;
            }
            else if (m_messageSize != 0 && m_data.Length > m_messageSize)
            {
                throw new Exception("Message data exceeds expected message size");
            }

            return false;
        }

        internal void CheckMessageSize()
        {
            // A size of 0 leaves the buffer alone; otherwise it is cut or zero-padded to the size,
            // so the 1024-byte build buffer of an 11-byte message becomes 11 bytes.
            if (m_messageSize > 0 && m_messageSize != m_data.Length)
                Array.Resize(ref m_data, m_messageSize);
        }

        public void SetMessageSize(int size)
        {
            // Resizes only the buffer; the stored m_messageSize is not changed.
            if (m_data.Length != size)
                Array.Resize(ref m_data, size);
        }

        public ushort GetMessageSize()
        {
            return m_messageSize;
        }

        internal bool IsResponse()
        {
            return true;
        }

        public void CreateMessage(byte context)
        {
            // The header's size field stays zero until the first command is added, and the record
            // count of 1 is then replaced by the command count.
            m_data = new Byte[MAX_MESSAGE_SIZE];
            m_commandsInMessage = 0;
            m_data[MSG_ID_INDEX] = MSG_ID;
            m_data[MSG_SUBID_INDEX] = MSG_SUBID;
            m_data[MSG_CONTEXT_INDEX] = context;
            m_data[MSG_REC_COUNT_INDEX] = 1;
            m_data[MSG_VERSION_INDEX] = MSG_VERSION;
            // The size starts at the 7-byte header.
            m_messageSize = 7;
        }

        public void AddCommand(ushort cmdCode)
        {
            Byte[] cmdBytes;

            // Commands are numbered from 1 in their first byte; the first command after
            // CreateMessage fills bytes 7–10 and the size becomes 11.
            m_commandsInMessage++;
            m_data[m_messageSize++] = m_commandsInMessage;
            cmdBytes = BitConverter.GetBytes(cmdCode);
            m_data[m_messageSize++] = cmdBytes[0];
            m_data[m_messageSize++] = cmdBytes[1];
            // Remembers where this command's parameter count sits; the count starts at 0.
            m_paramCountPos = m_messageSize;
            m_data[m_messageSize++] = 0;

            SetMessageSize();
        }

        public int BytesAvailable()
        {
            return MAX_MESSAGE_SIZE - m_messageSize;
        }

        public void AddParameter(int param)
        {
            Byte[] paramBytes;

            // Has to follow AddCommand: before any command the position is 0, and this would
            // increment the message id byte instead.
            m_data[m_paramCountPos]++;
            // Tag 4 marks a 4-byte integer, so the parameter takes 5 bytes in all.
            m_data[m_messageSize++] = 4;
            paramBytes = BitConverter.GetBytes(param);
            Array.Copy(paramBytes, 0, m_data, m_messageSize, 4);
            m_messageSize += 4;

            SetMessageSize();
        }

        public void AddParameter(Byte[] param)
        {
            ushort paramLen;
            Byte[] lenBytes;

            m_data[m_paramCountPos]++;
            // Tag 5 marks a byte array with a 16-bit length, so a 10-byte array takes 13 bytes.
            m_data[m_messageSize++] = 5;
            paramLen = (ushort)param.Length;
            lenBytes = BitConverter.GetBytes(paramLen);
            m_data[m_messageSize++] = lenBytes[0];
            m_data[m_messageSize++] = lenBytes[1];

            // No space check is made; callers can consult BytesAvailable first, since writing past
            // 1024 bytes throws.
            for (int i = 0; i < param.Length; i++)
            {
                m_data[m_messageSize++] = param[i];
            }

            SetMessageSize();
        }

        public bool OverWriteMessageData(Byte[] data)
        {
            // Longer input grows the buffer to 1024; input over 1024 bytes still fails the copy
            // and returns false with the size unchanged.
            if (data.Length > m_data.Length)
                Array.Resize(ref m_data, MAX_MESSAGE_SIZE);

            try
            {
                Array.Copy(data, 0, m_data, 0, data.Length);
            }
            catch (Exception)
            {
                return false;
            }
            
            // Bytes beyond the new size can remain in the buffer until CheckMessageSize trims it.
            m_messageSize = (ushort)data.Length;
            return true;
        }

        #region Getters and Setters
        public Byte[] MessageData
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }

        public int BytesNeeded
        {
            get
            {
                return m_bytesNeeded;
            }
        }

        public int HexRecordsComplete
        {
            get
            {
                return m_hexRecordsComplete;
            }
            set
            {
                m_hexRecordsComplete = value;
            }
        }

        public int TotalHexRecords
        {
            get
            {
                return m_totalHexRecords;
            }
            set
            {
                m_totalHexRecords = value;
            }
        }

        public bool SendHexFile
        {
            get
            {
                return m_sendHexFile;
            }
            set
            {
                m_sendHexFile = value;
            }
        }

        internal string HexFileName
        {
            get
            {
                return m_hexFileName;
            }
            set
            {
                m_hexFileName = value;
            }
        }

        public int HexFileType
        {
            get
            {
                return m_hexFileType;
            }
            set
            {
                m_hexFileType = value;
            }
        }

        internal int HexFileProtocolVersion
        {
            get
            {
                return m_hexFileProtocolVersion;
            }
            set
            {
                m_hexFileProtocolVersion = value;
            }
        }

        public bool ExceptionThrown
        {
            get
            {
                return m_exceptionThrown;
            }
            set
            {
                m_exceptionThrown = value;
            }
        }

        public string ExceptionMessage
        {
            get
            {
                return m_exceptionMessage;
            }
            set
            {
                m_exceptionMessage = value;
            }
        }

        public byte Context
        {
            get
            {
                // Reads byte 2 of the buffer directly, so it throws for a message whose buffer is
                // empty, such as an error message.
                return m_data[MSG_CONTEXT_INDEX];
            }
            set
            {
                m_data[MSG_CONTEXT_INDEX] = value;
            }
        }

        public ushort FirstCmdCode
        {
            get
            {
                ushort cmdCode;

                // Bytes 8–9 hold the first command's code, right after its index byte at 7.
                cmdCode = BitConverter.ToUInt16(m_data, FIRST_CMD_CODE_INDEX);

                return cmdCode;
            }
        }

        public static int MaxPayloadSize
        {
            get
            {
                return MAX_PAYLOAD_SIZE;
            }
        }

        public static int MaxParameterCount
        {
            get
            {
                return MAX_PARAMETER_COUNT;
            }
        }
        #endregion

        #region Private methods
        private void SetMessageSize()
        {
            // Written in BitConverter's byte order, the same order AddBytesToMessage reads it in.
            Byte[] size = BitConverter.GetBytes(m_messageSize);
            m_data[MSG_SIZE_INDEX] = size[0];
            m_data[MSG_SIZE_INDEX+1] = size[1];
            // The record count is the number of commands added so far.
            m_data[MSG_REC_COUNT_INDEX] = m_commandsInMessage;
        }
        #endregion

        #region Test Methods
        /**
         * Test method that creates a sample UART.Backlight message
         * 
         * @param backlightOn Flag for backlight state
         */
        public void BacklightOn(bool backlightOn)
        {
            // Replaces the buffer with a fixed sample without changing the stored size.
            if (backlightOn)
                m_data = TurnOnBacklight();
            else
                m_data = TurnOffBacklight();
        }

        /**
         * Test method that creates a sample UART Backlight On message
         * 
         * @return Message data
         */
        private byte[] TurnOnBacklight()
        {
            byte[] msgData = { 0x01, 0x00, 0x03, 0x01, 0x0d, 0x00, 0x00, 0x01, 0x01, 0x00, 0x01, 0x01, 0x01 };
            return msgData;
        }
        
        /**
         * Test method that creates a sample UART Backlight Off message
         * 
         * @return Message data
         */
        private byte[] TurnOffBacklight()
        {
            byte[] msgData = { 0x01, 0x00, 0x03, 0x01, 0x0d, 0x00, 0x00, 0x01, 0x01, 0x00, 0x01, 0x01, 0x00 };
            return msgData;
        }

        public void GenerateTestData()
        {
            // As with BacklightOn, the stored size is left as it was.
            m_data = CreateTestMessage();
        }

        private byte[] CreateTestMessage()
        {
            byte[] msgData = { 0x01, 0x00, 0x01, 0x04, 0x1f, 0x00, 0x00, 0x01,
							  0x01, 0x00, 0x01, 0x01, 0x01,	0x02, 0x01, 0x00,
							  0x01, 0x01, 0x00, 0x03, 0x01, 0x00, 0x01, 0x01,
							  0x01, 0x04, 0x01, 0x00, 0x01, 0x01, 0x00};
            return msgData;
        }
        #endregion

    }
}
