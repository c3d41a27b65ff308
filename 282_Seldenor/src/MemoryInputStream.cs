/*
 * Reads from a fixed window of a byte array: count bytes starting at offset. m_position is an
 * absolute index into the array, while Position reports and takes values relative to the window
 * start. TryRead copies at most what is left and returns the count, and Read requires the full
 * amount.
 */
using System;

namespace Seldenor
{
	public class MemoryInputStream : IInputStream
	{
		public long Position
		{
			get
			{
				return m_position - m_offset;
			}
			set
			{
				if (value > m_length || value < 0)
					throw new ArgumentOutOfRangeException("Position");

				// Position 0 maps to m_offset; with offset 4 and count 10, setting 10 puts
				// m_position at 14, the window end, and setting 11 throws.
				m_position = m_offset + (int)value;
			}
		}

		public long UnderlyingPosition
		{
			get
			{
				return m_position - m_offset;
			}
		}

		public bool CanSeek
		{
			get
			{
				return true;
			}
		}

		public void Close()
		{
			m_buffer = null;
			m_length = 0;
		}

		public void Read(byte[] buffer, int offset, int bytesToRead)
		{
			int retval = TryRead(buffer, offset, bytesToRead);
			if (retval != bytesToRead)
				throw new Seldenor.UnmarshalOutOfBoundsException();
		}


		public int TryRead(byte[] buffer, int offset, int bytesToRead)
		{
			if (m_buffer == null) 
			{
				throw new ObjectDisposedException("m_buffer");
			}

			if (buffer == null) 
			{
				throw new ArgumentNullException("buffer");
			}
			
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			
			if (bytesToRead < 0)
			{
				throw new ArgumentOutOfRangeException("bytesToRead");
			}
			
			if (buffer.Length - offset < bytesToRead)
			{
				throw new ArgumentException("offset");
			}

			// Bytes left in the window: with count 28 and 20 already read, length is 8, so a
			// request for 12 copies 8 and returns 8.
			int length = m_length - (m_position - m_offset);
			if (bytesToRead > length)
				bytesToRead = length;
			
			if (bytesToRead > 0)
			{
				Buffer.BlockCopy(m_buffer, m_position, buffer, offset, bytesToRead);
				m_position += bytesToRead;
			}

			return bytesToRead;			
		}


		public MemoryInputStream(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			if (offset < 0 || offset > buffer.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException("count");

			m_buffer = buffer;
			m_offset = offset;
			m_length = count;
			m_position = offset;
		}

		private byte[] m_buffer;
		private int m_offset;
		private int m_length;
		private int m_position;
	}

}
