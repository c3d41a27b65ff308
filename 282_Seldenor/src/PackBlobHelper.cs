/*
 * Encodes one proxy call into an in-memory BlobStream without sending it. PrepareIPC writes a
 * MessageHeader of type 'R' and a RequestHeader, the caller then writes the arguments through
 * Writer, and InvokeIPC ends and closes the writer, after which PacketBlob holds the finished
 * packet. FinishIPC does nothing.
 */
using Seldenor.Impl;

namespace Seldenor
{
  //每次发起接口调用时用来封包的辅助类
  public class PackBlobHelper : IProxyHelper
  {
    ProxyObject m_proxy;

    readonly string m_operationName;

    readonly OperationMode m_operationMode;

    readonly OperationAsync m_operationAsync;

    BlobStream m_blobStream;
    SeldenorWriter m_writer;

    //准备通信的环节
    public int PrepareIPC()
    {
      //注入消息头与请求头
      int requestId = 0;

      //1.产生request_id是为了方便一次通信过程中，出现异步请求而设计的
      if (m_operationMode == OperationMode.ModeOneWay)
      {
        // One-way calls expect no reply, so they carry request id 0; only two-way calls take a
        // fresh unique id.
        requestId = 0;
      }
      else
      {
        requestId = Util.GetUniqueRequestId();//产生一个唯一的数据
      }
      //2.构造消息头，根据发送的消息体情况和一些附加信息

      RequestHeader request = new RequestHeader();
      request.RequestId = requestId;
      request.OperationName = m_operationName;
      request.ObjectName = m_proxy.ObjectName;
      request.NetworkGap = (byte)m_proxy.NetworkGapMode;

      //3.构造可写输出流(为了使序列化可以统一实现),这里可以用内存流实现

      m_blobStream = new BlobStream();
      // Writer and PacketBlob are valid only after this runs, and InvokeIPC sets the writer back
      // to null.
      m_writer = new SeldenorWriter(new BlobOutputStream(m_blobStream));

      //messageHeader变量记得选择正确的消息类型
      MessageHeader messageHeader = new MessageHeader((byte)'R', m_operationAsync == OperationAsync.AsyncIPC ? (byte)1 : (byte)0);

      //4.构造输出头部
      m_writer.Write<MessageHeader>(messageHeader);
      m_writer.Write<RequestHeader>(request);
      return 0;
    }
    //通信本身
    public int InvokeIPC()
    {
      m_writer.WriteEnd();
      m_writer.Close();
      m_writer = null;
      return 0;
    }
    //完成接口调用
    public int FinishIPC()
    {
      return 0;
    }

    public SeldenorWriter Writer
    {
      get
      {
        return m_writer;
      }
    }

    public BlobStream PacketBlob
    {
      get
      {
        return m_blobStream;
      }
    }

    //构造生成数据包
    public PackBlobHelper(ProxyObject proxy, string operationName, OperationMode operationMode, OperationAsync operationAsync)
    {
      m_proxy = proxy;
      m_operationName = operationName;
      m_operationMode = operationMode;
      m_operationAsync = operationAsync;
    }

  }

}
