/*
 * Presents a message that arrives as a series of numbered parts on an underlying stream as one
 * sequential byte source. At construction the caller supplies the first part's 28-byte header,
 * already taken from the stream. RecvPack loads each part into a 64000-byte buffer: it reads the
 * 20-byte headers of later parts itself, checks sequence and size, and decompresses with QuickLZ
 * when the header says so. TryRead copies out of that buffer and calls RecvPack whenever the
 * buffer is drained, until a part marked final has been used up. Position counts bytes handed to
 * callers, and UnderlyingPosition sums the part sizes from the headers.
 */
using System;
using System.IO;
using Seldenor.Impl;
using QuickLZSharp;

namespace Seldenor
{
	/// <summary>输入数据流
	/// </summary>
    public class TransceiverInputStream : IDisposable, IInputStream
    {
		/// <summary>
		/// 读取位置
		/// </summary>
        private long m_nReadPosition;

		/// <summary>
		/// 接收缓冲区长度
		/// </summary>
        private long m_nRecvLength;

		/// <summary>
		/// 接收缓冲区
		/// </summary>
        private Byte[] m_pBuffer;

		/// <summary>
		/// 缓冲区大小
		/// </summary>
        private int m_nBufferSize;

		/// <summary>
		/// 缓冲区位置
		/// </summary>
        private int m_nBufferPosition;

		/// <summary>
		/// 缓冲区数据长度
		/// </summary>
        private int m_nBufferLength;

		/// <summary>
		/// 输入数据流
		/// </summary>
        private Stream m_pStream;

		/// <summary>
		/// 是否接收到最后报文
		/// </summary>
        private bool m_bFinalPart;

		/// <summary>
		/// 下一个预期报文序号
		/// </summary>
        private int m_nNextPart;
        
		/// <summary>
		/// 指定的报文头部
		/// </summary>
        private byte[] m_pHeader;

		/// <summary>
		/// 清理资源
		/// </summary>
        public void Dispose()
        {
            // Dispose only drops references through Close; it does not close the underlying
            // stream.
            Close();
        }

		/// <summary>
		/// 工作位置
		/// </summary>
        public Int64 Position
        {
            get 
            {
                return m_nReadPosition;
            }
            set {
                // The stream reads forward only, so Position is read-only and advances only
                // through TryRead.
                throw new NotSupportedException();
            }
        }

		/// <summary>
		/// 底层数据流位置
		/// </summary>
        public Int64 UnderlyingPosition
        {
            get
            {                
                // Returns the sum of PartSize from every accepted header, which includes header
                // bytes and, for compressed parts, the compressed length.
                return m_nRecvLength;
            }
        }

		/// <summary>
		/// 是否支持定位
		/// </summary>
        public Boolean CanSeek
        {
            get {                
                return false;
            }
        }

		/// <summary>
		/// 关闭
		/// </summary>
        public void Close()
        {
            // After Close, TryRead and RecvPack throw ObjectDisposedException because they test
            // these fields for null.
            m_pBuffer = null;
            m_pStream = null;
            m_pHeader = null;
        }
        
		/// <summary>
		/// 读取数据
		/// </summary>
		/// <param name="buffer">接收数据的缓冲区</param>
		/// <param name="offset">写入的偏移位置</param>
		/// <param name="bytesToRead">读取的长度</param>
        public void Read(Byte[] buffer, int offset, int bytesToRead)
        {
            // Unlike TryRead, this requires the full count. If the final part ends first, the
            // bytes already copied stay consumed and UnmarshalOutOfBoundsException is thrown.
            int nRead = TryRead(buffer, offset, bytesToRead);
            if (nRead != bytesToRead)
            {
                throw new UnmarshalOutOfBoundsException();
            }            
        }

