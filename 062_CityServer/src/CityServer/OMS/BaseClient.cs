/*
 * Stores connection settings for derived classes: either an address and port, or a server name,
 * each optionally with a client address. Each constructor sets only the fields it takes, and the
 * rest stay null, or zero for the port.
 */
using System.Security.Cryptography;
using System.Net.Sockets;

using CityServer.DataTypes;

namespace CityServer.OMS
{
    public class BaseClient
    {
        protected string m_ip;
        protected int m_port;
        protected string m_serverName;
        protected string m_clientIP;

        public BaseClient(string ip, int port)
        {
            m_ip = ip;
            m_port = port;
        }

        public BaseClient(string ip, int port, string clientIP)
        {
            m_ip = ip;
            m_port = port;
            m_clientIP = clientIP;
        }

        public BaseClient()
        {

        }

        public BaseClient(string serverName)
        {
            m_serverName = serverName;
        }

        public BaseClient(string serverName,string clientIP)
        {
            m_serverName = serverName;
            m_clientIP = clientIP;
        }
    }
}
