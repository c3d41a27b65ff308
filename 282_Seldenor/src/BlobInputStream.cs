/*
 * Adapts a BlobStream to the IInputStream reading interface, passing position, seeking and reads
 * straight through to it. Read demands a full read, while TryRead returns whatever count the blob
 * yields.
 */
using System;
using System.IO;

using Seldenor.Impl;

namespace Seldenor
{
  public class BlobInputStream : IInputStream
  {
    public BlobStream BaseStream
    {
      get
      {
        return m_pStream;
      }
    }
    // 可读流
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
    //投递到底层transceiver的连续读序列的位置
    public long UnderlyingPosition
    {
      get
      {
        // No transport layer sits below a blob, so this always equals Position.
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

    public void Close()
    {
      // Only drops the reference; the BlobStream itself is not closed and stays with whoever
      // created it.
      m_pStream = null;
    }

    public void Read(byte[] buffer, int offset, int bytesToRead)
    {
      // A short read, such as asking for 10 bytes with 4 left before the end, becomes
      // InvalidDataException.
      if (TryRead(buffer, offset, bytesToRead) != bytesToRead)
        throw new InvalidDataException();
    }

    public int TryRead(byte[] buffer, int offset, int bytesToRead)
    {
      return m_pStream.Read(buffer, offset, bytesToRead);
    }

    public BlobInputStream(BlobStream stream)
    {
      if (stream == null)
        throw new ArgumentNullException("stream");
      m_pStream = stream;
    }
  }

}
