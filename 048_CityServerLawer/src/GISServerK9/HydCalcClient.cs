/*
 * Client for a remote hydraulic-calculation service, plus local plan-table database helpers. The
 * constructor resolves the named map service once and caches its IP, port and the caller's IP,
 * which every remote method then shares. Each remote method fills an operation object with those
 * values and an operation name, sends it through SocketOper2.Send, decodes the reply with
 * Encoding.Default, and splits it on delimiter characters into tables or lists; a null or empty
 * reply yields an empty result or false. The spatial query also projects the received planar
 * points to longitude/latitude, converts them in batches through the Baidu geoconv web service,
 * and rebuilds the line geometry from the converted node points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.HydCalc;
using Newtonsoft.Json;

namespace CityServer.Lawer.GISServerK9
{
    public class HydCalcClient : BaseClient
    {
        public const string MAX_LENGTH = "";

        /// <summary>
        /// Resolves the service by name through GISServerK9ClientUtils and caches everything the
        /// remote calls need, so a client is bound to one service for its whole lifetime.
        /// </summary>
        public HydCalcClient(string serverName)
        {
            // m_server must be set first because the IP and port below are read from it.
            m_server = GISServerK9ClientUtils.GetMapServiceInfoByName(serverName);

            m_ip = m_server.GetGISServerIP();
            m_port = m_server.GetGISServerPort();
            // The caller's IP is captured once here and sent with every operation as oper.IP.
            m_clientIP = Utils.GetClientIP();
            m_serverName = serverName;
        }

        /// <summary>
        /// 取得需水量信息
        /// </summary>
        /// <param name="nLayerID"></param>
        /// <param name="nOID"></param>
        /// <returns></returns>
        public DataTable GetDemandInfo(long nLayerID, long nOID)
        {
            // The two columns are created before the call, so a failed or empty reply still
            // returns a table with the expected schema and no rows.
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("基本需水量"));
            dt.Columns.Add(new DataColumn("需水量模式"));
            PwDemandOper oper = new PwDemandOper();
            oper.mapName = m_serverName;
            oper.IP = m_clientIP;
            // The opName string selects the server-side handler; the request fields below must
            // match what that handler reads.
            oper.opName = "GVP_HydCalcOper.GetDemandInfo";

            oper.nLayerID = nLayerID;
            oper.nOID = nOID;
            // Every remote call in this class passes these same fixed trailing arguments to
            // SocketOper2.Send.
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return dt;
            // Encoding.Default depends on the machine's code page, so client and server must agree
            // on it for non-ASCII text to survive.
            string recData = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(recData))
                return dt;
            // The reply is a ';'-separated list of "base,mode" pairs. Example: "100,A;200,B" gives
            // two rows, (100, A) and (200, B).
            string[] recDataParts = recData.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string part in recDataParts)
            {
                string[] strpart = part.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Any entry without exactly two comma-separated values, such as "abc" or "1,2,3",
                // is skipped rather than failing the whole call.
                if (strpart.Length != 2)
                    continue;
                dt.Rows.Add(new object[] { strpart[0], strpart[1] });
            }

            return dt;
        }

        /// <summary>
        /// 编辑需水量信息
        /// </summary>
        /// <param name="nLayerID"></param>
        /// <param name="nOID"></param>
        /// <param name="strDemandInfo"></param>
        /// <returns></returns>
        public bool EditDemandInfo(long nLayerID, long nOID, string strDemandInfo)
        {
            // The edit succeeds only when the server replies with exactly "1"; any other text, an
            // empty reply or no reply gives false.
            PwEditDemandOper oper = new PwEditDemandOper();
            oper.mapName = m_serverName;
            oper.IP = m_clientIP;
            oper.opName = "GVP_HydCalcOper.EditDemandInfo";

            oper.nLayerID = nLayerID;
            oper.nOID = nOID;
            oper.strDemandInfo = strDemandInfo;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return false;
            string recData = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(recData))
                return false;
            // A reply of "1 " or "true" also counts as failure, because the comparison is exact.
            if (!recData.Equals("1"))
                return false;

            return true;
        }

        /// <summary>
        /// 取得模型配置信息
        /// </summary>
        /// <param name="nConfigType"></param>
        /// <returns></returns>
        public List<string> GetModelConfigInfo(long nConfigType)
        {
            // The result list is returned empty on any missing reply, so callers cannot tell "no
            // configuration" from "call failed".
            List<string> retList = new List<string>();
            PwModelConfigOper oper = new PwModelConfigOper();
            oper.mapName = m_serverName;
            oper.IP = m_clientIP;
            oper.opName = "GVP_HydCalcOper.GetModelConfigInfo";

            oper.nConfigType = nConfigType;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return retList;
            string recData = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(recData))
                return retList;
            // The reply is a flat comma-separated list; empty entries from ",," are dropped.
            // Example: "a,,b" gives ["a", "b"].
            string[] recDataParts = recData.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string part in recDataParts)
                retList.Add(part);

            return retList;
        }

        /// <summary>
        /// 分析模型
        /// </summary>
        /// <returns></returns>
        public List<ModelCheckRtn> ModelCheck()
        {
            // Reply format: '#' separates checks; each check is "name" or
            // "name;layer:oid,oid|layer:oid". Example: "CheckA#CheckB;3:10,11|4:12" gives CheckA
            // with no data, and CheckB with layer 3 (oids 10, 11) and layer 4 (oid 12).
            List<ModelCheckRtn> retCheckRtnList = new List<ModelCheckRtn>();
            PwModelCheckOper oper = new PwModelCheckOper();
            oper.mapName = m_serverName;
            oper.IP = m_clientIP;
            oper.opName = "GVP_HydCalcOper.ModelCheck";

            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return retCheckRtnList;
            string recData = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(recData))
                return retCheckRtnList;
            // Entries that split into more than two ';' parts match neither branch below and are
            // silently dropped.
            string[] recDataParts = recData.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string part in recDataParts)
            {
                ModelCheckRtn checkRtn = new ModelCheckRtn();
                string[] strParts = part.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // A check with only a name is kept with an empty dataList, which means that check
                // found nothing.
                if (strParts.Length == 1)
                {
                    checkRtn.checkName = strParts[0];
                    retCheckRtnList.Add(checkRtn);
                }
                else if (strParts.Length == 2)
                {
                    checkRtn.checkName = strParts[0];
                    // Each '|' group describes one layer; groups without exactly one ':' are
                    // ignored.
                    string[] strRtnParts = strParts[1].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string strRtnPart in strRtnParts)
                    {
                        string[] strItemParts = strRtnPart.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        if (strItemParts.Length == 2)
                        {
                            LayerDataItem dataItem = new LayerDataItem();
                            // Convert.ToInt64 throws FormatException on a non-numeric layer id or
                            // oid, which aborts the whole call.
                            dataItem.nLayerID = Convert.ToInt64(strItemParts[0]);
                            string[] oids = strItemParts[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string oid in oids)
                                dataItem.oidList.Add(Convert.ToInt64(oid));

                            checkRtn.dataList.Add(dataItem);
                        }
                    }

                    retCheckRtnList.Add(checkRtn);
                }
            }

            return retCheckRtnList;
        }

        /// <summary>
        /// 取得水力模型空间信息
        /// </summary>
        /// <returns></returns>
        public DataSet GetModelSpaceForBaidu()
        {
            // Reply format: "pointXml#lineXml". Point rows need xyPoints and Code columns; line
            // rows need FromCode, ToCode and xyPoints. The returned DataSet holds a copy of the
            // point table then the line table, both with converted coordinates, or no tables on
            // any format problem.
            DataSet retDataSet = new DataSet();
            BaseSerialOper oper = new BaseSerialOper();
            oper.mapName = m_serverName;
            oper.IP = m_clientIP;
            oper.opName = "GVP_HydCalcOper.GetModelSpaceInfo";

            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return retDataSet;
            string recData = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(recData))
                return retDataSet;
            // Exactly two '#' parts are required; any other count returns an empty DataSet.
            string[] recDataParts = recData.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
            if (recDataParts.Length != 2)
                return retDataSet;
            else
            {
                //转换坐标至百度坐标
                DataSet tmpPointDS = new DataSet();
                DataSet tmpLineDS = new DataSet();
                // Bare '&' characters are escaped first because the XML reader rejects an
                // unescaped ampersand.
                string strTmpPointXmlData=recDataParts[0].Replace("&","&amp;");
                string strTmpLineXmlData=recDataParts[1].Replace("&","&amp;");
                // XmlNodeType.Element makes the reader parse the string as an element fragment
                // rather than read it as a file path or URL.
                XmlTextReader jdrXmlReader = new XmlTextReader(strTmpPointXmlData, XmlNodeType.Element, null);
                XmlTextReader ldrXmlReader = new XmlTextReader(strTmpLineXmlData, XmlNodeType.Element, null);
                // DTD processing is prohibited and the resolver cleared, so the received text
                // cannot declare a DTD or pull in external resources.
                jdrXmlReader.DtdProcessing = DtdProcessing.Prohibit;
                jdrXmlReader.XmlResolver = null;
                ldrXmlReader.DtdProcessing = DtdProcessing.Prohibit;
                ldrXmlReader.XmlResolver = null;
                tmpPointDS.ReadXml(jdrXmlReader, XmlReadMode.InferSchema);
                tmpLineDS.ReadXml(ldrXmlReader, XmlReadMode.InferSchema);
                if (tmpPointDS == null || tmpLineDS == null)
                {
                    return retDataSet;
                }
                DataTable jdDataTable = new DataTable();
                DataTable gdDataTable = new DataTable();
                // Both XML fragments must infer at least one table; otherwise the result is empty.
                if (tmpPointDS.Tables.Count < 1 || tmpLineDS.Tables.Count < 1)
                {
                    return retDataSet;
                }

                jdDataTable = tmpPointDS.Tables[0];
                gdDataTable = tmpLineDS.Tables[0];
                // Points are collected in row order so the converted list below lines up index for
                // index with the table rows.
                List<string> strXYList = new List<string>();
                for (int i = 0; i < jdDataTable.Rows.Count; i++)
                {
                    DataRow jdDataRow = jdDataTable.Rows[i];
                    string xyPoints = jdDataRow["xyPoints"].ToString();
                    strXYList.Add(xyPoints);
                }
                // The conversion must return exactly one "x,y" per input point in the same order;
                // row i then takes strXYList[i].
                strXYList = ConvertGS2000ToBai(strXYList);
                // Maps node code to converted point; a duplicated code keeps the point of its last
                // row.
                Dictionary<string, string> jdCodeAndPoints = new Dictionary<string, string>();
                for (int i = 0; i < jdDataTable.Rows.Count; i++)
                {
                    DataRow jdDataRow = jdDataTable.Rows[i];
                    string code = jdDataRow["Code"].ToString();
                    // The point row's own xyPoints is overwritten with the converted value before
                    // the table is copied out.
                    jdDataRow["xyPoints"] = strXYList[i];
                    if (jdCodeAndPoints.ContainsKey(code))
                        jdCodeAndPoints[code] = strXYList[i];
                    else
                        jdCodeAndPoints.Add(code, strXYList[i]);
                }

                foreach (DataRow gdDataRow in gdDataTable.Rows)
                {
                    string fromCode = gdDataRow["FromCode"].ToString();
                    string toCode = gdDataRow["ToCode"].ToString();

                    // A line whose FromCode or ToCode has no matching point keeps its original
                    // xyPoints unconverted.
                    if (!jdCodeAndPoints.ContainsKey(fromCode)
                        || !jdCodeAndPoints.ContainsKey(toCode))
                    {
                        continue;
                    }
                    else
                    {
                        // Line geometry becomes the two endpoints joined: from "1,2" and to "3,4"
                        // gives "1,2,3,4".
                        string xyPoints = string.Format("{0},{1}", jdCodeAndPoints[fromCode].ToString(), jdCodeAndPoints[toCode].ToString());
                        gdDataRow["xyPoints"] = xyPoints;
                    }
                }

                // Copy detaches the tables from the temporary DataSets, since a DataTable can
                // belong to only one DataSet.
                retDataSet.Tables.Add(jdDataTable.Copy());
                retDataSet.Tables.Add(gdDataTable.Copy());
                return retDataSet;
            }
        }

        /// <summary>
        /// 事故分析
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="dataNo"></param>
        /// <returns></returns>
        public List<HydBreakAnlyRtn> HydBreakAnly(string layerName, string dataNo)
        {
            // The result always has five groups, in order: 事故点, 阀门, 用户, 管段, 水源, or is empty when
            // the reply has the wrong shape.
            List<HydBreakAnlyRtn> retList = new List<HydBreakAnlyRtn>();
            PwBreakAnlyOper oper = new PwBreakAnlyOper();
            oper.mapName = m_serverName;
            oper.IP = m_clientIP;
            oper.opName = "GVP_HydCalcOper.BreakAnly";

            oper.strLayerName = layerName;
            oper.strNo = dataNo;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return retList;
            string recData = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(recData))
                return retList;
            // No RemoveEmptyEntries here, so an empty section still keeps its position and the
            // five indexes stay aligned. Example: "L:1###P:5,6#" has five parts, with parts 1, 2
            // and 4 empty.
            string[] recDataParts = recData.Split(new char[] { '#' });
            // Any count other than five returns an empty list.
            if (recDataParts.Length != 5)
                return retList;
            {
                HydBreakAnlyRtn anlyRtn = null;
                BreakAnlyRtnItem anlyRtnItem = null;
                //事故点
                anlyRtn = new HydBreakAnlyRtn();
                anlyRtnItem = new BreakAnlyRtnItem();
                anlyRtn.typeName = "事故点";
                // The accident section must be "layer:no"; without a ':' strJGD[1] is out of range
                // and the call throws.
                string[] strJGD = recDataParts[0].Split(new char[] { ':' });
                anlyRtnItem.layerName = strJGD[0];
                anlyRtnItem.dataNoList.Add(strJGD[1]);
                anlyRtn.dataList.Add(anlyRtnItem);
                retList.Add(anlyRtn);
            }

            {
                //阀门
                HydBreakAnlyRtn anlyRtn = null;
                BreakAnlyRtnItem anlyRtnItem = null;
                anlyRtn = new HydBreakAnlyRtn();
                anlyRtn.typeName = "阀门";
                // Each '|' entry is "layer:no,no,…"; an empty section yields one empty entry,
                // which the length check below skips, leaving this group with no items.
                string[] strVs = recDataParts[1].Split(new char[] { '|' });
                foreach (string strV in strVs)
                {
                    string[] strVParts = strV.Split(new char[] { ':' });
                    // Entries without exactly one ':' are skipped, so malformed parts don't stop
                    // the remaining groups.
                    if (strVParts.Length != 2)
                        continue;
                    anlyRtnItem = new BreakAnlyRtnItem();
                    anlyRtnItem.layerName = strVParts[0];
                    anlyRtnItem.dataNoList.AddRange(strVParts[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    anlyRtn.dataList.Add(anlyRtnItem);
                }
                retList.Add(anlyRtn);
            }
            {
                //用户
                HydBreakAnlyRtn anlyRtn = null;
                BreakAnlyRtnItem anlyRtnItem = null;
                anlyRtn = new HydBreakAnlyRtn();
                anlyRtn.typeName = "用户";
                // Same "layer:no,no" format as the valve section.
                string[] strUs = recDataParts[2].Split(new char[] { '|' });
                foreach (string strU in strUs)
                {
                    string[] strUParts = strU.Split(new char[] { ':' });
                    if (strUParts.Length != 2)
                        continue;
                    anlyRtnItem = new BreakAnlyRtnItem();
                    anlyRtnItem.layerName = strUParts[0];
                    anlyRtnItem.dataNoList.AddRange(strUParts[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    anlyRtn.dataList.Add(anlyRtnItem);
                }
                retList.Add(anlyRtn);
            }
            {
                //管段
                HydBreakAnlyRtn anlyRtn = null;
                BreakAnlyRtnItem anlyRtnItem = null;
                anlyRtn = new HydBreakAnlyRtn();
                anlyRtn.typeName = "管段";
                // Same "layer:no,no" format as the valve section.
                string[] strPs = recDataParts[3].Split(new char[] { '|' });
                foreach (string strP in strPs)
                {
                    string[] strPParts = strP.Split(new char[] { ':' });
                    if (strPParts.Length != 2)
                        continue;
                    anlyRtnItem = new BreakAnlyRtnItem();
                    anlyRtnItem.layerName = strPParts[0];
                    anlyRtnItem.dataNoList.AddRange(strPParts[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    anlyRtn.dataList.Add(anlyRtnItem);
                }
                retList.Add(anlyRtn);
            }
            {
                //水源
                HydBreakAnlyRtn anlyRtn = null;
                BreakAnlyRtnItem anlyRtnItem = null;
                anlyRtn = new HydBreakAnlyRtn();
                anlyRtn.typeName = "水源";
                // Same "layer:no,no" format as the valve section; this is the last of the five
                // parts.
                string[] strSs = recDataParts[4].Split(new char[] { '|' });
                foreach (string strS in strSs)
                {
                    string[] strSParts = strS.Split(new char[] { ':' });
                    if (strSParts.Length != 2)
                        continue;
                    anlyRtnItem = new BreakAnlyRtnItem();
                    anlyRtnItem.layerName = strSParts[0];
                    anlyRtnItem.dataNoList.AddRange(strSParts[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    anlyRtn.dataList.Add(anlyRtnItem);
                }
                retList.Add(anlyRtn);
            }

            return retList;
        }

        /// <summary>
        /// 水力计算
        /// </summary>
        /// <param name="day"></param>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <returns></returns>
        public bool HydCalcAnly(int day, int hour, int minute)
        {
            // Sends the day, hour and minute to run the calculation; only the result flag comes
            // back, not any computed values.
            PwHydAnlyOper oper = new PwHydAnlyOper();
            oper.mapName = m_serverName;
            oper.IP = m_clientIP;
            oper.opName = "GVP_HydCalcOper.HydCalcAnly";

            oper.nDay = day;
            oper.nHour = hour;
            oper.nMinute = minute;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return false;
            string recData = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(recData))
                return false;
            // True only for an exact "1" reply.
            if (recData == "1")
                return true;
            return false;
        }

        /// <summary>
        /// 水质扩散分析
        /// </summary>
        /// <param name="strNo"></param>
        /// <param name="hour"></param>
        /// <returns></returns>
        public List<SpreadAnlyRtn> QualitySpreadAnly(string strNo, int hour)
        {
            // Reply format: '|'-separated "time:no,no" entries. Example: "0:A,B|1:C" gives nTime 0
            // with [A, B] and nTime 1 with [C].
            List<SpreadAnlyRtn> retList = new List<SpreadAnlyRtn>();
            PwQualitySpreadAnlyOper oper = new PwQualitySpreadAnlyOper();
            oper.mapName = m_serverName;
            oper.IP = m_clientIP;
            oper.opName = "GVP_HydCalcOper.QualitySpreadAnly";

            oper.nHour = hour;
            oper.strNo = strNo;
            byte[] data = SocketOper2.Send(oper, m_ip, m_port, 1, 1800000, 1800000);
            if (data == null)
                return retList;
            string recData = Encoding.Default.GetString(data);
            if (string.IsNullOrEmpty(recData))
                return retList;
            // Empty entries are dropped, and entries without exactly one ':' are skipped below.
            string[] recDataParts = recData.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string recDataPart in recDataParts)
            {
                string[] recItemStrs = recDataPart.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (recItemStrs.Length != 2)
                    continue;
                SpreadAnlyRtn anlyRtn = new SpreadAnlyRtn();
                // A non-integer time throws FormatException and aborts the whole call.
                anlyRtn.nTime = Convert.ToInt32(recItemStrs[0]);
                string[] points = recItemStrs[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string point in points)
                    anlyRtn.dataNoList.Add(point);

                retList.Add(anlyRtn);
            }

            return retList;
        }

        /// <summary>
        /// Sends one coordinate string to the geoconv service and returns the first converted point
        /// as "x,y", or null when the parsed response is null or has no results.
        /// </summary>
        private string ConvertGS2000ToBai(string strXYCoor)
        {
            string retStr=string.Empty;
            System.Net.WebClient MyWebClient = new System.Net.WebClient();
            string strURL = string.Format("http://api.map.baidu.com/geoconv/v1/?coords={0}&from=1&to=5&ak=YOUR_BAIDU_AK", strXYCoor);
            System.IO.Stream CodeStream = MyWebClient.OpenRead(strURL);
            System.IO.StreamReader MyStreamReader = new System.IO.StreamReader(CodeStream);
            retStr=MyStreamReader.ReadToEnd();
            MyStreamReader.Close();
            CodeStream.Close();
            // The response JSON is mapped onto BDCoorRtn; only result[0] is used even if several
            // points were sent.
            BDCoorRtn bdCoorRtn = JsonConvert.DeserializeObject(retStr, typeof(BDCoorRtn)) as BDCoorRtn;
            if (bdCoorRtn == null)
                return null;
            else if (bdCoorRtn.result.Count < 1)
                return null;
            else
            {
                retStr = string.Format("{0},{1}", bdCoorRtn.result[0].x, bdCoorRtn.result[0].y);
                return retStr;
            }
        }

        /// <summary>
        /// Converts planar "X,Y" strings to service coordinates in two passes: a local inverse
        /// projection, then batched web requests. The output has one "x,y" per input only if every
        /// request succeeds and returns all its points in order.
        /// </summary>
        private List<string> ConvertGS2000ToBai(List<string> xyCoorList)
        {
             List<string> retList=new List<string>();
             List<string> tmpCoorList = new List<string>();
             string strXYCoor = string.Empty;

             #region 1-大地转经纬
             // nCount runs from 1, so every 100th point closes a batch; 250 points give batches of
             // 100, 100 and 50, so three requests.
             long nCount = 0;
            for (int i = 0; i < xyCoorList.Count; i++)
            {
                string strXYCoor1 = xyCoorList[i];
                string[] strXYParts = strXYCoor1.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                double X = Convert.ToDouble(strXYParts[0]);
                double Y = Convert.ToDouble(strXYParts[1]);
                double jd = 0;
                double wd = 0;
                // Adds 3,000,000 to Y before the inverse projection.
                Y = Y - (-3000000);
                // L0 is given in degrees and converted to radians, the unit the projection
                // routines use.
                double L0 = CityServer.Lawer.CivCoorTrans.supportClasses.CoorTransUtils.degree2rad(120.58333333333333);
                // Arguments go in as (Y, X); the outputs are latitude into wd and longitude into
                // jd, both in radians.
                CityServer.Lawer.CivCoorTrans.supportClasses.CoorTransUtils.GaussProjectBackward(CityServer.Lawer.CivCoorTrans.supportClasses.Ellipsoid.CGCS2000, Y, X, L0, out wd, out jd);
                jd = CityServer.Lawer.CivCoorTrans.supportClasses.CoorTransUtils.rad2degree(jd);
                wd = CityServer.Lawer.CivCoorTrans.supportClasses.CoorTransUtils.rad2degree(wd);

                nCount++;
                // The last point always closes a batch, so a partial final batch is sent too; a
                // batch's points are joined by ';' with no trailing separator.
                if (nCount % 100 == 0 || i == xyCoorList.Count - 1)
                {
                    strXYCoor += string.Format("{0},{1}", jd, wd);
                    tmpCoorList.Add(strXYCoor);
                    strXYCoor = string.Empty;
                }
                else
                {
                    strXYCoor += string.Format("{0},{1};",jd, wd);
                }
            }

             #endregion

             #region 2-转换并拼接
            // One HTTP request per batch, made one after another; results are appended in order,
            // which keeps the output aligned with the input.
            for (int j = 0; j < tmpCoorList.Count; j++)
            {
                System.Net.WebClient MyWebClient = new System.Net.WebClient();
                string strURL = string.Format("http://api.map.baidu.com/geoconv/v1/?coords={0}&from=1&to=5&ak=YOUR_BAIDU_AK", tmpCoorList[j]);
                System.IO.Stream CodeStream = MyWebClient.OpenRead(strURL);
                System.IO.StreamReader MyStreamReader = new System.IO.StreamReader(CodeStream);
                string strRtn = MyStreamReader.ReadToEnd();
                MyStreamReader.Close();
                CodeStream.Close();
                // A null deserialization or missing result list makes the foreach below throw.
                BDCoorRtn bdCoorRtn = JsonConvert.DeserializeObject(strRtn, typeof(BDCoorRtn)) as BDCoorRtn;
                foreach (XYCoor sj in bdCoorRtn.result)
                {
                    // A fixed offset is added to every converted x and y before it is formatted as
                    // "x,y".
                    sj.y = sj.y + 0.0101908932489; sj.x = sj.x + 0.00367546004797; string xpy = sj.x.ToString() + "," + sj.y.ToString(); //互空0.003675，0.010190
                    retList.Add(xpy);
                }
            } 
             #endregion

            return retList;
        }


        /// <summary>
        /// Runs data2.py under python.exe and returns whatever it writes to standard output, or the
        /// text read so far if an exception occurs.
        /// </summary>
        public string OptimalScheduling(string pyFileRoot, string INPPath)
        {
            string retStr=string.Empty;

            System.Diagnostics.Process unityProcess = new System.Diagnostics.Process();
            unityProcess.StartInfo.FileName = "python.exe";
            // The script path is pyFileRoot plus "data2.py", with quotes stripped and then wrapped
            // in one pair, so a path with spaces stays a single argument; pyFileRoot must end with
            // a separator.
            unityProcess.StartInfo.Arguments = "\"" + (pyFileRoot + "data2.py").Replace("\"", "") + "\"";
            unityProcess.StartInfo.UseShellExecute = false;
            unityProcess.StartInfo.RedirectStandardOutput = true;
            unityProcess.StartInfo.RedirectStandardInput = true;
            unityProcess.StartInfo.RedirectStandardError = true;
            unityProcess.StartInfo.StandardOutputEncoding = Encoding.UTF8;
            unityProcess.StartInfo.CreateNoWindow = false;//是否显示window命令行窗口
        
            try
            {
                unityProcess.Start();
                // Starts reading stderr in the background, so the script cannot block on a full
                // error pipe while stdout is read to the end.
                unityProcess.BeginErrorReadLine();
                retStr=unityProcess.StandardOutput.ReadToEnd();
            }
            catch (Exception)
            {

                  
            }
            finally
            {
                unityProcess.Close();             
            }
            return retStr;
        }

        /// <summary>
        /// Creates all tables through InitDataBaseTable and always returns true.
        /// </summary>
        public bool InitHydDataBase()
        {

            InitDataBaseTable initDB = new InitDataBaseTable();
            initDB.CreateAllTable();
            return true;
        }

        /// <summary>
        /// Field must be JSON for a List&lt;PlanType&gt;; a null list returns false. For the plan
        /// table, an insert is refused when a row already has the same 方案名称 and 创建人.
        /// </summary>
        public bool AddRecordToTypeTable(string TableName, string  Field)
        {
            InitDataBaseTable initDB = new InitDataBaseTable();
            // Deserializing invalid JSON throws from JsonConvert rather than returning false.
            List<PlanType> planType = JsonConvert.DeserializeObject(Field, typeof(List<PlanType>)) as List<PlanType>;
            if (planType == null)
                return false;
            string change_name = "";
            string change_fzmc="";
            // The plan table is recognized with or without the dbo. prefix.
            if (TableName == "方案信息" || TableName == "dbo.方案信息")
            {
                // Only the first PlanType's comma-separated names and values are searched, matched
                // by position; a name with no value at the same index throws.
                string[] FieldNAme = System.Text.RegularExpressions.Regex.Split(planType[0].FieldName, ",", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                string[] FieldValue = System.Text.RegularExpressions.Regex.Split(planType[0].FieldValue, ",", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                for (int j = 0; j < FieldNAme.Length; j++)
                {
                    if (FieldNAme[j] == "方案名称")
                    {
                        change_fzmc=FieldValue[j];
                    }
                    if (FieldNAme[j] == "创建人")
                    {
                        change_name = FieldValue[j];
                    }
                }
            }
            // Reads the table's existing rows, passing the string "null" as the sql argument, to
            // check for duplicates.
            DataTable dt = GetRecordFromDBTable(TableName, "null");
            for(int i = 0; i < dt.Rows.Count; i++){
                // Both name and creator must match for the insert to be refused.
                if(Convert.ToString(dt.Rows[i]["方案名称"])==change_fzmc&&Convert.ToString(dt.Rows[i]["创建人"])==change_name){
                    return false;
                    
                }
            }
            // Inserts all entries of planType into the named table.
            initDB.InsertValueToTypeTable(planType, TableName);
            return true;
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="sql"></param>
        public DataTable GetRecordFromDBTable(string TableName,string sql)
        {
            // A new InitDataBaseTable is made per call; no database object is kept on the client.
            InitDataBaseTable initDB=new InitDataBaseTable();
            return initDB.GetValueFromDBTable(TableName,sql);
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="sql"></param>
        public bool DeleteRecordFromDBTable(string TableName,string sql)
        {
            // Returns the helper's result unchanged.
            InitDataBaseTable initDB=new InitDataBaseTable();
           return  initDB.DeleteRecordFromDBTable(TableName,sql);
           
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="sql"></param>
        public bool UpdateRecordFromDBTable(string TableName, string SetValue, string sql)
        {
           // SetValue and sql are passed through unchanged, so they must already be in the form
           // the helper expects.
           InitDataBaseTable initDB = new InitDataBaseTable();
            return initDB.UpdateRecordFromDBTable(TableName,SetValue,sql);
            
        }
    
    }//End public class HydCalcClient : BaseClient
}//End namespace CityServer.Lawer.GISServerK9
