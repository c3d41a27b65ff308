/*
 * Accepts TCP connections for an object adapter on a background thread and tracks each one as an
 * IncomingConnection. Activate opens the passport's acceptor and starts the thread, which loops on
 * Accept while the active flag holds, wrapping and queueing each new transceiver. Connections that
 * end are reported through Finish into a second queue and removed from the live queue the next
 * time a connection is accepted. Deactivate and Destroy clear the flag and pulse the factory's
 * monitor. Destroy also self-connects, destroys live connections and closes the acceptor;
 * WaitUntilDestroy then waits for those connections and the thread to end.
 */
namespace Seldenor.Tcp
{
    using System.Threading;
    using System.Collections;
    using System.Net.Sockets;

    /// TCP consreate ConnectionFactory
    public class TcpConnectionFactory : IConnectionFactory
    {
        public bool Activate()
        {
            lock (this)
            {
                // A destroyed factory cannot be activated again.
                if (m_bDestroyed)
                {
                    return false;
                }
            }

            // Activating an already active factory does nothing and reports success.
            if (GetActivate())
            {
                return true;
            }

            this.m_acceptor = m_passport.CreateAcceptor();
            if (this.m_acceptor == null)
            {
                return false;
            }

            bool l_ret = this.m_acceptor.Open();

            if (!l_ret)
            {
                return false;
            }

            this.m_workingThread = new Thread(this._ThreadRun);

            // The flag is set before Start so the thread's first GetActivate reads true.
            lock (this)
            {
                this.m_bActivate = true;
            }

            // A background thread does not keep the process alive on its own.
            this.m_workingThread.IsBackground = true;
            this.m_workingThread.Start();

            return true;
        }

        public void Deactivate()
        {
            // A thread blocked in Accept is not released here; it exits when Accept next returns
            // and GetActivate reads false.
            m_bActivate = false;

            lock (this)
            {
                this.m_bActivate = false;

                Monitor.PulseAll(this);

                this.m_bActivate = false;
            }
        }

        public void WaitUntilDeactivate()
        {
            lock (this)
            {
                // Loops on the flag, so it returns at once if the factory is not active.
                while (m_bActivate)
                {
                    Monitor.Wait(this);
                }
            }
        }

        public void Destroy()
        {
            lock (this)
            {
                m_bDestroyed = true;
                Monitor.PulseAll(this);
            }

            m_bActivate = false;

            // Without an acceptor there is no accept thread or connection to release.
            if (m_acceptor == null)
            {
                return;
            }

            // This runs after the flag is cleared, so the released thread closes the
            // self-connection and exits.
            m_acceptor.ConnectToSelf();

            lock (this)
            {
                this.m_bActivate = false;
            }

            lock (this.m_connectionQueue)
            {
                foreach (IIncomingConnection conn in m_connectionQueue)
                {
                    conn.Destroy();
                }
            }

            // Clearing m_acceptor and pulsing here satisfies the condition WaitUntilDestroy waits
            // on.
            lock (this)
            {
                this.m_passport = null;

                if (m_acceptor != null)
                {
                    this.m_acceptor.Close();
                    this.m_acceptor = null;
                }

                this.m_adapter = null;

                Monitor.PulseAll(this);
            }
        }

         /// <summary>
         /// Waits until Destroy has finished releasing the acceptor.
         /// </summary>
         public void WaitUntilDestroy()
        {
             lock (this)
             {
                 while (!m_bDestroyed || m_acceptor != null)
                 {
                     Monitor.Wait(this);
                 }
             }
             
            // Waits for each live connection to finish its own destruction, then empties the
            // queue.
            lock (this.m_connectionQueue)
            {
                 foreach (IIncomingConnection conn in m_connectionQueue)
                 {
                    conn.WaitUntilDestroy();
                }
                m_connectionQueue.Clear();
            }

             /// wait thread
            if (this.m_workingThread != null)
            {
                // Join returns because the thread leaves its loop once it sees the flag cleared or
                // the acceptor gone.
                this.m_workingThread.Join();
            }
        }

        private bool GetActivate()
        {
            bool active;
            lock (this)
            {
                active = m_bActivate;
            }
            return active;
        }

        public IPassport Passport
        {
            get { return this.m_passport; }
        }

        public IObjectAdapter ObjectAdapter
        {
            get { return m_adapter; }
        }

        /// <summary>
        /// Called with an ended connection, which is only queued here and reaped later by the
        /// accept thread. The adapter is notified even when connection is null, and the result is
        /// always false.
        /// </summary>
        public bool Finish(IIncomingConnection connection, SeldenorDisconnectReason reason)
        {
            if (connection != null)
            {
                lock (this.m_finishedConnectionQueue)
                {
                    this.m_finishedConnectionQueue.Enqueue(connection);
                }

                Util.Logger.WriteLine("Connection finished:" + connection.ToString() + " reason:" + reason.ToString());
            }

            m_adapter.DisconnectNotify(reason);

            return false;
        }

