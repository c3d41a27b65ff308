/*
 * Carries one remote call over a proxy's outgoing connection through three calls made in order.
 * PrepareIPC initializes the proxy, takes an IPC slot on the connection, starts the timer and
 * writes the message and request headers, leaving Writer open for the caller's arguments.
 * InvokeIPC finishes and sends the request; unless the call is one-way, it then waits for the
 * reply, validates it and opens Reader on it. FinishIPC records byte counts and timings into the
 * proxy's LastPerfmon and releases the slot. Every error path in InvokeIPC releases the slot with
 * DecreaseIPC.
 */
namespace Seldenor
{
    using System;
    using System.IO;
    using Seldenor.Impl;

    public class ProxyHelper : IProxyHelper
    {
        public int PrepareIPC()
        {
            int l_ret = 0;

            l_ret = m_proxy.Initialize();
            if (l_ret != (int)ErrorCode.SELDENOR_ERROR_NOERROR)
            {
                return l_ret;
            }

            m_connection = m_proxy.Connection;
            // A closed transceiver is reported before IncreaseIPC, so this path has no slot to
            // release.
            if (m_connection.Transceiver.IsClosed)
            {
                return (int)ErrorCode.SELDENOR_ERROR_SOCKET_RECV_BROKEN_PIPE;
            }
            m_connection.IncreaseIPC();

            if (m_operationMode == OperationMode.ModeOneWay)
            {
                // One-way calls get id 0 because no reply is read to match it against; other calls
                // get a unique id that InvokeIPC compares with the reply.
                m_requestId = 0;
            }
            else
            {
                m_requestId = Util.GetUniqueRequestId();
            }

            /// Write Seldenor Headers
            RequestHeader l_requestHeader = new RequestHeader();
            l_requestHeader.RequestId = m_requestId;
            l_requestHeader.OperationName = m_operationName;
            l_requestHeader.ObjectName = m_proxy.ObjectName;
            l_requestHeader.NetworkGap = (byte)m_proxy.NetworkGapMode;

            MessageHeader l_messageHeader = new MessageHeader(
                SeldenorProtocol.SELDENOR_MESSAGE_TYPE_REQUEST,
                (m_operationAsync == OperationAsync.AsyncIPC) ?
                    SeldenorProtocol.SELDENOR_REQUEST_ASYNC :
                    SeldenorProtocol.SELDENOR_REQUEST_SYNC);

            // Set timer
            m_dateTimeStart = DateTime.Now;

            System.IO.Stream l_outputStream = m_connection.Transceiver.GetStreamForWrite();
            // The compression flag is handed to the output stream, and the message header is
            // written ahead of the request header.
            m_writer = new SeldenorWriter(new TransceiverOutputStream(l_outputStream, m_proxy.UseCompression));
            m_writer.Write(l_messageHeader);
            m_writer.Write(l_requestHeader);

            return (int)ErrorCode.SELDENOR_ERROR_NOERROR;
        }

