/*
 * A fixed 100000-byte circular byte buffer. Enqueue writes at the end index and Dequeue reads from
 * the begin index, each splitting its copy in two when it runs past the array end. Length is
 * derived from the two indexes, with equal indexes meaning empty.
 */
using System;
using System.Collections.Generic;

namespace PeldeRo
{
	//*************************************************************
	//
	// Queue class
	//
	//*************************************************************
	class Queue
	{
		// fields
		private const int BUF_SIZE = 100000;
		private byte[] m_readBuffer = new byte[BUF_SIZE];
		private int m_beginIndex;
		private int m_endIndex;


		// methods
		// input must be contiguous
		internal void Enqueue(byte[] bytes)
		{
			// one byte always stays free: a full buffer would have its end index meet its begin
			// index and read as empty
			if(bytes.Length >= SpaceRemaining)
				throw new Exception("Buffer overflow");

			int remainingBytes = bytes.Length;
			int contiguousSpace = BUF_SIZE - m_endIndex;
			// Example: end index 99998 and 5 bytes gives a contiguous space of 2, so 2 bytes go to
			// 99998..99999, 3 go to 0..2, and the end index becomes 3.
			if(remainingBytes <= contiguousSpace)
			{
				Array.Copy(bytes, 0, m_readBuffer, m_endIndex, remainingBytes);
				m_endIndex += remainingBytes;
			}
			else
			{
				Array.Copy(bytes, 0, m_readBuffer, m_endIndex, contiguousSpace);
				remainingBytes -= contiguousSpace;
				
				Array.Copy(bytes, contiguousSpace, m_readBuffer, 0, remainingBytes);
				m_endIndex = remainingBytes;
			}
		}

		// output must be contiguous
		internal byte[] Dequeue(int byteCount)
		{
			if(byteCount > Length)
				throw new Exception("Buffer underflow");

			byte[] data = new byte[byteCount];

			// availableBytes counts bytes from begin to the array end, and the remainder is read
			// from index 0.
			int availableBytes = BUF_SIZE - m_beginIndex;
			if(byteCount <= availableBytes)
			{
				Array.Copy(m_readBuffer, m_beginIndex, data, 0, byteCount);
				m_beginIndex += byteCount;
			}
			else
			{
				Array.Copy(m_readBuffer, m_beginIndex, data, 0, availableBytes);

				byteCount -= availableBytes;
				Array.Copy(m_readBuffer, 0, data, availableBytes, byteCount);
				m_beginIndex = byteCount;
			}

			return data;
		}


		internal int Length
		{
			get
			{
				if(m_beginIndex <= m_endIndex)
					return m_endIndex - m_beginIndex;
				// The wrapped case counts both segments: begin 99990 and end 3 give
				// 100000-99987=13 bytes, which is 10 at the tail plus 3 at the front.
				return BUF_SIZE - (m_beginIndex - m_endIndex);
			}
		}

		private int SpaceRemaining
		{
			get
			{
				return BUF_SIZE - Length;
			}
		}

		private void Test()
		{
			byte[] buffer = new byte[] {1, 2, 3, 4, 5, 6};

			// should wrap badly
			Enqueue(buffer);
			Enqueue(buffer);

			byte[] bytes2 = Dequeue(6);
			byte[] bytes3 = Dequeue(6);

			// should wrap as expected
			Enqueue(buffer);
			Enqueue(buffer);

			byte[] bytes4 = Dequeue(5);
			byte[] bytes5 = Dequeue(5);
		}
	}
}
