/*
 * Client for two LordaZoPlus operations on a GIS server: patrol-path analysis and region info
 * editing. Each call fills a serializable operation object with the map name, the arguments, an
 * operation name and the client IP, then hands it to SocketOper2.Send with the address and port
 * stored on the client. The path-analysis reply is returned as bytes or decoded to text, while the
 * edit reply is discarded.
 */
namespace CityServer.Lawer.GISServerK9
{
    using System;
    using System.Text;
    using System.Net.Sockets;
    using CityServer.Lawer.GISServerK9.supportClasses;
    using CityServer.LogManager;
    using CityServer.DataTypes;
    using CityServer.Lawer.GISServerK9.supportClasses.LordaZoPlus;

    public class LordaZoPlusClient : BaseClient
    {
        public LordaZoPlusClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {

        }

        /// <summary>
        /// Takes the server address from the MapServiceInfo instead of chaining to a base
        /// constructor, and throws ArgumentException when that address is null; the port is not
        /// checked.
        /// </summary>
        public LordaZoPlusClient( MapServiceInfo server, string clientIP)
        {
            this.m_ip = server.GetGISServerIP();
            if (this.m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            this.m_port = server.GetGISServerPort();
            this.m_clientIP = clientIP;
        }

        public string PartorPathAnly(MapServiceInfo server, int layerId, string patrolPathXYs, double radius)
        {
            PwPatrolPathAnlyOper pwPatrolPathAnlyOper = new PwPatrolPathAnlyOper();
            pwPatrolPathAnlyOper.mapName = server.mapName;
            pwPatrolPathAnlyOper.strPathDot = patrolPathXYs;
            pwPatrolPathAnlyOper.dRadius = radius;
            pwPatrolPathAnlyOper.nLayerID = layerId;
            byte[] bstr = this.PartorPathAnly(pwPatrolPathAnlyOper);
            // Decodes with Encoding.Default, so the resulting text depends on the platform's
            // default encoding.
            return Encoding.Default.GetString(bstr);    
        }

        public byte[] PartorPathAnly(PwPatrolPathAnlyOper pwPatrolPathAnlyOper)
        {
            // Set here, after the caller has filled the object, so any opName or IP already on it
            // is overwritten.
            pwPatrolPathAnlyOper.opName = "GVP_LordaZoPlus.PartorPathAnly";
            pwPatrolPathAnlyOper.IP = this.m_clientIP;
            return SocketOper2.Send(pwPatrolPathAnlyOper, this.m_ip, this.m_port, 1, 1800000, 1800000);
        }

        public void EditRegInfo(MapServiceInfo server, string layerName, string fldName, string strEditRegInfo)
        {
            PwEditRegInfoOper pwEditRegInfoOper = new PwEditRegInfoOper();
            pwEditRegInfoOper.opName = "GVP_LordaZoPlus.EditRegInfo";
            pwEditRegInfoOper.IP = this.m_clientIP;
            pwEditRegInfoOper.mapName = server.mapName;
            pwEditRegInfoOper.strLayerName = layerName;
            pwEditRegInfoOper.strKeyFldName = fldName;
            pwEditRegInfoOper.strRegGeomInfo = strEditRegInfo;
            SocketOper2.Send(pwEditRegInfoOper, this.m_ip, this.m_port, 1, 1800000, 1800000);
        }
    }
}
