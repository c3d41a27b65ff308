/*
 * Sends XML requests to a GIS server over TCP and turns the replies into strings, result objects
 * or DataSets, while writing operation and exception lines to text files. GisSeverClient holds the
 * server address, mapDir, a lazily derived log folder, and two code-to-text tables loaded by
 * InitWebSvr; until that loader runs, lookups in those tables find nothing. Each SendRequest
 * builds a fresh GisOprRequest from the current fields and stamps operTime, and IsRequestSucc then
 * grades the result and logs it through WriteUserOprLog and LogOpr. GisSocketClient frames a
 * request with a 4-byte length and reads a length-prefixed reply, and XmlSerialization turns
 * request objects into compact XML text and reads replies back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using CityServer.Lawer.GISServerK9.supportClasses;
using System.IO;
namespace CityServer.Lawer.GISServerK9.GISServerClientV2
{
    /// <summary>
    /// GIS服务器端客户端模块
    /// </summary>
    [Serializable]
    public class GisSeverClient
    {
        #region 变量
        /// <summary>
        /// Public fields behind read-only properties, so they are set directly from outside; both
        /// WriteUserOprLog overloads that take a result code put them at the start of each line.
        /// </summary>
        public string userIP;                       //用户登陆IP
        public string loginName;                    //用户名
        private bool writeUserLog;                  //日志开关 
        private bool writeExceptionLog;             //异常日志开关
        private string serverIP;                    //GIS服务器IP
        private int gisPort;                        //GIS服务器端口
        private string mapDir;                      //GIS系统目录,服务器的请求参数中，涉及的文件路径，
        /// <summary>
        /// Filled from mapDir on the first log write and then kept, so a later change of mapDir
        /// does not move the logs.
        /// </summary>
        private string logDir;                      //日志输出目录，为空时由GIS系统目录得到
        private string errDescDir;                  //服务器错误码和操作定义文件的所在目录
        /// <summary>
        /// Holds the last result of SendRequest(BaseSerialOper); the fallback result built by
        /// TrySendRequest is not stored here.
        /// </summary>
        private BaseResultInfo result;              //服务器端操作结果信息
        /// <summary>
        /// Stamped before each request and copied into result.stOprTime, which IsRequestSucc uses
        /// for the elapsed time.
        /// </summary>
        private DateTime operTime;                  //服务操作起始时间,用于计算操作耗时
        /// <summary>
        /// Both tables are keyed by int codes read from the description file, and InitMsgHash
        /// replaces them wholesale through its out parameters.
        /// </summary>
        private System.Collections.Hashtable HashOperMsg;    //服务器端操作名称对应说明
        private System.Collections.Hashtable HashErrMsg;     //服务器端出错码对应说明
        private bool oprFlish;
        #endregion

        #region 公共/保护 属性
        public string UserIP
        {
            get { return userIP; }
        }
        public string LoginName
        {
            get { return loginName; }
        }
        public BaseResultInfo Result
        {
            set { result = value; }
            get { return result; }
        }
        #endregion

        #region 内部属性
        private bool WriteUserLog
        {
            set { writeUserLog = value; }
            get { return writeUserLog; }
        }
        private bool WriteExceptionLog
        {
            set { writeExceptionLog = value; }
            get { return writeExceptionLog; }
        }
        public string ServerIP
        {
            get { return serverIP; }
            set { serverIP = value; }
        }
        public int GisPort
        {
            get { return gisPort; }
            set { gisPort = value; }
        }
        public string MapDir
        {
            get { return mapDir; }
            set { mapDir = value; }
        }
        public string LogDir
        {
            get { return logDir; }
            set { logDir = value; }
        }
        public string ErrDescDir
        {
            get { return errDescDir; }
            set { errDescDir = value; }
        }
        public bool OprFlish
        {
            get { return oprFlish; }
            set { oprFlish = value; }
        }
        #endregion

        /// <summary>
        /// 构造fnc.
        /// </summary>
        public GisSeverClient()
        {
            // Defaults match GisSocketClient's (local host, port 9999), and both code tables start
            // empty until InitWebSvr loads them.
            serverIP = "127.0.0.1";
            gisPort = 9999;
            HashOperMsg = new Hashtable(100);
            HashErrMsg = new Hashtable(100);
            writeUserLog = true;
            writeExceptionLog = true;
            OprFlish = true;
        }

        #region 写日志
        /// <summary>
        ///  写日志操作
        /// </summary>
        /// <param name="logdata"></param>
        public virtual void WriteUserOprLog(string logdata)
        {
            if (writeUserLog == false)
                return;

            // Derives the folder by dropping the last path segment of mapDir and appending SysLog.
            // For example, "D:\Gis\Map\sys.map" gives LastIndexOf at the final backslash, and
            // Remove cuts "\sys.map", giving "D:\Gis\Map\SysLog". If mapDir has no backslash,
            // LastIndexOf returns -1 and Remove throws.
            if (string.IsNullOrEmpty(logDir))
            {
                if (string.IsNullOrEmpty(mapDir))
                {
                    // With neither folder known there is nowhere to write, so the entry is dropped
                    // silently.
                    return;
                }
                int len = 0;
                len = mapDir.LastIndexOf('\\');
                logDir = mapDir.Remove(len, mapDir.Length - len);
                logDir += @"\SysLog";

            }
            LogOpr.WriteOprLog(logDir, logdata);
        }
        /// <summary>
        ///  写日志操作
        /// </summary>
        /// <param name="rtn"></param>
        /// <param name="OprName"></param>
        /// <param name="errCode"></param>
        public virtual void WriteUserOprLog(int rtn, string OprName, int errCode)
        {
            if (writeUserLog == false)
                return;
            string logdata = "用户:" + loginName + ",IP:" + userIP + " ";
            // Any positive rtn counts as success, so the value 2 from IsRequestSucc is logged as
            // success too.
            if (rtn > 0)
            {
                logdata += OprName + " 成功";
            }
            else
            {
                // The lookup runs only for codes below the table's entry count. For example, with
                // 40 entries code 45 gets the fixed no-message text, while a code under 40 that
                // has no entry gives an empty reason.
                if ((HashErrMsg != null) && (errCode < HashErrMsg.Count))
                    logdata += OprName + "失败，原因:" + Convert.ToString(HashErrMsg[errCode]);
                else
                    logdata += OprName + "失败，原因:no error message!";

            }
            WriteUserOprLog(logdata);

        }
        /// <summary>
        ///  写日志操作
        /// </summary>
        /// <param name="rtn"></param>
        /// <param name="OprName"></param>
        /// <param name="errCode"></param>
        public virtual void WriteUserOprLog(int rtn, string OprName, string errCode)
        {
            if (writeUserLog == false)
                return;
            string logdata = "用户:" + loginName + ",IP:" + userIP + " ";
            if (rtn > 0)
            {
                logdata += OprName + " 成功";
            }
            else
            {
                // Unlike the int overload, the code itself is written as the reason instead of
                // being looked up.
                if
                (HashErrMsg != null) logdata += OprName + "失败，原因:" + errCode; else logdata += OprName + "失败，原因:no error message!";

            }
            WriteUserOprLog(logdata);

        }
        /// <summary>
        /// 写异常日志操作
        /// </summary>
        /// <param name="errPos"></param>
        /// <param name="errDesc"></param>
        public virtual void WriteSysExceptionLog(string errPos, string errDesc)
        {
            if (WriteExceptionLog == false)
                return;
            string logdata;

            // Resolves the log folder the same way as WriteUserOprLog and caches it in the same
            // field, so both logs land in one folder.
            if (string.IsNullOrEmpty(logDir))
            {
                if (string.IsNullOrEmpty(mapDir))
                {
                    return;
                }
                int len = 0;
                len = mapDir.LastIndexOf('\\');
                logDir = mapDir.Remove(len, mapDir.Length - len);
                logDir += @"\SysLog";

            }
            logdata = "错误位置:" + errPos + ",错误描述: " + errDesc;
            LogOpr.WriteExcLog(logDir, logdata);

        }
        #endregion

        /// <summary>
        /// Run this before sending requests so that error and operation descriptions are available.
        /// The loader's return value is ignored, so a missing or malformed file leaves the tables
        /// empty or only partly filled.
        /// </summary>
        public void InitWebSvr(string gisSvrIP, int port, string errdescDir, bool writeLog)
        {
            serverIP = gisSvrIP;
            gisPort = port;
            errDescDir = errdescDir;
            writeUserLog = writeLog;//是否要输出到日志
            //初始化错响应和操作说明对应表
            if (!string.IsNullOrEmpty(errDescDir))
                InitMsgHash("GisErrAndOper.xml", "GisSvrCode", out HashOperMsg, out HashErrMsg);

        }


        /// <summary>
        ///  提交操作请求
        /// </summary>
        /// <returns>服务器返回的结果字符串，失败时为空串</returns>
        public string SendRequest(string inputXmlStr)
        {
            string rltStr = string.Empty;
            // A new GisOprRequest is built per call from the current fields, so a change to
            // ServerIP, GisPort or MapDir applies from the next request.
            GisOprRequest svr = new GisOprRequest();
            svr.MapDir = mapDir;
            svr.SetGisServerAdd(serverIP, gisPort);
            operTime = System.DateTime.Now;
            try
            {
                byte[] outStr = svr.SendRequest(inputXmlStr);
                // Any failure returns an empty string; a null byte array also makes GetString
                // throw into the catch. The reply is decoded with Encoding.Default, so text only
                // comes back intact if the server uses the same code page.
                rltStr = Encoding.Default.GetString(outStr);
            }
            catch
            {

            }
            return rltStr;
        }
        /// <summary>
        ///  提交操作请求
        /// </summary>
        /// <returns>操作结果</returns>
        public BaseResultInfo SendRequest(BaseSerialOper xmlOper)
        {
            GisOprRequest svr = new GisOprRequest();
            svr.MapDir = mapDir;
            svr.SetGisServerAdd(serverIP, gisPort);
            operTime = System.DateTime.Now;
            //此处将服务器端结果转换为客户端结果
            result = svr.ProcessRequest(xmlOper);
            result.edOprTime = System.DateTime.Now;
            result.stOprTime = operTime;
            // IsRequestSucc treats ErrFlag 0 as failure, so only failures get a description
            // appended, looked up from RtnCode; an unknown code appends an empty string.
            if (result.ErrFlag == 0)
            {
                result.ErrDisc += GetErrDescByCode(result.RtnCode);
            }
            return result;
        }

        public byte[] SendRequest_returnbyte(BaseSerialOper xmlOper)
        {
            // Returns null on failure, unlike the empty string from the string overload.
            byte[] byteResult=null;
            GisOprRequest svr = new GisOprRequest();
            svr.MapDir = mapDir;
            svr.SetGisServerAdd(serverIP, gisPort);
            operTime = System.DateTime.Now;
            try
            {
                byteResult = svr.SendRequest(xmlOper);
            }
            catch {

            }
            return byteResult;
        }

        /// <summary>
        /// 发送服务请求，包括异常捕获和异常日志的记录
        /// </summary>
        /// <returns>操作结果；发生异常时写异常日志并返回失败结果</returns>
        public BaseResultInfo TrySendRequest(BaseSerialOper xmlOper)
        {
            // This local shadows the result field, so the fallback built in the catch is returned
            // but not kept in Result.
            BaseResultInfo result;
            try
            {
                result = SendRequest(xmlOper);
            }
            catch (Exception err)
            {
                string desc;
                // The error position is written as opName, a dash, and its description from the
                // operation table, or the fallback text when the name has no entry.
                desc = xmlOper.opName;
                desc += "-" + GetOperDescByCode(xmlOper.opName);
                WriteSysExceptionLog(desc, err.ToString());
                result = new BaseResultInfo();
                result.SetBaseResultInfo("ErrUnknown", 0);
            }
            return result;
        }

        /// <summary>
        /// 判断op操作是否成功，无需调用WriteUserOprLog方法进行写操作日志
        /// </summary>
        /// <param name="ResultInfo">op操作的结果</param>
        /// <returns>
        /// 正常-1;异常或失败-0;有信息返回-2;
        /// </returns>
        public static short IsRequestSucc(BaseResultInfo ResultInfo)
        {
            // A null result, or any ErrFlag other than 1, gives 0. ErrFlag 1 gives 2 when
            // unsettled is set and 1 otherwise.
            if (ResultInfo == null)
                return 0;
            else if (ResultInfo.ErrFlag == 1)
            {
                if (ResultInfo.unsettled)
                    return 2;
                else
                    return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 判断操作是否成功，写操作日志  writeUserLog==true有效
        /// </summary>
        /// <param name="ResultInfo">op操作的结果</param>
        /// <param name="OprName">操作名称</param>
        /// <returns>
        /// 正常-1;异常或失败-0;有信息返回-2;
        /// </returns>
        public short IsRequestSucc(BaseResultInfo ResultInfo, string OprName)
        {
            short resultCode = IsRequestSucc(ResultInfo);
            string logdata = GetOperDescByCode(OprName);
            if (writeUserLog && ResultInfo != null)
            {
                // Elapsed seconds between the stamps set by SendRequest; for example, 1500 ms
                // gives "1.5".
                double time = (ResultInfo.edOprTime - ResultInfo.stOprTime).TotalMilliseconds / 1000;
                string timeStr = time.ToString();
                logdata += " Time:" + timeStr + "sec ";
                // This goes to the string-code overload, so the raw RtnCode is logged as the
                // reason, and the operation text with the time serves as the operation name.
                WriteUserOprLog(resultCode, logdata, ResultInfo.RtnCode);
            }
            return resultCode;
        }
        #region gis错误信息和操作信息操作

        /// <summary>
        /// 初始化操作说明和错误说明对应表
        /// </summary>
        /// <param name="XmlName">错误码和操作定义文件</param>
        /// <param name="XmlFNode">文件头节点</param>
        /// <param name="OperMsg">返回操作说明值对</param>
        /// <param name="ErrMsg">返回错响应说明值对</param>
        /// <returns>成功:1;失败:0</returns>
        private short InitMsgHash(string XmlName, string XmlFNode, out Hashtable OperMsg, out Hashtable ErrMsg)
        {
            string FilePath;
            string FName;
            string CodeElement;
            int Code;

            if (string.IsNullOrEmpty(errDescDir))
            {
                int len = 0;
                len = mapDir.LastIndexOf('\\');
                errDescDir = mapDir.Remove(len, mapDir.Length - len);
                errDescDir += @"\bin";
            }
            FilePath = errDescDir + "\\" + XmlName;

            // The out parameters are the fields themselves, so the tables are replaced before
            // parsing starts. If parsing fails midway, they keep the entries added up to that
            // point.
            OperMsg = new Hashtable(100);
            ErrMsg = new Hashtable(100);
            FName = string.Empty;
            CodeElement = string.Empty;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // With no resolver, no external DTDs or entities are fetched while loading.
                xmlDoc.Load(FilePath);
                // The file must have a root named by XmlFNode, with OperCodes children that carry
                // name (an int code) and value, and ErrorCodes children that carry id and value.
                // If the root is missing, SelectSingleNode returns null, the next access throws,
                // and the method returns 0.
                XmlNodeList xmlNS = xmlDoc.SelectSingleNode(XmlFNode).ChildNodes;
                foreach (XmlNode node in xmlNS)
                {
                    FName = string.Empty;
                    // Any non-element child, such as a comment, fails this cast and ends loading
                    // with 0.
                    XmlElement xe1 = (XmlElement)node;
                    FName = xe1.Name;
                    if (FName.Equals("OperCodes"))
                    {
                        XmlNodeList xmlNS1 = xe1.ChildNodes;
                        foreach (XmlNode node1 in xmlNS1)
                        {
                            CodeElement = string.Empty;
                            XmlElement xe2 = (XmlElement)node1;
                            CodeElement = xe2.GetAttribute("value");
                            // Entries with an empty value are skipped. A non-numeric name or a
                            // duplicate code (Hashtable.Add throws) ends loading with 0.
                            if (CodeElement == "") continue;
                            Code = Convert.ToInt32(xe2.GetAttribute("name"));
                            OperMsg.Add(Code, CodeElement);
                        }

                    }
                    else if (FName.Equals("ErrorCodes"))
                    {
                        XmlNodeList xmlNS1 = xe1.ChildNodes;
                        foreach (XmlNode node1 in xmlNS1)
                        {
                            CodeElement = string.Empty;
                            XmlElement xe2 = (XmlElement)node1;
                            CodeElement = xe2.GetAttribute("value");
                            if (CodeElement == "") continue;
                            Code = Convert.ToInt32(xe2.GetAttribute("id"));
                            ErrMsg.Add(Code, CodeElement);
                        }
                    }
                }
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        public string GetOperDescByCode(string OperName)
        {
            string pszDescribe = "";
            if (HashOperMsg != null)
            {
                int code;
                // A numeric name such as "7" looks up key 7. Every key the loader adds is an int,
                // so a non-numeric name finds nothing and gets the fallback text. Convert.ToString
                // turns a missing entry (null) into an empty string.
                pszDescribe = Convert.ToString(int.TryParse(OperName, out code) ? HashOperMsg[code] : HashOperMsg[OperName]);
            }
            if (string.IsNullOrEmpty(pszDescribe))
            {
                pszDescribe = "未知操作-操作:" + OperName;
            }
            return pszDescribe;
        }

        /// <summary>
        /// 从错误码获取错误描述
        /// </summary>
        public string GetErrDescByCode(string ErrCode)
        {
            string pszDescribe = "";
            if (HashErrMsg != null)
            {
                int code;
                // A code with no entry yields an empty string here rather than the fallback text.
                return Convert.ToString(int.TryParse(ErrCode, out code) ? HashErrMsg[code] : HashErrMsg[ErrCode]);
            }
            else
            {
                if (string.IsNullOrEmpty(pszDescribe))
                {
                    pszDescribe = "未知错误-错误码:" + ErrCode;
                }
                return pszDescribe;
            }
        }

        public void GetDSFromXML(string xmlstr, out System.Data.DataSet ds)
        {
            try
            {
                // Parses the string as an XML fragment and lets DataSet infer tables and columns
                // from its nesting; ds is null on any parse failure.
                System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader(xmlstr, System.Xml.XmlNodeType.Element, null);
                xtr.XmlResolver = null;
                ds = new System.Data.DataSet("xmlString");//创建DataSet对象dataSet 
                ds.ReadXml(xtr, System.Data.XmlReadMode.InferSchema);
                xtr.Close();
            }
            catch
            {
                ds = null;
            }
        }

        /// <summary>
        /// 从自定义的xml格式得到DataSet
        /// </summary>
        /// <param name="xmlstr"></param>
        public void GetDSFromXML(string xmlstr, out System.Data.DataSet ds, bool self)
        {
            DataTable tb = null;
            // al holds the names of the open elements in the current table; when it empties, the
            // table is complete.
            ArrayList al = new ArrayList();
            ds = new DataSet();
            if (!self)
                GetDSFromXML(xmlstr, out ds);
            else
            {
                //xmlDocument为最顶层节点;
                try
                {
                    System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader(xmlstr, System.Xml.XmlNodeType.Element, null);
                    xtr.XmlResolver = null;
                    al.Clear();

                    while (xtr.Read())
                    {
                        string name = xtr.Name.Trim();

                        // The wrapper elements are ignored at both start and end, so tables are
                        // built from their children.
                        if (name == "xmlDocument" || name == "xmlRltStr")
                        {
                            ;
                        }
                        else
                        {
                            if (xtr.NodeType == XmlNodeType.Element)
                            {
                                // An element seen with nothing open starts a new one-row table
                                // named after it. For example, <Row><A>1</A><B/></Row> gives table
                                // Row with A = "1" and B = "".
                                if (al.Count == 0)
                                {
                                    tb = new DataTable();
                                    tb.TableName = name;
                                    DataRow dr = tb.NewRow();
                                    tb.Rows.Add(dr);
                                    al.Add(name);
                                }
                                else
                                {
                                    // This advances to the text node; an empty element yields an
                                    // empty value and is not kept as open.
                                    string strv = string.Empty;
                                    bool closed = xtr.IsEmptyElement;
                                    if (!closed)
                                    {
                                        xtr.Read();
                                        closed = (xtr.NodeType == XmlNodeType.EndElement);
                                        if (!closed)
                                            strv = xtr.Value.Trim();
                                    }

                                    // A repeated child name replaces its column, so the last value
                                    // wins and the column moves to the end.
                                    if (!(tb.Columns.IndexOf(name) == -1))
                                        tb.Columns.Remove(name);
                                    tb.Columns.Add(name);
                                    tb.Rows[0][name] = strv;
                                    // An element whose end tag has already been consumed is not
                                    // pushed, because no later EndElement would pop it.
                                    if (!closed)
                                        al.Add(name);
                                }
                            }
                            else if (xtr.NodeType == XmlNodeType.EndElement)
                            {
                                if (al.Count > 0)
                                    al.Remove(name);
                                if (al.Count == 0)
                                {
                                    ds.Tables.Add(tb);
                                    tb = null;
                                }
                            }
                        }

                    }
                }
                catch
                {
                    ds = null;
                }
            }

        }

        /// <summary>
        ///  内部函數,从xml串中得到DataSet
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        private DataSet getDSFromResult(string xmlString)
        {
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(xmlString))
            {
                // Only the text before the first '#' is parsed. For example, "<a/>#x" parses
                // "<a/>". With no '#', or a '#' at index 0, an empty DataSet is returned; a parse
                // failure returns null.
                int posi = xmlString.IndexOf("#");
                if (posi > 0)
                {
                    string str;
                    str = xmlString.Substring(0, posi);
                    GetDSFromXML(str, out ds);
                }

            }
            return ds;
        }
        #endregion gis错误信息和操作信息操作 done

    }

    /// <summary>
    /// GIS服务器Socket通信客户端
    /// </summary>
    [Serializable]
    internal class GisSocketClient
    {
        #region 变量
        /// <summary>
        /// Given in seconds and multiplied by 1000 for the socket timeouts, so the default 1800
        /// allows up to 30 minutes per send or receive call.
        /// </summary>
        private int dOutTime;                   //操作超时时间,单位秒
        /// <summary>
        /// Set to "ErrNull" at the start of each string send and left that way on success. It
        /// becomes "ErrSocketConnect" after any socket failure and "ErrXmlSerialize" when
        /// serialization yields nothing.
        /// </summary>
        private string ErrCode;                 //错误描述码
        private string gisAddr;                 //GIS服务器地址
        private int gisPort;                    //GIS服务器端口号,不能超过65535，建议使用1025―10000之间。
        private const long MAX_BUF_LEN = 20480;                //最大发送缓冲区20K
        #endregion
        public GisSocketClient()
        {
            dOutTime = 1800;
            ErrCode = "";
            gisAddr = "127.0.0.1";
            gisPort = 9999;
        }

        /// <summary>
        /// 获取操作产生的错误信息
        /// </summary>
        /// <returns>返回 Socket编程的错误信息</returns>
        public string GetLastErrCode()
        {
            return ErrCode;
        }
        /// <summary>
        /// 设置GIS服务器的地址和端口，这是一系列预操作之一，当改变地址和端口时需要调，否则默认为127.0.0.1:9999
        /// </summary>
        /// <param name="gisSvrIP">serverName</param>
        /// <param name="gisSvrPort">Port</param>
        public void SetGisServerAdd(string gisSvrIP, int gisSvrPort)
        {
            gisAddr = gisSvrIP;
            gisPort = gisSvrPort;
        }

        /// <summary>
        /// 发送超时时间设置
        /// </summary>
        /// <param name="outTime">要设置的超时时间</param>
        /// <returns>原先设置的超时时间</returns>
        public int SetOutTime(int outTime)
        {
            // The socket is created per request, so the new value applies from the next
            // SendRequest.
            int t = dOutTime;
            dOutTime = outTime;
            return t;
        }
        /// <summary>
        /// 测试GIS socket服务是否可用
        /// </summary>
        /// <param name="ip">GIS socket服务端IP地址</param>
        /// <param name="timeout">Ping操作超时间，单位：毫秒</param>
        /// <returns>结果成功建立返回真,否则返回假</returns>
        public static bool PingGisSvr(System.Net.IPAddress ip, int timeout)
        {
            bool rlt;

            System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
            options.DontFragment = true;
            // Sends an 11-byte ASCII payload with DontFragment. Exceptions from Ping.Send, such as
            // PingException, are not caught here.
            string data = "aaaaaaaaaaa";
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);

            System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
            System.Net.NetworkInformation.PingReply pingReply = ping.Send(ip, timeout, buffer, options);
            // Any status other than Success, including TimedOut, returns false.
            if (pingReply.Status == System.Net.NetworkInformation.IPStatus.Success)
            {
                rlt = true;
            }
            else
            {
                rlt = false;
            }
            return rlt;
        }

        /// <summary>
        ///将对象序列化为xml发送给GIS服务器
        /// </summary>
        /// <param name="obj">请求对像</param>
        /// <returns>服务器返回的结果字节流</returns>
        public byte[]  SendRequest(object obj)
        {
            string inputXmlStr = XmlSerialization.SerializerXml(obj);//序列化xml
            // A serialization failure is reported through ErrCode and a null return. A null obj
            // throws inside SerializerXml before its try.
            if (string.IsNullOrEmpty(inputXmlStr))
            {
                ErrCode = "ErrXmlSerialize";//错误操作xml
                return null;
            }
            return SendRequest(inputXmlStr); //序列化xml
        }
        
        public byte[] SendRequest(string xmlRequest)//直接返回序列化xml结果流
        {
            ErrCode = "ErrNull";
            // A new socket is made per request and closed on both the success and the failure
            // path.
            Socket ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);           
            // 设置发送超时时间
            ClientSocket.SendTimeout = dOutTime * 1000;//发送及接收等待超时
            ClientSocket.ReceiveTimeout = dOutTime * 1000;
            ClientSocket.NoDelay = true;
            try
            {
                ClientSocket.Connect(IPAddress.Parse(gisAddr), gisPort);
                // Encodes with Encoding.Default, then prefixes the length from BitConverter in
                // machine byte order (little-endian on x86/x64). For example, a 300-byte request
                // goes out as 304 bytes.
                byte[] toserver = Encoding.Default.GetBytes(xmlRequest);

                //在请求前加上长度头
                toserver = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(BitConverter.GetBytes(toserver.Length), toserver)); //序列化之后的请求参数

                int Sent = 0;
                // Send may accept fewer bytes than offered, so the loop advances by the count
                // actually sent; each call offers at most 64 KB.
                while (Sent < toserver.Length)
                {
                    Sent += ClientSocket.Send(toserver, Sent, Math.Min(toserver.Length - Sent, 65536), SocketFlags.None);
                }
                int i ;
                byte[] byteTemp1 = new byte[4];//结果长度头
                i = 0;
                // Receive can return partial data, so the loop runs until all 4 header bytes
                // arrive. A return of 0 means the peer closed, and it is turned into an exception.
                while (i < byteTemp1.Length)
                {
                    int received = ClientSocket.Receive(byteTemp1, i, byteTemp1.Length - i, SocketFlags.None);
                    if (received == 0)
                        throw new IOException("连接已断开");
                    i += received;
                }
                int operationCodeLen;
                // The reply length is read in network (big-endian) byte order; for example, bytes
                // 00 00 01 2C give 300. A negative length fails the allocation below and lands in
                // the catch.
                operationCodeLen = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(byteTemp1, 0));

                //接收结果字节流
                byte[] byteTemp = new byte[operationCodeLen];
                i = 0;
                while (i < operationCodeLen)
                {
                    int received = ClientSocket.Receive(byteTemp, i, operationCodeLen - i, SocketFlags.None);
                    if (received == 0)
                        throw new IOException("连接已断开");
                    i += received;
                }
                ClientSocket.Shutdown(SocketShutdown.Both);
                ClientSocket.Close();
                return byteTemp;
            }
            catch
            {
                // Connect, send and receive failures, and an early disconnect, are all reported
                // the same way, with a null return.
                ErrCode = "ErrSocketConnect";
                ClientSocket.Close();
                return null;
            }
        }
    }


    public class LogOpr
    {
        /// <summary>
        ///  写日志操作
        /// </summary>
        /// <param name="LogFilePath"></param>
        /// <param name="logdata"></param>
        public static void WriteOprLog(string LogFilePath, string logdata)
        {
            string logname;
            // Operation logs get one file per day.
            logname = "WebSvrOprLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";

            // CreateDirectory also creates missing parent folders. Errors here are not caught,
            // unlike those in WriteLog, so they reach the logging caller.
            if (!Directory.Exists(LogFilePath))
            {
                Directory.CreateDirectory(LogFilePath);
            }

            logname = LogFilePath + "\\" + logname;
            WriteLog(logname, logdata);
        }

        /// <summary>
        /// 写异常日志操作
        /// </summary>
        /// <param name="LogFilePath"></param>
        /// <param name="logdata"></param>
        public static void WriteExcLog(string LogFilePath, string logdata)
        {
            string logname;
            // Exception logs get one file per month.
            logname = "WebSvrExcLog_" + DateTime.Now.ToString("yyyyMM") + ".txt";

            if (!Directory.Exists(LogFilePath))
            {
                Directory.CreateDirectory(LogFilePath);
            }

            logname = LogFilePath + "\\" + logname;
            WriteLog(logname, logdata);
        }

        /// <summary>
        ///  写日志函数
        /// </summary>
        /// <param name="LogFileName"></param>
        /// <param name="logdata"></param>
        public static void WriteLog(string LogFileName, string logdata)
        {
            try
            {
                // The timestamp uses the current culture's default DateTime format.
                string s = "[" + DateTime.Now + "]" + logdata;
                FileStream fsLobFile;
                // Append opens or creates the file positioned at its end, and FileShare.ReadWrite
                // lets other processes keep it open meanwhile. Any I/O error drops the line
                // silently.
                fsLobFile = new FileStream(LogFileName, FileMode.Append,
                    FileAccess.Write, FileShare.ReadWrite);
                fsLobFile.Seek(0, SeekOrigin.End);
                StreamWriter w = new StreamWriter(fsLobFile, Encoding.Default);
                w.WriteLine(s);

                w.Flush();
                fsLobFile.Close();

            }
            catch (Exception)
            {

            }
        }


    }

    internal class XmlSerializeException : ApplicationException
    {
        public XmlSerializeException()
        {

        }
        public XmlSerializeException(string message)
            : base(message)
        {
        }


    }

    [Serializable()]
    public class XmlSerialization
    {
        private XmlSerialization()
        {

        }

        /// <summary>
        /// 序列化指定对像为XML格式的字符串
        /// </summary>
        /// <param name="OB">所要序列化的对象</param>
        /// <returns>成功:返回序列化的xml字符串;失败:返回null</returns>
        public static string SerializerXml(object OB)
        {
            // A null OB throws here, outside the try, instead of returning null.
            Type type = OB.GetType();
            System.Xml.Serialization.XmlSerializer xmlser = new System.Xml.Serialization.XmlSerializer(type);
            MemoryStream XMLStream = new MemoryStream();
            try
            {
                xmlser.Serialize(XMLStream, OB);
                // ToArray returns only the bytes actually written to the stream.
                Byte[] bt = XMLStream.ToArray();
                XMLStream.Close();
                StringBuilder strBld = new StringBuilder(200);

                // The serializer breaks lines by the platform's line break; the cuts below count on "\r\n".
                string xmlStr = System.Text.Encoding.UTF8.GetString(bt, 0, bt.Length).Replace(Environment.NewLine, "\r\n");
                strBld.Append(xmlStr);
                // Cuts the XML declaration: everything up to its '>' plus the following line
                // break, i1 + 3 characters in all. i2 records where the remaining text began in
                // xmlStr.
                int i1 = xmlStr.IndexOf('>');
                strBld.Remove(0, i1 + 3);
                int i2 = i1 + 3;
                int i3 = xmlStr.IndexOf("\">");
                i1 = xmlStr.IndexOf("xmlns");
                // Removes everything from the space before the first xmlns through the closing
                // quote of the last attribute, leaving a bare root tag such as <Req>. The offset
                // is shifted by i2 because strBld no longer holds the declaration. Without an
                // xmlns attribute the offset goes negative, Remove throws, and null is returned.
                strBld.Remove(i1 - i2 - 1, i3 - i1 + 2);
                // Joins the lines, so "</A>\r\n  <B>" becomes "</A><B>". Only one- or two-space
                // gaps between tags are collapsed, so deeper indents stay.
                strBld.Replace(">\r\n", ">");
                strBld.Replace("> <", "><");
                strBld.Replace(">  <", "><");
                // A successful result ends with one "\r\n".
                strBld.Append("\r\n");
                return strBld.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary> 将XML字符串反序列化为一对象
        /// XML字符系反序列化为一对象
        /// </summary>
        /// <param name="xmlString">xml字符串</param>
        /// <returns>反序列化得到的对像</returns>
        public static object DeserializerXml(string xmlString)
        {
            string nameSpace = "Peldavia.MapgisK9.GisSever.Client.SerialDefine";
            return DeserializerXml(xmlString, nameSpace);
        }
        /// <summary> 将XML字符串反序列化为一对象
        /// XML字符系反序列化为一对象
        /// </summary>
        /// <param name="xmlString">xml字符串</param>
        /// <returns>反序列化得到的对像</returns>
        public static object DeserializerXml(string xmlString, string nameSpace)
        {
            // Reads the string as a fragment and deserializes it as PwReturn; a deserialization
            // failure returns null.
            System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader(xmlString, System.Xml.XmlNodeType.Element, null);
            xtr.XmlResolver = null;
            xtr.MoveToContent();
            Type type = typeof(PwReturn);
            try
            {
                System.Xml.Serialization.XmlSerializer xmlser = new System.Xml.Serialization.XmlSerializer(type);
                object ob = xmlser.Deserialize(xtr);
                xtr.Close();
                return ob;
            }
            catch
            {
                return null;
            }
        }
        /// <summary> 将XML字符串反序列化为一对象
        /// XML字符系反序列化为一对象
        /// </summary>
        /// <param name="xmlString">xml字符串</param>
        /// <returns>反序列化得到的对像</returns>
        public static object DeserializerXml(byte[] xmlString)
        {
            // Decodes with Encoding.Default, the same encoding GisSocketClient uses for requests
            // and GisSeverClient uses for string replies.
            return DeserializerXml(Encoding.Default.GetString(xmlString));
        }
        /// <summary> 将XML字符串反序列化为一对象
        /// XML字符系反序列化为一对象
        /// </summary>
        /// <param name="xmlString">xml字符串</param>
        /// <returns>反序列化得到的对像</returns>
        public static object DeserializerXml(byte[] xmlString, string nameSpace)
        {
            return DeserializerXml(Encoding.Default.GetString(xmlString), nameSpace);
        }



    }
}
