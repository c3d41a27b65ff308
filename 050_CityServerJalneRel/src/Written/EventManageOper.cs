namespace CityServer.JalneRel
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;
    using CityServer.JalneRel.Model;
    using Robot;
    using TelnoDex;

    /// <summary>
    /// The case box operations that REST calls and no file holds: the case manager's (TelnoDex) boxes with
    /// what this service adds to them, its undertaker filter, the undertakers to filter by, the events'
    /// counts by state and the maintenance tasks of a business.
    /// </summary>
    public class EventManageOper : TelnoDex.EventManageOper
    {
        /// <summary>
        /// The overdue box, of one undertaker when one is named: the box's SQL takes no undertaker, so the
        /// whole box is read in its order and that undertaker's cases are paged from it.
        /// </summary>
        public List<CaseItem> GetCaseOverdueBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string stationName, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string underTakeMan, out int totalNum, out string statusCode, out string errMsg)
        {
            if (string.IsNullOrWhiteSpace(underTakeMan))
            {
                return GetCaseOverdueBoxWithPaging(pageSize, pageIndex, sortFields, direction, sysType, stationName, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, out totalNum, out statusCode, out errMsg);
            }
            bool paged = pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields);
            List<CaseItem> box = GetCaseOverdueBoxWithPaging(paged ? int.MaxValue - 1 : 0, paged ? 1 : 0, sortFields, direction, sysType, stationName, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, out totalNum, out statusCode, out errMsg);
            if (box == null)
            {
                return null;
            }
            List<CaseItem> cases = box.Where(c => c.UnderTakeMan == underTakeMan).ToList();
            totalNum = cases.Count;
            return paged ? cases.Skip(pageSize * (pageIndex - 1)).Take(pageSize).ToList() : cases;
        }

        /// <summary>
        /// The names of the undertakers whom the overdue box of the system holds cases of.
        /// </summary>
        public List<string> GetUndertakeMen(string sysType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> men = new List<string>();
            string sql = EventMethod.GetCaseOverdueBoxSqlV2(sysType);
            if (string.IsNullOrWhiteSpace(sql))
            {
                statusCode = "1004";
                errMsg = "未配置事件";
                return men;
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select distinct 承办人 from (" + sql + ") box where 承办人 is not null order by 承办人", out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return men;
            }
            foreach (DataRow row in dt.Rows)
            {
                men.Add(DBTool.ToString(row["承办人"]));
            }
            return men;
        }

        /// <summary>
        /// For each reported event type (工单事件配置表), its events in its main table waiting (待处理),
        /// being handled (处理中) and handled (已处理), deleted ones left out.
        /// </summary>
        public List<filedList> GetEventStatistic(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            filedList statistic = new filedList { nameList = new List<string>(), waitList = new List<string>(), readyList = new List<string>(), nowingList = new List<string>() };
            DataTable events = DatabaseHelper.Instance.ExecuteDataTable("select 事件名称,事件主表 from 工单事件配置表 where 是否上报 = 1 order by ID", out errMsg);
            if (events == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            foreach (DataRow dr in events.Rows)
            {
                string table = DBTool.ToString(dr["事件主表"]);
                string sql = "select 事件状态,count(*) 数量 from " + table + " where 事件名称 = @EventName";
                if (DatabaseHelper.Instance.ExistColumn(table, "是否删除", out errMsg))
                {
                    sql += " and (是否删除 is null or 是否删除 <> 1)";
                }
                DataTable counts = DatabaseHelper.Instance.ExecuteDataTable(sql + " group by 事件状态", out errMsg, Robot.DbPara.New("EventName", DBTool.ToString(dr["事件名称"])));
                if (counts == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "查询数据库失败" + errMsg;
                    return null;
                }
                System.Func<string, string> count = state => DBTool.ToString(counts.AsEnumerable().Where(r => DBTool.ToString(r["事件状态"]) == state).Sum(r => DBTool.ToInt(r["数量"])));
                statistic.nameList.Add(DBTool.ToString(dr["事件名称"]));
                statistic.waitList.Add(count("待处理"));
                statistic.readyList.Add(count("已处理"));
                statistic.nowingList.Add(count("处理中"));
            }
            return new List<filedList> { statistic };
        }

        /// <summary>
        /// The maintenance tasks of a business (its task table joined with its account table, 设备养护配置表) begun in
        /// the dates given, of the user's when one is named (任务养护人): their area, maintainers and times.
        /// </summary>
        public List<YHTask> MaintenanceTask(string userID, string bizName, string dateFrom, string dateTo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            List<YHTask> tasks = new List<YHTask>();
            MaintenanceConfigMng configMng = new MaintenanceConfigMng();
            configMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                return tasks;
            }
            string accountTable = configMng.accountTable;
            string taskTable = configMng.taskTable;
            string cureMan = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                cureMan = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 名称 from FLOW_USERS where 用户ID = @UserID", Robot.DbPara.New("UserID", userID)));
                if (string.IsNullOrWhiteSpace(cureMan))
                {
                    statusCode = "1003";
                    errMsg = "用户不存在";
                    return tasks;
                }
            }
            string sql = string.Format("select {1}.区域名称,{0}.任务养护人,{0}.开始时间,{0}.结束时间 from {0} left join {1} on {0}.计划ID = {1}.ID where 1=1", taskTable, accountTable)
                + new EquipmentMaintenance().GetEquipTaskCondition(accountTable, taskTable, userID, "", dateFrom, dateTo, "", "", "", "", "", "", "", cureMan, "", "");
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return tasks;
            }
            foreach (DataRow row in dt.Rows)
            {
                tasks.Add(new YHTask { AreaName = DBTool.ToString(row["区域名称"]), UserNames = DBTool.ToString(row["任务养护人"]), StartTime = DBTool.ToDateString(row["开始时间"]), EndTime = DBTool.ToDateString(row["结束时间"]) });
            }
            return tasks;
        }

        /// <summary>
        /// The repair items of the cases in the overview box: not written, as no file shows which table or
        /// columns hold a repair's labour, materials, machines and costs that WXItem carries (README).
        /// </summary>
        public List<WXItem> GetCaseOverviewBoxWithWX(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
