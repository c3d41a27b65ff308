/*
 * Sends bus queries to a remote HTTP service and returns the service's raw reply text. It also
 * declares the in-memory record types that GjhcDataCache fills from the database. Each query first
 * picks a URL: either the load-balanced _imssvrUrl, or the host and port in
 * CMapViewPort.serverAddress plus the curSvrIndex path segment. It then POSTs a form-style body in
 * which text values are JavaScript-escaped or URI-encoded and enum options are sent as numbers.
 * The request stream is written and closed before the response is read to its end as UTF-8. The
 * constructor that takes a connection string settles the URL or server index once, and every later
 * call on that instance reads it.
 */
using System;
using System.Text;
using MapgisWS.DorvaNiaDllMethod;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Collections;



namespace DORVANIA.EnterpriseLib
{
    //通用交通算法
    public class BusCom
    {
        #region 数据结构变量定义
        //标记实例变量是否初始化成功
        private bool bIsInitSuccess = false;

        //数据库连接类
        private IDbConnection m_myConn = null;

        //dataset
        private DataSet ds;

        /// 数据库连接字符串
        private string m_strConnection = "";

        /// 数据库类型
        private DatabaseType m_dbtype;
        #endregion

        internal GjhcDataCache dc;   					//内存中的公交数据
        internal GjhcMethod me;        				//公交算法
        internal GjczInfo czinfo;              			//公交站点信息

        //当前服务器索引
        private int curSvrIndex;

