/*
 * Exposes the service's REST operations. Almost every method creates a helper object, forwards its
 * arguments, and copies the helper's result plus its out status and message into a Results or
 * Status envelope. The event-state statistic is the exception: it builds its own SQL. getEventSql
 * unions one select per configured event table, GetEventStatisticSql wraps that union to split the
 * station list and count events per state, and GetEventStateCount runs the query and sums the
 * counts. GetPatrolList loops over patrol flow groups and collects each group's task totals.
 */
using CityServer.CaseCenter;
using CityServer.GISProject;
using CityServer.ELDANEX.DAL;
using CityServer.ELDANEX.Model;
using CityServer.Lawer;
using CityWorkFlow.Module;
using MapGISCitySvr_Patrol_Standard.Module;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Status = CityServer.Lawer.Status;

namespace CityServer.ELDANEX
{
    /// <summary>
    /// The only member data is commonFields, so separate calls share nothing else; each call
    /// creates its own helper objects.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// 事件的统计语句
        /// </summary>
        /// <param name="eventTypes">事件类型</param>
        /// <param name="stations">站点</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        private string GetEventStatisticSql(string eventTypes, string stations, string startTime, string endTime, string stationField, string statType = "")
        {
            // Only the event types are passed here; the time range and station filters are applied
            // later in the outer query. If no event configurations exist this returns an empty
            // string, and the method returns "" at once.
            string sql = this.getEventSql(eventTypes, "", "", "");

            string where = "";

            string stateField = "事件状态";
            string retSql = "";
            if (string.IsNullOrEmpty(sql))
            {
                return retSql;
            }
            if (string.IsNullOrEmpty(stationField))
            {
                // When no station column is named, events are grouped by 处理站点.
                stationField = "处理站点";
            }
            // The column name is bracket-quoted with any "]" doubled, so "a]b" becomes "[a]]b]".
            // The column must be one of the fields selected by getEventSql, because the wrapping
            // query reads it from that union.
            stationField = "[" + stationField.Replace("]", "]]") + "]";
            if (!string.IsNullOrEmpty(stations))
            {
                where += " and CHARINDEX(replace(站点,'站点_',''), '" + stations.Replace("'", "''") + "')>0 ";
            }
            if (!string.IsNullOrEmpty(startTime))
            {
                where += " and 上报时间 >='" + startTime.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(endTime))
            {
                where += " and 上报时间 <='" + endTime.Replace("'", "''") + "'";
            }

            // The station column's comma list is wrapped in <n> elements, so "A,B" becomes
            // <n>A</n><n>B</n>. CROSS APPLY then yields one row per station, and LEN>0 drops empty
            // entries. An event listed under two stations is counted in each. ARITHABORT ON is set
            // because SQL Server requires it for xml data type methods such as nodes() and
            // value().
            retSql = @"Set ARITHABORT ON; select " + stateField + @", count(1) count
                            from  (select 事件编号," + stationField + @",上报时间, 事件名称, 事件状态, convert(xml, '<n>' + replace(" + stationField + @", ',', '</n><n>') + '</n>') as vxml 
                                from  (" + sql + @") t) a
                                   cross apply (select k.n.value('.', 'nvarchar(80)') 站点
                               from  a.vxml.nodes('n') k(n) ) bs  
                                where
                                    LEN(站点)>0 " + where + @" 
                                group by 
                                    " + stateField;

            return retSql;
        }
        /// <summary>
        /// Produces one select per configured event table and joins them with "union all". fields
        /// defaults to commonFields, and when no configurations are found the result is an empty
        /// string.
        /// </summary>
        private string getEventSql(string eventTypes, string fields = "", string startTime = "", string endTime = "")
        {
            List<CaseEventConfig> listConfigs = CaseCenter.CaseManageOper.GetCaseEventConfig(eventTypes);
            fields = fields == "" ? this.commonFields : fields;
            string condition = "";
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                // The time values are inserted into the condition as they are given.
                condition += " and 上报时间>='" + startTime + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                condition += " and 上报时间<='" + endTime + "'";
            }
            // "where 1=1" lets every condition start with " and". With two configurations on
            // tables T1 and T2 the result is "select f from T1 where 1=1 … union all select f from
            // T2 where 1=1 …".
            var query = from cf in listConfigs
                        let sql = $"select {fields}  from {cf.eventTable} where 1=1  {condition}"
                        select sql;

