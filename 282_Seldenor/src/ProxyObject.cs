/*
 * Base proxy holding the communicator, the passport, the remote object name and one outgoing
 * connection. Initialize opens a connection through the passport, reusing the current one if it is
 * still open. ObjectIsA and ObjectPing each run one two-way call through ProxyHelper under the
 * proxy's lock, in prepare, invoke and finish order. Close returns the connection to the
 * communicator's ClientFinish, and the finalizer calls it as well. CopyFrom moves the connection
 * and settings from another proxy and empties the source. Both type ids default to
 * "::SELDENOR::Object" unless a subclass sets the protected fields or overrides the properties.
 */
using System;

namespace Seldenor
{
    /// <summary>
    /// 标识SorbaORB中代理对象的最顶层类。
    /// 
    /// 该类是其他代理类的父类, 用于提供与服务器通讯的功能。
    /// 
    /// 每一个代理对象都要关联一个连接， 该连接既可以通过创建一个新连接
    /// 关联， 也可以通过和其他代理共用一个已有的连接关联。
    /// </summary>
    public class ProxyObject : IProxyObject
    {
        /// <summary>
        /// 创建不含任何信息的ProxyObject
        /// </summary>
        public ProxyObject()
        { }

        /// <summary>
        /// 使用通讯器、Passport和服务器对象名字创建ProxyObject
        /// </summary>
        public ProxyObject(ICommunicator communicator, IPassport passport, string objectName)
        {
            // The constructor only stores its arguments and opens no connection. Initialize does
            // that.
            m_communicator = communicator;
            m_passport = passport;
            m_objectName = objectName;
        }

        /// <summary>
        /// 用于访问服务器设备.
        /// </summary>
        public ICommunicator Communicator
        {
            get { return m_communicator; }
        }

        /// <summary>
        /// 返回服务器端通信点
        /// </summary>
        public IPassport Passport
        {
            get { return m_passport; }
        }

        /// <summary>
        /// 返回服务器对象名字。
        /// </summary>
        public string ObjectName
        {
            get { return m_objectName; }
        }

        /// <summary>
        /// 返回指向代理对象所属实际类型的objectId
        /// </summary>
        public virtual String ObjectId
        {
            get
            {
                // The default id is assigned lazily, only when the protected field has not been
                // set.
                if (m_objectId == null)
                {
                    m_objectId = "::SELDENOR::Object";
                }
                return m_objectId;
            }
        }

        /// <summary>
        /// 返回该代理对象所支持的所有objectId
        /// </summary>
        public virtual String[] ObjectIds
        {
            get
            {
                // The default list is a single-element array holding the same base id as ObjectId.
                if (m_objectIds == null)
                {
                    m_objectIds = new String[1];
                    m_objectIds[0] = "::SELDENOR::Object";
                }
                return m_objectIds;
            }
         }

        /// <summary>
        /// 返回本代理对象已经建立的连接
        /// </summary>
        public IOutgoingConnection Connection
        {
            get { return m_connection; }
        }
    
        /// <summary>
        /// 当对象超出生命周期时将调用垃圾回收， 从而调用Close函数。
        /// </summary>
        ~ProxyObject()
        {
            // Finalization goes through Close, so a collected proxy still hands its connection
            // back to its communicator.
            Close();
        }

        /// <summary>
        /// 允许我们将一个ProxyObject赋值给另外一个
        /// </summary>
        /// <param name="another"></param>
        /// <returns></returns>
        public bool CopyFrom(IProxyObject another)
        {
            if (another == null)
            {
                return false;
            }

            // The as cast accepts ProxyObject and its subclasses. Any other IProxyObject
            // implementation makes the method return false and leaves both objects unchanged.
            ProxyObject proxyObject = another as ProxyObject;
            if (proxyObject != null)
            {
                // The connection and settings are copied, but m_objectId, m_objectIds and
                // m_lastPerfmon are not. This proxy keeps its own type ids and statistics.
                this.m_communicator = proxyObject.Communicator;
                this.m_connection = proxyObject.Connection;
                this.m_passport = proxyObject.Passport;
                this.m_objectName = proxyObject.ObjectName;
                this.m_useCompression = proxyObject.UseCompression;
                this.m_NetworkGapMode = proxyObject.m_NetworkGapMode;

                // The source is emptied so that its Close, including the one run by its finalizer,
                // sees a null communicator. It then only drops its reference and does not call
                // ClientFinish on the connection this proxy now holds.
                proxyObject.m_communicator = null;
                proxyObject.m_connection = null;
                proxyObject.m_passport = null;
                proxyObject.m_objectName = null;

                return true;
            }

            return false;
        }

        /// <summary>
        /// 建立到服务端的连接
        /// </summary>
        /// <returns>成功时返回0.</returns>
        internal int Initialize()
        {
            // After shutdown the passport is not used, and no connection is created.
            if (m_communicator.IsShutdown())
            {
                return SeldenorErrorCode.ERR_COMMUNICATION_CLOSED;
            }

            // A connection whose transceiver still exists and is open is reused. In that case the
            // method returns 0, the value of SELDENOR_OK.
            if (m_connection != null && m_connection.Transceiver != null && !m_connection.Transceiver.IsClosed)
            {
                return 0;
            }

            // A new connection is requested whenever there is none or its transceiver is missing
            // or closed. A null result is reported as SELDENOR_ERROR.
            m_connection = m_passport.CreateClientConnection();
            if (m_connection == null)
            {
                return SeldenorErrorCode.SELDENOR_ERROR;
            }

            return 0;
        }

