/*
 * Splits a written byte sequence into numbered parts of at most 64,000 bytes, each starting with a
 * 20-byte packet header, and sends each part to the transport stream once it is full. Write only
 * copies into the buffer; Flush fills in the header, optionally compresses the body with QuickLZ,
 * and sends the part. WriteEnd must be called to send the last part, marked 'F', before Close,
 * which drops the buffer without sending.
 */
using System;
using System.IO;
using Seldenor.Impl;
using QuickLZSharp;
namespace Seldenor
{
  public class TransceiverOutputStream : IOutputStream
  {
    /// <summary>
    /// Counts bytes accepted from callers, excluding headers and before compression.
    /// </summary>
    private long m_nWritePosition;  //WritePacket部分的写流偏移
    // 已经确定发送出去的字节数，但不包括尾部部分 注意：这是要求发送的字节数，而不是实际发送的字节，因为发送是异步的
    private long m_nSendLength; 

    // 缓冲区，用于存放待发送的部分
    private byte[] m_pBuffer;

    //m_pBuffer的大小，即一块中的部分的最大规格
    private int m_nBufferSize;

    // m_pBuffer的写流偏移
    private int m_nBufferPosition;

    // 确定m_pBuffer当前内容的长度（不一定等于m_nBufferSize)
    // 注意，该值大于等于HeaderSize，即一块的大小不能小于HeaderSize
    private int m_nBufferLength;

    // 可写流
    private Stream m_pStream;

    // 记录写流部分的部件号
    private int m_nPartNumber;

    //消息体是否进行压缩
    private bool m_bCompression;

    #region IOutputStream 成员

    // 不支持随机定位
    public long Position
    {
      get
      {
        return m_nWritePosition;
      }
      set
      {
        throw new NotSupportedException();
      }
    }

    //投递到底层transceiver的连续写序列的位置
    public long UnderlyingPosition
    {
      get
      {
        return m_nSendLength;
      }
    }

    // 不支持随机定位
    public bool CanSeek
    {
      get
      {
        return false;
      }
    }

    // 关闭
    public void Close()
    {
      // Does not flush: buffered data not yet sent is lost, and later writes throw
      // ObjectDisposedException.
      m_pStream = null;
      m_pBuffer = null;
    }

    // 写
    public void Write(byte[] buffer, int offset, int bytesToWrite)
    {
      if (buffer == null)
        throw new ArgumentNullException("buffer");
      if (offset < 0 || offset > buffer.Length)
        throw new ArgumentOutOfRangeException("offset");
      if (bytesToWrite <= 0 || (bytesToWrite + offset) > buffer.Length)
        throw new ArgumentOutOfRangeException("bytesToWrite");
      if (m_pStream == null || m_pBuffer == null)
        throw new ObjectDisposedException("m_pStream");

      int numToWrite = 0;
      int bytesToRemain = 0;
      int remain = bytesToWrite;
      while (remain > 0)
      {
        bytesToRemain = m_nBufferSize - m_nBufferPosition;
        // The buffer is flushed only when more data still has to go in, so a write that exactly
        // fills it leaves the full part for WriteEnd to send as the final one.
        if (bytesToRemain == 0)
        {
          // 如果当前缓冲区已满，就Flush
          Flush(false);
          bytesToRemain = m_nBufferSize - m_nBufferPosition;
        }

        if (bytesToRemain > remain)
          numToWrite = remain;
        else
          numToWrite = bytesToRemain;

        // bytesToRemain一定大于0
        // 将数据复制到当前缓冲区
        System.Buffer.BlockCopy(buffer, offset, m_pBuffer, m_nBufferPosition, numToWrite);

        // remain一定大于0
        remain -= numToWrite;

        // m_nBufferPosition一定小于m_nBufferSize
        m_nBufferPosition += numToWrite;

        // 使offset和remain保持一致
        offset += numToWrite;

        if (m_nBufferPosition > m_nBufferLength)
          m_nBufferLength = m_nBufferPosition;
      }
      // 一定具有bytesToWrite个字节被写入缓冲区
      m_nWritePosition += bytesToWrite;
    }

    #endregion

    // 尾部持久化
    public void WriteEnd()
    {
      Flush(true);
    }

    // 持久化m_pBuffer中的内容（包括type、size）,并使m_pBuffer失效
    private void Flush(bool FinalPart)
    {
      int bufferSize = m_nBufferLength;
      // The first part keeps 28 bytes uncompressed, the 20-byte header plus the first 8 bytes of
      // caller data; later parts keep only the header.
      int headerSize = (m_nPartNumber==0) ? 28 : 20;
      
      if (bufferSize < headerSize)        //if 正常(bufferSize >= HeaderSize)
        throw new System.IO.InvalidDataException();

      // Intermediate parts must be exactly 64,000 bytes, which holds because Write flushes only a
      // full buffer.
      if (!FinalPart && bufferSize != 64 * 1000)
        throw new System.IO.InvalidDataException();

      PacketHeader packetHeader = new PacketHeader();

      packetHeader.PartNumber = m_nPartNumber;
      packetHeader.PartType = (byte)(FinalPart ? 'F' : 'I');
      
      //////////////////////////////////////////
      //对消息体实施压缩
      bool conp_flag = false;
      int compressSize= bufferSize - headerSize;
      // Bodies of 100 bytes or less are not compressed, and compressed output is used only if
      // smaller: a full later part with a 63,980-byte body compressing to 20,000 bytes is sent as
      // a 20,020-byte part.
      if (m_bCompression && compressSize > 100)
      {
        //对包的body部分进行压缩
        byte[] bytes = new byte[compressSize];
        System.Buffer.BlockCopy(m_pBuffer, headerSize, bytes, 0, compressSize);
        byte[] compbytes = QuickLZ.compress(bytes);
        if (compbytes.Length < compressSize)
        {
          System.Buffer.BlockCopy(compbytes, 0, m_pBuffer, headerSize, compbytes.Length);
          m_nBufferLength = headerSize + compbytes.Length;
          conp_flag = true;
        }
      }
      // Compression 1 means compressed, 2 means enabled but sent raw, 0 means disabled.
      if (conp_flag)
        packetHeader.Compression = 1;
      else if (m_bCompression)
        packetHeader.Compression = 2;
      else
        packetHeader.Compression = 0; 

      ////////////////////////////////////////
      packetHeader.PartSize = m_nBufferLength;

      // The header is written last, into the reserved first 20 bytes, once PartSize is known after
      // compression.
      packetHeader.Write(new SeldenorWriter(new MemoryOutputStream(m_pBuffer, 0, 20)));

      m_pStream.Write(m_pBuffer, 0, packetHeader.PartSize);
      m_nSendLength += packetHeader.PartSize;
      m_nPartNumber++;
      // Reset for the next part; the next Write raises the length back to 20 plus its bytes.
      m_nBufferLength = 0;

      m_nBufferPosition = 20;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="pStream">传输流</param>
    /// <param name="bUseCompression">是否采用压缩方式</param>
    public TransceiverOutputStream(Stream pStream, bool bUseCompression)
    {
      if (pStream == null)
        throw new ArgumentNullException("pStream");
      m_pStream = pStream;
      m_nWritePosition = 0;
      m_nSendLength = 0;
      m_nBufferSize = 64 * 1000;
      m_nPartNumber = 0;
      m_bCompression = bUseCompression;

      // 分配缓冲区
      m_pBuffer = new byte[m_nBufferSize];

      // The first 20 bytes of every part are reserved for the packet header, so caller data starts
      // at offset 20.
      m_nBufferPosition = 20;
      m_nBufferLength = 20;
    }
  }


}