            return string.Join(" union all ", query);
        }
        /// <summary>
        /// 测试代码
        /// </summary>
        public string test()
        {
            // Returns a fixed string and does nothing else.
            return "测试成功";
        }

        /// <summary>
        /// 获取事件的上报站点列表
        /// </summary>
        /// <param name="eventTypes">事件类型列表</param>
        /// <returns></returns>
        public Results<string> GetReporters(string eventTypes)
        {
            CaseManageOper oper = new CaseManageOper();
            // Passes straight through to CaseManageOper, as do GetContrastData, GetTypeRatio and
            // GetEventStateRatio below.
            return oper.GetReporters(eventTypes);
        }

        /// <summary>
        /// 事件数量对比
        /// </summary>
        /// <param name="eventTypes">事件类型</param>
        /// <param name="fisrtYear">年限1</param>
        /// <param name="SecondYear">年限2</param>
        public Results<string> GetContrastData(string eventTypes, string fisrtYear, string SecondYear)
        {
            CaseManageOper oper = new CaseManageOper();
            return oper.GetContrastData(eventTypes, fisrtYear, SecondYear);
        }

        /// <summary>
        /// 事件类型统计
        /// </summary>
        /// <param name="year">年限</param>
        public Results<string> GetTypeRatio(string eventTypes, string year)
        {
            CaseManageOper oper = new CaseManageOper();
            return oper.GetTypeRatio(eventTypes, year);
        }

        public Results<string> GetEventStateRatio(string eventTypes, string eventState, string dateFrom, string dateTo)
        {
            CaseManageOper oper = new CaseManageOper();
            return oper.GetEventStateRatio(eventTypes, eventState, dateFrom, dateTo);
        }

        /// <summary>
        /// 保存数据到表(为保持数据结构可以非事件表添加数据)
        /// </summary>
        /// <param name="tableName">要保存数据的表</param>
        /// <param name="userId">保存数据的用户ID</param>
        /// <param name="data">数据</param>
        /// <returns>正风呢根据ID</returns>
        public Results<int> SaveTableDataInfo(string tableName, string userId, TelnoDex.FlowNodeMeta data)
        {
            Results<int> result = new Results<int>();
            string err;
            string status;
            FlowConfigOper oper = new FlowConfigOper();
            // The single ID returned becomes the only element of getMe, and FlowConfigOper's
            // status and error text are copied into say.
            int flowNodeId = oper.SaveTableDataInfo(tableName,data,out status ,out err , userId);

            result.getMe.Add(flowNodeId);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        /// <summary>
        /// 保存数据到表(为保持数据结构可以非事件表添加数据)
        /// </summary>
        /// <param name="tableName">要保存数据的表名</param>
        /// <param name="key">要验证的数据字段值</param>
        /// <param name="value">要验证的数据字段值</param>
        /// <param name="userId">保存数据的用户ID</param>
        /// <param name="data">数据</param>
        /// <returns>正风呢根据ID</returns>
        public Results<int> EditTableDataInfo(string tableName,string key,string value,string id,string userId,TelnoDex.FlowNodeMeta data)
        {
            Results<int> result = new Results<int>();
            string err;
            string status;
            FlowConfigOper oper = new FlowConfigOper();
            // id is used only when no key is given: key "" with id "12" becomes key "ID", value
            // "12". When a key is supplied, id is ignored.
            if(!string.IsNullOrWhiteSpace(id)&&string.IsNullOrWhiteSpace(key))
            {
                key = "ID";
                value = id;
            }
            int flowNodeId = oper.EditTableDataInfo(tableName,key,value, data, out status, out err, userId);

            result.getMe.Add(flowNodeId);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        #region 获取能管核查系统的数据转达

        /// <summary>
        /// 获取燃气能源管理系统的某一张表的某数据list
        /// </summary>
        public Results<string> GetTableFieldDataYuan(string table,string field)
        {
            CaseManageOper oper = new CaseManageOper();
            // Passes the table and field through unchanged.
            return oper.GetTableFieldDataYuan(table, field);
        }

        /// <summary>
        /// 获取燃气能源管理系统的某一行的数据
        /// </summary>
        public Results<YAData> GetTableDataYuan(string field)
        {
            Results<YAData> result = new Results<YAData>();
            string err;
            string status;
            CaseManageOper oper = new CaseManageOper();
            // The row data, status and error all come from CaseManageOper.
            result.getMe = oper.GetTableDataYuan(field, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }

        #endregion

        public List<Station> GetStationList(string stationTypeID, double fx, double fy, double range)
        {
            ScadaHeplerYJ scadaHelper = new ScadaHeplerYJ();

            // Forwards the station type and the query point with its range as given.
            return scadaHelper.GetStationList(stationTypeID, fx, fy, range);
        }

        #region 同步Robot服务数据: 用户， 表记， 缴费记录

        /// <summary>
        /// 同步Robot服务数据.用户表.
        /// 增量式；
        /// 用户依据 下账户 关联.
        /// </summary>
        public Status SyncUserData_Meter()
        {
            // The "0000" start value is replaced by the out parameter. errMsg is built as
            // "reason:result", for example "ok:15" when reason is "ok" and the helper returns 15.
            var code = "0000";
            string reason = "";

            Status result = new Status();
            var syncResult = GasChargeHelper.SyncUserData_Meter(
                out code, out reason);

            result.statusCode = code;
            result.errMsg = string.Format("{0}:{1}", reason, syncResult);
            return result;
        }

        /// <summary>
        /// 同步Robot服务数据.用户表.
        /// 增量式；
        /// 用户依据 下账户 关联.
        /// </summary>
        public Status SyncUserData_User()
        {
            // Follows the same pattern as SyncUserData_Meter: the out code becomes statusCode, and
            // reason plus the returned value become errMsg.
            var code = "0000";
            string reason = "";

            Status result = new Status();
            var syncResult = GasChargeHelper.SyncUserData_User(
                out code, out reason);

            result.statusCode = code;
            result.errMsg = string.Format("{0}:{1}", reason, syncResult);
            return result;
        }
        /// <summary>
        /// 同步Robot服务数据.账单表.
        /// 增量式；
        /// 用户依据 下账户 关联.
        /// 日期格式： YYMMDD
        /// </summary>
        public Status SyncUserData_BillRecord(string date, string isAll)
        {
            var code = "0000";
            string reason = "";

            Status result = new Status();
            // date and isAll are passed to the helper unchanged; their handling is up to
            // GasChargeHelper.
            var syncResult = GasChargeHelper.SyncUserData_BillRecord(
                date, isAll,
                out code, out reason);

            result.statusCode = code;
            result.errMsg = string.Format("{0}:{1}", reason, syncResult);
            return result;
        }
        /// <summary>
        /// 同步Robot服务数据.缴费表.
        /// 增量式；
        /// 用户依据 下账户 关联.
        /// 日期格式： YYMMDD
        /// </summary>
        public Status SyncUserData_PayRecord(string date, string isAll)
        {
            var code = "0000";
            string reason = "";

            Status result = new Status();
            // Same envelope as the bill-record sync, with its own helper call.
            var syncResult = GasChargeHelper.SyncUserData_PayRecord(
                date, isAll,
                out code, out reason);

            result.statusCode = code;
            result.errMsg = string.Format("{0}:{1}", reason, syncResult);
            return result;
        }
        #endregion

        /// <summary>
        /// 获取事件列表(克拉玛依全部为管网运行事件)
        /// </summary>
        public Results<TelnoDex.EventItem> GetEventBoxWithThrid(string isOver, string pageSize, string pageIndex, string sortFields, string direction
            , string userID, string businessType, string eventState, string eventName, string eventInfo, string station
            , string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            Results<TelnoDex.EventItem> result = new Results<TelnoDex.EventItem>();
            string err;
            string status;
            int recordCount = 0;

            int pSize = 0;
            int pIndex = 0;
            // A page value that fails to parse leaves 0, which turns off the paging details
            // further down.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);

            EventManageOper manageOper = new EventManageOper();
            // All filtering and paging is done by EventManageOper; this method only fills the
            // envelope.
            var ret = manageOper.GetEventBoxWithThrid(isOver, pSize, pIndex, sortFields, direction, userID, businessType, eventState, eventName, eventInfo, station
                , reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType, out recordCount, out err, out status);

            result.say.statusCode = err;
            result.say.errMsg = status;
            result.getMe = ret;

            // The current page and total record count are set only when size and index are both
            // positive and a sort field is given; otherwise they keep their defaults.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //如果是分页获取列表，则需要返回总页数， 判断是不是最后一页
                result.currentPageIndex = pIndex;
                result.totalRcdNum = recordCount;
            }

            return result;
        }

        public Results<StatisticData> GetEventStateCount(string eventTypes, string stations, string startTime, string endTime, string stationField)
        {
            Results<StatisticData> result = new Results<StatisticData>();

            // "0000" is the status reported on success.
            string finResult = "0000";
            string finMessage;
            List<StatisticData> retList = new List<StatisticData>();

            var sqlWhere = GetEventStatisticSql(eventTypes, stations, startTime, endTime, stationField);//获取sql
            // A non-empty message from the query is treated as failure: the method returns status
            // "1002" with that message and no rows. This includes the case where no event types
            // are configured and the SQL is empty.
            DataTable getEventResult = Lawer.DataBaseHelper.ExecuteDataTable(sqlWhere, out finMessage);//获取执行结果
            //检查和异常处理
            if (!string.IsNullOrEmpty(finMessage))
            {
                result.say.statusCode = "1002";
                result.say.errMsg = finMessage;
                return result;
            }
            int sum = 0;//事件总和
            // Each row is one state with its count, and the counts are summed into totalRcdNum:
            // rows of 3 and 5 give 8.
            foreach (DataRow itemRow in getEventResult.Rows)
            {
                string state = itemRow["事件状态"].ToString();
                int count = Lawer.DBTool.ToInt(itemRow["count"]);
                sum += count;
                retList.Add(new StatisticData() { state = state, count = count });
            }

            result.getMe = retList;
            result.totalRcdNum = sum;
            result.say.statusCode = finResult;
            result.say.errMsg = finMessage;

            return result;
        }


        /// <summary>
        /// 分用户角色获取账户数据
        /// </summary>
        public Results<UserAccountModal> GetAccountPeople(string bizName, string departID, string userRole, string userId)
        {

            // The envelope is marked "0000" before the call and that status is never changed here,
            // whatever AccountOper returns.
            Results<UserAccountModal> result = new Results<UserAccountModal>() { say = { errMsg = "", statusCode = "0000" } };
            AccountOper oper = new AccountOper();
            result.getMe = oper.GetAccountPeople(bizName, departID, userRole, userId);
            return result;
        }


        /// <summary>
        /// 写入紧急事件记录
        /// </summary>
        /// <returns>执行是否成功</returns>
        public Status CreateEmergencyEvent()
        {
            ScadaHeplerYJ schelper = new ScadaHeplerYJ();
            // Returns ScadaHeplerYJ's Status unchanged.
            Status ret = schelper.CreateEmergencyEvent();
            return ret;
        }

        /// <summary>
        /// 同步用户气价和户型信息
        /// </summary>
        /// <returns>停止信息</returns>
        public Status SyncUserInfoOfType()
        {
            GasChargeHelper gascharge = new GasChargeHelper();
            // Like the two methods after it, this creates a GasChargeHelper and returns its Status
            // as is.
            Status ret = gascharge.SyncUserInfoOfType();
            return ret;
        }


        /// <summary>
        /// 用户扣费
        /// </summary>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <returns>信息</returns>
        public Status SyncUserGasConsumption(string startTime,string endTime)
        {
            GasChargeHelper gascharge = new GasChargeHelper();
            Status ret = gascharge.SyncUserGasConsumption(startTime,endTime);
            return ret;
        }

        /// <summary>
        /// 进销存台账统计(日，月，年)
        /// </summary>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">终止时间</param>
        /// <returns>信息</returns>
        public Status SyncTotalGasConsumption(string startTime, string endTime)
        {
            GasChargeHelper gascharge = new GasChargeHelper();
            Status ret = gascharge.SyncTotalGasConsumption(startTime,endTime);
            return ret;
        }


        /// <summary>
        /// 获取事件列表(克拉玛依按事件转台做查询)
        /// </summary>
        public Results<TelnoDex.EventItem> GetEventBoxByStatus(string isOver, string pageSize, string pageIndex, string sortFields, string direction
            , string userID, string businessType, string eventState, string eventName, string eventInfo, string station
            , string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType)
        {
            Results<TelnoDex.EventItem> result = new Results<TelnoDex.EventItem>();
            string err;
            string status;
            int recordCount = 0;

            int pSize = 0;
            int pIndex = 0;
            // Parsing follows GetEventBoxWithThrid; only the EventManageOper method called
            // differs.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);

            EventManageOper manageOper = new EventManageOper();
            var ret = manageOper.GetEventBoxByStatus(isOver, pSize, pIndex, sortFields, direction, userID, businessType, eventState, eventName, eventInfo, station
                , reportDepart, reporter, dateFrom, dateTo, area, sysType, timeType, out recordCount, out err, out status);

            result.say.statusCode = err;
            result.say.errMsg = status;
            result.getMe = ret;

            // Paging details follow the same rule as GetEventBoxWithThrid: set only for a positive
            // size and index with a sort field.
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //如果是分页获取列表，则需要返回总页数， 判断是不是最后一页
                result.currentPageIndex = pIndex;
                result.totalRcdNum = recordCount;
            }

            return result;
        }

        public List<KeyValueModal> GetPatrolList(string startTime, string endTime)
        {
            List<KeyValueModal> retList = new List<KeyValueModal>();
            // In LIKE, "_" matches any single character, so this pattern selects any 名称 of the
            // form 站点?巡检?… and not only the literal underscore.
            var listGroup = Lawer.DataBaseHelper.ExecuteDataTable("select * from flow_groups where 名称 like '站点_巡检_%'");
            foreach (DataRow dr in listGroup.Rows)
            {
                string bizName = Lawer.DBTool.ToString(dr["名称"]);
                var model = new KeyValueModal();
                model.name = bizName;
                // Called once per group, with the group name as bizName and the requested time
                // range. Only the first entry of getMe supplies the totals.
                var listPatrol = MapGISCitySvr_Patrol_Standard.Module.MyPlan.TaskStatisticalReport("", "", bizName, startTime, endTime, "", "", "", "", "");
                if (listPatrol.getMe.Count > 0)
                {
                    model.arriveCount = Lawer.DBTool.ToInt(listPatrol.getMe[0].arriveNumSum);
                    model.sum = Lawer.DBTool.ToInt(listPatrol.getMe[0].totalNumSum);
                }

                else
                {
                    // A group with no report entries is still listed, with both counts set to 0.
                    model.arriveCount = 0;
                    model.sum = 0;
                }
                retList.Add(model);

            }

            return retList;
        }
        /// <summary>
        /// 获取当前用户管理项目列表
        /// </summary>
        /// <param name="gisProjectStatus">项目状态</param>
        /// <param name="gisProjectInfo">项目关键字</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">截至日期</param>
        public Results<ProjectInfo> GetProjectList(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, bool isDXB = false, string type = "")
        {
            // The paging arguments are passed through as strings; ProjectQueryOper builds the
            // whole result.
            var retList = ProjectQueryOper.GetProjectList(userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize, isDXB, type);

            return retList;
        }
        /// <summary>
        /// 分页获取账户列表数据
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">截至日期</param>
        /// <param name="dateField">查询字段</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="accountName">台账类型</param>
        /// <param name="info">查询关键字</param>
        /// <param name="sqlWhere">其他条件</param>
        /// <param name="userId">操作用户</param>
        /// <param name="station">所属站点</param>
        public Results<TelnoDex.AccountModel> GetAccountPageList(string dateFrom
            , string dateTo, string dateField, string pageSize, string pageIndex, string sortFields
            , string direction, string accountName, string info, string sqlWhere, string userId, string device, string station)
        {
            Results<TelnoDex.AccountModel> result = new Results<TelnoDex.AccountModel>();
            string message;
            string status;
            int recordCount = 0;

            int pSize = 0;
            int pIndex = 0;
            // A value that fails to parse becomes 0 and is passed to AccountOper as 0.
            int.TryParse(pageIndex, out pIndex);
            int.TryParse(pageSize, out pSize);

            AccountOper oper = new AccountOper();
            result.getMe = oper.GetAccountPageList(dateFrom
                , dateTo, dateField, pSize, pIndex, sortFields
                , direction, accountName, info, sqlWhere, userId, device, station, out recordCount, out message, out status);

            result.say.statusCode = message;
            result.say.errMsg = status;
            // Unlike the event lists, the page index and total count are always filled here.
            result.currentPageIndex = pIndex;
            result.totalRcdNum = recordCount;
            return result;
        }

        /// <summary>
        /// 导出台账
        /// </summary>
        /// <param name="accountName">字段（台账类型）</param>
        /// <param name="info">值</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="IDArrs">需导出的记录GID</param>
        public Results<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere, string station)
        {
            Results<string> result = new Results<string>();

            string finMessage;
            string finStatus;

            AccountOper oper = new AccountOper();
            // The GIDs in IDArrs and the extra condition are handed to AccountOper as they are.
            result.getMe = oper.ExportAccountList(accountName, info, dateFrom, dateTo, IDArrs, sqlWhere, station, out finMessage, out finStatus);

            result.say.statusCode = finMessage;
            result.say.errMsg = finStatus;

            return result;
        }

        /// <summary>
        /// The default select list for getEventSql. Because the per-table selects are joined with
        /// "union all", every configured event table needs these columns in this order. The
        /// statistic query depends on 事件状态, 上报时间 and the chosen station column being among them.
        /// </summary>
        private string commonFields = "事件编号,事件状态,事件名称,处理站点,上报站点,上报人名称,上报人部门,上报时间,坐标位置,更新时间,更新状态,现场图片,现场录音";
    }
}
