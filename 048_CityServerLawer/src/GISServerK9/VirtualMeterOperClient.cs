/*
 * Client for virtual meter operations, built from a server address and port, optionally with a
 * client IP; Oper has an empty body and sends nothing.
 */
namespace CityServer.Lawer.GISServerK9
{
    using System.Net.Sockets;
    using CityServer.Lawer.GISServerK9.supportClasses;
    using CityServer.LogManager;

    public class VirtualMeterOperClient : BaseClient
    {
        public VirtualMeterOperClient(string serverIP, int port)
            : base(serverIP, port)
        {

        }

        public VirtualMeterOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {

        }

        public void Oper()
        {
        }
    }
}
