/*
 * Implements the DMA service operations: it binds meters to areas in the DMA_AREA_METER table,
 * stores each area's rule JSON, builds a tree of areas from the configured GIS layers, and
 * computes monthly and period leakage from water-use, SCADA and manually entered values.
 * Connection strings, layer lists and field names are read again from XML files under the
 * configuration centre directory on each call rather than cached. Every feature query goes through
 * queryEquip, which turns a FILTER_CON into a request for the GIS server and parses the server's
 * '#'-delimited reply into a FindResult. QueryAreasAndTheirRules and AnalysisLeakage first store
 * the map service name in the mapserverName field, because helpers they call later read it from
 * there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.DMA;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Plug;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// The only per-call state is the mapserverName field. A caller that needs its own copy of that
    /// field can use Clone.
    /// </summary>
    public class DMA : IDMAFactory, IServiceFactory, ICloneable
    { 
        /// <summary>
        /// Attribute names read from area features. LEVEL_FIELD holds the area's numeric level and
        /// PARENT_AREA_NAME_FIELD names its parent. QueryAreasAndTheirRules places a child under
        /// the node whose AREA_NAME_FIELD equals that parent name and whose level is one lower.
        /// AREA_CODE_FIELD, together with the layer name, keys the stored rules.
        /// </summary>
        const string LEVEL_FIELD = "区域级别";
        const string AREA_NAME_FIELD = "区域名称";
        const string PARENT_AREA_NAME_FIELD = "上级区域";
        const string AREA_CODE_FIELD = "编号";
        /// <summary>
        /// Table that holds one rule JSON per pair of area layer name and area number.
        /// appendRulesJsonInfo and getAreaAndRules read it through this constant, and SaveAreaRules
        /// writes to the same table.
        /// </summary>
        const string AREAINFO_TABLENAME = "AreaDmaRulesInfo";
        /// <summary>
        /// Passed along with the layer's field list whenever queryEquip converts a result row into
        /// a feature's attribute dictionary.
        /// </summary>
        private string[] systemFields = new string[]
        {
            "LayerID",
            "OID",
            "ElemID",
            "MediaFlag",
            "AuxFlag"
        };     
        #region ConfigMgr
        /// <summary>
        /// 复制克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy shares the systemFields array and starts with the same mapserverName value.
            // From then on, setting mapserverName on one instance does not change the other.
            return this.MemberwiseClone();
        } 
        /// <summary>
        /// 获得配置项
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetInfoItem(string configName, string key)
        {
            // Returns an empty string without reading any file when either argument is null or
            // empty.
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            // The file is loaded again on every call. A missing file or malformed XML throws here,
            // and callers that read connString before their try block pass that exception straight
            // on to their own caller.
            XDocument xDoc = XDocument.Load(Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\conf\\Peldavia_MapGISCitySvr_DMA\\" + configName);

            string result = "";
            // Elements(key) already selects children with that name, so the name test matches the
            // first one and its text is returned. For a root containing <connString>X</connString>
            // and the key "connString", the result is "X". Only direct children of the root are
            // searched, and a key with no such element yields an empty string.
            foreach (XElement element in xDoc.Root.Elements(key))
            {
                if (element.Name.LocalName == key)
                {
                    result = element.Value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Same lookup as the two-argument overload, but against an explicit directory. confDir is
        /// joined to configName with no separator, so it has to end with one, as the directory
        /// helpers below do.
        /// </summary>
        public string GetInfoItem(string confDir, string configName, string key)
        {
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            XDocument xDoc = XDocument.Load(confDir + configName);

            string result = "";
            foreach (XElement element in xDoc.Root.Elements(key))
            {
                if (element.Name.LocalName == key)
                {
                    result = element.Value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Each directory helper returns a path ending in a backslash, so a file name can be
        /// appended directly.
        /// </summary>
        private string GetWaterAnalysisConfDir()
        {
            return Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\conf\\Peldavia_MapGISCitySvr_WaterAnalysis\\";
        }

        private string GetAuxDataConfDir()
        {
            return Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\conf\\Peldavia_MapGISCitySvr_AuxData\\";
        }

        private string GetDMAConfDir()
        {
            return Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\conf\\Peldavia_MapGISCitySvr_DMA\\";
        }
        #endregion

        #region AreaMeterMgr

        /// <summary>
        /// 在DMA 区和 分表 之间建立绑定关系
        /// </summary>
        /// <param name="areaLayerName"></param>
        /// <param name="areaNo"></param>
        /// <param name="meterLayerNames"></param>
        /// <param name="meterNos"></param>
        /// <returns></returns>
        public Rnt BindMeterToArea(string areaNo, string areaLayerName,string areaLevel, string meterLayerNames, string meterNos)
        {
            // Every argument is required. meterLayerNames and meterNos are parallel
            // comma-separated lists describing the meters to bind to this one area at the given
            // level.
            Rnt retult = new Rnt();

            if (string.IsNullOrWhiteSpace(areaNo) ||
                string.IsNullOrWhiteSpace(areaLayerName) ||
                string.IsNullOrWhiteSpace(meterLayerNames) ||
                string.IsNullOrWhiteSpace(meterNos) ||
                string.IsNullOrWhiteSpace(areaLevel))
            {
                retult.IsSuccess = false;
                retult.Msg = "参数不能为空";
                return retult;
            }

            // Index i of meterLayers pairs with index i of meterNo: layers "L1,L2" and numbers
            // "7,9" insert the rows (L1,7) and (L2,9). The loop runs over meterNo, so meterLayers
            // needs at least as many entries; otherwise the indexing throws inside the try and its
            // message is returned in Msg.
            string[] meterLayers = meterLayerNames.Split(',');
            string[] meterNo = meterNos.Split(',');
            //设置连接字符串

            string connString = GetInfoItem("ConfForDMA.xml", "connString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Rows are inserted one command at a time on a single connection with no
                    // transaction, so if a later insert fails the earlier ones stay. Nothing here
                    // checks for an existing binding; FilterUnBindedMeter can be called first to
                    // drop meters that are already bound.
                    conn.Open();
                    for (int i = 0; i < meterNo.Length; i++)
                    {
                        SqlCommand cmd =
                            new SqlCommand("insert into DMA_AREA_METER (区域图层标识,区域编号,区域级别,设备图层标识,设备编号) values (@areaLayerName,@areaNo,@areaLevel,@meterLayerName,@meterNo)", conn);
                        cmd.Parameters.AddWithValue("@areaLayerName", areaLayerName);
                        cmd.Parameters.AddWithValue("@areaNo", areaNo);
                        cmd.Parameters.AddWithValue("@areaLevel", areaLevel);
                        cmd.Parameters.AddWithValue("@meterLayerName", meterLayers[i]);
                        cmd.Parameters.AddWithValue("@meterNo", meterNo[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                retult.IsSuccess = false;
                retult.Msg = e.Message;
                return retult;
            }

            // Success is reported only after every insert has run.
            retult.IsSuccess = true;
            return retult;
        }

        /// <summary>
        /// 获得"区-分表"绑定关系
        /// </summary>
        /// <returns></returns>
        public GetMDAConfResult GetMDAConf()
        {
            // Reads the area-number field name and the per-layer meter-number field names from
            // ConfForDMA.xml. Any failure is caught and returned through IsSuccess and Msg.
            GetMDAConfResult retult = new GetMDAConfResult();
            string filename = Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\conf\\Peldavia_MapGISCitySvr_DMA\\ConfForDMA.xml";

            try
            {
                retult.AreaNoField = GetInfoItem("ConfForDMA.xml", "areaNoField");

                XmlDocument doc = new XmlDocument();
                doc.Load(filename);

                // Each /config/meterNoField/field element maps its layerName attribute to the
                // field named by its text, so <field layerName="M">NO</field> adds "M" → "NO". An
                // element without layerName throws on .Value, and the catch below reports that.
                XmlNodeList xnl = doc.SelectNodes("/config/meterNoField/field");
                foreach (XmlNode xn in xnl)
                {
                    string layerName = xn.Attributes["layerName"].Value;
                    string fieldName = xn.InnerText;
                    retult.MeterNoField.Add(layerName, fieldName);
                }
            }
            catch (Exception e)
            {
                retult.IsSuccess = false;
                retult.Msg = e.Message;
                return retult;
            }

            retult.IsSuccess = true;
            return retult;
        }

        /// <summary>
        /// 根据区域图层名称和区域编码查询分表
        /// </summary>
        /// <returns></returns>
        public QuerySingleAreaBindedMetersResult QueryBindedMeters(string areaLayerName, string areaNo)
        {
            // Lists the meters bound to one area, keyed by the same two columns that
            // BindMeterToArea stores for the area.
            QuerySingleAreaBindedMetersResult retult = new QuerySingleAreaBindedMetersResult();

            if (string.IsNullOrWhiteSpace(areaLayerName) || string.IsNullOrWhiteSpace(areaNo))
            {
                retult.IsSuccess = false;
                retult.Msg = "参数不能为空";
                return retult;
            }

            string connString = GetInfoItem("ConfForDMA.xml", "connString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();

                    // There is no ORDER BY, so the meters come back in whatever order the server
                    // returns them.
                    SqlCommand cmd =
                      new SqlCommand(
                          "select 设备图层标识,设备编号 from DMA_AREA_METER where 区域图层标识=@areaLayerName and 区域编号=@areaNo", conn);
                    cmd.Parameters.AddWithValue("@areaLayerName", areaLayerName);
                    cmd.Parameters.AddWithValue("@areaNo", areaNo);

                    // Columns are read by position and follow the select list: 0 is the meter
                    // layer and 1 is the meter number. An area with no bindings yields an empty
                    // list and still succeeds.
                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        DmaMeter meter = new DmaMeter();
                        meter.MeterLayerName = reader[0].ToString();
                        meter.MeterNo = reader[1].ToString();
                        retult.valueList.Add(meter);
                    }
                }
            }
            catch (Exception e)
            {
                retult.IsSuccess = false;
                retult.Msg = e.Message;
                return retult;
            }

            // The area key is echoed back only on success; failures return before these lines.
            retult.AreaLayerName = areaLayerName;
            retult.AreaNo = areaNo;
            retult.IsSuccess = true;
            return retult;
        }

        public UnBindAreaMeterResult UnBindedMeter(string areaLayerName,string areaNo,string meterLayerName,string meterNo)
        {
            // Deletes the one binding that matches all four values. The number of rows removed is
            // not checked, so a pair that was never bound still reports success and is echoed in
            // UnBindMeter.
            UnBindAreaMeterResult retult = new UnBindAreaMeterResult();

            if (string.IsNullOrWhiteSpace(areaLayerName) ||
                string.IsNullOrWhiteSpace(areaNo) ||
                string.IsNullOrWhiteSpace(meterLayerName) ||
                string.IsNullOrWhiteSpace(meterNo))
            {
                retult.IsSuccess = false;
                retult.Msg = "参数不能为空";
                return retult;
            }

            string connString = GetInfoItem("ConfForDMA.xml", "connString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    SqlCommand cmd =
                       new SqlCommand(
                           "delete from DMA_AREA_METER where [区域图层标识]=@areaLayerName and [区域编号]=@areaNo  and [设备图层标识]=@meterLayerName and [设备编号]=@meterNo", conn);
                    cmd.Parameters.AddWithValue("@areaLayerName", areaLayerName);
                    cmd.Parameters.AddWithValue("@areaNo", areaNo);
                    cmd.Parameters.AddWithValue("@meterLayerName", meterLayerName);
                    cmd.Parameters.AddWithValue("@meterNo", meterNo);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception e)
            {
                retult.IsSuccess = false;
                retult.Msg = e.Message;
                return retult;
            }

            retult.IsSuccess = true;
            retult.UnBindMeter.MeterLayerName = meterLayerName;
            retult.UnBindMeter.MeterNo = meterNo;
            return retult;
        }

        public FilterUnBindedMeterResult FilterUnBindedMeter(string meterLayerName, string meterNos)
        {
            // Returns the subset of meterNos that no area has bound yet for this meter layer.
            FilterUnBindedMeterResult retult = new FilterUnBindedMeterResult();

            if (string.IsNullOrWhiteSpace(meterLayerName) || 
                string.IsNullOrWhiteSpace(meterNos)
                )
            {
                retult.IsSuccess = false;
                retult.Msg = "参数不能为空";
                return retult;
            }

           
            string connString = GetInfoItem("ConfForDMA.xml", "connString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // One count query runs per number. For "M1,M2,M3" where only M2 is bound,
                    // MeterNos ends up as ["M1","M3"]. The split does not trim, so " M2" with a
                    // leading space is looked up as a different value.
                    string[] sa = meterNos.Split(',');
                    foreach (string s in sa)
                    {
                        SqlCommand cmd = new SqlCommand("select count(*) from DMA_AREA_METER where [设备图层标识]=@meterLayerName and [设备编号]=@meterNo", conn);
                        cmd.Parameters.AddWithValue("@meterLayerName", meterLayerName);
                        cmd.Parameters.AddWithValue("@meterNo", s);
                        
                        if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
                        {
                            retult.MeterNos.Add(s);
                        }
                        cmd.Dispose();
                    }
                    
                }
            }
            catch (Exception e)
            {
                retult.IsSuccess = false;
                retult.Msg = e.Message;
                return retult;
            }

            retult.IsSuccess = true;
            retult.MeterLayerName = meterLayerName;
            return retult;
        }
       #endregion
        public DmaSingleAreaAnalisisResult DmaSingleAreaAnalisis(string mapServerName,string areaLayerFlag,string areaFlag,string geometry,string geometryType,int inSR,bool returnHistoryRsult,string level,string startDate,string endDate,string tempDMA)
        {
            // Chooses which layer to examine for the area and converts the input geometry. When
            // that layer differs from the area layer, it queries that layer's features inside the
            // geometry whose parent-name field equals areaFlag. It then runs the configured
            // meter-layer queries against each of those features.
            DmaSingleAreaAnalisisResult result = new DmaSingleAreaAnalisisResult();
            

            // level counts steps down the configured AreaLayerNames list, starting from
            // areaLayerFlag. getChildForAnalysisLayerName describes what is returned when the step
            // count runs past the list.
            string childLayerName = getChildForAnalysisLayerName(areaLayerFlag, level);
            string meterLayerId = getLayerIdByLayerName(mapServerName, childLayerName);

            // fields[0] is the parent-name field and fields[1] is the area-name field, in the
            // order getParentAndAreaNameFields joins them.
            string[] fields =getParentAndAreaNameFields().Split(',');

            //将geometry按照坐标系进行转换
            Lawer.Base.LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, "", "", -1, out geometryType, out geometry);


            //如果childlayerName!=selfLayerName,则查分表。
            if (meterLayerId != getLayerIdByLayerName(mapServerName, areaLayerFlag))
            {
                //构造过滤条件，查城市供水分表
                string where = string.Format("{0}='{1}'",fields[0],areaFlag);
                // The where clause selects child features whose parent-name field equals areaFlag:
                // with parent field P and areaFlag "North" it reads P='North'. The converted
                // geometry and inSR further limit the query spatially.
                FILTER_CON fc = new FILTER_CON(mapServerName, meterLayerId, geometryType, geometry, inSR, 0, "", where, "", true, inSR, "", "", "", "json");
                //查询
                FindResult findResult = queryEquip(mapServerName, fc);
                // Each child feature's polygon becomes the spatial limit for the meter-layer
                // queries.
                getTotalWaterUseByNormalMeters(mapServerName, findResult);
            }
            
            result.IsSuccess = true;
            return result;
        }
        /// <summary>
        /// 按子区域查询城镇供水分表
        /// </summary>
        /// <param name="subAreas"></param>
        private void getTotalWaterUseByNormalMeters(string mapServerName,FindResult subAreas)
        {
            // The meter layer list is read once, then queried once for each pair of sub-area
            // feature and meter layer. Two sub-areas and three meter layers make six GIS queries.
            List<MeterLayerInfo> meterLayerInfos = this.getNormalMeterLayerInfoFromConf();
            for (int i = 0; i < subAreas.Features.Length; i++)
            {
                Lawer.Base.Feature feature = subAreas.Features[i];
                foreach (var v in meterLayerInfos)
                {
                    // Layer ids are resolved by name on each pass; a name missing from the map
                    // service gives an empty id.
                    string layerID = this.getLayerIdByLayerName(mapServerName, v.layerName);
                    string geomStr = "";
                    int inSR = 0;
                    // The feature's own geometry is flattened to a coordinate string and its
                    // spatial reference. It is then converted the same way as the caller's input
                    // geometry before being used as the filter shape.
                    this.getGeometryStr(feature.GeomTry, out geomStr, out inSR);
                    string geomType = feature.GeomTry.GeomtryType;
                    Lawer.Base.LimitTool.AreaLimitToGeo(geomType, geomStr, inSR, "", "", -1, out geomType, out geomStr);
                    // v.where is the attribute filter taken from the normalMeterLayer element's
                    // where attribute.
                    FILTER_CON fc = new FILTER_CON(mapServerName, layerID, geomType, geomStr, inSR, 0, "", v.where, "", true, inSR, "", "", "", "json");
                    //查询
                    FindResult rtFindResult = queryEquip(mapServerName, fc);
                }
            }
        }

        private void getTotalWaterUserByBigMeters(List<FILTER_CON> filtercons)
        {
            // Runs each prepared filter against the map service named inside that filter, not
            // against a separate service argument.
            foreach (var v in filtercons)
            {
                FindResult findResult = queryEquip(v.ServerName, v);
                Feature[] features = findResult.Features;
                foreach (var f in features)
                {
                    var att = f.attributes;
                }
            }
        }

        /// <summary>
        /// Reads the parentNameField and areaNameField attributes of the first
        /// /config/AreaLayerNames element and returns them joined as "parent,area". If that element
        /// is absent, the node list yields null and the attribute access throws.
        /// </summary>
        private string getParentAndAreaNameFields()
        {
            string configFile = GetDMAConfDir() + "ConfForDMA.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(configFile);

            XmlNode xmlNode = doc.SelectNodes("/config/AreaLayerNames")[0];
             string parentField = xmlNode.Attributes["parentNameField"].Value;
             string areaNameField = xmlNode.Attributes["areaNameField"].Value;
             return parentField + "," + areaNameField;
        }

       
        private List<MeterLayerInfo> getNormalMeterLayerInfoFromConf()
        {
            // Each /config/meterLayers/normalMeterLayer element gives a layer name as its text and
            // an attribute filter in its where attribute, e.g. <normalMeterLayer
            // where="TYPE=1">Meters</normalMeterLayer>. An element without a where attribute
            // throws on .Value.
            List<MeterLayerInfo> meterLayerInfos = new List<MeterLayerInfo>();
            string configFile = GetDMAConfDir() + "ConfForDMA.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(configFile);

            XmlNodeList nodes = doc.SelectNodes("/config/meterLayers/normalMeterLayer");
            foreach (XmlNode node in nodes)
            {              
                MeterLayerInfo meterLayerInfo = new MeterLayerInfo(node.InnerText, node.Attributes["where"].Value);
                meterLayerInfos.Add(meterLayerInfo);
            }
            return meterLayerInfos;
        }

        private List<MeterLayerInfo> getBigMeterLayerInfoFromConf()
        {
            // Same parsing as getNormalMeterLayerInfoFromConf, but over the bigMeterLayer
            // elements.
            List<MeterLayerInfo> meterLayerInfos = new List<MeterLayerInfo>();
            string configFile = GetDMAConfDir() + "ConfForDMA.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(configFile);

            XmlNodeList nodes = doc.SelectNodes("/config/meterLayers/bigMeterLayer");
            foreach (XmlNode node in nodes)
            {              
                MeterLayerInfo meterLayerInfo = new MeterLayerInfo(node.InnerText, node.Attributes["where"].Value);
                meterLayerInfos.Add(meterLayerInfo);
            }
            return meterLayerInfos;
        }

        /// <summary>
        /// A meter layer name paired with the attribute filter that picks the relevant meters from
        /// that layer.
        /// </summary>
        struct MeterLayerInfo
        {
            public string layerName;
            public string where;

            public MeterLayerInfo(string layerName, string where)
            {
                this.layerName = layerName;
                this.where = where;
            }
        }

        /// <summary>
        /// Links a meter layer to the water-user table. referenceField is the feature attribute
        /// holding the equipment number stored in that table, and connStr is the connection string
        /// of the database that holds it.
        /// </summary>
        struct MeterReferencedUserinfo
        {
            public string referenceField;
            public string connStr;

            public MeterReferencedUserinfo(string referenceField, string connStr)
            {
                this.referenceField = referenceField;
                this.connStr = connStr;
            }
        }
        private MeterReferencedUserinfo getMeterReferencedWateruserField(string layerName)
        {
            // Finds the /config/relation element in AuxDataConfig.xml whose layerName child
            // matches the given name. Within its tables, it takes the first element whose dbTable
            // attribute equals "wateruserinfo" in any letter case. If the layer is not found, or
            // is found without such a table, both fields stay null.
            MeterReferencedUserinfo meterReferencedUserinfo = new MeterReferencedUserinfo();
            string confFile = GetAuxDataConfDir() + "AuxDataConfig.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(confFile);

            foreach (XmlNode node in doc.SelectNodes("/config/relation"))
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    if (node.HasChildNodes)
                    {
                        XmlNode nameNode = node["layerName"];
                        // The name is compared with InnerXml, so characters such as & must match
                        // their escaped form in the file.
                        if (layerName == nameNode.InnerXml)
                        {
                            foreach (XmlNode cnode in node["tables"].ChildNodes)
                            {
                                if (cnode.NodeType == XmlNodeType.Element)
                                {
                                    if (cnode.Attributes["dbTable"].Value.ToLower() == "wateruserinfo")
                                    {
                                        meterReferencedUserinfo.connStr = cnode.Attributes["connString"].Value;
                                        meterReferencedUserinfo.referenceField = cnode.Attributes["gisReferenceField"].Value;
                                        return meterReferencedUserinfo;
                                    }
                                }
                            }
                            // The search stops after the matching relation has been inspected, so
                            // a later relation for the same layer is never consulted.
                            break;
                        }
                    }
                }
            }
            return meterReferencedUserinfo;
        }


        private List<AreaLayerConfInfo> GetAreaLayerConfInfo()
        {
            
            // Returns the /config/areaInfo/layerName entries sorted by ascending level. It returns
            // null, not an empty list, if the file, an element or a level attribute cannot be read
            // or parsed.
            List<AreaLayerConfInfo> areaLayerConfInfos = new List<AreaLayerConfInfo>();
            try
            {
                string filename = GetDMAConfDir() + "\\ConfForDMA.xml";
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);

                foreach (XmlNode node in doc.SelectNodes("/config/areaInfo/layerName"))
                {
                    AreaLayerConfInfo info;
                    info.layerName = node.InnerText;
                    // level must parse as an integer: <layerName level="2">Districts</layerName>
                    // gives ("Districts", 2).
                    info.level = Convert.ToInt32(node.Attributes["level"].Value);
                    areaLayerConfInfos.Add(info);
                }
                // After sorting, entries run from the lowest level up, so levels 2,1,3 become
                // 1,2,3. QueryAreasAndTheirRules relies on this order to place parents before
                // children. List.Sort is not stable, so layers that share a level may swap places.
                areaLayerConfInfos.Sort(new ComparerAreaConfInfoList());
            }
            catch
            {
                return null;
            }
            return areaLayerConfInfos;
        }
        /// <summary>
        /// One configured area layer and its level.
        /// </summary>
        public struct AreaLayerConfInfo
        {
            public string layerName;
            public int level;
        }
        // 按级别比较区域图层配置
        public class ComparerAreaConfInfoList : IComparer<AreaLayerConfInfo>
        {
            /// <summary>
            /// Orders by level ascending using direct comparisons. Comparing levels 3 and 1 returns
            /// 1, so the level-1 entry sorts first.
            /// </summary>
            public int Compare(AreaLayerConfInfo x, AreaLayerConfInfo y)
            {
                if (x.level > y.level)
                {
                    return 1;
                }
                else if (x.level < y.level)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取面几何的坐标串和空间参考
        /// </summary>
        /// <param name="geo">几何</param>
        /// <param name="geoStr">坐标串</param>
        /// <param name="ins">空间参考</param>
        private void getGeometryStr(MapGISCitySvr.Lawer.Base.Geometry geo,out string geoStr,out int ins)
        {
            // Serializes the geometry to JSON and reads it back as GeometryJson to reach its rings
            // and spatial reference.
            string js_geo = "";
            js_geo = MapGISCitySvr.Lawer.Base.Tools.ToJsJson(geo);
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            MapGISCitySvr.DMA.GeometryJson geoJs = jsSerializer.Deserialize<MapGISCitySvr.DMA.GeometryJson>(js_geo);
            //仅仅处理面
            var rings = geoJs.rings;
            js_geo = "";
            // Every coordinate of every point of every ring is appended in order, separated by
            // commas, so the ring [[0,0],[4,0],[4,3]] becomes "0,0,4,0,4,3". A second ring is
            // appended to the same list with no marker, so ring boundaries are not kept.
            for (Int32 i = 0; i < rings.Count; i++)
            {
                for (Int32 j = 0; j < rings[i].Count; j++)
                {
                    for (Int32 k = 0; k < rings[i][j].Count; k++)
                    {
                        if (js_geo != "")
                        {
                            js_geo = js_geo + ",";
                        }
                        js_geo = js_geo + rings[i][j][k].ToString();
                    }
                }
            }
            geoStr = js_geo;
            // The spatial reference id comes from the geometry's own spatialReference and is
            // returned alongside the flattened coordinates.
            ins = geoJs.spatialReference.wkid;
        }

        /// <summary>
        /// 通过全局服务名，图层名称获取图层id
        /// </summary>
        /// <param name="mapServerName">全局服务名</param>
        /// <param name="layerName">图层名称</param>
        /// <returns>图层ID</returns>
        private string getLayerIdByLayerName(string mapServerName, string layerName)
        {
            // Fetches the map service's layer list on each call. Returns the ID of the first layer
            // whose FeatureName equals layerName, or an empty string if none does.
            string result = "";
            var mapInfo = SvrTool.GetMapInfo(mapServerName);
            foreach (var v in mapInfo.Layers)
            {
                if (v.FeatureName == layerName)
                {
                    return v.ID;
                }
            }
            return result;
        }

        /// <summary>
        /// 根据全局服务名和图层id，获得图层名称
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <returns></returns>
        private string getLayerNameByLayerId(string mapServerName, string layerId)
        {
            // Inverse of getLayerIdByLayerName: returns the FeatureName of the first layer with
            // the given ID, or an empty string.
            string result = "";
            var mapInfo = SvrTool.GetMapInfo(mapServerName);
            foreach (var v in mapInfo.Layers)
            {
                if (v.ID == layerId)
                {
                    return v.FeatureName;
                }
            }
            return result;
        }

        /// <summary>
        /// 根据区域级别决定是查分表还是查子区域
        /// </summary>
        /// <param name="selfLayerName"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private string getChildForAnalysisLayerName(string selfLayerName,string level)
        {
            // A blank level counts as 0; a non-numeric level throws from Convert.ToInt32.
            int levelInt = 0;
            if (string.IsNullOrWhiteSpace(level))
            {
                levelInt = 0;
            }else
            {
                levelInt=Convert.ToInt32(level);
            }
            string configFile = GetDMAConfDir() + "ConfForDMA.xml";
            XmlDocument doc = new XmlDocument();
            doc.Load(configFile);

            // Walks the LayerName entries in document order. Once selfLayerName is met, index
            // counts the entries passed, and the loop stops when it equals the requested level.
            // With entries A,B,C, self A and level 1, the result is B; level 0 returns A itself.
            // If selfLayerName is absent or the level runs past the end, the loop completes and
            // returns the last entry's name.
            XmlNodeList areaLayerNames = doc.SelectNodes("/config/AreaLayerNames/LayerName");
            int index = -1;
            string layerName = "";
            foreach (XmlNode node in areaLayerNames)
            {
                layerName = node.InnerText;
                int l = Convert.ToInt32(node.Attributes["level"].Value);

                if (layerName == selfLayerName)
                {
                    index = 0;//从第0级开始查                    
                }

                if (index > -1)
                {
                    if (index == levelInt)
                    {
                        break;
                    }
                    index++;
                }
               
               
            }
            return layerName;

        }

        private FindResult queryEquip(string mapServerName, FILTER_CON filterCon)
        {
            //过滤
            MapInfo mapInfo;
            string _DsName;
            //地图及数据源数据信息
            int _nPort;
            // Only layer-query conditions are accepted. A null filter or any other condition type
            // raises a FaultException before the map service is touched.
            if (filterCon == null || filterCon.ConType != MapGISCitySvr.Lawer.Map.FILTER_CON.FilterConEnum.LAYERQUERY.ToString())
            {
                throw new FaultException("查询条件非法");
            }
            // An unknown map service name also raises a FaultException rather than returning an
            // error result.
            MapInfo mapInfo1 = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo1 == null)
            {
                throw new FaultException("服务不存在");
            }
            else
            {
                //获取地图信息
                mapInfo = mapInfo1;
            }
            //获取地图信息
            _DsName = mapInfo.LayersInfo.MapDataSource.DSN;
            // The data source's DSN is passed to the client as the server host, and its Aux1 as
            // the port, which must parse as an integer. Aux2 is sent later as the map name.
            _nPort = int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1);
            //图层信息
            MapgisK9.GisSever.Client.GisSeverClient gisClient = new MapgisK9.GisSever.Client.GisSeverClient();
            gisClient.InitWebSvr(_DsName, _nPort, "", false);

            PwQueryLayer _pwQueryLayer = new PwQueryLayer();

            bool _isQueried = false;
            // An empty layer list returns an error result. Only the first layer id in the list is
            // ever queried.
            if (filterCon.LayerCon.LayerLst != null && filterCon.LayerCon.LayerLst.Count < 1)
            {
                return new FindResult("图层ID设置非法");
            }
            // The layer must exist in the map and have Aux1 equal to "true", which the message
            // below treats as the queryable flag. Otherwise an error result is returned instead of
            // an exception.
            for (int i = 0; i < mapInfo.LayersInfo.AllIDs().Length; i++)
            {
                if (mapInfo.LayersInfo.AllIDs()[i] == filterCon.LayerCon.LayerLst[0])
                {
                    if (mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).Aux1 == "true")
                    {
                        _isQueried = true;
                        break;
                    }
                }
            }
            if (!_isQueried)
            {
                return new FindResult("该图层不存在或者是不可查询图层");
            }

            _pwQueryLayer.layerid = filterCon.LayerCon.LayerLst[0];
            _pwQueryLayer.dataType = 3;
            _pwQueryLayer.subLayer = -1;
            // bRtnAll is set to 1, which is why the row count later comes straight from the count
            // in the reply rather than from nRcdNum.
            _pwQueryLayer.bRtnAll = 1;
            //查询表达式条件
            if (filterCon.FieldCon != null)
            {
                // The filter's standardized attribute condition is sent as the layer's query
                // expression; with no field condition, none is sent.
                _pwQueryLayer.strCondition = filterCon.FieldCon.StandardFieldCon;
            }

            //查询操作请求参数
            PwQueryOpr _pwQueryOpr = new PwQueryOpr();
            _pwQueryOpr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            _pwQueryOpr.opName = "GVP_QueryOper.AttQuery";
            _pwQueryOpr.DataLst = new PwQueryLayer[1];
            _pwQueryOpr.DataLst[0] = _pwQueryLayer;

            _pwQueryOpr.nCount = 1;
            _pwQueryOpr.bMediaFlg = 1;
            _pwQueryOpr.bAuxFlg = 1;
            _pwQueryOpr.bIsExport = filterCon.bExport;
            _pwQueryOpr.url = "";
            // When the GIS server's DSN matches one of this machine's IP addresses, url is set to
            // the download path. Otherwise url stays empty, and an empty url with export requested
            // selects the file-export parsing below.
            IPHostEntry IPHost = Dns.GetHostEntry(Dns.GetHostName());
            for (int i = 0; i < IPHost.AddressList.Length; i++)
            {
                if (mapInfo.LayersInfo.MapDataSource.DSN == IPHost.AddressList[i].ToString())
                {
                    _pwQueryOpr.url = EnvironmentTool.OutFilesDownloadPath;
                }
            }

            string geomType = filterCon.GeomCon.GeometryType;
            switch (geomType)
            {
                // Polygons and polylines are both sent as polygon queries, built from the points
                // of the first part only.
                case "Polygon":
                case "Polyline":
                    {
                        _pwQueryOpr.nGeomType =
                        Convert.ToInt16(MapGISCitySvr.DMA.QUERY_RTYPE.QUERY_POLYGON);
                        MapPoint[] queryPolygonMapPoints =
                            filterCon.GeomCon.GetQueryPolygon().Pts(0);
                        List<MapgisK9.GisSever.Client.BasDefine.D_Dot> ps = new List<MapgisK9.GisSever.Client.BasDefine.D_Dot>();
                        for (int i = 0; i < queryPolygonMapPoints.Length; i++)
                        {
                            MapgisK9.GisSever.Client.BasDefine.D_Dot Dot = new MapgisK9.GisSever.Client.BasDefine.D_Dot();
                            Dot.x = queryPolygonMapPoints[i].X;
                            Dot.y = queryPolygonMapPoints[i].Y;
                            ps.Add(Dot);
                        }
                        _pwQueryOpr.pPolyXY = ps.ToArray();
                        _pwQueryOpr.nPolyLen = ps.Count;
                    }
                    break;
                case "Point":
                    // A point with a positive buffer distance becomes a circle query. In both
                    // cases the centre and radius come from GetQueryPoint, and an invalid point
                    // raises a FaultException.
                    if (filterCon.GeomCon.Bufdistance > 0)
                    {
                        _pwQueryOpr.nGeomType =
                            Convert.ToInt16(MapGISCitySvr.DMA.QUERY_RTYPE.QUERY_CIRCLE);
                    }
                    else
                    {
                        _pwQueryOpr.nGeomType =
                            Convert.ToInt16(MapGISCitySvr.DMA.QUERY_RTYPE.QUERY_POINT);
                    }
                    {
                        MapgisK9.GisSever.Client.BasDefine.D_Dot Dot = new MapgisK9.GisSever.Client.BasDefine.D_Dot();
                        MapPoint point = new MapPoint();
                        double dis = 0;
                        if (!filterCon.GeomCon.GetQueryPoint(out point, out dis))
                        {
                            throw new FaultException("点击查询参数非法");
                        }
                        Dot.x = point.X;
                        Dot.y = point.Y;
                        _pwQueryOpr.center = Dot;
                        _pwQueryOpr.dRad = dis;
                    }
                    break;
                case "Circle":
                    {
                        _pwQueryOpr.nGeomType = Convert.ToInt16(MapGISCitySvr.DMA.QUERY_RTYPE.QUERY_CIRCLE);
                        MapgisK9.GisSever.Client.BasDefine.D_Dot Dot = new MapgisK9.GisSever.Client.BasDefine.D_Dot();
                        MapPoint point = new MapPoint();
                        double dis = 0;
                        if (!filterCon.GeomCon.GetQueryPoint(out point, out dis))
                        {
                            throw new FaultException("点击查询参数非法");
                        }
                        Dot.x = point.X;
                        Dot.y = point.Y;
                        _pwQueryOpr.center = Dot;
                        _pwQueryOpr.dRad = dis;
                    }
                    break;
                case "Envelope":
                    // The envelope bounds are read from GetQueryEnvelope once per edge.
                    _pwQueryOpr.nGeomType = Convert.ToInt16(MapGISCitySvr.DMA.QUERY_RTYPE.QUERY_RECT);
                    MapgisK9.GisSever.Client.BasDefine.D_Rect rect = new MapgisK9.GisSever.Client.BasDefine.D_Rect();
                    rect.xmin = filterCon.GeomCon.GetQueryEnvelope().XMin;
                    rect.ymin = filterCon.GeomCon.GetQueryEnvelope().YMin;
                    rect.xmax = filterCon.GeomCon.GetQueryEnvelope().XMax;
                    rect.ymax = filterCon.GeomCon.GetQueryEnvelope().YMax;
                    _pwQueryOpr.rect = rect;
                    break;
                default:
                    // Any other geometry type, including an empty one, queries the whole layer.
                    _pwQueryOpr.nGeomType = Convert.ToInt16(MapGISCitySvr.DMA.QUERY_RTYPE.QUERY_ALL);
                    break;
            }


            //查询类型
            _pwQueryOpr.nQueryType = Convert.ToInt16(MapGISCitySvr.DMA.QUERY_FLG.QUERY_FIRST);

            // Geometry is returned only when the result condition asks for it; reading the
            // xyPoints column later depends on this flag.
            if (filterCon.ResultCon.ReturnGeometry)
            {
                _pwQueryOpr.bSpaceFlg = 1;
            }
            else
            {
                _pwQueryOpr.bSpaceFlg = 0;
            }
            //查询结果记录数
            string recNum = "";
            //分页统计数据集
            DataSet ds = new DataSet();
            MapgisK9.GisSever.Client.BasDefine.BaseResultInfo rnt;
            // Transport failures are rethrown as a FaultException carrying the original message.
            try
            {
                //与服务器交互查询功能
                rnt = gisClient.SendRequest(_pwQueryOpr);
            }
            catch (Exception e)
            {
                throw new FaultException(e.Message);
            }
            // Only ErrFlag 1 is handled as a result. Any other value falls through and the method
            // returns null, which QueryTwoLevelDMA checks for.
            if (rnt.ErrFlag == 1)
            {
                // In the export case the reply reads "count#xml#length#" followed by the file
                // bytes. The bytes copied are the dataLen bytes ending just before the reply's
                // final byte. With a 1000-byte reply and dataLen 200, bytes 799 to 998 are written
                // to a new .xls file named by a fresh GUID.
                if (_pwQueryOpr.url.Length < 1 && _pwQueryOpr.bIsExport == 1)
                {
                   
                    string result = Encoding.Default.GetString(rnt.rtnData,0,rnt.rtnData.Length);
                    //recNum

                    int index = result.IndexOf("#");
                    recNum = result.Substring(0, index);

                    //成果文件名
                    string xlsName = result.Substring(index + 1);
                    int index1 = xlsName.IndexOf("#");

                    //结果数据集
                    MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(xlsName.Substring(0, index1), out ds);
                    string ds1 = xlsName.Substring(index1 + 1);
                    int index2 = ds1.IndexOf("#");
                    //数据量
                    int dataLen = Convert.ToInt32(ds1.Substring(0, index2));
                    //数据
                    byte[] data = new byte[dataLen];
                    int len = rnt.rtnData.Length - dataLen - 1;
                    Array.Copy(rnt.rtnData, len, data, 0, dataLen);
                    string guid = System.Guid.NewGuid().ToString();
                    string file = EnvironmentTool.OutFilesDownloadPath + guid + ".xls";
                    CreateFile(file, data);
                }
                //有结果
                if (rnt.ErrFlag == 1)
                {
                    // In the same export case, only the "count#xml" prefix up to the second '#' is
                    // kept as the text result. Otherwise the whole reply is decoded as text.
                    if (_pwQueryOpr.url.Length < 1  && _pwQueryOpr.bIsExport == 1)
                    {
                        //字符串类型
                        string result = Encoding.Default.GetString(rnt.rtnData,0,rnt.rtnData.Length);
                        int index = result.IndexOf("#");
                        int index2 = result.IndexOf("#", index + 1);
                        rnt.ResultStr = "";
                        string xml = result.Substring(0, index2);
                        rnt.ResultStr = xml;
                    }
                    else
                    {
                        rnt.ResultStr = Encoding.Default.GetString(rnt.rtnData,0,rnt.rtnData.Length);
                    }
                    

                    // The record count is the text before the first '#'. In the XML after it, each
                    // '&' is changed to ',' before it is parsed into ds. If there is no '#' past
                    // position 0, recNum keeps its earlier value, which is empty outside the
                    // export case, and long.Parse below throws.
                    int index1 = rnt.ResultStr.IndexOf("#");
                    if (index1 > 0)
                    {
                        
                        recNum = rnt.ResultStr.Substring(0, index1);
                        rnt.ResultStr = rnt.ResultStr.Substring(index1 + 1);

                        rnt.ResultStr = rnt.ResultStr.Replace("&", ",");

                        MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(rnt.ResultStr,
                                                                    out ds);
                    }

                    //字符串类型
                    FindResult findResult = new FindResult();

                    // Layer metadata for the result comes from the queried layer's configuration,
                    // not from the reply.
                    findResult.totalRcdNum = long.Parse(recNum);
                    findResult.layerId = filterCon.LayerCon.LayerLst[0];
                    findResult.displayFieldName =
                        mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).DisplayField;
                    findResult.geometryType =
                        mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).GeometryType;
                    findResult.spatialRef =
                        mapInfo.GetFeatureLayerByID(filterCon.LayerCon.LayerLst[0]).Spatialreference;
                    int num = 0;

                                          
                    // Because bRtnAll is 1 above, num is the reported count, and that many rows
                    // must be present in ds.Tables[0]. The else branch would cap it at the page
                    // size.
                    if (_pwQueryLayer.bRtnAll == 1)
                    {
                        num = int.Parse(recNum);
                    }
                    else
                    {
                        num = (int)Math.Min(_pwQueryLayer.nRcdNum, findResult.totalRcdNum);
                    }

                    List<Lawer.Base.Feature> features = new List<Lawer.Base.Feature>();
                    for (int i = 0; i < num; i++)
                    {
                        // Each row is copied into a one-row clone of the table so it can be
                        // converted on its own into the feature's attribute dictionary, with the
                        // layer's fields and systemFields passed along.
                        DataTable dataTable = ds.Tables[0].Clone();
                        Lawer.Base.Feature feature = new Lawer.Base.Feature();
                        dataTable.ImportRow(ds.Tables[0].Rows[i]);
                        feature.Attributes.Atts = Lawer.Base.Tools.DataTable2Dictionary(dataTable.Copy(),
                                                mapInfo.GetFeatureLayerByID(
                                                    (int)_pwQueryLayer.layerid).Fields, systemFields
                                                );
                                               

                        
                        
                        //几何类型
                        if (dataTable.Columns.Contains("GeomType"))
                        {
                            geomType = ds.Tables[0].Rows[i]["GeomType"].ToString();
                            // The row's GeomType text overrides the layer's geometry type: the
                            // three type names map to Point, Polyline and Polygon, and any other
                            // value leaves the previous type in place. Because this sets a
                            // result-wide field, the last row's type is the one reported.
                            switch (geomType)
                            {
                                case "点":
                                    findResult.geometryType = GeometryTypeEnum.Point.ToString();
                                    break;
                                case "线":
                                    findResult.geometryType = GeometryTypeEnum.Polyline.ToString();
                                    break;
                                case "面":
                                    findResult.geometryType = GeometryTypeEnum.Polygon.ToString();
                                    break;
                            }
                        }
                        //几何信息
                        string wkt;
                        // xyPoints uses ';' between values, which is changed to ',' before parsing
                        // in the result's geometry type and output spatial reference. When
                        // geometry was not requested or the column is absent, the feature's
                        // geometry is null.
                        if (filterCon.ResultCon.ReturnGeometry && dataTable.Columns.Contains("xyPoints"))
                        {
                            wkt = ds.Tables[0].Rows[i]["xyPoints"].ToString();
                            wkt = wkt.Replace(";", ",");
                            if (!string.IsNullOrEmpty(wkt))
                            {
                                feature.GeomTry = Filter_Con_Geom.StringToGeom(findResult.geometryType, wkt,
                                                                               filterCon.ResultCon.OutSR);
                            }
                        }
                        else
                        {
                            feature.GeomTry = null;
                        }
                        features.Add(feature);
                    }
                    // Each returned result registers its filter in the shared Tools.QueryList
                    // under the result's GUID.
                    Tools.QueryList.Add(findResult.GUID, filterCon);
                    findResult.Features = features.ToArray();
                    if (features.Count > 0)
                    {
                        // displayFieldList is the first feature's attribute keys joined by commas,
                        // e.g. "OID,NAME,CODE". With no features it is left unset.
                        string fieldNames = "";
                        using (
                            Dictionary<string, string>.KeyCollection.Enumerator enumerator =
                                features[0].Attributes.Atts.Keys.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                fieldNames += enumerator.Current + ",";
                            }
                        }
                        findResult.displayFieldList = fieldNames.TrimEnd(',');
                    }
                    return findResult;
                }
            }
            return null;
        }

        private void CreateFile(string fname, byte[] recdData)
        {
            // Any write failure is swallowed, so the query still returns its result without the
            // export file.
            try
            {
                // FileMode.Create overwrites any existing file, and ReadWrite sharing lets other
                // readers and writers open it while it is being written.
                FileStream fs = new FileStream(fname, FileMode.Create,
                       FileAccess.Write, FileShare.ReadWrite);
                BinaryWriter wt = new BinaryWriter(fs);

                wt.Write(recdData, 0, recdData.Length);
                wt.Close();
                fs.Close();
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal: a'b becomes
        /// 'a''b' once wrapped. null becomes an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 保存对"区"的"编制规则"
        /// </summary>
        /// <param name="areaNo"></param>
        /// <param name="areaLayerName"></param>
        /// <param name="ruleContent"></param>
        /// <returns></returns>
        public Rnt SaveAreaRules(string areaNo, string areaLayerName, string ruleContent)
        {
            // All three arguments are required. Every single quote in ruleContent is stored as
            // '@', so "{'max':5}" is saved as "{@max@:5}". getWaterUserIdsWithBuinessInfo turns
            // '@' back into quotes in the filter strings it takes from these rules, so a literal
            // '@' in those filters is read back as a quote.
            Rnt  result = new Rnt();

            if(string.IsNullOrWhiteSpace(areaNo) ||
                string.IsNullOrWhiteSpace(areaLayerName) ||
                string.IsNullOrWhiteSpace(ruleContent))
            {
                result.IsSuccess = false;
                result.Msg = "参数不能为空";
                return result;
            }

            //规则内容中的单引号以@保存
            while (ruleContent.IndexOf("'") > -1)
            {
                //to@
                ruleContent = ruleContent.Replace('\'','@');
            }

            // A missing or unreadable config file throws here, before the try, and reaches the
            // caller as an exception.
            string conString = GetInfoItem("ConfForDMA.xml", "connString");
           
            //确定区是否已经存在
            string sqlStr = string.Format ("select count(*) from {0} where 区域图层名称=@areaLayerName and 区域编号=@areaNo", AREAINFO_TABLENAME);

            try
            {
                using(SqlConnection conn = new SqlConnection(conString))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand(sqlStr, conn);
                    cmd.Parameters.AddWithValue("@areaLayerName", areaLayerName);
                    cmd.Parameters.AddWithValue("@areaNo", areaNo);
                    // Works as an upsert on the pair of area layer name and area number. An
                    // existing row has its rule text replaced; otherwise a new row is inserted.
                    int count = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Dispose();

                    if (count > 0)
                    {
                        sqlStr = "update AreaDmaRulesInfo set 规则信息=@ruleContent where 区域图层名称=@areaLayerName and 区域编号=@areaNo";
                        SqlCommand cmd_update = new SqlCommand(sqlStr, conn); 
                        cmd_update.Parameters.AddWithValue("@ruleContent", ruleContent);
                        cmd_update.Parameters.AddWithValue("@areaLayerName", areaLayerName);
                        cmd_update.Parameters.AddWithValue("@areaNo", areaNo);
                        cmd_update.ExecuteNonQuery();

                        cmd_update.Dispose();
                    }
                    else
                    {
                        sqlStr = "insert into AreaDmaRulesInfo (区域图层名称, 区域编号, 规则信息) values (@areaLayerName,@areaNo,@ruleContent)";
                        SqlCommand cmd_insert = new SqlCommand(sqlStr, conn);
                        cmd_insert.Parameters.AddWithValue("@areaLayerName", areaLayerName);
                        cmd_insert.Parameters.AddWithValue("@areaNo", areaNo);
                        cmd_insert.Parameters.AddWithValue("@ruleContent", ruleContent);
                        cmd_insert.ExecuteNonQuery();

                        cmd_insert.Dispose();
                    }
                }
            }
            catch(Exception e)
            {
                result.IsSuccess = false;
                result.Msg = e.Message;
                return result;
            }

            result.IsSuccess = true;
        
            return result;
        }

        /// <summary>
        /// 根据图形查询用户信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometry"></param>
        /// <param name="geometryType"></param>
        /// <param name="inSR"></param>
        /// <param name="where"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public QueryUserResult QueryUserInfo(string mapServerName, string geometry, string geometryType, int inSR, string where,
            string layerName)
        {
            // Finds equipment features of layerName inside the geometry, then returns the
            // water-user rows linked to them, together with each equipment's geometry.
            QueryUserResult result = new QueryUserResult();
            string layerId = getLayerIdByLayerName(mapServerName, layerName);
            Lawer.Base.LimitTool.AreaLimitToGeo(geometryType, geometry, inSR, "", "", -1, out geometryType, out geometry);
            FILTER_CON fc = new FILTER_CON(mapServerName, layerId, geometryType, geometry, inSR, 0, "", "", "", true, inSR, "", "", "", "json");
            //查询
            FindResult findResult = queryEquip(mapServerName, fc);
            // No matching equipment counts as success, with an explanatory message and empty
            // lists.
            if (findResult.Features.Length == 0)
            {
                result.isSuccess = true;
                result.Msg = "查询结果为0";
                return result;
            }
            // The equipment attribute and connection string come from the wateruserinfo relation
            // configured for this layer in AuxDataConfig.xml.
            MeterReferencedUserinfo meterReferencedUserinfo = this.getMeterReferencedWateruserField(layerName);
            string equipField = meterReferencedUserinfo.referenceField; //根据关联配置获取设备字段AuxDataConfig.xml     
            string connStr = meterReferencedUserinfo.connStr;

            string sqlStr = "1=1 ";
            // Maps each equipment number to its geometry so that user rows can be given a
            // location. Two features with the same number make Add throw, and that happens outside
            // the try.
            Dictionary<string, Lawer.Base.Geometry> dic = new Dictionary<string, Lawer.Base.Geometry>();
            foreach (Feature item in findResult.Features)
            {
                string str = item.Attributes.Atts[equipField];
                Lawer.Base.Geometry geo = item.GeomTry;
                dic.Add(str, geo);
            }
            // The caller's where text is added after the "1=1" seed as an extra condition.
            if (!string.IsNullOrWhiteSpace(where))
            {
                sqlStr = sqlStr + " and " + where;
            }

            // Builds a quoted, escaped list such as 'A1','A2' for the equipment-number IN
            // condition. The layer name goes in as the @layerName parameter.
            string eqStr = "";
            for (int i = 0; i < findResult.Features.Length; i++)
            {
                string str = findResult.Features[i].Attributes.Atts[equipField];
                if (i != 0)
                {
                    eqStr += ",";
                }
                eqStr += string.Format("'{0}'", EscapeSqlLiteral(str));
            }
            sqlStr += String.Format(" and 设备编号 in ({0}) and 图层名=@layerName", eqStr);

            try
            {
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    // The final statement reads from wateruserinfo, filtered by the caller's
                    // condition, the equipment numbers and the layer name.
                    SqlCommand cmd = new SqlCommand(String.Format("select * from wateruserinfo where {0}", sqlStr), conn);
                    cmd.Parameters.AddWithValue("@layerName", layerName ?? "");
                    DataSet ds = new DataSet();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(ds);
                    // No user rows is also reported as success, with the same message as an empty
                    // GIS result.
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        DataTable table = ds.Tables[0];
                        for (int i = 0; i < table.Rows.Count; i++)
                        {
                            Dictionary<string, string> att = new Dictionary<string, string>();
                            System.Data.DataRow row = table.Rows[i];
                            // Each user row's equipment number is looked up in the map built above
                            // to attach its geometry; several users of one meter share the same
                            // entry.
                            result.LocationList[row["设备编号"].ToString()] = dic[row["设备编号"].ToString()];
                            for (int j = 0; j < table.Columns.Count; j++)
                            {
                                string key = table.Columns[j].ToString();
                                string val = row[j].ToString();
                                // Column names are collected once, from the first row, so
                                // displayFieldList lists each column once in table order.
                                if (i == 0)
                                {
                                    result.displayFieldList.Add(key);
                                }
                                att.Add(key, val);
                            }
                            result.UserList.Add(att);
                        }
                    }
                    else
                    {
                        result.isSuccess = true;
                        result.Msg = "查询结果为0";
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                result.isSuccess = false;
                result.Msg = e.Message;
                return result;
            }

            result.isSuccess = true;  
          
            return result;
        }

        /// <summary>
        /// 查询配置中所有区的信息和对应的规则
        /// </summary>
        /// <returns></returns>
        public QueryAreasAndTheirRulesResult QueryAreasAndTheirRules(string mapServerName)
        {
            
            // Saved for appendRulesJsonInfo, which runs through the tree traversal below and has
            // no parameter for the service name.
            this.mapserverName = mapServerName;

            QueryAreasAndTheirRulesResult retult = new QueryAreasAndTheirRulesResult();
            
            // Area layers arrive sorted by ascending level. Each is queried over the map's full
            // extent, so every area feature on the layer is fetched.
            List<AreaLayerConfInfo> acis= GetAreaLayerConfInfo();

            List<FindResult> findResults = new List<FindResult>();

            foreach (AreaLayerConfInfo aci in acis)
            {
                string queryLayerId = this.getLayerIdByLayerName(mapServerName, aci.layerName);
                string geometry = MapGISCitySvr.Lawer.Base.Tools.ToJsJson(MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapServerName).FullExtent);
                // The same spatial reference code is passed as both input and output for the
                // extent query.
                int insr = 1;
                string geometryType = "Envelope";
                Lawer.Base.LimitTool.AreaLimitToGeo(geometryType, geometry, insr, "", "", -1, out geometryType, out geometry);
                FILTER_CON fc = new FILTER_CON(mapServerName, queryLayerId, geometryType, geometry, insr, 0, "", "", "", true, insr, "", "", "", "json");
                FindResult findResult = this.queryEquip(mapServerName, fc);
                findResults.Add(findResult);
            }

            // findResults has one entry per configured layer, so this branch is taken only when
            // the configuration lists no area layers.
            if (findResults.Count <= 0)
            {
                retult.IsSuccess = false;
                retult.Msg = "没有相关结果";
                return retult;
            }

            // Features of the lowest-level layer become the direct children of the root.
            foreach (Feature feature in findResults[0].Features)
            {
                OneAreaAndItsRules oaair = new OneAreaAndItsRules();
                oaair.Feature = feature;
                oaair.AreaName = feature.Attributes.Atts[AREA_NAME_FIELD];
                retult.Root.Children.Add(oaair);
            }

            if (findResults.Count > 1)
            {
                // Each later layer attaches its features under the node whose area name equals the
                // feature's parent name and whose level is one less. A level-3 feature with parent
                // "East" is placed under the node named "East" at level "2". A feature whose
                // parent is not yet in the tree is dropped.
                for (int i = 1; i < findResults.Count; i++)
                {
                    foreach (Feature feature in findResults[i].Features)
                    {
                        OneAreaAndItsRules oaair = new OneAreaAndItsRules();
                        oaair.Feature = feature;
                        oaair.AreaName = feature.Attributes.Atts[AREA_NAME_FIELD];

                        string parentAreaName = feature.Attributes.Atts[PARENT_AREA_NAME_FIELD];
                        // The parent level is computed as an integer minus one and written without
                        // padding, so "3" gives "2". It is then compared with the trimmed text of
                        // each node's level attribute.
                        string level = (Convert.ToInt32(feature.Attributes.Atts[LEVEL_FIELD]) - 1).ToString();

                        OneAreaAndItsRules o = this.getOneAreaAndItsRulesByAreaNameAndLevel(retult.Root, parentAreaName, level);

                        if (o != null)
                        {
                            o.Children.Add(oaair);
                        }
                    }
                }
            }
            //获取规则添加到retult中
            if (retult.Root.Children.Count > 0)
            {
                // Visits every node in the tree, the root first; appendRulesJsonInfo skips any
                // node that has no feature.
                this.areaRulesTraversal(retult.Root, appendRulesJsonInfo);
            }

            retult.IsSuccess = true;          
            return retult;
        }

        /// <summary>
        /// 通过areaname和level构造查询条件，这个查询结果就是需要的节点
        /// </summary>
        /// <param name="root"></param>
        /// <param name="areaname"></param>
        /// <returns></returns>
        private OneAreaAndItsRules getOneAreaAndItsRulesByAreaNameAndLevel(OneAreaAndItsRules root, string areaname, string level)
        {
            // Depth-first search in pre-order that returns the first node whose trimmed name and
            // level both match. A node without a Feature is never matched itself, but its children
            // are still searched.
            OneAreaAndItsRules result = null;
            if (root.Feature != null && root.Feature.Attributes.Atts[AREA_NAME_FIELD].ToString().Trim() == areaname.Trim()
                && root.Feature.Attributes.Atts[LEVEL_FIELD].ToString().Trim() == level.Trim())
            {
                result = root;
                return result;
            }
            if (root.Children.Count > 0)
            {
                foreach (OneAreaAndItsRules child in root.Children)
                {
                    result = this.getOneAreaAndItsRulesByAreaNameAndLevel(child, areaname, level);
                    if (result != null)
                    {
                        return result;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Map service name set by QueryAreasAndTheirRules and AnalysisLeakage and read by
        /// appendRulesJsonInfo and getWaterUserIdsWithBuinessInfo. It has to be set before those
        /// helpers run.
        /// </summary>
        private string mapserverName;
        private void appendRulesJsonInfo(OneAreaAndItsRules item)
        {
            Feature feature = item.Feature;
            if (feature == null)
            {
                return;
            }

            // Stored rules are keyed by layer name, so the feature's LayerID attribute is mapped
            // back to a name through the map service.
            string layerName = this.getLayerNameByLayerId(this.mapserverName, feature.Attributes.Atts["LayerID"]);
            string areaCode = feature.Attributes.Atts[AREA_CODE_FIELD];


            string rulesJsonInfo="";
  
            
            // Any failure here, including a missing row (ExecuteScalar returns null), is swallowed
            // and leaves the node's RulesJsonInfo unchanged.
            try
            {
                string connStr = GetInfoItem("ConfForDMA.xml", "connString").ToString();
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                conn.Open();

                SqlCommand cmd =
                    new SqlCommand(
                        string.Format("select 规则信息 from {0} where 区域图层名称=@areaLayerName and 区域编号=@areaCode",
                                      AREAINFO_TABLENAME), conn);
                cmd.Parameters.AddWithValue("@areaLayerName", layerName);
                cmd.Parameters.AddWithValue("@areaCode", areaCode);
                rulesJsonInfo = cmd.ExecuteScalar().ToString();
                cmd.Dispose();
                }
             
            }
            catch
            {
                
            }
            // Rules are attached only when non-empty text was read. A NULL column value converts
            // to an empty string and is skipped as well.
            if (rulesJsonInfo != "")
            {
                item.RulesJsonInfo = rulesJsonInfo;
            }
        }

        /// <summary>
        /// Pre-order traversal: fun runs on a node before any of its children, recursing to any
        /// depth.
        /// </summary>
        private void areaRulesTraversal(OneAreaAndItsRules root, areaRulesTraversalFun fun)
        {
            fun(root);
            foreach (OneAreaAndItsRules o in root.Children)
            {
                areaRulesTraversal(o, fun);
            }
        }

        delegate void areaRulesTraversalFun(OneAreaAndItsRules item);

        /// <summary>
        /// 漏损分析
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="areaInfoList"></param>
        /// <param name="handleValueInfo"></param>
        /// <param name="ruleType"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="useHistoryResult"></param>
        /// <returns></returns>
        public AnalysisLeakageResults AnalysisLeakage(string mapServerName,string areaInfoList,string handleValueInfo,string ruleType,
            string startDate,string endDate,bool useHistoryResult)
        {

            AnalysisLeakageResults result = new AnalysisLeakageResults();
            // Set before the loop because getWaterUserIdsWithBuinessInfo reads the service name
            // from this field.
            this.mapserverName = mapServerName;

            //基本参数检测
            if (string.IsNullOrWhiteSpace(areaInfoList)
                || string.IsNullOrWhiteSpace(ruleType) )
            {
                result.IsSuccess = false;
                result.Msg = "参数不能为空";
                return result;
            }
            // Both dates must be present; they are parsed later with Convert.ToDateTime using the
            // current culture.
            if (string.IsNullOrWhiteSpace(startDate) || string.IsNullOrWhiteSpace(endDate))
            {
                result.IsSuccess = false;
                result.Msg = "时间需要设定";
                return result;
            }

            //转换handleValueInfo到字典中
            Dictionary<string ,Dictionary<string,float>> handleValueInfoDic = new Dictionary<string,Dictionary<string,float>>();
            if (!string.IsNullOrWhiteSpace(handleValueInfo))
            {
                // handleValueInfo holds manual entries separated by '$', each in the form
                // "elementGuid,yyyyMM,value". "g1,201901,12.5$g1,201902,10" gives g1 → {201901:
                // 12.5, 201902: 10}. The month key must match the yyyyMM string used when the
                // months are computed. An entry with fewer than three parts, a repeated guid and
                // month pair, or an unparsable number throws, and no try surrounds this.
                foreach (string hvi in handleValueInfo.Split('$'))
                {
                    string[] hvis=hvi.Split(',');
                    string id = hvis[0];
                    string dateStr = hvis[1];
                    float ov = float.Parse(hvis[2]);
                    Dictionary<string, float> d;
                    if (handleValueInfoDic.Keys.Contains(id))
                    {
                        d=handleValueInfoDic[id];                        
                        d.Add(dateStr, ov);
                    }
                    else
                    {
                        d = new Dictionary<string, float>();
                        d.Add(dateStr, ov);
                        handleValueInfoDic.Add(id, d);
                    }
                }
            }


            //对每个区进行循环，做漏损分析
            foreach (string s in areaInfoList.Split('$'))
            {
                // areaInfoList holds "layerName,areaCode" pairs separated by '$'. A pair without a
                // comma throws IndexOutOfRangeException.
                string areaLayerName=s.Split(',')[0];
                string areaCode = s.Split(',')[1];

                
                OneAreaRules oar=getAreaAndRules(areaLayerName, areaCode);
                // Areas with no stored row or no rule list are skipped without any message.
                if (oar == null || oar.rules == null)
                {
                    continue;
                }
                       
                foreach (OneRule r in oar.rules)
                {
                    // Only rules whose type equals ruleType are evaluated, and each adds one
                    // result; an area with two matching rules contributes two results.
                    if (r.ruleType == ruleType)
                    {
                        OneAnalysisLeakageResult oalr = AnalysisOneAreaLeakageResult(areaLayerName, areaCode,
                            handleValueInfoDic, r, startDate, endDate, useHistoryResult);
                        // A null result means reading stored history failed. The whole call then
                        // fails and discards the results gathered for earlier areas.
                        if (oalr == null)
                        {
                            result.IsSuccess = false;
                            result.Msg = "读取历史分析结果失败";
                            return result;
                        }
                        result.Results.Add(oalr);
                    }
                }
            }
            
            result.IsSuccess = true;
            return result;
        }

        private OneAreaRules getAreaAndRules(string areaLayerName,string areaCode)
        {
            // Opens its own connection outside any try, so database errors here reach
            // AnalysisLeakage's caller as exceptions. The connection is closed explicitly on both
            // normal return paths.
            string connStr = GetInfoItem("ConfForDMA.xml", "connString");
            string queryStr = string.Format("select count(*) from {0} where 区域图层名称=@areaLayerName and 区域编号=@areaCode",
                                         AREAINFO_TABLENAME);
            SqlConnection conn=new SqlConnection(connStr);
            conn.Open();
            SqlCommand cmd = new SqlCommand(queryStr, conn);
            cmd.Parameters.AddWithValue("@areaLayerName", areaLayerName);
            cmd.Parameters.AddWithValue("@areaCode", areaCode);
            int count = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            // No row for the area gives null, which the caller treats as having no rules.
            if (count == 0)
            {
                conn.Close();
                conn.Dispose();
                return null;
            }
            
            SqlCommand cmd_query =
                new SqlCommand(
                    string.Format("select 规则信息 from {0} where 区域图层名称=@areaLayerName and 区域编号=@areaCode",
                                  AREAINFO_TABLENAME), conn);
            cmd_query.Parameters.AddWithValue("@areaLayerName", areaLayerName);
            cmd_query.Parameters.AddWithValue("@areaCode", areaCode);
            string rulesJsonInfo = cmd_query.ExecuteScalar().ToString();
            cmd_query.Dispose();

            conn.Close();
            conn.Dispose();

            if (string.IsNullOrWhiteSpace(rulesJsonInfo))
            {
                return null;
            }

            // SaveAreaRules stores single quotes as '@', so only rule JSON written with
            // double-quoted strings deserializes here.
            JavaScriptSerializer jss = new JavaScriptSerializer();
            return jss.Deserialize<OneAreaRules>(rulesJsonInfo);
        }

        private OneAnalysisLeakageResult AnalysisOneAreaLeakageResult(string areaLayerName,string areaCode,Dictionary<string,Dictionary<string,float>> handleValueInfoDic,OneRule oneRule,string startDate,string endDate,bool useHistoryResult)
        {
            // Produces one value and rate per month in the range, taking stored results where
            // allowed and computing and saving the rest. It then derives the period totals from
            // the monthly figures.
            string connStr = GetInfoItem("ConfForDMA.xml", "connString");
            OneAnalysisLeakageResult result = new OneAnalysisLeakageResult();
            result.AreaCode = areaCode;
            result.AreaLayerName = areaLayerName;
            string ruleType = oneRule.ruleType;
            
            

            //如果选择使用已有的结果，那么查已有的结果表，拿到结果后从日期列表中去除。
            DateTime sd=Convert.ToDateTime(startDate);
            DateTime ed=Convert.ToDateTime(endDate);
            // One entry per calendar month from the start month to the end month inclusive, each
            // dated the 1st.
            List<DateTime> dates = splitDate(sd, ed);
            // With useHistoryResult, each month that already has a stored non-null value and rate
            // for this area and rule type is read from the table. That month is removed from
            // dates, so only the remaining months are computed.
            if (useHistoryResult)
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(connStr))
                    {
                        conn.Open();
                        for (int i = 0; i < dates.Count; i++)
                        {
                            DateTime dt = dates[i];
                            
                            SqlCommand cmd =
                                new SqlCommand(
                                    "select count(*) from DmaAnalysisResult where 区域图层名称=@areaLayerName and 区域编号=@areaCode and 计算月份=@month and 规则类型=@ruleType and 漏损值 is not null and 漏损率 is not null", conn);
                            cmd.Parameters.AddWithValue("@areaLayerName", areaLayerName);
                            cmd.Parameters.AddWithValue("@areaCode", areaCode);
                            cmd.Parameters.AddWithValue("@month", dateTimeToString(dt));
                            cmd.Parameters.AddWithValue("@ruleType", ruleType);
                            int count = Convert.ToInt32(cmd.ExecuteScalar());
                            cmd.Dispose();
                           
                            if (count > 0)
                            {
                                SqlCommand cmd_query =
                                    new SqlCommand(
                                        "select 漏损值,漏损率 from DmaAnalysisResult where 区域图层名称=@areaLayerName and 区域编号=@areaCode and 计算月份=@month and 规则类型=@ruleType and 漏损值 is not null and 漏损率 is not null", conn);
                                cmd_query.Parameters.AddWithValue("@areaLayerName", areaLayerName);
                                cmd_query.Parameters.AddWithValue("@areaCode", areaCode);
                                cmd_query.Parameters.AddWithValue("@month", dateTimeToString(dt));
                                cmd_query.Parameters.AddWithValue("@ruleType", ruleType);
                                SqlDataReader dr = cmd_query.ExecuteReader();
                                if (dr.Read())
                                {
                                    oneResult r = new oneResult();
                                    r.Date = dateTimeToString(dt);
                                    r.Value = float.Parse(dr[0].ToString());
                                    r.Rate = float.Parse(dr[1].ToString());
                                    result.Values.Add(r);
                                    // Removing the current month and stepping i back keeps the
                                    // loop on the next month. For [Jan, Feb, Mar] with Feb stored,
                                    // Feb is removed at i = 1, i drops to 0, and the increment
                                    // returns it to 1, which is now Mar.
                                    dates.RemoveAt(i);
                                    i--;
                                }
                                dr.Dispose();
                                cmd_query.Dispose();
                            }
                               
                        }
                        conn.Close();
                    }
                }
                catch (Exception e)
                {
                    // Any database error while reading history returns null, which AnalysisLeakage
                    // reports as a history read failure.
                    return null;
                }
                
            }

            
            // Caches the user ids found for each calculation element by its guid. The GIS and
            // user-table lookups for an element therefore run once per call, however many months
            // are computed.
            Dictionary<string, List<string>> idTable = new Dictionary<string, List<string>>();
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                foreach (DateTime dt in dates)
                {
                    // Per month, validWaterUse sums the elements marked isAdd and invalidWaterUse
                    // sums the others. sw is the base: base elements marked isAdd are added to it
                    // and other base elements are subtracted.
                    float validWaterUse = 0;
                    float invalidWaterUse = 0;
                    float sw = 0;
                   
                    foreach (CalculateElement ce in oneRule.elements)
                    {
                        //进，出
                        if (ce.dataFrom == "0")
                        {
                            List<string> ids;
                            //如果通过guid没有查到，则查数据库

                            if (!idTable.Keys.Contains(ce.guid))
                            {
                                // A failed lookup returns null, and that null is cached. The total
                                // below then fails inside its own try and yields NaN, so this
                                // element adds nothing in any month.
                                ids = getWaterUserIdsWithBuinessInfo(ce.buinessInfo);
                                idTable.Add(ce.guid, ids);
                            }
                            else
                            {
                                ids = idTable[ce.guid];
                            }
                            
                            float sv=getTotalWaterUseWithBuinessInfo(ce.buinessInfo,ids, dt);

                            // A NaN total means the water-use database could not be read for this
                            // element and month, and the element is left out of all three sums.
                            if (float.IsNaN(sv))
                            {
                                
                            }
                            else if(ce.isAdd)
                            {
                                validWaterUse += sv;
                                if (ce.isBaseValue)
                                {
                                    sw += sv;
                                }
                            }
                            else
                            {
                                invalidWaterUse += sv;
                                if (ce.isBaseValue)
                                {
                                    sw -= sv;
                                }
                            }
                        }
                        //scada
                        else if (ce.dataFrom == "1")
                        {
                            float sv = 0;
                            // The SCADA value is the sum over all configured sites. Errors from
                            // getScadaValueForWelteTor are not caught here and end the whole
                            // analysis.
                            foreach(ScadaInfo si in ce.scadaInfos)
                            {
                                sv+=getScadaValueForWelteTor(si,dt);
                            }
                            
                            if (ce.isAdd)
                            {
                                validWaterUse += sv;
                                if (ce.isBaseValue)
                                {
                                    sw += sv;
                                }
                            }
                            else
                            {
                                invalidWaterUse += sv;
                                if (ce.isBaseValue)
                                {
                                    sw -= sv;
                                }
                            }
                        }
                        //目测
                        else if(ce.dataFrom == "2")
                        {
                            string guid = ce.guid;
                            // Manual values are keyed by element guid and yyyyMM, e.g. "201903". A
                            // month with no entry uses the element's defaultValue instead.
                            string month=dt.ToString("yyyyMM");
                            float sv = 0;

                            if (handleValueInfoDic.Keys.Contains(guid) && handleValueInfoDic[guid].Keys.Contains(month))
                            {
                                sv = handleValueInfoDic[guid][month];
                            }
                            else
                            {
                                sv = ce.defaultValue;
                            }
                            

                            if (float.IsNaN(sv))
                            {

                            }
                            else if (ce.isAdd)
                            {
                                validWaterUse += sv;
                                if (ce.isBaseValue)
                                {
                                    sw += sv;
                                }
                            }
                            else
                            {
                                invalidWaterUse += sv;
                                if (ce.isBaseValue)
                                {
                                    sw -= sv;
                                }
                            }
                        }
                    }

                    oneResult r = new oneResult();
                    
                    // Value is valid minus invalid, floored at 0. Rate is that same difference
                    // divided by the base, or 0 when the base is not positive. For valid 1000,
                    // invalid 800 and base 1000, the month gets Value 200 and Rate 0.2. Rate is
                    // not floored, so valid below invalid with a positive base gives Value 0 and a
                    // negative Rate.
                    r.Value = validWaterUse-invalidWaterUse<=0?0:validWaterUse-invalidWaterUse;
                    r.Rate = sw <= 0 ? 0 : (validWaterUse - invalidWaterUse) / sw;
                    r.Date = dt.ToString("yyyyMM");


                    result.Values.Add(r);

                    // Every computed month is written back by inserting or updating its row, so
                    // later calls with useHistoryResult can reuse it.
                    saveOneResultIntoDatabase(conn, areaLayerName, areaCode, r.Date, r.Value,r.Rate, ruleType);
                }
                conn.Close();
            }


            // The period rate is total value divided by total base, where each month's base is
            // recovered as Value / Rate and months with a non-positive rate add nothing. Months
            // (200, 0.2) and (100, 0.1) give 300 / (1000 + 1000) = 0.15. If no month has a
            // positive rate, the division is by zero and TotalRate becomes NaN or infinity.
            float sumValue = 0;
            
            float sumsw = 0;

            foreach (oneResult r in result.Values)
            {
                sumValue += r.Value;
                if (r.Rate <= 0)
                {
                    sumsw += 0;
                }
                else
                {
                    sumsw += (r.Value / r.Rate);
                }
            }
            result.TotalRate = Math.Round((sumValue / sumsw), 4);
            result.TotalValue = sumValue;
            return result;
        }

        private float getScadaValue(ScadaInfo scadaInfo, DateTime dt)
        {
            float result = 0;
            return result;
        }

        private float getScadaValueForWelteTor(ScadaInfo scadaInfo, DateTime dt)
        {
            // Reads the SCADA value for one site and mark in the given month. The staging database
            // is the one named by scadaConnString in WaterAnalysisDataSourceForStagingTables.xml.
            // A month with no reading gives 0.
            float result = 0;
            string siteid = scadaInfo.siteId;
            string mark = scadaInfo.mark;
            string configName = GetWaterAnalysisConfDir();
            SqlConnection conn = new SqlConnection(GetInfoItem(configName, "WaterAnalysisDataSourceForStagingTables.xml", "scadaConnString"));
           
            // The month start is built without zero padding, e.g. "2019-3-01 00:00:00"; the end is
            // the next month's start from getNextMonthStartPoint.
            string startdateStr = string.Format("{0}-{1}-01 00:00:00", dt.Year, dt.Month);
            string enddateStr = getNextMonthStartPoint(dt);
            // The upper bound is inclusive, so a reading stamped exactly at midnight on the 1st
            // matches both that month and the previous one. Only the first row is read and there
            // is no ORDER BY, so when a month has several readings the one used depends on the
            // server.
            SqlCommand cmd =
                new SqlCommand(
                    "select checkvalue from ScadaDataForDma where checktime>=@startDate and checktime<=@endDate and siteid=@siteId and sname=@mark",conn);
            cmd.Parameters.AddWithValue("@startDate", startdateStr);
            cmd.Parameters.AddWithValue("@endDate", enddateStr);
            cmd.Parameters.AddWithValue("@siteId", siteid ?? "");
            cmd.Parameters.AddWithValue("@mark", mark ?? "");
            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                result = float.Parse(dr[0].ToString());
            }
            
            cmd.Dispose();
            dr.Dispose();



            conn.Close();
            return result;
        }

        private List<DateTime> splitDate(DateTime startDate,DateTime endDate)
        {
            // The day and time of both dates are ignored: 2019-11-15 to 2020-02-03 gives Nov 1,
            // Dec 1, Jan 1 and Feb 1. A start month after the end month gives an empty list.
            List<DateTime> result = new List<DateTime>();

            int startYear = startDate.Year;
            int endYear = endDate.Year;
            int startMonth = startDate.Month;
            int endMonth = endDate.Month; 
            while (startYear < endYear || (startYear == endYear && startMonth <= endMonth))
            {
                DateTime dt = new DateTime(startYear, startMonth, 1);
                result.Add(dt);
                startMonth++;
                // Month 13 rolls over to January of the next year.
                if (startMonth == 13)
                {
                    startMonth = 1;
                    startYear++;
                }
            }
            return result;
        }

        private string dateTimeToString(DateTime date)
        {
            string yearStr = date.Year.ToString();
            // Pads the month to two digits, so March 2019 gives "201903". This is the same form as
            // dt.ToString("yyyyMM"), which is used when results are saved.
            string monthStr = date.Month > 9 ? date.Month.ToString() : "0" + date.Month.ToString();
            return yearStr + monthStr;
        }
        /// <summary>
        /// Returns the first instant of the following month as text: December 2019 gives
        /// "2020-01-01 00:00:00".
        /// </summary>
        private string getNextMonthStartPoint(DateTime dt)
        {
            int month = dt.Month;
            int year = dt.Year;
            month++;
            if (month==13)
            {
                year++;
                month = 1;
            }
            DateTime d = new DateTime(year, month, 1);

            return d.ToString("yyyy-MM-dd") + " 00:00:00";
        }

        private List<string> getWaterUserIdsWithBuinessInfo(BuinessInfo buinessInfo)
        {
            // Finds the equipment that matches an element's business info in the GIS, then returns
            // the user numbers linked to that equipment in the water-user table. Returns null on a
            // database error.
            List<string> result = new List<string>();
            string geometryType = buinessInfo.geometryType;
            string geometry = buinessInfo.geometry;
            // Uses the mapserverName field, so AnalysisLeakage must set it before this runs.
            string layerId = this.getLayerIdByLayerName(mapserverName, buinessInfo.equipLayerName);
            // Turns the '@' placeholders stored by SaveAreaRules back into single quotes. The
            // change is written into buinessInfo itself, so later reads of the same object see the
            // restored text.
            while (buinessInfo.filterEquipWhere.IndexOf('@') > -1)
            {
                buinessInfo.filterEquipWhere = buinessInfo.filterEquipWhere.Replace('@', '\'');
            }
            // The element's geometry is converted with spatial reference code 1, and the same code
            // is used as both input and output for the query.
            Lawer.Base.LimitTool.AreaLimitToGeo(geometryType, geometry, 1, "", "", -1, out geometryType, out geometry);
            FILTER_CON fc = new FILTER_CON(mapserverName, layerId, geometryType, geometry, 1, 0, "", buinessInfo.filterEquipWhere, "", true, 1, "", "", "", "json");
            //查询
            FindResult findResult = this.queryEquip(mapserverName,fc);
            
            
            // The equipment attribute and the user-table connection come from the wateruserinfo
            // relation configured for the equipment layer.
            MeterReferencedUserinfo meterReferencedUserinfo = this.getMeterReferencedWateruserField(buinessInfo.equipLayerName);
            string equipNoField=meterReferencedUserinfo.referenceField;
            string connStr = meterReferencedUserinfo.connStr;

            List<string> equidIds = new List<string>();
            foreach (Feature f in findResult.Features)
            {
                equidIds.Add(f.Attributes.Atts[equipNoField]);               
            }

            string queryStr = "select 用户号 from WATERUSERINFO where 图层名=@layerName ";


            // Builds ('A1','A2') from equipment numbers A1 and A2. If no equipment is found, the
            // IN condition is left out altogether, so every user on the layer is returned, subject
            // only to filterUserWhere.
            string inStr = "";
            foreach (string s in equidIds)
            {
                if (inStr == "")
                {
                    inStr += "(";
                }
                else
                {
                    inStr += ",";
                }
                inStr = inStr + "'" + EscapeSqlLiteral(s) + "'";
                if (s == equidIds[equidIds.Count-1])
                {
                    inStr += ")";
                }
            }
            if (inStr != "")
            {
                queryStr += string.Format(" and 设备编号 in {0}", inStr);  
            }
            
            // The optional user filter gets the same '@'-to-quote restoration and is ANDed onto
            // the query.
            if (!string.IsNullOrWhiteSpace(buinessInfo.filterUserWhere))
            {
                while (buinessInfo.filterUserWhere.IndexOf('@') > -1)
                {
                    buinessInfo.filterUserWhere = buinessInfo.filterUserWhere.Replace('@', '\'');
                }
                queryStr = queryStr + " and " + buinessInfo.filterUserWhere;
            }
            try
            {
                
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    
                    SqlCommand cmd = new SqlCommand(queryStr, conn);
                    cmd.Parameters.AddWithValue("@layerName", buinessInfo.equipLayerName ?? "");
                    SqlDataReader sdr = cmd.ExecuteReader();
                    while (sdr.Read())
                    {
                        result.Add(sdr[0].ToString());
                    }
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
            }
            catch
            {
                // Any database error returns null instead of a partial list.
                return null;
            }
            return result;

        }

        private float getTotalWaterUseWithBuinessInfo(BuinessInfo buinessInfo, List<string> userIds, DateTime dt)
        {
            // Sums one month's water use over all user numbers, on one connection taken from
            // waterUseConnString. Any error returns NaN so that the caller can leave the element
            // out.
            float result=0;
            // meterReadingCycle selects how getOneUserWaterUse turns each user's reading into a
            // monthly figure. Values other than 1 and 2 give 0 for every user.
            int meterReadingCycle = buinessInfo.meterReadingCycle;
            string configname = GetWaterAnalysisConfDir();
            string connStr = GetInfoItem(configname,"WaterAnalysisDataSourceForStagingTables.xml", "waterUseConnString");
            try
            {
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    foreach (string userId in userIds)
                    {
                        result += this.getOneUserWaterUse(meterReadingCycle, userId, dt, conn);
                    }
                    conn.Close();
                }
            }
            catch
            {
                return float.NaN;
                
            }
                

            return result;
        }
        private float getOneUserWaterUse(int meterReadingCycle,string userid,DateTime dt,SqlConnection conn)
        {
            // Usage rows live in one table per year, named WASTEWATER_ plus the year. A reading
            // belongs to the month in which its reading date falls.
            float result = 0;
            // Bounds run from the 1st of the month, unpadded as in "2019-3-01 00:00:00", up to but
            // not including the 1st of the next month.
            string startDateStr = string.Format("{0}-{1}-01 00:00:00", dt.Year, dt.Month);
            string endDateStr =  this.getNextMonthStartPoint(dt);
            string tableName="WASTEWATER_" + dt.Year.ToString();

            SqlCommand cmd =
                new SqlCommand(
                    string.Format("select count(*) from {0} where 抄表日期>=@startDate and 抄表日期<@endDate and 用户号=@userId",
                                  tableName), conn);
            cmd.Parameters.AddWithValue("@startDate", startDateStr);
            cmd.Parameters.AddWithValue("@endDate", endDateStr);
            cmd.Parameters.AddWithValue("@userId", userid);
            int count = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Dispose();
            // Monthly cycle: the usage of the month's reading, or 0 when there is none.
            if (meterReadingCycle == 1)
            {                             
                if (count == 0)
                {
                    result = 0;
                }
                else
                {
                    SqlCommand cmd2 =
                        new SqlCommand(
                            string.Format(
                                "select 用水量 from {0} where 抄表日期>=@startDate and 抄表日期<@endDate  and 用户号=@userId",
                                tableName), conn);
                    cmd2.Parameters.AddWithValue("@startDate", startDateStr);
                    cmd2.Parameters.AddWithValue("@endDate", endDateStr);
                    cmd2.Parameters.AddWithValue("@userId", userid);
                    // With several readings in the month, only the first row returned is used.
                    result = float.Parse(cmd2.ExecuteScalar().ToString());
                    cmd2.Dispose();
                }
            }
            else if (meterReadingCycle == 2)
            {
                
                // Two-month cycle: the month's own reading is halved, and a month without one
                // takes half of the previous month's reading. For March 2019 with no March row, a
                // February reading of 60 gives 30.
                if (count == 0)
                {
                    //如果这个月没有数据，则查前一个月
                    endDateStr = string.Format("{0}-{1}-01 00:00:00", dt.Year, dt.Month);
                    // January's previous month is December of the previous year, so the query
                    // switches to the previous year's table.
                    if(dt.Month==1)
                    {
                        startDateStr = string.Format("{0}-{1}-01 00:00:00", dt.Year - 1, 12);
                        //注意：取上年度表。
                        tableName = "WASTEWATER_" + (dt.Year - 1).ToString();
                    }
                    else
                    {
                        startDateStr = string.Format("{0}-{1}-01 00:00:00", dt.Year, dt.Month-1);
                        tableName = "WASTEWATER_" + dt.Year.ToString();
                    }
                    
                    SqlCommand cmd2 =
                        new SqlCommand(
                            string.Format(
                                "select 用水量 from {0} where 抄表日期>=@startDate and 抄表日期<@endDate  and 用户号=@userId",
                                tableName), conn);
                    cmd2.Parameters.AddWithValue("@startDate", startDateStr);
                    cmd2.Parameters.AddWithValue("@endDate", endDateStr);
                    cmd2.Parameters.AddWithValue("@userId", userid);
                    // If the previous month has no reading either, ExecuteScalar returns null and
                    // ToString throws. getTotalWaterUseWithBuinessInfo catches that and returns
                    // NaN for the whole element.
                    result = float.Parse(cmd2.ExecuteScalar().ToString())/2;
                    cmd2.Dispose();
                }
                else
                {
                    SqlCommand cmd2 =
                        new SqlCommand(
                            string.Format("select 用水量 from {0} where 抄表日期>=@startDate and 抄表日期<@endDate and 用户号=@userId",
                            tableName),conn);
                    cmd2.Parameters.AddWithValue("@startDate", startDateStr);
                    cmd2.Parameters.AddWithValue("@endDate", endDateStr);
                    cmd2.Parameters.AddWithValue("@userId", userid);
                    result = float.Parse(cmd2.ExecuteScalar().ToString())/2;
                    cmd2.Dispose();
                }
            }

            return result;
        }

        private void saveOneResultIntoDatabase(SqlConnection conn,string areaLayerName, string areaCode, string month, float value, float rate,string ruleType)
        {
            // Upserts one monthly result keyed by area layer name, area code, month and rule type,
            // using the caller's open connection.
            string sqlStr = "select count(*) from DmaAnalysisResult where 区域图层名称=@areaLayerName and 区域编号=@areaCode and 计算月份=@month and 规则类型=@ruleType";
          
            SqlCommand cmd = new SqlCommand(sqlStr, conn); 
            cmd.Parameters.AddWithValue("@areaLayerName", areaLayerName);
            cmd.Parameters.AddWithValue("@areaCode", areaCode);
            cmd.Parameters.AddWithValue("@month", month);
            cmd.Parameters.AddWithValue("@ruleType", ruleType);
            int count=Convert.ToInt32(cmd.ExecuteScalar()); 
            cmd.Dispose();
            if (count == 0)
            {
                sqlStr = "insert into  DmaAnalysisResult (区域图层名称,区域编号,计算月份,漏损值,漏损率,计算时间,规则类型) values (@areaLayerName,@areaCode,@month,@value,@rate,@calcTime,@ruleType)";     
            }
            else
            {
                sqlStr = "update DmaAnalysisResult set 漏损值=@value,漏损率=@rate,计算时间=@calcTime where 区域图层名称=@areaLayerName and  区域编号=@areaCode and 计算月份=@month and 规则类型=@ruleType";
            }
            SqlCommand cmd_insert = new SqlCommand(sqlStr, conn);
            cmd_insert.Parameters.AddWithValue("@areaLayerName", areaLayerName);
            cmd_insert.Parameters.AddWithValue("@areaCode", areaCode);
            cmd_insert.Parameters.AddWithValue("@month", month);
            cmd_insert.Parameters.AddWithValue("@value", value);
            cmd_insert.Parameters.AddWithValue("@rate", rate);
            // The calculation time is stored as DateTime.Now formatted by the current culture.
            cmd_insert.Parameters.AddWithValue("@calcTime", DateTime.Now.ToString());
            cmd_insert.Parameters.AddWithValue("@ruleType", ruleType);
            cmd_insert.ExecuteNonQuery();
            cmd_insert.Dispose();
        }
        
        /// <summary>
        /// 查询一级大表
        /// </summary>
        /// <returns></returns>
        public AnalysisLeakageResults QueryOnelevelDMA(string startYear, string startMonth, string endYear, string endMonth)
        {
            // Compares the total outflow recorded for a configured tag in the dispatch database
            // with the total consumption of all master-meter accounts listed in the business
            // database, over a month range. It returns one result holding the difference and its
            // ratio to outflow.
            AnalysisLeakageResults result = new AnalysisLeakageResults();
            int startYearValue, endYearValue;
            // Only the years are validated. A non-numeric endMonth throws from Convert.ToInt32
            // below, outside the try.
            if (!int.TryParse(startYear, out startYearValue) || !int.TryParse(endYear, out endYearValue))
            {
                result.IsSuccess = false;
                result.Msg = "年份参数非法";
                return result;
            }
            // kelyy.xml sits in the DMA configuration directory and supplies the tag name and the
            // business and dispatch connection strings. The water-use connection string comes from
            // the water-analysis configuration.
            string tagnameStr = GetInfoItem("kelyy.xml", "tagname");
            string connStrForWasteWater = GetInfoItem(Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\conf\\Peldavia_MapGISCitySvr_WaterAnalysis\\", "WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            string connStrForBussiness = GetInfoItem("kelyy.xml", "bussinessConnection");
            string connStrForDispatch = GetInfoItem("kelyy.xml", "dispatchConnection");
            string startDateStr = startYear + "-" + startMonth + "-1 00:00:00";
            // The range starts on the 1st of the start month and ends before the 1st of the month
            // after endMonth: 2019-3 to 2019-5 gives "2019-3-1 00:00:00" to "2019-6-1 00:00:00".
            // For December the end is "2019-12-31 23:59:59" rather than the next year's start.
            string endDateStr = endMonth != "12" ? endYear + "-" + (Convert.ToInt32(endMonth) + 1).ToString() + "-1 00:00:00" : endYear + "-12-31 23:59:59";
            string outQuery ;
            string inQuery;
                        
            // Data is split into yearly tables: Y plus the year for outflow and wastewater_ plus
            // the year for consumption. A range spanning years therefore unions one sum per year
            // inside an outer sum. The first year is limited from the start date, the last year up
            // to the end date, and middle years are taken whole: 2018 to 2020 reads Y2018 from the
            // start, all of Y2019, and Y2020 up to the end.
            if (startYear != endYear)
            {
                outQuery = "select sum(t.出水量) from (";
                inQuery = "select sum(t.用水量) from(";
                for (int i = 0; Convert.ToInt32(startYear) + i <= Convert.ToInt32(endYear); i++)
                {
                    if (i == 0)
                    {
                        outQuery += string.Format("select sum(value) as 出水量 from Y{0} where tagname=@tagname and time>=@startDate", startYearValue);                       
                        inQuery += string.Format("select sum(用水量) as 用水量 from wastewater_{0} t where t.用户号 in (@equipno) and 抄表日期>=@startDate", startYearValue);
                    }
                    else if (Convert.ToInt32(startYear)+i==Convert.ToInt32(endYear))
                    {
                        outQuery = outQuery + " union " + string.Format("select sum(value) as 出水量 from Y{0} where tagname=@tagname and time<@endDate) t", endYearValue);                      
                        inQuery = inQuery + " union " + string.Format("select sum(用水量) as 用水量 from wastewater_{0} t where t.用户号 in (@equipno) and 抄表日期<@endDate)t", endYearValue);
                    }
                    else
                    {
                        outQuery = outQuery + " union " + string.Format("select sum(value) as 出水量 from Y{0} where tagname=@tagname", Convert.ToInt32(startYear) + i);
                        inQuery = inQuery + " union " + string.Format("select sum(用水量) as 用水量 from wastewater_{0} t where t.用户号 in (@equipno)", Convert.ToInt32(startYear) + i);
                    }
                }
            }
            else
            {
                // Within a single year, one table is read with both bounds.
                outQuery =
                    string.Format("select sum(value) from Y{0} where tagname=@tagname and time>=@startDate and time<@endDate",
                                  startYearValue);
                
                inQuery = string.Format("select sum(用水量) from wastewater_{0} t where 用户号 in (@equipno) and 抄表日期>=@startDate and 抄表日期<@endDate",
                                         startYearValue);
                            
            }

            try
            {
                //获得出水总量                
                //取数据库连接
                SqlConnection conn = new SqlConnection(connStrForDispatch);
                SqlCommand cmd = new SqlCommand(outQuery, conn);
                cmd.Parameters.AddWithValue("@tagname", tagnameStr);
                cmd.Parameters.AddWithValue("@startDate", startDateStr);
                cmd.Parameters.AddWithValue("@endDate", endDateStr);
                double outWater;
                conn.Open();
                outWater = Convert.ToDouble(cmd.ExecuteScalar());
                cmd.Dispose();
                conn.Close();
                conn.Dispose();

                //获得用水量
                conn.ConnectionString = connStrForBussiness;
                // The same connection and command objects are re-pointed at each database in turn.
                // The command keeps the @tagname, @startDate and @endDate parameters added above,
                // and the consumption query relies on them for its dates.
                cmd.Connection = conn;
                List<string> equidNos = new List<string>();

                // Collects every distinct value of the 总表户号 column in 分表信息; each is escaped and
                // quoted below.
                cmd.CommandText = string.Format("select distinct 总表户号 from 分表信息");
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    equidNos.Add("'" + EscapeSqlLiteral(dr[0].ToString()) + "'");
                }
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
                string equidNoStr = string.Join(",", equidNos);

                conn.ConnectionString = connStrForWasteWater;
                cmd.Connection = conn;
                // @equipno is text, not a parameter: it is replaced by the quoted list, so in
                // (@equipno) becomes in ('A','B'). An empty list leaves in (), which the server
                // rejects, and that error comes back in Msg.
                cmd.CommandText = inQuery.Replace("@equipno", equidNoStr);
                double inWater;
                conn.Open();
                inWater = Convert.ToDouble(cmd.ExecuteScalar());
                conn.Close();
                cmd.Dispose();
                conn.Dispose();

                OneAnalysisLeakageResult r = new OneAnalysisLeakageResult();
                // Leakage is outflow minus consumption, and the rate is that difference over
                // outflow, rounded to four places: outflow 10000 and consumption 8500 give 1500
                // and 0.15.
                r.TotalValue = (float)(outWater - inWater);

                r.TotalRate = Math.Round((r.TotalValue / outWater),4);

                result.Results.Add(r);
                result.IsSuccess = true;

            }
            catch (Exception e)
            {
                result.IsSuccess = false;
                result.Msg = e.Message;
            }
            return result;
              
        }
        /// <summary>
        /// 查询二级大表
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerName"></param>
        /// <param name="geometry"></param>
        /// <param name="geometryType"></param>
        /// <param name="InSR"></param>
        /// <param name="startYear"></param>
        /// <param name="startMonth"></param>
        /// <param name="endYear"></param>
        /// <param name="endMonth"></param>
        /// <returns></returns>
        public AnalysisLeakageResults QueryTwoLevelDMA(string mapServerName, string layerName,string layerID, string geometry, string geometryType,
            string InSR, string startYear, string startMonth, string endYear, string endMonth)
        {

            // Queries the given layer inside the given geometry for master-meter features; unlike
            // the other queries here, the geometry is not converted first. It then compares the
            // consumption recorded for those meters with the total of the sub-meters registered
            // under them, over a month range.
            AnalysisLeakageResults result = new AnalysisLeakageResults();

            FILTER_CON fc = new FILTER_CON(mapServerName, layerID, geometryType, geometry, Convert.ToInt32(InSR), 0, ""
               , "", "", true, Convert.ToInt32(InSR), "", "", "", "json");
            string connStrForWasteWater = GetInfoItem(Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\conf\\Peldavia_MapGISCitySvr_WaterAnalysis\\", "WaterAnalysisDataSourceForStagingTables.xml", "userInfoConnString");
            // gisField, read from kelyy.xml just below, names the feature attribute that holds
            // each master meter's equipment number.
            string connStrForBussiness = GetInfoItem("kelyy.xml", "bussinessConnection");

            //分表那一列的gis字段
            string gisField = GetInfoItem("kelyy.xml", "gisField");

            //根据地图范围，查询此时的DMA分区地图元素
            FindResult findResult = this.queryEquip(mapServerName, fc);
            // A null result means the GIS server did not report success.
            if (findResult == null)
            {
                result.IsSuccess = false;
                result.Msg = "查询GIS数据失败!";
                return result;
            }

            string commandText = "";
            string inMaxQuery;


            string startDateStr = startYear + "-" + startMonth + "-1 00:00:00";
            // The month range is built the same way as in QueryOnelevelDMA.
            string endDateStr = endMonth != "12" ? endYear + "-" + (Convert.ToInt32(endMonth) + 1).ToString() + "-1 00:00:00" : endYear + "-12-31 23:59:59";


            // inMaxQuery totals the consumption of user accounts attached to the found equipment
            // numbers on this layer, joining the yearly usage table with wateruserinfo.
            // commandText totals the consumption of a plain account list and is used later for the
            // sub-meters. Both span years the same way as in QueryOnelevelDMA.
            if (startYear != endYear)
            {
                
                inMaxQuery = "select sum(t.用水量) from (";
                commandText = "select sum(t.用水量) from(";
                for (int i = 0; Convert.ToInt32(startYear) + i <= Convert.ToInt32(endYear); i++)
                {
                    if (i == 0)
                    {
                        inMaxQuery += string.Format("select sum(用水量) as 用水量 from wastewater_{0} t1,wateruserinfo t2 where t1.用户号=t2.用户号 and 设备编号 in (@equipno) and 图层名=@layerName and 抄表日期>=@startDate", Convert.ToInt32(startYear));
                        commandText += string.Format("select sum(用水量) as 用水量 from wastewater_{0} t where t.用户号 in (@equipno) and 抄表日期>=@startDate", Convert.ToInt32(startYear));
                    }
                    else if (Convert.ToInt32(startYear) + i == Convert.ToInt32(endYear))
                    {
                        inMaxQuery = inMaxQuery + " union " + string.Format("select sum(用水量) as 用水量 from wastewater_{0} t1,wateruserinfo t2 where t1.用户号=t2.用户号 and 设备编号 in (@equipno) and 图层名=@layerName and 抄表日期<@endDate)t", Convert.ToInt32(endYear));
                        commandText = commandText + " union " + string.Format("select sum(用水量) as 用水量 from wastewater_{0} t where t.用户号 in (@equipno) and 抄表日期<@endDate)t", Convert.ToInt32(endYear));
                    }
                    else
                    {
                        inMaxQuery = inMaxQuery + " union " + string.Format("select sum(用水量) as 用水量 from wastewater_{0} t1,wateruserinfo t2 where t1.用户号=t2.用户号 and 设备编号 in (@equipno) and 图层名=@layerName", Convert.ToInt32(startYear) + i);
                        commandText = commandText + " union " + string.Format("select sum(用水量) as 用水量 from wastewater_{0} t where t.用户号 in (@equipno)", Convert.ToInt32(startYear) + i);
                    }
                }
            }
            else
            {
                inMaxQuery = string.Format("select sum(用水量) as 用水量 from wastewater_{0} t1,wateruserinfo t2 where t1.用户号=t2.用户号 and 设备编号 in (@equipno) and 图层名=@layerName and 抄表日期>=@startDate and 抄表日期<@endDate",
                                                Convert.ToInt32(startYear));
                commandText = string.Format("select sum(用水量) from wastewater_{0} t where 用户号 in (@equipno) and 抄表日期>=@startDate and 抄表日期<@endDate",
                                               Convert.ToInt32(startYear));
            }
           
            //取数据库连接
            List<string> equipNos = new List<string>();
            try
            {
                //取出gis查询结果中的设备编号
                foreach (Feature fe in findResult.Features)
                {
                    // Each feature's gisField value is escaped and quoted for the IN list.
                    equipNos.Add("'" + EscapeSqlLiteral(fe.attributes.Atts[gisField]) + "'");
                }

                //返回时间段内用水量的和
                string equipNoStr = string.Join(",", equipNos);
                SqlConnection conn = new SqlConnection(connStrForWasteWater);
                conn.Open();
                // The layer name and the dates are real parameters; the equipment list is
                // substituted into the text.
                SqlCommand cmd = new SqlCommand(inMaxQuery.Replace("@equipno", equipNoStr), conn);
                cmd.Parameters.AddWithValue("@layerName", layerName ?? "");
                cmd.Parameters.AddWithValue("@startDate", startDateStr);
                cmd.Parameters.AddWithValue("@endDate", endDateStr);
                double inWaterMax = Convert.ToDouble(cmd.ExecuteScalar());
                cmd.Dispose();
                conn.Close();
                conn.Dispose();

                //返回时间段内分表出水量总量
                conn.ConnectionString = connStrForBussiness;

                cmd.Connection = conn;

                // Looks up the sub-meter accounts registered under the found master meters.
                cmd.CommandText = string.Format("select 分表户号 from 分表信息 where 总表户号 in ({0})", equipNoStr);

                conn.Open();

                SqlDataReader dr = cmd.ExecuteReader();
                List<string> equipMeterNos = new List<string>();
                while (dr.Read())
                {
                    equipMeterNos.Add("'" + EscapeSqlLiteral(dr[0].ToString()) + "'");
                }
                cmd.Dispose();
                conn.Close();
                conn.Dispose();

                string equipMeterNoStr = string.Join(",", equipMeterNos);

                conn.ConnectionString = connStrForWasteWater;
                cmd.Connection = conn;
                // The command keeps the @startDate and @endDate values from the first query, and
                // the sub-meter total uses them.
                cmd.CommandText = commandText.Replace("@equipno", equipMeterNoStr);

                conn.Open();
                double outWater = Convert.ToDouble(cmd.ExecuteScalar());
                conn.Close();
                cmd.Dispose();
                conn.Dispose();

                OneAnalysisLeakageResult r = new OneAnalysisLeakageResult();
                // Leakage is master consumption minus the sub-meter total, and the rate is that
                // difference over master consumption, rounded to four places: 5000 and 4600 give
                // 400 and 0.08.
                r.TotalValue = (float)(inWaterMax - outWater);

                r.TotalRate = Math.Round((r.TotalValue/(float)inWaterMax),4);

                result.Results.Add(r);
                result.IsSuccess = true;
            }
            catch (Exception e)
            {
                result.IsSuccess = false;
                result.Msg = e.Message;
            }
            return result;
        }



    }
}
