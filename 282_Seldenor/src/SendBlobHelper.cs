/*
 * Sends an already encoded request blob over a proxy connection and reads back the reply,
 * recording byte counts and timings in the proxy's LastPerfmon. Calls go PrepareIPC, InvokeIPC,
 * FinishIPC: the first writes and closes the blob and raises the connection's IPC count, the
 * second waits for and decodes the reply head and leaves Reader on the reply body, and the third
 * records receive figures and lowers the count. InvokeIPC lowers the count itself on each of its
 * error returns.
 */
using System;

using Seldenor.Impl;

namespace Seldenor
{
  public class SendBlobHelper : IProxyHelper
  {
    //已经有了编码后的数据，需要进行通信来完成一个请求
    BlobStream m_blobStream;

    ProxyObject m_proxy;

    OperationMode m_operationMode;

    IOutgoingConnection m_connection;

    SeldenorReader m_reader;

    DateTime m_dateTimeStart;

    //准备通信的环节
    public int PrepareIPC()
    {
      //allot connection
      //lookup the connection from proxy pool
      int iRet1 = m_proxy.Initialize();
      // Returns before IncreaseIPC, so a failed initialise or missing write stream leaves the
      // connection's count untouched.
      if (iRet1 != 0)
      {
        return iRet1;
      }
      m_connection = m_proxy.Connection;
      //打开通信通道
      System.IO.Stream pStream = m_connection.Transceiver.GetStreamForWrite();
      if (pStream == null)
      {
        return 0x20000000;
      }

      m_connection.IncreaseIPC();

      // Start of the timing used by InvokeIPC in the short reply modes and by FinishIPC; it
      // includes the time spent writing the request.
      this.m_dateTimeStart = DateTime.Now;

      //构造可写输出流
      SeldenorWriter wr = new SeldenorWriter(new TransceiverOutputStream(pStream, m_proxy.UseCompression));

      //注入待发送的数据
      wr.WriteEncoded(m_blobStream);
      wr.WriteEnd();

      // SendBytes is the byte count written by the encoder; RealSendBytes is what reached the
      // transport, including part headers and after compression.
      m_proxy.LastPerfmon.SendBytes = wr.OutputStream.Position;
      m_proxy.LastPerfmon.RealSendBytes = wr.OutputStream.UnderlyingPosition;

      wr.Close();

      // The blob is closed here, so a helper can send only once.
      m_blobStream.Close();
      m_blobStream = null;

      return 0;
    }

    //通信本身
    public int InvokeIPC()
    {
      // One-way calls return at once; the count raised in PrepareIPC is left for FinishIPC to
      // lower.
      if (m_operationMode == OperationMode.ModeOneWay)
      {
        return 0;
      }

      //等待响应，带超时
      bool bOk = m_connection.Transceiver.WaitForRead();
      if (!bOk)//timeout
      {
        m_connection.DecreaseIPC();
        return 0x20000018;
      }
      //create probe buffer
      byte[] bytes = new byte[28];

      // 读头部
      m_connection.RecvPacketHeader(bytes, 0, m_proxy.NetworkGapMode);

      int errorcode;

      // In the short modes the reply is only a status, so the elapsed time so far stands in for
      // ServantTime and no reader is created.
      if (m_proxy.NetworkGapMode != NetworkGapType.NetworkGap28Bytes)
      {
        errorcode = 0;
        // 调用持续时间
        m_proxy.LastPerfmon.ServantTime = System.DateTime.Now.Subtract(m_dateTimeStart).TotalMilliseconds;
        if (m_proxy.NetworkGapMode == NetworkGapType.NetworkGap1Bit)
        {
          // 判断调用结果
          if (bytes[0] != 0x00)
          {
            errorcode = 0x20000400;
          }
          else
          {
            errorcode = 0;
          }
          m_proxy.LastPerfmon.RealRecvBytes = 1;
          m_proxy.LastPerfmon.RecvBytes = 1;
        }
        else
        {
          if (m_proxy.NetworkGapMode == NetworkGapType.NetworkGap7Bit)
          {
            errorcode = SeldenorErrorCode.MapErrorCodeFrom1BCode(bytes[0]);
            m_proxy.LastPerfmon.RealRecvBytes = 1;
            m_proxy.LastPerfmon.RecvBytes = 1;
          }
          else
          {
            // Four bytes read little-endian: 0x01, 0x00, 0x00, 0x20 give 0x20000001.
            errorcode = (bytes[3] << 24) + (bytes[2] << 16) + (bytes[1] << 8) + (bytes[0]);
            m_proxy.LastPerfmon.RealRecvBytes = 4;
            m_proxy.LastPerfmon.RecvBytes = 4;
          }
        }
        // On success the count stays raised until FinishIPC.
        if (errorcode != 0)
        {
          m_connection.DecreaseIPC();
        }
        return errorcode;
      }

      //构造读内存流，用于进一步处理响应消息头
      SeldenorReader reader = new SeldenorReader(new MemoryInputStream(bytes, 0, 28));

      //解压两个header
      PacketHeader packetHeader = new PacketHeader();
      MessageHeader messageHeader = new MessageHeader();
      packetHeader.Read(reader);
      messageHeader.Read(reader);
      //检查Header的有效性
      int chkRet1 = packetHeader.Check();
      int chkRet2 = messageHeader.Check();
      if (chkRet1 != 0 || chkRet2 != 0)
      {
        m_connection.DecreaseIPC();
        return chkRet1 == 0 ? chkRet2 : chkRet1;
      }

      //检查返回消息类型
      if (messageHeader.MessageType != 'P')
      {
        m_connection.DecreaseIPC();
        return 0x20000011;
      }
      //产生读

      m_reader = new SeldenorReader(new TransceiverInputStream(m_connection.Transceiver.GetStreamForRead(), bytes));
      //消息体头根据具体的请求会有区别
      ResponseHeader rspHeader = new ResponseHeader();
      m_reader.Read(messageHeader);
     
      m_reader.Read(rspHeader);
      m_proxy.LastPerfmon.ServantTime = rspHeader.ServantTime;
      // ReplyStatus is the call result; Reader stays open on the response body so the caller can
      // read results before FinishIPC.
      return rspHeader.ReplyStatus;
    }

    //SeldenorReader
    public SeldenorReader Reader
    {
      get
      {
        return m_reader;
      }
    }

    public NetworkGapType NetworkGapMode
    {
      get
      {
        return m_proxy.NetworkGapMode;
      }
    }

    /// <summary>
    /// 完成接口调用
    /// </summary>
    /// <returns></returns>
    public int FinishIPC()
    {
      if (m_reader != null)
      {
        m_proxy.LastPerfmon.RealRecvBytes = m_reader.InputStream.UnderlyingPosition;
        m_proxy.LastPerfmon.RecvBytes = m_reader.InputStream.Position;
        m_reader.Close();
        m_reader = null;
      }

      // NetworkTime is the total elapsed time minus ServantTime; in the short modes ServantTime
      // was the elapsed time at the reply, so this covers only the time after it.
      m_proxy.LastPerfmon.NetworkTime = System.DateTime.Now.Subtract(m_dateTimeStart).TotalMilliseconds - m_proxy.LastPerfmon.ServantTime;

      // Lowers the count on every call, including after one-way calls.
      m_connection.DecreaseIPC();
      return 0;
    }

    //构造参数
    public SendBlobHelper(ProxyObject proxy, OperationMode operationMode, BlobStream packetBlob)
    {
      m_proxy = proxy;
      m_operationMode = operationMode;
      m_blobStream = packetBlob;
    }

  }
}