		/// <summary>
		/// 尝试读取
		/// </summary>
		/// <param name="buffer">接收数据的缓冲区</param>
		/// <param name="offset">写入的偏移位置</param>
		/// <param name="bytesToRead">读取的长度</param>
		/// <returns>读取的长度</returns>
        public int TryRead(Byte[] buffer, int offset, int bytesToRead)
        {            
            int nTotal = 0;            
            if (m_pStream == null || m_pBuffer == null)
            {
                throw new ObjectDisposedException("m_pStream");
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
            // The destination must have room for bytesToRead bytes after offset. A count of zero
            // returns 0 without touching the stream.
            if ((buffer.Length - offset) < bytesToRead)
            {
                throw new ArgumentException("offset");
            }

            int cbRemainToRead = bytesToRead;
            int nThisRead = 0;
            int nHaveSpace = 0;

            while (cbRemainToRead > 0)
            {
                // Counts the bytes still unread in the current part. It can be negative when
                // RecvPack set the position to 20 over an empty part, which is handled like a
                // drained buffer.
                nHaveSpace = m_nBufferLength - m_nBufferPosition;
                if (nHaveSpace <= 0)
                {
                    m_nBufferLength = 0;
                    m_nBufferPosition = 0;
                    // Once the final part is drained, the loop stops and returns the short total
                    // instead of blocking on the stream.
                    if (m_bFinalPart)
                    {
                        break;
                    }
                    else
                    {
                        RecvPack();
                    }
                }
                else
                {
                    // Copies the smaller of what is wanted and what is buffered. For example, with
                    // 100 bytes buffered and 150 wanted, 100 are copied, the buffer is refilled,
                    // and the remaining 50 come from the next part.
                    if (cbRemainToRead < nHaveSpace)
                    {
                        nThisRead = cbRemainToRead;
                    }
                    else
                    {
                        nThisRead = nHaveSpace;
                    }

                    Buffer.BlockCopy(
                        m_pBuffer, m_nBufferPosition, buffer, offset, nThisRead);

                    cbRemainToRead -= nThisRead;
                    offset += nThisRead;
                    nTotal += nThisRead;

                    m_nReadPosition += nThisRead;
                    m_nBufferPosition += nThisRead;
                }
            }
            
            return nTotal;
        }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="pStream">输入数据流</param>
		/// <param name="pFirstHeader">指定的报文头部</param>
		public TransceiverInputStream(Stream pStream, byte[] pFirstHeader)
        {
            if (pStream == null)
            {
                throw new ArgumentNullException("pStream");
            }
            if (pFirstHeader == null)
            {
                throw new ArgumentNullException("pFirstHeader");
            }
            // The first header must be exactly 28 bytes. It is copied, so later changes to the
            // caller's array do not affect it.
            if (pFirstHeader.Length != 28)
            {
                throw new ArgumentException("pFirstHeader");
            }
            
            m_pStream = pStream;
            m_nReadPosition = 0;            
            m_nRecvLength = 0;
            m_nBufferLength = 0;
            m_nBufferSize = 64000;
            m_nBufferPosition = 0;
            m_bFinalPart = false;
            m_nNextPart = 0;
            m_pBuffer = new byte[m_nBufferSize];
            m_pHeader = new byte[28];

            Buffer.BlockCopy(
                pFirstHeader,
                0,               
                m_pHeader,
                0,
                28);            
        }
        
		/// <summary>
		/// 接收数据
		/// </summary>
		/// <param name="buffer">读取数据的缓冲区</param>
		/// <param name="offset">写入的偏移位置</param>
		/// <param name="count">读取的长度</param>
        private void RecvData(
            Byte[] buffer, int offset, int count)
        {
            int nRemain = count;
            int nRecv = 0;

            while (nRemain > 0)
            {
                // Stream.Read may return fewer bytes than asked, so the loop repeats until count
                // bytes have arrived.
                nRecv = m_pStream.Read(
                    buffer, offset, nRemain);

                // A zero-byte read means the stream ended in the middle of a part, which is
                // reported as ObjectDisposedException.
                if (nRecv == 0)
                {
                    throw new ObjectDisposedException("m_pStream");
                }

                nRemain -= nRecv;
                offset += nRecv;                
            }
        }

		/// <summary>
		/// 接收报文
		/// </summary>
        private void RecvPack()
        {
            if (m_pStream == null || m_pBuffer == null)
            {
                throw new ObjectDisposedException("m_pStream");
            }
            
            int nRead = 0;
            // Later parts carry a 20-byte header read from the stream; the first part reuses the
            // 28-byte header stored by the constructor.
            if (m_nNextPart > 0)
            {
                nRead = 20;                
                RecvData(
                    m_pBuffer, 
                    0,
                    nRead);
            }
            else
            {
                nRead = 28;
                Buffer.BlockCopy(
                    m_pHeader, 0, m_pBuffer, 0, 28);
            }

            // The header is parsed from the start of the buffer, and the payload is placed right
            // after it.
            SeldenorReader reader = new SeldenorReader(
                new MemoryInputStream(m_pBuffer, 0, nRead));

            PacketHeader header = new PacketHeader();            
            header.Read(reader);

            // A nonzero Check result rejects the part as a protocol error, and a PartNumber out of
            // sequence is rejected as bad data.
            int result = header.Check();
            if (result != 0)
            {
                throw new InvalidProtocolException();
            }
            if (header.PartNumber != m_nNextPart)
            {
                throw new InvalidDataException();
            }
            // A part of type 65 marks the stream as finished and is still rejected with
            // InvalidDataException.
            if (header.PartType == 65)
            {
                m_bFinalPart = true;
                throw new InvalidDataException();                
            }

            // The payload length is PartSize minus the header just read. For example, PartSize
            // 1020 on a later part leaves 1000 payload bytes. A result of zero or less means a
            // header-only part, and the buffer length stays at 0.
            int partSize = header.PartSize - nRead;
            if (partSize > 0)
            {
                // Payloads above 63980 bytes, whether received or decompressed, are rejected
                // before they are copied into the buffer.
                if (partSize > 63980)
                {
                    throw new InvalidDataException();
                }

                if (header.Compression == 1)
                {
                    // The compressed payload goes into its own array first, and only the
                    // decompressed bytes are copied in after the header. The buffer length
                    // therefore becomes the header size plus the decompressed size.
                    byte[] ptr = new byte[partSize];
                    RecvData(ptr, 0, partSize);
                    byte[] uncompress = QuickLZ.decompress(ptr);
                    if (uncompress == null || uncompress.Length > 63980)
                    {
                        throw new InvalidDataException();
                    }
                    Buffer.BlockCopy(uncompress, 0, m_pBuffer, nRead, uncompress.Length);

                    m_nBufferLength = nRead + uncompress.Length;
                }
                else
                {
                    // An uncompressed payload is read straight in after the header, so the buffer
                    // length equals PartSize.
                    RecvData(m_pBuffer, nRead, partSize);
                    m_nBufferLength = header.PartSize;
                }
            }

            m_nNextPart++;
            m_nRecvLength += header.PartSize;
            // The part type decides whether this was the last part; only type 70 ends the message
            // normally.
            m_bFinalPart = header.PartType == 70;
            // Copying resumes at offset 20 of the buffer for every part, the first part included.
            m_nBufferPosition = 20;
        }
    }

}
