/*
 * Runs collision and depth analyses on a remote GIS server and turns the server's '#'-separated
 * text replies into lists. Each public method builds a request object that carries the map name
 * from m_server. It then passes the request to a private overload of the same name, which sets the
 * operation name and client IP and sends it with SocketOper2.Send to m_ip and m_port. The public
 * method then decodes the returned bytes. A constructor must fill m_server, m_ip, m_port and
 * m_clientIP first, because every request reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.HitDetectOper;

namespace CityServer.Lawer.GISServerK9 {
    public class HitDetectOperClient : BaseClient {
        public HitDetectOperClient(MapServiceInfo server) {
            m_server = server;
            m_ip = server.GetGISServerIP();
            // A null IP means no server address was found for this service, so construction stops
            // here with ArgumentException before the port or client IP are read.
            if (m_ip == null) {
                throw new ArgumentException("serverName");
            }
            m_port = server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        public HitDetectOperClient(string serverName) {
            // Resolves the name to a MapServiceInfo first. The rest matches the other constructor,
            // so both leave the client in the same state.
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);
            m_ip = m_server.GetGISServerIP();
            if (m_ip == null) {
                throw new ArgumentException("serverName");
            }
            m_port = m_server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        /// <summary>
        /// 获取碰撞项目列表
        /// </summary>
        public List<String> GetHitDetectRulInfo(Int32 hitType) {
            PwGetHitDeteceRuleItemOper pwGetHitDeteceRuleItemOper = new PwGetHitDeteceRuleItemOper {
                                                                                                       mapName =
                                                                                                           m_server.
                                                                                                               mapName,
                                                                                                       nHitType =
                                                                                                           hitType
                                                                                                   };
            byte[] Buf = GetHitDetectRulInfo(pwGetHitDeteceRuleItemOper);
            // The reply is decoded with Encoding.Default, so the server's text must be in the
            // platform's default encoding. An empty reply splits into one empty string, so the
            // caller then gets a one-item list holding "" rather than an empty list.
            String str = System.Text.Encoding.Default.GetString(Buf);
            String[] elements = str.Split('#');
            return elements.ToList();
        }

        /// <summary>
        /// 获取碰撞项目列表
        /// </summary>
        private byte[] GetHitDetectRulInfo(PwGetHitDeteceRuleItemOper pwGetHitDeteceRuleItemOper) {
            // The opName string picks the operation on the server. It is set here and not by the
            // caller, so the public method can only ever send this operation.
            pwGetHitDeteceRuleItemOper.opName = "GVP_HitDetectOper.GetHitDetectRulInfo";
            pwGetHitDeteceRuleItemOper.IP = m_clientIP;

            return SocketOper2.Send(pwGetHitDeteceRuleItemOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// 碰撞分析
        /// </summary>
        public List<Dictionary<String, Object>> HitDetect(Int32 hitType, String ruleName, Geometry geometry) {
            // The query type is taken from the geometry before its kind is checked, so it is
            // computed even for geometries that are rejected below.
            int nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            PwHitDeteceOper pwHitDeteceOper = new PwHitDeteceOper {
                                                                      mapName = m_server.mapName,
                                                                      nGeomType = nGeomType,
                                                                      nHitType = hitType,
                                                                      strRuleName = ruleName
                                                                  };
            // Only an Extent (sent as rect) or a Polygon (sent as a point list) is accepted. Any
            // other geometry throws before anything is sent.
            if (geometry is Extent) {
                pwHitDeteceOper.rect = D_Rect.fromExtent(geometry as Extent);
            } else if (geometry is Polygon) {
                pwHitDeteceOper.pPolyXY = new List<D_Dot>();
                var polygon = geometry as Polygon;
                // Only the polygon's first ring is sent. Each item in it is one point, with x at
                // index 0 and y at index 1, and nPolyLen gives the point count. Example:
                // [[0,0],[10,0],[10,10]] gives three D_Dot values and nPolyLen 3.
                foreach (var ring in polygon.rings[0]) {
                    pwHitDeteceOper.pPolyXY.Add(new D_Dot {
                                                              x = ring[0],
                                                              y = ring[1]
                                                          });
                }
                pwHitDeteceOper.nPolyLen = pwHitDeteceOper.pPolyXY.Count;
            } else {
                throw new Exception("该功能暂时不支持这类区域的查询分析");
            }
            byte[] Buf = HitDetect(pwHitDeteceOper);
            String str = System.Text.Encoding.Default.GetString(Buf);
            String[] elements = str.Split('#');
            var list = new List<Dictionary<String, Object>>();
            // An empty reply splits to a single "" and skips the loop, giving an empty list.
            if (elements != null && elements[0] != "") {
                for (int i = 0; i < elements.Length; i++) {
                    var dict = new Dictionary<String, Object>();
                    // Each record has four comma-separated fields: "layer:object" of the first
                    // feature, "layer:object" of the second, the rule, and the value. Example:
                    // "3:101,5:202,R1,0.5" gives layerId0 3, objectId0 101, layerId1 5 and
                    // objectId1 202. It also gives 描述 "<name of layer 3>:101 - <name of layer
                    // 5>:202", 规则 "R1", and 值 "0.5", which stays a string.
                    String[] fields = elements[i].Split(',');
                    String[] layerIdAndObjectId = fields[0].Split(':');
                    dict.Add("layerId0", Int32.Parse(layerIdAndObjectId[0]));
                    dict.Add("objectId0", Int64.Parse(layerIdAndObjectId[1]));
                    // Layer names come from m_server.GetLayerDetails, so every layer id in the
                    // reply has to be one the service knows.
                    String description =
                        m_server.GetLayerDetails(Int32.Parse(layerIdAndObjectId[0])).name + ":" + layerIdAndObjectId[1] +
                        " - ";
                    layerIdAndObjectId = fields[1].Split(':');
                    dict.Add("layerId1", Int32.Parse(layerIdAndObjectId[0]));
                    dict.Add("objectId1", Int64.Parse(layerIdAndObjectId[1]));
                    description +=
                        m_server.GetLayerDetails(Int32.Parse(layerIdAndObjectId[0])).name + ":" + layerIdAndObjectId[1];
                    dict.Add("描述", description);
                    dict.Add("规则", fields[2]);
                    dict.Add("值", fields[3]);
                    list.Add(dict);
                }
            }
            return list;
        }

        private byte[] HitDetect(PwHitDeteceOper pwHitDeteceOper) {
            pwHitDeteceOper.opName = "GVP_HitDetectOper.HitDetect";
            pwHitDeteceOper.IP = m_clientIP;

            return SocketOper2.Send(pwHitDeteceOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// 埋深分析
        /// </summary>
        public List<Dictionary<String, Object>> DeepDetec(Int32 hitType, String ruleName, Geometry geometry) {
            // Builds the same request as HitDetect and applies the same Extent/Polygon rule. Only
            // the operation name and the reply format differ.
            int nGeomType = GISServerK9ClientUtils.GetQueryTypeFromGeometry(geometry);
            PwHitDeteceOper pwHitDeteceOper = new PwHitDeteceOper {
                                                                      mapName = m_server.mapName,
                                                                      nGeomType = nGeomType,
                                                                      nHitType = hitType,
                                                                      strRuleName = ruleName
                                                                  };
            if (geometry is Extent) {
                pwHitDeteceOper.rect = D_Rect.fromExtent(geometry as Extent);
            } else if (geometry is Polygon) {
                pwHitDeteceOper.pPolyXY = new List<D_Dot>();
                var polygon = geometry as Polygon;
                foreach (var ring in polygon.rings[0]) {
                    pwHitDeteceOper.pPolyXY.Add(new D_Dot {
                                                              x = ring[0],
                                                              y = ring[1]
                                                          });
                }
                pwHitDeteceOper.nPolyLen = pwHitDeteceOper.pPolyXY.Count;
            } else {
                throw new Exception("该功能暂时不支持这类区域的查询分析");
            }
            byte[] Buf = DeepDetec(pwHitDeteceOper);
            String str = System.Text.Encoding.Default.GetString(Buf);
            String[] elements = str.Split('#');
            var list = new List<Dictionary<String, Object>>();
            if (elements != null && elements[0] != "") {
                for (int i = 0; i < elements.Length; i++) {
                    var dict = new Dictionary<String, Object>();
                    // Here each record is "layer,object,rule,value", with one feature instead of a
                    // pair. Example: "3,101,R2,1.2" gives layerId 3, objectId 101, 图层 the name of
                    // layer 3, 规则 "R2" and 值 "1.2".
                    String[] fields = elements[i].Split(',');
                    dict.Add("layerId", Int32.Parse(fields[0]));
                    dict.Add("objectId", Int64.Parse(fields[1]));
                    dict.Add("图层", m_server.GetLayerDetails(Int32.Parse(fields[0])).name);
                    dict.Add("规则", fields[2]);
                    dict.Add("值", fields[3]);
                    list.Add(dict);
                }
            }
            return list;
        }

        private byte[] DeepDetec(PwHitDeteceOper pwHitDeteceOper) {
            // Same send path as the other private overloads; only this operation name sets it
            // apart from HitDetect.
            pwHitDeteceOper.opName = "GVP_HitDetectOper.DeepDetec";
            pwHitDeteceOper.IP = m_clientIP;
            return SocketOper2.Send(pwHitDeteceOper, m_ip, m_port, 1, 1800000, 1800000);
        }
    }
}
