/*
 * Sends map requests to a remote map server and turns the replies into images, extents and layer
 * lists. Each public method builds a fresh request object with the map name, extent, pixel size,
 * layer state and optional per-layer conditions. A private sender then sets opName and the client
 * IP and passes the request to SocketOper2.Send at m_ip:m_port. The address and port come from the
 * constructor, or are looked up from a server name through GISServerK9ClientUtils. Image replies
 * whose format contains PNG are passed through PNG_MakTransparent. Layer-list replies are wrapped
 * in a root element, read into a DataSet and mapped to LayerInfo objects. GetDynamicAnnotationList
 * also needs a full layer list with subLayerIds filled in, such as the one GetMapLayerLst returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using System.Xml;
using System.Data;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// m_ip, m_port and m_clientIP are not declared in this class. Every request method reads them,
    /// and no method here changes them after construction, so one instance can serve repeated
    /// calls.
    /// </summary>
    public class MapServerClient : BaseClient
    {

        #region constructors
        /// <summary>
        /// Uses the given address and port as they are; m_clientIP is not assigned here.
        /// </summary>
        public MapServerClient(string serverIP, int port)
            : base(serverIP, port)
        { }

        /// <summary>
        /// The address and port are both looked up from the server name. A null address throws
        /// ArgumentException before the port lookup runs.
        /// </summary>
        public MapServerClient(string serverName)
        {
            m_ip = supportClasses.GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
                throw new ArgumentException("serverName");
            m_port = supportClasses.GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
        }

        /// <summary>
        /// Stores clientIP first, then does the same lookup as the name-only constructor. Every
        /// later request forwards this IP.
        /// </summary>
        public MapServerClient(string serverName , string clientIP)
        {
            m_clientIP = clientIP; //将IP传给服务器以实现客户端IP识别
            m_ip = supportClasses.GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
                throw new ArgumentException("serverName");
            m_port = supportClasses.GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
        }
        #endregion

        #region Private Function
        /// <summary>
        /// 获取地图坐标范围
        /// </summary>
        /// <param name="mapName"></param>
        /// <returns></returns>
        public Extent GetMapRange(string mapName)
        {
            // Sends a request that carries only the map name and decodes the raw reply as a
            // PwPicInfo. A null reply or a null decode result both return null instead of an
            // Extent.
            byte[] bDatas = GetMapRange(new BaseSerialOper() { mapName = mapName });
            if (bDatas == null)
                return null;
            PwPicInfo pwInfo = PwPicInfo.fromByteArray(bDatas);
            if (pwInfo == null)
                return null;
            // The four bounds come from the reply. The spatial reference is always wkid 4526,
            // whatever map was asked for.
            return new Extent() { xmin = pwInfo.XMin,ymin = pwInfo.YMin, xmax= pwInfo.XMax,ymax=pwInfo.YMax,spatialReference = new SpatialReference() { wkid = 4526 }}; 
        }

        private byte[] GetMapRange(BaseSerialOper baseSerialOper)
        {
            baseSerialOper.opName = "GVP_MapServer.GetMapRange";
            baseSerialOper.IP = m_clientIP;
            // Passes 1 as the fourth Send argument, as GetDynamicAnnotationList does, while the
            // image and layer-list requests pass 2. The last two arguments are both 30000 * 60 =
            // 1,800,000.
            return supportClasses.SocketOper2.Send(baseSerialOper, m_ip, m_port, 1, 30000 * 60, 30000 * 60);
        }

        /// <summary>
        /// 获取地图
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="xmin"></param>
        /// <param name="ymin"></param>
        /// <param name="xmax"></param>
        /// <param name="ymax"></param>
        /// <param name="pixWidth"></param>
        /// <param name="pixHeight"></param>
        /// <param name="bboxSR"></param>
        /// <param name="layers"></param>
        /// <param name="transparent"></param>
        /// <param name="dpi"></param>
        /// <param name="imageFormat"></param>
        /// <param name="layerDefs"></param>
        /// <param name="disableCache"></param>
        /// <returns></returns>
        public byte[] GetMap(string serverName, double xmin, double ymin, double xmax, double ymax, int pixWidth, int pixHeight, int bboxSR, string layers, int transparent, int dpi, string imageFormat, string layerDefs, string disableCache)
        {
            // Example: a span of 1000 map units drawn 960 pixels wide at 96 dpi gives 960 / 96 *
            // 0.0254000508 = 0.254000508, so zoomScale is about 3937. Abs keeps the value positive
            // when xmin is greater than xmax.
            double zoomScale = Math.Abs((xmax - xmin) / ((double)pixWidth / dpi * 0.0254000508));
            // The layer state depends on the requested layers, the server's layer info and this
            // scale. The other overloads pass 0 as the scale.
            string layerStates = GISLayerStates.GetGISLayerStates(layers, supportClasses.GISServerK9ClientUtils.GetLayerInfoFromServer(serverName),zoomScale);//设置最终选择的图层
            supportClasses.MapServer.PwMapDispOpr pwMOP = new supportClasses.MapServer.PwMapDispOpr();
            pwMOP.IP = m_clientIP; //将IP传给服务器以实现客户端IP识别
            pwMOP.mapName = supportClasses.GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwMOP.rcBox = new supportClasses.D_Rect() { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax };
            pwMOP.nWidth = pixWidth;
            pwMOP.nHeight = pixHeight;
            pwMOP.nBBoxSR = bboxSR;
            pwMOP.strLayerState = layerStates;
            pwMOP.nTransparent = transparent;
            pwMOP.nDpi = dpi;
            pwMOP.strImgType = imageFormat;
            // The annotation field is sent as the four-letter text null, not as a null reference.
            pwMOP.strAnnotation = "null";
            if (!string.IsNullOrEmpty(layerDefs)) //将需要基于条件查询的图层和查询条件附加上
            {
                //处理传来的layerDefs只有一个图层时没有对于图层编号问题
                //增加没有图层条件，图层有标注的情况下把整个图层状态字符串传给查询条件

                List<supportClasses.PwQueryLayer> pwQueryLayerList = new List<supportClasses.PwQueryLayer>();
                //通过';'将条件拆分为各个图层
                string[] layerArr = layerDefs.Split(new char[] { ';' });

                //通过':'去掉图层字符串的前缀
                string strLayer = layers;
                // For layers written as prefix:2,5, only the part after the first ':' is kept, so
                // strLayer becomes 2,5. Without a ':' the whole string is used.
                string[] styleLayerArr = layers.Split(new char[] { ':' });
                if (styleLayerArr.Length > 1 )
                {
                    strLayer = styleLayerArr[1];
                }

                string[] layerlist = strLayer.Split(new char[] { ',' });
                //如果条件数组 等于 1 且 card条件中不包含图层号
                if (layerArr.Length == 1 && layerArr[0].IndexOf(":") == -1)
                {
                    List<string> layerlistTmp = new List<string>();

	                foreach (string layer in layerlist)
	                {
                        layerlistTmp.Add(layer + ":" + layerDefs);
	                }
                    layerArr = layerlistTmp.ToArray();
                }
                //如果条件数少于图层数，按图层列表补齐图层编号
                if (layerArr.Length < layerlist.Length)
                {

                    Dictionary<string,string> tmptext = new Dictionary<string,string>();
                    // Every entry must contain a ':' here, or the index 1 access throws. A
                    // repeated layer id keeps the condition that comes last.
                    foreach (string layerTmp in layerArr)
                    {
                        //layer[0]为图层ID，layer[1]为图层查询条件
                        string[] layerTmpTxt = layerTmp.Split(new char[] { ':' });
                        string LayerId = layerTmpTxt[0];
                        string LayerQuery = layerTmpTxt[1];
                        //检查是否已存在字典中
                        if (tmptext.ContainsKey(LayerId))
                        {
                            tmptext[LayerId] = LayerQuery;
                        }
                        else
                        {
                            tmptext.Add(LayerId, LayerQuery);
                        }
                    }

                    //处理结果变量
                    List<string> tmpResults = new List<string>();
                    //将其他字符串加上去
                    foreach (string layerTmp in layerlist)
                    {
                        
                        // Only ids that appear in the layer list survive this rebuild. Listed
                        // layers that have no condition get an empty one.
                        string layerQuery = (tmptext.ContainsKey(layerTmp) ? tmptext[layerTmp] : "");
                        tmpResults.Add(layerTmp + ":" + layerQuery);
                    }
                    
                    layerArr = tmpResults.ToArray();
                }

                foreach (string layer in layerArr)
                {
                    //处理图层条件的时候
                    string[] layerText = layer.Split(new char[] { ':' });
                    // The id must parse as an int or the whole call throws. Id 0 is skipped and
                    // sent no condition.
                    int layerid = int.Parse(layerText[0]);
                    string layerStr = layerText[1];                      

                    if (layerid == 0)
                    {
                        continue;
                    }

                    supportClasses.PwQueryLayer pwQueryLayer = new supportClasses.PwQueryLayer();
                    pwQueryLayer.layerid = layerid;
                    // A blank condition leaves strCondition unset, so that layer is sent with only
                    // its id. Any other condition is wrapped as ' ( cond ) '.
                    if (!string.IsNullOrWhiteSpace(layerStr))
                    {
                        pwQueryLayer.strCondition = " ( " + layerStr + " ) ";
                    }
                    pwQueryLayerList.Add(pwQueryLayer);
                }

                pwMOP.DataLst = pwQueryLayerList.ToArray();
                // nCount always matches DataLst. A non-empty DataLst makes the sender choose
                // GetMapByCon.
                pwMOP.nCount = pwMOP.DataLst.Length;
            }
            // disableCache only has an effect when no conditions were attached, because
            // GetMapByCon is chosen first.
            byte[] bDatas = GetMap(pwMOP, disableCache);
            if (bDatas == null)
                return null;
            // The check is a case-insensitive substring match, so png8 or image/png also lead to
            // PNG_MakTransparent.
            if ((imageFormat.ToUpper().IndexOf("PNG") != -1))
            {
                return supportClasses.GISServerK9ClientUtils.PNG_MakTransparent(bDatas);
            }
            return bDatas;
        }
        /// <summary>
        /// Builds the same kind of request, but uses 0 as the layer-state scale. It also expects
        /// every layerDefs entry in a fixed date form, id:field&lt;milliseconds.
        /// </summary>
        public byte[] GetMap(string serverName, double xmin, double ymin, double xmax, double ymax, int pixWidth, int pixHeight, int bboxSR, string layers, int transparent, int dpi, string imageFormat, string layerDefs)
        {
            supportClasses.MapServer.PwMapDispOpr pwMOP = new supportClasses.MapServer.PwMapDispOpr();
            pwMOP.IP = m_clientIP; //将IP传给服务器以实现客户端IP识别
            pwMOP.mapName = supportClasses.GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwMOP.rcBox = new supportClasses.D_Rect() { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax };
            pwMOP.nWidth = pixWidth;
            pwMOP.nHeight = pixHeight;
            pwMOP.nBBoxSR = bboxSR;
            pwMOP.strLayerState = GISLayerStates.GetGISLayerStates(layers, supportClasses.GISServerK9ClientUtils.GetLayerInfoFromServer(serverName),0);//设置最终选择的图层
            pwMOP.nTransparent = transparent;
            pwMOP.nDpi = dpi;
            pwMOP.strImgType = imageFormat;
            pwMOP.strAnnotation = "null";
            if (!string.IsNullOrEmpty(layerDefs)) //将需要基于条件查询的图层和查询条件附加上
            {
                List<supportClasses.PwQueryLayer> pwQueryLayerList = new List<supportClasses.PwQueryLayer>();
                string[] layerArr = layerDefs.Split(new char[] { ';' });
                foreach (string layer in layerArr)
                {
                    supportClasses.PwQueryLayer pwQueryLayer = new supportClasses.PwQueryLayer();
                    pwQueryLayer.layerid = int.Parse(layer.Split(new char[] { ':' })[0]);
                    if (pwQueryLayer.layerid == 0)
                    {
                        continue;
                    }

                    // The number after '<' is read as milliseconds after 1970-01-01. For example,
                    // 3:col<86400000 gives 1970-01-02 and produces (col<'…' where the date is
                    // written by DateTime.ToString in the current culture.
                    DateTime invertDate = new DateTime(1970, 1, 1).AddMilliseconds(double.Parse(layer.Split(new char[] { ':' })[1].Split(new char[] { '<' })[1]));
                    pwQueryLayer.strCondition = "(" + layer.Split(new char[] { ':' })[1].Split(new char[] { '<' })[0];
                    pwQueryLayer.strCondition = pwQueryLayer.strCondition + "<'" + invertDate.ToString() + "'";
                    // If the cutoff is later than the local time now, rows with a null 铺设年代 are
                    // also accepted, inside the same parentheses.
                    if (invertDate > DateTime.Now)
                    {
                        pwQueryLayer.strCondition = pwQueryLayer.strCondition + " or 铺设年代 is null)";
                    }
                    else
                    {
                        pwQueryLayer.strCondition = pwQueryLayer.strCondition + ")";
                    }
                    // This clause sits outside the parentheses, so it applies to both branches
                    // above.
                    pwQueryLayer.strCondition = pwQueryLayer.strCondition + " and 管径 >= 300";
                    pwQueryLayerList.Add(pwQueryLayer);
                }

                pwMOP.DataLst = pwQueryLayerList.ToArray();
                pwMOP.nCount = pwMOP.DataLst.Length;
            }
            // Uses the one-argument sender, which never picks GetMapNoCache.
            byte[] bDatas = GetMap(pwMOP);
            if (bDatas == null)
                return null;
            if ((imageFormat.ToUpper().IndexOf("PNG") != -1))
            {
                return supportClasses.GISServerK9ClientUtils.PNG_MakTransparent(bDatas);
            }
            return bDatas;
        }
        /// <summary>
        /// Picks the operation in this order: GetMapByCon if any conditions are attached, otherwise
        /// GetMapNoCache if disableCache equals true in any letter case, otherwise GetMap. A null
        /// disableCache counts as false.
        /// </summary>
        private byte[] GetMap(supportClasses.MapServer.PwMapDispOpr pwMapDispOpr, string disableCache)
        {
            if (pwMapDispOpr.DataLst != null && pwMapDispOpr.DataLst.Length != 0)
                pwMapDispOpr.opName = "GVP_MapServer.GetMapByCon";
            else
            {
                if (disableCache != null && disableCache.ToLower() == "true")
                    pwMapDispOpr.opName = "GVP_MapServer.GetMapNoCache";
                else
                    pwMapDispOpr.opName = "GVP_MapServer.GetMap";
            }
            pwMapDispOpr.IP = m_clientIP;
            return supportClasses.SocketOper2.Send(pwMapDispOpr, m_ip, m_port, 2, 30000 * 60, 30000 * 60);
        }
        /// <summary>
        /// Same as the sender above, without the cache option.
        /// </summary>
        private byte[] GetMap(supportClasses.MapServer.PwMapDispOpr pwMapDispOpr)
        {
            if (pwMapDispOpr.DataLst != null && pwMapDispOpr.DataLst.Length != 0)
                pwMapDispOpr.opName = "GVP_MapServer.GetMapByCon";
            else
                pwMapDispOpr.opName = "GVP_MapServer.GetMap";
            pwMapDispOpr.IP = m_clientIP;
            return supportClasses.SocketOper2.Send(pwMapDispOpr, m_ip, m_port, 2, 30000 * 60, 30000 * 60);
        }

        /// <summary>
        /// Unlike GetMap, this method sets no layer conditions and no strAnnotation. The client IP
        /// is set only inside the sender it calls.
        /// </summary>
        public byte[] GetMapEx(string serverName, double xmin, double ymin, double xmax, double ymax, int pixWidth, int pixHeight, int bboxSR, string layers, int transparent, int dpi, string imageFormat, string layerDefs)
        {
            supportClasses.MapServer.PwMapDispOpr pwMOP = new supportClasses.MapServer.PwMapDispOpr();
            pwMOP.mapName = supportClasses.GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwMOP.rcBox = new supportClasses.D_Rect() { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax };
            pwMOP.nHeight = pixHeight;
            pwMOP.nWidth = pixWidth;
            pwMOP.strImgType = imageFormat;
            pwMOP.nBBoxSR = bboxSR;
            pwMOP.nTransparent = transparent;
            pwMOP.nDpi = dpi;
            pwMOP.strLayerState = GISLayerStates.GetGISLayerStates(layers, supportClasses.GISServerK9ClientUtils.GetLayerInfoFromServer(serverName),0);
            byte[] bDatas = GetMapEx(pwMOP);
            if (bDatas == null)
                return null;
            if ((imageFormat.ToUpper().IndexOf("PNG") != -1))
            {
                return supportClasses.GISServerK9ClientUtils.PNG_MakTransparent(bDatas);
            }
            return bDatas;
        }
        /// <summary>
        /// Public, so a caller may pass a prebuilt request. The opName and IP on that object are
        /// overwritten.
        /// </summary>
        public byte[] GetMapEx(supportClasses.MapServer.PwMapDispOpr pwMapDispOpr)
        {
            pwMapDispOpr.opName = "GVP_MapServer.GetMapEx";
            pwMapDispOpr.IP = m_clientIP;
            return supportClasses.SocketOper2.Send(pwMapDispOpr, m_ip, m_port, 2, 30000 * 60, 30000 * 60);
        }
        /// <summary>
        /// 无任何实现
        /// </summary>
        public void CreatePrintPic()
        {

        }
        /// <summary>
        /// 无任何实现
        /// </summary>
        public void GetLocTree()
        {

        }
        /// <summary>
        /// 得到图层ID 图层 名称 ParentID LayerGroupID LayerState 图层透明指数 MaxRate MinRate
        /// </summary>
        public List<LayerInfo> GetMapLayerLst(string mapName)
        {
            // Returns null if there is no reply or if the reply does not read as exactly one
            // table. Otherwise it returns one LayerInfo for each row.
            byte[] bDatas = GetMapLayerLst(new BaseSerialOper() { mapName = mapName });
            if (bDatas == null)
                return null;
            // The reply is decoded with Encoding.Default and wrapped in an xmlDocument element, so
            // a reply with several top-level elements still parses as one document. Setting
            // XmlResolver to null stops external resources from being resolved.
            XmlTextReader xmlTR = new XmlTextReader("<xmlDocument>" + Encoding.Default.GetString(bDatas) + "</xmlDocument>", XmlNodeType.Element, null);
            xmlTR.XmlResolver = null;
            System.Data.DataSet ds = new DataSet();
            ds.ReadXml(xmlTR);
            // Any number of tables other than one, including none, returns null.
            if (ds.Tables.Count != 1)
                return null;
            List<LayerInfo> layerInfos = new List<LayerInfo>();
            foreach (DataRow dt in ds.Tables[0].Rows)
            {
                LayerInfo li = new LayerInfo();
                // LayerID, LayerName, LayerState, ParentID, MinRate and MaxRate must all be
                // present. A value that does not parse throws.
                li.id = int.Parse(dt["LayerID"].ToString());
                li.name = dt["LayerName"].ToString();
                // Visibility is true only for the exact text 1.
                li.defaultVisibility = dt["LayerState"].ToString() == "1" ? true : false;
                li.parentLayerId = int.Parse(dt["ParentID"].ToString());
                List<int> ints = new List<int>();
                // Children are found by scanning every row for a ParentID equal to this id, so the
                // work grows with the square of the row count. A layer with no children gets null
                // subLayerIds, not an empty list.
                foreach (DataRow d in ds.Tables[0].Rows)
                {
                    if (int.Parse(d["ParentID"].ToString()) == li.id)
                    {
                        ints.Add(int.Parse(d["LayerID"].ToString()));
                    }
                }
                li.subLayerIds = ints.Count > 0 ? ints : null;
                // MinRate becomes minScale and MaxRate becomes maxScale.
                li.minScale = double.Parse(dt["MinRate"].ToString());
                li.maxScale = double.Parse(dt["MaxRate"].ToString());
                layerInfos.Add(li);
            }
            return layerInfos;

        }
        private byte[] GetMapLayerLst(BaseSerialOper baseSerialOper)
        {
            baseSerialOper.opName = "GVP_MapServer.GetMapLayerLst";
            baseSerialOper.IP = m_clientIP;
            return supportClasses.SocketOper2.Send(baseSerialOper, m_ip, m_port, 2, 30000 * 60, 30000 * 60);
        }
        /// <summary>
        /// 无任何实现
        /// </summary>
        public void GetThemeLst()
        {

        }
        /// <summary>
        /// 无任何实现
        /// </summary>
        public void GetThemeInfoLst()
        {

        }
        #endregion
        /// <summary>
        /// Passes an empty layerDefs, so no conditions are attached.
        /// </summary>
        public byte[] GetDynamicAnnotationMap(string serverName, double xmin, double ymin, double xmax, double ymax, int pixWidth, int pixHeight, int bboxSR, string annotationLayers, int transparent, int dpi, string imageFormat)
        {
            return GetDynamicAnnotationMap(serverName, xmin, ymin, xmax, ymax, pixWidth, pixHeight, bboxSR, annotationLayers, transparent, dpi, imageFormat, "");
        }

        /// <summary>
        /// Unlike GetMap, this method sets no strAnnotation. Each condition is sent as written,
        /// without added parentheses.
        /// </summary>
        public byte[] GetDynamicAnnotationMap(string serverName, double xmin, double ymin, double xmax, double ymax, int pixWidth, int pixHeight, int bboxSR, string annotationLayers, int transparent, int dpi, string imageFormat, string layerDefs)
        {
            supportClasses.MapServer.PwMapDispOpr pwMOP = new supportClasses.MapServer.PwMapDispOpr();
            pwMOP.mapName = supportClasses.GISServerK9ClientUtils.GetMapNameFromServer(serverName);
            pwMOP.rcBox = new supportClasses.D_Rect() { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax };
            pwMOP.nWidth = pixWidth;
            pwMOP.nHeight = pixHeight;
            pwMOP.nBBoxSR = bboxSR;
            pwMOP.strLayerState = GISLayerStates.GetGISLayerStates(annotationLayers, supportClasses.GISServerK9ClientUtils.GetLayerInfoFromServer(serverName),0);
            pwMOP.nTransparent = transparent;
            pwMOP.nDpi = dpi;
            pwMOP.strImgType = imageFormat;
            if (!string.IsNullOrEmpty(layerDefs)) //将需要基于条件查询的图层和查询条件附加上
            {
                List<supportClasses.PwQueryLayer> pwQueryLayerList = new List<supportClasses.PwQueryLayer>();
                string[] layerArr = layerDefs.Split(new char[] { ';' });
                foreach (string layer in layerArr)
                {
                    supportClasses.PwQueryLayer pwQueryLayer = new supportClasses.PwQueryLayer();
                    // Id 0 is skipped. The id must parse as an int.
                    pwQueryLayer.layerid = int.Parse(layer.Split(new char[] { ':' })[0]);
                    if (pwQueryLayer.layerid == 0)
                    {
                        continue;
                    }
                    // Only the text between the first and second ':' is kept as the condition.
                    pwQueryLayer.strCondition = layer.Split(new char[] { ':' })[1];
                    pwQueryLayerList.Add(pwQueryLayer);
                }

                pwMOP.DataLst = pwQueryLayerList.ToArray();
                pwMOP.nCount = pwMOP.DataLst.Length;
            }
            byte[] bDatas = GetDynamicAnnotationMap(pwMOP);
            if (bDatas == null)
                return null;
            if ((imageFormat.ToUpper().IndexOf("PNG") != -1))
            {
                return supportClasses.GISServerK9ClientUtils.PNG_MakTransparent(bDatas);
            }
            return bDatas;
        }
        /// <summary>
        /// 获取动态标注地图
        /// </summary>
        /// <param name="pwMapDispOpr"></param>
        /// <returns></returns>
        private byte[] GetDynamicAnnotationMap(supportClasses.MapServer.PwMapDispOpr pwMapDispOpr)
        {
            // Sends with 2 as the fourth argument, like the other image requests.
            pwMapDispOpr.opName = "GVP_MapServer.GetDynamicAnnotationMapEx";
            pwMapDispOpr.IP = m_clientIP;
            return supportClasses.SocketOper2.Send(pwMapDispOpr, m_ip, m_port, 2, 30000 * 60, 30000 * 60);
        }

        /// <summary>
        /// Merges the server's annotation layers with mapLayerInfos. The result keeps each map
        /// layer that is itself an annotation layer or has one below it. mapLayerInfos must hold
        /// every id named in any subLayerIds.
        /// </summary>
        public List<LayerInfo> GetDynamicAnnotationList(string mapName, List<LayerInfo> mapLayerInfos)
        {
            byte[] bDatas = GetDynamicAnnotationList(new BaseSerialOper() { mapName = mapName });
            if (bDatas == null)
                return null;
            XmlTextReader xmlTR = new XmlTextReader("<xmlDocument>" + Encoding.Default.GetString(bDatas) + "</xmlDocument>", XmlNodeType.Element, null);
            xmlTR.XmlResolver = null;
            System.Data.DataSet ds = new DataSet();
            ds.ReadXml(xmlTR);
            if (ds.Tables.Count != 1)
                return null;
            List<LayerInfo> layerInfos = new List<LayerInfo>();
            List<LayerInfo> layerInfoDynList = new List<LayerInfo>();
            foreach (DataRow dt in ds.Tables[0].Rows)
            {
                LayerInfo li = new LayerInfo();
                li.id = int.Parse(dt["LayerID"].ToString());
                li.name = dt["LayerName"].ToString();
                // Visibility is false only for the exact text 0. Any other value, including an
                // empty one, counts as visible.
                li.defaultVisibility = dt["Visible"].ToString() == "0" ? false : true;
                layerInfoDynList.Add(li);
            }
            for (int i = 0; i < mapLayerInfos.Count; i++)
            {
                bool select = false;
                // select comes back true when the layer, or any matching layer below it, is
                // visible in the annotation list.
                if (DynamicAnnotationChildren(mapLayerInfos[i], layerInfoDynList, mapLayerInfos, out select))
                {
                    // A layer that is itself in the annotation list takes its visibility and name
                    // from that list, applied to a Clone.
                    if (layerInfoDynList.Exists(l => l.id == mapLayerInfos[i].id))
                    {
                        LayerInfo layerInfo = mapLayerInfos.Find(l => l.id == mapLayerInfos[i].id).Clone();
                        //修改图层可见性和名称
                        LayerInfo layerInfoDyn = layerInfoDynList.Find(l => l.id == mapLayerInfos[i].id);
                        layerInfo.defaultVisibility = layerInfoDyn.defaultVisibility;
                        layerInfo.name = layerInfoDyn.name;
                        // An empty child list is turned into null here, the same form
                        // GetMapLayerLst uses.
                        if (layerInfo.subLayerIds != null && layerInfo.subLayerIds.Count == 0)
                        {
                            layerInfo.subLayerIds = null;
                        }
                        layerInfos.Add(layerInfo);
                    }
                    else
                    {
                        // A group kept only because something below it matched takes select as its
                        // visibility and keeps its map-layer name.
                        LayerInfo layerInfo = mapLayerInfos.Find(l => l.id == mapLayerInfos[i].id).Clone();
                        layerInfo.defaultVisibility = select;
                        if (layerInfo.subLayerIds != null && layerInfo.subLayerIds.Count == 0)
                        {
                            layerInfo.subLayerIds = null;
                        }
                        layerInfos.Add(layerInfo);
                    }
                }
            }
            //每个图层剔除不存在的subLayerIds
            for (int i = 0; i < layerInfos.Count; i++)
            {
                if (layerInfos[i].subLayerIds != null)
                {
                    for (int j = layerInfos[i].subLayerIds.Count - 1; j >= 0; j--)
                    {
                        if (!layerInfos.Exists(l => l.id == layerInfos[i].subLayerIds[j]))
                        {
                            layerInfos[i].subLayerIds.RemoveAt(j);
                        }
                    }
                    if (layerInfos[i].subLayerIds.Count == 0)
                    {
                        layerInfos[i].subLayerIds = null;
                    }
                }
            }
            // Sorts by ascending id, because the result was built in mapLayerInfos order.
            layerInfos.Sort(delegate(LayerInfo s, LayerInfo b)
            {
                return s.id - b.id;
            });
            return layerInfos;
        }

        /// <summary>
        /// Returns true at once when l is in list and visible. Otherwise it recurses through l's
        /// children and returns true if l is in list or any child returned true. Example: group 1
        /// has children 2 and 3, and only 3 is in list and visible. Child 2 returns false and child
        /// 3 returns true with select true, so group 1 is kept and marked visible.
        /// </summary>
        private bool DynamicAnnotationChildren(LayerInfo l, List<LayerInfo> list, List<LayerInfo> m, out bool select)
        {
            bool contain = false;
            select = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (l.id == list[i].id)
                {
                    contain = true;
                    // An id found more than once reads the first matching entry each time.
                    if (list.Find(lt => lt.id == l.id).defaultVisibility)
                        select = true;
                }
            }
            if (contain && select)
                return true;
            else
            {
                if (l.subLayerIds != null)
                {
                    //按目录得父图层，父图层下任何一个存在与列表中
                    for (int i = 0; i < l.subLayerIds.Count; i++)
                    {
                        bool s = false;
                        // m.Find must find every child id, because the recursive call reads the id
                        // of the LayerInfo it is given.
                        if (DynamicAnnotationChildren(m.Find(li => li.id == l.subLayerIds[i]), list, m, out s))
                        {
                            contain = true;
                            if (s)
                                select = true;
                        }
                    }
                }
                else
                {
                    return contain;
                }
                return contain;
            }
        }
        private byte[] GetDynamicAnnotationList(BaseSerialOper baseSerialOper)
        {
            // Uses the Ex annotation operation with 1 as the fourth argument, the same as
            // GetMapRange.
            baseSerialOper.opName = "GVP_MapServer.GetDynamicAnnotationListEx";
            baseSerialOper.IP = m_clientIP;
            return supportClasses.SocketOper2.Send(baseSerialOper, m_ip, m_port, 1, 30000 * 60, 30000 * 60);
        }
    }
}