        /// <summary>
        /// The finished queue is copied and emptied under its lock, and the waits run outside that
        /// lock so Finish can keep queueing. The live queue is then rebuilt without the finished
        /// connections, keeping order: live [A, B, C] with B finished leaves [A, C].
        /// </summary>
        private void _CloseFinishedConnections()
        {
            lock (this.m_finishedConnectionQueue)
            {
                if (this.m_finishedConnectionQueue.Count == 0)
                {
                    return;
                }
            }

            Queue temp_conn_queue = new Queue();

            lock (this.m_finishedConnectionQueue)
            {
                foreach (IIncomingConnection conn in this.m_finishedConnectionQueue)
                {
                    temp_conn_queue.Enqueue(conn);
                }
                this.m_finishedConnectionQueue.Clear();
            }

            foreach (IIncomingConnection conn in temp_conn_queue)
            {
                conn.WaitUntilDestroy();
            }

            lock (this.m_connectionQueue)
            {
                int l_count = this.m_connectionQueue.Count;
                for (int i = 0; i < l_count; i++)
                {
                    object l_conn = this.m_connectionQueue.Dequeue();
                    if (!temp_conn_queue.Contains(l_conn))
                    {
                        this.m_connectionQueue.Enqueue(l_conn);
                    }
                }
            }

            temp_conn_queue.Clear();
            temp_conn_queue = null;
        }

        public TcpConnectionFactory(IPassport _passport, IObjectAdapter _adapter)
        {
            this.m_passport = _passport;
            this.m_adapter = _adapter;

            this.m_connectionQueue = new Queue();
            this.m_finishedConnectionQueue = new Queue();
            this.m_bDestroyed = false;
        }

        /// Thread function
        private void _ThreadRun()
        {
            while (GetActivate()) 
            {
                ITransceiver l_transceiver = null;
                IAcceptor l_acceptor = null;

                // Accept runs outside the factory lock on a copy of the acceptor. Destroy's
                // self-connect is what releases a blocked Accept.
                lock (this)
                {
                    // A missing or unopened acceptor ends the thread.
                    if (m_acceptor == null || m_acceptor.Fd() == null)
                    {
                        if (m_acceptor == null)
                        {
                            Util.Logger.WriteLine("acceptor is null.");
                        }
                        else
                        {
                            Util.Logger.WriteLine("acceptor is not opened: " + m_acceptor.ToString());
                        }
                        break;
                    }

                    l_acceptor = m_acceptor;
                }

                {
                    try
                    {
                        l_transceiver = l_acceptor.Accept();

                        // A null transceiver just retries. A SeldenorException is logged and
                        // retried, while any other exception leaves the method.
                        if (l_transceiver == null)
                        {
                            continue;
                        }
                    }
                    catch (SeldenorException se)
                    {
                        Util.Logger.WriteLine(se.ToString());
                        continue;
                    }
                }

                // After Deactivate or Destroy, the accepted transceiver, such as Destroy's
                // self-connection, is closed unused and the thread exits.
                if (!GetActivate())
                {
                    l_transceiver.Close();
                    break;
                }

                lock (this)
                {
                    if (m_acceptor == null || this.m_adapter == null || m_adapter.IsDestroyed())
                    {
                        l_transceiver.Close();
                        break;
                    }
                }

                // Finished connections are reaped only here, when a new connection arrives.
                _CloseFinishedConnections();

                IIncomingConnection l_incomingConn = new Seldenor.Impl.IncomingConnection(this, l_transceiver);

                // A connection that fails to activate is destroyed and its transceiver closed; it
                // never enters the queue.
                if (!l_incomingConn.Activate())
                {
                    Util.Logger.WriteLine("IncommingConnection Activate failed: " + l_incomingConn.ToString());
                    l_incomingConn.Destroy();
                    l_incomingConn = null;
                    l_transceiver.Close();
                }
                else
                {
                    lock (this.m_connectionQueue)
                    {
                        this.m_connectionQueue.Enqueue(l_incomingConn);
                    }
                }
            }
        }

        private IObjectAdapter m_adapter;
        private IPassport m_passport;
        private IAcceptor m_acceptor;
        
        /// <summary>
        /// Read through GetActivate under the factory lock; the accept loop runs while it is true.
        /// </summary>
        private bool m_bActivate;
        private bool m_bDestroyed;
        private Thread m_workingThread;

        /// After allocating instance of IncomingConnection it is made by ConnectionFactory.
        /// This connection is manged by Queue.
        /// When it receives connection is closed
        /// ConnectionFactory closed connection by this queue.
        /// this is for closing late.
        private Queue m_connectionQueue;
        /// <summary>
        /// Filled by Finish from connection threads and emptied by _CloseFinishedConnections, both
        /// guarded by locking the queue itself.
        /// </summary>
        private Queue m_finishedConnectionQueue;
    }
}
