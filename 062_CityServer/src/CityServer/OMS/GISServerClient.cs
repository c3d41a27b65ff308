/*
 * Builds metadata requests for a GIS server, sends each through SocketOper2.Send and turns the
 * replies into map and layer description objects. Every request is a PwGetMapMeterOpr that carries
 * an operation name, this client's IP from m_clientIP and a map name, plus a layer number for
 * layer queries; host and port come from m_ip and m_port set up by the base class. The two
 * metadata methods share one path: decode the payload with Encoding.Default, strip every character
 * outside printable ASCII, deserialize the XML and reject null parts with an exception. They then
 * overwrite fixed service settings and translate server codes into the names this server
 * publishes.
 */
using CityServer.DataTypes;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace CityServer.OMS
{
    /// <summary>
    /// 调用GIS服务器功能的客户端
    /// </summary>
    public class GISServerClient : BaseClient
    {
        /// <summary>
        /// 调用GIS服务器功能的客户端
        /// </summary>
        /// <param name="serverIP">服务器IP</param>
        /// <param name="port">端口</param>
        /// <param name="clientIP">本客户端的IP</param>
        public GISServerClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP)
        {
        }

        /// <summary>
        /// 获取GIS服务器地图列表
        /// </summary>
        /// <returns></returns>
        public byte[] GetGISServerMapList()
        {
            // Asks for the map list with the map name set to "all" and returns the reply payload
            // undecoded; SocketOper2.Send has already checked the reply header and cut off
            // everything up to the first '#'.
            PwGetMapMeterOpr opr = new PwGetMapMeterOpr();
            opr.opName = "GVP_WebGisPlus.GetMapNameList";
            opr.IP = m_clientIP;
            opr.mapName = "all";

            byte[] result = SocketOper2.Send(opr, m_ip, m_port);

            return result;
        }

        /// <summary>
        /// 获取指定地图元数据信息
        /// </summary>
        /// <param name="projectName">地图工程名称</param>
        /// <param name="description">描述信息</param>
        /// <returns>地图的元数据信息对象</returns>
        public MapServiceInfo GetMapInfoFromGISServer(string projectName, string description)
        {
            // This instance is only a placeholder; the deserialized object below replaces it.
            MapServiceInfo mapServiceInfo = new MapServiceInfo();

            //组装要发送给GIS服务器的对象
            PwGetMapMeterOpr opr = new PwGetMapMeterOpr();
            opr.opName = "GVP_WebGisPlus.GetMetaDataInfo";
            opr.IP = m_clientIP;
            opr.mapName = projectName;

            //发送给GIS服务器并接收返回结果
            byte[] result = SocketOper2.Send(opr, m_ip, m_port);

            OperationLoger.WriteLog("BeginGetString", "开始将结果转为字符串");

            //结果转为字符串
            string ss = Encoding.Default.GetString(result, 0, result.Length);

            // Removes every character outside U+0020 to U+007E, so line breaks, tabs and any
            // non-ASCII text in the reply are dropped before the XML is parsed.
            ss = ReplaceHexadecimalSymbols(ss);

            OperationLoger.WriteLog("EndGetString", "完成将结果转为字符串，转换后的字符串：\n" + Utility.FormatXml(ss));

            // A reply made only of stripped characters arrives here as an empty string and is
            // rejected before deserialization.
            if (ss.Length == 0)
            {
                throw new Exception("GIS服务器返回地图元数据字节数组转换字符串为空");
            }

            OperationLoger.WriteLog("BeginDeserializerXml", "开始将结果字符串转为地图元数据对象");

            // The XML root must match MapServiceInfo; a parse failure surfaces as an exception
            // wrapped by XmlSerialization.
            mapServiceInfo = (MapServiceInfo)XmlSerialization.DeserializerXml(ss, typeof(MapServiceInfo));

            OperationLoger.WriteLog("EndDeserializerXml", "完成将结果字符串转为地图元数据对象");

            if (mapServiceInfo == null)
            {
                throw new Exception("GIS服务器返回地图元数据字符串转换对象为空");
            }

            // The layer loop below indexes this list directly, so a missing list has to stop the
            // call here.
            if (mapServiceInfo.layers == null)
            {
                throw new Exception("GIS服务器返回地图元数据字符串转换对象后，图层信息为空");
            }

            //地图服务名称
            mapServiceInfo.mapName = projectName;
            //能力
            mapServiceInfo.capabilities = "Data,Map,Query";
            //当前版本
            mapServiceInfo.currentVersion = 10.3;
            //描述
            mapServiceInfo.description = description;
            //最大图片高度
            mapServiceInfo.maxImageHeight = 4096;
            //最大图片宽度
            mapServiceInfo.maxImageWidth = 4096;
            //查询接口返回记录最大条数
            mapServiceInfo.maxRecordCount = 500;
            //是否专题图元数据拼图缓存
            mapServiceInfo.singleFusedMapCache = false;
            //是否支持动态图层
            mapServiceInfo.supportsDynamicLayers = true;
            //米为单位
            mapServiceInfo.units = "civMeters";
            //版权信息
            mapServiceInfo.copyrightText = "PeldaviaCiv";

            // The settings above replace whatever the server sent for those fields. Each layer is
            // then checked and normalised in place, and a null entry aborts the whole call with
            // its zero-based index in the message.
            for (int l = 0; l < mapServiceInfo.layers.Count; l++)
            {
                if (mapServiceInfo.layers[l] == null)
                {
                    throw new Exception("GIS服务器返回地图元数据字符串转换对象后，第" + l.ToString() + "个图层的图层信息为空");
                }                

                // An empty icon and one exact fixed base64 value are both treated as having no
                // icon and stored as null.
                if (string.IsNullOrEmpty(mapServiceInfo.layers[l].base64IconData)
                    ||
                    mapServiceInfo.layers[l].base64IconData == "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAA3SURBVDhPpcixEQAgDAAh9x86cQEK/yxoOLvzhVkwC2bBLJgFs2AWzIJZMAtmwSyYBbNgvptzAb4P/B9pqWshAAAAAElFTkSuQmCC"
                    )
                {
                    mapServiceInfo.layers[l].base64IconData = null;
                }

                // Both feature type fields follow the same rule: null or empty values are left as
                // they are, and any other value is replaced by the result of the alias lookup.
                if (!string.IsNullOrEmpty(mapServiceInfo.layers[l].civFeatureType))
                    mapServiceInfo.layers[l].civFeatureType = CivFeatureType.GetTypeByAliasName(mapServiceInfo.layers[l].civFeatureType);

                if (!string.IsNullOrEmpty(mapServiceInfo.layers[l].civFeatureMetaType))
                    mapServiceInfo.layers[l].civFeatureMetaType = CivFeatureMetaType.GetTypeByAliasName(mapServiceInfo.layers[l].civFeatureMetaType);
            }

            return mapServiceInfo;
        }

        /// <summary>
        /// 去除乱码字符
        /// </summary>
        private string ReplaceHexadecimalSymbols(string txt)      //替换方法  
        {
            // Each match is replaced by nothing, so the result is never longer than the input and
            // keeps the order of the remaining characters.
            string r = @"[^\u0020-\u007E]"; //匹配不可见字符
            return Regex.Replace(txt, r, "", RegexOptions.Compiled);
        }
               

        /// <summary>
        /// 获取图层元数据信息
        /// </summary>
        /// <param name="projectName">地图工程名称</param>
        /// <param name="layerId">图层索引</param>
        /// <returns>图层的元数据信息对象</returns>
        public LayerDetails GetLayerDetails(string projectName, int layerId)
        {
            LayerDetails layerDetails = new LayerDetails();

            //组装要发送给GIS服务器的对象
            PwGetMapMeterOpr opr = new PwGetMapMeterOpr();
            opr.opName = "GVP_WebGisPlus.GetLayerMetaDataInfo";
            opr.IP = m_clientIP;
            opr.mapName = projectName;
            // nLayerID selects the layer within mapName; the value is passed as given, with no
            // range check here.
            opr.nLayerID = Convert.ToInt32(layerId);

            //发送给GIS服务器并接收返回结果
            byte[] result = SocketOper2.Send(opr, m_ip, m_port);

            OperationLoger.WriteLog("BeginGetString", "开始将结果转为字符串");

            //结果转为字符串
            string stringResult = Encoding.Default.GetString(result, 0, result.Length);

            // Same stripping as in the map path: only characters from space to tilde survive.
            stringResult = ReplaceHexadecimalSymbols(stringResult);

            OperationLoger.WriteLog("EndGetString", "完成将结果转为字符串，转换后的字符串：\n" + Utility.FormatXml(stringResult));

            if (stringResult.Length == 0)
            {
                throw new Exception("GIS服务器返回图层元数据字节数组转换字符串为空");
            }

            OperationLoger.WriteLog("BeginDeserializerXml", "开始将结果字符串转为图层元数据对象");

            // The XML root must match LayerDetails, or XmlSerialization throws a wrapped
            // exception.
            layerDetails = (LayerDetails)XmlSerialization.DeserializerXml(stringResult, typeof(LayerDetails));

            OperationLoger.WriteLog("EndDeserializerXml", "完成将结果字符串转为图层元数据对象");

            if (layerDetails == null)
            {
                throw new Exception("GIS服务器返回图层元数据字符串转换对象为空");
            }

            // Fields are required because the type loop at the end indexes them directly.
            if (layerDetails.fields == null)
            {
                throw new Exception("GIS服务器返回图层元数据字符串转换对象后，字段信息为空");
            }

            // These values overwrite the server's; the display field is always set to "OID"
            // whatever fields the layer has.
            layerDetails.copyrightText = "PeldaviaCiv";
            layerDetails.currentVersion = 10.1;
            layerDetails.displayField = "OID";
            layerDetails.htmlPopupType = "civServerHTMLPopupTypeAsURL";
            layerDetails.maxRecordCount = 500;

            // Same icon rule as for map layers: empty or the one fixed base64 value becomes null.
            if (string.IsNullOrEmpty(layerDetails.base64IconData)
                ||
                layerDetails.base64IconData == "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAA3SURBVDhPpcixEQAgDAAh9x86cQEK/yxoOLvzhVkwC2bBLJgFs2AWzIJZMAtmwSyYBbNgvptzAb4P/B9pqWshAAAAAElFTkSuQmCC"
                )
            {
                layerDetails.base64IconData = null;
            }

            // Sub-layers are optional: a null or empty list is skipped, but a null entry inside a
            // non-empty list throws with its index.
            if(layerDetails.subLayers != null && layerDetails.subLayers.Count > 0)
            {
                for (int l = 0; l < layerDetails.subLayers.Count; l++)
                {
                    if (layerDetails.subLayers[l] == null)
                    {
                        throw new Exception("GIS服务器返回图层元数据字符串转换对象后，第" + l.ToString() + "个子图层信息为空");
                    }
                    
                    if (!string.IsNullOrEmpty(layerDetails.subLayers[l].civFeatureType))
                        layerDetails.subLayers[l].civFeatureType = CivFeatureType.GetTypeByAliasName(layerDetails.subLayers[l].civFeatureType);

                    if (!string.IsNullOrEmpty(layerDetails.subLayers[l].civFeatureMetaType))
                        layerDetails.subLayers[l].civFeatureMetaType = CivFeatureMetaType.GetTypeByAliasName(layerDetails.subLayers[l].civFeatureMetaType);
                }
            }

            // The layer's own two type fields are looked up without an emptiness test, so null or
            // empty values are passed to GetTypeByAliasName as they are.
            layerDetails.civFeatureType = CivFeatureType.GetTypeByAliasName(layerDetails.civFeatureType);

            layerDetails.civFeatureMetaType = CivFeatureMetaType.GetTypeByAliasName(layerDetails.civFeatureMetaType);

            // The words 点, 线 and 区 (point, line, area) are mapped to the published point, polyline
            // and polygon names; any other value is kept unchanged.
            if(layerDetails.geometryType == "点")
                layerDetails.geometryType = "civGeometryPoint";
            else if (layerDetails.geometryType == "线")
                layerDetails.geometryType = "civGeometryPolyline";
            else if (layerDetails.geometryType == "区")
                layerDetails.geometryType = "civGeometryPolygon";

            // Numeric connection codes become names; 13, any unlisted code and a null or empty
            // value all end as an empty string. This step must run before the field loop, whose
            // date cases test for "DB_ORA".
            if (!string.IsNullOrEmpty(layerDetails.dataConnType))
            {
                switch (layerDetails.dataConnType)
                {
                    case "0":
                        layerDetails.dataConnType = "LOCAL";
                        break;
                    case "1":
                        layerDetails.dataConnType = "SERVICE";
                        break;
                    case "2":
                        layerDetails.dataConnType = "DB_ORA";
                        break;
                    case "3":
                        layerDetails.dataConnType = "DB_SQL";
                        break;
                    case "4":
                        layerDetails.dataConnType = "DB_DMX";
                        break;
                    case "5":
                        layerDetails.dataConnType = "DB_DB2";
                        break;
                    case "6":
                        layerDetails.dataConnType = "DB_SYB";
                        break;
                    case "7":
                        layerDetails.dataConnType = "DB_INF";
                        break;
                    case "8":
                        layerDetails.dataConnType = "DB_MYS";
                        break;
                    case "9":
                        layerDetails.dataConnType = "WEBSERVICE";
                        break;
                    case "10":
                        layerDetails.dataConnType = "MAPGIS6X";
                        break;
                    case "11":
                        layerDetails.dataConnType = "ESRI_SDE";
                        break;
                    case "12":
                        layerDetails.dataConnType = "ESRI_LOCAL";
                        break;
                    case "-1":
                        layerDetails.dataConnType = "CUSTOM";
                        break;
                    case "14":
                        layerDetails.dataConnType = "DB_KBX";
                        break;
                    case "15":
                        layerDetails.dataConnType = "DB_ACCESS";
                        break;
                    default:
                        layerDetails.dataConnType = "";
                        break;
                }
            }
            else
            {
                layerDetails.dataConnType = "";
            }


            // Field type codes map in groups: 0 to 2 to string, 3 to small integer, 4 and 5 to
            // integer, 6 to 8 to double and 9 to 11 to date. A null or unknown code falls to the
            // default and becomes string, and a null field entry throws with its index.
            for (int l = 0; l < layerDetails.fields.Count; l++)
            {
                if (layerDetails.fields[l] == null)
                {
                    throw new Exception("GIS服务器返回图层元数据字符串转换对象后，第" + l.ToString() + "个属性字段信息为空");
                }

                switch (layerDetails.fields[l].type)
                {
                    case "0":
                        layerDetails.fields[l].type = "civFieldTypeString";
                        break;
                    case "1":
                        layerDetails.fields[l].type = "civFieldTypeString";
                        break;
                    case "2":
                        layerDetails.fields[l].type = "civFieldTypeString";
                        break;
                    case "3":
                        layerDetails.fields[l].type = "civFieldTypeSmallInteger";
                        break;
                    case "4":
                        layerDetails.fields[l].type = "civFieldTypeInteger";
                        break;
                    case "5":
                        layerDetails.fields[l].type = "civFieldTypeInteger";
                        break;
                    case "6":
                        layerDetails.fields[l].type = "civFieldTypeDouble";
                        break;
                    case "7":
                        layerDetails.fields[l].type = "civFieldTypeDouble";
                        break;
                    case "8":
                        layerDetails.fields[l].type = "civFieldTypeDouble";
                        break;
                    case "9":
                        //如果返回的类型为9、10或11,判断连接类型为Oracle后设为civFieldTypeOraDate,其他连接设为civFieldTypeDate
                        layerDetails.fields[l].type = "civFieldTypeDate";
                        if (layerDetails.dataConnType == "DB_ORA")
                            layerDetails.fields[l].type = "civFieldTypeOraDate";
                        break;
                    // Example: a field of type "10" on a layer whose dataConnType arrived as "2"
                    // was renamed DB_ORA above, so it ends as civFieldTypeOraDate instead of
                    // civFieldTypeDate.
                    case "10":
                        layerDetails.fields[l].type = "civFieldTypeDate";
                        if (layerDetails.dataConnType == "DB_ORA")
                            layerDetails.fields[l].type = "civFieldTypeOraDate";
                        break;
                    case "11":
                        layerDetails.fields[l].type = "civFieldTypeDate";
                        if (layerDetails.dataConnType == "DB_ORA")
                            layerDetails.fields[l].type = "civFieldTypeOraDate";
                        break;
                    default:
                        layerDetails.fields[l].type = "civFieldTypeString";
                        break;
                }
            }

            return layerDetails;
        }
    }
}
