/*
 * Backs the hydrant scan endpoints with direct SQL through DataBaseHelper. The report path reads a
 * URL-encoded form body and downloads each site photo into a per-day folder under the temp root.
 * It then resolves the fixed 小程序管理员 account and the scanned hydrant's ledger row, posts a 普查问题上报
 * event through FlowConfigOper, and on success writes a type 2 row to 小程序扫码记录表. The remaining
 * methods run read-only aggregates over that scan table, the event table, the hydrant ledger and
 * the patrol task tables, and map rows into small result objects. Caller text goes through SqlText
 * before being placed inside quoted SQL literals, and failures come back through errMsg and
 * statusCode out parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;
using System.Dynamic;
using System.IO;
using Newtonsoft.Json.Linq;
using Peldavia.Security.Core.UIHandler;
using TelnoDex;
using System.Collections.Specialized;
using System.Web;
using CityServer.LogManager;
using TelnoDex.Excel;
using System.Net;

namespace CityServer.MelriLio.DAL
{
    /// <summary>
    /// Has no fields, so nothing is shared between calls; each method issues its own queries and
    /// builds a fresh result.
    /// </summary>
    public class FireHydrantEWM
    {
        /// <summary>
        /// Returns a copy of obj with one extra string property. The object is serialized to JSON,
        /// parsed into a JObject, extended, then turned back into a dynamic JSON object.
        /// </summary>
        public static object objAdd(object obj, string key, string value)
        {
            // Only what Json.NET serializes survives this round trip, so the result carries the
            // serialized public members plus the new key and never keeps obj's original type.
            JObject jsonO = JObject.Parse(JsonConvert.SerializeObject(obj));
            // JObject.Add throws ArgumentException when a property with the same name already
            // exists, so key must not already appear in obj's serialized form.
            jsonO.Add(new JProperty(key, value));
            // DeserializeObject with no target type yields a JObject here, not an instance of
            // obj's class.
            return JsonConvert.DeserializeObject(jsonO.ToString());
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the text stays inside a '...' SQL literal; for example
            // a'b becomes a''b. Null stays null, and string concatenation then inserts it as an
            // empty literal.
            return value == null ? null : value.Replace("'", "''");
        }
 
        /// <summary>
        /// 消防栓普查事件上报
        /// </summary>
        /// <param name="requestData"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        public void FireHydrantEventReport(Stream requestData, out string errMsg, out string statusCode)
        {
            // Success is signalled by an empty errMsg and status 0000. Early returns and the catch
            // replace both, and on the normal path PostEventData overwrites them through its own
            // out parameters.
            errMsg = "";
            statusCode = "0000";
           Logger.Append(DateTime.Now, "扫码普查问题", "FireHydrantEventReport", 1, "事件上报", "开始", DBTool.GetClientIP());
         try
            {
  
                //输入流处理为NameValueCollection集合
                StreamReader reader = new StreamReader(requestData);
                // The whole body is read and decoded as URL-encoded key=value pairs, so fields
                // must arrive in that encoding; a key that is not sent reads back as null.
                NameValueCollection PostParam = HttpUtility.ParseQueryString(reader.ReadToEnd());

                //获取识别码
                string hydrantCode = PostParam["hydrantCode"];
                //获取现场图片路径
                string imgStr = "";
                //referURL接收服务器传来的URL
                string[] referURL = PostParam["现场图片"].Split('|');
                // Each '|'-separated URL is handled in turn, and a failure on a later one aborts
                // the report while files already saved for earlier URLs stay on disk. If the 现场图片
                // field is not sent, Split is called on null, and the catch turns that into
                // EX1001.
                for (int i = 0; i < referURL.Length; i++)
                {
                    // The file name is the text after the last '/', so any query string in the URL
                    // stays part of the name until the replacements below.
                    string[] aa = referURL[i].Split('/');
                    string filename = aa[aa.Length - 1];
                    if (filename.Contains("/"))
                    {
                        filename = filename.Replace("/", "0");
                    }
                    // Backslash, colon, ?, <, >, &, comma and = each become '0'. This keeps the
                    // name usable as a Windows file name and keeps commas out of the
                    // comma-separated imgStr; for example a.jpg?x=1 becomes a.jpg0x01.
                    if (filename.Contains("\\"))
                    {
                        filename = filename.Replace("\\", "0");
                    }
                    if (filename.Contains(":"))
                    {
                        filename = filename.Replace(":", "0");
                    }
                    if (filename.Contains("?"))
                    {
                        filename = filename.Replace("?", "0");
                    }
                    if (filename.Contains("<"))
                    {
                        filename = filename.Replace("<", "0");
                    }
                    if (filename.Contains(">"))
                    {
                        filename = filename.Replace(">", "0");
                    }
                    if (filename.Contains("&"))
                    {
                        filename = filename.Replace("&", "0");
                    }
                    if (filename.Contains(","))
                    {
                        filename = filename.Replace(",", "0");
                    }
                    if (filename.Contains("="))
                    {
                        filename = filename.Replace("=", "0");
                    }
                    if (filename.Length > 200)
                    {
                        filename = filename.Substring(0, 100);
                    }
                    // Builds the web-relative path stored in the event's 现场图片 column. Each path is
                    // followed by a comma, and the last comma is trimmed after the loop.
                    imgStr = imgStr + "/普查问题上报事件表/现场图片/" + DateTime.Now.ToString("yyyy-MM-dd") + "/" + filename + ",";
                    // The disk folder mirrors that relative path under AppHome.CityTemp and the
                    // solution name, with one folder per calendar day. CreateDirectory also
                    // creates any absent parent folders.
                    string savePath = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\普查问题上报事件表\\现场图片\\" + DateTime.Now.ToString("yyyy-MM-dd");
                    //看文件夹是否存在
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }
                    //生成本地图片绝对路径以相对路径
                    string imgUrl = savePath + "\\" + filename;
                    //读取网路图片
                    Uri imgUri;
                    // Only absolute http or https URLs are fetched. Anything else throws, and the
                    // catch reports it as EX1001 with the offending URL in the message.
                    if (!Uri.TryCreate(referURL[i], UriKind.Absolute, out imgUri) || (imgUri.Scheme != Uri.UriSchemeHttp && imgUri.Scheme != Uri.UriSchemeHttps))
                    {
                        throw new ArgumentException("现场图片地址无效:" + referURL[i]);
                    }
                    WebRequest wReq = WebRequest.Create(imgUri);
                    // GetResponse throws WebException for HTTP error statuses or unreachable
                    // hosts, which also ends in the EX1001 branch.
                    WebResponse wResp = wReq.GetResponse();
                    Stream inStream = wResp.GetResponseStream();
                    int bufferSize = 2048;
                    int readSize = 0;
                    byte[] buffer = new byte[bufferSize];
                    // The first 2048-byte chunk is read before the file is opened. The loop below
                    // keeps writing until Read returns 0 at end of stream, so an empty response
                    // still yields a zero-length file.
                    readSize = inStream.Read(buffer, 0, bufferSize);
                    // FileMode.Create replaces an existing file, so two photos with the same
                    // cleaned name on the same day leave only the later one.
                    FileStream fStream = new FileStream(imgUrl, FileMode.Create); //存储图片的路径
                    while (readSize > 0)
                    {
                        fStream.Write(buffer, 0, readSize);
                        readSize = inStream.Read(buffer, 0, bufferSize);
                    }
                    inStream.Close();
                    fStream.Close();
                    wResp.Close();
                }
                // Drops the trailing separator, so three photos give three paths joined by two
                // commas.
                imgStr = imgStr.TrimEnd(',');

                //先根据编号查询消防栓
                string err;
                // Reports are filed under the account named 小程序管理员. A query error returns CX1001
                // and an absent account returns CX1002 before any event is posted, although the
                // photos have already been downloaded by then.
                DataTable userDt = DataBaseHelper.ExecuteDataTable("select * from FLOW_USERS where 名称='小程序管理员'", out err);
                if (err != "")
                {
                    errMsg = "查询错误:" + err;
                    statusCode = "CX1001";
                    return;
                }
                if (userDt.Rows.Count == 0)
                {
                    errMsg = "名称为小程序管理员的用户不存在，请检查是否配置!";
                    statusCode = "CX1002";
                    return;
                }
                // The first matching account's 用户ID text is converted to int, and a non-numeric
                // value throws into the catch.
                int userId = Convert.ToInt32(userDt.Rows[0]["用户ID"].ToString());

                // The scanned code may be either the 消防栓识别码 or the 消防栓编号. When several ledger rows
                // match, the first row returned supplies the GIS fields.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from [消防栓台账表] where (消防栓识别码='" + SqlText(hydrantCode) + "' or 消防栓编号 = '" + SqlText(hydrantCode) + "')", out err);
                if (err != "")
                {
                    errMsg = "查询错误:" + err;
                    statusCode = "CX1003";
                    return;
                }

                // Rows[0] is read without a count check, so an unknown code throws
                // IndexOutOfRangeException and the report ends as EX1001.
                string gisCode = dt.Rows[0]["GIS编号"].ToString();
                string coordinate = dt.Rows[0]["坐标位置"].ToString();
                string gisLayer = dt.Rows[0]["GIS图层"].ToString();
                FlowConfigOper flowConfigOper = new FlowConfigOper();
                EventInfoPostParam eventInfoPostParam = new EventInfoPostParam();
                List<TableValue> tableValues = new List<TableValue>();
                // The same business code, table and event name are set both on the outer parameter
                // and on caseInfo. The statistics methods below read 普查问题上报事件表 by the 事件类型, 事件内容
                // and GIS图层 values filled in here.
                eventInfoPostParam.BizCode = "PC";
                eventInfoPostParam.TableName = "普查问题上报事件表";
                eventInfoPostParam.EventName = "普查问题上报";
                eventInfoPostParam.DataParam.caseInfo.BizCode = "PC";
                eventInfoPostParam.DataParam.caseInfo.EventMainTable = "普查问题上报事件表";
                eventInfoPostParam.DataParam.caseInfo.EventName = "普查问题上报";
                eventInfoPostParam.DataParam.caseInfo.Station = "";
                eventInfoPostParam.DataParam.caseInfo.UserID = userId;
                // Reporter department and name are fixed to the admin account.
                // GetJZManArriveAndFeedNum only counts reporters whose name contains 车组, so its
                // event counts leave these reports out.
                tableValues.Add(new TableValue("上报人部门", "平台管理员"));
                tableValues.Add(new TableValue("上报人名称", "小程序管理员"));
                tableValues.Add(new TableValue("上报时间", PostParam["上报时间"]));
                tableValues.Add(new TableValue("联系人", PostParam["联系人"]));
                tableValues.Add(new TableValue("联系电话", PostParam["联系电话"]));
                tableValues.Add(new TableValue("GIS图层", gisLayer));
                tableValues.Add(new TableValue("GIS编号", gisCode));
                // GetFaultDistribution and GetCensusTaskNumber filter on 事件类型 '消防栓'. GetFaultState
                // instead matches GIS图层 '市政消防栓', which is taken from the ledger row.
                tableValues.Add(new TableValue("事件类型", "消防栓"));
                tableValues.Add(new TableValue("事件内容", PostParam["事件内容"]));
                tableValues.Add(new TableValue("事件地址", PostParam["事件地址"]));
                tableValues.Add(new TableValue("事件描述", PostParam["事件描述"]));
                tableValues.Add(new TableValue("现场图片", imgStr));
                tableValues.Add(new TableValue("坐标位置", coordinate));
                eventInfoPostParam.DataParam.flowNodeMeta.Values.AddRange(tableValues);

                Logger.Append(DateTime.Now, "扫码普查问题", "FireHydrantEventReport", 1, "事件上报","参数" + JsonConvert.SerializeObject(eventInfoPostParam),  DBTool.GetClientIP());
                // PostEventData overwrites statusCode and errMsg, and its returned case id is only
                // logged.
                int caseId = flowConfigOper.PostEventData(eventInfoPostParam, out statusCode, out errMsg);
                Logger.Append(DateTime.Now, "扫码普查问题", "FireHydrantEventReport", 1, "事件上报", "上报返回信息:" + caseId+errMsg,  DBTool.GetClientIP());

                // Only a post that leaves errMsg empty adds a scan record. getHydrantRecordNum
                // counts type 2 rows as reports and type 1 rows as scans.
                if (errMsg == "")
                {
                    string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // recordTime is written as yyyy-MM-dd HH:mm:ss text, which is the value the
                    // date-range comparisons in getHydrantRecordNum compare against.
                    DataBaseHelper.ExecuteNonQuery("insert into 小程序扫码记录表 (recordTime,type,hydrantCode) values ('" + time + "',2,'" + SqlText(hydrantCode) + "')");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including download and parse failures, is logged and returned as
                // EX1001 with its message.
                Logger.Append(DateTime.Now, "扫码普查问题", "FireHydrantEventReport", 1, "事件上报", "程序异常:" + ex.Message, DBTool.GetClientIP());
                errMsg = "异常错误:" + ex.Message;
                statusCode = "EX1001";

            }
           
        }


        /// <summary>
        /// 消防栓扫码记录数
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public string getHydrantRecordNum(string dateFrom, string dateTo, out string errMsg, out string statusCode)
        {
            // On success statusCode stays empty here, unlike the 0000 default set by the report
            // method.
            errMsg = "";
            statusCode = "";
            try
            {
                string[] strings = new string[2];
                // Both bounds are inclusive. A dateTo given as a bare day leaves out records timed
                // later on that day, because time stamps after midnight compare greater than it.
                DataTable dtscan = DataBaseHelper.ExecuteDataTable("select COUNT(*) as 数量 from 小程序扫码记录表 where recordTime>='" + SqlText(dateFrom) + "' and recordTime<='" + SqlText(dateTo) + "' and type=1");
                strings[0] = dtscan.Rows[0]["数量"].ToString();
                DataTable dtevent = DataBaseHelper.ExecuteDataTable("select COUNT(*) as 数量 from 小程序扫码记录表 where recordTime>='" + SqlText(dateFrom) + "' and recordTime<='" + SqlText(dateTo) + "' and type=2");
                strings[1] = dtevent.Rows[0]["数量"].ToString();
                // Returns the two counts as scans then reports; for example 7 type 1 rows and 13
                // type 2 rows give "7,13".
                return string.Join(",", strings);
            }
            catch (Exception ex)
            {
                // Any failure, including a query that yields no table, returns an empty string
                // with EX1001.
                errMsg = ex.Message;
                statusCode = "EX1001";
                return "";
            }
        }

        /// <summary>
        /// 根据时间获取消防栓故障类型分布
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<FieldAndNumber> GetFaultDistribution(string dateFrom, string dateTo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "";
            List<FieldAndNumber> fieldAndNumber = new List<FieldAndNumber>();
            // Groups undeleted hydrant events in the inclusive range by 事件内容. count(事件内容) skips
            // nulls, so events with no 事件内容 form one group whose count is 0. There is no
            // try/catch, so an exception here reaches the caller.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("SELECT 事件内容,count(事件内容) as 次数 FROM 普查问题上报事件表 where (是否删除=0 or 是否删除 is null) and 事件类型 = '消防栓' and 上报时间 >= '{0}' and 上报时间 <= '{1}' GROUP BY 事件内容", SqlText(dateFrom), SqlText(dateTo)), out errMsg);
            // A failed query returns null with CX1001, while a range with no events returns an
            // empty list.
            if (dt == null || errMsg != "")
            {
                errMsg = "查询错误:" + errMsg;
                statusCode = "CX1001";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                FieldAndNumber faultDistribution = new FieldAndNumber();
                faultDistribution.field = DBTool.ToString(dr["事件内容"]);
                faultDistribution.number = DBTool.ToInt(dr["次数"]);
                fieldAndNumber.Add(faultDistribution);
            }
            return fieldAndNumber;
        }

        /// <summary>
        /// 全部分布
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllDistribution()
        {
            List<string> ss = new List<string>();
            return ss;
        }
        /// <summary>
        /// 根据时间获取消防栓故障状态数量
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<FieldAndNumber> GetFaultState(string dateFrom, string dateTo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "";

            List<FieldAndNumber> stateNumbers = new List<FieldAndNumber>();
            // Selects by GIS图层 rather than 事件类型, and only the three listed states. A state with no
            // events in range is absent from the list rather than present with 0.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("SELECT 事件状态,count(事件状态) as 次数 FROM 普查问题上报事件表 where (是否删除=0 or 是否删除 is null) and GIS图层 = '市政消防栓' "+
                " and 事件状态 in ('处理中','已处理','待处理') and 上报时间 >= '{0}' and 上报时间 <= '{1}' GROUP BY 事件状态",SqlText(dateFrom),SqlText(dateTo)), out errMsg);
            if (dt == null || errMsg != "")
            {
                errMsg = "查询错误:" + errMsg;
                statusCode = "CX1001";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                FieldAndNumber stateNumber = new FieldAndNumber();
                stateNumber.field = DBTool.ToString(dr["事件状态"]);
                stateNumber.number = DBTool.ToInt(dr["次数"]);
                stateNumbers.Add(stateNumber);

            }
            return stateNumbers;
        }
        /// <summary>
        /// 获取消防栓普查任务数量统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<CensusTaskNumber> GetCensusTaskNumber(string dateFrom, string dateTo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "";
            List<CensusTaskNumber> censusTaskNumbers = new List<CensusTaskNumber>();
            // The inner query turns 上报时间 into a yyyy-MM month key with CONVERT style 120, and the
            // range is applied to that key as text, so dateFrom and dateTo should be month
            // strings. A dateFrom written as a full day excludes its own month, because the
            // shorter month key sorts before it. Each output row is one month and state pair.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select A.*,count(*) 次数 from (SELECT 事件状态, CONVERT(char(7),上报时间,120) 月份 FROM [JNWater].[dbo].[普查问题上报事件表] where(是否删除= 0 or 是否删除 is null) and 事件类型 = '消防栓' and 事件状态 in ('已处理','处理中','待处理')) A where A.月份 >= '{0}' and A.月份 <= '{1}' Group by A.月份, A.事件状态", SqlText(dateFrom), SqlText(dateTo)), out errMsg);
            if (dt == null || errMsg != "")
            {
                errMsg = "查询错误:" + errMsg;
                statusCode = "CX1001";
                return null;
            }
            // Rows map one to one, so a month with no events in a given state produces no entry.
            foreach (DataRow dr in dt.Rows)
            {
                CensusTaskNumber number = new CensusTaskNumber();
                number.state = DBTool.ToString(dr["事件状态"]);
                number.month = DBTool.ToString(dr["月份"]);
                number.number = DBTool.ToInt(dr["次数"]);
                censusTaskNumbers.Add(number);
            }
            return censusTaskNumbers;
        }


        /// <summary>
        /// 获取消防栓故障和正常数量
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<FaultNormal> getHydrantFaultAndNormalNum( out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "";
            List<FaultNormal> faultNormals = new List<FaultNormal>();
            try
            {
                // On success the list always holds this single object.
                FaultNormal fault = new FaultNormal();
                //故障数量
                DataTable dt = DataBaseHelper.ExecuteDataTable("select count(distinct GIS编号) as 数量 from 普查问题上报事件表 where (是否删除 is  null or 是否删除 <> '1') and GIS图层='市政消防栓' and (事件状态='待处理' or 事件状态='处理中')", out errMsg);

                // A hydrant counts as faulty when its GIS编号 on the 市政消防栓 layer has an undeleted
                // event that is still 待处理 or 处理中. Repeated reports on one hydrant count once.
                fault.故障数量 = DBTool.ToInt(dt.Rows[0]["数量"]);
                //正常数量
                DataTable dt2 = DataBaseHelper.ExecuteDataTable("select  count(distinct  GIS编号) as 数量 from 消防栓台账表 where GIS编号 is not null", out errMsg);
                // Normal is the ledger's distinct non-null GIS编号 count minus the faulty count; for
                // example 500 ledger hydrants with 20 open ones give 480. A faulty code that is
                // not in the ledger still lowers the result.
                fault.正常数量 = DBTool.ToInt(dt2.Rows[0]["数量"]) - fault.故障数量 ;
                faultNormals.Add(fault);
                // errMsg here holds the value left by the ledger query. A non-empty value discards
                // the list and returns null with CX1001.
                if (errMsg == "")
                {
                    return faultNormals;
                }
                else
                {
                    statusCode = "CX1001";
                    errMsg = "查询出错:" + errMsg;
                    return null;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                statusCode = "EX1001";
                return null;
            }
        }

   

        /// <summary>
        /// 根据时间获取巡查员到位和反馈数量统计字段：到位反馈事件（全是数字）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public List<ArriveAndFeedModal> GetJZManArriveAndFeedNum(string dateFrom, string dateTo)
        {
            List<ArriveAndFeedModal> arriveAndFeedNum = new List<ArriveAndFeedModal>();
            // A day is widened to its full span: a dateFrom of D becomes 'D 00:00:00' and a dateTo
            // of D becomes 'D 23:59:59'. Blank input becomes an empty bound.
            string dFrom = string.IsNullOrWhiteSpace(dateFrom) ? "" : SqlText(dateFrom) + " 00:00:00";
            string dTo = string.IsNullOrWhiteSpace(dateTo) ? "" : SqlText(dateTo) + " 23:59:59";
            //先获取所有到位数量
            string[] userNames = { "1车组", "2车组", "3车组", "4车组" };
            // Three grouped counts are stacked with union all and tagged by type. Two of them come
            // from sent, existing tasks that ended inside the range, counting 市政消防栓 patrol points
            // each crew reached (arrive) or gave feedback on (feed). The third counts undeleted
            // event reports the crew filed (event). All three keep only names containing 车组 and
            // use exclusive bounds.
            DataTable dt = DataBaseHelper.ExecuteDataTable(" select count(ID) as num,userName,'arrive' as type from  (select B.*,C.名称 as userName from [CIV_PATROL_TASK] A join CIV_PATROL_TASK_POINT B on A.ID  = B.TaskID\r\n                              join flow_users C on B.ArriveMan = C.用户ID where A.endTime > '" + dFrom + "' and A.EndTime < '" + dTo + "' and A.IsExist = 1 and A.IsSend = 1 and B.IsArrive = 1 and C.名称 like '%车组%' and B.GisLayer = '市政消防栓') t\r\n                              group by userName\r\n                              union all\r\n                               select count(ID) as num,userName,'feed' as type from  (select B.*,C.名称 as userName from [CIV_PATROL_TASK] A join CIV_PATROL_TASK_POINT B on A.ID  = B.TaskID\r\n                              join flow_users C on B.ArriveMan = C.用户ID where A.endTime > '" + dFrom + "' and A.EndTime < '" + dTo + "' and A.IsExist = 1 and A.IsSend = 1 and B.IsFeedback = 1 and C.名称 like '%车组%' and B.GisLayer = '市政消防栓') t\r\n                              group by userName\r\n                              union all \r\n                              select count(ID) as num,上报人名称 as userName,'event' as type from 普查问题上报事件表 where (是否删除 is  null or 是否删除 <> '1')\r\n                                and 上报时间 > '" + dFrom + "' and 上报时间 < '" + dTo + "' and 上报人名称 like '%车组%' and GIS图层 like '%市政消防栓%'  group by 上报人名称");
            
            // The result always has one entry per fixed crew name, in this order, even when the
            // query returns nothing for that crew.
            for (int i = 0; i < userNames.Length; i++)
            {
                ArriveAndFeedModal andFeedNum = new ArriveAndFeedModal();
                andFeedNum.name = userNames[i];
                // Rows are picked with a substring match on userName, so every user whose name
                // contains the crew name is gathered into that crew's entry.
                DataRow[] drArrive = dt.Select("userName like '%" + userNames[i] +"%'");
                for (int j = 0; j < drArrive.Length; j++)
                {
                    if (DBTool.ToString(drArrive[j]["type"]) == "arrive")
                    {
                        // When several matching rows share a type, each assignment replaces the
                        // previous one, so the last row read supplies the count.
                        andFeedNum.arriveNum =  DBTool.ToInt(drArrive[j]["num"]);
                    }
                    if (DBTool.ToString(drArrive[j]["type"]) == "feed")
                    {
                        andFeedNum.feedNum = DBTool.ToInt(drArrive[j]["num"]);
                    }
                    if (DBTool.ToString(drArrive[j]["type"]) == "event")
                    {
                        andFeedNum.eventNum = DBTool.ToInt(drArrive[j]["num"]);
                    }
                }
                arriveAndFeedNum.Add(andFeedNum);
            }
            return arriveAndFeedNum;
        }

    }
}
