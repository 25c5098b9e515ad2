/*
 * Holds one outgoing block: a data array supplied by the caller, the number of its bytes to send,
 * and a target address kept both as a number and as four little-endian bytes. SetAddress fills
 * both forms, AdvanceAddress moves on from the stored number, and AdjustDataByteOrder reverses the
 * bytes within each 2- or 4-byte word.
 */
using System.Security.Cryptography;
using Common;

namespace CommonMirevel.Communications
{
    internal class FIPSCOMBlock
    {
		#region Data Fields

		#region Constants

		public const int MAX_ADDRESS_SIZE = 4;

		#endregion

		public uint m_addressValue;
        /// <summary>
        /// Always four bytes; a 2-byte address zeros the top two.
        /// </summary>
        public byte[] m_address;
        public byte[] m_data;
        public int m_numBytesToSend;

        #endregion

        #region Constructor

        public FIPSCOMBlock()
        {
            m_address = new byte[MAX_ADDRESS_SIZE];
        }

		#endregion

		#region Methods

		/// <summary>
		/// For example, 0x08001234 with size 4 gives 34 12 00 08, and with size 2 gives 34 12 00
		/// 00; any other size updates m_addressValue but leaves m_address as it was.
		/// </summary>
		public void SetAddress(uint address, int addressSize)
        {
            m_addressValue = address;

            int i = 0;
            switch (addressSize)
            {
                case 2:
                    m_address[i++] = (byte)(address & 0xff);
                    m_address[i++] = (byte)((address & 0xff00) >> 8);
                    m_address[i++] = 0;
                    m_address[i++] = 0;
                    break;
                case 4:
                    m_address[i++] = (byte)(address & 0xff);
                    m_address[i++] = (byte)((address & 0xff00) >> 8);
                    m_address[i++] = (byte)((address & 0xff0000) >> 16);
                    m_address[i++] = (byte)((address & 0xff000000) >> 24);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The uint sum wraps past 0xFFFFFFFF.
        /// </summary>
        public void AdvanceAddress(uint offset, int addressSize)
        {
            SetAddress(m_addressValue + offset, addressSize);
        }

        /// <summary>
        /// For example, with wordSize 4 the bytes 11 22 33 44 become 44 33 22 11; m_data's length
        /// must be a multiple of wordSize, or the last swap indexes past the end.
        /// </summary>
        public void AdjustDataByteOrder(int wordSize)
        {
            for (int i = 0; i < m_data.Length; i += wordSize)
            {
                switch (wordSize)
                {
                    case 2:
                        SwapDataBytes(i, i + 1);
                        break;
                    case 4:
                        SwapDataBytes(i, i + 3);
                        SwapDataBytes(i + 1, i + 2);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Bytes are boxed as objects for Util.Swap and unboxed back, so whatever Util.Swap leaves
        /// in the two references is stored.
        /// </summary>
        private void SwapDataBytes(int selectedIndex, int otherIndex)
        {
            object selectedByte = m_data[selectedIndex];
            object otherByte = m_data[otherIndex];

            Util.Swap(ref selectedByte, ref otherByte);

            m_data[selectedIndex] = (byte)selectedByte;
            m_data[otherIndex] = (byte)otherByte;
        }

		#endregion
	}
}
