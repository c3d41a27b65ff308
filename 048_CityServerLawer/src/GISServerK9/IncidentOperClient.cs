/*
 * Sends pipe-burst analysis requests to a remote GIS server and turns the replies into
 * per-category lists of layer object IDs. Most public methods fill a request object with the map
 * name, layer IDs, a location or feature, and valve options, then hand it to a private sender that
 * adds the operation name and m_clientIP and ships it with SocketOper2. The reply text is split on
 * '#' into one segment per facility category, and each segment is parsed into IncidentResult
 * entries whose layers are resolved against the map service. IncidentOper2 and the two-argument
 * IncidentOperNew use an older XML path through SocketOper, which splits a PwReturn status header
 * from the payload instead. Requests use the m_ip and m_port set at construction, except the
 * scene-picture method, which reads its address from the service and saves the image as a PNG in a
 * temp folder.
 */
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.GISServerClientV2;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.IncidentOper;
using NServiceKit.Redis;
using XmlSerialization = CityServer.Lawer.GISServerK9.supportClasses.XmlSerialization;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using System.IO;
using System.Drawing;

#region namespace
namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// 这个类提供爆管分析的服务
    /// </summary>
    public class IncidentOperClient : BaseClient
    {
        #region constructor
        /// <summary>
        /// Uses the given address directly, without the server-name lookup that the string-based
        /// constructors perform.
        /// </summary>
        public IncidentOperClient(string serverIP, int port)
            : base(serverIP, port)
        { }
        /// <summary>
        /// Passes clientIP on to the base constructor; every request later copies m_clientIP into
        /// its IP field.
        /// </summary>
        public IncidentOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        { }
        /// <summary>
        /// 通过查询缓存服务器得到处理对象的ip、端口后，以此创建客户端对象
        /// </summary>
        public IncidentOperClient(string serverName)
        {
            // Looks up the GIS server IP by name through GISServerK9ClientUtils; a null result
            // stops construction before the port is looked up.
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                // The exception message is the literal text serverName, not the value that was
                // passed in.
                throw new ArgumentException("serverName");
            }
            // This line runs only after an IP was found, so the port comes from the same
            // server-name lookup.
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
        }
        public IncidentOperClient(string serverName, string clientIP)
        {
            // Same lookup as the one-argument constructor; clientIP is stored only after both
            // parts of the address resolve.
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            m_clientIP = clientIP;
        }
        #endregion

        #region IncidentOper
        /// <summary>
        /// 爆管分析
        /// </summary>
        public void IncidentOper()
        { }
        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <returns>分析结果字符串</returns>
        public string IncidentOper2(PwAccidentOpr pwAccidentOpr)
        {
            // A null request returns null, the same value used below for every rejected reply.
            if (pwAccidentOpr == null)
            {
                return null;
            }
            // The operation name and client IP are written into the caller's object, so the
            // request passed in is modified.
            pwAccidentOpr.opName = "GVP_IncidentOper.IncidentOper";
            pwAccidentOpr.IP = m_clientIP;

            SocketOper so = new SocketOper();
            // Older transport: the request is XML-serialized and sent with SocketOper, with both
            // timeout arguments set to 1800000; the reply is read as header#payload and may end in
            // a zero byte.
            byte[] returnBytes = so.Send(XmlSerialization.SerializerXml(pwAccidentOpr), m_ip, m_port, 1800000, 1800000);
            #region 接收数据
            // A reply shorter than 10 bytes counts as failed, which also keeps the returnBytes[len
            // - 1] read below in range.
            if (returnBytes == null || returnBytes.Length < 10)
            {
                return null;
            }
            #endregion

            #region 接收数据
            else
            {
                int i = 0;
                int len = returnBytes.Length;
                // One trailing zero byte is left out of the '#' scan and out of the payload
                // length.
                if (returnBytes[len - 1] == 0)
                {
                    len--;
                }
                // Finds the first '#'; if there is none, i ends equal to len and the whole reply
                // is treated as the header.
                while (i < len)
                {
                    if (returnBytes[i] == '#')
                    {
                        break;
                    }
                    i++;
                }
                // The bytes before '#' are the XML of a PwReturn status object.
                byte[] pwReturnBytes = new byte[i];
                Array.Copy(returnBytes, 0, pwReturnBytes, 0, i);
                object obj = XmlSerialization.DeserializerXml(pwReturnBytes, typeof(PwReturn));
                if (obj == null)
                {
                    return null;
                }
                int pwReturnFlag = (obj as PwReturn).flag;
                // Only a flag of 1 counts as success; any other value returns null without reading
                // the payload.
                if (pwReturnFlag != 1)
                {
                    return null;
                }
                // Steps past '#', and len becomes the payload byte count. Example: 20 bytes ending
                // in 0 give len 19; with '#' at index 12 the header is bytes 0-11, i becomes 13
                // and len 6, so bytes 13-18 are decoded. With no '#', i becomes 20 and len -1,
                // which fails the check below.
                ++i;
                len -= i;
                // A payload of fewer than 3 bytes is treated as no result.
                if (len < 3)
                {
                    return null;
                }
                // Decoded with Encoding.Default, so the text depends on the platform's default
                // encoding.
                return Encoding.Default.GetString(returnBytes, i, len);
            }
            #endregion
        }

        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <returns>分析结果字符串</returns>
        public string IncidentOperNew(PwAccidentOpr pwAccidentOpr, bool invalidate)
        {
            // Repeats IncidentOper2's request and reply handling step by step, differing only in
            // the operation name set below.
            if (pwAccidentOpr == null)
            {
                return null;
            }
            pwAccidentOpr.opName = "GVP_IncidentOper.IncidentOperNew";
            pwAccidentOpr.IP = m_clientIP;

            SocketOper so = new SocketOper();
            byte[] returnBytes = so.Send(XmlSerialization.SerializerXml(pwAccidentOpr), m_ip, m_port, 1800000, 1800000);
            #region 接收数据
            if (returnBytes == null || returnBytes.Length < 10)
            {
                return null;
            }
            #endregion

            #region 接收数据
            else
            {
                // Same split at the first '#', same PwReturn flag check and same 3-byte payload
                // minimum as IncidentOper2; the worked example there applies unchanged.
                int i = 0;
                int len = returnBytes.Length;
                if (returnBytes[len - 1] == 0)
                {
                    len--;
                }
                while (i < len)
                {
                    if (returnBytes[i] == '#')
                    {
                        break;
                    }
                    i++;
                }
                byte[] pwReturnBytes = new byte[i];
                Array.Copy(returnBytes, 0, pwReturnBytes, 0, i);
                object obj = XmlSerialization.DeserializerXml(pwReturnBytes, typeof(PwReturn));
                if (obj == null)
                {
                    return null;
                }
                int pwReturnFlag = (obj as PwReturn).flag;
                if (pwReturnFlag != 1)
                {
                    return null;
                }
                ++i;
                len -= i;
                if (len < 3)
                {
                    return null;
                }
                return Encoding.Default.GetString(returnBytes, i, len);
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <returns>分析结果字符串</returns>
        public byte[] ExportMaintenanceMap(string mapName, List<LayerInfo> layers, string layerIds, MapPoint pntDot, Extent dRect, string invalidateValves, int isExact)
        {
            var incidentResults = new List<IncidentResult>();
            for (int j = 0; j < 10; j++)
            {
                incidentResults.Add(new IncidentResult()
                {
                    civFeatureMetaType = CivFeatureMetaType.GetIncidentOperMetaType(j),
                    civFeatureMetaTypeName = CivFeatureMetaType.GetIncidentOperMetaTypeName(j),
                    resultList = new List<QueryIdsResult>()
                });
            }

            // Builds an export request with bIsExport and nExportType both set to 1. The reply is
            // returned as raw bytes, without the '#' parsing that the other public methods apply.
            var pwAccidentOpr = new PwAccidentOpr();
            pwAccidentOpr.mapName = mapName;
            pwAccidentOpr.LayerIDs = layerIds;
            // Coordinates are copied field by field into the wire types D_Dot and D_Rect.
            pwAccidentOpr.pntDot = new D_Dot() { x = pntDot.x, y = pntDot.y };
            pwAccidentOpr.dRect = new D_Rect() { xmin = dRect.xmin, ymin = dRect.ymin, xmax = dRect.xmax, ymax = dRect.ymax };
            pwAccidentOpr.strExtPara = invalidateValves;
            pwAccidentOpr.IsExact = isExact;
            pwAccidentOpr.bIsExport = 1;
            pwAccidentOpr.nExportType = 1;

            // IncidentOperNew_export sends under the IncidentOperNew operation name but with the
            // SSSC_IncidentOperNew_export service code; whatever SocketOper2 returns, including
            // null, reaches the caller unchanged.
            var bytes = IncidentOperNew_export(pwAccidentOpr);
            return bytes;
        }
        /// <summary>
        /// 执行爆管分析
        /// </summary>
        /// <param name="pntDot">分析中心点</param>
        /// <param name="dRect">分析范围</param>
        /// <param name="invalidateValves">关阀信息</param>
        /// <param name="isExact">是否精确模式</param>
        /// <returns>各设施的ObjectId集合</returns>
        public List<IncidentResult> IncidentOperNew(MapServiceInfo server, MapPoint pntDot, Extent dRect, string invalidateValves, int isExact, int isOpenFlg, string barrier)
        {
            // An empty layerIDs string turns off the layer filter in the next overload, so all of
            // the service's GetJSLayerIds layers are sent.
            return IncidentOperNew(server, pntDot, dRect, invalidateValves, isExact, isOpenFlg, barrier, "");
        }

        public List<IncidentResult> IncidentOperNew(MapServiceInfo server, MapPoint pntDot, Extent dRect, string invalidateValves, int isExact, int isOpenFlg, string barrier, string layerIDs)
        {
            // Starts from the service's own layer ID list and, when the caller supplies one, keeps
            // only the IDs that appear in both.
            string LayerIds = server.GetJSLayerIds();
            if (!string.IsNullOrWhiteSpace(layerIDs))
            {
                // The intersection keeps the server's order and compares strings exactly. Example:
                // server '1,2,3,5' and layerIDs '5,2,9' give '2,5'; an entry with a stray space
                // such as ' 2' matches nothing. If nothing overlaps, LayerIds ends up empty.
                string[] arry = LayerIds.Split(',');
                string[] arry1 = layerIDs.Split(',');
                string tempArry = "";

                foreach (string item in arry)
                {
                    if (Array.IndexOf(arry1, item) > -1)
                    {
                        tempArry = tempArry + item + ",";
                    }
                }

                // Trim removes the trailing comma that the loop adds after each kept ID.
                LayerIds = tempArry.Trim(',');
            }

            // Unlike ExportMaintenanceMap, this request leaves bIsExport and nExportType alone and
            // sets IsOpenFlg and Barrier instead.
            var pwAccidentOpr = new PwAccidentOpr();
            pwAccidentOpr.mapName = server.mapName;
            pwAccidentOpr.LayerIDs = LayerIds;
            pwAccidentOpr.pntDot = new D_Dot() { x = pntDot.x, y = pntDot.y };
            pwAccidentOpr.dRect = new D_Rect() { xmin = dRect.xmin, ymin = dRect.ymin, xmax = dRect.xmax, ymax = dRect.ymax };
            pwAccidentOpr.strExtPara = invalidateValves;
            pwAccidentOpr.IsExact = isExact;
            pwAccidentOpr.IsOpenFlg = isOpenFlg;
            pwAccidentOpr.Barrier = barrier;
            // Calls the private one-argument IncidentOperNew, which sends through SocketOper2 with
            // the default service code, not the public XML-based overload above.
            var bytes = IncidentOperNew(pwAccidentOpr);
            // A missing or empty reply yields null rather than an empty result list.
            if (bytes == null ||
                bytes.Length < 1)
            {
                return null;
            }

            #region 解析返回结果字符串

            //返回结果的格式为：
            //layerName1:feature1,feature2,feature3|layerName2:feature4,feature5,feature6#layerName3:feature7,feature8#...#项目设施类型名称:项目设施Id#...

            //应该返回以下信息:
            //A_TWATER,A_PSTATION,A_OIL,A_GAS,A_HEATSUPPLY,A_AIRPORT
            //A_RESERVOIR,A_WATERWORKS,A_SEWAGEWORKS
            //A_VALVE

            string strIncidentResult = Encoding.Default.GetString(bytes);
            // Each '#'-separated segment holds one facility category, and
            // ResolveIncidentOperResult maps segment i to category i.
            var arrIncidentResult = strIncidentResult.Split(new char[] { '#' });

            return ResolveIncidentOperResult(server, arrIncidentResult);

            #endregion
        }

        /// <summary>
        /// Turns the split reply into 11 IncidentResult entries, one for each CivFeatureMetaType
        /// incident index from 0 to 10, each listing object IDs per layer.
        /// </summary>
        private List<IncidentResult> ResolveIncidentOperResult(MapServiceInfo server, string[] incidentResultStringArray)
        {
            #region 解析返回结果字符串

            //返回结果的格式为：
            //layerName1:feature1,feature2,feature3|layerName2:feature4,feature5,feature6#layerName3:feature7,feature8#...#项目设施类型名称:项目设施Id#...

            //应该返回以下信息:
            //A_TWATER,A_PSTATION,A_OIL,A_GAS,A_HEATSUPPLY,A_AIRPORT
            //A_RESERVOIR,A_WATERWORKS,A_SEWAGEWORKS
            //A_VALVE


            if (incidentResultStringArray == null || incidentResultStringArray.Length < 11)
            {
                // Fewer than 11 segments is an error; any segments after the eleventh are ignored.
                throw new Exception("GIS服务器返回的爆管结果项应该为11项，而不是" + incidentResultStringArray.Length.ToString() + "项");
            }

            var incidentResults = new List<IncidentResult>();
            // A slot is created for each of the 11 categories up front, so a category with no hits
            // still appears, with an empty resultList.
            for (int i = 0; i < 11; i++)
            {
                incidentResults.Add(new IncidentResult()
                {
                    civFeatureMetaType = CivFeatureMetaType.GetIncidentOperMetaType(i),
                    civFeatureMetaTypeName = CivFeatureMetaType.GetIncidentOperMetaTypeName(i),
                    resultList = new List<QueryIdsResult>()
                });
            }

            for (int i = 0; i < 11; i++)
            {
                // An empty segment, such as one between two adjacent '#', leaves that category
                // empty.
                if (string.IsNullOrEmpty(incidentResultStringArray[i]))
                {
                    continue;
                }

                // Within a segment, '|' separates layers, and each layer entry is name:ids.
                // Example: 'Pipe:1,2|3;7:9' gives the layer named Pipe with IDs 1 and 2, and the
                // layer whose id is 7 with ID 9.
                var arrLayerResultsString = incidentResultStringArray[i].Split(new char[] { '|' });
                foreach (string strLayerResultString in arrLayerResultsString)
                {
                    // Skips empty pieces, for example the one after a trailing '|'.
                    if (string.IsNullOrEmpty(strLayerResultString))
                    {
                        continue;
                    }
                    var layerResultArray = strLayerResultString.Split(new char[] { ':' });
                    var queryIdResult = new QueryIdsResult();
                    // The text before ':' names a layer by name or, when it contains ';', by the
                    // numeric id after the first ';'. If no layer in server.layers matches, Find
                    // returns null and reading .id throws, which ends the whole parse.
                    queryIdResult.layerId = server.layers.Find(l =>
                    {
                        if (layerResultArray[0].IndexOf(';') > -1)
                        {
                            return l.id.ToString() == layerResultArray[0].Split(';')[1];
                        }
                        else
                        {
                            return layerResultArray[0].IndexOf(';') == -1 && l.name == layerResultArray[0];
                        }
                    }).id;
                    // layerName comes from the layer details, not from the reply text, so it
                    // follows the service's naming even when the reply used the id form.
                    var layerDetails = server.GetLayerDetails(queryIdResult.layerId);
                    queryIdResult.relationships = layerDetails.relationships;
                    queryIdResult.layerName = layerDetails.name;
                    queryIdResult.objectIds = new List<int>();
                    // Each ID must parse as an int. An entry with nothing after ':' throws in
                    // int.Parse, and an entry with no ':' throws because index 1 does not exist.
                    var strFeatureIds = layerResultArray[1].Split(new char[] { ',' });
                    foreach (string strFeature in strFeatureIds)
                    {
                        queryIdResult.objectIds.Add(int.Parse(strFeature));
                    }
                    // The entry is added to the category slot that matches segment index i.
                    incidentResults[i].resultList.Add(queryIdResult);
                }
            }

            return incidentResults;
            #endregion
        }

        /// <summary>
        /// 执行爆管分析
        /// </summary>
        /// <param name="pntDot">分析中心点</param>
        /// <param name="dRect">分析范围</param>
        /// <param name="invalidateValves">关阀信息</param>
        /// <param name="isExact">是否精确模式</param>
        /// <returns>各设施的ObjectId集合</returns>
        public List<IncidentResult> IncidentOperNew(MapServiceInfo server, MapPoint pntDot, Extent dRect, string invalidateValves, int isExact, int isOpenFlg)
        {
            // Leaves barrier and the layer filter empty; the empty layerIDs makes the
            // eight-argument overload send all layers.
            return IncidentOperNew(server, pntDot, dRect, invalidateValves, isExact, isOpenFlg, "", "");
        }

        /// <summary>
        /// Variant that takes two points and two extents, the f and s pairs, instead of one of
        /// each. It sends all of the service's JS layer IDs under the _AKS operation and parses the
        /// reply with the shared 11-category resolver.
        /// </summary>
        public List<IncidentResult> IncidentOperNew_AKS(MapServiceInfo server, MapPoint fpntDot, MapPoint spntDot, Extent dfRect, Extent dsRect, string invalidateValves, int isExact, int isOpenFlg, string barrier)
        {
            var pwAccidentOpr = new PwAKSAccidentOpr();
            pwAccidentOpr.mapName = server.mapName;
            pwAccidentOpr.LayerIDs = server.GetJSLayerIds();
            pwAccidentOpr.fpntDot = new D_Dot() { x = fpntDot.x, y = fpntDot.y };
            pwAccidentOpr.spntDot = new D_Dot() { x = spntDot.x, y = spntDot.y };
            pwAccidentOpr.dfRect = new D_Rect() { xmin = dfRect.xmin, ymin = dfRect.ymin, xmax = dfRect.xmax, ymax = dfRect.ymax };
            pwAccidentOpr.dsRect = new D_Rect() { xmin = dsRect.xmin, ymin = dsRect.ymin, xmax = dsRect.xmax, ymax = dsRect.ymax };
            pwAccidentOpr.strExtPara = invalidateValves;
            pwAccidentOpr.IsExact = isExact;
            pwAccidentOpr.IsOpenFlg = isOpenFlg;
            pwAccidentOpr.Barrier = barrier;
            var bytes = IncidentOperNew_AKS(pwAccidentOpr);
            if (bytes == null ||
                bytes.Length < 1)
            {
                return null;
            }

            #region 解析返回结果字符串

            //返回结果的格式为：
            //layerName1:feature1,feature2,feature3|layerName2:feature4,feature5,feature6#layerName3:feature7,feature8#...#项目设施类型名称:项目设施Id#...

            //应该返回以下信息:
            //A_TWATER,A_PSTATION,A_OIL,A_GAS,A_HEATSUPPLY,A_AIRPORT
            //A_RESERVOIR,A_WATERWORKS,A_SEWAGEWORKS
            //A_VALVE

            string strIncidentResult = Encoding.Default.GetString(bytes);
            var arrIncidentResult = strIncidentResult.Split(new char[] { '#' });

            return ResolveIncidentOperResult(server, arrIncidentResult);

            #endregion
        }

        /// <summary>
        /// Variant that locates the incident by layer ID and object ID instead of by coordinates,
        /// and parses the reply itself with stricter rules than ResolveIncidentOperResult.
        /// </summary>
        public List<IncidentResult> IncidentOperNew_SH(MapServiceInfo server, long nLayerID, long nObjID, string invalidateValves, int isExact, int isOpenFlg)
        {
            var incidentResults = new List<IncidentResult>();
            for (int i = 0; i < 11; i++)
            {
                incidentResults.Add(new IncidentResult()
                {
                    civFeatureMetaType = CivFeatureMetaType.GetIncidentOperMetaType(i),
                    civFeatureMetaTypeName = CivFeatureMetaType.GetIncidentOperMetaTypeName(i),
                    resultList = new List<QueryIdsResult>()
                });
            }

            var pwAccidentOpr = new PwSHAccidentOpr();
            pwAccidentOpr.mapName = server.mapName;
            pwAccidentOpr.LayerIDs = server.GetJSLayerIds();
            pwAccidentOpr.nLayerID = nLayerID;
            pwAccidentOpr.nObjID = nObjID;
            pwAccidentOpr.strExtPara = invalidateValves;
            pwAccidentOpr.IsExact = isExact;
            pwAccidentOpr.IsOpenFlg = isOpenFlg;
            // Sent under the IncidentOperNew_SH operation name through IncidentOperSHNew.
            var bytes = IncidentOperSHNew(pwAccidentOpr);
            if (bytes == null ||
                bytes.Length < 1)
            {
                return null;
            }

            #region 解析返回结果字符串

            //返回结果的格式为：
            //layerName1:feature1,feature2,feature3|layerName2:feature4,feature5,feature6#layerName3:feature7,feature8#...#项目设施类型名称:项目设施Id#...

            //应该返回以下信息:
            //A_TWATER,A_PSTATION,A_OIL,A_GAS,A_HEATSUPPLY,A_AIRPORT
            //A_RESERVOIR,A_WATERWORKS,A_SEWAGEWORKS
            //A_VALVE

            string strIncidentResult = Encoding.Default.GetString(bytes);
            var arrIncidentResult = strIncidentResult.Split(new char[] { '#' });

            // Same minimum of 11 segments; extra segments are ignored.
            if (arrIncidentResult == null || arrIncidentResult.Length < 11)
            {
                throw new Exception("GIS服务器返回的爆管结果项应该为11项，而不是" + arrIncidentResult.Length.ToString() + "项");
            }

            for (int i = 0; i < 11; i++)
            {
                if (string.IsNullOrEmpty(arrIncidentResult[i]))
                {
                    continue;
                }

                var arrLayerResultsString = arrIncidentResult[i].Split(new char[] { '|' });
                foreach (string strLayerResultString in arrLayerResultsString)
                {
                    // Unlike ResolveIncidentOperResult, empty pieces are not skipped and the ';'
                    // id form is not read. Layers match by exact name only, so an empty piece from
                    // a trailing '|', or an unknown name, throws when .id is read.
                    var layerResultArray = strLayerResultString.Split(new char[] { ':' });
                    var queryIdResult = new QueryIdsResult();
                    queryIdResult.layerId = server.layers.Find(l => { return l.name == layerResultArray[0]; }).id;
                    var layerDetails = server.GetLayerDetails(queryIdResult.layerId);
                    queryIdResult.relationships = layerDetails.relationships;
                    // layerName is taken from the reply text, not from the layer details.
                    queryIdResult.layerName = layerResultArray[0];
                    queryIdResult.objectIds = new List<int>();
                    var strFeatureIds = layerResultArray[1].Split(new char[] { ',' });
                    foreach (string strFeature in strFeatureIds)
                    {
                        queryIdResult.objectIds.Add(int.Parse(strFeature));
                    }
                    incidentResults[i].resultList.Add(queryIdResult);
                }
            }

            return incidentResults;
            #endregion
        }

        /// <summary>
        /// 爆管分析处理img图片,导出Base64(公共化方法)
        /// </summary>
        /// <returns>分析结果</returns>
        public IncidentResult_TELBETRA IncidentOperNew_TELBETRA(MapServiceInfo server, string imgPath)
        {
            // Fetches a scene picture for imgPath, returns it as Base64 and also saves it as a
            // PNG. success starts true and is cleared only when the reply is too short; other
            // failures throw.
            var jsonReturn = new IncidentResult_TELBETRA()
            {
                success = true,
                msg = "查询成功!",
            };

            // A missing service raises a WCF FaultException and a missing IP raises
            // ArgumentException. Neither is caught here, so both reach the caller instead of
            // setting success to false.
            if (server == null)
            {
                throw new FaultException("服务不存在");
            }
            string serverIP = server.GetGISServerIP();
            if (serverIP == null)
            {
                throw new ArgumentException("serverName");
            }
            // The address comes from the service, not from m_ip and m_port, so this method ignores
            // the address the client was built with.
            int port = server.GetGISServerPort();
            string clientIP = Utils.GetClientIP();

            var biz = new GisSeverClient();
            biz.InitWebSvr(server.GetGISServerIP(), server.GetGISServerPort(), "", false);

            var pwAccidentOpr = new PwScenePicOpr()
            {
                opName = "GVP_IncidentOper.GetScenePic",
                mapName = server.mapName,
                strPath = imgPath,
            };

            // Sent with the GetScenePic service code; the returned bytes are used directly as
            // image data, with no '#' header split.
            var bytes = SocketOper2.Send(pwAccidentOpr, serverIP, port, GVPServiceCode.SSSC_GetScenePic, 1800000, 1800000);
            // A reply shorter than 10 bytes returns success false with a message instead of
            // throwing.
            if (bytes == null || bytes.Length < 10)
            {
                jsonReturn.success = false;
                jsonReturn.msg = "GIS服务器返回数据失败!";
                return jsonReturn;
            }

            string Base64Str = Convert.ToBase64String(bytes);

            // Decoding the Base64 string just built gives back the same bytes as the reply.
            byte[] arrayCorrelationImg = System.Convert.FromBase64String(Base64Str);

            // The path is AppHome.CityTemp, then AppConfigXml.SolutionName, then
            // ExprotMaintenanceMap, with the fixed file name 现场维修图.png. Each call therefore
            // replaces the previous picture, and calls running at the same time write to the same
            // file.
            string pngPath = AppConfigXml.SolutionName + "\\ExprotMaintenanceMap";

            string pngFolerPath = AppHome.CityTemp + @"\" + pngPath;
            string fileName = "现场维修图.png";
            string pngFilePath = pngFolerPath + @"\" + fileName;

            // An existing file is deleted before saving; a newly created folder has nothing to
            // delete.
            if (!Directory.Exists(pngFolerPath))
            {
                Directory.CreateDirectory(pngFolerPath);
            }
            else
            {
                //删除以前生成的图片
                if (System.IO.File.Exists(pngFilePath))
                {
                    System.IO.File.Delete(pngFilePath);
                }
            }

            using (Stream ms = new MemoryStream(arrayCorrelationImg))                   //字节流图片转换到图片
            {
                ms.Seek(0, SeekOrigin.Begin);
                // Image.FromStream throws if the bytes are not a readable image, and by then the
                // old file has already been deleted.
                using (var image = Image.FromStream(ms))
                {
                    image.Save(pngFilePath);
                }
            }

            // The caller receives both the Base64 text and the path of the saved file.
            jsonReturn.base64 = Base64Str;
            jsonReturn.pngPath = pngFilePath;
            return jsonReturn;
        }

        /// <summary>
        /// 执行爆管分析
        /// </summary>
        /// <param name="pntDot">分析中心点</param>
        /// <param name="dRect">分析范围</param>
        /// <param name="invalidateValves">关阀信息</param>
        /// <param name="isExact">是否精确模式</param>
        /// <returns>各设施的ObjectId集合</returns>
        public List<IncidentResult> IncidentOperNew_SP(MapServiceInfo server, MapPoint pntDot, Extent dRect, string invalidateValves, int isExact, int isOpenFlg, string barrier)
        {
            // Same request as the eight-argument IncidentOperNew without the layer filter, but
            // sent under the IncidentOperNew_SP operation; the reply goes through the shared
            // 11-category resolver.
            var pwAccidentOpr = new PwAccidentOpr();
            pwAccidentOpr.mapName = server.mapName;
            pwAccidentOpr.LayerIDs = server.GetJSLayerIds();
            pwAccidentOpr.pntDot = new D_Dot() { x = pntDot.x, y = pntDot.y };
            pwAccidentOpr.dRect = new D_Rect() { xmin = dRect.xmin, ymin = dRect.ymin, xmax = dRect.xmax, ymax = dRect.ymax };
            pwAccidentOpr.strExtPara = invalidateValves;
            pwAccidentOpr.IsExact = isExact;
            pwAccidentOpr.IsOpenFlg = isOpenFlg;
            pwAccidentOpr.Barrier = barrier;
            var bytes = IncidentOperNew_SP(pwAccidentOpr);
            if (bytes == null ||
                bytes.Length < 1)
            {
                return null;
            }

            #region 解析返回结果字符串

            //返回结果的格式为：
            //layerName1:feature1,feature2,feature3|layerName2:feature4,feature5,feature6#layerName3:feature7,feature8#...#项目设施类型名称:项目设施Id#...

            //应该返回以下信息:
            //A_TWATER,A_PSTATION,A_OIL,A_GAS,A_HEATSUPPLY,A_AIRPORT
            //A_RESERVOIR,A_WATERWORKS,A_SEWAGEWORKS
            //A_VALVE

            string strIncidentResult = Encoding.Default.GetString(bytes);
            var arrIncidentResult = strIncidentResult.Split(new char[] { '#' });

            return ResolveIncidentOperResult(server, arrIncidentResult);

            #endregion
        }

        /// <summary>
        /// 执行爆管分析,导出图片
        /// </summary>
        /// <param name="pntDot">分析中心点</param>
        /// <param name="dRect">分析范围</param>
        /// <param name="invalidateValves">关阀信息</param>
        /// <param name="isExact">是否精确模式</param>
        /// <returns>各设施的ObjectId集合</returns>

        public IncidentResultPro IncidentOperPro(MapServiceInfo server, MapPoint pntDot,
            Extent dRect, string invalidateValves, int isExact, int isOpenFlg, string barrier, int isExport, int exportType)
        {

            // Slots for the 11 categories; this reply also carries a twelfth segment that holds an
            // image path.
            var incidentResults = new List<IncidentResult>();
            for (int i = 0; i < 11; i++)
            {
                incidentResults.Add(new IncidentResult()
                {
                    civFeatureMetaType = CivFeatureMetaType.GetIncidentOperMetaType(i),
                    civFeatureMetaTypeName = CivFeatureMetaType.GetIncidentOperMetaTypeName(i),
                    resultList = new List<QueryIdsResult>()
                });
            }

            IncidentResultPro incidentResultPro = new IncidentResultPro();

            var pwAccidentOpr = new PwAccidentOpr();
            pwAccidentOpr.mapName = server.mapName;
            pwAccidentOpr.LayerIDs = server.GetJSLayerIds();
            pwAccidentOpr.pntDot = new D_Dot() { x = pntDot.x, y = pntDot.y };
            pwAccidentOpr.dRect = new D_Rect() { xmin = dRect.xmin, ymin = dRect.ymin, xmax = dRect.xmax, ymax = dRect.ymax };
            pwAccidentOpr.strExtPara = invalidateValves;
            pwAccidentOpr.IsExact = isExact;
            pwAccidentOpr.IsOpenFlg = isOpenFlg;
            pwAccidentOpr.Barrier = barrier;
            // Carries the caller's export settings, which the plain coordinate request leaves
            // unset.
            pwAccidentOpr.bIsExport = isExport;
            pwAccidentOpr.nExportType = exportType;
            var bytes = IncidentOperPro(pwAccidentOpr);
            if (bytes == null ||
                bytes.Length < 1)
            {
                return null;
            }

            #region 解析返回结果字符串

            //返回结果的格式为：
            //layerName1:feature1,feature2,feature3|layerName2:feature4,feature5,feature6#layerName3:feature7,feature8#...#项目设施类型名称:项目设施Id#...

            //应该返回以下信息:
            //A_TWATER,A_PSTATION,A_OIL,A_GAS,A_HEATSUPPLY,A_AIRPORT
            //A_RESERVOIR,A_WATERWORKS,A_SEWAGEWORKS
            //A_VALVE

            string strIncidentResult = Encoding.Default.GetString(bytes);

            var arrIncidentResult = strIncidentResult.Split(new char[] { '#' });

            // At least 12 segments are required here, one more than the plain analysis, because
            // segment 11 is read below.
            if (arrIncidentResult == null || arrIncidentResult.Length < 12)
            {
                throw new Exception("GIS服务器返回的爆管结果项应该为12项，而不是" + arrIncidentResult.Length.ToString() + "项");
            }

            for (int i = 0; i < 11; i++)
            {
                if (string.IsNullOrEmpty(arrIncidentResult[i]))
                {
                    continue;
                }

                var arrLayerResultsString = arrIncidentResult[i].Split(new char[] { '|' });
                foreach (string strLayerResultString in arrLayerResultsString)
                {
                    // Parsed like IncidentOperNew_SH: layers are looked up by name only, empty
                    // pieces are not skipped, and layerName comes from the reply text.
                    var layerResultArray = strLayerResultString.Split(new char[] { ':' });
                    var queryIdResult = new QueryIdsResult();
                    queryIdResult.layerId = server.layers.Find(l => { return l.name == layerResultArray[0]; }).id;
                    var layerDetails = server.GetLayerDetails(queryIdResult.layerId);
                    queryIdResult.relationships = layerDetails.relationships;
                    queryIdResult.layerName = layerResultArray[0];
                    queryIdResult.objectIds = new List<int>();
                    var strFeatureIds = layerResultArray[1].Split(new char[] { ',' });
                    foreach (string strFeature in strFeatureIds)
                    {
                        queryIdResult.objectIds.Add(int.Parse(strFeature));
                    }
                    incidentResults[i].resultList.Add(queryIdResult);
                }
            }
            // Segment index 11 is copied as it is, with no check for content or format.
            incidentResultPro.imgPath = arrIncidentResult[11];

            incidentResultPro.IncidentResult = incidentResults;
            return incidentResultPro;

            #endregion
        }
        /// <summary>
        /// 通过GIS执行的爆管分析
        /// </summary>
        /// <returns>分析结果字符串</returns>
        private byte[] IncidentOperPro(PwAccidentOpr pwAccidentOpr)
        {
            // Each private sender writes the operation name and m_clientIP into the request,
            // changing the caller's object, then sends it with SocketOper2 to m_ip and m_port.
            // Both the operation name and the service code travel with the request.
            pwAccidentOpr.opName = "GVP_IncidentOper.IncidentOperPro";
            pwAccidentOpr.IP = m_clientIP;
            var pwReturn = SocketOper2.Send(pwAccidentOpr, m_ip, m_port, GVPServiceCode.SSSC_Default, 1800000, 1800000);
            return pwReturn;
        }

        /// <summary>
        /// 通过GIS执行的爆管分析
        /// </summary>
        /// <returns>分析结果字符串</returns>
        private byte[] IncidentOperNew(PwAccidentOpr pwAccidentOpr)
        {
            // Shares its operation name with IncidentOperNew_export below; the two differ only in
            // the service code.
            pwAccidentOpr.opName = "GVP_IncidentOper.IncidentOperNew";
            pwAccidentOpr.IP = m_clientIP;
            var pwReturn = SocketOper2.Send(pwAccidentOpr, m_ip, m_port, GVPServiceCode.SSSC_Default, 1800000, 1800000);
            return pwReturn;
        }
        /// <summary>
        /// 通过GIS执行的爆管分析AKS
        /// </summary>
        /// <returns>分析结果字符串</returns>
        private byte[] IncidentOperNew_AKS(PwAKSAccidentOpr pwAccidentOpr)
        {
            // Sends the two-point request under the IncidentOperNew_AKS operation with the default
            // service code.
            pwAccidentOpr.opName = "GVP_IncidentOper.IncidentOperNew_AKS";
            pwAccidentOpr.IP = m_clientIP;
            var pwReturn = SocketOper2.Send(pwAccidentOpr, m_ip, m_port, GVPServiceCode.SSSC_Default, 1800000, 1800000);
            return pwReturn;
        }
        /// <summary>
        /// 通过GIS执行的爆管分析
        /// </summary>
        /// <returns>分析结果字符串</returns>
        private byte[] IncidentOperSHNew(PwSHAccidentOpr pwSHAccidentOpr)
        {
            // Sends the layer and object request under the IncidentOperNew_SH operation name.
            pwSHAccidentOpr.opName = "GVP_IncidentOper.IncidentOperNew_SH";
            pwSHAccidentOpr.IP = m_clientIP;
            var pwReturn = SocketOper2.Send(pwSHAccidentOpr, m_ip, m_port, GVPServiceCode.SSSC_Default, 1800000, 1800000);
            return pwReturn;
        }
        /// <summary>
        /// 通过GIS执行的爆管分析
        /// </summary>
        /// <returns>分析结果字符串</returns>
        private byte[] IncidentOperNew_export(PwAccidentOpr pwAccidentOpr)
        {
            // Same operation name as IncidentOperNew; only the SSSC_IncidentOperNew_export service
            // code marks this as the export call.
            pwAccidentOpr.opName = "GVP_IncidentOper.IncidentOperNew";
            pwAccidentOpr.IP = m_clientIP;
            var pwReturn = SocketOper2.Send(pwAccidentOpr, m_ip, m_port, GVPServiceCode.SSSC_IncidentOperNew_export, 1800000, 1800000);
            return pwReturn;
        }

        /// <summary>
        /// 通过GIS执行的爆管分析
        /// </summary>
        /// <returns>分析结果字符串</returns>
        private byte[] IncidentOperNew_SP(PwAccidentOpr pwAccidentOpr)
        {
            // Sends under the IncidentOperNew_SP operation with the default service code.
            pwAccidentOpr.opName = "GVP_IncidentOper.IncidentOperNew_SP";
            pwAccidentOpr.IP = m_clientIP;
            var pwReturn = SocketOper2.Send(pwAccidentOpr, m_ip, m_port, GVPServiceCode.SSSC_Default, 1800000, 1800000);
            return pwReturn;
        }
        #region IncidentOper
        /// <summary>
        /// 爆管分析
        /// </summary>
        public void IncidentOperEx()
        { }

        #endregion

        #region MidPressOperEx
        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="mapServer"></param>
        /// <param name="layerIDs"></param>
        /// <param name="pntDot"></param>
        /// <param name="dRect"></param>
        /// <param name="invalidValves"></param>
        public List<IncidentResult> MidPressOperEx(CityServer.DataTypes.MapServiceInfo mapServer, string layerIDs, List<LayerInfo> layers,
            CityServer.DataTypes.MapPoint pntDot, CityServer.DataTypes.Extent dRect, string invalidValves)
        {
            // Defaults bControlPress to 0.
            return MidPressOperEx(mapServer, layerIDs, layers, pntDot, dRect, invalidValves, 0);
        }
        /// <summary>
        /// 爆管分析
        /// </summary>
        /// <param name="mapServer"></param>
        /// <param name="LayerIds"></param>
        /// <param name="pntDot"></param>
        /// <param name="dRect"></param>
        /// <param name="invalidValves"></param>
        /// <param name="bControlPress"></param>
        public List<IncidentResult> MidPressOperEx(CityServer.DataTypes.MapServiceInfo mapServer, string LayerIds, List<LayerInfo> layers,
            CityServer.DataTypes.MapPoint pntDot, CityServer.DataTypes.Extent dRect, string invalidValves, int bControlPress)
        {
            // Builds 12 slots from the MidPressOper meta types. Slot 5 holds a polygon region
            // instead of a resultList, so its resultList stays null.
            List<IncidentResult> incidentResultList = new List<IncidentResult>();
            for (int i = 0; i < 12; i++)
            {
                IncidentResult incidentResult = new IncidentResult()
                {
                    civFeatureMetaType = CivFeatureMetaType.GetMidPressOperMetaType(i),
                    civFeatureMetaTypeName = CivFeatureMetaType.GetMidPressOperMetaTypeName(i)
                };
                if (i == 5)
                {
                    incidentResult.region = new Polygon();
                }
                else
                {
                    incidentResult.resultList = new List<QueryIdsResult>();
                }
                incidentResultList.Add(incidentResult);
            }
            PwMidPressOpr pwMidPressOpr = new PwMidPressOpr();
            pwMidPressOpr.mapName = mapServer.mapName;
            pwMidPressOpr.LayerIDs = LayerIds;
            // Converts with D_Dot.fromMapPoint and D_Rect.fromExtent instead of copying fields as
            // the other methods do; bIsExport is fixed at 0.
            pwMidPressOpr.pntDot = D_Dot.fromMapPoint(pntDot);
            pwMidPressOpr.dRect = D_Rect.fromExtent(dRect);
            pwMidPressOpr.bIsExport = 0;
            pwMidPressOpr.strExtPara = invalidValves;
            pwMidPressOpr.bControlPress = bControlPress;
            // The reply is decoded directly, so a null reply makes Encoding.GetString throw
            // ArgumentNullException.
            byte[] bytes = MidPressOperEx(pwMidPressOpr);
            #region 解析返回结果字符串

            //返回结果的格式为：
            //layerName1:feature1,feature2,feature3|layerName2:feature4,feature5,feature6#layerName3:feature7,feature8#...#项目设施类型名称:项目设施Id#...

            //应该返回以下信息:
            //A_TWATER,A_PSTATION,A_OIL,A_GAS,A_HEATSUPPLY,A_AIRPORT
            //A_RESERVOIR,A_WATERWORKS,A_SEWAGEWORKS
            //A_VALVE

            string strIncidentResult = Encoding.Default.GetString(bytes);
            var arrIncidentResult = strIncidentResult.Split(new char[] { '#' });

            // Requires exactly 12 segments; unlike the other parsers, extra segments also raise
            // the error.
            if (arrIncidentResult == null || arrIncidentResult.Length != 12)
            {
                throw new Exception("GIS服务器返回的爆管结果项应该为12项，而不是" + arrIncidentResult.Length.ToString() + "项");
            }

            for (int i = 0; i < 12; i++)
            {
                if (string.IsNullOrEmpty(arrIncidentResult[i]))
                {
                    continue;
                }
                else if (i == 5)
                {
                    // Segment 5 is the region: the xyPoints tags are removed and the
                    // comma-separated numbers are read in x,y pairs into one ring. Example:
                    // '<xyPoints>1,2,3,4</xyPoints>' gives the ring [[1,2],[3,4]]. An odd count
                    // fails on the missing y, and double.Parse uses the current culture.
                    var xyPoints = arrIncidentResult[i].Replace("<xyPoints>", "").Replace("</xyPoints>", "");
                    var arrxyPoints = xyPoints.Split(new char[] { ',' });
                    incidentResultList[i].region.rings = new List<List<List<double>>>();
                    incidentResultList[i].region.rings.Add(new List<List<double>>());
                    for (int j = 0; j < arrxyPoints.Length; j = j + 2)
                    {
                        incidentResultList[i].region.rings[0].Add(new List<double>() { double.Parse(arrxyPoints[j]), double.Parse(arrxyPoints[j + 1]) });
                    }
                    continue;
                }
                var arrLayerResultsString = arrIncidentResult[i].Split(new char[] { '|' });
                foreach (string strLayerResultString in arrLayerResultsString)
                {
                    var layerResultArray = strLayerResultString.Split(new char[] { ':' });
                    var queryIdResult = new QueryIdsResult();
                    // Layers are resolved by exact name against the caller's layers list, while
                    // details still come from mapServer; a name missing from that list throws when
                    // .id is read.
                    queryIdResult.layerId = layers.Find(l => { return l.name == layerResultArray[0]; }).id;
                    var layerDetails = mapServer.GetLayerDetails(queryIdResult.layerId);
                    queryIdResult.relationships = layerDetails.relationships;
                    queryIdResult.layerName = layerResultArray[0];
                    queryIdResult.objectIds = new List<int>();
                    var strFeatureIds = layerResultArray[1].Split(new char[] { ',' });
                    foreach (string strFeature in strFeatureIds)
                    {
                        queryIdResult.objectIds.Add(int.Parse(strFeature));
                    }
                    incidentResultList[i].resultList.Add(queryIdResult);
                }
            }

            return incidentResultList;

            #endregion
        }
        /// <summary>
        /// 通过GIS执行的爆管和隔离阀分析的
        /// </summary>
        /// <param name="pwMidPressOpr"></param>
        /// <returns>分析结果字符串</returns>
        private byte[] MidPressOperEx(PwMidPressOpr pwMidPressOpr)
        {
            // Sent under the MidPressOperEx operation name with the default service code.
            pwMidPressOpr.opName = "GVP_IncidentOper.MidPressOperEx";
            pwMidPressOpr.IP = m_clientIP;
            var pwReturn = SocketOper2.Send(pwMidPressOpr, m_ip, m_port, GVPServiceCode.SSSC_Default, 1800000, 1800000);
            return pwReturn;
        }
        #endregion
        #region PntCloseValveOper
        /// <summary>
        /// Empty body: the call takes the request and does nothing with it.
        /// </summary>
        public void MutPntCloseValveAnlyOper(PwGHPressOpr pwGHPressOpr)
        { }
        #endregion

        #region GHGasMidPressOper
        /// <summary>
        /// Empty body: nothing is sent and nothing is returned.
        /// </summary>
        public void GHGasMidPressOper(PwGHPressOpr pwGHPressOpr)
        { }
        #endregion

        #region GetCoverRange
        /// <summary>
        /// Empty body: the passed operation object is not used.
        /// </summary>
        public void GetCoverRange(BaseSerialOper baseSerialOper)
        { }
        #endregion
    }
}
#endregion
