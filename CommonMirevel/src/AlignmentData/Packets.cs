using System;

namespace AlignmentData
{
    /// <summary>
    /// One alignment record: the software category, the parameter type (the AlignData.Category
    /// tag), the length of its data, and the data.
    /// </summary>
    public class BytePacket
    {
        public byte Category;
        public byte ParameterType;
        public ushort DataLength;
        public byte Data;

        /// <summary>
        /// DataLength is stored as passed and never checked against the size of Data; for this
        /// one-byte packet the caller supplies it.
        /// </summary>
        public void LoadPacket(byte category, byte parameterType, ushort dataLength, byte value)
        {
            Category = category;
            ParameterType = parameterType;
            DataLength = dataLength;
            Data = value;
        }
    }

    public class UshortPacket
    {
        public byte Category;
        public byte ParameterType;
        public ushort DataLength;
        public ushort Data;

        public void LoadPacket(byte category, byte parameterType, ushort dataLength, ushort value)
        {
            Category = category;
            ParameterType = parameterType;
            DataLength = dataLength;
            Data = value;
        }
    }

    public class DoublePacket
    {
        public byte Category;
        public byte ParameterType;
        public ushort DataLength;
        public double Data;

        public void LoadPacket(byte category, byte parameterType, ushort dataLength, double value)
        {
            Category = category;
            ParameterType = parameterType;
            DataLength = dataLength;
            Data = value;
        }
    }

    public class ByteArrayPacket
    {
        public byte Category;
        public byte ParameterType;
        public ushort DataLength;
        /// <summary>
        /// Starts empty so Data is never null before the first load.
        /// </summary>
        public byte[] Data = new byte[0];

        /// <summary>
        /// Copies the first dataLength bytes of values.
        /// </summary>
        public void LoadPacket(byte category, byte parameterType, ushort dataLength, byte[] values)
        {
            LoadPacket(category, parameterType, dataLength, values, 0);
        }

        /// <summary>
        /// Copies dataLength bytes of rawData from offset.
        /// </summary>
        public void LoadPacket(byte category, byte parameterType, ushort dataLength, byte[] rawData, int offset)
        {
            Category = category;
            ParameterType = parameterType;
            DataLength = dataLength;
            // A new array on every load, sized by dataLength, so the packet never shares rawData.
            // Array.Copy throws if rawData holds fewer than offset + dataLength bytes; dataLength
            // 0 gives an empty array.
            Data = new byte[dataLength];
            Array.Copy(rawData, offset, Data, 0, dataLength);
        }
    }
}
