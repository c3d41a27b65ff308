/*
 * Client for the GIS server's duplicate-value check on one field of one layer. The constructor
 * resolves the named map service into an address and port, and it also records the local client
 * IP. The check sends one request and turns the '|'-separated reply into a list, with a single
 * "ERROR" entry when the reply is empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using CityServer.DataTypes;
using System.Data;
using CityServer.Lawer.GISServerK9.supportClasses;

using CityServer.Lawer.GISServerK9.supportClasses.QueryOper;

using CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper;
using CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper;
namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 字段重复值检查
    /// </summary>
    public class CheckRepeatValueClient : BaseClient
    {
        /// <summary>
        /// 构造函数，传入服务名称获取IP和端口号
        /// </summary>
        /// <param name="serverName">服务器名称</param>
        public CheckRepeatValueClient(string serverName)
        {
            // The service is looked up by name; its IP must be non-null or the constructor throws.
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        /// <summary>
        ///重复值查找
        /// </summary>
        /// <param name="strMapName">地图名</param>
        /// <param name="nlayerId">图层ID</param>
        /// <param name="strFieldName">字段名</param>
        /// <returns></returns>
        public List<string> CheckRepeatValue(string strMapName, int nlayerId, string strFieldName)
        {
            PwNullValueCheckOper oper = new PwNullValueCheckOper
            {
                mapName = this.m_server.mapName,
                nLayerID = nlayerId,
                strFldName = strFieldName,
            };
            oper.opName = "GVP_HitDetectOper.CheckRepeatValue";
            oper.IP = m_clientIP;
            // This assignment replaces the map name set in the initializer, so strMapName is what
            // the server receives.
            oper.mapName = strMapName;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            String xmlstr = System.Text.Encoding.Default.GetString(data);

            List<string> results = new List<string>();
            // An empty reply is reported as a one-element list holding "ERROR", not as an empty
            // list.
            if (xmlstr == string.Empty)
            {
                results.Add("ERROR");
                return results;
            }
            // Split keeps empty entries, so "a||b" gives "a", "", "b".
            string[] rValues = xmlstr.Split(new char[] { '|' });
            foreach (string item in rValues)
            {
                results.Add(item);
            }
            return results;
        }
    }
}
