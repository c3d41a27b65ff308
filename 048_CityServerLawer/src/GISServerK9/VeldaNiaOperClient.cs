/*
 * Sends pressure-break analyses to a remote GIS server and sorts the replies into a fixed set of
 * result categories. Each analysis has three methods. One builds a request and parses the reply
 * into IncidentResult lists. One sets bIsExport to 1 and returns the reply bytes unparsed. A
 * public byte-level method sets the operation name and m_clientIP and calls SocketOper2.Send.
 * Requests always go to the m_ip and m_port chosen by a constructor; the MapServiceInfo passed to
 * each method supplies only the map name and the layer details used to label results.
 */
using System;
using System.Collections.Generic;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.VeldaNiaOper;

namespace CityServer.Lawer.GISServerK9 {
    public class VeldaNiaOperClient : BaseClient {
        public VeldaNiaOperClient(string serverIP, int port)
            : base(serverIP, port) {
        }

        public VeldaNiaOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP) {
        }

        /// <summary>
        /// The server name is resolved to an address and port through GISServerK9ClientUtils, and a
        /// null IP stops construction. Unlike HitDetectOperClient, the client IP is taken as given
        /// rather than looked up.
        /// </summary>
        public VeldaNiaOperClient(string serverName, string clientIP) {
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null) {
                throw new ArgumentException("serverName");
            }
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            m_clientIP = clientIP;
        }

        /// <summary>
        /// The MapServiceInfo is read here only for its address and is not stored, so each analysis
        /// method takes the service again as a parameter.
        /// </summary>
        public VeldaNiaOperClient(MapServiceInfo server, string clientIP) {
            m_ip = server.GetGISServerIP();
            if (m_ip == null) {
                throw new ArgumentException("serverName");
            }
            m_port = server.GetGISServerPort();
            m_clientIP = clientIP;
        }

        // 巡线员专家分析-压力破坏性分析
        public List<IncidentResult> PressBreakAnly(MapServiceInfo server, MapPoint breakPoint, int layerId,
                                                   int objectId, string invalidateValves) {
            // Ten categories are created up front with indices 0 to 9 through CivFeatureMetaType,
            // so a successful call returns all ten, including any that receive no results.
            List<IncidentResult> results = new List<IncidentResult>();
            for (int i = 0; i < 10; i++) {
                results.Add(new IncidentResult {
                                                   civFeatureMetaType = CivFeatureMetaType.GetPressBreakAnlyMetaType(i),
                                                   civFeatureMetaTypeName =
                                                       CivFeatureMetaType.GetPressBreakAnlyMetaTypeName(i),
                                                   resultList = new List<QueryIdsResult>()
                                               });
            }
            // bIsExport is 0 here and 1 in PressBreakAnly_ExportXls. Only this variant reads the
            // reply as text.
            PwPressAnlyOpr pwPressAnlyOpr = new PwPressAnlyOpr {
                                                                   mapName = server.mapName,
                                                                   nLayerID = layerId,
                                                                   pntDot = D_Dot.fromMapPoint(breakPoint),
                                                                   nOID = objectId,
                                                                   strInvalidValves = invalidateValves,
                                                                   bIsExport = 0
                                                               };
            byte[] data = PressBreakAnly(pwPressAnlyOpr);
            string str = System.Text.Encoding.Default.GetString(data);
            string[] elements = str.Split('#');
            // Reply element i fills category i. Elements past index 9 are ignored, and missing or
            // empty elements leave their category with an empty resultList.
            for (int i = 0; i < 10; i++) {
                if (i >= elements.Length || String.IsNullOrEmpty(elements[i])) {
                    continue;
                }
                // Within a category, '|' separates layers and each layer is "layerId:id,id,...".
                // Example: "2:10,11|4:7" adds two QueryIdsResult entries, layer 2 with objects
                // [10, 11] and layer 4 with [7].
                string[] fields = elements[i].Split('|');
                foreach (string field in fields) {
                    string[] item = field.Split(':');
                    QueryIdsResult queryIdsResult = new QueryIdsResult();
                    queryIdsResult.layerId = int.Parse(item[0]);
                    // The layer id is looked up on the server passed in, not on the address this
                    // client sends to, to fill in the layer name and relationships.
                    LayerDetails layerDetails = server.GetLayerDetails(queryIdsResult.layerId);
                    queryIdsResult.relationships = layerDetails.relationships;
                    queryIdsResult.layerName = layerDetails.name;
                    queryIdsResult.objectIds = new List<int>();
                    // Ids are parsed with int.Parse, so a non-numeric id throws and the whole call
                    // fails with no partial results returned.
                    string[] objectIds = item[1].Split(',');
                    foreach (string objId in objectIds) {
                        queryIdsResult.objectIds.Add(int.Parse(objId));
                    }
                    results[i].resultList.Add(queryIdsResult);
                }
            }

            return results;
        }

        // 巡线员专家分析-压力破坏性分析[导出Excel]
        public byte[] PressBreakAnly_ExportXls(MapServiceInfo server, MapPoint breakPoint, int layerId, int objectId,
                                               string invalidateValves) {
            PwPressAnlyOpr pwPressAnlyOpr = new PwPressAnlyOpr {
                                                                   mapName = server.mapName,
                                                                   nLayerID = layerId,
                                                                   pntDot = D_Dot.fromMapPoint(breakPoint),
                                                                   nOID = objectId,
                                                                   strInvalidValves = invalidateValves,
                                                                   bIsExport = 1
                                                               };
            // The export reply is handed back as raw bytes, and the caller decides how to use
            // them.
            return PressBreakAnly(pwPressAnlyOpr);
        }

        /// <summary>
        /// Public so a caller can send a request it built itself. The opName and IP already on the
        /// passed object are overwritten.
        /// </summary>
        public byte[] PressBreakAnly(PwPressAnlyOpr pwPressAnlyOpr) {
            pwPressAnlyOpr.opName = "GVP_VeldaNiaOper.PressBreakAnly";
            pwPressAnlyOpr.IP = m_clientIP;

            return SocketOper2.Send(pwPressAnlyOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        // 巡线员专家分析-低压破坏性分析
        public List<IncidentResult> LowPressBreakAnly(MapServiceInfo server, MapPoint breakPoint, int layerId,
                                                      int objectId, string invalidateValves) {
            // Nine categories use the same CivFeatureMetaType getters as PressBreakAnly, with
            // indices 0 to 8, so its tenth category has no counterpart here.
            List<IncidentResult> results = new List<IncidentResult>();
            for (int i = 0; i < 9; i++) {
                results.Add(new IncidentResult {
                                                   civFeatureMetaType = CivFeatureMetaType.GetPressBreakAnlyMetaType(i),
                                                   civFeatureMetaTypeName =
                                                       CivFeatureMetaType.GetPressBreakAnlyMetaTypeName(i),
                                                   resultList = new List<QueryIdsResult>()
                                               });
            }
            PwLowPressAnlyOpr pwLowPressAnlyOpr = new PwLowPressAnlyOpr {
                                                                            mapName = server.mapName,
                                                                            nLayerID = layerId,
                                                                            pntDot = D_Dot.fromMapPoint(breakPoint),
                                                                            nOID = objectId,
                                                                            strInvalidValves = invalidateValves,
                                                                            bIsExport = 0
                                                                        };
            byte[] data = LowPressBreakAnly(pwLowPressAnlyOpr);
            string str = System.Text.Encoding.Default.GetString(data);
            string[] elements = str.Split('#');
            // Same parsing as PressBreakAnly: element i fills category i. Elements past index 8
            // are dropped, and empty ones leave their category empty.
            for (int i = 0; i < 9; i++) {
                if (i >= elements.Length || String.IsNullOrEmpty(elements[i])) {
                    continue;
                }

                // Example: "5:3|6:8,9" gives layer 5 with [3] and layer 6 with [8, 9], both added
                // to category i.
                string[] fields = elements[i].Split('|');
                foreach (string field in fields) {
                    string[] item = field.Split(':');
                    QueryIdsResult queryIdsResult = new QueryIdsResult();
                    queryIdsResult.layerId = int.Parse(item[0]);
                    LayerDetails layerDetails = server.GetLayerDetails(queryIdsResult.layerId);
                    queryIdsResult.relationships = layerDetails.relationships;
                    queryIdsResult.layerName = layerDetails.name;
                    queryIdsResult.objectIds = new List<int>();
                    string[] objectIds = item[1].Split(',');
                    foreach (string objId in objectIds) {
                        queryIdsResult.objectIds.Add(int.Parse(objId));
                    }
                    results[i].resultList.Add(queryIdsResult);
                }
            }

            return results;
        }

        // 巡线员专家分析-低压破坏性分析[导出Excel] 有无效阀门信息的
        public byte[] LowPressBreakAnly_ExportXls(MapServiceInfo server, MapPoint breakPoint, int layerId,
                                                  int objectId, string invalidateValves) {
            // Same request as LowPressBreakAnly except bIsExport is 1, and the reply bytes are
            // returned without parsing.
            PwLowPressAnlyOpr pwLowPressAnlyOpr = new PwLowPressAnlyOpr {
                                                                            mapName = server.mapName,
                                                                            nLayerID = layerId,
                                                                            pntDot = D_Dot.fromMapPoint(breakPoint),
                                                                            nOID = objectId,
                                                                            strInvalidValves = invalidateValves,
                                                                            bIsExport = 1
                                                                        };
            return LowPressBreakAnly(pwLowPressAnlyOpr);
        }

        /// <summary>
        /// Public and overwrites opName and IP on the caller's request, like
        /// PressBreakAnly(PwPressAnlyOpr).
        /// </summary>
        public byte[] LowPressBreakAnly(PwLowPressAnlyOpr pwLowPressAnlyOpr) {
            pwLowPressAnlyOpr.opName = "GVP_VeldaNiaOper.LowPressBreakAnly";
            pwLowPressAnlyOpr.IP = m_clientIP;

            return SocketOper2.Send(pwLowPressAnlyOpr, m_ip, m_port, 1, 1800000, 1800000);
        }

        // 巡线员专家分析-多点压力破坏性分析
        public List<IncidentResult> MutPntPressBreakAnly(MapServiceInfo server, string breakLineInfo) {
            // Nine categories, matching LowPressBreakAnly and built with the same getters for
            // indices 0 to 8.
            List<IncidentResult> results = new List<IncidentResult>();
            for (int i = 0; i < 9; i++) {
                results.Add(new IncidentResult {
                                                   civFeatureMetaType = CivFeatureMetaType.GetPressBreakAnlyMetaType(i),
                                                   civFeatureMetaTypeName =
                                                       CivFeatureMetaType.GetPressBreakAnlyMetaTypeName(i),
                                                   resultList = new List<QueryIdsResult>()
                                               });
            }
            // The request carries only the map name and breakLineInfo, which is passed through
            // unchanged. Layer, object id, point and invalid-valve fields are not set here.
            PwMutPressAnlyOpr pwMutPressAnlyOpr = new PwMutPressAnlyOpr {
                                                                            mapName = server.mapName,
                                                                            strBreakInfo = breakLineInfo
                                                                        };
            byte[] data = MutPntPressBreakAnly(pwMutPressAnlyOpr);
            string str = System.Text.Encoding.Default.GetString(data);
            string[] elements = str.Split('#');
            // The same per-category parse follows: '#' between categories, '|' between layers, ':'
            // before the comma-separated object ids.
            for (int i = 0; i < 9; i++) {
                if (i >= elements.Length || String.IsNullOrEmpty(elements[i])) {
                    continue;
                }

                string[] fields = elements[i].Split('|');
                foreach (string field in fields) {
                    string[] item = field.Split(':');
                    QueryIdsResult queryIdsResult = new QueryIdsResult();
                    queryIdsResult.layerId = int.Parse(item[0]);
                    // Each layer id in the reply must be known to the server passed in, since its
                    // name and relationships come from there.
                    LayerDetails layerDetails = server.GetLayerDetails(queryIdsResult.layerId);
                    queryIdsResult.relationships = layerDetails.relationships;
                    queryIdsResult.layerName = layerDetails.name;
                    queryIdsResult.objectIds = new List<int>();
                    string[] objectIds = item[1].Split(',');
                    foreach (string objId in objectIds) {
                        queryIdsResult.objectIds.Add(int.Parse(objId));
                    }
                    results[i].resultList.Add(queryIdsResult);
                }
            }

            return results;
        }

        // 巡线员专家分析-压力破坏性分析[导出Excel] 多点压力破坏性分析
        public byte[] MutPntPressBreakAnly_ExportXls(MapServiceInfo server, string breakLineInfo) {
            // Builds the same request as MutPntPressBreakAnly with bIsExport set to 1 and returns
            // the raw reply bytes.
            PwMutPressAnlyOpr pwMutPressAnlyOpr = new PwMutPressAnlyOpr {
                                                                            mapName = server.mapName,
                                                                            strBreakInfo = breakLineInfo,
                                                                            bIsExport = 1
                                                                        };
            return MutPntPressBreakAnly(pwMutPressAnlyOpr);
        }

        public byte[] MutPntPressBreakAnly(PwMutPressAnlyOpr pwMutPressAnlyOpr) {
            // This operation name is what sets the multi-point analysis apart from the
            // single-point ones on the server side.
            pwMutPressAnlyOpr.opName = "GVP_VeldaNiaOper.MutPntPressBreakAnly";
            pwMutPressAnlyOpr.IP = m_clientIP;
            return SocketOper2.Send(pwMutPressAnlyOpr, m_ip, m_port, 1, 1800000, 1800000);
        }
    }
}
