/*
 * Client facade for the GIS server. It keeps the server address, project directory and log
 * settings, and each SendRequest overload builds a fresh GisOprRequest, points it at that address
 * and runs one exchange. The object-based overload stores the outcome in result, stamps start and
 * end times, and appends an error description looked up in tables. InitWebSvr fills those tables
 * and the operation-name table from an XML file; until it does, lookups fall back to unknown-code
 * text. Logging helpers derive a SysLog directory next to the project directory when none is set,
 * then hand lines to LogOpr.
 */
using System;
using System.Xml;
using System.Data;
using System.Collections;

using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapgisK9.GisSever.Client
{
    //GIS服务器业务调用客户端，激活客户需求的服务
    [Serializable]
    public class GisSeverClient
    {
        public string userIP;				//WEB访问客户端用户IP
        public string loginName;			//请求用户登录名,用于日志记录，可以为空(不记录)
        private bool writeUserLog;
        private bool writeExceptionLog;
        private string serverIP;		    //服务器IP地址
        private int gisPort;				//gis服务端口号
        private string mapDir;              //工程目录(非工程名)
        private string logDir;				//日志文件存储路径，设置此变量后即开启日志记录功能，关闭日志记录功能，指定为空串""
        private string errDescDir;		    //GIS服务返回的错误码文件目录
        /// <summary>
        /// Overwritten by every call of SendRequest(BaseSerialOper), including calls made through
        /// TrySendRequest that do not throw.
        /// </summary>
        private BaseResultInfo result;      //最近一次执行的操作结果，如无xml返回值，则返回xmlString
        private DateTime operTime;          //操作请求时间
        /// <summary>
        /// Keys are ints parsed from the file's name attributes. InitMsgHash is what fills it, so a
        /// lookup by a non-numeric string finds nothing.
        /// </summary>
        Hashtable HashOperMsg;				//操作对应的操作中文信息
        /// <summary>
        /// Keys are ints parsed from the file's id attributes.
        /// </summary>
        Hashtable HashErrMsg;				//错误码对应的错误描述信息
        private bool oprFlish;              //每次操作是否记录(默认记录)
        #region 属性操作
        //Web服务客户端用户IP
        public string UserIP
        {
            get { return userIP; }
        }
        //Web服务访问用户登录名
        public string LoginName
        {
            get { return loginName; }
        }
        // 操作结果
        public BaseResultInfo Result
        {
            get { return result; }
            set { result = value; }
        }
        private bool WriteUserLog
        {
            get { return writeUserLog; }
            set { writeUserLog = value; }
        }
        private bool WriteExceptionLog
        {
            get { return writeExceptionLog; }
            set { writeExceptionLog = value; }
        }
        //GIS服务器IP地址
        public string ServerIP
        {
            get { return serverIP; }
            set { serverIP = value; }
        }
        //gis服务器端口号
        public int GisPort
        {
            get { return gisPort; }
            set { gisPort = value; }
        }
        //工程目录(工程名)
        public string MapDir
        {
            get { return mapDir; }
            set { mapDir = value; }
        }
        //日志文件目录
        public string LogDir
        {
            get { return logDir; }
            set { logDir = value; }
        }
        //GIS服务的错误码文件目录
        public string ErrDescDir
        {
            get { return errDescDir; }
            set { errDescDir = value; }
        }
        //每次操作是否记录(默认记录)
        public bool OprFlish
        {
            get { return oprFlish; }
            set { oprFlish = value; }
        }
        #endregion

        //构造函数
        public GisSeverClient()
        {
            // Logging starts enabled here, but InitWebSvr overwrites writeUserLog with its
            // writeLog argument, which defaults to false.
            serverIP = "127.0.0.1";
            gisPort = 9999;
            HashOperMsg = new Hashtable(100);
            HashErrMsg = new Hashtable(100);
            writeUserLog = true;
            writeExceptionLog = true;
            oprFlish = true;
            Guid guid = Guid.NewGuid();
        }
        /// 写入用户操作日志
        public virtual void WriteUserOprLog(String logdata)
        {
            // When logDir is empty it is derived once and cached. Example: mapDir "D:\gis\proj"
            // has its last backslash at index 6; Remove cuts from there, leaving "D:\gis", so
            // logDir becomes "D:\gis\SysLog". mapDir must contain a backslash, because LastIndexOf
            // otherwise returns -1 and Remove throws.
            if (!writeUserLog)
                return;
            if (String.IsNullOrEmpty(logDir))
            {
                if (String.IsNullOrEmpty(mapDir))
                    return;
                int idx = mapDir.LastIndexOf('\\');
                logDir = mapDir.Remove(idx, mapDir.Length - idx);
                logDir += @"\SysLog";
            }
            LogOpr.WriteOprLog(logDir, logdata);
        }
        //写入用户操作日志
        public virtual void WriteUserOprLog(int rtn, String OprName, int errCode)
        {
            if (!writeUserLog)
                return;
            String logdata = "用户:" + loginName + ",IP:" + userIP + " ";
            if (rtn > 0)
                logdata += OprName + " 成功";
            else if ((HashErrMsg != null) && (errCode < HashErrMsg.Count))
                logdata += OprName + "失败，原因:" + Convert.ToString(HashErrMsg[errCode]);
            else
                logdata += OprName + "失败，原因:no error message!";
            WriteUserOprLog(logdata);
        }
        //写入用户操作日志
        public virtual void WriteUserOprLog(int rtn, String OprName, string errCode)
        {
            if (!writeUserLog)
                return;
            String logdata = "用户:" + loginName + ",IP:" + userIP + " ";
            if (rtn > 0)
                logdata += OprName + " 成功";
            else if (HashErrMsg != null)
                logdata += OprName + "失败，原因:" + errCode;
            else
                logdata += OprName + "失败，原因:no error message!";
            WriteUserOprLog(logdata);
        }
        //写入web服务的异常日志
        public virtual void WriteSysExceptionLog(String errPos, String errDesc)
        {
            if (!WriteExceptionLog)
                return;
            if (String.IsNullOrEmpty(logDir))
            {
                if (String.IsNullOrEmpty(mapDir))
                    return;
                int idx = mapDir.LastIndexOf('\\');
                logDir = mapDir.Remove(idx, mapDir.Length - idx);
                logDir += @"\SysLog";
            }
            String logdata = "错误位置:" + errPos + ",错误描述: " + errDesc;
            LogOpr.WriteExcLog(logDir, logdata);
        }
        //  初始化调用web服务所需参数
        public void InitWebSvr(String gisSvrIP, int port, String errdescDir = null, bool writeLog = false)
        {
            serverIP = gisSvrIP;
            gisPort = port;
            errDescDir = errdescDir;
            writeUserLog = writeLog;
            if (!String.IsNullOrEmpty(errDescDir))
            {
                InitMsgHash("GisErrAndOper.xml", "GisSvrCode", out HashOperMsg, out HashErrMsg);
            }
        }
        //执行请求串，同时接收gis服务器返回的byte数组，需要程序进行额外编码解析
        public String SendRequest(string inputXmlStr)
        {
            String rtnStr = String.Empty;
            GisOprRequest tly = new GisOprRequest();
            // 有的操作需要传入文件名 太补丁了 
            tly.MapDir = mapDir;
            tly.SetGisServerAdd(serverIP, gisPort);
            operTime = DateTime.Now;
            try
            {
                byte[] recd = tly.SendRequest(inputXmlStr);
                rtnStr = System.Text.Encoding.Default.GetString(recd);
            }
            catch
            { }
            return rtnStr;
        }
        //执行请求，并返回gis服务器返回的对象
        public BaseResultInfo SendRequest(BaseSerialOper xmlOper)
        {
            GisOprRequest tly = new GisOprRequest();
            // 有的操作需要传入文件名 太补丁了 
            tly.MapDir = mapDir;
            tly.SetGisServerAdd(serverIP, gisPort);
            operTime = DateTime.Now;  //操作请求时间
            result = tly.ProcessRequest(xmlOper);
            result.edOprTime = DateTime.Now;
            result.stOprTime = operTime;
            // ProcessRequest may already have put the server's errmsg in ErrDisc; the table
            // description is appended after it.
            if (result.ErrFlag == 0)
            {  //错误描述
                result.ErrDisc += GetErrDescByCode(result.RtnCode);
            }
            return result;
        }
        //请求XmlOper对象，并返回byte数组
        public byte[] SendRequest_returnbyte(BaseSerialOper xmlOper)
        {
            byte[] recd = null;

            GisOprRequest tly = new GisOprRequest();
            // 有的操作需要传入文件名 太补丁了 
            tly.MapDir = mapDir;
            tly.SetGisServerAdd(serverIP, gisPort);
            operTime = DateTime.Now;

            try
            {
                recd = tly.SendRequest(xmlOper);
            }
            catch
            { }
            return recd;
        }
        //尝试请求Xmloper，同时异常捕获，编写异常操作日志
        public BaseResultInfo TrySendRequest(BaseSerialOper xmlOper)
        {
            BaseResultInfo re;
            try
            {
                re = SendRequest(xmlOper);
            }
            catch (Exception ex)
            {
                String errPro = xmlOper.opName;
                errPro = errPro + "-" + GetOperDescByCode(xmlOper.opName);
                WriteSysExceptionLog(errPro, ex.ToString());
                re = new BaseResultInfo();  //错误信息
                re.SetBaseResultInfo("ErrUnknown", (int)ErrFlags.ERROR_FLG);
            }
            return re;
        }
        /// <summary>
        /// Maps a result to 0 for failure or null, 1 for success with no payload, and 2 for success
        /// with payload bytes in rtnData.
        /// </summary>
        public static short IsRequestSucc(BaseResultInfo ResultInfo)
        {
            if (ResultInfo == null)
                return 0;
            if (ResultInfo.ErrFlag == (int)ErrFlags.RIGHT_FLG)
            {
                if (ResultInfo.unsettled)
                    return 2;
                else
                    return 1;
            }
            else
                return 0;
        }
        //判断操作是否成功,同时记录日志
        public short IsRequestSucc(BaseResultInfo ResultInfo, String OprName)
        {
            short japd = IsRequestSucc(ResultInfo);
            String logdata = GetOperDescByCode(OprName);
            if (writeUserLog)
            {
                TimeSpan spanT = ResultInfo.edOprTime - ResultInfo.stOprTime;
                double dt = spanT.TotalMilliseconds / 1000.0;
                String sdt = dt.ToString();
                logdata = logdata + " Time:" + sdt + "sec ";
                WriteUserOprLog(japd, logdata, ResultInfo.RtnCode);
            }
            return japd;
        }
        //初始化哈希表，读取GisErrAndOper.xml
        short InitMsgHash(String XmlName, String XmlFNode, out Hashtable OperMsg, out Hashtable ErrMsg)
        {
            // Without errDescDir the file is looked for beside the project: mapDir "D:\gis\proj"
            // gives "D:\gis\bin".
            if (String.IsNullOrEmpty(errDescDir))
            {
                int idx = mapDir.LastIndexOf('\\');
                errDescDir = mapDir.Remove(idx, mapDir.Length - idx);
                errDescDir += @"\bin";
            }
            string ErrOperFile = errDescDir + "\\" + XmlName;
            OperMsg = new Hashtable(100);
            ErrMsg = new Hashtable(100);
            string XmlNodeName, XmlMsg;
            XmlNodeName = String.Empty;
            XmlMsg = String.Empty;
            // Expects a root element named XmlFNode. Its OperCodes children carry name and value
            // attributes, and its ErrorCodes children carry id and value attributes; entries with
            // an empty value are skipped. A missing file or root, a duplicate code, a non-numeric
            // name or id, or a non-element child throws inside the try. The method then returns 0,
            // and the tables keep whatever was added before the failure.
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(ErrOperFile);
                XmlNode root = xDoc.SelectSingleNode(XmlFNode);
                XmlNodeList rootList = root.ChildNodes;
                foreach (XmlNode rootNode in rootList)
                {
                    XmlNodeName = String.Empty;
                    XmlElement xe = (XmlElement)rootNode;
                    XmlNodeName = xe.Name;
                    if (XmlNodeName.Equals("OperCodes"))
                    {
                        foreach (XmlNode xnd in xe.ChildNodes)
                        {
                            XmlMsg = String.Empty;
                            XmlElement xeOper = (XmlElement)xnd;
                            XmlMsg = xeOper.GetAttribute("value");  //获取代码对应的描述(operMsg)  
                            if (XmlMsg == "")
                                continue;
                            int iCode = Convert.ToInt32(xeOper.GetAttribute("name")); //获取xml代码
                            OperMsg.Add(iCode, XmlMsg);  //哈希表添加(msg,描述)为(服务器代码,操作描述)

                        }
                    }
                    //下面为错误代码表初始化
                    else if (XmlNodeName.Equals("ErrorCodes"))
                    {
                        foreach (XmlNode xnd in xe.ChildNodes)
                        {
                            XmlMsg = String.Empty;
                            XmlElement xeOper = (XmlElement)xnd;
                            XmlMsg = xeOper.GetAttribute("value");  //获取代码对应的描述(operMsg)  
                            if (XmlMsg == "")
                                continue;
                            int iCode = Convert.ToInt32(xeOper.GetAttribute("id")); //获取xml代码
                            ErrMsg.Add(iCode, XmlMsg);  //哈希表添加(msg,描述)为(服务器代码,操作描述)
                        }
                    }
                }
                return 1;
            }
            catch
            {
                return 0;
            }
        }

        //通过从错误码文件中获取操作指令对应的操作中文描述
        public String GetOperDescByCode(string OperName)
        {
            String xmldesc = "";
            if (HashOperMsg != null)
            {
                int code;
                xmldesc = Convert.ToString(int.TryParse(OperName, out code) ? HashOperMsg[code] : HashOperMsg[OperName]);
            }
            if (String.IsNullOrEmpty(xmldesc))
            {
                xmldesc = "未知操作-操作:" + OperName;
            }
            return xmldesc;
        }
        //通过从错误码文件中获取服务器返回错误码对应的错误描述
        public String GetErrDescByCode(string ErrCode)
        {
            String xmldesc = "";
            if (HashErrMsg != null)
            {
                int code;
                xmldesc = Convert.ToString(int.TryParse(ErrCode, out code) ? HashErrMsg[code] : HashErrMsg[ErrCode]);
            }
            if (String.IsNullOrEmpty(xmldesc))
            {
                xmldesc = "未知错误-错误码:" + ErrCode;
            }
            return xmldesc;
        }
        //从GIS服务器返回的xml字符串中中提取DataSet
        public void GetDSFromXML(String xmlstr, out DataSet ds)
        {
            try
            {
                XmlTextReader xr = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                xr.XmlResolver = null;
                ds = new DataSet("xmlString");

                ds.ReadXml(xr, XmlReadMode.InferSchema);
                xr.Close();
            }
            catch
            {
                ds = null;
            }
        }
        //从GIS服务器返回的xml字符串转换方式二
        public void GetDSFromXML(String xmlstr, out DataSet ds, bool self)
        {
            DataTable dt = null;
            ds = new DataSet();
            ArrayList headChar = new ArrayList();
            if (!self)
            {
                GetDSFromXML(xmlstr, out ds);
                return;
            }
            try
            {
                XmlTextReader xr1 = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                xr1.XmlResolver = null;
                headChar.Clear();
                while (xr1.Read())
                {
                    String xmlNodeName = xr1.Name.Trim();
                    if ((xmlNodeName == "xmlDocument") || (xmlNodeName == "xmlRltStr"))
                        continue;
                    if (xr1.NodeType == XmlNodeType.Element)
                    {
                        // Example: <Item><a>1</a><b/></Item> opens table Item with headChar
                        // [Item]. Element a reads text "1", becomes a column and is pushed, and
                        // its end tag pops it. Element b is empty, gets "" and is not pushed.
                        // Item's end tag empties headChar and adds the table.
                        if (headChar.Count == 0)
                        {
                            dt = new DataTable();
                            dt.TableName = xmlNodeName;
                            DataRow dr = dt.NewRow();
                            dt.Rows.Add(dr);
                            headChar.Add(xmlNodeName);
                        }
                        else
                        {
                            // This reads ahead to the text node. An empty child element yields an
                            // empty value and is not kept as open.
                            String xmlNodeVal = String.Empty;
                            bool closed = xr1.IsEmptyElement;
                            if (!closed)
                            {
                                xr1.Read();
                                closed = (xr1.NodeType == XmlNodeType.EndElement);
                                if (!closed)
                                    xmlNodeVal = xr1.Value.Trim();
                            }
                            // A repeated child name replaces its column, so the last value wins.
                            if (dt.Columns.IndexOf(xmlNodeName) != -1)
                                dt.Columns.Remove(xmlNodeName);
                            dt.Columns.Add(xmlNodeName);
                            dt.Rows[0][xmlNodeName] = xmlNodeVal;
                            if (!closed)
                                headChar.Add(xmlNodeName);
                        }
                    }
                    else if (xr1.NodeType == XmlNodeType.EndElement)
                    {
                        if (headChar.Count > 0)
                        {
                            // ArrayList.Remove drops only the first entry with that name.
                            headChar.Remove(xmlNodeName);
                        }
                        if (headChar.Count == 0)
                        {
                            ds.Tables.Add(dt);
                            dt = null;
                        }
                    }
                }
            }
            catch
            {
                ds = null;
            }
        }
        private DataSet getDSFromResult(string xmlString)
        {
            DataSet ds = new DataSet();
            if (!String.IsNullOrEmpty(xmlString))
            {
                int together = xmlString.IndexOf("#");
                if (together > 0)
                {
                    string Result = xmlString.Substring(0, together);
                    GetDSFromXML(Result, out ds);
                }
            }
            return ds;
        }
    }
}
