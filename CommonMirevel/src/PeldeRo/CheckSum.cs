namespace PeldeRo
{
    /// <summary>
    /// CRC-16 over the serial link packets, CCITT polynomial 0x1021, most significant bit first.
    /// </summary>
    public class CheckSum
    {
        private const ushort CRC_POLYNOMIAL = 0x1021;

        /// <summary>
        /// Computes the CRC of the first length bytes of data, starting from seed.
        /// </summary>
        public ushort CalcCrc(byte[] data, int length, ushort seed)
        {
            ushort crc = seed;

            for (int i = 0; i < length; i++)
            {
                crc ^= (ushort)(data[i] << 8);

                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x8000) != 0)
                        crc = (ushort)((crc << 1) ^ CRC_POLYNOMIAL);
                    else
                        crc = (ushort)(crc << 1);
                }
            }

            return crc;
        }
    }
}
