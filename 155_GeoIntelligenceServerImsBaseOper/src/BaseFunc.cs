/*
 * Turns map-service style requests into a series of XML-over-HTTP calls to a GIS server, and
 * returns either a rendered image or the attribute data found near a clicked pixel. IMSGetMap and
 * IMSGetFeatureInfo both start the same way. They parse the BBOX, build layer descriptors from a
 * config XML through GetLayerAccessInfo, and open those layers with an OpenLayer call before
 * making any other request. Every server call goes through RemoteSvcCall, which serializes the
 * request object with XmlSerializer, POSTs it and deserializes the reply. The static Enbalance
 * flag selects one of two URL shapes in RemoteSvcCall, and the static serverNum and threadIndex
 * fields hold the round-robin state that CurSvrIndex reads.
 */
using System;
using System.Collections;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace GeoIntelligenceServer.ImsBaseOper
{
    public class BaseFunc
    {
        public BaseFunc()
        {

        }

        public static bool Enbalance = false;

        private static int curSvrIndex = 0;
        /// <summary>
        /// Number of listeners reported by the server. Zero means it has not been fetched yet, so
        /// CurSvrIndex fetches it on first use.
        /// </summary>
        public static int serverNum = 0;
        /// <summary>
        /// The next index CurSvrIndex will hand out. It is kept within 0 to serverNum-1.
        /// </summary>
        public static int threadIndex = 0;
        /// <summary>
        /// Hands out listener indexes in round-robin order: it returns the current threadIndex,
        /// then advances it and wraps to zero at serverNum. With serverNum 3, successive reads give
        /// 0, 1, 2, 0, 1. The count is fetched lazily while it is still zero, and any failure
        /// during that fetch surfaces as one fixed message.
        /// </summary>
        public static int CurSvrIndex
        {
            get
            {
                if (serverNum == 0)
                {
                    try
                    {
                        GetServerNum("");
                    }
                    catch (System.Exception ex)
                    {
                        throw new System.Exception("获取服务器监听数失败,如果你是系统管理员,请检查WebConfig中的GIS服务器地址是否配置正确！");
                    }
                }
                curSvrIndex = threadIndex;
                threadIndex++;
                // If the fetched count is zero, this comparison also resets the index to zero, so
                // the getter keeps returning 0.
                if (threadIndex >= serverNum) threadIndex = 0;
                return curSvrIndex;
            }

        }
        /// <summary>
        /// Asks the host for its listener count with a GET to listener 0 of the vectorMap endpoint,
        /// then parses the whole response body as an integer. serverNum is zeroed first. If the
        /// request or the parse fails, the count stays zero and the next CurSvrIndex read tries
        /// again. threadIndex restarts at 0 only on success.
        /// </summary>
        private static void GetServerNum(string vectorHost)
        {
            try
            {
                serverNum = 0;
                HttpWebRequest webReq = null;
                string url = string.Format("http://{0}/vectorMap/0/?methodName=getServerNum", vectorHost);
                webReq = (HttpWebRequest)HttpWebRequest.Create(url);
                webReq.ContentType = "GET";

                HttpWebResponse webResp = (HttpWebResponse)webReq.GetResponse();
                Stream streamResp = webResp.GetResponseStream();
                StreamReader sReader = new StreamReader(streamResp);
                string ReturnXml = sReader.ReadToEnd();
                int sn = 0;
                // A body that is not a plain integer makes Convert.ToInt32 throw FormatException.
                // The catch below replaces it with a generic message and drops the original
                // exception.
                sn = Convert.ToInt32(ReturnXml);
                serverNum = sn;
                threadIndex = 0; //设置监听索引
                webResp.Close();
            }
            catch (System.Exception e)
            {
                throw new System.Exception("获取服务器监听数失败,请检查Webconfig中的配置参数并确认GIS服务器工作正常.");
            }
        }

        /// <summary>
        /// Renders the requested layers over BBOX as an image. It opens the layers on the server,
        /// then asks GetLayerImage for a WIDTH by HEIGHT picture of the extent. BBOX must be four
        /// comma-separated numbers in xmin,ymin,xmax,ymax order, parsed under the current thread
        /// culture. With fewer than four parts, the indexing throws IndexOutOfRangeException.
        /// </summary>
        public static byte[] IMSGetMap(string LAYERS, string BBOX, int WIDTH, int HEIGHT, string FORMAT, string configPath, string userID, string iGServer)
        {
            string[] strArr = BBOX.Split(',');
            double x_min, y_min, x_max, y_max;
            x_min = Convert.ToDouble(strArr[0]);
            y_min = Convert.ToDouble(strArr[1]);
            x_max = Convert.ToDouble(strArr[2]);
            y_max = Convert.ToDouble(strArr[3]);
            Rect extent = new Rect(x_min, y_min, x_max, y_max);
            byte[] ImageByte = new byte[0];
            // The same BBOX text is written into every layer's Bound element, so each layer is
            // opened with the request extent as its bound.
            CLayerAccessInfo[] cLAInfoArr = GetLayerAccessInfo(LAYERS, BBOX, configPath);
            COpenLayer openLayer = new COpenLayer();
            openLayer.LayerAccessInfo = cLAInfoArr;
            COperResult cOperRet = new COperResult();
            // GetLayerImage names no layers, only the extent, size and format. OpenLayer is
            // therefore sent first, under the same userID and server index "0".
            cOperRet = (COperResult)RemoteSvcCall(openLayer, typeof(COperResult), "OpenLayer", "MLS", userID, "0", iGServer);
            if (cOperRet.OperResult)
            {
                ImgFormat format = ImgFormat.gif;
                // Matching is case-insensitive through ToUpper. IMAGE/JPG is accepted alongside
                // IMAGE/JPEG, and any other format string falls back to gif.
                switch (FORMAT.ToUpper())
                {
                    case "IMAGE/GIF":
                        format = ImgFormat.gif;
                        break;
                    case "IMAGE/JPEG":
                    case "IMAGE/JPG":
                        format = ImgFormat.jpg;
                        break;
                    case "IMAGE/PNG":
                        format = ImgFormat.png;
                        break;
                    default:
                        break;
                }
                CGetLayerImage getlayerimage = new CGetLayerImage();
                getlayerimage.DispRect = extent;
                getlayerimage.Width = WIDTH;
                getlayerimage.Height = HEIGHT;
                getlayerimage.ImgFormat = format;
                // The reply is deserialized as byte[], which XmlSerializer reads from base64 text.
                // If the server replies with a COperResult instead, RemoteSvcCall returns that
                // object and this cast throws InvalidCastException.
                ImageByte = (byte[])RemoteSvcCall(getlayerimage, typeof(byte[]), "GetLayerImage", "MLS", userID, "0", iGServer);
            }
            return ImageByte;
        }

        /// <summary>
        /// Answers a click query. It converts pixel (I, J) of a WIDTH by HEIGHT image of BBOX into
        /// map coordinates, then opens QUERY_LAYERS, caps the selection set at FEATURE_COUNT, marks
        /// every layer selectable, selects around the point and fetches the selected attributes.
        /// Finally it renders those attributes as XML or as an HTML table. The five remote calls
        /// always run in this order, under the same userID and server index.
        /// </summary>
        public static string IMSGetFeatureInfo(string BBOX, int WIDTH, int HEIGHT, string QUERY_LAYERS, int FEATURE_COUNT, string INFO_FORMAT, int I, int J, string configPath, string userID, string iGServer)
        {
            string[] strArr = BBOX.Split(',');
            double x_min, y_min, x_max, y_max;
            x_min = Convert.ToDouble(strArr[0]);
            y_min = Convert.ToDouble(strArr[1]);
            x_max = Convert.ToDouble(strArr[2]);
            y_max = Convert.ToDouble(strArr[3]);
            double dx = x_min + (x_max - x_min) / WIDTH * I;
            double dy = y_max - (y_max - y_min) / HEIGHT * J;
            CLayerAccessInfo[] cLAInfoArr = GetLayerAccessInfo(QUERY_LAYERS, BBOX, configPath);
            COpenLayer openLayer = new COpenLayer();
            openLayer.LayerAccessInfo = cLAInfoArr;
            COperResult cOperRet = new COperResult();
            cOperRet = (COperResult)RemoteSvcCall(openLayer, typeof(COperResult), "OpenLayer", "MLS", userID, "0", iGServer);
            if (cOperRet.OperResult)
            {
                CSetSelectSetSize setSize = new CSetSelectSetSize();
                setSize.GdbIndex = 0;
                setSize.Size = FEATURE_COUNT;
                // Because the expected type is COperResult, a failure reply makes RemoteSvcCall
                // throw here. The returned value itself is not inspected.
                cOperRet = (COperResult)RemoteSvcCall(setSize, typeof(COperResult), "SetSelectSetSize", "MLS", userID, "0", iGServer);

                CSetAllEnumLayerStatus setAllEnumLayerStatus = new CSetAllEnumLayerStatus();
                setAllEnumLayerStatus.GdbIndex = 0;
                setAllEnumLayerStatus.LayerStatus = EnumLayerStatus.Selectable;
                cOperRet = (COperResult)RemoteSvcCall(setAllEnumLayerStatus, typeof(COperResult), "SetAllEnumLayerStatus", "MLS", userID, "0", iGServer);
                CGetLayerCnt cGetLayerCnt = new CGetLayerCnt();

                CWebSelectParam cWebSelectParam = new CWebSelectParam();
                Dot_2D dot_2d = new Dot_2D(dx, dy);
                cWebSelectParam.Geometry = dot_2d;
                cWebSelectParam.GeomType = WebGeomType.Point;
                // The tolerance is a fixed constant. It does not scale with the BBOX or the image
                // size.
                cWebSelectParam.NearDistance = 0.0005;
                cWebSelectParam.SelectionType = SelectionType.SpatialRange;
                cGetLayerCnt = (CGetLayerCnt)RemoteSvcCall(cWebSelectParam, typeof(CGetLayerCnt), "LayerSelect", "MLS", userID, "0", iGServer);

                // The request body is the int 0, which XmlSerializer writes as an <int> element.
                CGetAttSelectSet getAttSelectSet = (CGetAttSelectSet)RemoteSvcCall(0, typeof(CGetAttSelectSet), "GetAttSelectSet", "MLS", userID, "0", iGServer);
                // Only TEXT/XML and TEXT/HTML produce content. TEXT/PLAIN, JSON and any other
                // value return an empty string after every remote call has already run.
                switch (INFO_FORMAT.ToUpper())
                {
                    case "TEXT/PLAIN":
                        return "";
                    case "JSON":
                        return "";

                    case "TEXT/XML":
                        StringWriter strWriter = new StringWriter();
                        XmlSerializer seri = new XmlSerializer(typeof(CGetAttSelectSet));
                        seri.Serialize(strWriter, getAttSelectSet);

                        // When XmlSerializer writes to a StringWriter, it declares utf-16 because
                        // StringWriter reports UTF-16 encoding. Only that declaration text is
                        // changed to utf-8; the string itself stays a .NET string.
                        return strWriter.ToString().Replace("encoding=\"utf-16\"", "encoding=\"utf-8\"");
                    case "TEXT/HTML":
                        StringBuilder sb = new StringBuilder(50);
                        sb.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"></head><body>");
                        // Only the first AttDS entry is rendered, as one HTML table per attribute
                        // table; an empty AttDS throws IndexOutOfRangeException. Header cells come
                        // from FldName up to FldNumber, and body cells come from each row's
                        // Values. All cell text passes through SecurityElement.Escape, which turns
                        // <, >, &, quotes and apostrophes into entities.
                        for (int iAttTable = 0; iAttTable < getAttSelectSet.AttDS[0].attTables.Length; iAttTable++)
                        {
                            sb.Append("<table border=\"0\" cellpadding=\"0\" cellspacing=\"1\" bgcolor=\"#000000\"><tr style=\"background-color:#00c; color:#fff;\">");
                            for (int column = 0; column < getAttSelectSet.AttDS[0].attTables[iAttTable].Columns.FldNumber; column++)
                            {
                                sb.Append("<th scope=\"col\">");
                                sb.Append(System.Security.SecurityElement.Escape(Convert.ToString(getAttSelectSet.AttDS[0].attTables[iAttTable].Columns.FldName[column])));
                                sb.Append("</th>");
                            }
                            sb.Append("</tr>");
                            for (int i = 0; i < getAttSelectSet.AttDS[0].attTables[iAttTable].Rows.Length; i++)
                            {
                                sb.Append("<tr style=\"background-color:#fff;\">");
                                for (int j = 0; j < getAttSelectSet.AttDS[0].attTables[iAttTable].Rows[i].Values.Length; j++)
                                {
                                    sb.Append("<td>");
                                    sb.Append(System.Security.SecurityElement.Escape(Convert.ToString(getAttSelectSet.AttDS[0].attTables[iAttTable].Rows[i].Values[j])));
                                    sb.Append("</td>");
                                }
                                sb.Append("</tr>");
                            }
                            sb.Append("</table>");

                        }
                        sb.Append("</body></html>");
                        return sb.ToString();
                    default:
                        return "";
                }

            }
            else
            {
                throw new Exception("图层打开失败！");
            }

        }

        /// <summary>
        /// Builds CLayerAccessInfo objects by writing their XML form as text and then deserializing
        /// it. For each name in LAYERS, it finds the config Layer whose Name child equals that
        /// name. It copies that layer's GdbInfo element verbatim and adds a CLayerInfo holding the
        /// layer's Name, CRS and GeomType, with the BBOX parts as its Bound. Any failure is
        /// rethrown as a plain Exception carrying only the message. This includes a name with no
        /// matching Layer, which leaves xn null.
        /// </summary>
        private static CLayerAccessInfo[] GetLayerAccessInfo(string LAYERS, string BBOX, string configPath)
        {
            string[] strArr = BBOX.Split(',');
            StringBuilder sbr = new StringBuilder();
            XmlDocument xd = new XmlDocument();
            // With XmlResolver set to null, Load does not fetch external DTDs or entities that the
            // config file references.
            xd.XmlResolver = null;
            string[] strlayerArr = LAYERS.Split(',');
            try
            {
                xd.Load(configPath);
                sbr.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                sbr.Append("<ArrayOfCLayerAccessInfo>");
                ArrayList al = new ArrayList();
                for (int i = 0; i < strlayerArr.Length; i++)
                {
                    // ToXPathLiteral quotes the name so that apostrophes or double quotes inside
                    // it stay part of the literal. The first matching Layer in document order
                    // wins.
                    XmlNode xn = xd.SelectSingleNode("//Layer[Name=" + ToXPathLiteral(strlayerArr[i]) + "]");
                    XmlNode gdb = xn.SelectSingleNode("GdbInfo");
                    // ArrayList.Contains compares XmlNode references, and each Layer has its own
                    // GdbInfo child. As a result, a new CLayerAccessInfo group opens for every
                    // layer not seen before. A repeated layer name resolves to the same node, so
                    // its CLayerInfo is appended to whichever group is open at that moment.
                    if (!al.Contains(gdb))
                    {
                        // The first group has nothing to close. Each later new group first closes
                        // the previous LayerInfoList and CLayerAccessInfo, and the closing tags
                        // after the loop end the last group.
                        if (i != 0)
                        {
                            sbr.Append("</LayerInfoList>");
                            sbr.Append("</CLayerAccessInfo>");
                        }
                        sbr.Append("<CLayerAccessInfo>");
                        sbr.Append(gdb.OuterXml);
                        al.Add(gdb);
                        sbr.Append("<LayerInfoList>");
                    }
                    sbr.Append("<CLayerInfo><LayerAliasName /><LayerDataName>");
                    // Name, CRS and GeomType are copied as InnerXml, which is already escaped
                    // markup from the parsed config. The BBOX parts are raw request text, so they
                    // go through SecurityElement.Escape.
                    sbr.Append(xn.SelectSingleNode("Name").InnerXml);
                    sbr.Append("</LayerDataName><LayerType>SFeatureCls</LayerType><Bound><xmin>");
                    sbr.Append(System.Security.SecurityElement.Escape(strArr[0]));
                    sbr.Append("</xmin><ymin>");
                    sbr.Append(System.Security.SecurityElement.Escape(strArr[1]));
                    sbr.Append("</ymin><xmax>");
                    sbr.Append(System.Security.SecurityElement.Escape(strArr[2]));
                    sbr.Append("</xmax><ymax>");
                    sbr.Append(System.Security.SecurityElement.Escape(strArr[3]));
                    sbr.Append("</ymax></Bound><CRS>");
                    sbr.Append(xn.SelectSingleNode("CRS").InnerXml);
                    sbr.Append("</CRS><GeomType>");
                    sbr.Append(xn.SelectSingleNode("GeomType").InnerXml);
                    sbr.Append("</GeomType><GdbID /></CLayerInfo>");
                }
                sbr.Append("</LayerInfoList>");
                sbr.Append("</CLayerAccessInfo>");
                sbr.Append("</ArrayOfCLayerAccessInfo>");
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
            StringReader sr = new StringReader(sbr.ToString());
            // The element names written above must match the XmlSerializer names of
            // CLayerAccessInfo and its members. Deserialization maps elements by name and silently
            // skips unknown ones.
            XmlSerializer xs = new XmlSerializer(typeof(CLayerAccessInfo[]));
            CLayerAccessInfo[] cLAInfoArr = (CLayerAccessInfo[])xs.Deserialize(sr);
            return cLAInfoArr;
        }

        /// <summary>
        /// XPath 1.0 string literals have no escape character, so the value is wrapped in whichever
        /// quote mark it does not contain. A value containing both kinds is split at each
        /// apostrophe and rejoined with concat. For example, a'b"c becomes concat('a',"'",'b"c').
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (value.IndexOf('\'') < 0) return "'" + value + "'";
            if (value.IndexOf('"') < 0) return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Performs one synchronous request. The request object is XML-serialized and POSTed as
        /// UTF-8 text/xml, and the whole reply is read as a string and deserialized into
        /// returnObjType. If that fails, it retries as COperResult, so an error reply still yields
        /// an object, and a caller expecting another type then fails at its cast. When
        /// returnObjType is COperResult and OperResult is false, the call throws with the server's
        /// ErrorInfo.
        /// </summary>
        private static object RemoteSvcCall(object sendObj, Type returnObjType, string methodName, string svcType, object UID, object svrIndex, string vectorHost)
        {
            string Url = "";
            if (Enbalance)
            {
                if (vectorHost == null || vectorHost.ToString() == "") throw new Exception("服务器信息为空!");
                // In this mode, vectorHost must already contain the scheme and path, because
                // nothing is prefixed to it. svrIndex is ignored.
                Url = string.Format("{0}/?methodName={1}&userID={2}&svcType={3}", vectorHost, methodName, UID, svcType);
            }
            else
            {
                if (UID == null || svrIndex == null) throw new Exception("用户会话超时!");
                Url = string.Format("http://{0}/vectorMap/{1}/?methodName={2}&userID={3}&svcType={4}", vectorHost, svrIndex, methodName, UID, svcType);
            }
            string sendCls = SerilizeClassToString(sendObj);
            HttpWebRequest webReq = (HttpWebRequest)HttpWebRequest.Create(Url);
            webReq.Method = "POST";
            webReq.ContentType = "text/xml; charset=utf-8";
            byte[] sendDatas = Encoding.UTF8.GetBytes(sendCls);
            // The body must be written and the request stream closed before GetResponse is called.
            Stream stream = webReq.GetRequestStream();
            stream.Write(sendDatas, 0, sendDatas.Length);
            stream.Close();
            HttpWebResponse webResp = null;
            Stream streamResp = null;
            try
            {
                webResp = (HttpWebResponse)webReq.GetResponse();
            }
            catch (Exception ex)
            {
                // Every failure, including an HTTP error status (which HttpWebRequest raises as
                // WebException), is replaced by one fixed message. The server's error body is not
                // read.
                throw new Exception("服务器响应出错!");
            }
            streamResp = webResp.GetResponseStream();
            Encoding encod = Encoding.UTF8;
            // An empty ContentEncoding means UTF-8. Otherwise the header value is passed to
            // Encoding.GetEncoding as an encoding name.
            if (webResp.ContentEncoding != "") encod = Encoding.GetEncoding(webResp.ContentEncoding);
            StreamReader sReader = new StreamReader(streamResp, encod);
            string retClass = sReader.ReadToEnd();
            sReader.Close();
            webResp.Close();

            object retObj = null;
            try
            {
                //保证兼容TYPE 同时也保证当由服务器返回失败信息时 转换失败能捕获错误信息
                retObj = DeserializeToObj(returnObjType, retClass);
            }
            catch
            {
                try
                {
                    retObj = DeserializeToObj(typeof(COperResult), retClass);
                }
                catch (Exception ex)
                {
                    throw new Exception("Deserialize返回值失败.返回的字符串为:" + retClass, ex);
                }
            }
            //增加通用错误处理机制
            if (typeof(COperResult) == returnObjType)
            {
                if (!((COperResult)retObj).OperResult)
                    throw new Exception(((COperResult)retObj).ErrorInfo);
            }
            return retObj;
        }

        //已知类型，直接序列化
        private static object DeserializeToObj(Type tt, string classStr)
        {
            object retObj = null;
            XmlSerializer xs = new XmlSerializer(tt);
            StringReader sr = new StringReader(classStr);
            retObj = xs.Deserialize(sr);
            return retObj;
        }

        private static string SerilizeClassToString(object obj)
        {
            // The serializer is built from the runtime type, so each object is written under its
            // own root element name. For example, the int sent for GetAttSelectSet becomes <int>.
            XmlSerializer xs = new XmlSerializer(obj.GetType());
            StringWriter sw = new StringWriter();
            xs.Serialize(sw, obj);
            return sw.ToString();
        }
    }
}
