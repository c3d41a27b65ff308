/*
 * Client connection built on an ITransceiver. It reads a packet header whose length depends on the
 * network gap mode and sends a close message before shutting the transceiver. Close sets the
 * transceiver to null. After that, header reads throw ObjectDisposedException, and further Close
 * or SendCloseMessage calls do nothing. A separate counter tracks the number of IPC calls in
 * progress with atomic updates.
 */
namespace Seldenor
{
    using System;

    namespace Impl
    {
        /// <summary>
        /// 为IOutgoingConnection提供基本实现.
        /// 
        /// 连接由Client端建立完成
        /// </summary>
        public class OutgoingConnection : IOutgoingConnection
        {
            /// <summary>
            /// 使用参数中的Transceiver构造
            /// </summary>
            /// 
            /// <param name="transceiver"></param>
            public OutgoingConnection(ITransceiver transceiver)
            {
                // The transceiver is not checked here. A null one makes RecvPacketHeader throw,
                // and it turns Close and SendCloseMessage into no-ops.
                this.m_transceiver = transceiver;
            }

            /// property Transceiver
            public Seldenor.ITransceiver Transceiver
            {
                get
                {
                    return m_transceiver;
                }
            }



            /// <summary>
            /// 从该连接读取包头
            /// </summary>
            /// <param name="buffer"></param>
            /// out param. 调用者申请缓冲区大小必须足够容纳包头
            /// 
            /// <param name="offset"></param>
            /// 
            /// <param name="NetworkGapMode"></param>
            public void RecvPacketHeader(byte[] buffer, int offset, NetworkGapType NetworkGapMode)
            {
                // The transceiver is null once Close has run.
                if (m_transceiver == null)
                {
                    throw new ObjectDisposedException("m_transceiver");
                }

                // This check fails before any byte is consumed, so a timeout leaves the stream
                // untouched.
                if (!m_transceiver.WaitForRead())
                {
                    throw new TimeoutException();
                }

                /// 读取的字节数
                int toRead = 0;

                /// 根据网关模式读取字节
                switch (NetworkGapMode)
                {
                    // The header length depends on the mode: both bit modes read 1 byte,
                    // NetworkGap4Byte reads 4 bytes, and every other value reads 28 bytes. The
                    // buffer must hold offset plus that length.
                    case NetworkGapType.NetworkGap1Bit:
                    case NetworkGapType.NetworkGap7Bit:
                        toRead = 1; 
                        break;
                    case NetworkGapType.NetworkGap4Byte:
                        toRead = 4; 
                        break;
                    case NetworkGapType.NetworkGapNone:      
                    default:
                        toRead = 28; 
                        break;
                }/// switch NetworkGapMode

                int readLength = 0;

                /// 从连接读取数据到参数缓冲区中, 注意缓冲区空间问题(外部已经保证)
                System.IO.Stream stream = m_transceiver.GetStreamForRead();
                // Stream.Read may return fewer bytes than requested, so reading loops until the
                // header is complete. For example, a 28-byte header arriving as 10 bytes and then
                // 18 bytes takes two passes, with offset advancing by 10 after the first.
                while (toRead > 0)
                {
                    /// 处理偏移问题
                    readLength = stream.Read(buffer, offset, toRead);
                    // A Read result of 0 means the stream has ended. Throwing here keeps the loop
                    // from spinning with toRead still positive.
                    if (readLength == 0)
                    {
                        /// 对方关闭了连接
                        throw new ObjectDisposedException("m_transceiver");
                    }

                    /// 更新待读取的字节数
                    toRead -= readLength;

                    /// 缓冲区写入位置偏移
                    offset += readLength;
                }

            }/// RecvPacketHeader


            /// <summary>
            /// Send close message to peer
            /// </summary>
            public void SendCloseMessage()
            {
                // Nothing is written once the connection has been disposed or its transceiver is
                // closed.
                if (m_transceiver == null || m_transceiver.IsClosed)
                {
                    return;
                }

                MessageHeader messageHeader = new MessageHeader(
                                67,
                                0);

                System.IO.Stream outputStream = m_transceiver.GetStreamForWrite();
                SeldenorWriter seldenorWriter = new SeldenorWriter(new TransceiverOutputStream(outputStream, true));
                try
                {
                    // Write and end errors are logged rather than thrown, so Close still goes on
                    // to close the transceiver.
                    seldenorWriter.Write<MessageHeader>(messageHeader);
                    seldenorWriter.WriteEnd();
                }
                catch (Exception e)
                {
                    Seldenor.Util.Logger.WriteLine(e.ToString());
                }
                finally
                {
                    try
                    {
                        // An IOException while closing the writer is ignored without logging. Any
                        // other exception is logged, and neither kind propagates.
                        seldenorWriter.Close();
                    }
                    catch (System.IO.IOException)
                    {
                    }
                    catch (Exception eClose)
                    {
                        Seldenor.Util.Logger.WriteLine(eClose.ToString());
                    }
                }
            
            
            }


            /// <summary>
            /// 关闭底层连接
            /// </summary>
            public void Close()
            {
                // The close message is sent only while the transceiver is still open, and always
                // before the transceiver itself is closed.
                if (m_transceiver != null && !m_transceiver.IsClosed)
                {
                    /// 发送关闭连接消息
                    SendCloseMessage();

                    /// 关闭连接
                    m_transceiver.Close();
                }

                // The transceiver is cleared unconditionally, so a second Close does nothing and
                // later header reads throw ObjectDisposedException.
                this.m_transceiver = null;
            }

            /// 原子操作IPC计数器
            public void IncreaseIPC()
            {
                // Interlocked updates keep the count exact when several threads start and finish
                // IPC calls on the same connection.
                System.Threading.Interlocked.Increment(ref m_IPCCounter);
            }

            public void DecreaseIPC()
            {
                System.Threading.Interlocked.Decrement(ref m_IPCCounter);
            }

            /// property NumberOfIPC
            /// 
            private int NumberOfIPC
            {
                get
                {
                    // Adding 0 through Interlocked returns the current value as an atomic read.
                    return System.Threading.Interlocked.Add(ref m_IPCCounter, 0);
                }
            }

            /// 实际发送接受数据对象
            private ITransceiver m_transceiver;
            private int m_IPCCounter;

        }/// OutgoingConnection

    }/// Impl namespace
}