        /// <summary>
        /// 发送客户端关闭信号。当客户端与服务器进行通信时将会自动
        /// 调用该函数， 用户不必显式调用。
        /// </summary>
        virtual public void Close()
        {
            lock (this)
            {
                // After shutdown, the communicator has already closed and cleared the connections
                // it recorded. The proxy therefore only forgets its reference.
                if (m_communicator == null || m_communicator.IsShutdown())
                {
                    if (m_connection != null)
                    {
                        m_connection = null;
                    }

                    return;
                }

                if (m_connection == null)
                {
                    return;
                }

                // Only these two communicator types receive the connection through ClientFinish.
                // With any other ICommunicator, the reference is simply cleared at the end of the
                // method.
                if (m_communicator is Seldenor.Impl.Communicator)
                {
                    ((Seldenor.Impl.Communicator)m_communicator).ClientFinish(m_connection);
                }
                else if (m_communicator is Seldenor.Impl.ClientCommunicator)
                {
                    ((Seldenor.Impl.ClientCommunicator)m_communicator).ClientFinish(m_connection);
                }

                m_connection = null;

                return;
            }
        }/// Close


        /// <summary>
        /// 代理对象中保存性能统计信息
        /// </summary>
        /// 
        public SeldenorPerfmon LastPerfmon
        {
            get { return m_lastPerfmon; }
        }

        public bool UseCompression
        {
            get { return m_useCompression; }
            set { m_useCompression = value; }
        }

        public NetworkGapType NetworkGapMode
        {
            get { return m_NetworkGapMode; }
            set { m_NetworkGapMode = value; }
        }

        private SeldenorPerfmon m_lastPerfmon = new SeldenorPerfmon();
        private ICommunicator m_communicator;
        private IPassport m_passport;
        private bool m_useCompression = true;
        /// <summary>
        /// The gap mode defaults to none, which is the only mode in which ObjectIsA reads a boolean
        /// reply.
        /// </summary>
        private NetworkGapType m_NetworkGapMode = NetworkGapType.NetworkGapNone;
        private string m_objectName;
        protected string m_objectId;
        protected string[] m_objectIds;

        /// 通过本代理对象已经建立的连接
        private IOutgoingConnection m_connection;

        public int ObjectIsA(String objectId, ref bool isA)
        {
            try
            {
                lock (this)
                {
                    // The call runs under the same monitor as Close, so Close waits for a call
                    // that is already in progress.
                    ProxyHelper helper = new ProxyHelper(this, "ObjectIsA", OperationMode.ModeTwoWay, OperationAsync.SyncIPC);
                    int ret = helper.PrepareIPC();
                    if (ret != SeldenorErrorCode.SELDENOR_OK)
                    {
                        return ret;
                    }

                    helper.Writer.Write(objectId);
                    ret = helper.InvokeIPC();
                    if (ret != SeldenorErrorCode.SELDENOR_OK)
                    {
                        return ret;
                    }

                    // In any gap mode other than none, no boolean is read from the reply. For
                    // example, with NetworkGap4Byte, isA becomes true as soon as InvokeIPC returns
                    // SELDENOR_OK.
                    if (m_NetworkGapMode != NetworkGapType.NetworkGapNone)
                    {
                        isA = true;
                    }
                    else
                    {
                        isA = helper.Reader.ReadBoolean();
                    }

                    // The FinishIPC result is the return value, even though isA has already been
                    // set by this point.
                    ret = helper.FinishIPC();
                    return ret;
                }
            }
            catch (Exception e)
            {
                // Every exception becomes SELDENOR_ERROR. If it happens before the reply is read,
                // isA keeps whatever value the caller passed in.
                Seldenor.Util.Logger.WriteLine(e.ToString());
                return SeldenorErrorCode.SELDENOR_ERROR;
            }
        }

        public int ObjectPing()
        {
            try
            {
                lock (this)
                {
                    // The ping sends no arguments and reads no reply fields. A SELDENOR_OK result
                    // means the whole round trip completed.
                    ProxyHelper helper = new ProxyHelper(this, "ObjectPing", OperationMode.ModeTwoWay, OperationAsync.SyncIPC);
                    int ret = helper.PrepareIPC();
                    if (ret != SeldenorErrorCode.SELDENOR_OK)
                    {
                        return ret;
                    }

                    ret = helper.InvokeIPC();
                    if (ret != SeldenorErrorCode.SELDENOR_OK)
                    {
                        return ret;
                    }

                    ret = helper.FinishIPC();
                    return ret;
                }
            }
            catch (Exception e)
            {
                Seldenor.Util.Logger.WriteLine(e.ToString());
                return SeldenorErrorCode.SELDENOR_ERROR;
            }
        }
    }
}
