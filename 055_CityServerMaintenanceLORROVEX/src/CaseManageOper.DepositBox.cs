/*
 * Builds the list models for two case views and updates operator details on history records. The
 * deposit-box query and the project query follow the same path. A helper builds the filter SQL.
 * The total row count is taken from it. The SQL is wrapped for paging, executed into a DataTable,
 * and each row is mapped into a model. Per row, a summary is assembled from the numbered 摘要
 * columns, and overtime and read-time details are looked up. Summary field names are cached per
 * event name, but only for the length of one call. The project query runs the count and page
 * queries on two threads that share one CaseThreadMethod instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using TelnoDex;
using CityServer.Lawer;
//using RalveNia.DAL.PRINOTO.DAL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.Common;
using Robot;
using System.Threading;
//using RalveNia.DAL.PRINOTO.Model;
//using RalveNia.DAL.PRINOTO.DataAccess;
using CityServer.Maintenance.LORROVEX.Model;
using CityServer.Maintenance.LORROVEX.Model.ProjectModel;

namespace CityServer.Maintenance.LORROVEX
{
    public partial class CaseManageOper
    {
        #region 沉淀箱

        /// <summary>
        /// 获取沉淀箱视图事件(分页)
        /// </summary>
        /// <param name="businessType">业务类型</param>
        /// <param name="station">处理站点</param>
        /// <param name="projectState">事件状态</param>
        /// <param name="depositMan">沉淀人</param>
        /// <param name="eventInfo">模糊匹配事件名</param>
        /// <param name="dateFrom">沉淀时间从</param>
        /// <param name="dateTo">沉淀时间到</param>
        /// <returns></returns>
        public List<TelnoDex.ProjectItem> GetCaseDepositBoxWithPagingForGL(
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string businessType,
            string station,
            string projectState,
            string depositMan,
            string eventInfo,
            string dateFrom,
            string dateTo,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            // The out values are set before any return, so callers always receive defined values;
            // "0000" means success.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            var items = new List<TelnoDex.ProjectItem>();

            // The unpaged filter query is built once. It drives the total count as it stands, and
            // it is wrapped only afterwards for the page.
            string sql = GetCaseDepositBoxSql(businessType, station, projectState,
                            depositMan, eventInfo, dateFrom, dateTo);

            // The count covers every matching row, not just the requested page.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            // Paging is applied only when page size, page index and sort fields are all supplied;
            // otherwise the full result is read.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageIndex 3 give start 41 and end 61. Descending order
                // is requested only when direction is exactly "desc".
                var start = pageSize * (pageIndex - 1) + 1;
                var end = pageSize * pageIndex + 1;

                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            // On a failed query the method returns null rather than an empty list, with statusCode
            // 1004 and the prefixed message.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            bool keyExist = false;

            //摘要字段信息（key：事件名称  value：摘要字段名称、字段注释信息）
            var dicEventSummaryField = new Dictionary<string, List<string>>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var dr = dt.Rows[i];
                //组装对象
                var item = new TelnoDex.ProjectItem();

                // Fields are read by their Chinese column names. A column missing from the result
                // makes the DataRow indexer throw.
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                // The flow map is fetched separately for every row by case number and stored as a
                // comma-joined string.
                item.FlowMap = string.Join(",", FlowConfigOper.FetchFlowMap(item.CaseNo, out keyExist).ToArray());
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                item.ProjectName = DBTool.ToString(dr["工程名称"]);
                item.StepID = DBTool.ToString(dr["ID0"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                // Items in this view always start with NextNodeID "0".
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(dr["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);

                List<string> tempLs = new List<string>();
                // GetSummaryFieldName runs once per distinct event name in this call. Later rows
                // with the same event reuse the cached list. Only its first element is used, as a
                // comma-separated list of field labels.
                if (!dicEventSummaryField.ContainsKey(item.EventName))
                {
                    //配置字段
                    tempLs = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dicEventSummaryField.Add(item.EventName, tempLs);
                }
                else
                {
                    tempLs = dicEventSummaryField[item.EventName];
                }

                //摘要内容
                string[] arrFields = tempLs[0].Split(',');

                // Label j is paired with column "摘要j", and empty values are skipped. Example:
                // labels "地址,面积" with 摘要0 = "A" and an empty 摘要1 give Summary "A — " and
                // SummaryDetail "地址：A&emsp;".
                for (int j = 0; j < arrFields.Length; j++)
                {
                    string summaryValue = dt.Rows[i]["摘要" + j].ToString();

                    if (string.IsNullOrWhiteSpace(summaryValue))
                        continue;

                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                    item.SummaryDetail += arrFields[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                // This strips the trailing separator. "&emsp;" is six characters, so when the last
                // '&' begins a six-character tail, that tail is cut: "地址：A&emsp;" becomes "地址：A".
                int inx = item.SummaryDetail.Trim().LastIndexOf('&');

                if (inx >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(inx).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(inx).Trim();
                    }
                }
                // After Trim the summary ends in "—", so the tail from the last dash has length 1.
                // Example: "A — B — " becomes "A — B".
                inx = item.Summary.Trim().LastIndexOf('—');
                if (inx >= 0)
                {
                    if (item.Summary.Trim().Substring(inx).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(inx).Trim();
                    }
                }

                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);

                // OverTimeQuery is called per row with the event code and current node. Element 0
                // becomes the overtime flag and element 1 the overtime text.
                List<string> overTimeList = EventMethod.OverTimeQuery(item.EventCode, item.ActiveName);
                item.IsOverTime = overTimeList[0];
                item.OverTimeInfo = overTimeList[1];

                //历史记录查询
                EventManageOper obj2 = new EventManageOper();
                // A fresh EventManageOper is created for each row to read when this case was read
                // at its current node.
                item.ReadCaseTime = obj2.GetReadCaseTime(item.CaseNo, item.ActiveName, "");

                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);

                item.IsReport = DBTool.ToString(dr["是否上报"]);

                // The deposit person, time, opinion and state are the columns that set this view
                // apart from the general project view.
                item.DepositMan = DBTool.ToString(dr["沉淀人"]);
                item.DepositTime = DBTool.ToDateString(dr["沉淀时间"]);
                item.DepositOpinion = DBTool.ToString(dr["沉淀意见"]);
                item.DepositState = DBTool.ToString(dr["状态"]);


                items.Add(item);
            }

            return items;

        }

        #endregion

        /// <summary>
        /// Sets the operator name and department on every history record matching the case, flow
        /// and node. It returns the number of rows affected.
        /// </summary>
        public int UpdCaseOperateTable(string CaseNo, string FlowName, string NodeName, string userName, string userDept, out string statusCode, out string errMsg)
        {

            errMsg = "";
            statusCode = "0000";

            // Null inputs become empty strings, and single quotes are doubled before each value is
            // placed inside a quoted literal.
            string strSql = @"update 工单历史操作记录表 set 操作人名称 = '" + (userName ?? "").Replace("'", "''") + "',操作人部门 = '" + (userDept ?? "").Replace("'", "''") + "' \r\n";

            strSql += @"                                    where 工单编号 = '" + (CaseNo ?? "").Replace("'", "''") + "' and 流程名称 = '" + (FlowName ?? "").Replace("'", "''") + "' and 节点名称 = '" + (NodeName ?? "").Replace("'", "''") + "'";

            int iResult = DataBaseHelper.ExecuteNonQuery(strSql, out errMsg);

            // Both a database error and zero matched rows give statusCode 1001. A case with no
            // matching history row therefore counts as a failure.
            if (errMsg != "")
            {
                statusCode = "1001";
            }
            else if (iResult <= 0)
            {
                statusCode = "1001";
                errMsg = "修改历史操作记录失败";
            }

            return iResult;
        }



        /// <summary>
        /// 获取项目视图事件(分页)
        /// </summary>
        /// <returns>项目列表</returns>
        public List<ProjectModel> GetProjectQueryviewBoxWithPaging(
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string sysType,
            string eventType,
            string businessType,
            string operType,
            string station,
            string eventState,
            string eventInfo,
            string dateFrom,
            string dateTo,
            string flowName,
            string flowNodeName,
            string caseState,
            string userId,
            string projectinfo,
            string designer,
            string natures,
            string branchCore,
            string waterMeterInfo,
            string constructionTeam,
            string userInfo,
            string applydateFrom,
            string applydateTo,
            string enddateFrom,
            string enddateTo,
            out int totalNum,
            out string statusCode,
            out string errMsg)
        {
            // Same out-value defaults as the deposit-box query.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            var items = new List<ProjectModel>();
            // The argument order passed to GetCaseOverviewBoxSqlV2 differs from this method's
            // parameter order. It must be kept in step with that helper's own signature.
            string sqlCount = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, enddateFrom, enddateTo, waterMeterInfo, userInfo, applydateFrom, applydateTo, projectinfo, designer, natures, branchCore, constructionTeam);
            // An empty filter SQL ends the call early with an empty list and status "0000".
            if (string.IsNullOrEmpty(sqlCount))
            {
                return items;
            }
            // The shared CaseThreadMethod carries both SQL strings in and the count and table out.
            CaseThreadMethod caseThreadMethod = new CaseThreadMethod();
            caseThreadMethod.sqlCount = sqlCount;

            string sql = sqlCount;
            // The paging rule matches the deposit-box query. Example: pageSize 10 and pageIndex 2
            // give start 11 and end 21.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                var start = pageSize * (pageIndex - 1) + 1;
                var end = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }

            caseThreadMethod.sqlDt = sql;
            // The count and the page query run concurrently on two threads.
            Thread threadCount = new Thread(new ParameterizedThreadStart(caseThreadMethod.GetRecordCount));
            //开启线程
            threadCount.Start(caseThreadMethod);
            Thread threadDt = new Thread(new ParameterizedThreadStart(caseThreadMethod.GetDataTable));
            //开启线程
            threadDt.Start(caseThreadMethod);

            //等待线程执行完毕
            threadCount.Join();
            // Both Joins must finish before count and dt are read; otherwise the shared results
            // could still be unset.
            threadDt.Join();

            totalNum = caseThreadMethod.count;
            DataTable dt = caseThreadMethod.dt;
            // The failure branch logs the final SQL through AppUtil.WriteLog and returns null.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                AppUtil.WriteLog(sql);
                return null;
            }

            //工单信息
            List<string> gdLs = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            //查询事件延期表
            List<DelayInfo> delayLs = EventMethod.ApplyDelayQuery(gdLs);

            //摘要字段信息（key：事件名称  value：摘要字段名称、字段注释信息）
            var dicEventSummaryField = new Dictionary<string, List<string>>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var dr = dt.Rows[i];
                //组装对象


                var item = new ProjectModel();

                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                item.StepID = DBTool.ToString(dr["ID0"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                // The 关注 column is read only when userId is given; otherwise IsFav keeps its
                // default.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(dr["关注"]);
                }
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(dr["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);
                item.caseState = DBTool.ToString(dr["工单当前状态"]);
                item.SQH = DBTool.ToString(dr["申请号"]);
                item.SLH = DBTool.ToString(dr["受理号"]);
                item.JYXZ = DBTool.ToString(dr["建议性质"]);
                item.GCMC = DBTool.ToString(dr["工程名称"]);
                item.GCDZ = DBTool.ToString(dr["工程地址"]);
                item.LXR = DBTool.ToString(dr["联系人"]);
                item.LXDH = DBTool.ToString(dr["联系电话"]);
                item.KCSJR = DBTool.ToString(dr["设计人姓名"]);
                // IsOver "1" or "2" maps to completed, "3" to suspended and "4" to cancelled. Any
                // other value, including an empty one, maps to in progress.
                if(item.IsOver == "1" || item.IsOver == "2") item.ZT = "已完成";
                else if(item.IsOver == "3") item.ZT = "挂起";
                else if(item.IsOver == "4") item.ZT = "注销";
                else item.ZT = "进行中";

                List<string> tempLs = new List<string>();
                if (!dicEventSummaryField.ContainsKey(item.EventName))
                {
                    //配置字段
                    tempLs = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dicEventSummaryField.Add(item.EventName, tempLs);
                }
                else
                {
                    tempLs = dicEventSummaryField[item.EventName];
                }

                //摘要内容
                string[] arrFields = tempLs[0].Split(',');

                for (int j = 0; j < arrFields.Length; j++)
                {
                    string summaryValue = dt.Rows[i]["摘要" + j].ToString();

                    if (string.IsNullOrWhiteSpace(summaryValue))
                        continue;

                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                    item.SummaryDetail += arrFields[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                int inx = item.SummaryDetail.Trim().LastIndexOf('&');

                if (inx >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(inx).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(inx).Trim();
                    }
                }
                inx = item.Summary.Trim().LastIndexOf('—');
                if (inx >= 0)
                {
                    if (item.Summary.Trim().Substring(inx).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(inx).Trim();
                    }
                }

                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);

                List<string> overTimeList = EventMethod.OverTimeQuery(item.EventCode, item.ActiveName);
                item.IsOverTime = overTimeList[0];
                item.OverTimeInfo = overTimeList[1];

                //申请延期记录
                item.delayInfo = delayLs.Where(d => d.caseNo == item.CaseNo).ToList();

                item.IsApplyDelay = (item.delayInfo.Count > 0) ? "1" : "0";

                //历史记录查询
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");

                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);

                item.IsReport = DBTool.ToString(dr["是否上报"]);


                items.Add(item);
            }

            return items;

        }
    }
}
