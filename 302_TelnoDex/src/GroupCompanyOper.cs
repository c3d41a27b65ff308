/*
 * Builds group-level statistics reports. For each configured enterprise it generates one T-SQL
 * SELECT that names that enterprise's database, and it joins the SELECTs with UNION. The result is
 * either mapped into report models or exported as a raw table to Excel. Each report section has a
 * SQL builder, a list method and an export method; the list and export methods call the builder,
 * run its text through DatabaseHelper.Instance.ExecuteDataTable, and differ only in what they do
 * with the DataTable. Every builder loads the enterprise list from
 * LordaZoOper.GetEnterpriseConfigInfoForStatic and returns an empty string when that list is null
 * or empty; missing date bounds are replaced with wide fallbacks. Three sections can move a
 * whole-calendar-month range to a 26th-to-26th window through TransTime, and the class has no
 * fields, so calls are independent of each other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using ExportOper = Robot.ExportOper;
using DBTool = CityServer.Lawer.DBTool;
using CityWorkFlow.Module;
using CitySupport;

namespace TelnoDex
{
    /// <summary>
    /// Each report here yields one row per enterprise, in the order and under the names the
    /// enterprise configuration supplies, and the list methods rely on the SQL column aliases
    /// matching the indexer names they read.
    /// </summary>
    public class GroupCompanyOper
    {
        #region 过程方法
        //判断是不是自然月的起始天
        static bool IsStartDayOfMonth(DateTime time)
        {
            // Only the calendar day is tested, so any time of day on the 1st counts as the start
            // of a month.
            if (time.Day == 1)
            {
                return true;
            }

            return false;
        }

        //判断是不是自然月的最后天
        static bool IsEndDayOfMonth(DateTime time)
        {
            // Stepping a month ahead and then snapping to the 1st of that later month means one
            // day back is always the last day of time's own month. From the 31st of a 31-day
            // month, AddMonths clamps to a shorter month, but its 1st still steps back to the
            // 31st.
            var temp = time.AddMonths(1);
            // The 08:00 hour has no effect on the result, because only Day is compared below.
            temp = new DateTime(temp.Year, temp.Month, 1, 8, 0, 0);
            temp = temp.AddDays(-1);
            // True only on that last day: the 29th of a 30-day month gives false, the 30th gives
            // true.
            if (temp.Day == time.Day)
                return true;
            return false;
        }

        //转换自然月开始时间
        static bool TransTime(DateTime timeFrom, DateTime timeTo, out DateTime timeFrom2, out DateTime timeTo2)
        {
            // The outputs start as copies of the inputs, so each early return hands back the range
            // unchanged, time of day included.
            timeFrom2 = timeFrom;
            timeTo2 = timeTo;
            // The shift applies only to a range that covers whole calendar months, starting on a
            // 1st and ending on a month's last day; a partial-month range is used as given.
            if (!IsStartDayOfMonth(timeFrom))
            {
                return true;
            }

            if (!IsEndDayOfMonth(timeTo))
            {
                return true;
            }

            // The range from month M to month N becomes the 26th of M-1 to the 26th of N.
            if (DateTime.Today.Day > 25)
            {
                // new DateTime(y, m, 26) is midnight, so the inputs' time of day is dropped. The
                // 26th exists in every month, so neither this constructor nor AddMonths(-1) can
                // fail or clamp. Example: the 1st of March to the 31st of May becomes the 26th of
                // February to the 26th of May.
                timeFrom2 = new DateTime(timeFrom2.Year, timeFrom2.Month, 26);
                // The end is taken from the month of timeTo. The start then moves back one month.
                timeTo2 = new DateTime(timeTo2.Year, timeTo2.Month, 26);
                timeFrom2 = timeFrom2.AddMonths(-1);
            }
            else
            {
                // The end is taken from the month of timeTo. The start then moves back one
                // month.
                timeFrom2 = new DateTime(timeFrom2.Year, timeFrom2.Month, 26); 
                timeTo2 = new DateTime(timeTo2.Year, timeTo2.Month, 26);
                timeFrom2 = timeFrom2.AddMonths(-1);
            }
            // The result is always true, so callers ignore it and read only the out values.
            return true;
        }

        //转义SQL字符串中的单引号
        static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' T-SQL literal: one '
            // becomes ''. A null input stays null, and string.Format later renders null as an
            // empty string.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        #region 小型拆改移执行统计
        /// <summary>
        /// Runs the repair or relocation query and turns each enterprise row into a
        /// GroupCompanyModel. statusCode is reset and not set again; errMsg ends up holding
        /// whatever ExecuteDataTable reports.
        /// </summary>
        public List<GroupCompanyModel> GetRepairRemoveChangeinfo(string dateFrom, string dateTo, string eventName, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<GroupCompanyModel> list = new List<GroupCompanyModel>();
            string sql = GetRepairRemoveChangeSql(dateFrom, dateTo, eventName);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            foreach (DataRow item in table.Rows)
            {
                GroupCompanyModel group = new GroupCompanyModel();
                group.采购订单金额 = Convert.ToDouble(item["采购订单金额"]);
                group.企业名称 = item["企业名称"].ToString();
                // The event type comes from the argument, not from the row, so every model in one
                // call carries the same type.
                group.事件类型 = eventName;
                group.上阶段遗留 = Convert.ToInt32(item["上阶段遗留"]);
                group.未完成 = Convert.ToInt32(item["未完成"]);
                group.新增事件 = Convert.ToInt32(item["新增"]);
                group.已完成 = Convert.ToInt32(item["已完成"]);
                // Material cost is not part of this query and is always reported as 0.
                group.消耗物料金额 = 0;
                list.Add(group);
            }
            return list;
        }

        /// <summary>
        /// Returns one UNIONed SELECT across all enterprises for the chosen event table, or an
        /// empty string when no enterprise is configured.
        /// </summary>
        public string GetRepairRemoveChangeSql(string dateFrom, string dateTo, string eventName)
        {
            string sql_1 = "", statusCode = "";
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out statusCode, out sql_1);
            // With no enterprises there is no query; the empty string goes on to ExecuteDataTable
            // in the callers as it is.
            if (!(configList != null && configList.Count != 0))
            {
                return "";
            }
            // A missing bound becomes a very wide limit, so each window clause still compares
            // against a quoted literal.
            if (string.IsNullOrEmpty(dateFrom))
                dateFrom = "1900-01-01";
            if (string.IsNullOrEmpty(dateTo))
                dateTo = "2200-01-01";
            // Dates go in as quoted string literals, so only quote escaping happens here; reading
            // the format is left to SQL Server's conversion.
            dateFrom = EscapeSql(dateFrom);
            dateTo = EscapeSql(dateTo);

            string tableName = string.Empty;
            // Only these two names select an event table. For any other eventName, tableName stays
            // empty and is formatted into the query as it is.
            if (eventName == "维修")
                tableName = "事件故障上报表";
            else if (eventName == "小型拆改移")
                tableName = "事件拆改移上报表";

            string sql = "";
            // Placeholders: {0} enterprise name, {1} event table, {2} start, {3} end, {4}
            // database. Each t-subquery is an aggregate without GROUP BY, so it yields exactly one
            // row, and the joins on 1=1 give one row per enterprise. t1 counts events reported
            // before the start and still open then; t2 counts new reports; t3 counts closures; t4
            // counts events open at the end. Only type-2 FLOW_GROUPS named '站点[_]%' count, where
            // [_] matches a literal underscore. The order amount is generated minus deleted; for
            // example, 500 minus 120 gives 380.
            string _sql =
@"	select '{0}'as 企业名称 ,t1.*,t2.*,t3.*,t4.*,t5.生成采购订单金额-t6.删除采购订单金额 as 采购订单金额 from 
                    (select count(*) as 上阶段遗留 from [{4}].dbo.{1} t join [{4}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and (上报时间<'{2}' 
                    and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间>'{2}'))) and groups.类型 = 2  and groups.名称 like '站点[_]%') t1
                    join
                    (select  count(*) as 新增  from [{4}].dbo.{1} t join [{4}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 上报时间>='{2}' and 上报时间<='{3}' and groups.类型 = 2  and groups.名称 like '站点[_]%') t2 on 1=1
                    join
                    (select  count(*) as 已完成  from [{4}].dbo.{1} t join [{4}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 事件状态='已处理' and 更新时间>='{2}' and 更新时间<='{3}' and groups.类型 = 2  and groups.名称 like '站点[_]%')t3 on 1=1
                    join
                    (select count(*) as 未完成 from [{4}].dbo.{1} t join [{4}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and (上报时间<'{3}' 
                    and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间>'{3}'))) and groups.类型 = 2  and groups.名称 like '站点[_]%')t4 on 1=1
                    join
                    (select isnull(sum([{4}].dbo.CIV_SAP_耗材记录明细表.金额),0)生成采购订单金额 from 
                    [{4}].dbo.CIV_SAP_耗材记录明细表 
                    join [{4}].dbo.CIV_SAP_耗材记录表 on [{4}].dbo.CIV_SAP_耗材记录明细表.PID = [{4}].dbo.CIV_SAP_耗材记录表.ID and [{4}].dbo.CIV_SAP_耗材记录表.是否发料失败 = 0
                    join [{4}].dbo.工单流程状态表 on [{4}].dbo.CIV_SAP_耗材记录表.工单编号 = [{4}].dbo.工单流程状态表.工单编号
                    join [{4}].dbo.{1} on [{4}].dbo.工单流程状态表.事件编号 = [{4}].dbo.{1}.事件编号
                    join [{4}].dbo.FLOW_GROUPS groups on [{4}].dbo.{1}.处理站点 = groups.名称
                    where [{4}].dbo.CIV_SAP_耗材记录表.操作时间 > '{2}' and [{4}].dbo.CIV_SAP_耗材记录表.操作时间 < '{3}'
                    and [{4}].dbo.CIV_SAP_耗材记录表.操作类型 = '生成采购订单' and groups.类型 = 2  and groups.名称 like '站点[_]%') t5 on 1=1
                    join
                    (select isnull(sum([{4}].dbo.CIV_SAP_耗材记录明细表.金额),0)删除采购订单金额 from 
                    [{4}].dbo.CIV_SAP_耗材记录明细表 
                    join [{4}].dbo.CIV_SAP_耗材记录表 on [{4}].dbo.CIV_SAP_耗材记录明细表.PID = [{4}].dbo.CIV_SAP_耗材记录表.ID and [{4}].dbo.CIV_SAP_耗材记录表.是否发料失败 = 0
                    join [{4}].dbo.工单流程状态表 on [{4}].dbo.CIV_SAP_耗材记录表.工单编号 = [{4}].dbo.工单流程状态表.工单编号
                    join [{4}].dbo.{1} on [{4}].dbo.工单流程状态表.事件编号 = [{4}].dbo.{1}.事件编号
                    join [{4}].dbo.FLOW_GROUPS groups on [{4}].dbo.{1}.处理站点 = groups.名称
                    where [{4}].dbo.CIV_SAP_耗材记录表.操作时间 > '{2}' and[{4}].dbo. CIV_SAP_耗材记录表.操作时间 < '{3}'
                    and [{4}].dbo.CIV_SAP_耗材记录表.操作类型 = '删除采购订单' and groups.类型 = 2  and groups.名称 like '站点[_]%') t6 on 1=1";

            // One SELECT per enterprise. UNION drops exact duplicate rows, which needs two
            // enterprises with the same name and identical counts.
            for (int i = 0; i < configList.Count; i++)
            {
                string connectStr = configList[i].ConnectStr;
                string enterpriseName = configList[i].EnterpriseName;
                string databaseName = configList[i].DatabaseName;
                sql += string.Format(_sql, enterpriseName, tableName, dateFrom, dateTo, databaseName);
                // The separator is skipped after the last enterprise so the text does not end with
                // a dangling UNION.
                if (i != configList.Count - 1)
                {
                    sql += " UNION ";
                }
            }
            return sql;
        }

        /// <summary>
        /// Runs the same query and hands the raw DataTable to CitySupport.ExportOper.Export2Excel,
        /// so the sheet uses the SQL column names and has no model-only fields. The list holds a
        /// single entry, the returned path. statusCode and errMsg end up holding the export's
        /// values, replacing the query's errMsg.
        /// </summary>
        public List<string> ExportGetRepairRemoveChangeinfo(string dateFrom, string dateTo, string eventName, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> list = new List<string>();
            string sql = GetRepairRemoveChangeSql(dateFrom, dateTo, eventName);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            string filePath = CitySupport.ExportOper.Export2Excel(table, "集团级拆改移执行统计", out statusCode, out errMsg);
            list.Add(filePath);
            return list;
        }
        #endregion

        #region 隐患事件统计
        public List<HiddenDangerModel> GetHiddenDangerinfo(string dateFrom, string dateTo, string eventName, string userID, string dept, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<HiddenDangerModel> list = new List<HiddenDangerModel>();
            // The builder is called with an empty event type, so no 事件类型 filter is added and every
            // hidden-danger type is counted together.
            string sql = GetHiddenDangerSql(dateFrom, dateTo, "");
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            
            foreach (DataRow item in table.Rows)
            {
                HiddenDangerModel group = new HiddenDangerModel();
                // The SQL column 企业名称 maps to the model's 企业; the other columns keep their names.
                group.企业 = item["企业名称"].ToString();
                group.上阶段遗留 = Convert.ToInt32(item["上阶段遗留"]);
                group.新增隐患 = Convert.ToInt32(item["新增隐患"]);
                group.完成隐患 = Convert.ToInt32(item["完成隐患"]);
                group.遗留隐患 = Convert.ToInt32(item["遗留隐患"]);
                group.超期未处理 = Convert.ToInt32(item["超期未处理"]);
                // Link and type are not produced by this report and stay empty strings.
                group.url = "";
                group.隐患类型 = "";
                list.Add(group);
            }
            return list;
        }

        public string GetHiddenDangerSql(string dateFrom, string dateTo, string eventType = "")
        {
            string type = "", statusCode = "";
            string sql_1 = "";
            string sql = "";
            sql_1 = "0000";
            // A non-blank eventType becomes an 'and 事件类型=...' clause that is spliced into every
            // subquery. Blank or whitespace input leaves {2} empty, so no type filter applies.
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                type = string.Format( @"and 事件类型='{0}' ",EscapeSql(eventType) );
            }
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out statusCode, out sql_1);
            if (!(configList != null && configList.Count != 0))
            {
                return "";
            }
            if (string.IsNullOrEmpty(dateFrom))
                dateFrom = "1900-01-01";
            if (string.IsNullOrEmpty(dateTo))
                dateTo = "2200-01-01";
            dateFrom = EscapeSql(dateFrom);
            dateTo = EscapeSql(dateTo);
            string connectStr = "", enterpriseName = "", databaseName = "";
            // Placeholders: {0} start, {1} end, {2} type clause, {3} database, {4} enterprise
            // name. The counts follow the same backlog, new, done and open-at-end scheme as the
            // repair report, without the station filter. t5 counts open events reported more than
            // 15 days before GETDATE and no later than the end. Because t5 is measured from the
            // server's current date, the same range can give different overdue counts on different
            // days.
            string _sql = @"
            select  '{4}' as 企业名称,t1.*,t2.*,t3.*,t4.*,t5.* from (
            select count(*) as 上阶段遗留  from [{3}].[dbo].事件隐患上报表 where (上报时间<'{0}' {2} and ((事件状态!='已处理')   or (事件状态='已处理' and 更新时间>'{0}'))) and  事件状态 != '无效' ) t1
            join (select  count(*) as 新增隐患  from [{3}].[dbo].事件隐患上报表 where 上报时间>='{0}' and 上报时间<='{1}' {2} and  事件状态 != '无效' ) t2 on 1=1
            join (select  count(*) as 完成隐患  from [{3}].[dbo].事件隐患上报表 where 事件状态='已处理' and 更新时间>='{0}' and 更新时间<='{1}' {2} and  事件状态 != '无效' )t3 on 1=1
            join (select count(*) as 遗留隐患  from [{3}].[dbo].事件隐患上报表 where 上报时间<'{1}' and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间>'{1}'))  {2} and  事件状态 != '无效' ) t4 on 1=1
            join (select count(*)as 超期未处理 from [{3}].[dbo].[事件隐患上报表] where datediff(day,上报时间,GETDATE()) >15 and (事件状态!='已处理') and 上报时间<='{1}' {2} and  事件状态 != '无效' ) t5 on 1=1 ";

            for (int i = 0; i < configList.Count; i++)
            {
                connectStr = configList[i].ConnectStr;
                enterpriseName = configList[i].EnterpriseName;
                databaseName = configList[i].DatabaseName;
                // The argument order differs from the repair template: the dates come first and
                // the enterprise name comes last, which matches the placeholder numbers above.
                sql += string.Format(_sql, dateFrom, dateTo, type, databaseName, enterpriseName);
                if (i != configList.Count - 1)
                {
                    sql += " UNION ";
                }
            }
            return sql;
        }
        
        public List<string> ExportGetHiddenDangerinfo(string dateFrom, string dateTo, string eventName, string userID, string dept, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> list = new List<string>();
            string sql = GetHiddenDangerSql(dateFrom, dateTo, "");
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            string filePath = CitySupport.ExportOper.Export2Excel(table, "集团级隐患事件统计", out statusCode, out errMsg);
            list.Add(filePath);
            return list;
        }
        #endregion

        #region 设备养护
        /// <summary>
        /// Builds one maintenance row per enterprise for a single equipment type and derives the
        /// completion rate in C#, because the query returns only counts.
        /// </summary>
        public List<EquipmentsMaintenanceModel> EquipmentsMaintenance(string dateFrom, string dateTo, string equipmentType, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<EquipmentsMaintenanceModel> list = new List<EquipmentsMaintenanceModel>();
            string sql = GetEquipmentsMaintenanceSql(dateFrom, dateTo, equipmentType);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            foreach (DataRow item in table.Rows)
            {
                EquipmentsMaintenanceModel model = new EquipmentsMaintenanceModel();
                model.企业 = item["企业名称"].ToString();
                // The equipment type is copied from the argument; the query does not return it.
                model.设备类型 = equipmentType;
                model.任务总数 = Convert.ToInt32(item["任务总数"]);
                model.已完成 = Convert.ToInt32(item["已完成"]);
                model.未完成 = Convert.ToInt32(item["未完成"]);
                if (model.任务总数 > 0)
                {
                    // The rate is rounded to four places before scaling, which leaves two decimals
                    // in the percentage: 3 done of 8 gives 0.375, then 37.5, then "37.5%".
                    model.完成率 = (Math.Round((Convert.ToDouble(model.已完成) / Convert.ToDouble(model.任务总数)), 4) * 100).ToString() + '%';
                }
                else
                {
                    // Zero tasks gives "0%", so there is no division by zero.
                    model.完成率 = "0%";
                }
                list.Add(model);
            }
            return list;
        }

        public string GetEquipmentsMaintenanceSql(string dateFrom, string dateTo, string equipmentType)
        {
            string sql_1 = "", statusCode = "";
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out statusCode, out sql_1);
            if (!(configList != null && configList.Count != 0))
            {
                return "";
            }
            if (string.IsNullOrEmpty(dateFrom))
                dateFrom = "1900-01-01";
            if (string.IsNullOrEmpty(dateTo))
                dateTo = "2200-01-01";
            string connectStr = "", enterpriseName = "", databaseName = "";
            DateTime timeFrom;
            DateTime timeTo;
            // TryParse leaves DateTime.MinValue when a string can't be parsed. Only the parsed
            // values reach the query; the raw strings are not used after this point.
            DateTime.TryParse(dateFrom, out timeFrom);
            DateTime.TryParse(dateTo, out timeTo);
            // Any dictionary value other than "1", including an empty one, enables the
            // 26th-to-26th shift, and TransTime still leaves partial-month ranges unchanged.
            string t = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("统计使用自然月");
            if (t != "1")
            {
                //转化为具体自然月日期
                TransTime(timeFrom, timeTo, out timeFrom, out timeTo);
            }

            string sql = "";
            // Placeholders: {0} start, {1} end, {2} task table, {3} ledger table, {4} database,
            // {5} enterprise. A task counts when it overlaps the window: it begins before the end
            // and finishes at or after the start, and only rows with 是否存在 = 1 are counted. 未完成
            // includes a NULL 是否完成, so 已完成 plus 未完成 equals 任务总数.
            string _sql = @"select '{5}' as 企业名称,t1.*,t2.*,t3.*  from (select COUNT(*)任务总数 from [{4}].[dbo].{2} join [{4}].[dbo].{3} on 
                           [{4}].[dbo].{2}.计划ID = [{4}].[dbo].{3}.ID 
                           where 1=1 and 开始时间<'{1}' and 结束时间>='{0}' and [{4}].[dbo].{2}.是否存在 = 1 )t1 
                           join 
                           (select COUNT(*)已完成 from [{4}].[dbo].{2} join [{4}].[dbo].{3} on [{4}].[dbo].{2}.计划ID = [{4}].[dbo].{3}.ID 
                            where 1=1  and 是否完成='1' and 开始时间<'{1}' and 结束时间>='{0}' and [{4}].[dbo].{2}.是否存在 = 1)t2 on 1=1
                           join
                           (select COUNT(*)未完成 from [{4}].[dbo].{2}  join [{4}].[dbo].{3} on [{4}].[dbo].{2}.计划ID = [{4}].[dbo].{3}.ID 
                           where 1=1  and (是否完成<>'1' or 是否完成 is null) and 开始时间<'{1}' and 结束时间>='{0}' and [{4}].[dbo].{2}.是否存在 = 1)t3 on 1=1";

            for (int i = 0; i < configList.Count; i++)
            {
                connectStr = configList[i].ConnectStr;
                enterpriseName = configList[i].EnterpriseName;
                databaseName = configList[i].DatabaseName;
                // The table names come from each enterprise's own 设备养护配置表 row for this 业务名称, so
                // each enterprise can point at different task and ledger tables.
                string sql_2 = string.Format(@"select * from [{0}].[dbo].设备养护配置表 where  业务名称='{1}'", databaseName, EscapeSql(equipmentType));
                DataTable table_2 = DatabaseHelper.Instance.ExecuteDataTable(sql_2, out statusCode);
                // Rows[0] needs a matching configuration row in every enterprise database; without
                // one it throws, and no query is returned. When several rows match, only the first
                // is used.
                string table_1 = table_2.Rows[0]["设备任务表"].ToString();
                string table_3 = table_2.Rows[0]["设备台账表"].ToString();
                // DateTime.ToString() uses the current culture's default pattern, so SQL Server
                // has to be able to read that format back.
                sql += string.Format(_sql, timeFrom.ToString(), timeTo.ToString(), table_1, table_3, databaseName, enterpriseName);
                if (i != configList.Count - 1)
                {
                    sql += " UNION ";
                }
            }
            return sql;
        }

        /// <summary>
        /// Exports the same query with a completion-rate column added in C#, since the SQL itself
        /// returns only the three counts.
        /// </summary>
        public List<string> ExportEquipmentsMaintenance(string dateFrom, string dateTo, string equipmentTyp, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> list = new List<string>();
            string sql = GetEquipmentsMaintenanceSql(dateFrom, dateTo, equipmentTyp);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A column added without a type is a string column, so each rate is stored as text.
            table.Columns.Add("完成率");
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // NULL counts are written back as 0 so the sheet shows numbers. The two reads that
                // follow see the values already replaced.
                table.Rows[i]["任务总数"] = table.Rows[i]["任务总数"] == DBNull.Value ? 0 : Convert.ToInt32(table.Rows[i]["任务总数"]);
                table.Rows[i]["已完成"] = table.Rows[i]["已完成"] == DBNull.Value ? 0 : Convert.ToInt32(table.Rows[i]["已完成"]);
                table.Rows[i]["未完成"] = table.Rows[i]["未完成"] == DBNull.Value ? 0 : Convert.ToInt32(table.Rows[i]["未完成"]);
                double taskAll = table.Rows[i]["任务总数"] == DBNull.Value ? 0 : Convert.ToInt32(table.Rows[i]["任务总数"]);
                double finished = table.Rows[i]["已完成"] == DBNull.Value ? 0 : Convert.ToInt32(table.Rows[i]["已完成"]);
                if (taskAll > 0)
                {
                    // Same rounding as in the list method: 1 done of 4 gives 0.25, then 25, then
                    // "25%".
                    table.Rows[i]["完成率"] = (Math.Round((Convert.ToDouble(finished) / Convert.ToDouble(taskAll)), 4) * 100).ToString() + '%';
                }
                else
                {
                    table.Rows[i]["完成率"] = 0;
                }
            }
            string filePath = CitySupport.ExportOper.Export2Excel(table, "集团级设备养护", out statusCode, out errMsg);
            list.Add(filePath);
            return list;
        }
        #endregion

        #region 任务情况统计
        public List<StaticCaseReportModel> GetGroupCaseReportList(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<StaticCaseReportModel> list = new List<StaticCaseReportModel>();
            // The builder sets statusCode and errMsg first; the query call then overwrites errMsg.
            string sql = GetGroupCaseReportListSQL(dateFrom, dateTo, out statusCode, out errMsg);
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out errMsg, out statusCode);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            foreach (DataRow item in table.Rows)
            {
                StaticCaseReportModel scrm = new StaticCaseReportModel();
                scrm.企业名称 = item["企业名称"].ToString();
                // The total is the SQL sum of completed work in each category, not a count of
                // every task.
                scrm.任务总数 = DBTool.ToInt(item["任务总数"]);
                scrm.第三方巡视单 = DBTool.ToInt(item["第三方巡视单"]);
                scrm.第三方管控单 = DBTool.ToInt(item["第三方监管单"]);
                scrm.碰接置换 = DBTool.ToInt(item["碰接置换"]);
                // The three counts are joined as completed/open/total, so 7, 3 and 10 give
                // "7/3/10"; a DBNull value renders as an empty segment.
                scrm.阀门养护 = item["阀门养护完成"].ToString() + "/" + item["阀门养护未完成"].ToString() + "/" + item["阀门养护总数"].ToString();
                scrm.调压器养护 = item["调压设备养护完成"].ToString() + "/" + item["调压设备养护未完成"].ToString() + "/" + item["调压设备养护总数"].ToString();
                scrm.管网维修 = DBTool.ToInt(item["管网维修"]);
                scrm.小型拆改移 = DBTool.ToInt(item["小型拆改移"]);
                scrm.工商户安检 = item["工商户安检完成"].ToString() + "/" + item["工商户安检未完成"].ToString() + "/" + item["工商户安检总数"].ToString();
                scrm.计量表检定 = item["计量表检定完成"].ToString() + "/" + item["计量表检定未完成"].ToString() + "/" + item["计量表检定总数"].ToString();
                list.Add(scrm);
            }
            return list;
        }

        /// <summary>
        /// Returns one UNIONed task-summary SELECT per enterprise, or an empty string when none is
        /// configured.
        /// </summary>
        public string GetGroupCaseReportListSQL(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out errMsg, out statusCode);
            if (configList == null || configList.Count == 0)
            {
                return "";
            }
            if (string.IsNullOrEmpty(dateFrom))
                dateFrom = "1900-01-01";
            if (string.IsNullOrEmpty(dateTo))
                dateTo = "2200-01-01";
            DateTime timeFrom;
            DateTime timeTo;
            // Parsing happens before escaping, so the DateTime values come from the raw strings
            // while the escaped strings feed the workflow filters.
            DateTime.TryParse(dateFrom, out timeFrom);
            DateTime.TryParse(dateTo, out timeTo);
            dateFrom = EscapeSql(dateFrom);
            dateTo = EscapeSql(dateTo);
            // A value other than "1" allows the month shift, but it changes only the DateTime
            // values, and those are used only for the task-table filters.
            string t = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("统计使用自然月");
            if (t != "1")
            {
                //转化为具体自然月日期
                TransTime(timeFrom, timeTo, out timeFrom, out timeTo);

            }
            string sql = "";
            // Placeholders: {0} and {1} are the escaped dates, used on workflow end times; {4} and
            // {5} are the possibly shifted DateTime values, used on task end times; {2} is the
            // database and {3} the enterprise. Each derived table yields one row, so the comma
            // cross join gives one row per enterprise. Bounds are strict on both ends. Each open
            // column is total minus done: 10 valve tasks with 7 done gives 3.
            string _sql = @"select '{3}' as 企业名称,第三方监管单+第三方巡视单+碰接置换+调压设备养护完成+阀门养护完成+管网维修+小型拆改移+工商户安检完成+计量表检定完成 as 任务总数,*
                    ,阀门养护总数-阀门养护完成 as 阀门养护未完成
                    ,调压设备养护总数-调压设备养护完成 as 调压设备养护未完成
                    ,工商户安检总数-工商户安检完成 as 工商户安检未完成
                    ,计量表检定总数-计量表检定完成 as 计量表检定未完成
                     from 
	               (select COUNT(*) as 第三方监管单 from [{2}].dbo.第三方施工工单表 join [{2}].dbo.工单流程状态表 on [{2}].dbo.第三方施工工单表.工单编号 = [{2}].dbo.工单流程状态表.工单编号 and [{2}].dbo.工单流程状态表.流程名称 = '施工管控流程' and [{2}].dbo.工单流程状态表.是否结束 = 1 and [{2}].dbo.工单流程状态表.结束时间>'{0}' and [{2}].dbo.工单流程状态表.结束时间<'{1}') A,
                    (select COUNT(*) as 第三方巡视单 from [{2}].dbo.第三方施工工单表 join [{2}].dbo.工单流程状态表 on [{2}].dbo.第三方施工工单表.工单编号 = [{2}].dbo.工单流程状态表.工单编号 and [{2}].dbo.工单流程状态表.流程名称 = '施工巡视流程' and [{2}].dbo.工单流程状态表.是否结束 = 1 and [{2}].dbo.工单流程状态表.结束时间>'{0}' and [{2}].dbo.工单流程状态表.结束时间<'{1}') B,
                    (select COUNT(*) as 碰接置换 from [{2}].dbo.碰接执行工单表 join [{2}].dbo.工单流程状态表 on [{2}].dbo.碰接执行工单表.工单编号 = [{2}].dbo.工单流程状态表.工单编号 and [{2}].dbo.工单流程状态表.是否结束 = 1 and [{2}].dbo.工单流程状态表.结束时间>'{0}' and [{2}].dbo.工单流程状态表.结束时间<'{1}') C,
                    (select COUNT(*) as 阀门养护总数 from [{2}].dbo.阀门任务表 join [{2}].dbo.阀门台账表 on [{2}].dbo.阀门任务表.计划ID=[{2}].dbo.阀门台账表.ID where [{2}].dbo.阀门任务表.结束时间>'{4}' and [{2}].dbo.阀门任务表.结束时间<'{5}') E,
                    (select COUNT(*) as 阀门养护完成 from [{2}].dbo.阀门任务表 join [{2}].dbo.阀门台账表 on [{2}].dbo.阀门任务表.计划ID=[{2}].dbo.阀门台账表.ID where [{2}].dbo.阀门任务表.是否完成 = 1 and [{2}].dbo.阀门任务表.结束时间>'{4}' and [{2}].dbo.阀门任务表.结束时间<'{5}') E1,
                    (select COUNT(*) as 调压设备养护总数 from [{2}].dbo.调压器任务表 join [{2}].dbo.调压器台账表 on [{2}].dbo.调压器任务表.计划ID=[{2}].dbo.调压器台账表.ID where [{2}].dbo.调压器任务表.结束时间>'{4}' and [{2}].dbo.调压器任务表.结束时间<'{5}') D,
                    (select COUNT(*) as 调压设备养护完成 from [{2}].dbo.调压器任务表 join [{2}].dbo.调压器台账表 on [{2}].dbo.调压器任务表.计划ID=[{2}].dbo.调压器台账表.ID where [{2}].dbo.调压器任务表.是否完成 = 1 and [{2}].dbo.调压器任务表.结束时间>'{4}' and [{2}].dbo.调压器任务表.结束时间<'{5}') D1,
                    (select COUNT(*) as 管网维修 from [{2}].dbo.管网及设备维修执行工单表 join [{2}].dbo.工单流程状态表 on [{2}].dbo.管网及设备维修执行工单表.工单编号 = [{2}].dbo.工单流程状态表.工单编号 and [{2}].dbo.工单流程状态表.是否结束 = 1 and [{2}].dbo.工单流程状态表.结束时间>'{0}' and [{2}].dbo.工单流程状态表.结束时间<'{1}') F,
                    (select COUNT(*) as 小型拆改移 from [{2}].dbo.拆改移执行工单表 join [{2}].dbo.工单流程状态表 on [{2}].dbo.拆改移执行工单表.工单编号 = [{2}].dbo.工单流程状态表.工单编号 and [{2}].dbo.工单流程状态表.是否结束 = 1 and [{2}].dbo.工单流程状态表.结束时间>'{0}' and [{2}].dbo.工单流程状态表.结束时间<'{1}') G,
                    (select COUNT(*) as 工商户安检总数 from [{2}].dbo.工商户安检任务表 join [{2}].dbo.工商户安检信息表 on [{2}].dbo.工商户安检任务表.计划ID=[{2}].dbo.工商户安检信息表.ID where [{2}].dbo.工商户安检任务表.结束时间>'{4}' and [{2}].dbo.工商户安检任务表.结束时间<'{5}') H,
                    (select COUNT(*) as 工商户安检完成 from [{2}].dbo.工商户安检任务表 join [{2}].dbo.工商户安检信息表 on [{2}].dbo.工商户安检任务表.计划ID=[{2}].dbo.工商户安检信息表.ID where [{2}].dbo.工商户安检任务表.是否完成 = 1 and [{2}].dbo.工商户安检任务表.结束时间>'{4}' and [{2}].dbo.工商户安检任务表.结束时间<'{5}') H1,
                    (select COUNT(*) as 计量表检定总数 from [{2}].dbo.工商户表具检定任务表 join [{2}].dbo.工商户表具检定信息表 on [{2}].dbo.工商户表具检定任务表.计划ID=[{2}].dbo.工商户表具检定信息表.ID where [{2}].dbo.工商户表具检定任务表.结束时间>'{4}' and [{2}].dbo.工商户表具检定任务表.结束时间<'{5}') I,
                    (select COUNT(*) as 计量表检定完成 from [{2}].dbo.工商户表具检定任务表 join [{2}].dbo.工商户表具检定信息表 on [{2}].dbo.工商户表具检定任务表.计划ID=[{2}].dbo.工商户表具检定信息表.ID where [{2}].dbo.工商户表具检定任务表.是否完成 = 1 and [{2}].dbo.工商户表具检定任务表.结束时间>'{4}' and [{2}].dbo.工商户表具检定任务表.结束时间<'{5}') I1
                    ";
            string connectStr = "", enterpriseName = "", databaseName = "";

            for (int i = 0; i < configList.Count; i++)
            {
                connectStr = configList[i].ConnectStr;
                enterpriseName = configList[i].EnterpriseName;
                databaseName = configList[i].DatabaseName;
                // timeFrom and timeTo are formatted by string.Format with the current culture,
                // while dateFrom and dateTo go in as the caller's escaped text.
                sql += string.Format(_sql, dateFrom, dateTo, databaseName, enterpriseName, timeFrom, timeTo);
                if (i != configList.Count - 1)
                {
                    sql += " UNION ";
                }
            }
            return sql;
        }


        /// <summary>
        /// The export carries the raw SQL columns, including the computed open counts, instead of
        /// the joined "done/open/total" strings built by the list method.
        /// </summary>
        public List<string> ExportGroupCaseReportList(string dateFrom, string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> list = new List<string>();
            string sql = GetGroupCaseReportListSQL(dateFrom, dateTo, out statusCode, out errMsg);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            string filePath = CitySupport.ExportOper.Export2Excel(table, "任务情况统计", out statusCode, out errMsg);
            list.Add(filePath);
            return list;
        }

        #endregion

        #region 事件上报分类统计
        /// <summary>
        /// Maps each enterprise row into per-category event counts, reading the SQL's short aliases
        /// such as 隐患 and 故障.
        /// </summary>
        public List<StaticEventReportModel> GetGroupEventReportList(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<StaticEventReportModel> list = new List<StaticEventReportModel>();
            string sql = GetGroupEventReportListSQL(dateFrom, dateTo, out statusCode, out errMsg);
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out errMsg, out statusCode);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            foreach (DataRow item in table.Rows)
            {
                StaticEventReportModel scrm = new StaticEventReportModel();
                scrm.企业名称 = item["企业名称"].ToString();
                scrm.事件总数 = DBTool.ToInt(item["事件总数"]);
                scrm.隐患事件 = DBTool.ToInt(item["隐患"]);
                scrm.小型拆改 = DBTool.ToInt(item["小型拆改"]);
                scrm.故障事件 = DBTool.ToInt(item["故障"]);
                scrm.险情事件 = DBTool.ToInt(item["险情"]);
                scrm.第三方施工事件 = DBTool.ToInt(item["第三方施工"]);
                scrm.碰接置换事件 = DBTool.ToInt(item["碰接置换"]);
                scrm.其他事件 = DBTool.ToInt(item["其他"]);
                list.Add(scrm);
            }
            return list;
        }

        public string GetGroupEventReportListSQL(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out errMsg, out statusCode);
            if (configList == null || configList.Count == 0)
            {
                return "";
            }
            if (string.IsNullOrEmpty(dateFrom))
                dateFrom = "1900-01-01";
            if (string.IsNullOrEmpty(dateTo))
                dateTo = "2200-01-01";
            dateFrom = EscapeSql(dateFrom);
            dateTo = EscapeSql(dateTo);
            string sql = "";
            // Placeholders: {0} start, {1} end, {2} database, {3} enterprise. Seven one-row counts
            // over the event tables, each limited to type-2 '站点_' station groups and to
            // non-invalid events. Both bounds are strict here, unlike the repair report's >= and
            // <=, so a report stamped exactly at either bound is left out. 事件总数 is their sum; the
            // trailing * repeats the seven columns by name.
            string _sql = @"select  '{3}' as 企业名称,隐患+故障+险情+第三方施工+小型拆改+碰接置换+其他 as 事件总数,* from 
	                (select COUNT(*) 隐患 from [{2}].dbo.事件隐患上报表 t join [{2}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 上报时间 > '{0}' and 上报时间 < '{1}' and groups.类型 = 2  and groups.名称 like '站点[_]%') A,
	                (select COUNT(*) 故障 from [{2}].dbo.事件故障上报表 t join [{2}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 上报时间 > '{0}' and 上报时间 < '{1}' and groups.类型 = 2  and groups.名称 like '站点[_]%') B,
	                (select COUNT(*) 险情 from [{2}].dbo.事件险情上报表 t join [{2}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 上报时间 > '{0}' and 上报时间 < '{1}' and groups.类型 = 2  and groups.名称 like '站点[_]%') C,
	                (select COUNT(*) 第三方施工 from [{2}].dbo.第三方施工事件表 t join [{2}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 上报时间 > '{0}' and 上报时间 < '{1}' and groups.类型 = 2  and groups.名称 like '站点[_]%') D,
	                (select COUNT(*) 小型拆改 from [{2}].dbo.事件拆改移上报表 t join [{2}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 上报时间 > '{0}' and 上报时间 < '{1}' and groups.类型 = 2  and groups.名称 like '站点[_]%') E,
                    (select COUNT(*) 碰接置换 from [{2}].dbo.碰接置换事件表 t join [{2}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 上报时间 > '{0}' and 上报时间 < '{1}' and groups.类型 = 2  and groups.名称 like '站点[_]%') F,
                    (select COUNT(*) 其他 from [{2}].dbo.其他事件上报表 t join [{2}].dbo.FLOW_GROUPS groups on t.处理站点 = groups.名称 where 事件状态 != '无效' and 上报时间 > '{0}' and 上报时间 < '{1}' and groups.类型 = 2  and groups.名称 like '站点[_]%') G";

            string connectStr = "", enterpriseName = "", databaseName = "";

            for (int i = 0; i < configList.Count; i++)
            {
                connectStr = configList[i].ConnectStr;
                enterpriseName = configList[i].EnterpriseName;
                databaseName = configList[i].DatabaseName;
                sql += string.Format(_sql, dateFrom, dateTo, databaseName, enterpriseName);
                if (i != configList.Count - 1)
                {
                    sql += " UNION ";
                }
            }
            return sql;
        }

        public List<string> ExportGroupEventReportList(string dateFrom, string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> list = new List<string>();
            string sql = GetGroupEventReportListSQL(dateFrom, dateTo, out statusCode, out errMsg);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            string filePath = CitySupport.ExportOper.Export2Excel(table, "事件上报分类统计", out statusCode, out errMsg);
            list.Add(filePath);
            return list;
        }
        #endregion

        #region 第三方施工汇总
        /// <summary>
        /// Returns an empty list when the query gives no table. Every value is kept as text, counts
        /// included.
        /// </summary>
        public List<StaticThirdPartyModel> GetThirdPartyList(string dateFrom, string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<StaticThirdPartyModel> list = new List<StaticThirdPartyModel>();
            string sql = GetThirdPartyListSQL(dateFrom, dateTo, userID, out statusCode, out errMsg);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (table == null)
            {
                return list;
            }
            for (int i = 0; i < table.Rows.Count; i++)
            {
                StaticThirdPartyModel scrm = new StaticThirdPartyModel();
                // Values are converted with ToString directly, so a NULL column becomes "".
                scrm.第三方施工总数 = table.Rows[i]["第三方施工总数"].ToString();
                scrm.新增数 = table.Rows[i]["新增数"].ToString();
                scrm.关闭施工数 = table.Rows[i]["关闭施工数"].ToString();
                scrm.监护数 = table.Rows[i]["监护数"].ToString();
                scrm.巡视反馈数 = table.Rows[i]["巡视反馈数"].ToString();
                scrm.管控反馈数 = table.Rows[i]["管控反馈数"].ToString();
                scrm.企业名称 = table.Rows[i]["企业名称"].ToString();
                list.Add(scrm);
            }
            return list;
        }

        public string GetThirdPartyListSQL(string dateFrom, string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out errMsg, out statusCode);
            if (configList == null || configList.Count == 0)
            {
                return "";
            }
            if (string.IsNullOrEmpty(dateFrom))
                dateFrom = "1900-01-01";
            if (string.IsNullOrEmpty(dateTo))
                dateTo = "2200-01-01";
            dateFrom = EscapeSql(dateFrom);
            dateTo = EscapeSql(dateTo);
            string sql = "";
            // Placeholders: {0} start, {1} end, {2} database, {3} enterprise. Each subquery
            // returns one row tagged with the constant '第三方' so the rows can be joined on that
            // column. 监护数 is total minus closed: 40 total with 15 closed leaves 25 under
            // supervision. The two feedback counts take supervision records whose linked workflow
            // is the patrol or the control process, reported strictly inside the window.
            string _sql = @"
                select  '{3}' as 企业名称,第三方施工总数,上阶段数量,新增数,关闭施工数,第三方施工总数-关闭施工数 as 监护数,巡视反馈数,管控反馈数  from 
                (select count(*) as 第三方施工总数, '第三方' as 第三方  from [{2}].[dbo].第三方施工事件表 where (上报时间<'{0}' and 
                (事件状态 != '已处理' or (事件状态='已处理' and 更新时间>='{0}'))) or (上报时间>='{0}' and 上报时间<='{1}') and 事件状态 not in ('无效') and 是否删除  is  null) A 
                join (select count(*) as 上阶段数量, '第三方' as 第三方 from [{2}].[dbo].第三方施工事件表 where 上报时间 < '{0}' and
                (事件状态 != '已处理' or (事件状态 = '已处理' and 更新时间 >= '{0}')) and 事件状态 not in ('无效') and 是否删除  is  null) B on A.第三方 = B.第三方
                join (select count(*) as 新增数, '第三方' as 第三方 from [{2}].[dbo].第三方施工事件表 where 上报时间 >= '{0}' and 上报时间 <= '{1}' and 事件状态 not in ('无效') and 是否删除  is  null) C on A.第三方 = B.第三方
                join (select count(*) as 关闭施工数, '第三方' as 第三方 from [{2}].[dbo].第三方施工事件表 where 更新时间 >= '{0}' and 更新时间 <= '{1}' and 事件状态 in ('已处理') and 是否删除  is  null) D on A.第三方 = B.第三方
                join (select count(*) as 巡视反馈数, '第三方' as 第三方  FROM [{2}].[dbo].第三方施工监管表 join [{2}].[dbo].工单流程状态表 on [{2}].[dbo].第三方施工监管表.工单编号 = [{2}].[dbo].工单流程状态表.工单编号 and [{2}].[dbo].工单流程状态表.流程名称='施工巡视流程' and [{2}].[dbo].第三方施工监管表.上报时间 > '{0}' and [{2}].[dbo].第三方施工监管表.上报时间 < '{1}') E on A.第三方 = E.第三方 
                join (select count(*) as 管控反馈数, '第三方' as 第三方 FROM [{2}].[dbo].第三方施工监管表 join [{2}].[dbo].工单流程状态表 on [{2}].[dbo].第三方施工监管表.工单编号 = [{2}].[dbo].工单流程状态表.工单编号 and [{2}].[dbo].工单流程状态表.流程名称='施工管控流程' and [{2}].[dbo].第三方施工监管表.上报时间 > '{0}' and [{2}].[dbo].第三方施工监管表.上报时间 < '{1}') F on A.第三方 = F.第三方
            ";

            string connectStr = "", enterpriseName = "", databaseName = "";

            for (int i = 0; i < configList.Count; i++)
            {
                connectStr = configList[i].ConnectStr;
                enterpriseName = configList[i].EnterpriseName;
                databaseName = configList[i].DatabaseName;
                sql += string.Format(_sql, dateFrom, dateTo, databaseName, enterpriseName);
                if (i != configList.Count - 1)
                {
                    sql += " UNION ";
                }
            }
            return sql;
        }

        public List<string> ExportThirdPartyList(string dateFrom, string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> list = new List<string>();
            string sql = GetThirdPartyListSQL(dateFrom, dateTo, userID, out statusCode, out errMsg);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            string filePath = CitySupport.ExportOper.Export2Excel(table, "第三方施工汇总", out statusCode, out errMsg);
            list.Add(filePath);
            return list;
        }


        #endregion

        #region 巡线情况统计
        /// <summary>
        /// Returns one UNIONed patrol-summary SELECT per enterprise, or an empty string when no
        /// enterprise is configured.
        /// </summary>
        public string GetPatrolStaticListSQL(string dateFrom, string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            LordaZoOper xa = new LordaZoOper();
            List<EnterpriseConfig> configList = xa.GetEnterpriseConfigInfoForStatic("", "", out errMsg, out statusCode);
            if (configList == null || configList.Count == 0)
            {
                return "";
            }
            if (string.IsNullOrEmpty(dateFrom))
                dateFrom = "1900-01-01";
            if (string.IsNullOrEmpty(dateTo))
                dateTo = "2200-01-01";
            DateTime timeFrom;
            DateTime timeTo;
            DateTime.TryParse(dateFrom, out timeFrom);
            DateTime.TryParse(dateTo, out timeTo);
            // Unlike the equipment and task reports, this section applies the month shift without
            // checking the 统计使用自然月 dictionary value.
            TransTime(timeFrom, timeTo, out timeFrom, out timeTo);
            string sql = "";
            // Placeholders: {0} start, {1} end, {2} database, {3} enterprise. A counts distinct
            // users in type-2 groups whose names contain 巡线, 管保 or 巡检, or start with 站点_. B counts
            // PATROLSTATISTICS rows of known users online in [start, end). C sums lengths and
            // points over existing tasks that overlap the window and have users assigned. Each
            // subquery tags its row with 巡线情况 so they join into one row.
            string _sql = @"select  '{3}' as 企业名称,巡线员数,上线巡线员数,计划管线长度,到位管线长度,计划点数,到位数,反馈数 from 
                        (select count(distinct users.用户ID) as 巡线员数,'巡线情况' as 巡线情况  from [{2}].[dbo].FLOW_USERS users join [{2}].[dbo].FLOW_USER_ROLE roles on users.用户ID = roles.用户ID 
                        join [{2}].[dbo].FLOW_GROUPS groups on roles.机构ID = groups.机构ID where groups.类型 = 2 and (groups.名称 like '%巡线%' or groups.名称 like '%管保%' or groups.名称 like '%巡检%' or groups.名称 like '站点[_]%')) A 
                        join (select count(用户编号) as 上线巡线员数,'巡线情况' as 巡线情况 from [{2}].[dbo].PATROLSTATISTICS p join [{2}].[dbo].FLOW_USERS users on p.用户编号 = users.用户ID
                        where 在线日期 >= '{0}' and 在线日期 < '{1}') B on A.巡线情况 = B.巡线情况
                        join (select sum(TotalLenth) as 计划管线长度,sum(PipeLenth) as 到位管线长度,sum(TotalSum) as 计划点数,sum(ArriveSum) as 到位数,sum(FeedbackSum) as 反馈数 ,'巡线情况' as 巡线情况 
                         from [{2}].[dbo].CIV_PATROL_TASK where IsExist = 1 and UserNames not in ('',',') and StartTime < '{1}' and EndTime >= '{0}' ) C on A.巡线情况 = C.巡线情况
                       ";
            string connectStr = "", enterpriseName = "", databaseName = "";
            for (int i = 0; i < configList.Count; i++)
            {
                connectStr = configList[i].ConnectStr;
                enterpriseName = configList[i].EnterpriseName;
                databaseName = configList[i].DatabaseName;
                // The dates are formatted from the parsed DateTime values, so the raw strings
                // never reach this query.
                sql += string.Format(_sql, timeFrom.ToString(), timeTo.ToString(), databaseName, enterpriseName);
                if (i != configList.Count - 1)
                {
                    sql += " UNION ";
                }
            }
            return sql;
        }

        /// <summary>
        /// Turns each enterprise's patrol sums into display text and derives the coverage, arrival
        /// and feedback rates as percentages with two decimals.
        /// </summary>
        public List<PatrolStaticModel> GetPatrolStaticList(string dateFrom, string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<PatrolStaticModel> list = new List<PatrolStaticModel>();
            string sql = GetPatrolStaticListSQL(dateFrom, dateTo, userID, out statusCode, out errMsg);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            
            try
            {
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    PatrolStaticModel model = new PatrolStaticModel();
                    model.企业名称 = table.Rows[i]["企业名称"].ToString();
                    model.巡线员数量 = table.Rows[i]["巡线员数"].ToString();
                    model.上线巡线员数量 = table.Rows[i]["上线巡线员数"].ToString();
                    // A NULL sum, which occurs when no task matches, becomes 0 before rounding to
                    // two decimals, and the result is stored as text.
                    model.计划管线长度 = Math.Round(table.Rows[i]["计划管线长度"] == DBNull.Value ? 0
                        : DBTool.ToDouble(table.Rows[i]["计划管线长度"]), 2).ToString();
                    model.到位管线长度 = Math.Round(table.Rows[i]["到位管线长度"] == DBNull.Value ? 0
                        : DBTool.ToDouble(table.Rows[i]["到位管线长度"]), 2).ToString();
                    double planLength = Convert.ToDouble(table.Rows[i]["计划管线长度"] == DBNull.Value ? 0 : table.Rows[i]["计划管线长度"]);
                    // The test reads back the rounded text, so a planned length under 0.005 also
                    // counts as zero and shows "—".
                    if (Convert.ToDouble(model.计划管线长度) == 0)
                    {
                        model.覆盖率 = "—";
                    }
                    else { model.覆盖率 = Math.Round(Convert.ToDouble(table.Rows[i]["到位管线长度"] == DBNull.Value ? 0
                            : table.Rows[i]["到位管线长度"])
                            / Convert.ToDouble(table.Rows[i]["计划管线长度"] == DBNull.Value ? 0 : table.Rows[i]["计划管线长度"]) * 100, 2) + "%"; }
                    // The point counts are kept as text, and only the arrival count is normalised
                    // below before the rate test.
                    model.计划点数 = DBTool.ToString(table.Rows[i]["计划点数"]);
                    model.到位数 = DBTool.ToString(table.Rows[i]["到位数"]);
                    model.反馈数 = DBTool.ToString(table.Rows[i]["反馈数"]);
                    // An empty arrival count is replaced with "0" so that the Convert.ToInt32
                    // below can parse it.
                    model.到位数 = model.到位数 == "" ? "0" : model.到位数;
                    // With no points reached, both rates show "—" instead of a number.
                    if (Convert.ToInt32(model.到位数) == 0)
                    {
                        model.到位率 = "—";
                        model.反馈率 = "—";
                    }
                    else
                    {
                        // Both rates use the planned point count as the denominator: 45 reached of
                        // 60 planned gives 75%, and 30 feedbacks of 60 gives 50%.
                        model.到位率 = Math.Round((DBTool.ToDouble(table.Rows[i]["到位数"] == DBNull.Value ? 0 : table.Rows[i]["到位数"])
                            / Convert.ToInt32(table.Rows[i]["计划点数"] == DBNull.Value ? 0 : table.Rows[i]["计划点数"])) * 100, 2) + "%";
                        model.反馈率 = Math.Round((DBTool.ToDouble(table.Rows[i]["反馈数"] == DBNull.Value ? 0 : table.Rows[i]["反馈数"])
                            / Convert.ToInt32(table.Rows[i]["计划点数"] == DBNull.Value ? 0 : table.Rows[i]["计划点数"])) * 100, 2) + "%";
                    }
                    list.Add(model);
                }
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so callers receive a plain Exception without
                // the original exception type or stack trace.
                throw new Exception(ex.Message);
            }
            return list;
        }

        public List<string> ExportPatrolStaticList(string dateFrom, string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
           
            errMsg = "";
            List<string> list = new List<string>();
            string sql = GetPatrolStaticListSQL(dateFrom, dateTo, userID, out statusCode, out errMsg);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // ExportOper here resolves through the using alias to Robot.ExportOper, not to the
            // CitySupport.ExportOper that the other exports call by full name.
            string filePath = ExportOper.Export2Excel(table, "巡线情况统计", out statusCode, out errMsg);
            list.Add(filePath);
            return list;
        }
        #endregion
    }
}
