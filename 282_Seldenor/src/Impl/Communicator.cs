/*
 * Joins a client-side and a server-side communicator, both built from the same Instance, behind
 * one ICommunicator. Destroy, Shutdown and WaitForShutdown call the client half and then the
 * server half. Adapter creation goes to the server half, while proxy creation and connection
 * finishing go to the client half.
 */
using System;


namespace Seldenor.Impl
{
    /// <summary>
    /// Communicator
    /// </summary>
    internal sealed class Communicator : ICommunicator
    {
        internal Communicator(Instance instance)
        {
            m_clientCommunicator = new ClientCommunicator(instance);
            m_serverCommunicator = new ServerCommunicator(instance);
        }
        public void Destroy()
        {
            m_clientCommunicator.Destroy();
            m_serverCommunicator.Destroy();
        }
        public void Shutdown()
        {
            m_clientCommunicator.Shutdown();
            m_serverCommunicator.Shutdown();
        }
        public void WaitForShutdown()
        {
            // The server half's wait starts only after the client half's wait returns.
            m_clientCommunicator.WaitForShutdown();
            m_serverCommunicator.WaitForShutdown();
        }
        public bool IsShutdown()
        {
            // True as soon as either half reports shutdown, even while the other is still running.
            return (m_clientCommunicator.IsShutdown() || m_serverCommunicator.IsShutdown());    
        }
        public IObjectAdapter CreateObjectAdapter(String name)
        {
            return m_serverCommunicator.CreateObjectAdapter(name);
        }
        internal void ClientFinish(IOutgoingConnection connection)
        {
            m_clientCommunicator.ClientFinish(connection);
        }
        public IProxyObject CreateProxy(String proxyString)
        {
            return m_clientCommunicator.CreateProxy(proxyString);
        }
        // private members
        private ClientCommunicator m_clientCommunicator = null;
        private ServerCommunicator m_serverCommunicator = null;
        
    }
}
