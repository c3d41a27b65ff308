/*
 * Sends a topology-degree check request for one feature to a GIS server over a socket and turns
 * the reply into a list of results. The constructor resolves the map service by name and stores
 * its IP, port and the caller's IP in inherited fields, which TopoDegreeCheck then reads. The
 * reply text is split on '#' into a point section and a line section. Each section is split on '|'
 * and each entry on ':', and each accepted entry becomes one TopoDegreeCheckResult whose geometry
 * GetGeometry builds from a points string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;
using CityServer.Lawer.GISServerK9.supportClasses.QueryOper;
using CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper;

namespace CityServer.Lawer.GISServerK9
{
    //拓扑校验客户端
    public class TopoDegreeCheckClient : BaseClient
    {
        //构造函数，服务名
        public TopoDegreeCheckClient(string serverName)
        {
            // The map service found here supplies both the endpoint and, later, the map name sent
            // with each request.
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            // A null IP stops construction with an exception before the port or client IP is read.
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        /// <summary>
        /// mapServerName is not read, because the map name comes from the service resolved in the
        /// constructor. A null or empty reply, or an empty point section, yields an empty list
        /// rather than null.
        /// </summary>
        public List<TopoDegreeCheckResult> TopoDegreeCheck(string mapServerName, long nLayerId, long nOID, int nLevel)
        {
            PwTopoDegreeCheckOper brefOpr = new PwTopoDegreeCheckOper() { mapName = m_server.mapName, nLayerID = nLayerId, nOID = nOID, nLevel = nLevel };
            brefOpr.opName = "GVP_HitDetectOper.CheckTopoDegree";
            brefOpr.IP = m_clientIP;
            brefOpr.mapName = m_server.mapName;

            byte[] returnByte = SocketOper2.Send(brefOpr, m_ip, m_port, 1, 1800000, 1800000);
            List<TopoDegreeCheckResult> ret = new List<TopoDegreeCheckResult>();
            if (returnByte == null)
            {
                return ret;
            }

            string returnstr = Encoding.Default.GetString(returnByte);
            if (string.IsNullOrEmpty(returnstr))
            {
                return ret;
            }

            // Section 0 holds point results and section 1 holds line results. When section 0 is
            // empty, the line section is not examined either.
            string[] recall = returnstr.Split('#');
            if(string.IsNullOrEmpty(recall[0]))
            {
                return ret;
            }

            // Each point entry has the form 'level:points', so an entry '3:P' gives nLevel 3 and a
            // point geometry built from P.
            string[] recallPoint = recall[0].Split('|');
            for (int i = 0; i < recallPoint.Length; i++)
            {
                if (string.IsNullOrEmpty(recallPoint[i]))
                {
                    continue;
                }
                string[] strPoints = recallPoint[i].Split(':');
                // An entry with any empty ':' part is skipped whole, so 'level:' or ':points'
                // never reaches Convert.ToInt32 or GetGeometry.
                bool bPoint = true;
                for (int j = 0; j < strPoints.Length; j++)
                {
                    if (string.IsNullOrEmpty(strPoints[j]))
                    {
                        bPoint = false;
                        break;
                    }
                }
                if (!bPoint)
                {
                    continue;
                }
                TopoDegreeCheckResult topoDegreeCheckResult = new TopoDegreeCheckResult();
                topoDegreeCheckResult.nLevel = Convert.ToInt32(strPoints[0]);
                GetGeometry(topoDegreeCheckResult, strPoints[1], "point");
                ret.Add(topoDegreeCheckResult);
            }

            if(string.IsNullOrEmpty(recall[1]))
            {
                return ret;
            }

            // Line entries carry no level: only the first ':' part is used as the geometry, and
            // nLevel keeps its default value.
            string[] recallLine = recall[1].Split('|');
            for (int i = 0; i < recallLine.Length; i++)
            {
                if (string.IsNullOrEmpty(recallLine[i]))
                {
                    continue;
                }
                string[] strLines = recallLine[i].Split(':');
                bool bLine = true;
                for (int j = 0; j < strLines.Length; j++)
                {
                    if (string.IsNullOrEmpty(strLines[j]))
                    {
                        bLine = false;
                        break;
                    }
                }
                if (!bLine)
                {
                    continue;
                }
                TopoDegreeCheckResult topoDegreeCheckResult = new TopoDegreeCheckResult();
                GetGeometry(topoDegreeCheckResult, strLines[0], "line");
                ret.Add(topoDegreeCheckResult);
            }

            return ret;
        }

        /// <summary>
        /// Maps the short names 'point' and 'line' to the civGeometry type names, and passes any
        /// other string through unchanged. It stores the name on the result and then converts the
        /// points string. Exceptions are swallowed, so the caller still adds a result whose
        /// geometryType is set but whose geometry keeps its default.
        /// </summary>
        private void GetGeometry(TopoDegreeCheckResult topoDegreeCheckResult,string strGeometry,string geometryType)
        {
            try
            {
                if (geometryType == "point")
                {
                    geometryType = "civGeometryPoint";
                }
                else if (geometryType == "line")
                {
                    geometryType = "civGeometryPolyline";
                }
                topoDegreeCheckResult.geometryType = geometryType;
                topoDegreeCheckResult.geometry = GISServerK9ClientUtils.XYPoints2Geometry(strGeometry, geometryType);
            }
            catch
            {
            }
        }
    }
}
