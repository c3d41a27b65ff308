/*
 * Sends a grid block analysis request for a grid code to the GIS server. It returns the raw reply
 * decoded as text with the system default code page, or null when the send yields nothing.
 */
using System.Text;

using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 网格块查询
    /// </summary>
    public class NetBlockAnlyClient : BaseClient
    {
        /// <summary>
        /// 网格块查询
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="port"></param>
        public NetBlockAnlyClient(string serverIP, int port)
            : base(serverIP, port)
        {

        }
        /// <summary>
        /// 网格块查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="strNetName"></param>
        /// <returns></returns>
        public string GetNetBlockAnlyClient(string mapServerName, string strNetName)
        {
            // The map name is stored in the shared m_serverName field first, because the private
            // overload reads it from there rather than taking it as an argument.
            m_serverName = mapServerName;
            byte[] buffer = GetNetBlockAnlyClient(strNetName);
            if (buffer == null)
            {
                return null;
            }
            else
            {
                string resultXML = System.Text.Encoding.Default.GetString(buffer);
                return resultXML;
            }
        }

        /// <summary>
        /// 网格块查询
        /// </summary>
        /// <param name="strNetName">网格编码</param>
        /// <returns></returns>
        private byte[] GetNetBlockAnlyClient(string strNetName)
        {
            PwNetBlockAnlyOper anlyOper = new PwNetBlockAnlyOper();
            anlyOper.strNetName = strNetName;
            anlyOper.opName = "GVP_AreaAnly.NetBlockAnly";
            anlyOper.mapName = m_serverName;
            anlyOper.IP = m_ip;
            // SocketOper2.Send is called without extra arguments here, and its reply bytes are
            // passed back unchanged.
            return SocketOper2.Send(anlyOper, m_ip, m_port);
        }
    }
}
