/*
 * Stores and reads two kinds of per-service settings in XML files. The first kind is
 * preset-condition records, kept one file per server name. The second is map and
 * coordinate-transform settings from a client Map.xml. ConfOfWaterOrTip sends each request to an
 * add, delete or query method according to its OperType. Each of these builds the record file
 * path, checks the server name and validates the file against its XSD. It then calls a private
 * helper that loads the whole file with XElement, finds records matching server name, layer id and
 * conf name, and saves the file back. Helpers report problems through a returned error string or
 * null. A failed schema check throws a FaultException instead. GetMapLayer and GetTransparams each
 * read the same Map.xml on their own and fill only the sections present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using static Peldavia.MapGISCitySvr.Lawer.Base.Tools;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Conf;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 服务配置管理插件
    /// </summary>
    public class Conf :  IConfFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 获取加载到system中的扩展名
        /// </summary>
        /// <returns></returns>
        public string _GetLoadCode()
        {
            return "CityGISServerK9";
        }
        #region ICloneable 成员

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy. The class declares no instance fields, so a
            // clone behaves exactly like the original.
            return MemberwiseClone();
        }

        #endregion

        /// <summary>
        /// 配置预设条件标注符号
        /// </summary>
        /// <param name="infor"></param>
        /// <returns></returns>
        public ReturnConfOfWaterOrTip ConfOfWaterOrTip(ConfInforOfWaterOrTip infor)
        {
            // Matching is exact and case-sensitive. "Add", "Query" or a null OperType matches no
            // case and falls through to the failure result below.
            switch (infor.OperType)
            {
                case "add":
                    return AddConfOfWaterOrTip(infor);
                case "delete":
                    return DeleteConfOfWaterOrTip(infor);
                case "query":
                    return QueryConfOfWaterOrTip(infor);
            }
            // An unknown operation type returns failure without touching any file.
            var result = new ReturnConfOfWaterOrTip() { Success = false, Message = "操作类型错误,只支持add/delte/query" };
            return result;
        }

        #region 配置预设条件标注符号

        /// <summary>
        /// Adds the record if it is new, or replaces its content if it already exists. A record's
        /// key is the combination of server name, layer id and conf name. A missing store file is
        /// created empty first, so the first add for a server works.
        /// </summary>
        private ReturnConfOfWaterOrTip AddConfOfWaterOrTip(ConfInforOfWaterOrTip infor)
        {
            var result = new ReturnConfOfWaterOrTip();
            // The path is plain string concatenation, so the config directory must end with a
            // separator. For example, directory "D:\conf\" and server "road" give
            // "D:\conf\road_ConfOfWaterOrTip.xml".
            var serviceconfDir = new ConfService().GetConfigDic();
            string gisSchemaPath = EnvironmentTool.GISSchemaPath;
            string confPath = serviceconfDir + infor.ServerName + "_ConfOfWaterOrTip.xml";                //注记配置文档路径
            string xsdPath = gisSchemaPath + "ConfOfWaterOrTipTemp.xsd";
            // The name check runs before any file is created or read. Names containing characters
            // that are invalid in file names, including directory separators, are rejected. So are
            // "." and "..".
            if (!IsPlainName(infor.ServerName))
            {
                result.Success = false;
                result.Message = "服务名称无效";
                return result;
            }
            if (!File.Exists(confPath))
            {
                // Writes the empty Root/ConfOfWaterOrTips skeleton so the schema check and the
                // later load have a document to work on.
                CreateConfOfWaterOrTip(confPath);                                                         //初始化注记配置文档
            }
            // Validation comes before any edit. A file that fails the XSD check surfaces as a
            // FaultException to the service caller, not as a result with Success false.
            if (!CurXsdHelpTool.IsXmlValidate(confPath, xsdPath))
            {
                throw new FaultException("预设条件存储文件加载失败");
            }
            // The record body is stored as the serialized string from ConfTool. The query path
            // turns it back into an object with ConfTool.StringToConf.
            var json = ConfTool.ConfToString(infor);
            // IsExist also returns false when the file cannot be loaded or queried. In that case
            // control goes to the add branch, whose own load then fails, and the exception text
            // comes back as Message.
            if (IsExist(infor.ServerName, infor.LayerId, infor.ConfName, confPath))
            {
                //存在则修改
                var message = _ModifyConfOfWaterOrTip(infor.ServerName, infor.LayerId, infor.ConfName, confPath, json);
                // The helpers return an empty string on success and the exception message on
                // failure, so an empty message means the save went through.
                if (!String.IsNullOrEmpty(message))
                {
                    result.Success = false;
                    result.Message = message;
                }
                else
                {
                    result.Success = true;
                }
            }
            else
            {
                //不存在则添加
                var message = _AddConfOfWaterOrTip(infor.ServerName, infor.LayerId, infor.ConfName, confPath, json);
                if (!String.IsNullOrEmpty(message))
                {
                    result.Success = false;
                    result.Message = message;
                }
                else
                {
                    result.Success = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Removes one record by server name, layer id and conf name. Unlike add, a missing store
        /// file is reported as a failure and no file is created.
        /// </summary>
        private ReturnConfOfWaterOrTip DeleteConfOfWaterOrTip(ConfInforOfWaterOrTip infor)
        {
            var result = new ReturnConfOfWaterOrTip();
            var serviceconfDir = new ConfService().GetConfigDic();
            string gisSchemaPath = EnvironmentTool.GISSchemaPath;
            string confPath = serviceconfDir + infor.ServerName + "_ConfOfWaterOrTip.xml";               //注记配置文档路径
            string xsdPath = gisSchemaPath + "ConfOfWaterOrTipTemp.xsd";
            if (!IsPlainName(infor.ServerName))
            {
                result.Success = false;
                result.Message = "服务名称无效";
                return result;
            }
            if (!File.Exists(confPath))
            {
                result.Success = false;
                result.Message = "预设条件不存在,无法删除";
                return result;
            }
            if (!CurXsdHelpTool.IsXmlValidate(confPath, xsdPath))
            {
                throw new FaultException("预设条件存储文件加载失败");
            }
            // If no record matches, First() inside the helper throws. The helper catches that, so
            // deleting an absent record returns Success false with the exception's message.
            var message = _DeleteConfOfWaterOrTip(infor.ServerName, infor.LayerId, infor.ConfName, confPath);
            if (!String.IsNullOrEmpty(message))
            {
                result.Success = false;
                result.Message = message;
            }
            else
            {
                result.Success = true;
            }
            return result;
        }
        /// <summary>
        /// Returns either every record for a server and layer, or a single named record, converted
        /// back into ConfQueryInfo entries. A missing file is reported as failure.
        /// </summary>
        private ReturnConfOfWaterOrTip QueryConfOfWaterOrTip(ConfInforOfWaterOrTip infor)
        {
            var result = new ReturnConfOfWaterOrTip();
            var serviceconfDir = new ConfService().GetConfigDic();
            string gisSchemaPath = EnvironmentTool.GISSchemaPath;
            string confPath = serviceconfDir + infor.ServerName + "_ConfOfWaterOrTip.xml";               //注记配置文档路径
            string xsdPath = gisSchemaPath + "ConfOfWaterOrTipTemp.xsd";
            if (!IsPlainName(infor.ServerName))
            {
                result.Success = false;
                result.Message = "服务名称无效";
                return result;
            }
            if (!File.Exists(confPath))
            {
                result.Success = false;
                result.Message = "预设条件不存在,无法删除";
                return result;
            }
            if (!CurXsdHelpTool.IsXmlValidate(confPath, xsdPath))
            {
                throw new FaultException("预设条件存储文件加载失败");
            }
            // An empty or null ConfName selects all records for the server name and layer id.
            // Otherwise only the record with that exact conf name is looked up.
            if (String.IsNullOrEmpty(infor.ConfName))
            {
                // The list helper returns null both when nothing matches and when loading or
                // querying fails. Both cases therefore produce the same "no result" failure.
                var messages = _QueryConfOfWaterOrTip(infor.ServerName, infor.LayerId, confPath);
                if (messages != null)
                {
                    result.Success = true;
                    result.LayerId = infor.LayerId;
                    foreach (var xmlMessage in messages)
                    {
                        // The conf name placed in the result comes from the parsed content, not
                        // from the record's confName element.
                        var conf = ConfTool.StringToConf(xmlMessage.Content);
                        var confQuery = new ConfQueryInfo(conf.ConfName, conf.QueryList);
                        result.QueryList.Add(confQuery);
                    }
                }
                else
                {
                    result.Success = false;
                    result.Message = "没有查询到结果";
                }
            }
            else
            {
                // The single-record helper returns the first match or null. Duplicates beyond the
                // first are not reported.
                var message = _QueryConfOfWaterOrTip(infor.ServerName, infor.LayerId, infor.ConfName, confPath);
                if (message != null)
                {
                    result.Success = true;
                    result.LayerId = infor.LayerId;
                    var conf = ConfTool.StringToConf(message.Content);
                    var confQuery = new ConfQueryInfo(conf.ConfName, conf.QueryList);
                    result.QueryList.Add(confQuery);
                }
                else
                {
                    result.Success = false;
                    result.Message = "没有查询到结果";
                }
            }
            return result;
        }

        /// <summary>
        /// Checks a name against Path.GetInvalidFileNameChars and against "." and "..". For
        /// example, "road" passes, while "a/b" and ".." fail.
        /// </summary>
        private static bool IsPlainName(string name)
        {
            return name == null || (name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name != "." && name != "..");
        }

        /// <summary>
        /// Reports whether a record with all three key values exists. Any exception counts as "not
        /// found": a missing file, malformed XML, or a record lacking one of the compared child
        /// elements (whose .Value then throws).
        /// </summary>
        private bool IsExist(string serverName, string layerId, string confName, string confpath)
        {
            try
            {
                // XElement.Load returns the Root element. Records are therefore read from
                // Root/ConfOfWaterOrTips/ConfOfWaterOrTip, the layout that CreateConfOfWaterOrTip
                // writes. The query is deferred and runs only when Count() is called.
                var messages =
                    (from conf in
                         XElement.Load(confpath)
                            .Elements("ConfOfWaterOrTips").Elements("ConfOfWaterOrTip")
                     where
                         conf.Element("mapServerName").Value == serverName && conf.Element("layerid").Value == layerId &&
                         conf.Element("confName").Value == confName
                     select new XmlConfOfWaterOrTip()
                     {
                         MapServerName = serverName,
                         LayerID = layerId,
                         ConfName = confName,
                         Content = conf.Element("content").Value
                     });
                if (messages.Count() > 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends a new record under the first ConfOfWaterOrTips child without checking for
        /// duplicates. The caller checks for an existing record with IsExist first. Returns "" on
        /// success or the exception message.
        /// </summary>
        private string _AddConfOfWaterOrTip( string serverName, string layerId, string confName, string confpath, string json)
        {
            try
            {
                var xDocument = XElement.Load(confpath);
                xDocument.Element("ConfOfWaterOrTips").Add(
                    new XElement("ConfOfWaterOrTip",
                        new XElement("mapServerName", serverName),
                        new XElement("layerid", layerId),
                        new XElement("confName", confName),
                        new XElement("content", json)
                    ));
                // Save rewrites the whole file from the edited in-memory tree.
                xDocument.Save(confpath);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }
       
        /// <summary>
        /// Replaces only the content of the first matching record. The three key elements stay
        /// unchanged. If duplicates exist, the later ones are left as they were.
        /// </summary>
        private string _ModifyConfOfWaterOrTip(string serverName, string layerId, string confName, string confpath, string json)
        {
            try
            {
                var doc = XElement.Load(confpath);
                var report = (from conf in doc.Elements("ConfOfWaterOrTips").Elements("ConfOfWaterOrTip")
                              where conf.Element("mapServerName").Value == serverName && conf.Element("layerid").Value == layerId &&
                         conf.Element("confName").Value == confName
                              select conf).First();
                report.Element("content").SetValue(json);
                doc.Save(confpath);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";

        }

        /// <summary>
        /// Removes only the first record that matches all three keys, then rewrites the file. No
        /// match makes First() throw, and that is returned as a message.
        /// </summary>
        private string _DeleteConfOfWaterOrTip(string serverName, string layerId, string confName, string confpath)
        {
            try
            {
                var doc = XElement.Load(confpath);
                var report = (from conf in doc.Elements("ConfOfWaterOrTips").Elements("ConfOfWaterOrTip")
                              where conf.Element("mapServerName").Value == serverName && conf.Element("layerid").Value == layerId &&
                         conf.Element("confName").Value == confName
                              select conf).First();
                report.Remove();
                doc.Save(confpath);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";

        }

        /// <summary>
        /// Single-record lookup by all three keys. Returns the first match, or null when none match
        /// or any exception occurs.
        /// </summary>
        private XmlConfOfWaterOrTip _QueryConfOfWaterOrTip(string serverName, string layerId, string confName, string confpath)
        {
            try
            {
                var messages =
                    (from conf in XElement.Load(confpath).Elements("ConfOfWaterOrTips").Elements("ConfOfWaterOrTip")
                     where conf.Element("mapServerName").Value == serverName && conf.Element("layerid").Value == layerId &&
                         conf.Element("confName").Value == confName
                     select new XmlConfOfWaterOrTip()
                     {
                         MapServerName = serverName,
                         LayerID = layerId,
                         ConfName = confName,
                         Content = conf.Element("content").Value
                     });
                if (messages.Count() > 0)
                {
                    return messages.First();
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Lookup by server name and layer id only, keeping each record's own confName. Returns
        /// null rather than an empty list when nothing matches, and callers test for null.
        /// </summary>
        private List<XmlConfOfWaterOrTip> _QueryConfOfWaterOrTip(string serverName, string layerId, string confpath)
        {
            try
            {
                var messages =
                    (from conf in XElement.Load(confpath).Elements("ConfOfWaterOrTips").Elements("ConfOfWaterOrTip")
                     where conf.Element("mapServerName").Value == serverName && conf.Element("layerid").Value == layerId
                     select new XmlConfOfWaterOrTip()
                     {
                         MapServerName = serverName,
                         LayerID = layerId,
                         ConfName = conf.Element("confName").Value,
                         Content = conf.Element("content").Value
                     });
                if (messages.Count() > 0)
                {
                    return messages.ToList();
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the store file, or overwrites it if it exists, as an indented UTF-8 document. It
        /// holds a Root element with namespace declarations, a schemaLocation naming
        /// ConfOfWaterOrTipTemp.xsd, and an empty ConfOfWaterOrTips element.
        /// </summary>
        private void CreateConfOfWaterOrTip(string path_serverconfig)
        {
            var xmlDocWrite = new
                System.Xml.XmlTextWriter(path_serverconfig, Encoding.UTF8) { Formatting = System.Xml.Formatting.Indented };
            xmlDocWrite.WriteStartDocument();
            // No default namespace is declared, so Root and its children are in no namespace. The
            // LINQ queries above can then match them by plain local names.
            xmlDocWrite.WriteStartElement("Root");
            xmlDocWrite.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmlDocWrite.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            xmlDocWrite.WriteAttributeString("xmlns:gis", "http://Peldavia.MapGISCitySvr.Xsd");
            xmlDocWrite.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd ConfOfWaterOrTipTemp.xsd");
            xmlDocWrite.WriteStartElement("ConfOfWaterOrTips");
            xmlDocWrite.WriteEndElement();
            xmlDocWrite.WriteEndElement();
            xmlDocWrite.Flush();
            // Closing releases the file handle before the caller validates and reloads the same
            // path.
            xmlDocWrite.Close();
        }
        #endregion


        /// <summary>
        /// 获取云瓦片渲染服务配置文件
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Conf_MapLayer GetMapLayer(string ID)
        {
            // The backslash ties the layout to Windows paths. For example, ID "m1" resolves to
            // "<base>m1\Map.xml".
            string xlientConfigPath = EnvironmentTool.MobileClientConfBaseAppPath + ID + "\\Map.xml";
            // An invalid ID or a missing file gives an empty Conf_MapLayer rather than an error.
            // The path string is built first, but nothing is read until both checks pass.
            if (!IsPlainName(ID) || !File.Exists(xlientConfigPath))
            {
                return new Conf_MapLayer();
            }
            var result = new Conf_MapLayer();
            // Every exception is swallowed, so a parse error returns whatever was filled so far.
            // For example, a bad Visibility value in the third Map layer leaves the first two
            // layers in MapLayers, and the OverViewMap and ViewManage sections are never read.
            try
            {
                var docLoad = XElement.Load(xlientConfigPath);
                // Each optional section is tested with Elements(...).Count() before Element(...)
                // is used, because Element returns null for an absent child.
                if (docLoad.Elements("Map").Count() > 0)
                {
                    if (docLoad.Element("Map").Elements("Extent").Count() > 0)
                    {
                        result.MapExtent = docLoad.Element("Map").Element("Extent").Value;
                    }
                    if (docLoad.Element("Map").Elements("TileZoomOut").Count() > 0)
                    {
                        // int.Parse throws on an empty or non-integer value, which ends parsing
                        // through the catch below.
                        result.MapTileZoomOut = int.Parse(docLoad.Element("Map").Element("TileZoomOut").Value);
                    }
                    if (docLoad.Element("Map").Elements("Layers").Count() > 0)
                    {
                        foreach (var xElement in docLoad.Element("Map").Element("Layers").Elements("Layer"))
                        {
                            // Within a Layer, LayerType, ID, URL and Visibility are all required.
                            // A missing child throws. bool.Parse accepts "true"/"false" in any
                            // letter case but not "1" or "0".
                            Conf_Layer conf_Layer = new Conf_Layer(xElement.Element("LayerType").Value, xElement.Element("ID").Value, xElement.Element("URL").Value, bool.Parse(xElement.Element("Visibility").Value));
                            result.MapLayers.Add(conf_Layer);
                        }
                    }
                }

                if (docLoad.Elements("OverViewMap").Count() > 0)
                {
                    if (docLoad.Element("OverViewMap").Elements("MaximumExtent").Count() > 0)
                    {
                        result.OverViewMapExtent = docLoad.Element("OverViewMap").Element("MaximumExtent").Value;
                    }
                    if (docLoad.Element("OverViewMap").Elements("Layers").Count() > 0)
                    {
                        foreach (var xElement in docLoad.Element("OverViewMap").Element("Layers").Elements("Layer"))
                        {
                            // Overview-map layers use the same four required children and go into
                            // a separate list.
                            Conf_Layer OverViewMapLayer = new Conf_Layer(xElement.Element("LayerType").Value, xElement.Element("ID").Value, xElement.Element("URL").Value, Boolean.Parse(xElement.Element("Visibility").Value));
                            result.OverViewMapLayers.Add(OverViewMapLayer);
                        }
                    }
                }

                if (docLoad.Elements("ViewManage").Count() > 0 && docLoad.Element("ViewManage").Elements("MapServiceUrl").Count() > 0)
                {
                    string url = docLoad.Element("ViewManage").Element("MapServiceUrl").Value.Replace("/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc", "").Replace("http://", "");
                    //去掉最后面的'/'
                    if (url.Substring(url.Length - 1, 1) == "/")
                    {
                        url = url.Substring(0, url.Length - 1);
                    }
                    var values = url.Split('/');
                    // With three or more segments, only the first three are used. For example,
                    // "h:80/a/b/c" gives ("h:80", "a", "b"). Otherwise, segment 0 and segment 1
                    // are passed with an empty middle value, so "h:80/svc" gives ("h:80", "",
                    // "svc"). A single segment makes values[1] throw, and that is swallowed
                    // below.
                    if (values.Count() >= 3)
                    {
                        var dynamicServerForOper = new DynamicServerForOper(values[0], values[1], values[2]);
                        result.DynamicServer.Add(dynamicServerForOper);
                    }
                    else
                    {
                        var dynamicServerForOper = new DynamicServerForOper(values[0], "", values[1]);
                        result.DynamicServer.Add(dynamicServerForOper);
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 获取基础参数类近午型转换配置文件
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Conf_Transparams GetTransparams(string ID)
        {
            // Reads the same Map.xml as GetMapLayer, loaded separately, with the same ID check and
            // the same empty result when the file is absent.
            string xlientConfigPath = EnvironmentTool.MobileClientConfBaseAppPath + ID + "\\Map.xml";
            if (!IsPlainName(ID) || !File.Exists(xlientConfigPath))
            {
                return new Conf_Transparams();
            }
            var result = new Conf_Transparams();
            try
            {
                var docLoad = XElement.Load(xlientConfigPath);
                // Each parameter group is optional. A present group creates its object, and every
                // listed child must then exist and parse. Groups are read in a fixed order, so a
                // failure in one leaves that group and all later groups unset in the returned
                // object.
                if (docLoad.Elements("transparams").Count() > 0)
                {
                    if (docLoad.Element("transparams").Elements("ellipseType").Count() > 0)
                    {
                        result.EllipseType = docLoad.Element("transparams").Element("ellipseType").Value;
                    }
                    if (docLoad.Element("transparams").Elements("middleLine").Count() > 0)
                    {
                        // double.Parse uses the current thread culture. Under a culture with a
                        // comma decimal separator, a value such as "117.5" fails to parse.
                        result.MiddleLine = double.Parse(docLoad.Element("transparams").Element("middleLine").Value);
                    }
                    if (docLoad.Element("transparams").Elements("transType").Count() > 0)
                    {
                        result.TransType = docLoad.Element("transparams").Element("transType").Value;
                    }
                    if (docLoad.Element("transparams").Elements("rev").Count() > 0)
                    {
                        result.Rev = docLoad.Element("transparams").Element("rev").Value;
                    }
                    if (docLoad.Element("transparams").Elements("four_param").Count() > 0)
                    {
                        // The group object is created before its children are parsed. A failure
                        // partway through therefore leaves a partly filled object attached to the
                        // result.
                        result.four_param = new Four_Param();
                        result.four_param.x_off = double.Parse(docLoad.Element("transparams").Element("four_param").Element("x_off").Value);
                        result.four_param.y_off = double.Parse(docLoad.Element("transparams").Element("four_param").Element("y_off").Value);
                        result.four_param.angle = double.Parse(docLoad.Element("transparams").Element("four_param").Element("angle").Value);
                        result.four_param.m = double.Parse(docLoad.Element("transparams").Element("four_param").Element("m").Value);
                    }
                    if (docLoad.Element("transparams").Elements("six_param").Count() > 0)
                    {
                        result.six_param = new Six_Param();
                        result.six_param.x0_local = double.Parse(docLoad.Element("transparams").Element("six_param").Element("x0_local").Value);
                        result.six_param.y0_local = double.Parse(docLoad.Element("transparams").Element("six_param").Element("y0_local").Value);
                        result.six_param.x0_gps = double.Parse(docLoad.Element("transparams").Element("six_param").Element("x0_gps").Value);
                        result.six_param.y0_gps = double.Parse(docLoad.Element("transparams").Element("six_param").Element("y0_gps").Value);
                        result.six_param.angle = double.Parse(docLoad.Element("transparams").Element("six_param").Element("angle").Value);
                        result.six_param.m = double.Parse(docLoad.Element("transparams").Element("six_param").Element("m").Value);
                    }
                    if (docLoad.Element("transparams").Elements("seven_param").Count() > 0)
                    {
                        result.seven_param = new Seven_Param();
                        result.seven_param.x_off = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("x_off").Value);
                        result.seven_param.y_off = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("y_off").Value);
                        result.seven_param.seven_x_off = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("seven_x_off").Value);
                        result.seven_param.seven_y_off = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("seven_y_off").Value);
                        result.seven_param.seven_z_off = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("seven_z_off").Value);
                        result.seven_param.seven_x_angle = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("seven_x_angle").Value);
                        result.seven_param.seven_y_angle = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("seven_y_angle").Value);
                        result.seven_param.seven_z_angle = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("seven_z_angle").Value);
                        result.seven_param.seven_m = double.Parse(docLoad.Element("transparams").Element("seven_param").Element("seven_m").Value);

                    }
                    if (docLoad.Element("transparams").Elements("seven_four").Count() > 0)
                    {
                        // This group mixes four-prefixed and seven-prefixed children into one
                        // Seven_Four_Param. All eleven children are required.
                        result.seven_four = new Seven_Four_Param();
                        result.seven_four.four_x_off = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("four_x_off").Value);
                        result.seven_four.four_y_off = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("four_y_off").Value);
                        result.seven_four.four_angle = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("four_angle").Value);
                        result.seven_four.four_m = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("four_m").Value);
                        result.seven_four.seven_x_off = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("seven_x_off").Value);
                        result.seven_four.seven_y_off = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("seven_y_off").Value);
                        result.seven_four.seven_z_off = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("seven_z_off").Value);
                        result.seven_four.seven_x_angle = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("seven_x_angle").Value);
                        result.seven_four.seven_y_angle = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("seven_y_angle").Value);
                        result.seven_four.seven_z_angle = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("seven_z_angle").Value);
                        result.seven_four.seven_m = double.Parse(docLoad.Element("transparams").Element("seven_four").Element("seven_m").Value);
                    }
                    if (docLoad.Element("transparams").Elements("trans_off").Count() > 0)
                    {
                        result.trans_off = new Trans_Off();
                        result.trans_off.x_off = double.Parse(docLoad.Element("transparams").Element("trans_off").Element("x_off").Value);
                        result.trans_off.y_off = double.Parse(docLoad.Element("transparams").Element("trans_off").Element("y_off").Value);
                    }
                    if (docLoad.Element("transparams").Elements("seven_param_rev").Count() > 0)
                    {
                        // Uses the same Seven_Param type and the same child element names as
                        // seven_param, read from the seven_param_rev element instead.
                        result.seven_param_rev = new Seven_Param();
                        result.seven_param_rev.x_off = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("x_off").Value);
                        result.seven_param_rev.y_off = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("y_off").Value);
                        result.seven_param_rev.seven_x_off = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("seven_x_off").Value);
                        result.seven_param_rev.seven_y_off = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("seven_y_off").Value);
                        result.seven_param_rev.seven_z_off = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("seven_z_off").Value);
                        result.seven_param_rev.seven_x_angle = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("seven_x_angle").Value);
                        result.seven_param_rev.seven_y_angle = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("seven_y_angle").Value);
                        result.seven_param_rev.seven_z_angle = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("seven_z_angle").Value);
                        result.seven_param_rev.seven_m = double.Parse(docLoad.Element("transparams").Element("seven_param_rev").Element("seven_m").Value);

                    }
                    if (docLoad.Element("transparams").Elements("satellite_off").Count() > 0)
                    {
                        // Like trans_off, this group carries only x_off and y_off.
                        result.satellite_off = new Satellite_Off();
                        result.satellite_off.x_off = double.Parse(docLoad.Element("transparams").Element("satellite_off").Element("x_off").Value);
                        result.satellite_off.y_off = double.Parse(docLoad.Element("transparams").Element("satellite_off").Element("y_off").Value);
                    }
                }
            }
            catch
            {
            }
            // Returns the partly or fully filled result. An exception caught above never reaches
            // the caller.
            return result;
        }
    }
}