        public int InvokeIPC()
        {
            m_writer.WriteEnd();

            // WriteEnd has completed the request; both byte counts are captured here before Close
            // drops the writer.
            m_proxy.LastPerfmon.SendBytes = m_writer.OutputStream.Position;
            m_proxy.LastPerfmon.RealSendBytes = m_writer.OutputStream.UnderlyingPosition;

            m_writer.Close();
            m_writer = null;

            /// for OneWay operation
            if (m_operationMode == OperationMode.ModeOneWay)
            {
                // A one-way call returns without waiting for a reply and keeps its IPC slot, which
                // FinishIPC releases.
                return (int)ErrorCode.SELDENOR_ERROR_NOERROR;
            }

            // WaitForRead returning false is reported as a receive timeout.
            if (!m_connection.Transceiver.WaitForRead())
            {
                m_connection.DecreaseIPC();
                return (int)ErrorCode.SELDENOR_ERROR_SOCKET_RECV_TIMEOUT;
            }

            // Reads exactly SELDENOR_FIRST_HEADER_SIZE (28) bytes. In the gap modes only the first 1
            // or 4 of these bytes are used.
            byte[] headerBytes = new byte[SeldenorProtocol.SELDENOR_FIRST_HEADER_SIZE];
            m_connection.RecvPacketHeader(
                headerBytes,
                0,
                m_proxy.NetworkGapMode);

            int errorCode;

            // Gap modes reply with a bare status and no Seldenor headers. Only a failing status
            // releases the IPC slot here; on success the caller is still expected to call
            // FinishIPC.
            if (m_proxy.NetworkGapMode != NetworkGapType.NetworkGap0Bit)
            {
                errorCode = (int)ErrorCode.SELDENOR_ERROR_NOERROR;

                // Gap modes receive no servant time, so the whole elapsed time so far is recorded
                // as servant time.
                m_proxy.LastPerfmon.ServantTime = DateTime.Now.Subtract(m_dateTimeStart).TotalMilliseconds;

                // network format
                if (m_proxy.NetworkGapMode == NetworkGapType.NetworkGap1Bit)
                {
                    // Any nonzero byte becomes the secure-channel error, whatever its value.
                    if (headerBytes[0] == 0)
                    {
                        errorCode = (int)ErrorCode.SELDENOR_ERROR_NOERROR;
                    }
                    else
                    {
                        errorCode = (int)ErrorCode.SELDENOR_ERROR_SOCKET_SECURE_CHANNEL_INITIALIZE_FAILED;
                    }

                    m_proxy.LastPerfmon.RealRecvBytes = 1;
                    m_proxy.LastPerfmon.RecvBytes = 1;
                }
                else if (m_proxy.NetworkGapMode == NetworkGapType.NetworkGap7Bit)
                {
                    errorCode = SeldenorErrorCode.MapErrorCodeFrom1BCode(headerBytes[0]);

                    m_proxy.LastPerfmon.RealRecvBytes = 1;
                    m_proxy.LastPerfmon.RecvBytes = 1;
                }
                else
                {
                    // The 4-byte status is little-endian: bytes 05 00 00 00 give 5, and FF FF FF
                    // FF give -1.
                    errorCode = headerBytes[3] << 24 | headerBytes[2] << 16 | headerBytes[1] << 8 | headerBytes[0];

                    m_proxy.LastPerfmon.RealRecvBytes = 4;
                    m_proxy.LastPerfmon.RecvBytes = 4;
                }

                if (errorCode != (int)ErrorCode.SELDENOR_ERROR_NOERROR)
                {
                    m_connection.DecreaseIPC();
                }

                return errorCode;
            }

            // The 28 bytes are parsed as a packet header followed by a message header, and both
            // are checked. A packet header error is returned in preference to a message header
            // error.
            SeldenorReader firstReader = new SeldenorReader(new MemoryInputStream(headerBytes, 0, SeldenorProtocol.SELDENOR_FIRST_HEADER_SIZE));
            PacketHeader packetHeader = new PacketHeader();
            MessageHeader messageHeader = new MessageHeader();

            packetHeader.Read(firstReader);
            messageHeader.Read(firstReader);

            int pHeaderErr = packetHeader.Check();
            int mHeaderErr = messageHeader.Check();

            if (pHeaderErr != (int)ErrorCode.SELDENOR_ERROR_NOERROR || mHeaderErr != (int)ErrorCode.SELDENOR_ERROR_NOERROR)
            {
                m_connection.DecreaseIPC();
                if (pHeaderErr != (int)ErrorCode.SELDENOR_ERROR_NOERROR)
                {
                    return pHeaderErr;
                }
                else
                {
                    return mHeaderErr;
                }
            }

            if (messageHeader.MessageType != SeldenorProtocol.SELDENOR_MESSAGE_TYPE_REPLY)
            {
                m_connection.DecreaseIPC();
                return (int)ErrorCode.SELDENOR_ERROR_SOCKET_RECV_UNEXPECTED_MSGTYPE;
            }

            // The reader wraps the transceiver stream together with the 28 header bytes already
            // received. The message header is read through it before the response header, so the
            // response header comes from the bytes that follow.
            m_reader = new SeldenorReader(new TransceiverInputStream(m_connection.Transceiver.GetStreamForRead(), headerBytes));

            ResponseHeader l_responseHeader = new ResponseHeader();
            m_reader.Read(messageHeader);
            m_reader.Read(l_responseHeader);

            m_proxy.LastPerfmon.ServantTime = l_responseHeader.ServantTime;

            // A reply carrying another request id is rejected; one-way calls never reach this
            // point.
            if (l_responseHeader.RequestId != m_requestId)
            {
                m_connection.DecreaseIPC();
                return (int)ErrorCode.SELDENOR_ERROR_SOCKET_RECV_UNEXPECTED_REQUSETID;
            }

            if (l_responseHeader.ReplyStatus != (int)ErrorCode.SELDENOR_ERROR_NOERROR)
            {
                m_connection.DecreaseIPC();
            }

            // A nonzero servant status is passed through as the result, after the slot has been
            // released.
            return l_responseHeader.ReplyStatus;
        }

        public int FinishIPC()
        {
            if (m_reader != null)
            {
                m_proxy.LastPerfmon.RealRecvBytes = m_reader.InputStream.UnderlyingPosition;
                m_proxy.LastPerfmon.RecvBytes = m_reader.InputStream.Position;

                m_reader.Close();
                m_reader = null;
            }

            // Network time is elapsed time minus servant time: 120 ms elapsed with 80 ms of
            // servant time records 40 ms.
            m_proxy.LastPerfmon.NetworkTime = DateTime.Now.Subtract(m_dateTimeStart).TotalMilliseconds - m_proxy.LastPerfmon.ServantTime;
            m_connection.DecreaseIPC();

            return (int)ErrorCode.SELDENOR_ERROR_NOERROR;
        }

        public SeldenorReader Reader
        {
            get
            {
                return m_reader;
            }
        }

        public SeldenorWriter Writer
        {
            get
            {
                return m_writer;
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
        /// Only stores the call's settings; the connection is not touched until PrepareIPC.
        /// </summary>
        public ProxyHelper(ProxyObject proxy,
                            string operationName,
                            OperationMode operationMode,
                            OperationAsync operationAsync)
        {
            this.m_proxy = proxy;
            this.m_operationName = operationName;
            this.m_operationMode = operationMode;
            this.m_operationAsync = operationAsync;
        }

        private SeldenorReader m_reader = null;
        private SeldenorWriter m_writer = null;

        private IOutgoingConnection m_connection = null;
        private int m_requestId;

        private DateTime m_dateTimeStart;

        private ProxyObject m_proxy;
        private readonly string m_operationName;
        private readonly OperationMode m_operationMode;
        private readonly OperationAsync m_operationAsync;
    }
}