        //服务地址
        private string _imssvrUrl = "http://localhost:5142/SDS/0/";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strConnection">数据库连接</param>
        /// <param name="dbType">数据库类型</param>
        public BusCom(string strConnection, DatabaseType dbType)
        {
            // With load balancing on, a new CMapViewPort supplies the base URL that every query on
            // this instance uses; otherwise curSvrIndex selects the /SDS/{index}/ path segment on
            // the shared server address.
            if (CMapViewPort.EnableLoadBalance)
            {
                CMapViewPort cmap = new CMapViewPort();
                _imssvrUrl = cmap.getSvrUrl();
            }
            else
            {
                // curSvrIndex is a fresh instance field starting at 0, so this moves it to 1. It
                // wraps back to 0 when ServerNum is 1 or less.
                curSvrIndex++;
                if (curSvrIndex >= CMapViewPort.ServerNum)
                    curSvrIndex = 0;
            }
        }
        /// <summary>
        /// Leaves _imssvrUrl at its localhost default and curSvrIndex at 0, and reads nothing from
        /// CMapViewPort.
        /// </summary>
        public BusCom()
        {
            // Do nothing
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns>成功返回true,否则返回false</returns>
        public bool LoadData()
        {
            return true;
        }

        /// <summary>
        /// 通过站点名称得到经过该站点的线路名称列表
        /// </summary>
        /// <param name="stopName">站点名称.e.g. abc| 原来参数是ref string stopName 其实请求是in不需要ref</param>
        /// <param name="lineNameLst">线路名称列表.e.g. A1\r\n A2\r\n A3</param>
        public short GetPassLineByStopName(string stopName, out string lineNameLst)
        {
            // GetLine takes the name by ref, so the escaped form replaces only this method's local
            // copy; the caller's string is unchanged.
            lineNameLst = GetLine(ref stopName, "GetPassLineByStopName", OutputType.str);
            // Returns 1 whatever the reply says; a request or network failure reaches the caller
            // as an exception thrown inside GetLine, not as a different return value.
            return 1;
        }

        /// <summary>
        /// Shared by the stop-name queries. It builds the endpoint from methodName and posts the
        /// method, the escaped stop name, the escape encoding code and the output type. It returns
        /// the whole response body, and because stopName is ref, the caller's variable ends up
        /// holding the escaped text.
        /// </summary>
        private string GetLine(ref string stopName, string methodName, OutputType outType)
        {
            string strResult;
            //创建一个连接 get请求
            string a = "";
            // Load-balanced mode appends the method to the URL chosen in the constructor.
            // Otherwise the URL is built from the shared host and port with curSvrIndex as the
            // path segment, e.g. index 1 gives host:port/SDS/1/?_method=GetPassLineByStopName.
            if (CMapViewPort.EnableLoadBalance)
            {
                a = string.Format("{0}/?_method={1}", _imssvrUrl, methodName);
            }
            else
            {
                a = string.Format("http://{0}:{1}/SDS/{2}/?_method={3}", CMapViewPort.serverAddress.Address.ToString(), CMapViewPort.serverAddress.Port, curSvrIndex, methodName);
            }
            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(a);
            webRequest.Method = "POST";

            // Uses JavaScript escape semantics, where non-ASCII characters become %uXXXX, to match
            // the EncodeType.escape code sent in the same body.
            stopName = Microsoft.JScript.GlobalObject.escape(stopName);
            // _method travels in both the query string and the body. The encode and output options
            // are sent as their GetHashCode numbers.
            string content = string.Format("_method={0}&stopName={1}&encode={2}&outputType={3}", methodName, stopName, EncodeType.escape.GetHashCode(), outType.GetHashCode());
            byte[] byteArray = Encoding.UTF8.GetBytes(content);

            //设置提交数据的ContentType
            webRequest.ContentType = "text/xml;charset=utf-8";
            // The body holds only ASCII after escaping, so its UTF-8 byte count equals its
            // character count.
            webRequest.ContentLength = byteArray.Length;

            //设置请求的数据为流
            using (Stream newStream = webRequest.GetRequestStream())
            //设置开始写入数据流 
            newStream.Write(byteArray, 0, byteArray.Length);

            // The preceding using statement has already disposed the request stream, which
            // completes the body before GetResponse. An HTTP error status or network failure
            // throws WebException here instead of returning text.
            using (WebResponse response = webRequest.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            strResult = sr.ReadToEnd();
            return strResult;
        }
        /// <summary>
        /// 根据站点名称模糊查询得到该站点的线路名称列表
        /// </summary>
        /// <param name="stopName">过站点名称</param>
        /// <param name="lineNameLst">线路名称列表.e.g. A1\r\n A2\r\n A3</param>
        public void GetPassLineByFaintNessStopName(string stopName, out string lineNameLst)
        {
            // Differs from GetPassLineByStopName only in the method name sent; the reply is
            // returned as received.
            lineNameLst = GetLine(ref stopName, "GetPassLineByFaintNessStopName", OutputType.str);
        }

        /// <summary>
        /// 通过线路名称得到站点名称列表
        /// </summary>
        /// <param name="lineName">线路名称</param>
        /// <param name="stopLst">站点列表.e.g. B1\r\n B2\r\n B3</param>
        public short GetStopListByLineName(string lineName, out string stopLst)
        {
            // Returns 1 whatever the reply; failures surface as exceptions from GetStopList.
            GetStopList(lineName, out stopLst, "GetStopListByLineName");
            return 1;
        }

        /// <summary>
        /// 模糊查询下线路的站点集
        /// </summary>
        /// <param name="lineName">线路名称</param>
        /// <param name="stopLst">站点名称列表.e.g. C1\r\n C2\r\n C3</param>
        public void GetStopListByFaintNessLineName(string lineName, out string stopLst)
        {
            GetStopList(lineName, out stopLst, "GetStopListByFaintNessLineName");
        }
        /// <summary>
        /// Mirrors GetLine for line names, but the body carries lineName and no output-type field.
        /// The escaped name is not passed back to the caller.
        /// </summary>
        void GetStopList(string lineName, out string stopLst, string methodName)
        {
            string a = "";
            if (CMapViewPort.EnableLoadBalance)
            {
                a = string.Format("{0}/?_method={1}", _imssvrUrl, methodName);
            }
            else
            {
                a = string.Format("http://{0}:{1}/SDS/{2}/?_method={3}", CMapViewPort.serverAddress.Address.ToString(), CMapViewPort.serverAddress.Port, curSvrIndex, methodName);
            }
            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(a);
            webRequest.Method = "POST";

            lineName = Microsoft.JScript.GlobalObject.escape(lineName);
            // The escaped line name goes out with the escape encoding code, matching how it was
            // encoded on the line above.
            string content = string.Format("_method={0}&lineName={1}&encode={2}", methodName, lineName, EncodeType.escape.GetHashCode());
            byte[] byteArray = Encoding.UTF8.GetBytes(content);

            //设置提交数据的ContentType
            webRequest.ContentType = "text/xml;charset=utf-8";
            webRequest.ContentLength = byteArray.Length;

            //设置请求的数据为流
            using (Stream newStream = webRequest.GetRequestStream())
            //设置开始写入数据流
            newStream.Write(byteArray, 0, byteArray.Length);

            using (WebResponse response = webRequest.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            stopLst = sr.ReadToEnd();
        }
        /// <summary>
        /// 公交方案查询
        /// </summary>
        /// <param name="startStop">起始站点</param>
        /// <param name="endStop">终止站点</param>
        /// <param name="xmlStr">搜索出来的方案路径.XML格式</param>
        public void GetChangeRlt(string startStop, string endStop, out string xmlStr,OutputType outPutType)
        {
            // Delegates with escape encoding; the next overload then sets the transfer limit to 6.
            GetChangeRlt(startStop, endStop, out xmlStr, outPutType, EncodeType.escape);
        }
        /// <summary>
        /// 公交方案查询
        /// </summary>
        /// <param name="startStop">起始站点</param>
        /// <param name="endStop">终止站点</param>
        /// <param name="xmlStr">搜索出来的方案路径.XML格式</param>
        /// <param name="encode">请求的编码</param>
        public void GetChangeRlt(string startStop, string endStop, out string xmlStr, OutputType outPutType, EncodeType encode)
        {            
            // Calls the full overload with iTimeLimit 6 and EncodeType.escape.
            GetChangeRlt(startStop, endStop, 6, out xmlStr, outPutType, EncodeType.escape);
        }
        /// <summary>
        /// 通过线路名返回该线路完整信息
        /// </summary>
        /// <param name="lineName">线路名</param>
        /// <param name="stopLst">线路完整信息；为格式XXXX|XXX１＿＿XXX２</param>
        public void GetLineByLineName(string lineName, out string stopLst, OutputType outPutType, bool isMisty)
        {
            // Posts to the GetLineByLineName method. isMisty is sent through bool.ToString, so the
            // server receives True or False.
            string a = "";
            if (CMapViewPort.EnableLoadBalance)
            {
                a = string.Format("{0}/?_method=GetLineByLineName", _imssvrUrl);
            }
            else
            {
                a = string.Format("http://{0}:{1}/SDS/{2}/?_method=GetLineByLineName", CMapViewPort.serverAddress.Address.ToString(), CMapViewPort.serverAddress.Port, curSvrIndex);
            }
            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(a);
            webRequest.Method = "POST";
            lineName = Microsoft.JScript.GlobalObject.escape(lineName);
            // This body names the field outputtype in lower case, unlike outputType in the other
            // queries, and sends the escape code as the encoding.
            string content = string.Format("_method=GetLineByLineName&lineName={0}&encode={1}&outputtype={2}&ismisty={3}", lineName, EncodeType.escape.GetHashCode(),outPutType.GetHashCode(),isMisty.ToString());
            byte[] byteArray = Encoding.UTF8.GetBytes(content);

            //设置提交数据的ContentType
            webRequest.ContentType = "text/xml;charset=utf-8";
            webRequest.ContentLength = byteArray.Length;

            //设置请求的数据为流
            using (Stream newStream = webRequest.GetRequestStream())
            //设置开始写入数据流
            newStream.Write(byteArray, 0, byteArray.Length);

            using (WebResponse response = webRequest.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            stopLst = sr.ReadToEnd();
        }
        /// <summary>
        /// 公交方案查询
        /// </summary>
        /// <param name="startStop">起始站点</param>
        /// <param name="endStop">终止站点</param>
        /// <param name="iTimeLimit">乘车换乘上限</param>
        /// <param name="xmlStr">搜索出来的方案路径.XML格式</param>
        /// <param name="encode">请求的编码</param>
        public void GetChangeRlt(string startStop, string endStop, int iTimeLimit, out string xmlStr,OutputType outPutType, EncodeType encode)
        {
            // Queries the GetBusWay method; the start and end stops travel as staPos and endPos
            // together with the transfer limit.
            string a = "";
            if (CMapViewPort.EnableLoadBalance)
            {
                a = string.Format("{0}/?_method=GetBusWay", _imssvrUrl);
            }
            else
            {
                a = string.Format("http://{0}:{1}/SDS/{2}/?_method=GetBusWay", CMapViewPort.serverAddress.Address.ToString(), CMapViewPort.serverAddress.Port, curSvrIndex);
            }
            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(a);

            webRequest.Method = "POST";
            // uriEncode selects JavaScript encodeURI, which percent-encodes UTF-8 bytes; any other
            // EncodeType value falls through to escape.
            if (encode == EncodeType.uriEncode)
            {
                startStop = Microsoft.JScript.GlobalObject.encodeURI(startStop);
                endStop = Microsoft.JScript.GlobalObject.encodeURI(endStop);
            }
            else
            {
                startStop = Microsoft.JScript.GlobalObject.escape(startStop);
                endStop = Microsoft.JScript.GlobalObject.escape(endStop);
            }
            //设置POST提交数据
            string content = string.Format("_method=GetBusWay&staPos={0}&endPos={1}&itimeLimit={2}&encode={3}&outputType={4}", startStop, endStop,  iTimeLimit, encode.GetHashCode(), outPutType.GetHashCode());
            byte[] byteArray = Encoding.UTF8.GetBytes(content);

            //设置提交数据的ContentType
            webRequest.ContentType = "text/xml;charset=utf-8";

            webRequest.ContentLength = byteArray.Length;

            //设置请求的数据为流
            using (Stream newStream = webRequest.GetRequestStream())

            //设置开始写入数据流
            newStream.Write(byteArray, 0, byteArray.Length);

           // The reply is returned as received, without parsing or validation here.
           using (WebResponse response = webRequest.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
           xmlStr = sr.ReadToEnd();
        }

        /// <summary>
        /// 根据站点名称展现经过这个站点的所有线路(内部调用测试用)
        /// </summary>
        /// <param name="stopName">站点名</param>
        /// <param name="lineNameLst">结果线路名.XML</param>
        public void GetPassLineByStopName(string stopName, out string lineNameLst,OutputType outPutType)
        {
            // Overload that lets the caller choose the output type; the other
            // GetPassLineByStopName overload sets it to OutputType.str and returns 1.
            lineNameLst = GetLine(ref stopName, "GetPassLineByStopName", outPutType);
        }
    }
    #region 结构体
    /// <summary>
    /// 从数据库中读取车站信息结构体//公交车站
    /// </summary>
    internal class GjczInfo
    {
        /// <summary>
        /// Filled from the IDS column; the binary searches in GjhcDataCache compare against this
        /// value.
        /// </summary>
        public int lCzNo;              //20070622移植逻辑判断所需   站点
        /// <summary>
        /// Position of this record in GjhcDataCache.m_CzInfo, assigned in IDS order.
        /// </summary>
        public int index;
        public string szCzName;        //20070622移植逻辑判断所需   车站名称 
        public PointF ddPos; //车站坐标
        /// <summary>
        /// Filled by splitting the PassLines text on commas. The entries stay strings and are
        /// converted with Convert.ToInt32 only where they are compared.
        /// </summary>
        public string[] pXlIndexNoList;   //车站所含线路的index集合
        /// <summary>
        /// Holds GJCZHC_INFO entries: up to five stops within 300 coordinate units, nearest first.
        /// The list can include this stop itself at distance 0.
        /// </summary>
        public ArrayList pNearCzInfoList;
    }
    /// <summary>
    /// 关于时间段的结构体
    /// </summary>
    internal class SJD_INFO
    {
        public DateTime QsTime; //起始时间		
        public DateTime ZzTime; //终止时间	
    }
    /// <summary>
    /// 从数据库中读取线路信息结构体（各个线路包函的车站节点集合）
    /// </summary>
    internal class GJXLCZ_INFO
    {
        /// <summary>
        /// From the IDL column; GetXlInfoPosByXlID binary-searches on it.
        /// </summary>
        public int lXlNo;              //线路ID
        /// <summary>
        /// Position of this record in GjhcDataCache.m_XlczInfoList.
        /// </summary>
        public int lXlIndex;           //线路索引
        public string szXlName;        //线路名称

        public string szKbsj;         //开班时间
        public string szSbsj;         //收班时间
        /// <summary>
        /// Filled by splitting StopIndex on commas, in line order. The 1-based position of an entry
        /// is the sequence number that GetSnOfXlMem returns.
        /// </summary>
        public string[] pCzIndexNoList;   //线路上所有车站index集合
    }
    /// <summary>
    /// 从数据库中读取线路信息结构体（各个线路包函的车站节点集合）
    /// </summary>
    internal class GGCZMCGLCZ_INFO
    {
        public string szGgczName;        //车站名称
        public ArrayList pCzIndexNoList;   //线路上所有车站index集合
    }
    /// <summary>
    /// 各个线路上的站点集合
    /// </summary>
    internal class GJXLCZGL_INDEX
    {
        public int lXlIndex;
        public ArrayList plCzIndexList;
    }
    /// <summary>
    /// 包含站点位置及名字的结构
    /// </summary>
    internal class NAMEPOS_INFO
    {
        public int index;
        public PointF ddPos;
        public string szName;
    }
    /// <summary>
    /// 关于距离的结构体 Double dDistance; //距离
    /// </summary>
    internal class GJCZHC_INFO
    {
        /// <summary>
        /// A position in GjhcDataCache.m_CzInfo, not the database stop ID.
        /// </summary>
        public int lCzIndex;    //站点索引
        /// <summary>
        /// Euclidean distance in the stops' coordinate units, as computed by GetLengthOfTwoPnt.
        /// </summary>
        public double dDistance;    //距离
        /// <summary>
        /// Returns a separate record, so changing the copy leaves the original, such as an entry in
        /// a stop's neighbour list, untouched.
        /// </summary>
        public GJCZHC_INFO Clone()
        {
            GJCZHC_INFO gcinfo = new GJCZHC_INFO();
            gcinfo.dDistance = this.dDistance;
            gcinfo.lCzIndex = this.lCzIndex;
            return gcinfo;
        }
    }
    //改进 结构体 cclj-cclj
    internal class CCONCE_INFO
    {
        public GJCZHC_INFO lQsczDistInfo; //起乘车站信息   
        public GJCZHC_INFO lZdczDistInfo; //转电车站信息
        public int lJgCzNum; //途径车站数 
        public int lXlIndex; //线路ID
        /// <summary>
        /// Deep copy that clones both distance records. Each must be non-null, or calling Clone on
        /// it throws NullReferenceException.
        /// </summary>
        public CCONCE_INFO Clone()
        {
            CCONCE_INFO info = new CCONCE_INFO();
            info.lJgCzNum = this.lJgCzNum;
            info.lXlIndex = this.lXlIndex;
            info.lQsczDistInfo=this.lQsczDistInfo.Clone();
            info.lZdczDistInfo = this.lZdczDistInfo.Clone();
            return info;
        }
    }
    #endregion
}
