/*
 * Builds the XML configuration of a vector map service under the site folder path_config. The
 * service is registered in Servers\ServiceConfig.xml, and its map file Servers\<name>.xml is
 * filled from what a MapGIS K9 server reports through GisSeverClient: the layer list, the map
 * range and each layer's attribute fields. setVectorconfig is the entry point: it makes sure the
 * registry exists, adds or reuses the service's Server entry, then calls CreateVectorConfig. That
 * method gathers all remote data before touching any file, validates the registry, creates or
 * prunes the map file, writes the layers, adds units and extents if they are missing, and
 * validates the result. Each helper loads the file from disk and saves it again, so the steps must
 * run in this order for each to see the previous one's output.
 */
using Peldavia.MapgisK9.GisSever.Client;
using System.Data;
using System.Xml;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using System;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.Text;
using System.IO;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class Vector
    {
        /// <summary>
        /// 设置矢量配置
        /// </summary>
        /// <param name="name">服务名</param>
        /// <param name="ip">MapGISk9服务IP</param>
        /// <param name="port">MapGISk9服务端口</param>
        /// <param name="Describe">服务描述</param>
        /// <param name="gisname">数据库名</param>
        /// <param name="path_config">网站根目录</param>
        /// <returns></returns>
        public ReturnInfo setVectorconfig(string name, string ip, string port, string Describe, string gisname, string path_config)
        {
            #region 创建serverconfig.xml
            // When the registry file is missing, an empty Services root is written first so the
            // Load that follows has a document to read.
            string path_serverconfig = path_config + "\\Servers\\ServiceConfig.xml";
            if (!System.IO.File.Exists(path_serverconfig))
                this.CreatNullServerconfig(path_serverconfig);
            XmlDocument xml = new XmlDocument();
            //加载XML文档
            xml.Load(path_serverconfig);
            // GetElementsByTagName returns an empty list rather than null, so the Count test is
            // what detects a registry with no services.
            XmlNodeList nodes = xml.GetElementsByTagName("Server");
            // A registry with no Server elements takes the new entry directly. Otherwise the name
            // is checked against every entry first, so duplicates that already have a map file
            // are refused with "already exists".
            if (nodes == null || nodes.Count < 1) //serviceConfig.xml中没有服务
                this.CreatServerConfig(path_serverconfig, xml, name, Describe);
            else //ServiceConfig.xml中有服务
            {
                //判断服务名称是否存在  
                foreach (XmlElement xe in nodes)
                {
                    // Every Server element is expected to have a gis:ServiceName child, since the
                    // first match is read directly.
                    if (name == xe.GetElementsByTagName("gis:ServiceName")[0].InnerText)
                    {
                        // A registered name whose map file exists is refused. A registered name
                        // without a map file is rebuilt with isreplace true, so the registry entry
                        // gets the new description.
                        if (System.IO.File.Exists(path_config + "\\Servers\\" + name + ".xml"))
                            return new ReturnInfo(false, "已经存在");
                        return CreateVectorConfig(name, ip, port, gisname, path_config, true, Describe);
                    }
                }
                // A new name is appended to the registry and saved before any map file is built.
                this.CreatServerConfig(path_serverconfig, xml, name, Describe); //如果不存在则直接创建
            }
            #endregion
            // isreplace is false here, so the empty description is never written and the entry
            // keeps the one just stored.
            return CreateVectorConfig(name, ip, port, gisname, path_config, false, "");
        }

        /// <summary>
        /// 通过矢量信息,创建矢量配置文件
        /// </summary>
        public ReturnInfo CreateVectorConfig(string name, string ip, string port, string gisname, string path_config, bool isreplace, string describe)
        {
            #region 开始从矢量获得信息
            Helptool m_helpTool = new Helptool();
            string path_schema = path_config + "\\GISSchema\\ServiceTemplate.xsd";
            string path_serverconfig = path_config + "\\Servers\\ServiceConfig.xml";
            //连接服务器
            GisSeverClient OperResult = new GisSeverClient();

            try
            {
                // The port is parsed with int.Parse, so a non-numeric port throws inside the try
                // and is reported as a connection failure.
                OperResult.InitWebSvr(ip, int.Parse(port), "", false);
            }
            catch
            {
                return new ReturnInfo(false, "连接GIS服务器失败");
            }
            if (OperResult == null)
            {
                return new ReturnInfo(false, "连接GIS服务器失败");
            }
            ////获得信息开始////
            DataSet ds = new DataSet();
            BaseResultInfo ret;
            BaseSerialOper Layerlist = new BaseSerialOper();
            Layerlist.mapName = gisname;
            // The same request object is reused for the range query below with only opName
            // changed, so both queries go to the same map.
            Layerlist.opName = "GVP_MapServer.GetMapLayerLst";
            ret = OperResult.SendRequest(Layerlist);
            if (ret.ErrFlag == 1)
            {
                // The reply is decoded with the system default code page and holds a count, a '#',
                // then XML rows. For "3#<rows>", i is 1 and the part after '#' is wrapped. Without
                // a '#' at index 1 or later, ds stays empty and the check further down fails.
                ret.ResultStr = System.Text.Encoding.Default.GetString(ret.rtnData, 0, ret.rtnData.Length);
                int i = ret.ResultStr.IndexOf("#");
                if (i > 0)
                {
                    int k = Convert.ToInt32(ret.ResultStr.Substring(0, i));
                    ret.ResultStr = ret.ResultStr.Substring(i + 1);
                    // Wrapping the rows in one xmlDocument root gives GetDSFromXML a single
                    // well-formed document however many rows come back.
                    ret.ResultStr = @"<?xml version=""1.0"" standalone=""yes""?><xmlDocument>" + ret.ResultStr + "</xmlDocument>";
                    OperResult.GetDSFromXML(ret.ResultStr, out ds);
                }
            }
            else
            {
                return new ReturnInfo(false, "获取MAPGISK9矢量信息失败,可能原因是" + ret.RtnCode);
            }

            //获取图层范围
            Layerlist.opName = "GVP_MapServer.GetMapRange";
            WinDispParam temp_rect = new WinDispParam();
            DataSet ds2 = new DataSet();
            ret = OperResult.SendRequest(Layerlist);
            if (ret.ErrFlag == 1)
            {
                ret.ResultStr = System.Text.Encoding.Default.GetString(ret.rtnData, 0, ret.rtnData.Length);
                // The range reply has no count prefix, so it is wrapped whole.
                ret.ResultStr = @"<?xml version=""1.0"" standalone=""yes""?><xmlDocument>" + ret.ResultStr + "</xmlDocument>";
                OperResult.GetDSFromXML(ret.ResultStr, out ds2);
                if (ds2.Tables.Count != 0)
                {
                    temp_rect.frc.xmin = Convert.ToDouble(ds2.Tables[0].Rows[0]["XMin"].ToString());
                    temp_rect.frc.xmax = Convert.ToDouble(ds2.Tables[0].Rows[0]["XMax"].ToString());
                    temp_rect.frc.ymin = Convert.ToDouble(ds2.Tables[0].Rows[0]["Ymin"].ToString());
                    temp_rect.frc.ymax = Convert.ToDouble(ds2.Tables[0].Rows[0]["YMax"].ToString());
                }
            }
            else
            {
                return new ReturnInfo(false, "获取MAPGISK9矢量信息失败,可能原因是" + ret.RtnCode);
            }
            // Both the layer list and the range must have produced a table. If either is empty the
            // method stops here, before any configuration file is changed.
            if (ds.Tables.Count == 0 ||
                ds2.Tables.Count == 0)
            {
                return new ReturnInfo(false, "从GIS服务器获取数据失败,请先检查IP,端口号是否正确,之后查看GIS服务器日志文件");
            }
            #endregion
            #region 开始进行判断
            // Only the duplicate-name path from setVectorconfig passes true. It rewrites that
            // service's description in the registry.
            if (isreplace)
            {
                this.ModifyServerConfig(path_serverconfig, name, describe);

            }
            //验证生成的serviceconfig配置文件是不是全面
            if (!m_helpTool.IsXmlValidate(path_serverconfig, path_schema))
            {
                return new ReturnInfo(false, "生成的serverconfig配置文件不合法,请咨询设计人员");
            }
            //创建或者修改矢量配置文件
            string path_tile = path_config + "\\Servers\\" + name + ".xml";
            ReturnInfo ret1;
            // For an existing map file, any earlier gis:layers element is removed before new
            // layers are written. If the file has no gis:tileInfo, the map-level units, extents
            // and WKID are also removed so testWKIDconfig rebuilds them from the new range. If it
            // has gis:tileInfo, they are kept.
            if (System.IO.File.Exists(path_tile))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(path_tile);
                XmlNodeList nodes = xml.GetElementsByTagName("gis:layers");
                if (nodes == null || nodes.Count < 1)
                {
                    ret1 = this.WriteVectorConfig(path_tile, ip, port, gisname, ds, OperResult, temp_rect);
                    this.testWKIDconfig(path_tile, temp_rect);
                }
                else
                {
                    this.deletenode(path_tile, "gis:layers");
                    //判断是不是在切片之后生成的矢量配置文件,如果是,则将坐标系统之内的节点保存到这个新生成的xml
                    if (xml.GetElementsByTagName("gis:tileInfo").Count < 1)// 目前新生成的矢量配置文件没有切片配置
                    {//现在删除配置
                        this.deletenode(path_tile, "gis:initialExtent");
                        this.deletenode(path_tile, "gis:fullExtent");
                        this.deletenode(path_tile, "gis:units");
                        this.deletenode(path_tile, "gis:WKID");
                    }
                    ret1 = this.WriteVectorConfig(path_tile, ip, port, gisname, ds, OperResult, temp_rect);
                    this.testWKIDconfig(path_tile, temp_rect);
                }

            }
            else
            {
                // A new map file starts as an empty MapServer root with the namespace declarations
                // that CreateNode's elements rely on.
                this.CreatConfig(path_tile);
                ret1 = this.WriteVectorConfig(path_tile, ip, port, gisname, ds, OperResult, temp_rect);
                this.testWKIDconfig(path_tile, temp_rect);
            }
            string path_vectorschema = path_config + "\\GISSchema\\MapServerTemplate.xsd";
            if (!m_helpTool.IsXmlValidate(path_tile, path_vectorschema))
            {
                return new ReturnInfo(false, "生成的配置文件不合法,请咨询设计人员");
            }            
            // Success can still carry a warning when some layer's field query failed.
            return ret1;
            #endregion
        }


        /// <summary>
        /// Writes only the MapServer root with its namespace declarations and fixed descriptive
        /// attributes, overwriting any file at that path.
        /// </summary>
        private void CreatConfig(string path_tile)
        {
            XmlTextWriter xml_TextWrite = new XmlTextWriter(path_tile, System.Text.Encoding.UTF8);
            xml_TextWrite.Formatting = Formatting.Indented;
            xml_TextWrite.WriteStartDocument();
            xml_TextWrite.WriteStartElement("MapServer");
            xml_TextWrite.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xml_TextWrite.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            xml_TextWrite.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            xml_TextWrite.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd MapServerTemplate.xsd");
            xml_TextWrite.WriteAttributeString("mapName", "MapServer");
            xml_TextWrite.WriteAttributeString("description", "主要是实现地图可视化");
            xml_TextWrite.WriteAttributeString("copyrightText", "示例科技公司城市事业部");
            xml_TextWrite.WriteEndElement();
            xml_TextWrite.Flush();
            xml_TextWrite.Close();
        }

        /// <summary>
        /// Removes the first element with the given tag name from the file and saves it. The loop
        /// stops after one removal because removing a node changes the live node list. For
        /// gis:WKID, only a direct child of MapServer is removed, since layers and extents carry
        /// their own WKID. A failed removal or save is ignored and the next match is tried.
        /// </summary>
        private void deletenode(string path, string node)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            XmlNodeList nodes = xml.GetElementsByTagName(node);

            foreach (XmlNode nodexe in nodes)
            {
                XmlElement lay = (XmlElement)nodexe;
                if (node == "gis:WKID")
                    if (nodexe.ParentNode.Name != "MapServer")
                        continue;
                try
                {
                    nodexe.ParentNode.RemoveChild(nodexe);
                    xml.Save(path);
                    break;
                }
                catch { }
            }
        }

        #region 创建矢量配置文件
        /// <summary>
        /// 创建矢量配置文件
        /// </summary>
        /// <param name="path">服务配置文件路径</param>
        /// <param name="ip">GIS远数据库IP</param>
        /// <param name="port">GIS远数据库端口</param>
        /// <param name="gisname">GIS远数据库名</param>
        /// <param name="dSet">可见图层结构</param>
        /// <param name="OperResult">服务端数据连接链接</param>
        /// <param name="param">矢量范围</param>
        ReturnInfo WriteVectorConfig(string path, string ip, string port, string gisname, DataSet dSet, GisSeverClient OperResult, WinDispParam param)
        {
            // Builds one gis:layers element: a DataSource describing the K9 connection, then one
            // gis:Layer per row of dSet's first table. It sends one attribute-structure request
            // per layer and appends the whole block to the MapServer root before saving.
            XmlDocument xml_ConfigFile = new XmlDocument();
            xml_ConfigFile.Load(path);

            //创建第三层layers节点 type为 _FeatureLayers
            XmlNode xND_Layers = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:layers", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement layersEle = (XmlElement)xND_Layers;
            layersEle.SetAttribute("xsi:type", "gis:_FeatureLayers");

            //创建第四层DataSource节点  type为 _DataSource
            XmlNode xND_DS = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:DataSource", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement xElement = (XmlElement)xND_DS;
            xElement.SetAttribute("xsi:type", "gis:_DataSource");
            //创建此时DataSource下的节点
            CreateNode(xml_ConfigFile, xND_DS, "gis:Format", "MapGISK9", "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:ConnectType", "Oracle", "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:DSN", ip, "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:GDB", "", "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:LoginID", "", "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:Psd", "", "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:MapPath", "", "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:Aux1", port, "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:Aux2", gisname, "xs:string");
            CreateNode(xml_ConfigFile, xND_DS, "gis:Aux3", "", "xs:string");
            xND_Layers.AppendChild(xND_DS);

            //遍历查询
            string str_CanVisible;
            // flag is cleared only when a layer's field request itself fails. Replies that parse
            // to nothing get the placeholder field but leave flag set.
            bool flag = true;
            for (int i = 0; i < dSet.Tables[0].Rows.Count; i++)
            {
                //创建第四层Layer节点 type为 _FeatureLayer
                XmlNode xND_4 = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:Layer", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement xElement_4 = (XmlElement)xND_4;
                xElement_4.SetAttribute("ID", dSet.Tables[0].Rows[i]["LayerID"].ToString());
                xElement_4.SetAttribute("xsi:type", "gis:_FeatureLayer");

                // LayerState "0" means hidden; any other value, including an empty one, is written
                // as visible.
                if (dSet.Tables[0].Rows[i]["LayerState"].ToString() == "0")
                { str_CanVisible = "false"; }
                else
                { str_CanVisible = "true"; }
                //创建Layer下面的子节点
                CreateNode(xml_ConfigFile, xND_4, "gis:LayerName", dSet.Tables[0].Rows[i]["LayerName"].ToString(), "xs:string");
                CreateNode(xml_ConfigFile, xND_4, "gis:LayerDescription", dSet.Tables[0].Rows[i]["LayerName"].ToString(), "xs:string");
                CreateNode(xml_ConfigFile, xND_4, "gis:MinScale", dSet.Tables[0].Rows[i]["MinRate"].ToString(), "xs:double");
                CreateNode(xml_ConfigFile, xND_4, "gis:MaxScale", dSet.Tables[0].Rows[i]["MaxRate"].ToString(), "xs:double");
                CreateNode(xml_ConfigFile, xND_4, "gis:MapUnit", "Meters", "gis:_MapUnit");
                CreateNode(xml_ConfigFile, xND_4, "gis:Visible", str_CanVisible, "xs:boolean");

                XmlNode xND_5 = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:Extent", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement xElement_5 = (XmlElement)xND_5;
                xElement_5.SetAttribute("xsi:type", "gis:_Envelop");
                CreateNode(xml_ConfigFile, xND_5, "gis:XMin", dSet.Tables[0].Rows[i]["XMin"].ToString(), "xs:double");
                CreateNode(xml_ConfigFile, xND_5, "gis:YMin", dSet.Tables[0].Rows[i]["YMin"].ToString(), "xs:double");
                CreateNode(xml_ConfigFile, xND_5, "gis:XMax", dSet.Tables[0].Rows[i]["XMax"].ToString(), "xs:double");
                CreateNode(xml_ConfigFile, xND_5, "gis:YMax", dSet.Tables[0].Rows[i]["YMax"].ToString(), "xs:double");
                // Every layer extent and layer is written with WKID 1 and map unit Meters,
                // whatever the server reports.
                CreateNode(xml_ConfigFile, xND_5, "gis:WKID", "1", "xs:int");
                xND_4.AppendChild(xND_5);
                CreateNode(xml_ConfigFile, xND_4, "gis:WKID", "1", "xs:int");

                //创建Fields节点
                XmlNode xND_Fields = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:Fields", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement xElement_Fields = (XmlElement)xND_Fields;
                xElement_Fields.SetAttribute("xsi:type", "gis:_Fields");

                //获得图层属性结构
                DataSet dFlds = new DataSet();
                BaseResultInfo ret;
                PwLayerData FldQuery = new PwLayerData();
                FldQuery.mapName = gisname;
                FldQuery.opName = "GVP_QueryOper.AttStruct";
                // LayerID must parse as a 64-bit integer, or Convert.ToInt64 throws out of this
                // method.
                FldQuery.layerid = Convert.ToInt64(dSet.Tables[0].Rows[i]["LayerID"].ToString());
                ret = OperResult.SendRequest(FldQuery);
                if (ret.ErrFlag == 1)
                {
                    ret.ResultStr = System.Text.Encoding.Default.GetString(ret.rtnData, 0, ret.rtnData.Length);
                    int govPos = ret.ResultStr.IndexOf("#");
                    if (govPos > 0)
                    {
                        // Unlike the layer list, the field reply keeps only the text after '#' and
                        // is passed on without an added root element.
                        ret.ResultStr = ret.ResultStr.Substring(govPos + 1);
                        OperResult.GetDSFromXML(ret.ResultStr, out dFlds);
                        if (dFlds.Tables.Count != 0)
                        {
                            for (int j = 0; j < dFlds.Tables[0].Rows.Count; j++)
                            {
                                XmlNode xND_Fld = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:Field", "http://Peldavia.MapGISCitySvr.Xsd");
                                XmlElement xElement_Fld = (XmlElement)xND_Fld;
                                xElement_Fld.SetAttribute("xsi:type", "gis:_Field");
                                // Columns are read by position: 0 is the name, 1 the type in
                                // Chinese (mapped by traneng_chi), 2 the field ID and 3 the alias.
                                xElement_Fld.SetAttribute("ID", dFlds.Tables[0].Rows[j][2].ToString());
                                CreateNode(xml_ConfigFile, xND_Fld, "gis:Name", dFlds.Tables[0].Rows[j][0].ToString(), "xs:string");
                                CreateNode(xml_ConfigFile, xND_Fld, "gis:Type", traneng_chi(dFlds.Tables[0].Rows[j][1].ToString()), "gis:_FieldType");
                                CreateNode(xml_ConfigFile, xND_Fld, "gis:Alias", dFlds.Tables[0].Rows[j][3].ToString(), "xs:string");
                                xND_Fields.AppendChild(xND_Fld);
                            }
                        }
                        else
                        {
                            // When the request fails or returns no usable rows, the layer gets a
                            // single placeholder OID field, so gis:Fields is never empty.
                            xND_Fields.AppendChild(this.CreateLayerField(xml_ConfigFile));
                        }
                    }
                    else
                    {
                        xND_Fields.AppendChild(this.CreateLayerField(xml_ConfigFile));
                    }
                }
                else
                {
                    xND_Fields.AppendChild(this.CreateLayerField(xml_ConfigFile));
                    flag = false;
                }


                xND_4.AppendChild(xND_Fields);

                string str_Geometry;
                string str_Query;
                str_Geometry = "Point";
                str_Query = "false";
                string temp_str;
                temp_str = dSet.Tables[0].Rows[i]["GeomType"].ToString();
                // The three GeomType values map to Point, Polyline and Polygon. Any other value
                // keeps the Point default.
                switch (temp_str)
                {
                    case "点":
                        str_Geometry = "Point";
                        break;
                    case "线":
                        str_Geometry = "Polyline";
                        break;
                    case "区":
                        str_Geometry = "Polygon";
                        break;
                }

                // IsQuery "0" gives false and anything else true. The result is stored in the
                // layer's Aux1.
                if (dSet.Tables[0].Rows[i]["IsQuery"].ToString() == "0")
                {
                    str_Query = "false";
                }
                else
                {
                    str_Query = "true";
                }

                CreateNode(xml_ConfigFile, xND_4, "gis:GeometryType", str_Geometry, "gis:_GeometryType");
                CreateNode(xml_ConfigFile, xND_4, "gis:DisplayField", "OID", "xs:string");
                CreateNode(xml_ConfigFile, xND_4, "gis:parentLayerId", dSet.Tables[0].Rows[i]["ParentID"].ToString(), "xs:int");

                XmlNode xND_SubLayers = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:subLayerIds", "http://Peldavia.MapGISCitySvr.Xsd");
                XmlElement xElement_SubLayers = (XmlElement)xND_SubLayers;
                xElement_SubLayers.SetAttribute("xsi:type", "gis:_IDS");
                // Child IDs come from scanning every row for a ParentID equal to this layer's
                // LayerID. If layers 2 and 5 have ParentID 1, layer 1 lists 2 then 5, in row
                // order.
                for (int a = 0; a < dSet.Tables[0].Rows.Count; a++)
                {
                    if (dSet.Tables[0].Rows[i]["LayerID"].ToString() == dSet.Tables[0].Rows[a]["ParentID"].ToString())
                    {
                        CreateNode(xml_ConfigFile, xND_SubLayers, "gis:ID", dSet.Tables[0].Rows[a]["LayerID"].ToString(), "xs:int");
                    }
                }
                xND_4.AppendChild(xND_SubLayers);

                CreateNode(xml_ConfigFile, xND_4, "gis:Aux1", str_Query, "xs:string");
                CreateNode(xml_ConfigFile, xND_4, "gis:Aux2", "", "xs:string");
                CreateNode(xml_ConfigFile, xND_4, "gis:Aux3", "", "xs:string");
                xND_Layers.AppendChild(xND_4);
            }
            // The layers block is appended after anything already under MapServer, such as the
            // tile settings kept during a rebuild.
            xml_ConfigFile.SelectSingleNode("MapServer").AppendChild(xND_Layers);
            xml_ConfigFile.Save(path);

            // Both outcomes report success. A failed field query only adds a warning message.
            if (flag)
                return new ReturnInfo(true, "");
            else
                return new ReturnInfo(true, "获取图层属性结构失败,但图层列表信息已添加成功");

        }

        /// <summary>
        /// Placeholder field with ID 0, name and alias OID, and type SHORT_TYPE.
        /// </summary>
        private XmlNode CreateLayerField(XmlDocument xml_ConfigFile)
        {
            //创建Field节点   type为 gis:_Field
            XmlNode xND_Fld = xml_ConfigFile.CreateNode(XmlNodeType.Element, "gis:Field", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement xElement_Fld = (XmlElement)xND_Fld;
            xElement_Fld.SetAttribute("xsi:type", "gis:_Field");
            xElement_Fld.SetAttribute("ID", "0");
            CreateNode(xml_ConfigFile, xND_Fld, "gis:Name", "OID", "xs:string");
            CreateNode(xml_ConfigFile, xND_Fld, "gis:Type", "SHORT_TYPE", "gis:_FieldType");
            CreateNode(xml_ConfigFile, xND_Fld, "gis:Alias", "OID", "xs:string");
            return xND_Fld;
        }

        /// <summary>
        /// 设置Xml节点属性值
        /// </summary>
        public void CreateNode(XmlDocument xmldoc, XmlNode parentnode, string name, string value, string type)
        {
            // The element goes in the gis namespace. The type attribute is set in the
            // XMLSchema-instance namespace, which the root declares with the xsi prefix.
            XmlNode subnode = xmldoc.CreateNode(XmlNodeType.Element, name, "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement subelement = (XmlElement)subnode;
            subelement.SetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance", type);
            subnode.InnerText = value;
            parentnode.AppendChild(subnode);
        }

        #endregion

        #region 创建服务配置文件

        /// <summary>
        /// Writes an empty Services root with the namespace declarations, overwriting any file at
        /// that path.
        /// </summary>
        private void CreatNullServerconfig(string path_serverconfig)
        {
            XmlTextWriter xmltextwriter = new XmlTextWriter(path_serverconfig, System.Text.Encoding.UTF8);
            xmltextwriter.Formatting = Formatting.Indented;
            xmltextwriter.WriteStartDocument();
            xmltextwriter.WriteStartElement("Services");
            xmltextwriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmltextwriter.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            xmltextwriter.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            xmltextwriter.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd ServiceTemplateTemplate.xsd");
            xmltextwriter.WriteEndElement();

            xmltextwriter.Flush();
            xmltextwriter.Close();
        }

        /// <summary>
        /// The ConfigFile entry is name + ".xml", the same file name CreateVectorConfig writes
        /// under Servers. The new Server is appended to the Services root and saved at once.
        /// </summary>
        private void CreatServerConfig(string path, XmlDocument xml, string name, string Descr)
        {
            XmlNode xn = xml.CreateNode(XmlNodeType.Element, "Server", null);//创建一个节点
            XmlElement xe4 = (XmlElement)xn;//转换类型
            xe4.SetAttribute("xsi:type", "gis:_ServiceObj");//设置该节点属性的Type类型
            //下面创建子节点
            CreateNode(xml, xn, "gis:ServiceName", name, "xs:string");
            CreateNode(xml, xn, "gis:Describe", Descr, "xs:string");
            CreateNode(xml, xn, "gis:ConfigFile", name + ".xml", "xs:string");
            CreateNode(xml, xn, "gis:Aux1", "", "xs:string");
            CreateNode(xml, xn, "gis:Aux2", "", "xs:string");
            CreateNode(xml, xn, "gis:Aux3", "", "xs:string");

            xml.SelectSingleNode("Services").AppendChild(xn);
            xml.Save(path);
        }

        /// <summary>
        /// Updates the description of the first Server whose name matches. The file is saved even
        /// when no Server matches.
        /// </summary>
        void ModifyServerConfig(string path, string name, string descr)
        {
            XmlDocument xml = new XmlDocument();
            //加载XML文档
            xml.Load(path);
            XmlNodeList nodes = xml.GetElementsByTagName("Server");
            foreach (XmlElement xe in nodes)
            {
                if (name == xe.GetElementsByTagName("gis:ServiceName")[0].InnerText)
                {
                    xe.GetElementsByTagName("gis:Describe")[0].InnerText = descr;
                    break;
                }
            }
            xml.Save(path);
        }

        /// <summary>
        /// Maps the Chinese field-type names reported by the server to gis:_FieldType values. An
        /// unknown name gives an empty string.
        /// </summary>
        private string traneng_chi(string eng)
        {
            switch (eng)
            {
                case "字符串":
                    return "STR_TYPE";
                case "字节型":
                    return "BYTE_TYPE";
                case "布尔型":
                    return "BOOL_TYPE";
                case "短整型":
                    return "SHORT_TYPE";
                case "长整型":
                    return "LONG_TYPE";
                case "64位长整型":
                    return "INT64_TYPE";
                case "浮点型":
                    return "FLOAT_TYPE";
                case "双精度型":
                    return "DOUBLE_TYPE";
                case "数值型":
                    return "NUMERIC_TYPE";
                case "日期型":
                    return "DATE_TYPE";
                case "时间型":
                    return "TIME_TYPE";
                case "邮戳型":
                    return "TIMESTAMP_TYPE";
                case "定长二进制型":
                    return "BINARY_TYPE";
                case "二进制大对象类型":
                    return "BLOB_TYPE";
                case "文本型":
                    return "TEXT_TYPE";
                case "图片型":
                    return "PICTURE_TYPE";
                case "地图型":
                    return "MAP_TYPE";
                case "声音型":
                    return "SOUND_TYPE";
                case "视频型":
                    return "VIDEO_TYPE";
                case "表格型":
                    return "TABLE_TYPE";
                case "扩展类型":
                    return "EXT_TYPE";
                case "IP地址类型":
                    return "IP_ADDRESS_TYPE";
                default:
                    return "";
            }
        }
        #endregion

        /// <summary>
        /// Units and extents are added only when the file has no gis:units element at all, so a
        /// kept tile configuration's values are not duplicated.
        /// </summary>
        private void testWKIDconfig(string path, WinDispParam param)
        {
            XmlDocument xml = new XmlDocument();
            //加载XML文档
            xml.Load(path);
            XmlNodeList nodes = xml.GetElementsByTagName("gis:units");
            if (nodes == null || nodes.Count < 1)
                this.creatunits(path, param);
        }

        /// <summary>
        /// Appends WKID 1, units "meters", and initialExtent and fullExtent to the MapServer root.
        /// Both extents are set to the same server map range, formatted with the current culture.
        /// </summary>
        private void creatunits(string path, WinDispParam param)
        {
            XmlDocument xml = new XmlDocument();
            //加载XML文档
            xml.Load(path);
            XmlNode xml_node = xml.CreateNode(System.Xml.XmlNodeType.Element, "gis:WKID", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement xml_ele = (XmlElement)xml_node;
            xml_ele.SetAttribute("xsi:type", "xs:int");
            xml_ele.InnerText = "1";

            XmlNode xml_nodeuint = xml.CreateNode(System.Xml.XmlNodeType.Element, "gis:units", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement xml_eleuint = (XmlElement)xml_nodeuint;
            xml_eleuint.SetAttribute("xsi:type", "gis:_MapUnit");
            xml_eleuint.InnerText = "meters";
            XmlNode xml_nodeinitialExtent = xml.CreateNode(System.Xml.XmlNodeType.Element, "gis:initialExtent", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement xml_eleinitialExtent = (XmlElement)xml_nodeinitialExtent;
            xml_eleinitialExtent.SetAttribute("xsi:type", "gis:_Envelop");
            CreateNode(xml, xml_nodeinitialExtent, "gis:XMin", param.frc.xmin.ToString(), "xs:double");
            CreateNode(xml, xml_nodeinitialExtent, "gis:YMin", param.frc.ymin.ToString(), "xs:double");
            CreateNode(xml, xml_nodeinitialExtent, "gis:XMax", param.frc.xmax.ToString(), "xs:double");
            CreateNode(xml, xml_nodeinitialExtent, "gis:YMax", param.frc.ymax.ToString(), "xs:double");
            CreateNode(xml, xml_nodeinitialExtent, "gis:WKID", "1", "xs:int");

            XmlNode xml_nodeultExtent = xml.CreateNode(System.Xml.XmlNodeType.Element, "gis:fullExtent", "http://Peldavia.MapGISCitySvr.Xsd");
            XmlElement xml_eleultExtent = (XmlElement)xml_nodeultExtent;
            xml_eleultExtent.SetAttribute("xsi:type", "gis:_Envelop");
            CreateNode(xml, xml_nodeultExtent, "gis:XMin", param.frc.xmin.ToString(), "xs:double");
            CreateNode(xml, xml_nodeultExtent, "gis:YMin", param.frc.ymin.ToString(), "xs:double");
            CreateNode(xml, xml_nodeultExtent, "gis:XMax", param.frc.xmax.ToString(), "xs:double");
            CreateNode(xml, xml_nodeultExtent, "gis:YMax", param.frc.ymax.ToString(), "xs:double");
            CreateNode(xml, xml_nodeultExtent, "gis:WKID", "1", "xs:int");

            XmlNode xml_n = xml.SelectSingleNode("MapServer");
            xml_n.AppendChild(xml_node);
            xml_n.AppendChild(xml_nodeuint);
            xml_n.AppendChild(xml_nodeinitialExtent);
            xml_n.AppendChild(xml_nodeultExtent);

            xml.Save(path);
        }

        #region 结构体定义
        /// <summary>
        /// Request payload for per-layer queries: it adds the layer ID to the base request, and its
        /// dataType field hides the base class member of the same name.
        /// </summary>
        [Serializable]
        public class PwLayerData : BaseSerialOper
        {
            public new short dataType;
            public long layerid;
            public long subLayer;

            public PwLayerData()
            {
            }
        }
        [Serializable]
        public class PwPicInfo : Peldavia.MapgisK9.GisSever.Client.SerialDefine.BaseSerialOper
        {
            public string picName;
            public long fLen;
            public double xmin;
            public double ymin;
            public double xmax;
            public double ymax;
            public double OriginX;
            public double OriginY;
            public double rate;
        }
        #endregion
    }
}
