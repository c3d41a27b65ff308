/*
 * Provides a growable read/write stream that keeps its data in a MemoryStream until the reserved
 * size would pass 4 MiB, then moves it into a temporary file in a SeldenorBuffer folder under the
 * application base directory, opened to be deleted on close. Reserve is the only place that
 * creates or swaps the inner stream. SetLength, the Position setter and Write all call it first,
 * so growth happens before any byte lands beyond the current capacity. The file name counter is
 * static, so every instance in the process shares it.
 */
using System;
using System.IO;
using Seldenor.Impl;

namespace Seldenor
{
  public class BlobStream : Stream
  {
    /// <summary>
    /// 4,194,304 bytes; a reserved size at or below this keeps a memory buffer, anything larger
    /// uses a file.
    /// </summary>
    public const int DEF_BLOB_SWITCH_THRESHOLD = 4 * 1024 * 1024;//4M

    /// <summary>
    /// Incremented each time a candidate file name is tried; being static, it keeps names from
    /// different instances in the same process and thread apart.
    /// </summary>
    private static int FileNameSuffix = 0;

    /// <summary>
    /// Null until the first Reserve; afterwards either a MemoryStream or a FileStream.
    /// </summary>
    protected Stream m_stream;

    public BlobStream()
    {
      m_stream = null;
    }
    /// <summary>
    /// Pre-sizes the buffer and sets Length to size; size 0 reserves the 16 KiB default but leaves
    /// Length 0.
    /// </summary>
    public BlobStream(long size)
    {
      m_stream = null;
      Reserve(size);
      m_stream.SetLength(size);
    }

    public override void SetLength(long value)
    {
      Reserve(value);
      m_stream.SetLength(value);
    }

    //仅清除内容，不改变缓冲区大小，移动当前当前位置至0
    public void Clear()
    {
      if (m_stream != null)
      {
        // A MemoryStream keeps its Capacity when its length is set to 0, so the same buffer is
        // reused.
        m_stream.SetLength(0);
        m_stream.Position = 0;
      }
    }

    public Stream BaseStream
    {
      get
      {
        return m_stream;
      }
    }
    //确定存储空间的大小
    public void Reserve(long nCapacity)
    {
      Stream stream = null;
      // A request of 0 is treated as 16 KiB, so even setting Position to 0 on an empty blob
      // allocates a buffer.
      if (nCapacity == 0)
        nCapacity = 16 * 1024;  //使用默认大小
      else if (nCapacity < 0)
        throw new ArgumentOutOfRangeException("nCapacity");

      if (m_stream != null) //流已经存在
      {
        // Compares against Length, not capacity, so a request within the data already held never
        // grows anything.
        if (Length >= nCapacity)//已有足够大小
          return;
        if (m_stream.GetType() != typeof(MemoryStream))
        {
          //原来已经是文件，暂不作自动收缩选项现有的文件一直减少到DEF_BLOB_SWITCH_THRESHOLD以下
          return;
        }
        MemoryStream memStream = m_stream as MemoryStream;

        if (memStream.Capacity >= nCapacity)
          return;

        // Grows by at least doubling, capped at the threshold: capacity 16,384 asked for 20,000
        // becomes 32,768; capacity 3 MiB asked for 3.5 MiB becomes 6 MiB, cut back to 4 MiB.
        if (nCapacity <= DEF_BLOB_SWITCH_THRESHOLD)//保留内存流
        {
          long nOldCapacity = memStream.Capacity;
          long nNewCapacity = nCapacity;
          if (nNewCapacity <= nOldCapacity * 2)
            nNewCapacity = nOldCapacity * 2;
          if (nNewCapacity > DEF_BLOB_SWITCH_THRESHOLD)
            nNewCapacity = DEF_BLOB_SWITCH_THRESHOLD;

          memStream.Capacity = (Int32)nNewCapacity;
          return;
        }
        //需要将数据缓冲区转为文件缓冲
        string strFileName =  this.DefaultFileDir + this.DefaultFileName;//通过本地的文件方式映射存储区
        // The file is opened read-write with others allowed to read, and DeleteOnClose removes it
        // when it closes; only the first Length bytes of the memory buffer's internal array are
        // then copied in.
        stream = new FileStream(strFileName,
          FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read,
          64 * 1024, FileOptions.DeleteOnClose);
        //将memStream原来的数据写入stream
        stream.Write(memStream.GetBuffer(),0, (Int32)(memStream.Length));
        stream.Position = memStream.Position;
        // The old data is copied before the memory stream is closed. The file position is set to
        // the old position of the memory stream.
        m_stream.Close();
        m_stream = stream;
      }
      else //如果流不存在，创建缓冲区
      {
        // A first Reserve above 4 MiB goes straight to a file and never creates a memory buffer.
        if (nCapacity > DEF_BLOB_SWITCH_THRESHOLD)//设置的存储空间大于4MB时
        {
          string strFileName = this.DefaultFileDir + this.DefaultFileName;//通过本地的文件方式映射存储区
          m_stream = new FileStream(strFileName,
          FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read,
          64 * 1024, FileOptions.DeleteOnClose);
        }
        else
          m_stream = new MemoryStream((Int32)nCapacity);
      }
    }

