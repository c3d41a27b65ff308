/*
 * Adapts a BlobStream to the IOutputStream contract by forwarding writes and position changes and
 * turning WriteEnd into a flush. Close only drops the reference, so after it every call except
 * CanSeek has no stream to use, and CanSeek then reports false.
 */
using System;

namespace Seldenor
{
	public class BlobOutputStream : IOutputStream
	{
		private BlobStream m_pStream;

		public long Position
		{
			get
			{
				return m_pStream.Position;
			}
			set
			{
				m_pStream.Position = value;
			}
		}

		public long UnderlyingPosition
		{
			get
			{
				return m_pStream.Position;
			}
		}

		public bool CanSeek
		{
			get
			{
				return m_pStream != null && m_pStream.CanSeek;
			}
		}

		public BlobStream BaseStream
		{
			get
			{
				return m_pStream;
			}
		}

		public void Close()
		{
			m_pStream = null;
		}

		public void Write(byte[] buffer, int offset, int bytesToWrite)
		{
			m_pStream.Write(buffer, offset, bytesToWrite);
		}

		public void WriteEnd()
		{
			m_pStream.Flush();
		}
	
		public BlobOutputStream(BlobStream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			m_pStream = stream;		
		}
	}
}
