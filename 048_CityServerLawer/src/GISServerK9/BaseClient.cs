/*
 * Holds the connection settings shared by the GIS server clients: a server address and port or a
 * server name, the caller's client IP, and a login name set afterwards. Each constructor fills
 * only its own subset, so the remaining fields keep their defaults of null or zero.
 */
namespace CityServer.Lawer.GISServerK9
{
    using System.Net.Sockets;
    using CityServer.Lawer.GISServerK9.supportClasses;
    using CityServer.DataTypes;

    public class BaseClient
    {
        protected string m_ip;
        protected int m_port;
        protected string m_serverName;
        protected string m_userLoginName;
        protected string m_clientIP;
        protected MapServiceInfo m_server;

        public BaseClient(string ip, int port)
        {
            this.m_ip = ip;
            this.m_port = port;
        }

        public BaseClient(string ip, int port, string clientIP)
        {
            this.m_ip = ip;
            this.m_port = port;
            this.m_clientIP = clientIP;
        }

        public BaseClient() { }

        public BaseClient(string serverName)
        {
            this.m_serverName = serverName;
        }

        public BaseClient(string serverName, string clientIP)
        {
            this.m_serverName = serverName;
            this.m_clientIP = clientIP;
        }
        /// <summary>
        /// Can be called at any time after construction; it only replaces the stored name.
        /// </summary>
        public void SetUserLoginName(string userLoginName)
        {
            this.m_userLoginName = userLoginName;
        }
    }
}
