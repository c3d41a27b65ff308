/*
 * Builds one page of the case overview list. A filter SQL from EventMethod is run on two threads,
 * once for the total count and once, wrapped in a paging query, for the rows; both threads fill
 * one shared CaseThreadMethod object. After both joins, each row becomes a CaseItemNew, with
 * per-row lookups for summaries, overtime, delay requests, read time and export eligibility.
 * GetReadCaseTime finds when a case node was received, and EscapeSql doubles single quotes for the
 * string-built SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using TelnoDex;
using System.Web.Configuration;
using CityWorkFlow.Module;
// using MelveTec.WorkFlow.Module; (no part declares it)
// using MelveTec.WorkFlow; (no part declares it)
// using MelveTec.WorkFlowTools; (no part declares it)
using Robot;
using System.Threading;
// using Peldavia_MapGISCitySvr_Realtime; (no part declares it)
// using Peldavia_MapGISCitySvr_DevModel; (no part declares it)
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.BravaFen.DAL
{
    public class EventManageOper
    {
        /// <summary>
        /// Returns null with statusCode 1004 when the data query yields no table. Otherwise
        /// statusCode stays 0000 and totalNum holds the unpaged count, which can exceed the number
        /// of returned items.
        /// </summary>
        public List<CaseItemNew> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
    string sysType,  string eventType, string businessType, string operType, string station, string eventState,
    string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState,
    string userId, string reporDateFrom, string reporDateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItemNew> result = new List<CaseItemNew>();

            var sqlCount = TelnoDex.EventMethod.GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType,
    station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo);
            //获取记录数
            CaseThreadMethod cStruct = new CaseThreadMethod();
            // The count query is stored on the shared object before the local variable is reused
            // for the paged SQL, so the count thread keeps the unpaged text.
            cStruct.sqlCount = sqlCount;
            Thread thread = new Thread(cStruct.GetRecordCount);
            thread.Start(cStruct);

            //获取数据
            //执行分页查询sql
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row bounds for the page: pageSize 10 and pageIndex 3 give start 21 and end 31,
                // and page 1 gives 1 and 11. Without a positive size, a positive index and a sort
                // field, the unpaged SQL is used and every matching row comes back.
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * (pageIndex) + 1;
                sqlCount = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCount, sortFields, start, end, direction == "desc");
            }
            cStruct.sqlDt = sqlCount;
            Thread dataThread = new Thread(cStruct.GetDataTable);
            dataThread.Start(cStruct);
            // Both joins must finish before count and dt are read, because the two threads write
            // those values into cStruct.
            thread.Join();
            dataThread.Join();
            totalNum = cStruct.count;

            var dt = cStruct.dt;
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }



            // Case numbers of the whole page are collected first, so delay requests come from one
            // ApplyDelayQuery call and are filtered per row below.
            var ids = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();

            var delayInfos = EventMethod.ApplyDelayQuery(ids);


            // Caches summary field names by event name, so rows of the same event call
            // GetSummaryFieldName only once; the business type of the first row with that name
            // decides the cached entry.
            Dictionary<string, List<string>> dicSummaryFieldName = new Dictionary<string, List<string>>();
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                DataRow row = dt.Rows[r];
                CaseItemNew item = new CaseItemNew();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                // 关注 is read only when a user ID is given; otherwise IsFav keeps its default.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);

                item.BusinessType = DBTool.ToString(row["业务类型"]);

                //判断工单的当前状态
                item.caseState = DBTool.ToString(row["工单当前状态"]);

                List<string> summaryFields = new List<string>();
                if (!dicSummaryFieldName.ContainsKey(item.EventName))
                {
                    summaryFields = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName,"");
                    dicSummaryFieldName.Add(item.EventName, summaryFields);
                }
                else
                {
                    summaryFields = dicSummaryFieldName[item.EventName];
                }

                // The first summary entry is a comma-separated label list, and label i belongs to
                // column 摘要i of the row; blank columns are skipped. Example: labels 地址,描述 with 摘要0
                // = A and 摘要1 blank give Summary "A — " and SummaryDetail "地址：A&emsp;".
                string[] otherFieldsNames = summaryFields[0].Split(',');
                for (int i = 0; i < otherFieldsNames.Length; i++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[r]["摘要" + i].ToString()))
                    {
                        item.Summary += dt.Rows[r]["摘要" + i].ToString() + " — ";
                        item.SummaryDetail += otherFieldsNames[i] + "：" + dt.Rows[r]["摘要" + i].ToString() + "&emsp;";

                    }

                }
                //检测并去除最后的 —和 &emsp;

                int index = item.SummaryDetail.Trim().LastIndexOf('&');
                // The trailing separators are cut off. In "地址：A&emsp;" the last '&' starts the
                // six-character &emsp;, so it is removed. "A —" loses its final dash, leaving
                // "地址：A" and "A". A '&' or dash that is not at the very end stays.
                if (index >= 0)
                {
                    //末尾是“&emsp;”
                    if (item.SummaryDetail.Trim().Substring(index).Length == 6)
                    {
                        //去除
                        item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                    }
                }

                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0)
                {
                    //最后几位是空格，说明他是最后的“—”
                    if (item.Summary.Trim().Substring(index).Length == 1)
                    {
                        //去除
                        item.Summary = item.Summary.Remove(index).Trim();
                    }
                }


                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // OverTimeQuery returns the overtime flag in element 0 and its description in
                // element 1.
                var isOverTimes = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = isOverTimes[0];
                item.OverTimeInfo = isOverTimes[1];

                item.delayInfo = delayInfos.Where(d => d.caseNo == item.CaseNo).ToList();
                // IsApplyDelay is 1 when at least one delay request matches this case number.
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                
                // Called without a user ID, so the time can come from any operator's record on
                // this node.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName);

                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                //是否需要导出维护单
                if (item.ActiveName == "排水户勘察" || item.ActiveName == "队长确认" || item.ActiveName == "日常工作" || item.ActiveName == "审核结案")
                {
                    // Only the four listed node names can be exported. For them, IsExport is 1
                    // when the case's 现场勘查 value in 维修处理工单表 is non-empty; every other node gets 0.
                    string sql = "select 现场勘查 from 维修处理工单表 where 工单编号 = '" + EscapeSql(item.CaseNo) + "'";
                    string xcky = DBTool.ToString( DatabaseHelper.Instance.ExecuteScalar(sql));
                    item.IsExport = string.IsNullOrEmpty(xcky) ? "0" : "1";
                }
                else {
                    item.IsExport = "0";
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Returns the 操作时间 of one history record with 移交方向 0 for the case and node, or an empty
        /// string when there is none. A non-blank userID is first turned into a user name, which
        /// narrows the match by 操作人名称.
        /// </summary>
        public string GetReadCaseTime(string caseNo, string nodeName = "",string userID = "")
        {
            string readPerson = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                readPerson = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }

            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", EscapeSql(caseNo), EscapeSql(nodeName));
            // If the ID resolves to no name, the operator filter is dropped and any operator's
            // record can match.
            if (!string.IsNullOrWhiteSpace(readPerson))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", EscapeSql(readPerson));
            }
            var time = Robot.DatabaseHelper.Instance.ExecuteScalar(sql);
            if (time == null)
            {
                return "";
            }
            return DBTool.ToDateString(time);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; null is returned
        /// unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
