/*
 * Hosts one Thrift RPC server for BridgeService on a local TCP port, reached through a lazily
 * created shared instance. Start wraps a BridgeImpl in the generated processor, binds the port and
 * runs a thread-pool server on a background task, so the caller returns at once. Stop halts the
 * current server. IsLive probes the recorded port with a raw socket and then makes a
 * binary-protocol Echo call to confirm the service answers.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Server;
using Thrift.Transport;

namespace CityServer.Bridge
{
    public class BridgeServer
    {
        private BridgeServer()
        {
        } 
        private static readonly object syncRoot = new Object();
        private static BridgeServer instance = null;
        public static BridgeServer Instance
        {
            get {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed it from each creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) 
                        {
                            instance = new BridgeServer();
                        }
                    }
                } 
                return instance;
            }
        }
        private TServer server = null;
        private int port = 8700;
        private bool isPortConnected(int port)
        {

            IPEndPoint endPointCheck = new IPEndPoint(IPAddress.Parse("127.0.0.1"), port);
            try
            {
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Connect(endPointCheck);
                    return true;
                }
            }
            catch (SocketException se)
            {
                Console.WriteLine(se.Message);
                return false;
            }
        }
        public void Start(int port = 8700)
        {

            try
            {
                // On a restart, the previous server is stopped before a new one is built.
                if (server != null)
                {
                    Stop();
                }
                var processor = new BridgeService.Processor(new BridgeImpl());
                var serverTransport = new TServerSocket(port);
                // Listening here makes a bind failure, such as a port already in use, throw into
                // the catch before any task starts.
                serverTransport.Listen();

                server = new TThreadPoolServer(processor, serverTransport);
            
                // Serve blocks until the server is stopped, so it runs on a pool task instead of
                // the calling thread.
                Task serverTask = Task.Factory.StartNew(() => server.Serve());
                // The port is stored only after launch, so a failed Start keeps the previous
                // value.
                this.port = port;
                Console.WriteLine("CSharp server ,启动成功！");
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
        }
        public void Stop()
        {
            try
            {          
                if (server != null)
                {
                    server.Stop();
                }
                Console.WriteLine("服务已经停止【" + port + "】");
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
        }
        public bool IsLive
        {
            get {
                // The checks run cheapest first, and the socket probe and RPC happen only if a
                // server and port exist.
                if (port <= 0)
                {
                    return false;
                }
                if (server == null)
                {
                    return false;
                }
                if (!isPortConnected(port))
                {
                    return false;
                }
                TTransport transport = null;
                try
                {
                    // The 10000 ms timeout bounds the Echo round trip, whose reply is printed.
                    transport = new TSocket("localhost", port, 10000);
                    BridgeService.Client client = new BridgeService.Client(new TBinaryProtocol(transport));
                    transport.Open();
                    Console.WriteLine(client.Echo(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                    return true; 
                }
                catch (Exception x)
                {
                    Console.WriteLine (x.StackTrace);
                    return false;
                }
                finally
                {
                   // The client transport is closed whether the Echo succeeded or threw.
                   if(transport!=null) transport.Close();
                }
            }
        }
    }
}
