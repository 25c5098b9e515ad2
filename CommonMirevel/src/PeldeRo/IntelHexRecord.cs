using System;
using System.Linq;


namespace PeldeRo
{
	// one record line in an Intel Hex file
	//*************************************************************
	//
	// IntelHexRecord record
	//
	//*************************************************************
	class IntelHexRecord
	{
		// fields
		private byte[] m_binaryRecord;
		private int m_address;
		private int m_nextAddress;
		private int m_recordType;
		private int m_recordNum;

		internal const int START_LIN_ADDR_RECORD = 5;
		internal const int EXT_LIN_ADDR_RECORD = 4;
		internal const int EOF_RECORD = 1;
		internal const int DATA_RECORD = 0;

		private const int OFFSET_ADDRESS_INDEX = 2;
		private const int RECORD_TYPE_INDEX = 4;
		private const int BASE_ADDRESS_INDEX = 5;
		private const int DATA_SIZE_INDEX = 1;
		private const int START_OF_DATA_INDEX = 5;

		// used for unique key in hash table - data will not have addresses that high
		internal const int INITIAL_SPECIAL_ADDR = Int32.MaxValue;
		internal const int START_LIN_ADDR = Int32.MaxValue;
		internal const int EXT_LIN_ADDR = Int32.MaxValue - 1;
		internal const int EOF_ADDR = Int32.MaxValue - 2;
		private static int m_specialAddress = INITIAL_SPECIAL_ADDR;

		// constructors
		// assumes well formed record string
		internal IntelHexRecord(string asciiRecord, int baseAddress)
		{
			ReadRecord(asciiRecord);
			m_address = GetAddress(baseAddress);
		}


		// properties
		internal int Address
		{
			get
			{
				return m_address;
			}
		}
		internal int NextAddress
		{
			set
			{
				m_nextAddress = value;
			}
			get
			{
				return m_nextAddress;
			}
		}
		internal int RecordType
		{
			get
			{
				return m_recordType;
			}
		}
		internal byte[] BinaryRecord
		{
			get
			{
				return m_binaryRecord;
			}
		}
		internal int RecordNum
		{
			set
			{
				m_recordNum = value;
			}
			get
			{
				return m_recordNum;
			}
		}


		internal int GetBaseAddress()
		{
			byte[] baseBytes;
			int baseAddress;

			// an extended linear address record gives the upper 16 bits of the address
			if(m_recordType == EXT_LIN_ADDR_RECORD)
				return ((m_binaryRecord[BASE_ADDRESS_INDEX] << 24) | (m_binaryRecord[BASE_ADDRESS_INDEX + 1] << 16)) & 0x7FFF0000;

			if(m_recordType != START_LIN_ADDR_RECORD)
				throw new Exception("Cannot get base address from record type " + m_recordType);

			baseBytes = new byte[4];
			Array.Copy(m_binaryRecord, BASE_ADDRESS_INDEX, baseBytes, 0, 4);
			Array.Reverse(baseBytes);

			baseAddress = BitConverter.ToInt32(baseBytes, 0);

			// base address is on a 64K boundary - zero out the 4 lower 0s and the two upper FFs
			// leaving an effective base address of 0xXXXX0000
			baseAddress &= 0x7FFF0000;

			return baseAddress;
		}

		// Intel Hex record are actually word based, but there are odd and even byte alignments
		// odd address data are LE - even address data are BE
		// visit by 4 bytes, reverse, and write back all 4 bytes (CRC does not care if we reverse these bytes
		internal void ReverseDataBlocks()
		{
			int dataSize = m_binaryRecord[DATA_SIZE_INDEX];
			int dataIndex;
			int i;

			if(dataSize % 4 != 0)
				throw new Exception("Data size must be multiple of 4");
				
			dataIndex = START_OF_DATA_INDEX;

			for(i=0; i<(dataSize/4); i++)
			{
				Array.Reverse(m_binaryRecord, dataIndex, 4);
				dataIndex += 4;
			}
		}


		// converts ASCII Intel Hex content to binary and populates record member fields
		private void ReadRecord(string asciiRecord)
		{
			char[] chars;
			int byteCount;
			int binaryIndex;
			int asciiIndex;

			chars = asciiRecord.ToCharArray();
			binaryIndex = 0;
			m_binaryRecord = new byte[(chars.Length / 2) + 1];

			if(chars[0] != ':')
				throw new Exception("Data not in Intel Hex format: " + asciiRecord);

			asciiIndex = 0;

			// keep the leading colon as the first byte
			m_binaryRecord[binaryIndex++] = (byte)chars[asciiIndex];

			// walk two bytes at a time and convert to one binary byte
			for(byteCount=1; byteCount<chars.Length; byteCount++)
			{
				m_binaryRecord[binaryIndex] = (byte)(ToHex(chars[byteCount++]) * 16);
				m_binaryRecord[binaryIndex++] += ToHex(chars[byteCount]);
			}

			m_recordType = m_binaryRecord[RECORD_TYPE_INDEX];
		}

		private byte ToHex(char c)
		{
			byte offsetValue = 0x37;

			// hex digits may be lower case
			c = Char.ToUpper(c);
			if(Char.IsDigit(c))
				offsetValue = 0x30;

			return (byte)(c - offsetValue);
		}



		private int GetAddress(int baseAddress)
		{
			byte[] offsetBytes;
			int offset;
			UInt16 offsetAddress;

			switch(m_recordType)
			{
				case EOF_RECORD:
					return m_specialAddress--;

				case START_LIN_ADDR_RECORD:
				case EXT_LIN_ADDR_RECORD:
					return m_specialAddress--;

				default:
					offsetBytes = new byte[2];
					Array.Copy(m_binaryRecord, OFFSET_ADDRESS_INDEX, offsetBytes, 0, 2);
					Array.Reverse(offsetBytes);
					offsetAddress = BitConverter.ToUInt16(offsetBytes, 0);
					offset = baseAddress + offsetAddress;

					return offset;
			}
		}
	}
}
