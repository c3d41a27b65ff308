/*
 * Implements the IREST service operations. Most methods parse paging text, forward their filters
 * to CaseManageOper, OnePictureOper, DeviceRepairOper, YYHDataOper or KeyPointOper, and copy the
 * returned list, status code, error text and counts into a Results or ResultsEx envelope. The
 * 波纹补偿器 and 养护隐患 reports build their SQL here and run it through DataBaseHelper. Each text value
 * placed inside a quoted literal passes through SqlText. ReadAccountTask sets the same 已读 flag
 * that BoWenNotification counts, so marking a task read removes it from that tip count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CityServer.Lawer;
using TelnoDex;
using MapGISCitySvr_Patrol_Standard.Entity;
using CityServer.MELREDEX.Model;
using CityServer.MELREDEX.DAL;

namespace CityServer.MELREDEX
{
    /// <summary>
    /// The class has no fields. Each method creates its own operator object or calls a static one,
    /// so nothing is carried from one call to the next.
    /// </summary>
    public class REST : IREST
    {
        #region CBD调用接口
        /// <summary>
        /// Returns the 名称 of the first FLOW_USERS row. If ExecuteScalar reports an error, the error
        /// text is returned in its place, through the same string.
        /// </summary>
        public string test()
        {
            string errMsg = "";
            string name = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errMsg));
            if (errMsg != "") return errMsg;
            else return name;
        }

        #region 事件相关
        /// <summary>
        /// 查询列表
        /// </summary>
        public Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
           string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
           string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string gradManage)
        {
            Results<EventItem> result = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int totalCount = 0;
            int pSize = 0;
            int pIndex = 0;

            // TryParse leaves 0 when the text is not a number. A 0 turns off the paging branch
            // below.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            CaseManageOper cl = new CaseManageOper();
            List<EventItem> casesList = cl.GetEventOverviewWithPaging(pSize, pIndex, sortFields, direction,
               userID, station, businessType, eventState, eventName, eventInfo, reportDepart,
               reporter, dateFrom, dateTo, sameStation, sysType, gradManage, out totalCount, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = casesList;
            // Paging data is filled in only when size and index are both positive and a sort field
            // is given. For example, pageSize "20", pageIndex "3" and sortFields "" return the
            // list with currentPageIndex and totalRcdNum left unset.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))//表示分页
            {
                result.currentPageIndex = pIndex;
                result.totalRcdNum = totalCount;
            }
            return result;
        }
        /// <summary>
        /// 查询列表更新版
        /// </summary>
        public Results<EventItem> GetEventOverviewWithPagingUpdate(string pageSize, string pageIndex, string sortFields, string direction,
        string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
        string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string gradManage)
        {
            Results<EventItem> result = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int totalCount = 0;
            int pSize = 0;
            int pIndex = 0;

            // Same parsing and paging rule as GetEventOverviewWithPaging. Only the CaseManageOper
            // method called differs.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            CaseManageOper cl = new CaseManageOper();
            List<EventItem> casesList = cl.GetEventOverviewWithPagingUpdate(pSize, pIndex, sortFields, direction,
               userID, station, businessType, eventState, eventName, eventInfo, reportDepart,
               reporter, dateFrom, dateTo, sameStation, sysType, gradManage, out totalCount, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = casesList;
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))//表示分页
            {
                result.currentPageIndex = pIndex;
                result.totalRcdNum = totalCount;
            }
            return result;
        }
        /// <summary>
        /// 统计数量
        /// </summary>
        public Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
           string reporter, string dateFrom, string dateTo, string sysType, string sameStation, string gradManage)
        {
            Results<EventItemState> result = new Results<EventItemState>();

            string statusCode = "";
            string errMsg = "";

            CaseManageOper cl = new CaseManageOper();

            // Arguments are reordered for CaseManageOper: sysType goes second, right after userID,
            // and sameStation moves to just after dateTo.
            List<EventItemState> state = cl.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
               reporter, dateFrom, dateTo, sameStation, gradManage, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = state;
            return result;
        }

        #endregion
        #region 事件--故障上报
        public Results<FMFormItem> RepairFormsInfo(string dateFrom, string dateTo, string area, string press, string fields)
        {
            int totalCount = 0;
            string message = "";
            // "0000" is only a starting value. statusCode is an out argument, so FMFormsInfo must
            // assign it before returning.
            string statusCode = "0000";
            Results<FMFormItem> result = new Results<FMFormItem>();
            CaseManageOper oper = new CaseManageOper();
            result.getMe = oper.FMFormsInfo(dateFrom, dateTo, area, press, fields, out totalCount, out message, out statusCode);
            result.say.errMsg = message;
            result.say.statusCode = statusCode;
            // totalRcdNum is set here without any paging check, unlike the event list methods.
            result.totalRcdNum = totalCount;
            return result;
        }
        #endregion
        #region 设备管理
        /// <summary>
        /// 获取设备信息
        /// </summary>
        public Results<DeviceRepairInfo> GetDeviceRepair(string layerName,string gisNumber)
        {
            // Returns DeviceRepairOper's envelope unchanged. The method is static, so no operator
            // instance is made.
            return DeviceRepairOper.GetDeviceRepair(layerName, gisNumber);
        }

        #endregion
        #region 设备维护

        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields, string direction, string bizName,
            string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo,
            string typeValve, string filter, string equipStatus)
        {
            {
                Results<ScheduleTask> result = new Results<ScheduleTask>();
                string statusCode = "";
                string errMsg = "";
                int pageIndex1 = 0;
                int pageSize1 = 0;
                int total = 0;
                // Unlike the event queries, the parsed page index and the total are always copied
                // into the result, even when parsing left the index at 0.
                int.TryParse(pageIndex,out pageIndex1);
                int.TryParse(pageSize,out pageSize1);
                CaseManageOper caseOper = new CaseManageOper();
                result.getMe = caseOper.GetEquipmentMaintenancePlanList(userID, pageSize1, pageIndex1, sortFields, direction, bizName,
                 dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo,
                 typeValve, filter, equipStatus, out total, out statusCode, out errMsg);
                result.say.statusCode = statusCode;
                result.say.errMsg = errMsg;
                result.currentPageIndex = pageIndex1;
                result.totalRcdNum = total;
                return result;
            }
        }
        #endregion
        #region 波纹补偿器
        /// <summary>
        /// 修改养护任务已读状态
        /// </summary>
        public string ReadAccountTask(string bizName, string taskCode)
        {
            string errMsg = "";
            string taName = "波纹补偿器任务表";
            // Any bizName that contains 中压 selects the medium-pressure task table. Everything else
            // uses the low-pressure one, which is the same pair of tables BoWenNotification counts
            // from.
            if (bizName.Contains("中压"))
            {
                taName += "_中压";
            }
            // The 已读 column is created on demand as varchar(50), so the update below also works on
            // a table that never had it.
            if (!DataBaseHelper.ExistColumn(taName, "已读", out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { taName }, new string[] { "已读" }, new string[] { "varchar(50)" }, out errMsg);
            }
            // 已读 is set to 1 on every row with this 任务编号. A result below 1, such as for an unknown
            // code, returns the failure text. An empty string means success.
            if (DataBaseHelper.ExecuteNonQuery("update " + taName + " set 已读 = 1 where 任务编号 = '" + SqlText(taskCode) + "'", new DbPara[] { }) < 1)
            {
                return "更新数据失败";
            }
            return "";
        }

        /// <summary>
        /// 波纹补偿器养护报表
        /// </summary>
        public List<BWBCQReportModal> BWBCQReport(string dateFrom, string dateTo, string area, string searchInfo)
        {
            List<BWBCQReportModal> resultList = new List<BWBCQReportModal>();
            // Two queries of the same shape, one over the _中压 tables and one over the low-pressure
            // tables. Each joins finished tasks (完成时间 not NULL) to their feedback rows by 任务编号. It
            // then left-joins the ledger on 计划ID = ID, so a task without a ledger row stays, with
            // NULL ledger columns. The trailing where 1=1 lets each filter below be appended with
            // and.
            string middle = "select T.*,C.GIS编号,C.波纹补偿器编号,C.原始补偿器长度,C.区域名称 from (select A.计划ID,A.完成时间,A.养护任务名称, \r\n                                B.现状补偿器上口长度,B.现状补偿器下口长度 \r\n                                from 波纹补偿器任务表_中压 A join 波纹补偿器养护反馈表 \r\n                                B on A.任务编号 = B.任务编号 where A.完成时间 is not NULL) T left join 波纹补偿器台账表_中压 C \r\n                                on T.计划ID = C.ID where 1=1";
            string small = " select T.*,C.GIS编号,C.波纹补偿器编号,C.原始补偿器长度,C.区域名称 from (select A.计划ID,A.完成时间,A.养护任务名称, \r\n                                B.现状补偿器上口长度,B.现状补偿器下口长度 \r\n                                from 波纹补偿器任务表 A join 波纹补偿器养护反馈表 \r\n                                B on A.任务编号 = B.任务编号 where A.完成时间 is not NULL) T left join 波纹补偿器台账表 C \r\n                                on T.计划ID = C.ID where 1=1";
            // The completion-date filter applies only when both ends are given; a single end is
            // ignored. Both bounds are exclusive.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                middle += " and T.完成时间 > '" + SqlText(dateFrom) + "' and T.完成时间 < '" + SqlText(dateTo) + "'";
                small += " and T.完成时间 > '" + SqlText(dateFrom) + "' and T.完成时间 < '" + SqlText(dateTo) + "'";
            }
            // Filtering on C.区域名称 after a left join also drops tasks that have no ledger row,
            // because their 区域名称 is NULL.
            if (!string.IsNullOrWhiteSpace(area))
            {
                middle += " and C.区域名称 = '" + SqlText(area) + "'";
                small += " and C.区域名称 = '" + SqlText(area) + "'";
            }
            // searchInfo is matched as a substring against the compensator number, the GIS编号 or
            // the task name.
            if (!string.IsNullOrWhiteSpace(searchInfo))
            {
                middle += " and (C.波纹补偿器编号 like '%" + SqlText(searchInfo) + "%' or C.GIS编号 like '%" + SqlText(searchInfo) + "%' or T.养护任务名称 like '%" + SqlText(searchInfo) + "%')";
                small += " and (C.波纹补偿器编号 like '%" + SqlText(searchInfo) + "%' or C.GIS编号 like '%" + SqlText(searchInfo) + "%' or T.养护任务名称 like '%" + SqlText(searchInfo) + "%')";
            }
            // union all keeps the rows of both pressure levels side by side. Ordering by GIS编号,
            // then 完成时间, puts each device's rows together.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from (" + middle + " union all " + small + ") K order by GIS编号,完成时间");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                BWBCQReportModal item = new BWBCQReportModal();
                item.gisCode = DBTool.ToString(dt.Rows[i]["GIS编号"]);
                item.number = DBTool.ToString(dt.Rows[i]["波纹补偿器编号"]);
                item.flishTime = DBTool.ToString(dt.Rows[i]["完成时间"]);
                item.oldLength = DBTool.ToString(dt.Rows[i]["原始补偿器长度"]);
                item.newLengthBottom = DBTool.ToString(dt.Rows[i]["现状补偿器下口长度"]);
                item.newLengthTop = DBTool.ToString(dt.Rows[i]["现状补偿器上口长度"]);
                // The cm suffix is added only to non-blank values that do not already contain cm:
                // "12" becomes "12cm", while "12cm" and "" stay as they are.
                item.oldLength = (string.IsNullOrWhiteSpace(item.oldLength) || item.oldLength.Contains("cm")) ? item.oldLength : (item.oldLength + "cm");
                item.newLengthBottom = (string.IsNullOrWhiteSpace(item.newLengthBottom) || item.newLengthBottom.Contains("cm")) ? item.newLengthBottom : (item.newLengthBottom + "cm");
                item.newLengthTop = (string.IsNullOrWhiteSpace(item.newLengthTop) || item.newLengthTop.Contains("cm")) ? item.newLengthTop : (item.newLengthTop + "cm");
                item.taskName = DBTool.ToString(dt.Rows[i]["养护任务名称"]);
                item.area = DBTool.ToString(dt.Rows[i]["区域名称"]);
                // Only the first row for a GIS编号 carries that code's row count. Later rows get 0,
                // so the counts sum to the total. Example: three rows with GIS编号 G1 get counts 3,
                // 0, 0.
                if (resultList.Count > 0 && resultList.Find(el => el.gisCode == item.gisCode) != null)
                {
                    item.count = 0;
                }
                else
                {
                    // dt.Select filters the table already in memory, so no extra query is made.
                    // SqlText is needed because the filter expression also wraps the value in
                    // single quotes.
                    item.count = dt.Select("GIS编号 = '" + SqlText(item.gisCode) + "'").Length;
                }
                resultList.Add(item);
            }
            return resultList;
        }

        /// <summary>
        /// 区域列表
        /// </summary>
        public List<string> GetAreaList()
        {
            List<string> returnList = new List<string>();
            // Only rows with 区域类型 not 0 and IsExist = 1 are listed. distinct drops repeated names.
            string sql = "select distinct 区域名称 from [dbo].[设备养护区域表] where 区域类型 != 0 and IsExist = 1";
            try
            {
                foreach (DataRow row in DataBaseHelper.ExecuteDataTable(sql).Rows)
                {
                    string area = DBTool.ToString(row["区域名称"]);
                    returnList.Add(area);
                }
            }
            catch
            {
                // Any failure while querying or reading returns the areas gathered so far,
                // possibly none, instead of throwing.
                return returnList;
            }
            return returnList;
        }

        #endregion
        #region 养护隐患报表
        public List<YHReportFormModal> YHReportForm(string dateFrom, string dateTo, string area, string searchInfo,
            string reportTimeFrom, string reportTimeTo, string bizType, string flishTimeFrom, string flishTimeTo)
        {
            string errMsg = "";
            List<YHReportFormModal> returnList = new List<YHReportFormModal>();
            // 设备养护配置表 supplies, for each business, the name of its task table and its ledger
            // table.
            string sql2 = "select 设备任务表,设备台账表 from 设备养护配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(bizType))
            {
                string bizStr = "";
                // bizType is a comma-separated list of 业务名称 values. Each value is quoted and
                // escaped, so "A,B" becomes in ('A','B').
                for (int i = 0; i < bizType.Split(',').Length; i++)
                {
                    bizStr += "'" + SqlText(bizType.Split(',')[i]) + "',";
                }
                // Trim(',') removes the trailing comma left by the loop.
                bizStr = bizStr.Trim(',');
                sql2 += " and 业务名称 in (" + bizStr + ")";
            }
            DataTable taskAccountDt = DataBaseHelper.ExecuteDataTable(sql2);
            string taskMiddle = "";//任务表拼接
            for (int i = 0; i < taskAccountDt.Rows.Count; i++)
            {
                string accountName = DBTool.ToString(taskAccountDt.Rows[i]["设备台账表"]);
                string taskName = DBTool.ToString(taskAccountDt.Rows[i]["设备任务表"]);//任务表
                // Rows with a blank table name are skipped. A union all is placed only between
                // the queries that were added.
                if (!string.IsNullOrWhiteSpace(accountName) && !string.IsNullOrWhiteSpace(taskName))
                {
                    // Each configured pair gives one query that joins ledger A to tasks B on A.ID
                    // = B.计划ID. All parts share one column list, so they can be joined with union
                    // all.
                    string sql1 = "select A.GIS编号,A.区域名称,B.开始时间,B.结束时间,B.任务编号,B.养护任务名称,B.完成时间 from " + accountName + " A join " + taskName + " B on A.ID = B.计划ID where 1=1";
                    // Three separate time windows are applied: 结束时间 from dateFrom/dateTo, 开始时间
                    // from reportTimeFrom/reportTimeTo, and 完成时间 from flishTimeFrom/flishTimeTo.
                    // Each applies only when both of its ends are given, and each uses exclusive
                    // bounds.
                    if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                    {
                        sql1 += " and B.结束时间 > '" + SqlText(dateFrom) + "' and B.结束时间 < '" + SqlText(dateTo) + "'";
                    }
                    if (!string.IsNullOrWhiteSpace(reportTimeFrom) && !string.IsNullOrWhiteSpace(reportTimeTo))
                    {
                        sql1 += " and B.开始时间 > '" + SqlText(reportTimeFrom) + "' and B.开始时间 < '" + SqlText(reportTimeTo) + "'";
                    }
                    if (!string.IsNullOrWhiteSpace(area))
                    {
                        sql1 += " and A.区域名称 = '" + SqlText(area) + "'";
                    }
                    if (!string.IsNullOrWhiteSpace(flishTimeFrom) && !string.IsNullOrWhiteSpace(flishTimeTo))
                    {
                        sql1 += " and B.完成时间 > '" + SqlText(flishTimeFrom) + "' and B.完成时间 < '" + SqlText(flishTimeTo) + "'";
                    }
                    if (taskMiddle != "")
                    {
                        taskMiddle += " union all ";
                    }
                    taskMiddle += sql1;
                }
            }
            string caseState = "select event.事件内容,event.业务名称,event.任务编号,event.坐标位置,event.上报类型,\r\n                casestate.是否结束,caseT.处理结果\r\n                from 养护隐患上报表 event join 工单流程状态表 casestate on event.事件编号 = casestate.事件编号\r\n                join 养护隐患工单表 caseT on caseT.工单编号 = casestate.工单编号 where (event.是否删除 <> 1 or event.是否删除 is NULL)";//此关联缺少关联工单org_id关联字段
            // With no usable configuration row there is no task query to join, so an empty list is
            // returned before any report query runs.
            if (taskMiddle == "")
            {
                return returnList;
            }
            // Hazard reports are kept when 是否删除 is NULL or not '1' and 事件状态 is not 无效. 事件编号 is
            // selected so each row's 工单 result can be looked up later.
            caseState = "select event.事件内容,event.业务名称,event.任务编号,event.坐标位置,event.上报类型,event.事件状态,event.事件编号\r\n                from 养护隐患上报表 event  where (是否删除 is NULL or 是否删除 <> '1') and 事件状态 <> '无效'";
            // Tasks and reports are inner-joined on 任务编号. A task without a report, or a report
            // whose task is not in the configured tables or time windows, does not appear.
            string finlSql = "select T.GIS编号,T.区域名称,T.开始时间,T.结束时间,T.养护任务名称,T.完成时间,K.事件内容,K.业务名称,K.坐标位置,K.上报类型,K.事件状态\r\n                            ,K.事件编号 from (" + taskMiddle + ") T join (" + caseState + ") K on T.任务编号 = K.任务编号 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(searchInfo))
            {
                finlSql += " and (K.上报类型 like '%" + SqlText(searchInfo) + "%' or K.事件内容 like '%" + SqlText(searchInfo) + "%' or T.GIS编号 like '%" + SqlText(searchInfo) + "%' or T.养护任务名称 like '%" + SqlText(searchInfo) + "%')";
            }
            // Ordering by 事件内容 keeps rows with the same event text next to each other.
            finlSql += " order by K.事件内容";
            DataTable dt = DataBaseHelper.ExecuteDataTable(finlSql);
            foreach (DataRow row in dt.Rows)
            {
                YHReportFormModal item = new YHReportFormModal();
                item.area = DBTool.ToString(row["区域名称"]);
                item.startTime = DBTool.ToString(row["开始时间"]);
                item.endTime = DBTool.ToString(row["结束时间"]);
                item.type = DBTool.ToString(row["业务名称"]);
                item.gisCode = DBTool.ToString(row["GIS编号"]);
                item.taskName = DBTool.ToString(row["养护任务名称"]);
                item.position = DBTool.ToString(row["坐标位置"]);
                item.reportType = DBTool.ToString(row["上报类型"]);
                item.eventInfo = DBTool.ToString(row["事件内容"]);
                item.caseState = DBTool.ToString(row["事件状态"]);
                item.result = "";
                // The 处理结果 is looked up row by row. If any 工单流程状态表 row exists for this 事件编号, the
                // value is taken from the first matching 养护隐患工单表 row the database returns.
                // Otherwise result stays "".
                if (DataBaseHelper.GetRecordCount("select 工单编号 from 工单流程状态表 where 事件编号 = '" + SqlText(DBTool.ToString(row["事件编号"])) + "'", out errMsg) > 0)
                {
                    string sql1 = "select 处理结果 from 养护隐患工单表 where 工单编号 in (select 工单编号 from 工单流程状态表 where 事件编号 = '" + SqlText(DBTool.ToString(row["事件编号"])) + "')";
                    if (DataBaseHelper.ExecuteDataTable(sql1).Rows.Count > 0)
                    {
                        DataRow row1 = DataBaseHelper.ExecuteDataTable(sql1).Rows[0];
                        item.result = DBTool.ToString(row1["处理结果"]);
                    }
                }
                item.flishTime = DBTool.ToString(row["完成时间"]);
                // Same counting rule as BWBCQReport, keyed on 事件内容. Only the first row for each
                // event text gets the number of rows that share it; the rest get 0.
                if (returnList.Count > 0 && returnList.Find(el => el.eventInfo == item.eventInfo) != null)
                {
                    item.count = 0;
                }
                else
                {
                    item.count = dt.Select("事件内容 = '" + SqlText(item.eventInfo) + "'").Length;
                }
                returnList.Add(item);
            }
            return returnList;
        }

        /// <summary>
        /// 文本值中的单引号转义
        /// </summary>
        private static string SqlText(string value)
        {
            // null comes back as null. Otherwise each ' becomes '', so the value stays one literal
            // inside a quoted SQL or DataTable filter string. Example: a'b becomes a''b.
            return value == null ? value : value.Replace("'", "''");
        }

        #endregion
        #region 养护一张图
        /// <summary>
        /// 三员总数
        /// </summary>
        public int GetThreeSum(string startTime, string endTime, string station)
        {
            // This method and the other 一张图 methods below create a new OnePictureOper per call and
            // return its result unchanged. The time range and station pass straight through.
            OnePictureOper oper = new OnePictureOper();
            return oper.GetThreeSum(startTime, endTime, station);
        }
        /// <summary>
        /// 巡查完成时率
        /// </summary>
        public ResultModal GetPatrolFilish(string startTime, string endTime, string station)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetPatrolFilish(startTime, endTime, station);
        }
        /// <summary>
        /// 巡查时率
        /// </summary>
        public ResultModal GetPatrolPip(string startTime, string endTime, string station)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetPatrolPip(startTime, endTime, station);
        }
        /// <summary>
        /// 所有巡查人员路径
        /// </summary>
        public string GetAllUserPatrolLine(string startTime, string endTime, string station)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetAllUserPatrolLine(startTime, endTime, station);
        }
        /// <summary>
        /// 新增事件和办结事件统计
        /// </summary>
        public ResultModal GetNewEventAndCloseEvent(string startTime, string endTime, string station)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetNewEventAndCloseEvent(startTime, endTime, station);
        }
        /// <summary>
        /// 每日各区快响办结
        /// </summary>
        public ResultModal GetThreeEventFJ(string startTime, string endTime, string station)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetThreeEventFJ(startTime, endTime, station);
        }

        /// <summary>
        /// 每日案件办结信息
        /// </summary>
        public ResultModal GetDayJGInfo(string startTime, string endTime, string station)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetDayJGInfo(startTime, endTime, station);
        }

        /// <summary>
        /// 事件类型
        /// </summary>
        public ResultModal GetEventNumByType(string startTime, string endTime, string station, string type)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetEventNumByType(startTime, endTime, station, type);
        }

        /// <summary>
        /// 获取案件情况
        /// </summary>
        public Results<EventItem> GetThreeCaseList(string startTime, string endTime, string station, string key, string value, string isAll, string eventState, string eventInfo)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetThreeCaseList(startTime, endTime, station, key, value, isAll, eventState, eventInfo);
        }

        /// <summary>
        /// 获取一周内办结率
        /// </summary>
        public ResultModal GetJGRateByWeek(string startTime, string endTime, string station)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetJGRateByWeek(startTime, endTime, station);
        }
        /// <summary>
        /// 获取一周内巡查时率
        /// </summary>
        public ResultPatrol GetPatrolRateByWeek(string startTime, string endTime, string station)
        {
            OnePictureOper oper = new OnePictureOper();
            return oper.GetPatrolRateByWeek(startTime, endTime, station);
        }
        #endregion
        #region 安全巡检报表
        /// <summary>
        /// 安全巡检报表
        /// </summary>
        /// <returns></returns>
        public Robot.ResultsEx<PatrolAndKeyPointArriveStatic> GetPatrolAndKeyPointArriveStaticReport(string taskType, string userID, string station, string userName, string planCreator,
            string dateFrom, string dateTo, string name, string isExist, string showUserStation, string LifeCycle)
        {
            // Uses ResultsEx from Robot instead of Results. Only the list, errMsg and statusCode
            // are filled in; no paging fields are set.
            Robot.ResultsEx<PatrolAndKeyPointArriveStatic> result = new Robot.ResultsEx<PatrolAndKeyPointArriveStatic>();
            string errMsg = "";
            string statusCode = "";
            CaseManageOper caseOper = new CaseManageOper();
            result.getMe = caseOper.GetPatrolAndKeyPointArriveStaticReport(taskType, userID, station, userName, planCreator, dateFrom, dateTo,
                name, isExist, showUserStation, LifeCycle, out errMsg, out statusCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// 导出安全巡检报表
        /// </summary>
        /// <returns></returns>
        public Robot.ResultsEx<string> ExportPatrolAndKeyPointArriveStaticReport(string taskType, string userID, string station, string userName, string planCreator,
          string dateFrom, string dateTo, string name, string isExist, string showUserStation, string LifeCycle)
        {
            Robot.ResultsEx<string> result = new Robot.ResultsEx<string>();
            string errMsg = "";
            string statusCode = "";
            // The export is a static CaseManageOper call that returns a file path. That path
            // becomes the single item added to getMe, even when errMsg reports a failure.
            string filePath = CaseManageOper.ExportPatrolAndKeyPointArriveStaticReport(taskType, userID, station, userName, planCreator,
            dateFrom, dateTo, name, isExist, showUserStation, LifeCycle, out errMsg, out statusCode);
            result.getMe.Add(filePath);
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            return result;
        }
        #endregion
        #region 任务执行统计

        /// <summary>
        /// 任务统计汇总报表
        /// </summary>
        public Results<TaskStatisticalSum> TaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string UserID)
        {
            Results<TaskStatisticalSum> result = new Results<TaskStatisticalSum>();
            string errMsg = "", statusCode = "";
            // UserID is passed to the summary but not to the export below, which otherwise takes
            // the same filters.
            result.getMe = CaseManageOper.TaskStatisticalReport(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID, out errMsg, out statusCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// 导出任务统计信息
        /// </summary>
        public Results<string> ExportTaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType)
        {
            Results<string> result = new Results<string>();
            string errMsg = "";
            string statusCode = "";
            // The returned path is added as the only item of getMe, after the error text and
            // status code are copied.
            string path = CaseManageOper.ExportTaskStatisticalReport(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, out errMsg, out statusCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statusCode;
            result.getMe.Add(path);
            return result;
        }


        #endregion
        #region 燃调
        /// <summary>
        /// 导数据（静态结果表）
        /// </summary>
        public Status UpdateYYHData()
        {
            // Returns YYHDataOper's Status unchanged. The method takes no parameters, so the
            // operator decides what data it loads.
            YYHDataOper oper = new YYHDataOper();
            return oper.UpdateYYHData();
        }
        #endregion
        /// <summary>
        /// 更新区域重点巡线GIS编号
        /// </summary>
        public string UpdateAreaKeyPoints()
        {
            // Returns KeyPointOper's result string unchanged.
            KeyPointOper oper = new KeyPointOper();
            return oper.UpdateAreaKeyPoints();
        }
        /// <summary>
        /// 维修管理-日志报表
        /// 配合多端日志
        /// </summary>
        public Results<FMChangeFormItem> RepairChangeFormsInfo(string dateFrom, string dateTo, string area, string press, string fields, string type, string requestType)
        {
            int totalCount = 0;
            string message = "";
            string statusCode = "0000";
            Results<FMChangeFormItem> result = new Results<FMChangeFormItem>();
            CaseManageOper oper = new CaseManageOper();
            // type and requestType are passed to CaseManageOper along with the filters that
            // RepairFormsInfo uses. statusCode starts at "0000" but is an out argument, so the
            // callee sets its final value.
            result.getMe = oper.RepairChangeFormsInfo(dateFrom, dateTo, area, press, fields, type, requestType, out totalCount, out message, out statusCode);
            result.say.errMsg = message;
            result.say.statusCode = statusCode;
            result.totalRcdNum = totalCount;
            return result;
        }
        #endregion
    }
}