    /// <summary>
    /// Builds the path on every call and creates the folder if it is missing.
    /// </summary>
    private string DefaultFileDir
    {
      get
      {
      //临时文件存储在程序执行路径下
        string rpTempDir = AppDomain.CurrentDomain.BaseDirectory + "\\SeldenorBuffer\\";
        if (!Directory.Exists(rpTempDir))
          Directory.CreateDirectory(rpTempDir);
        return rpTempDir;
      }
    }
    //生成一个文件名，格式为：
    //[进程ID（4个字符,不足在左补0）][线程ID(5个字符)][自动增大数(6个字符，左补0)].dat
    private string DefaultFileName
    {
      // Process 123, thread 7 and counter 5 give 012300007000005.dat; a number wider than its
      // format prints all its digits.
      get
      {
        string strFileName = "";
        Int32 processID = System.Diagnostics.Process.GetCurrentProcess().Id;
        Int32 threadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
        string fileHead = processID.ToString("0000") + threadID.ToString("00000");
        do
        {
          strFileName = fileHead + FileNameSuffix.ToString("000000") + ".dat";
          FileNameSuffix++;
        } while (File.Exists(this.DefaultFileDir + strFileName));
        return strFileName;
      }
    }
    public override long Length
    {
      get
      {
        // A blob that has not reserved anything reports length and position 0.
        if (m_stream == null)
          return 0;
        return m_stream.Length;
      }
    }

    //移动当前指针位置
    public override long Position
    {
      get
      {
        if (m_stream == null)
          return 0;
        return m_stream.Position;
      }
      set
      {
        // Reserving first means a position past the current data enlarges the buffer, or switches
        // to a file when the position passes 4 MiB.
        Reserve(value);
        m_stream.Position = value;
      }
    }

    /// <summary>
    /// Hides rather than overrides Stream.Dispose, so it runs only when called through a
    /// BlobStream-typed reference.
    /// </summary>
    public new void Dispose()
    {
      base.Dispose();
      if (m_stream != null)
      {
        m_stream.Dispose();
        m_stream = null;
      }
    }
    public override void Close()
    {
      if (m_stream != null)
      {
        m_stream.Close();
        m_stream = null;
      }
      base.Close();
    }
    public override void Flush()
    {
      if (m_stream != null)
      {
        m_stream.Flush();
      }
    }
    public override bool CanRead
    {
      get
      {
        return ((m_stream != null) ? m_stream.CanRead : false);
      }
    }
    public override bool CanWrite
    {
      get
      {
        return ((m_stream != null) ? m_stream.CanWrite : false);
      }
    }
    public override bool CanSeek
    {
      get
      {
        return ((m_stream != null) ? m_stream.CanSeek : false);
      }
    }
    public override long Seek(long offset, SeekOrigin origin)
    {
      if (m_stream == null)
        throw new ObjectDisposedException("m_stream");
      else
        return m_stream.Seek(offset, origin);
    }
    public override void Write(byte[] buffer, int offset, int bytesToWrite)
    {
      if (buffer == null)
        throw new ArgumentNullException("buffer");
      if (offset < 0 || offset > buffer.Length)
        throw new ArgumentOutOfRangeException("offset");
      // A count of 0 is rejected with ArgumentOutOfRangeException, as is a count running past the
      // end of the buffer.
      if (bytesToWrite <= 0 || (buffer.Length - offset) < bytesToWrite)
        throw new ArgumentOutOfRangeException("bytesToWrite");

      // Reserving up to Position plus the count, e.g. 4,190,000 + 10,000, moves the data into a
      // file before the write rather than after.
      long endPosition = this.Position;

      //为写操作重新缓存
      Reserve(endPosition + bytesToWrite);

      //确保是在最后执行Write操作，这样有利于FileStream的同步操作
      m_stream.Write(buffer, offset, bytesToWrite);
    }

    //将数据写入制定位置
    public void Write(byte[] buffer, int offset, int bytesToWrite, long writePosition)
    {
      if (writePosition < 0)
        throw new ArgumentOutOfRangeException("writePosition");
      // Goes through the Position setter, so a position past the end reserves space before the
      // write.
      this.Position = writePosition;
      this.Write(buffer, offset, bytesToWrite);
    }

    //在指定的位置读取数据
    public int Read(byte[] buffer, int offset, int bytesToRead, long readPosition)
    {
      // Positions from 0 to Length inclusive are allowed; reading at Length returns 0 bytes from
      // the inner stream.
      if (readPosition < 0 || readPosition > this.Length)
        throw new ArgumentOutOfRangeException("readPosition");
      this.Position = readPosition;
      return this.Read(buffer, offset, bytesToRead);
    }

    public override int Read(byte[] buffer, int offset, int bytesToRead)
    {
      if (buffer == null)
        throw new ArgumentNullException("buffer");
      if (offset < 0 || offset > buffer.Length)
        throw new ArgumentOutOfRangeException("offset");
      if (bytesToRead <= 0 || (buffer.Length - offset) < bytesToRead)
        throw new ArgumentOutOfRangeException("bytesToRead");
      if (m_stream == null)
        throw new ObjectDisposedException("m_stream");

      return m_stream.Read(buffer, offset, bytesToRead);
    }
  }
}
