/*
 * Serves WMS and WMTS requests by reading a per-service XML descriptor from the servers folder,
 * taking the back-end host, port and map name from its DataSource element, and forwarding drawing
 * or tile requests to the GIS server. Capabilities requests return the descriptor with DataSource
 * removed, while GetMap and GetTile read that same element to find the server. Three static
 * dictionaries, shared by all calls and locked on each use, hold descriptor XML and layer lists so
 * that repeat requests skip disk and network. Failures are answered with OGC
 * ServiceExceptionReport XML built by _Exception rather than with faults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Collections.ObjectModel;
using Peldavia.MapGISCitySvr.OGC;
using GeoIntelligenceServer.ImsBaseOper;
using System.IO;
using System.Reflection;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Config;
using Peldavia.MapGISCitySvr.Lawer;
using System.Xml.Linq;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.Data;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Lawer.Log;
using System.Xml;
namespace Peldavia.MapGISCitySvr.OGC
{
    /// <summary>
    /// Calls may run in parallel (ConcurrencyMode.Multiple) and the caches below are static, so
    /// every read or write of a cache locks that dictionary object.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class OGCREST : IOGCREST, IServiceLawer, IDisposable, IServiceBehavior
    {

        /// <summary>
        /// Maps a service name to its full descriptor XML, DataSource included. The XML is stored
        /// as a string so that each request parses its own XDocument and can edit it without
        /// changing the cached copy.
        /// </summary>
        public static Dictionary<string, string> wmsMetaDataCache = new Dictionary<string, string>();
        /// <summary>
        /// Maps a service name to the layer-list DataSet returned by the GIS server. Each row is
        /// one layer, and a row's index is the layer number used in the GetMap layers parameter.
        /// All later requests share the same cached DataSet instance.
        /// </summary>
        public static Dictionary<string, DataSet> wmsLayerCache = new Dictionary<string, DataSet>();

        /// <summary>
        /// Keyed by the service name plus ':' plus TileMatrixSet, e.g. "city" and "g1" give
        /// "city:g1". The value is the descriptor XML held as a string.
        /// </summary>
        public static Dictionary<string, string> wmtsMetaDataCache = new Dictionary<string, string>();

        /// <summary>
        /// 获取能力文档
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <returns></returns>
        public System.IO.Stream WMS_GetCapabilities(string mapServerName)
        {
            // The content type is set first so that both the descriptor and the exception reply go
            // out as XML.
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml";
            string cachedXml;
            // The lock covers only the lookup; parsing and file reading happen outside it. Two
            // concurrent misses may both load the file, and the later write stores the same
            // content.
            lock (wmsMetaDataCache)
            {
                wmsMetaDataCache.TryGetValue(mapServerName, out cachedXml);
            }
            if (cachedXml != null)
            {
                // This parses a fresh copy, because the cached string must keep DataSource for
                // GetMap. The removal below edits only this copy.
                XDocument xdoc = XDocument.Parse(cachedXml); 
                // Only a DataSource child of a Service element is removed, so the back-end host,
                // port and map name are not sent to the client.
                foreach (XElement svr in xdoc.Root.Elements())
                {
                    if (svr.Name.LocalName == "Service")
                    {
                        foreach (XElement sd in svr.Elements())
                        {
                            if (sd.Name.LocalName == "DataSource")
                            {
                                sd.Remove();
                            }
                        }
                    }
                }
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xdoc.ToString()));
            }
            else if (mapServerName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && mapServerName.IndexOf('\\') < 0 && File.Exists(EnvironmentTool.ServersPath + "WMS\\" + mapServerName + ".xml"))
            {
                // The name has already been checked to contain no invalid file-name character and
                // no backslash, so it resolves to one file directly under the WMS folder.
                string filePath=EnvironmentTool.ServersPath + "WMS\\" + mapServerName + ".xml";
                XDocument xdoc = XDocument.Load(filePath);
                // The cache receives the unedited document before DataSource is removed below.
                // This order matters because GetMap reads DataSource from this cache entry.
                lock (wmsMetaDataCache)
                {
                    wmsMetaDataCache[mapServerName] = xdoc.ToString();
                }
                foreach (XElement svr in xdoc.Root.Elements())
                {
                    if (svr.Name.LocalName == "Service")
                    {
                        foreach (XElement sd in svr.Elements())
                        {
                            if (sd.Name.LocalName == "DataSource")
                            {
                                sd.Remove();
                            }
                        }
                    }
                }
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xdoc.ToString()));
            }
            else
            {
                // Reached when the service is neither cached nor on disk; the reply is an
                // exception report saying the service is not published.
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("服务" + mapServerName + "尚未发布")));
            }

        }
        //URL模式：http://host/resource/{mapServerName}/wms?{OGCParms}
        //{OGCParms}: request=GetMap &service=WMS &version=1.3.0 &format= &crs= 
        //&layers= &BBOX= &width= &height= 其中format：支持PNG,JPG类型。
        public System.IO.Stream WMS_GetMap(string mapServerName, string format, string bgcolor, string transparent, string crs, string layers, string BBOX, string height, string width, string dpi)
        {
            // Steps run in this order: service name, layers, format default, descriptor file,
            // size; then the host lookup, the layer list, the map request and the image
            // extraction.
            if (string.IsNullOrEmpty(mapServerName))
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("mapServerName参数不能为空")));
            }
            if (string.IsNullOrEmpty(layers))
            {
                return null;
            }
            // The format defaults to image/png, which also decides the content type and
            // ImageFormat.Format further down.
            if (string.IsNullOrEmpty(format))
            {
                format = "image/png";
            }
            // The descriptor file must exist on disk even when its XML is already in the cache.
            if (!File.Exists(EnvironmentTool.ServersPath + "WMS\\" + mapServerName + ".xml"))
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("服务" + mapServerName + "尚未发布")));
            }
            if (string.IsNullOrEmpty(height) || string.IsNullOrEmpty(width))
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("height和width参数不能为空")));
            }
            string ip = "", port = "", mapName = "";
            XDocument xdoc;
            string cachedXml;
            lock (wmsMetaDataCache)
            {
                wmsMetaDataCache.TryGetValue(mapServerName, out cachedXml);
            }
            // The descriptor comes from the cache once GetCapabilities has loaded it. Otherwise it
            // is read from disk here and is not cached.
            if (cachedXml != null)
            {
                xdoc = XDocument.Parse(cachedXml);
            }
            else
            {
                xdoc = XDocument.Load(EnvironmentTool.ServersPath + "WMS\\" + mapServerName + ".xml");
            }
            foreach (XElement svr in xdoc.Root.Elements())
            {
                if (svr.Name.LocalName == "Service")
                {
                    foreach (XElement sd in svr.Elements())
                    {
                        if (sd.Name.LocalName == "DataSource")
                        {
                            // The DataSource value has three ';'-separated parts, and the text
                            // after each part's first ':' becomes the host, port and map name. For
                            // example, "h:srv;p:6163;m:city" gives ip "srv", port "6163" and
                            // mapName "city". If a part contains a second ':', only the text up to
                            // that second ':' is taken.
                            ip = sd.Value.Split(';')[0].Split(':')[1];
                            port = sd.Value.Split(';')[1].Split(':')[1];
                            mapName = sd.Value.Split(';')[2].Split(':')[1];
                        }
                    }
                }
            }
            //初始化服务
            GisSeverClient m_gisSvrObj = new GisSeverClient();
            try
            {
                // int.Parse(port) runs inside the try, so a non-numeric port is also reported as a
                // connection exception.
                m_gisSvrObj.InitWebSvr(ip,int.Parse(port), "", false);
            }
            catch (Exception ex)
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("连接GIS服务器异常:" + ex.Message)));
            }
            if (m_gisSvrObj == null)
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("连接GIS服务器失败")));
            }
            DataSet pDataset = new DataSet();
            DataSet cachedLayers;
            lock (wmsLayerCache)
            {
                wmsLayerCache.TryGetValue(mapServerName, out cachedLayers);
            }
            // The layer list is fetched from the GIS server only once per service name; later
            // calls reuse the cached DataSet.
            if (cachedLayers != null)
            {
                pDataset = cachedLayers;
            }
            else
            {
                BaseSerialOper bos = new BaseSerialOper();
                bos.mapName = mapName;
                bos.opName = "GVP_MapServer.GetMapLayerLst";
                BaseResultInfo bri = m_gisSvrObj.SendRequest(bos);
                // An ErrFlag of 1 is treated as success; any other value returns a layer-list
                // failure report.
                if (bri.ErrFlag == 1)
                {
                    // The reply bytes are decoded with the system default code page. The text
                    // before the first '#' is then split off, and the rest is wrapped in an
                    // xmlDocument root so that GetDSFromXML can read it as a DataSet.
                    bri.ResultStr = System.Text.Encoding.Default.GetString(bri.rtnData, 0, bri.rtnData.Length);
                    int flag = bri.ResultStr.IndexOf("#");
                    // flag > 0 requires at least one character before '#'. Otherwise pDataset
                    // stays the empty DataSet created above, and nothing is cached.
                    if (flag > 0)
                    {
                        int result = Convert.ToInt32(bri.ResultStr.Substring(0, flag));
                        bri.ResultStr = bri.ResultStr.Substring(flag + 1);
                        bri.ResultStr = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + bri.ResultStr + "</xmlDocument>";
                        m_gisSvrObj.GetDSFromXML(bri.ResultStr, out pDataset);
                        lock (wmsLayerCache)
                        {
                            wmsLayerCache[mapServerName] = pDataset;
                        }
                    }
                }
                else
                {
                    return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("获取图层信息失败")));
                }
            }
            // The map request goes through its own client, built from the same ip and port.
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(ip, int.Parse(port), "", false);
            Peldavia.MapGISCitySvr.OGC.PwMapDispOpr pmd = new Peldavia.MapGISCitySvr.OGC.PwMapDispOpr();
            pmd.mapName =mapName;
            pmd.opName = "GVP_MapServer.GetMap";
            // BBOX is given as xmin,ymin,xmax,ymax. For example, "0,0,100,50" gives a box 100
            // units wide and 50 high.
            pmd.rcBox.xmin = double.Parse(BBOX.Split(',')[0]);
            pmd.rcBox.ymin = double.Parse(BBOX.Split(',')[1]);
            pmd.rcBox.xmax = double.Parse(BBOX.Split(',')[2]);
            pmd.rcBox.ymax = double.Parse(BBOX.Split(',')[3]);
            pmd.nHeight = int.Parse(height);
            pmd.nWidth = int.Parse(width);
            pmd.strThemeState = "";
            // "all", in any letter case, turns on every layer with one "1" per layer row. Three
            // rows give "1,1,1" once the trailing comma is trimmed.
            if (layers.ToLower() == "all")
            {
                for (int p = 0; p < pDataset.Tables[0].Rows.Count; p++)
                {
                    pmd.strLayerState += "1,";
                }
                if (pmd.strLayerState.Length > 1)
                {
                    pmd.strLayerState = pmd.strLayerState.TrimEnd(',');
                }
            }
            else
            {
                // Each comma-separated layer number is parsed as an int, so a non-numeric entry
                // makes int.Parse throw.
                List<int> layerCode = new List<int>();
                for (int i = 0; i < layers.Split(',').Length; i++)
                {
                    layerCode.Add(int.Parse(layers.Split(',')[i]));
                }
                int currentFind = 0;
                // The loop walks the layer rows in order, writing '1' when a row's index is among
                // the requested numbers and '0' otherwise. Once as many matches as requested
                // numbers are found, the remaining rows get '0'. For example, 4 rows with
                // layers="0,2" give "1,0,1,0"; numbers past the last row are ignored.
                for (int j = 0; j < pDataset.Tables[0].Rows.Count; j++)
                {
                    if (currentFind < layerCode.Count)
                    {
                        if (layerCode.Contains(j))
                        {
                            currentFind++;
                            pmd.strLayerState += "1,";
                        }
                        else
                        {
                            pmd.strLayerState += "0,";
                        }
                    }
                    else
                    {
                        pmd.strLayerState += "0,";
                    }
                }
                if (pmd.strLayerState.Length > 1)
                {
                    pmd.strLayerState = pmd.strLayerState.TrimEnd(',');
                }
                // The image type is sent as the upper-cased MIME text, e.g. "IMAGE/PNG".
                pmd.strImgType = format.ToUpper().ToString();
            }
            BaseResultInfo br;
            try
            {
                // Any exception from the map request makes the method return null.
                br = client.SendRequest(pmd);
            }
            catch
            {
                return null;
            }
            if (br.ErrFlag == 1)
            {
                int length = br.rtnData.Length;
                int validLength = 0;//校验起始位

                // The loop scans for the first byte 35, ASCII '#', which separates the reply
                // header from the image bytes.
                while (validLength < length)//校验起始位
                {
                    if (br.rtnData[validLength] == 35)
                    {
                        break;
                    }
                    else
                    {
                        validLength++;
                    }
                }
                // validLength now points just past '#'. If no '#' was found it equals length + 1,
                // which fails the size check below.
                validLength = validLength + 1;//skip mark "#";

                // More than two bytes must follow '#'. For example, a 1000-byte reply with '#' at
                // index 1 copies bytes 2 to 999, which is 998 bytes.
                if (length > validLength + 2)
                {
                    int pngLength = length - validLength;
                    byte[] png = new byte[pngLength];
                    Array.Copy(br.rtnData, validLength, png, 0, pngLength);
                    // The content type follows the requested format: gif stays gif, jpg and jpeg
                    // both become image/jpeg, and anything else becomes image/png.
                    if (format.ToLower() == "image/gif")
                    {
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                    }
                    else if (format.ToLower() == "image/jpg" || format.ToLower() == "image/jpeg")
                    {
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    }
                    else
                    {
                        WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                    }
                    ImageFormat iformat = new ImageFormat();
                    // DPI defaults to 96. The format "image/png" yields the Format value "png".
                    iformat.DPI = string.IsNullOrEmpty(dpi) ? 96 : int.Parse(dpi);
                    iformat.Format = format.Split('/')[1];
                    iformat.Height = int.Parse(height);
                    iformat.Weight = int.Parse(width);
                    // Transparency is on unless transparent equals "false" in any letter case. An
                    // empty value or any other text means true.
                    if (string.IsNullOrEmpty(transparent))
                    {
                        iformat.TransParent = true;
                    }
                    else
                    {
                        iformat.TransParent = ((transparent.ToLower() == "false" ? 0 : 1) == 1) ? true : false;
                    }
                    System.IO.Stream imagestream = new System.IO.MemoryStream(png);
                    // The extracted bytes and the ImageFormat go to Tools.FileToStream, and its
                    // result becomes the response body.
                    return Peldavia.MapGISCitySvr.Lawer.Base.Tools.FileToStream(iformat, imagestream);
                }
            }
            // Reached when ErrFlag is not 1 or the reply is too short; the body is then null.
            return null;
        }
        /// <summary>
        /// 获取能力文档
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <returns></returns>
        public System.IO.Stream WMTS_GetCapabilities(string mapServerName)
        {
            // Unlike WMS, the WMTS descriptor is read from disk on every call and not cached. Here
            // DataSource sits under ServiceIdentification instead of Service.
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/xml";
            if (mapServerName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && mapServerName.IndexOf('\\') < 0 && File.Exists(EnvironmentTool.ServersPath + "WMTS\\" + mapServerName + ".xml"))
            {
                XDocument xdoc = XDocument.Load(EnvironmentTool.ServersPath + "WMTS\\" + mapServerName + ".xml");
                foreach (XElement svr in xdoc.Root.Elements())
                {
                    // The DataSource element is removed from this copy so that the back-end
                    // address stays out of the capabilities document.
                    if (svr.Name.LocalName == "ServiceIdentification")
                    {
                        foreach (XElement sd in svr.Elements())
                        {
                            if (sd.Name.LocalName == "DataSource")
                            {
                                sd.Remove();
                            }
                        }
                    }
                }
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xdoc.ToString()));
            }
            else
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("服务" + mapServerName + "尚未发布")));
            }

        }
        public System.IO.Stream WMTS_GetTile(string mapServerName, string TileMatrixSet, string TileMatrix, string TileRow, string TileCol)
        {
            if (string.IsNullOrEmpty(TileMatrixSet))
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("参数" + mapServerName + "不能为空")));
            }
            if (!File.Exists(EnvironmentTool.ServersPath + "WMTS\\" + TileMatrixSet + ".xml"))
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("服务" + mapServerName + "尚未发布")));
            }

            if (string.IsNullOrEmpty(TileMatrixSet))
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("参数" + TileMatrixSet + "不能为空")));
            }
            if (string.IsNullOrEmpty(TileMatrix))
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("参数" + TileMatrix + "不能为空")));
            }
            // The pattern accepts an optional '+' followed by digits, so "+7" and "12" pass while
            // "-1" and "1.5" fail. Empty strings are rejected by the null-or-empty check before
            // the match.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"^\+?[0-9]*$");
            if (string.IsNullOrEmpty(TileRow) || !reg.Match(TileRow).Success)
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("参数" + TileRow + "错误")));
            }
            if (string.IsNullOrEmpty(TileCol) || !reg.Match(TileCol).Success)
            {
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception("参数" + TileCol + "错误")));
            }
            string ip = "", port = "", mapName = "";
            XDocument xdoc;
            string cachedXml;
            // The cache key combines the service name and TileMatrixSet, so each pair gets its own
            // entry.
            lock (wmtsMetaDataCache)
            {
                wmtsMetaDataCache.TryGetValue(mapServerName + ":" + TileMatrixSet, out cachedXml);
            }
            if (cachedXml != null)
            {
                xdoc = XDocument.Parse(cachedXml);
            }
            else
            {
                // On a cache miss, the descriptor is read from disk and stored under this key.
                xdoc = XDocument.Load(EnvironmentTool.ServersPath + "WMTS\\" + mapServerName + ".xml");
                lock (wmtsMetaDataCache)
                {
                    wmtsMetaDataCache[mapServerName + ":" + TileMatrixSet] = xdoc.ToString();
                }
            }
            foreach (XElement svr in xdoc.Root.Elements())
            {
                if (svr.Name.LocalName == "ServiceIdentification")
                {
                    foreach (XElement sd in svr.Elements())
                    {
                        if (sd.Name.LocalName == "DataSource")
                        {
                            // This uses the same ';' and ':' parsing as WMS_GetMap, giving host,
                            // port and map name from the three parts of DataSource.
                            ip = sd.Value.Split(';')[0].Split(':')[1];
                            port = sd.Value.Split(';')[1].Split(':')[1];
                            mapName = sd.Value.Split(';')[2].Split(':')[1];
                        }
                    }
                }
            }
            // These fixed width and height values are passed to IMSGetTile with every tile.
            int imgWidth = 2048;
            int imgHeight = 512;
            // The row is flipped to count from the other end of a matrix with 2^TileMatrix rows.
            // For example, level 3 and row 2 give 8 - 2 - 1 = 5.
            double x = Math.Pow(2, Convert.ToDouble(TileMatrix)) - Convert.ToDouble(TileRow) - 1;
            byte[] bytImg = new byte[0];
            try
            {
                //调用瓦片服务接口
                bytImg = BaseWMTS.IMSGetTile(Convert.ToInt32(TileMatrix), Convert.ToInt32(x), Convert.ToInt32(TileCol), imgWidth, imgHeight, mapName, ip + ":" + port);
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                return Peldavia.MapGISCitySvr.Lawer.Base.Tools.FileToStream(new ImageFormat { Format = "png", TransParent = false }, new System.IO.MemoryStream(bytImg));
            }
            catch (Exception ex)
            {
                // Failures in IMSGetTile, or in converting its arguments inside the try, are
                // returned as an exception report.
                return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(_Exception(ex.Message)));
            }
        }
        #region 公共方法
        /// <summary>
        /// Builds a WMS 1.3.0 ServiceExceptionReport whose single ServiceException holds msg, with
        /// markup in msg escaped by the writer. Callers UTF-8 encode the returned string into the
        /// reply stream.
        /// </summary>
        private string _Exception(string msg)
        {
            string version = "1.3.0";
            string xmlns = "http://www.opengis.net/ogc";
            string xmlnsxsi = "http://www.w3.org/2001/XMLSchema-instance";
            string xsiSchemaLocation = "http://www.opengis.net/ogc http://schemas.opengis.net/wms/1.3.0/exceptions_1_3_0.xsd";
            System.IO.StringWriter sw = new System.IO.StringWriter();
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(sw);
            writer.WriteStartElement("ServiceExceptionReport");
            writer.WriteAttributeString("version", version);
            writer.WriteAttributeString("xmlns", "", null, xmlns);
            writer.WriteAttributeString("xmlns", "xsi", null, xmlnsxsi);
            writer.WriteAttributeString("xsi", "schemaLocation", null, xsiSchemaLocation);
            writer.WriteElementString("ServiceException", msg);
            writer.WriteEndElement();
            return sw.ToString();
        }
        /// <summary>
        /// Returns the services folder plus this assembly's file name without its extension. For
        /// example, OGC.dll gives ServicesPath + "OGC".
        /// </summary>
        public string GetServiceDic()
        {
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            return EnvironmentTool.ServicesPath + dllName;
        }
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");//获取服务程序集名称(包括路径)
        }
        public string GetConfigDic()
        {
            // The result is ConfCenterCityInterface\Conf\<assembly name>\, ending with a
            // backslash.
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\";
        }
        public string GetAssemblyFilePath()
        {
            // Points to Assembly.xml under ConfCenterCityInterface\Assembly\<assembly name>.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }
        #endregion

        #region IServiceBehavior Members
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }
        /// <summary>
        /// One FaultErrorHandler instance is added to every channel dispatcher of the host, so it
        /// sees errors from all endpoints. The cast requires each dispatcher to be a
        /// ChannelDispatcher.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            IErrorHandler fh = new FaultErrorHandler();

            foreach (ChannelDispatcherBase cdb in serviceHostBase.ChannelDispatchers)
            {
                var cd = (ChannelDispatcher)cdb;
                cd.ErrorHandlers.Add(fh);
            }
        }
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// There is nothing to release here; the caches are static and outlive any instance.
        /// </summary>
        public void Dispose()
        {

        }
        #endregion
    }
}
