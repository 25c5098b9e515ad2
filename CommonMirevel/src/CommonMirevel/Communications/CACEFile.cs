/*
 * Reads an image file made of a binary header (two 32-byte values and a SHA-256 digest) followed
 * by Intel HEX text records, and checks that digest against the data bytes. ParseFile drives the
 * work: it calls ParseHeader, then parses each line, verifies its checksum, applies extended
 * linear addresses and collects the data records. After that, GetNextBlock can be called
 * repeatedly to pack those records into 128-byte FIPSCOMBlock objects. GetSignature and
 * GetDataLength return the header values and the byte count.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Windows.Forms;

namespace CommonMirevel.Communications
{
    internal class CACEFile
    {
        /// <summary>
        /// Values are the Intel HEX record type codes; a code outside 0 to 5 still casts here and
        /// reaches the default branch of the switch in ParseFile.
        /// </summary>
        enum RecordType
        {
            DATA = 0x00,
            END_OF_FILE = 0x01,
            EXTENDED_SEGMENT_ADDRESS = 0x02,
            START_SEGMENT_ADDRESS = 0x03,
            EXTENDED_LINEAR_ADDRESS = 0x04,
            START_LINEAR_ADDRESS = 0x05
        }
        /// <summary>
        /// One parsed text line; address holds the 16-bit field, which is extended to 32 bits for
        /// data records before they are stored.
        /// </summary>
        struct HEXRecord
        {
            public byte count;
            public uint address;
            public RecordType type;
            public byte[] data;
            public byte checksum;
            public bool csum_correct;
        }
        /// <summary>
        /// Holds only data records, in file order; GetNextBlock walks this list with
        /// m_currentIndex.
        /// </summary>
        List<HEXRecord> m_caceHexRecords = new List<HEXRecord>();

        struct CACEHeader
        {
            public byte[] sha256;
            public byte[] r_val;
            public byte[] s_val;
        }

        /// <summary>
        /// Filled by ParseHeader from bytes 4 to 99 of the file.
        /// </summary>
        private CACEHeader m_caceHeader;
        private bool m_validFile;
        /// <summary>
        /// Index of the next record GetNextBlock will pack; ParseFile resets it to 0.
        /// </summary>
        private uint m_currentIndex;
        /// <summary>
        /// Count of data bytes, set only when an end-of-file record is reached.
        /// </summary>
        private int m_dataLength;

        public void ParseHeader(FileStream stream)
        {
            // The first four bytes are skipped; r_val, s_val and the digest start at offsets 4, 36
            // and 68.
            stream.Position = 4;

            BinaryReader reader = new BinaryReader(stream);

            m_caceHeader.r_val = reader.ReadBytes(32);
            m_caceHeader.s_val = reader.ReadBytes(32);

            m_caceHeader.sha256 = reader.ReadBytes(32);
        }

        /// <summary>
        /// Returns true only if an end-of-file record was reached and the hash of the data bytes,
        /// in file order, matches the header. Any line not starting with ':', or any record with a
        /// bad checksum, stops parsing and leaves m_validFile false.
        /// </summary>
        public bool ParseFile(FileStream stream)
        {
            List<byte> messageBytes = new List<byte>();
            SHA256 sha256Message = SHA256.Create();

            byte[] shaData;

            m_caceHexRecords.Clear();
            m_currentIndex = 0;
            m_validFile = false;

            string line;

            ParseHeader(stream);

            // Hex text begins right after the 96 header bytes; the StreamReader is created after
            // this, so it starts reading here.
            stream.Position = 100;

            StreamReader reader = new StreamReader(stream);

            HEXRecord record = new HEXRecord();

            // Upper 16 bits of every later data address, taken from the latest extended linear
            // address record; 0 until one appears.
            ushort extendedSegmentAddress = 0;

            while ((line = reader.ReadLine()) != null)
            {
                if (!line.StartsWith(":"))
                {
                    break;
                }

                int charIndex = 1;

                // A line shorter than its fields need makes Substring throw, and non-hex digits
                // make int.Parse throw; neither is caught here.
                record.count = (byte)int.Parse(line.Substring(charIndex, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                charIndex += 2;

                record.address = (uint)int.Parse(line.Substring(charIndex, 4), System.Globalization.NumberStyles.AllowHexSpecifier);

                charIndex += 4;

                record.type = (RecordType)int.Parse(line.Substring(charIndex, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                charIndex += 2;

                record.data = new byte[record.count];

                for (byte i = 0; i < record.count; i++)
                {
                    record.data[i] = (byte)int.Parse(line.Substring(charIndex, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                    charIndex += 2;
                }

                record.checksum = (byte)int.Parse(line.Substring(charIndex, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

                charIndex += 2;

                // The checksum is the two's complement of the byte sum of count, both address
                // bytes, type and data, e.g. :02000004 0800 sums to 0x02+0x04+0x08 = 0x0E, so the
                // expected checksum is 0x100-0x0E = 0xF2.
                byte computed_checksum = record.count;

                computed_checksum += (byte)(record.address >> 8);
                computed_checksum += (byte)(record.address & 0xFF);
                computed_checksum += (byte)record.type;

                foreach (byte data in record.data)
                {
                    computed_checksum += data;
                }

                computed_checksum = (byte)(0x100 - computed_checksum);

                record.csum_correct = (computed_checksum == record.checksum);

                if (!record.csum_correct)
                {
                    break;
                }

                switch (record.type)
                {
                    case RecordType.DATA:

                        // For example, after an extended linear address record with data 08 00, a
                        // data record at 0x1234 is stored at 0x08001234.
                        record.address += (uint)extendedSegmentAddress << 16;

                        m_caceHexRecords.Add(record);

                        // The digest covers only data bytes in file order, not addresses or other
                        // record types.
                        messageBytes.AddRange(record.data);

                        break;
                    case RecordType.END_OF_FILE:

                        m_dataLength = messageBytes.ToArray().Length;

                        // A file with no end-of-file record never reaches this, so m_validFile
                        // stays false.
                        shaData = sha256Message.ComputeHash(messageBytes.ToArray());

                        m_validFile = shaData.SequenceEqual(m_caceHeader.sha256);


                        break;
                    case RecordType.EXTENDED_LINEAR_ADDRESS:

                        // A record of any other length is ignored, and the previous upper address
                        // bits stay in force.
                        if (record.count != 2)
                        {
                            break;
                        }

                        extendedSegmentAddress = (ushort)((record.data[0] << 8) + record.data[1]);

                        break;
                    case RecordType.EXTENDED_SEGMENT_ADDRESS:
                        break;
                    case RecordType.START_SEGMENT_ADDRESS:
                        break;
                    case RecordType.START_LINEAR_ADDRESS:
                        break;
                    default:
                        Console.Write("Unknown record type ");
                        Console.WriteLine(record.type);
                        break;
                }
                if (!record.csum_correct)
                {
                    Console.WriteLine("INVALID CHECKSUM");
                }
            }

            return m_validFile;
        }
        /// <summary>
        /// Returns null once every record is packed or if the file did not validate. Records are
        /// appended in list order while the running total stays within 128 bytes. For example,
        /// 20-byte records give six per block, so m_numBytesToSend is 120 and the rest of m_data
        /// stays zero. Only the first record's address is used for the block.
        /// </summary>
        public FIPSCOMBlock GetNextBlock()
        {
            FIPSCOMBlock block = null;
            int firstBlockAddress = 0;
            HEXRecord[] hexRecords = m_caceHexRecords.ToArray();

            if (m_currentIndex < hexRecords.Length && m_validFile)
            {
                block = new FIPSCOMBlock();
                block.m_data = new byte[128];
                Array.Clear(block.m_data, 0, 128);

                block.SetAddress(hexRecords[m_currentIndex].address, FIPSCOMBlock.MAX_ADDRESS_SIZE);

                while ((m_currentIndex < hexRecords.Length) && (firstBlockAddress + hexRecords[m_currentIndex].data.Length <= 128))
                {
                    Array.Copy(hexRecords[m_currentIndex].data, 0, block.m_data, firstBlockAddress, hexRecords[m_currentIndex].data.Length);
                    firstBlockAddress += hexRecords[m_currentIndex].data.Length;
                    m_currentIndex++;
                }

                block.m_numBytesToSend = firstBlockAddress;

            }
            return block;
        }

        /// <summary>
        /// Returns r_val followed by s_val, 64 bytes once ParseHeader has run.
        /// </summary>
        public byte[] GetSignature()
        {
            return m_caceHeader.r_val.Concat(m_caceHeader.s_val).ToArray();
        }

        public int GetDataLength()
        {
            return m_dataLength;
        }

    }
}
