// Stand-in for the message broker client (Apache.NMS with its ActiveMQ provider), which no served package
// holds: what 039's valve and device controls call (REST.PatrolLine.cs SetValveControl, SetValueControl). A
// connection is a TCP connection to the broker's address (activemq:tcp://host:port); a text message sent to
// a queue goes out as a STOMP SEND frame (destination /queue/<name>, the text as its body) after a CONNECT
// frame. No broker at the address: CreateConnection throws, as the real client's does.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Apache.NMS
{
    public interface IConnectionFactory
    {
        IConnection CreateConnection();
    }

    public interface IConnection : IDisposable
    {
        ISession CreateSession();
        void Start();
    }

    public interface ISession : IDisposable
    {
        IMessageProducer CreateProducer(IDestination destination);
        ITextMessage CreateTextMessage(string text);
    }

    public interface IDestination
    {
        string Name { get; }
    }

    public interface ITextMessage
    {
        string Text { get; set; }
    }

    public interface IMessageProducer : IDisposable
    {
        void Send(ITextMessage message);
    }
}

namespace Apache.NMS.ActiveMQ
{
    public class ConnectionFactory : IConnectionFactory
    {
        private readonly Uri uri;

        public ConnectionFactory(Uri uri)
        {
            this.uri = uri;
        }

        public IConnection CreateConnection()
        {
            // activemq:tcp://host:port: the broker's address is the inner URI.
            Uri broker = new Uri(uri.AbsoluteUri.Substring(uri.Scheme.Length + 1));
            return new Connection(new TcpClient(broker.Host, broker.Port), broker.Host);
        }
    }

    internal class Connection : IConnection
    {
        private readonly TcpClient client;
        private readonly string host;
        private bool started;

        internal Connection(TcpClient client, string host)
        {
            this.client = client;
            this.host = host;
        }

        public ISession CreateSession()
        {
            return new Session(this);
        }

        public void Start()
        {
            if (!started)
            {
                Write("CONNECT", "accept-version:1.2\nhost:" + host, "");
                started = true;
            }
        }

        internal void Write(string command, string headers, string body)
        {
            byte[] frame = Encoding.UTF8.GetBytes(command + "\n" + headers + "\n\n" + body + "\0");
            client.GetStream().Write(frame, 0, frame.Length);
            client.GetStream().Flush();
        }

        public void Dispose()
        {
            if (started)
            {
                try { Write("DISCONNECT", "", ""); } catch (IOException) { }
            }
            client.Close();
        }
    }

    internal class Session : ISession
    {
        private readonly Connection connection;

        internal Session(Connection connection)
        {
            this.connection = connection;
        }

        public IMessageProducer CreateProducer(IDestination destination)
        {
            return new Producer(connection, destination);
        }

        public ITextMessage CreateTextMessage(string text)
        {
            return new TextMessage { Text = text };
        }

        public void Dispose() { }
    }

    internal class Queue : IDestination
    {
        public string Name { get; set; }
    }

    internal class TextMessage : ITextMessage
    {
        public string Text { get; set; }
    }

    internal class Producer : IMessageProducer
    {
        private readonly Connection connection;
        private readonly IDestination destination;

        internal Producer(Connection connection, IDestination destination)
        {
            this.connection = connection;
            this.destination = destination;
        }

        public void Send(ITextMessage message)
        {
            string body = message.Text ?? "";
            connection.Write("SEND", "destination:/queue/" + destination.Name + "\ncontent-type:text/plain;charset=utf-8\ncontent-length:"
                + Encoding.UTF8.GetByteCount(body), body);
        }

        public void Dispose() { }
    }
}

namespace Apache.NMS.Util
{
    public static class SessionUtil
    {
        /// <summary>A queue by its name ("queue://name", or the name alone).</summary>
        public static IDestination GetDestination(ISession session, string destination)
        {
            const string prefix = "queue://";
            return new Apache.NMS.ActiveMQ.Queue { Name = destination.StartsWith(prefix) ? destination.Substring(prefix.Length) : destination };
        }
    }
}
