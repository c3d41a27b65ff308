/*
 * Wraps a connected socket as a blocking transceiver with separate read and write NetworkStreams,
 * neither of which owns the socket. Reads, writes, shutdowns and waits log failures and return 0
 * or false instead of throwing, and Close releases both streams before the socket itself.
 */
using System;
using System.Net.Sockets;
using System.IO;
using Seldenor.Impl;

namespace Seldenor.Tcp
{
public class TcpTransceiver : ITransceiver
{
  private Instance m_instance = null;
  private Socket m_socket = null;
  private int m_timeout = 0;
  private NetworkStream m_socketReadStream = null;
  private NetworkStream m_socketWriteStream = null;
  /// <summary>
  /// The finalizer closes only while the socket still reports connected, since IsClosed treats a
  /// disconnected socket as closed.
  /// </summary>
  ~TcpTransceiver()
  {
    if (!this.IsClosed)
      this.Close();//close the socket
  }
#region Public methods
  public object Handle()
  {
    return m_socket;
  }
  public string Type()
  {
    return "TcpTransceiver";
  }
  public bool NeedValidate
  {
    get
    {
      return true;
    }
  }
  public void Initialize(int timeout)
  {
    m_timeout = timeout;
  }
  /// <summary>
  /// Once the socket has been released this returns at once, so repeated calls do nothing.
  /// </summary>
  public void Close()
  {
    if (m_socket == null)
    {
      return;
    }

    if (m_socketReadStream != null)
    {
      try
      {
        m_socketReadStream.Close();
        m_socketReadStream = null;
      }
      catch(Exception ex)
      { Util.Logger.WriteLine(ex.ToString());}
    }
    if (m_socketWriteStream != null)
    {
      try
      {
        m_socketWriteStream.Close();
        m_socketWriteStream = null;
      }
      catch(Exception ex)
      {Util.Logger.WriteLine(ex.ToString());}
    }
    if (m_socket != null)
    {
      Seldenor.Impl.Network.CloseSocketNoThrow(m_socket);
      m_socket = null;
    }
  }
  public bool IsClosed
  {
    get
    {
      // A socket that is not connected counts as closed.
      return m_socket == null || !m_socket.Connected;
    }
  }
  public void ShutdownWrite()
  {
    try
    {
      m_socket.Shutdown(SocketShutdown.Send);
    }
    catch(Exception ex)
    { Util.Logger.WriteLine(ex.ToString()); }
  }
  public void ShutdownReadWrite()
  {
    try
    {
      m_socket.Shutdown(SocketShutdown.Both);
    }
    catch(Exception ex)
    { Util.Logger.WriteLine(ex.ToString()); }
  }
  public Stream GetStreamForRead()
  {
    if (IsClosed)
    {
      return null;
    }
    // Each call creates a new stream over the same socket and replaces the field; passing false
    // means closing the stream leaves the socket open.
    m_socketReadStream = new NetworkStream(m_socket, FileAccess.Read, false);
    return m_socketReadStream;
  }
  public Stream GetStreamForWrite()
  {
    if (IsClosed)
    {
      return null;
    }

    m_socketWriteStream = new NetworkStream(m_socket, FileAccess.Write, false);
    return m_socketWriteStream;
  }
  /// <summary>
  /// Exceptions are logged and reported as 0, the same value a stream returns at end of data.
  /// </summary>
  public int Read(byte[] buffer, int offset, int length)
  {
    try
    {
      return m_socketReadStream.Read(buffer,offset,length);
    }
    catch(Exception ex)
    {
      Util.Logger.WriteLine("send data failed: " + ex.ToString());
      return 0;
    }
  }
  public int Write(byte[] buffer, int offset, int length)
  {
    try
    {
      m_socketWriteStream.Write(buffer, offset, length);
      // Reports the full length as written whenever NetworkStream.Write returns without an
      // exception.
      return length;
    }
    catch (Exception ex)
    {
      Util.Logger.WriteLine("send data failed: " + ex.ToString());
      return 0;
    }
  }
  public bool WaitForRead()
  {
    // A timeout of 0 or less, or 2,147,483 ms and above, skips polling and reports ready at once;
    // the cap keeps the conversion to microseconds within Int32, e.g. 5,000 ms polls for 5,000,000
    // µs.
    if (m_timeout <= 0 || m_timeout >= Int32.MaxValue / 1000)
    {
      return true;
    }
    try
    {
      return m_socket.Poll(m_timeout * 1000, SelectMode.SelectRead);
    }
    catch (Exception ex)
    {
      Util.Logger.WriteLine("WaitForRead failed: " + ex.ToString());
      return false;
    }
  }
  public bool WaitForWrite()
  {
    if (m_timeout <= 0 || m_timeout >= Int32.MaxValue / 1000)
    {
      return true;
    }
    try
    {
      return m_socket.Poll(m_timeout * 1000, SelectMode.SelectWrite);
    }
    catch (Exception ex)
    {
      Util.Logger.WriteLine("WaitForSend failed: " + ex.ToString());
      return false;
    }
  }
#endregion
  internal TcpTransceiver(Instance instance, Socket socket)
  {
    m_instance = instance;
    m_socket = socket;
    // Blocking mode is set before the streams are created, as NetworkStream requires a blocking
    // socket.
    Seldenor.Impl.Network.SetBlock(m_socket, true);
    m_socketReadStream = new NetworkStream(m_socket, FileAccess.Read, false);
    m_socketWriteStream = new NetworkStream(m_socket, FileAccess.Write, false);
  }
}
}
