/*
 * Polls an external hotline service for follow-up (回访) results and writes them back to 户表报装工单表. It
 * also pushes eligible installation cases to that service as new hotline reports. GetHFInfo
 * selects orders that have a 热线编号 but no 回访时间, fetches each one's state through GetUrlResponse,
 * and collects one UPDATE per order to run as a single transaction at the end. ReportAll2HotLine
 * reads matching events, maps each 建议性质 through GetReflectContent, and sends each case via
 * Report2HotLine and POSTRequest. Both paths take the base address from the data dictionary entry
 * 热线地址 and report problems as returned text instead of throwing.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow.Module;
using GISInterface_LORROVEX;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 热线上报回访操作
    /// </summary>
    public partial class HotLineOper
    {

        /// <summary>
        /// Returns an empty string when it runs to the end, or the query error text or the
        /// missing-address message. Per-row failures are logged and skipped, so one bad response
        /// does not stop the remaining rows.
        /// </summary>
        internal static string GetHFInfo()
        {
            string errMsg = "";
            // Empty strings are treated like NULL on both columns, so an order with 热线编号 '' is
            // never polled and one with 回访时间 '' is polled again.
            string sql = "select * from 户表报装工单表 \r\n                            where (热线编号 is not null and 热线编号<>'')\r\n                            and (回访时间 is null or 回访时间='')";
            DataTable result = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (result == null)
            {
                return errMsg;
            }
            string url = WorkFlowSupport.getDataDictValue("热线地址");
            if (string.IsNullOrWhiteSpace(url))
            {
                return "热线地址未配置";
            }
            // Updates are collected here so that every successful row is written together in one
            // ExecuteTransation call after the loop.
            ArrayList transationSqls = new ArrayList();
            foreach (DataRow rw in result.Rows)
            {
                int id = DBTool.ToInt(rw["ID"]);
                string hotLineNo = DBTool.ToString(rw["热线编号"]);

                // The hotline number is appended unencoded as the last path segment after the
                // configured base address.
                string getHFUrl = url + "/external/GetHFState/" + hotLineNo;
                string urlResult = GetUrlResponse(getHFUrl);
                // GetUrlResponse returns "" on any exception or non-OK status, so every transport
                // failure ends up in this branch.
                if (string.IsNullOrWhiteSpace(urlResult))
                {
                    Logger.Append(DateTime.Now, "回访信息", "GetHFInfo", 0, "回访信息获取失败", getHFUrl, DBTool.GetClientIP());
                    continue;
                }
                HotLineHF rootData = JsonConvert.DeserializeObject(urlResult, typeof(HotLineHF)) as HotLineHF;
                if (rootData == null)
                {
                    Logger.Append(DateTime.Now, "回访信息", "GetHFInfo", 0, "回访信息获取失败", urlResult, DBTool.GetClientIP());
                    continue;
                }
                // Two levels are checked: the outer status must be 200 and the inner data.code
                // must be 0 before any data is used.
                if (rootData.status != 200)
                {
                    Logger.Append(DateTime.Now, "回访信息", "GetHFInfo", 0, "回访信息获取失败", "网络异常", DBTool.GetClientIP());
                    continue;
                }
                if (rootData.data.code != 0)//返回值不为0
                {
                    Logger.Append(DateTime.Now, "回访信息", "GetHFInfo", 0, "回访信息获取失败", rootData.data.msg, DBTool.GetClientIP());
                    continue;
                }

                List<HFInfo> hFInfos = rootData.data.data;
                // An empty list leaves the row unchanged, so its 回访时间 stays empty and it is
                // selected again on the next call.
                if (hFInfos == null || hFInfos.Count == 0)
                {
                    continue;
                }
                // Only the first follow-up record is written, even if the service returns several.
                HFInfo info = hFInfos[0];

                // Values are embedded as literals, each passed through ToSqlText, so a quote in a
                // comment such as it's becomes it''s. The id is an int from DBTool.ToInt.
                string transationSql = string.Format("update 户表报装工单表 \r\n                                      set 回访时间='{0}',回访形式='{1}'\r\n                                       ,回访意见='{2}',回访操作人='{3}'\r\n                                       where ID={4}",
                                        ToSqlText(info.hfTime), ToSqlText(info.hfMethod), ToSqlText(info.hfComment),
                                       ToSqlText(info.hfPerson), id);
                transationSqls.Add(transationSql);
            }

            if (transationSqls.Count > 0)
            {
                DataBaseHelper.ExecuteTransation(transationSqls);
            }
            return "";
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string ToSqlText(object value)
        {
            // Convert.ToString on a null object yields an empty string, so a missing field is
            // written as ''.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 获取URL响应数据
        /// </summary>
        /// <param name="url">源url</param>
        /// <returns></returns>
        public static string GetUrlResponse(string url)
        {

            // Any exception, including the WebException that GetResponse throws for 4xx and 5xx
            // replies, yields "", so callers only need a blank check.
            try
            {
                string responseStr = "";
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
                req.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko";
                req.Method = "GET";
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                // Any status other than 200, such as 204, also leaves responseStr empty.
                if (res.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader reader = new StreamReader(res.GetResponseStream()))
                    {
                        responseStr = reader.ReadToEnd();
                    }
                }
                return responseStr;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Serializes dataObject to JSON, sends it as a UTF-8 body, and returns the raw response
        /// text, or "" when anything throws.
        /// </summary>
        private static string POSTRequest(string url, object dataObject)
        {
            try
            {
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = "application/json";//请求类型

                string strJson = JsonConvert.SerializeObject(dataObject);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strJson);

                req.GetRequestStream().Write(bytes, 0, bytes.Length);
                string responseString = "";
                // The body is read without a status check because error statuses already throw out
                // of GetResponse into the catch.
                using (HttpWebResponse response = req.GetResponse() as HttpWebResponse)
                {
                    StreamReader sr = new StreamReader(response.GetResponseStream());
                    responseString = sr.ReadToEnd();
                }
                return responseString;
            }
            catch (System.Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// 上报到身的热线系统
        /// </summary>
        /// <param name="hotLineReport">报装系统上报的模型</param>
        /// <returns>json字符串 0："""" 成功，其他表示调用失败</returns>
        public static string Report2HotLine(HotLineReport hotLineReport, string caseNo)
        {
            string url = WorkFlowSupport.getDataDictValue("热线地址");
            if (string.IsNullOrWhiteSpace(url))
            {
                return "热线地址未配置";
            }
            // caseNo is appended as a path segment after the fixed /external/CreateEx/5/ route.
            string reportUrl = url + "/external/CreateEx/5/" + caseNo;

            // The service's reply is returned unparsed; a failed request yields "".
            return POSTRequest(reportUrl, hotLineReport);
        }
        /// <summary>解决已办件上报
        /// 针对解决已办件中上报
        /// </summary>
        /// <returns></returns>
        internal static string ReportAll2HotLine()
        {
            //查询出已办件上报中未上报的数据
            string sql = "select distinct T.* from [户表报装事件表] T join [工单历史操作记录表] T1 \r\n                           on T.工单编号=T1.工单编号\r\n                           where T.[热线编号] is null and (T.是否删除=0 or T.是否删除 is null)\r\n                           and [流程名称]='户表报装' and ( [节点名称]='施工' or [节点名称]='水表挂接')\r\n                           and [移交方向]=1 \r\n                           and  [建议性质] in ('新装(06)','按实结算(05)','一户一表(07)','迁移改造(08)','水表口径变更(09)')\r\n                            ";
            // A null table returns "", the same as a run in which nothing was reported.
            DataTable table = DataBaseHelper.ExecuteDataTable(sql);
            if (table == null)
            {
                return "";
            }
            // The response bodies from every report are concatenated with no separator, so a
            // failed POST adds nothing to the result.
            string returnValue = "";
            foreach (DataRow rw in table.Rows)
            {
                HotLineReport hotLineReport = new HotLineReport();
                string caseNo = DBTool.ToString(rw["工单编号"]);
                string linkPerson = DBTool.ToString(rw["联系人"]);
                // Rows without a contact person are skipped and are not reported in this run.
                if (string.IsNullOrWhiteSpace(linkPerson))
                {
                    continue;
                }
                // Rows whose 建议性质 has no mapping in GetReflectContent are skipped.
                string content = GetReflectContent(DBTool.ToString(rw["建议性质"]));
                if (string.IsNullOrWhiteSpace(content))
                {
                    continue;
                }
                hotLineReport.linkPerson = linkPerson;
                hotLineReport.linkTel = DBTool.ToString(rw["联系电话"]);
                hotLineReport.happenAddress = DBTool.ToString(rw["工程地址"]);
                // The category and the content are converted from display words to codes through
                // the ChangeTools dictionaries.
                hotLineReport.reflectType = ChangeTools.GetWordToCode("热线反映类别", "施工回访");
                hotLineReport.reflectContent = ChangeTools.GetWordToCode("热线反映内容", content);
                // For example, 申请号 A1 and 受理号 B2 give "申请号:A1;受理号:B2".
                hotLineReport.remark = "申请号:" + DBTool.ToString(rw["申请号"]) + ";受理号:" + DBTool.ToString(rw["受理号"]);
                hotLineReport.cardId = "";
                returnValue = returnValue + Report2HotLine(hotLineReport, caseNo);
            }
            return returnValue;
        }
        /// <summary>
        /// 根据用水性质，获取回访类型
        /// </summary>
        /// <param name="suguestType"></param>
        /// <returns></returns>
        public static string GetReflectContent(string suguestType)
        {
            string returnValue = "";
            switch (suguestType)
            {
                case "新装(06)":
                    returnValue = "新装回访";
                    break;
                case "按实结算(05)":
                    returnValue = "按实结算回访";
                    break;
                case "一户一表(07)":
                    returnValue = "一户一表回访";
                    break;
                case "迁移改造(08)":
                    returnValue = "迁移改造回访";
                    break;
                case "水表口径变更(09)":
                    returnValue = "水表口径变更回访";
                    break;
                default:
                    break;
            }
            return returnValue;
        }
    }
}
