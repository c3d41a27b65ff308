// Stand-in for what 008's BridgeServer (and 067's portal, its TSocket) calls of Apache Thrift's earlier C# library, whose synchronous
// server and socket classes (TServerSocket, TThreadPoolServer, TSocket, TServer.Serve, TTransport.Open)
// no served version holds: each hands on to the served ApacheThrift package's asynchronous ones.
using System.Threading;
using Thrift.Processor;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift.Transport
{
    /// <summary>A server socket on the port, on all addresses.</summary>
    public class TServerSocket : Server.TServerSocketTransport
    {
        public TServerSocket(int port) : base(port, new TConfiguration())
        {
        }
    }

    /// <summary>A client socket to the host and port, connected by Open; timeout in milliseconds.</summary>
    public class TSocket : Client.TSocketTransport
    {
        public TSocket(string host, int port, int timeout) : base(host, port, false, new TConfiguration(), timeout)
        {
        }

        /// <summary>067's form: no timeout.</summary>
        public TSocket(string host, int port) : this(host, port, 0)
        {
        }
    }

    public static class TTransportSync
    {
        /// <summary>Opens the transport, waiting until it is open.</summary>
        public static void Open(this TTransport transport)
        {
            transport.OpenAsync(CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}

namespace Thrift.Server
{
    /// <summary>A server handing each connection to a pooled thread, binary protocol, unbuffered.</summary>
    public class TThreadPoolServer : TThreadPoolAsyncServer
    {
        public TThreadPoolServer(ITAsyncProcessor processor, TServerTransport serverTransport)
            : base(processor, serverTransport, new TTransportFactory(), new TBinaryProtocol.Factory())
        {
        }
    }

    public static class TServerSync
    {
        /// <summary>Serves until Stop is called.</summary>
        public static void Serve(this TServer server)
        {
            server.ServeAsync(CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}
