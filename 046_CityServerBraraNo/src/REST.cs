/*
 * Serves the IREST operations, mostly as thin wrappers: each one turns string paging arguments
 * into integers, calls ProjectManageOper, EquipmentMaintenance or ThirdConstructionRecordOper, and
 * copies the returned list, status code, error text and counts into a Results or Status object.
 * Several methods build T-SQL here instead, through DataBaseHelper or
 * Robot.DatabaseHelper.Instance. GetplanInfoList calls GetDepartTree, which calls GetUserStations,
 * so a user list is narrowed in steps: by the maintenance roles configured for the business, then
 * by the caller's own stations. Text placed inside SQL string literals goes through EscapeSql, and
 * user IDs put in SQL are first converted with DBTool.ToInt.
 */
using System;
using System.Data;
using System.Linq;
using System.ServiceModel.Web;
using System.CodeDom.Compiler;
using System.Collections.Generic;

using Robot;
using CityServer;
using CityServer.Lawer;
using TelnoDex;

using CityServer.BraraNo.Model;
using CityServer.BraraNo.DAL;

namespace CityServer.BraraNo
{
    public class REST : IREST
    {
        /// <summary>
        /// Reads the first FLOW_USERS 名称. If ExecuteScalar reports a non-empty statusCode, that
        /// code is returned instead, so the caller gets either a name or an error code in the same
        /// string.
        /// </summary>
        public string test()
        {
            string statusCode = "";
            string v = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out statusCode));
            if (statusCode != "")
            {
                return statusCode;
            }
            return v;
        }
        /// <summary>
        /// Passes flowName and caseNo to ProjectManageOper.GetProjectFlowData and copies its out
        /// values into the result; no page index is set because the call takes no paging input.
        /// </summary>
        public Results<ProjectFlowModal> GetProjectFlowData(string flowName,string caseNo)
        {
            Results<ProjectFlowModal> result = new Results<ProjectFlowModal>();

            string statusCode = "", errMsg = "";
            int totalCount = 0;
            ProjectManageOper op = new ProjectManageOper();
            List<ProjectFlowModal> re = op.GetProjectFlowData(flowName,caseNo, out statusCode, out errMsg, out totalCount);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = re;
            result.totalRcdNum = totalCount;

            return result;
        }

        /// <param name="reporDateFrom">上报日期-开始时间</param>
        /// <param name="reporDateTo">上报日期-结束时间</param>
        public Results<ProjcetCaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            Results<ProjcetCaseItem> results = new Results<ProjcetCaseItem>();
            string statsCode = "0000";
            string errMsg = "";
            int pageNumber = 0, pageIndexNumber = 0, totallRecord = 0;
            // int.TryParse leaves 0 when the text is null, empty or not a number, so "abc" or ""
            // reaches the manager as page 0 or size 0.
            int.TryParse(pageIndex, out pageIndexNumber);
            int.TryParse(pageSize, out pageNumber);
            ProjectManageOper manager = new ProjectManageOper();
            // The manager takes its arguments in a different order from this method: reporDateFrom
            // and reporDateTo come after userId, not after dateTo. Keep the names matched when
            // editing.
            results.getMe = manager.GetCaseOverviewBoxWithPaging(pageNumber, pageIndexNumber, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, out totallRecord, out statsCode, out errMsg);
            results.totalRcdNum = totallRecord;
            // Echoes the parsed index, e.g. "3" gives 3 and "" gives 0, so the client sees the
            // page that was actually queried.
            results.currentPageIndex = pageIndexNumber;
            results.say.statusCode = statsCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// Lists the work items currently held by userID, with paging and filters, via
        /// GetCurrentUserDoingBox.
        /// </summary>
        public Results<TelnoDex.CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string businessType,
            string operType, string eventState, string caseStatus, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav)
        {
            
            Results<CaseItem> results = new Results<CaseItem>();
            string statsCode = "0000";
            string errMsg = "";
            int pageNumber = 0, pageIndexNumber = 0, totallRecord = 0;
            int.TryParse(pageIndex, out pageIndexNumber);
            int.TryParse(pageSize, out pageNumber);
            ProjectManageOper manager = new ProjectManageOper();
            // caseStatus is passed after the out parameters, as the manager's last argument, even
            // though it sits in the middle of this method's own parameter list.
            results.getMe = manager.GetCurrentUserDoingBox(userID, pageNumber, pageIndexNumber, sortFields, direction, sysType, businessType, operType, eventState, flowName, flowNodeName, eventInfo, dateFrom, dateTo, isReaded, isFav, out totallRecord, out statsCode, out errMsg, caseStatus);
            results.totalRcdNum = totallRecord;
            results.currentPageIndex = pageIndexNumber;
            results.say.statusCode = statsCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// Paged list of equipment maintenance plans. statsCode and errMsg are left unassigned here
        /// because the out parameters of the manager call always give them values.
        /// </summary>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area,
            string planStatus, string useStatus, string taskInfo, string typeValve, string filter, string equipStatus, string gisStatus)
        {
            Results<ScheduleTask> results = new Results<ScheduleTask>();
            string statsCode, errMsg;
            int pageNumber = 0, pageIndexNumber = 0, totallRecord = 0;
            int.TryParse(pageIndex, out pageIndexNumber);
            int.TryParse(pageSize, out pageNumber);
            EquipmentMaintenance manager = new EquipmentMaintenance();
            // The filters go to the manager in the same order as this method's parameters, with
            // the paging integers in place of the raw strings.
            results.getMe = manager.GetEquipmentMaintenancePlanList(userID, pageNumber, pageIndexNumber, sortFields, direction, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo, typeValve, filter, equipStatus, gisStatus, out totallRecord, out statsCode, out errMsg);
            results.say.statusCode = statsCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndexNumber;
            results.totalRcdNum = totallRecord;
            return results;
        }

        /// <summary>
        /// 获取运维任务列表
        /// </summary>
        /// <param name="sortFields">排序字段：格式&lt;字段名1,字段名2.&gt;</param>
        /// <param name="notStartTime">
        /// 任务开始时间的限制：
        /// 默认传入10，查询开始时间在当日10点之之前的所有任务。
        /// 可传入-1，查询所有任务。
        /// 可传入0-24的时间，若在此限制时间前有派发过的任务，则可在此限制时间之前接收任务
        /// 若超过限制时间处于无任务接收状态，则之后的任务不可进行反馈
        /// </param>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleTasks(string userID, string planType, string cureMan,
            string taskInfo, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo,
            string endDateFrom, string endDateTo, string checkState,
            string station, string area, string gisCode, string deviceID, string feedBackState, int notStartTime,
            string id = "", string typeValve = "", string pageType = "", string taskField = "")
        {
            // notStartTime is forwarded unchanged, so the 10, -1 and 0 to 24 cases described above
            // are handled by GetEquipScheduleTasks, not here. The optional id, typeValve, pageType
            // and taskField default to empty strings.
            Results<ScheduleTask> results = new Results<ScheduleTask>();
            string statsCode, errMsg;
            int pageNumber = 0, pageIndexNumber = 0, totallRecord = 0;
            int.TryParse(pageIndex, out pageIndexNumber);
            int.TryParse(pageSize, out pageNumber);
           
            EquipmentMaintenance manager = new EquipmentMaintenance();
            results.getMe = manager.GetEquipScheduleTasks(userID, planType, cureMan,
            taskInfo, pageNumber, pageIndexNumber, sortFields,
            direction, bizName, dateFrom, dateTo,
            endDateFrom, endDateTo, checkState,
            station, area, gisCode, deviceID, feedBackState, notStartTime, id, typeValve, pageType, taskField, out totallRecord, out statsCode, out errMsg);
            results.say.statusCode = statsCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndexNumber;
            results.totalRcdNum = totallRecord;
            return results;
        }


        /// <summary>
        /// 营业执行完成运维任务明细导出
        /// </summary>
        /// <param name="sortFields">排序字段：格式&lt;字段名1,字段名2.&gt;</param>
        /// <param name="pageType">页面类型（ 1- 营业执行页面跳转）</param>
        public Results<string> EquipmentMaintenanceScheduleTasksExport(string userID, string planType, string cureMan,
            string taskInfo, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo,
            string endDateFrom, string endDateTo, string checkState,
            string station, string area, string gisCode, string pageType, string taskField)
        {
            // Takes the same filters as GetEquipmentMaintenanceScheduleTasks, minus deviceID,
            // feedBackState, notStartTime, id and typeValve. The manager returns the export
            // location, which is placed in getMe.
            Results<string> results = new Results<string>();
            string statsCode, errMsg;
            int pageNumber = 0, pageIndexNumber = 0, totallRecord = 0;
            int.TryParse(pageIndex, out pageIndexNumber);
            int.TryParse(pageSize, out pageNumber);

            EquipmentMaintenance manager = new EquipmentMaintenance();
            results.getMe = manager.GetEquipScheduleTasksExportUrl(userID, planType, cureMan,
                taskInfo, pageNumber, pageIndexNumber, sortFields,
                direction, bizName, dateFrom, dateTo,
                endDateFrom, endDateTo, checkState,
                station, area, gisCode, pageType, taskField, out totallRecord, out statsCode, out errMsg);
            results.say.statusCode = statsCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndexNumber;
            results.totalRcdNum = totallRecord;
            return results;
        }

        /// <summary>
        /// 获取运维任务创建时1.3定制的按序查岗表
        /// </summary>
        /// <param name="userID">当前登陆人</param>
        public Results<CityServer.BraraNo.Model.UserInfo> GetplanInfoList(string userID,string bizName)
        {
            Results<CityServer.BraraNo.Model.UserInfo> result = new Results<CityServer.BraraNo.Model.UserInfo>();
            // Base query: distinct users joined to groups of 类型 2 whose 名称 starts with the literal
            // "站点_" (in a T-SQL LIKE, [_] matches an underscore instead of any single character),
            // restricted to four VISIBLE values. 站点 and 机构ID are selected so the rows can be
            // mapped below.
            string sql = @"	SELECT DISTINCT groups.名称 AS 站点, groups.机构ID, users.*
		                            FROM FLOW_USERS users
			                            JOIN FlOW_USER_ROLE roles ON users.用户ID = roles.用户ID
			                            JOIN FLOW_GROUPS groups ON groups.机构ID = roles.机构ID
		                            WHERE groups.类型 = 2
			                            AND groups.名称 LIKE '站点[_]%'
			                            AND (groups.VISIBLE = '业务系统' or groups.VISIBLE = '巡检系统' or groups.VISIBLE = '手持系统' or groups.VISIBLE = 'all')";
            string statusCode = "";
            string errMsg = "";
            // The 状态='正常' filter is added only when FLOW_USERS has a 状态 column, so the query works
            // on schemas with or without it. The statusCode set by this check is not read
            // afterwards.
            if (DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "状态", out statusCode))
            {
                sql = sql + " and users.状态='正常'";
            }

            //用户层级特殊控制
            if (DBTool.ToInt(userID) > 0)
            {
                // sql2 lists the station groups of the caller. Wrapping the base query in a join
                // on 机构ID keeps only users who share at least one station with the caller. A
                // userID that converts to 0 or less skips this, and users of every station are
                // returned.
                string sql2 = @"  SELECT DISTINCT groups.机构ID,groups.名称
		                                FROM FLOW_USERS users
			                                JOIN FlOW_USER_ROLE roles ON users.用户ID = roles.用户ID
			                                JOIN FLOW_GROUPS groups ON groups.机构ID = roles.机构ID
		                                WHERE groups.类型 = 2
			                                AND users.用户ID = "+DBTool.ToInt(userID)+@"
			                                AND groups.名称 LIKE '站点[_]%'";

                sql = @"select DISTINCT userInfoT.* from (" + sql + @") userInfoT 
                                join (" + sql2 + @") selfStationT 
                                 on userInfoT.机构ID=selfStationT.机构ID ";
            };

            // The user IDs from GetDepartTree filter the unit query below. When it returns an
            // empty list (for example when bizName is blank), no ID filter is added. Its
            // statusCode and errMsg are not copied into result.
            List<TelnoDex.UserInfo> userList= GetDepartTree(bizName, userID, out statusCode, out errMsg);
            List<string> userIDList = new List<string>();
            for (int i = 0; i < userList.Count; i++)
            {
                userIDList.Add(userList[i].用户ID);
            }

            //级联出一级单位、二级单位、角色、角色编码
         string    newSql = @"select * from (SELECT
                                users.用户ID 角色ID,
								users.名称,
								users.工号,	
								firstGroups.名称 as 一级单位,
								firstGroups.编码 as 一级单位编码,
								secondGroups.机构ID as 二级单位ID,
								secondGroups.名称 as 二级单位,
								secondGroups.编码 as 二级单位编码,
								roleGroups.名称 as 角色,
								roleGroups.编码 as 角色编码
							FROM
								FLOW_USERS users
							LEFT JOIN FLOW_USER_ROLE roles ON users.用户ID = roles.用户ID
							LEFT JOIN FLOW_GROUPS secondGroups on secondGroups.机构ID = roles.机构ID
							left join (select * from FLOW_GROUPS where 级别 = 1 and 类型 = 1) firstGroups  on  (secondGroups.编码 = firstGroups.编码 or secondGroups.编码 like firstGroups.编码 + '-%')
							left join (select * from FLOW_GROUPS where 类型 = 2) roleGroups on roleGroups.机构ID = secondGroups.机构ID
							where secondGroups.类型 = 1) t where 1=1 ";

           // The unit query joins each user to the 类型 1 groups they belong to (二级单位). It finds the
           // 一级单位 as a 级别 1 group whose 编码 equals the second-level 编码 or is a prefix of it
           // followed by "-", e.g. "A01" matches "A01-03". Here the user IDs are appended unquoted
           // as a comma list, e.g. "12,40".
           if (userIDList.Count > 0)
           {
               newSql = newSql + " and t.角色ID in (" + String.Join(",", userIDList) + ")";
           };

            // The station query and the unit query are matched on the user 名称, not on the ID. Only
            // users present in both sets survive, and one row is produced per matching pair.
            string sql3 = "select * from (" + sql + ") t inner join (" + newSql + ") t2 on t.名称 = t2.名称 ";

            // A null table means the query failed: the helper's message is returned with code 1001
            // and no rows.
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql3, out errMsg);
            if (dt == null)
            {
                result.say.errMsg = errMsg;
                result.say.statusCode = "1001";
                return result;
            }
            // Each joined row becomes one UserInfo, with no de-duplication here. int.Parse throws
            // if 机构ID or 用户ID is empty or not numeric.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                CityServer.BraraNo.Model.UserInfo info = new CityServer.BraraNo.Model.UserInfo();
                info.StationName = dt.Rows[i]["站点"].ToString();
                info.StationID = int.Parse(dt.Rows[i]["机构ID"].ToString());
                info.ID = int.Parse(dt.Rows[i]["用户ID"].ToString());
                info.Name = dt.Rows[i]["名称"].ToString();
                result.getMe.Add(info);
            }
            return result;
        }

        /// <summary>
        /// 取人员树
        /// </summary>
        /// <param name="bizName">业务名称</param>
        public List<TelnoDex.UserInfo> GetDepartTree(string bizName, string userID, out string statusCode, out string errMsg)
        {
            // Success defaults. The blank-bizName branch sets 1001, and the GetUserStations call
            // further down may replace both values.
            statusCode = "0000";
            errMsg = "";
            List<TelnoDex.UserInfo> data = new List<TelnoDex.UserInfo>();
            if (string.IsNullOrWhiteSpace(bizName))
            {
                errMsg = "业务名称未传入";
                statusCode = "1001";
                return data;
            }
            EquipmentMaintenance manager = new EquipmentMaintenance();
            // The business config holds a comma-separated list of role names in 养护人员角色. Outer
            // commas are trimmed before splitting, e.g. ",R1,R2," gives ["R1","R2"].
            List<string> roles = manager.GetTableInfo(bizName)["养护人员角色"].ToString().Trim(',').Split(',').ToList();
            // Split always returns at least one element, so an empty setting arrives as a single
            // "" and is caught by the roles[0] test. This branch sets only errMsg, so statusCode
            // stays 0000.
            if (roles.Count == 0 || roles == null || roles[0] == "")
            {
                errMsg = "没有配置养护人员角色或者养护人员角色配置有错误";
                return data;
            }

            List<string> quted = new List<string>();
            for (int i = 0; i < roles.Count; i++)
            {
                // Each role name becomes a quoted SQL literal with its quotes doubled, e.g. O'Neil
                // becomes 'O''Neil', ready for the IN list.
                quted.Add("'" + EscapeSql(roles[i]) + "'");
            }
            string near = string.Join(",", quted);

            #region 解决业务类型按用户机构分组问题
            // Role names are matched against FLOW_GROUPS.名称 to get the group IDs that stand for
            // those roles.
            string sql = string.Format("select distinct 机构ID from [FLOW_GROUPS]  where 名称 in ({0})", near);
            var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            List<string> jigou = new List<string>();
            // dic records the IDs of users holding a configured role. The station step below keeps
            // only users found here.
            Dictionary<string, bool> dic = new Dictionary<string, bool>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jigou.Add(dt.Rows[i]["机构ID"].ToString());
            }


            if (jigou.Count == 0)
            {
                return data;
            }

            // The organisation IDs come straight from query results. If none were found, the
            // empty list was returned above.
            string sql6 = string.Format("select distinct users.名称 用户名,users.用户ID  from [FLOW_USERS] users \r\n                    left join [FLOW_USER_ROLE] role on users.用户ID = role.用户ID where role.机构ID in ({0})", string.Join(",", jigou));
            // Every user holding any of the role groups becomes the first candidate list. This
            // list is what the method returns when the caller has no station.
            var dt1 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql6, out errMsg);
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                TelnoDex.UserInfo o = new TelnoDex.UserInfo();
                o.用户ID = dt1.Rows[i]["用户ID"].ToString();
                o.用户名 = dt1.Rows[i]["用户名"].ToString();
                data.Add(o);
                dic.Add(o.用户ID,true);
            }
            // quted is cleared so it can be reused for the station names of the caller.
            quted.Clear();
            //过滤掉站外人员
            List<string> station = GetUserStations(userID, out statusCode, out errMsg);
            for (int i = 0; i < station.Count; i++)
            {
                quted.Add("'" + EscapeSql(station[i]) + "'");
            }
            near = string.Join(",", quted);
            //如果当前人没有站外，则直接返回
            if (station.Count > 0)
            {
                sql = string.Format("select 机构ID from [FLOW_GROUPS]  where 名称 in ({0})", near);
                dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                List<string> jigoulist = new List<string>();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    jigoulist.Add(dt.Rows[i]["机构ID"].ToString());
                }
                string sql7 = string.Format("select distinct users.名称 用户名,users.用户ID  from [FLOW_USERS] users \r\n                    left join [FLOW_USER_ROLE] role on users.用户ID = role.用户ID where role.机构ID in ({0})", string.Join(",", jigoulist));
                dt1 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql7, out errMsg);

                // The role-based list is discarded and rebuilt from the station query, keeping
                // only the IDs present in dic.
                data.Clear();
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    TelnoDex.UserInfo o = new TelnoDex.UserInfo();
                    o.用户ID = dt1.Rows[i]["用户ID"].ToString();
                    o.用户名 = dt1.Rows[i]["用户名"].ToString();
                    if (dic.ContainsKey(o.用户ID))
                    {
                        data.Add(o);
                    }
                }
            }
	        return data;
            #endregion
        }

        /// <summary>
        /// 获取人员归属站点
        /// </summary>
        public List<string> GetUserStations(string userID, out string statusCode, out string errMsg)
        {
            // Station names come from groups of 类型 2 named "站点_..." that are linked to the user's
            // roles. userID goes through DBTool.ToInt before it is put into the SQL.
            statusCode = "0000";
            errMsg = "";
            List<string> listStation = new List<string>();
            string sql = string.Format(@"SELECT groups.[名称] FROM FLOW_USER_ROLE role LEFT JOIN FLOW_GROUPS groups ON role.[机构ID] = groups.[机构ID] WHERE role.[用户ID] = {0} AND groups.[类型] = 2 AND groups.[名称] LIKE '站点[_]%'", DBTool.ToInt(userID));
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A failed query, a reported error or no matching rows all return an empty list with
            // code 31001 and the message extended with a note about missing role configuration.
            if (dt == null || errMsg != "" || dt.Rows.Count == 0)
            {
                statusCode = "31001";
                errMsg = errMsg + errMsg + ",或人员未配置角色";
                return listStation;
            }

            foreach (DataRow row in dt.Rows)
            {
                // A user can reach the same station through several roles, so duplicate names are
                // dropped and the first-seen order is kept.
                if (!listStation.Contains(row["名称"].ToString()))
                {
                    listStation.Add(row["名称"].ToString());
                }

            }
            return listStation;
        }

        /// <summary>
        /// 暂定任务制作
        /// </summary>
        public CityServer.Lawer.Status TaskMaker(string dateFrom, string dateEnd, string planId,string userId, string userName, TaskMakerList infos)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            result.statusCode = "0000";
            string errMsg = "";
            TelnoDex.MaintenanceConfigMng configuration = new MaintenanceConfigMng();
            string statusCode;
            // Loads the maintenance configuration for the business, which supplies the task table
            // name. Any error text stops the method with 1002 before any SQL runs.
            configuration.InitConfig(userId, infos.bizName, "", "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.statusCode = "1002";
                result.errMsg = "配置信息存在错误";
                return result;
            }
            string planTable = configuration.accountTable;
            string taskTable = configuration.taskTable;

            string taskIDs = null;
            // When no plan IDs are given, they are derived from the filter fields of infos through
            // the same plan query as the list screen, with "" in the useStatus and filter
            // positions, and joined with commas.
            if (string.IsNullOrWhiteSpace(planId))
            {
                string bizName=infos.bizName;
            string queryDateFrom=infos.dateFrom;
            string queryDateTo=infos.dateTo;
            string station=infos.station;
            string area=infos.area;
            string planStatus=infos.planStatus;
            string taskInfo=infos.taskInfo;
            string typeValve=infos.typeValve;
            string equip=infos.equipStatus;
            string gis=infos.gisStatus;
                EquipmentMaintenance manager = new EquipmentMaintenance();

                List<int> plans = manager.GetEquipmentMaintenancePlanListID(userId, bizName, queryDateFrom, queryDateTo, station, area, planStatus, "", taskInfo, typeValve,"", equip, gis, out statusCode, out errMsg);
                planId = String.Join(",", plans.ToArray());

            }
            List<string> planIdList = new List<string>();
            // Keeps only the tokens that parse as integers, so " 12, x,7" becomes "12,7". This
            // means planId holds only digits and commas when it is inserted into the IN clause.
            foreach (string part in planId.Split(','))
            {
                int parsedId;
                if (int.TryParse(part.Trim(), out parsedId))
                {
                    planIdList.Add(parsedId.ToString());
                }
            }
            planId = String.Join(",", planIdList);
            // If no token parses, there is nothing to update.
            if (planIdList.Count == 0)
            {
                return result;
            }
            // Selects the tasks of these plans whose start and end times equal dateFrom and
            // dateEnd exactly. taskTable comes from the configuration and is concatenated into the
            // statement as is.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select ID from "+taskTable+" where 计划ID in (" + planId + ") and 开始时间 = '" + EscapeSql(dateFrom) + "' and 结束时间 = '" + EscapeSql(dateEnd) + "' ", out errMsg);
            foreach (DataRow row in dt.Rows)
            {
                // Builds a quoted ID list with a trailing comma, e.g. IDs 5 and 9 give "'5','9',".
                // When it stays null, no task matched and the method returns 0000 without updating
                // anything.
                taskIDs = taskIDs + "'" + EscapeSql(DBTool.ToString(row["ID"])) + "',";
            }
            if (taskIDs == null)
            {
                return result;
            }
            // Strips the final comma left by the loop above.
            taskIDs = taskIDs.Remove(taskIDs.LastIndexOf(","));
            // DateTime.Now.ToString() uses the current culture's format, so the database has to
            // accept that text as a date.
            string dateNow = DateTime.Now.ToString();
            // Stamps the creator name and the creation time on every matched task in a single
            // UPDATE. A failure reported by it returns 1004 together with the helper's message.
            DataBaseHelper.ExecuteNonQuery("update " + taskTable + " set 任务创建人 = '" + EscapeSql(userName) + "' , 创建时间  = '" + dateNow + "' where ID in (" + taskIDs + ")", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.statusCode = "1004";
                result.errMsg += errMsg;
                return result;
            }
            return result;
        }

        /// <summary>
        /// [UI]第三方施工记录列表
        /// </summary>
        public Results<ThirdConstructionRecordNew> GetThirdConsRecordWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo,string station)
        {
            // Forwards the filters to ThirdConstructionRecordOper and returns its records.
            Results<ThirdConstructionRecordNew> results = new Results<ThirdConstructionRecordNew>();
            string statsCode = "";
            string errMsg = "";
            int totallRecord = 0, pageNumber = 0, pageIndexNumber = 0;
            int.TryParse(pageSize, out pageNumber);
            int.TryParse(pageIndex, out pageIndexNumber);
            //执行操作
            ThirdConstructionRecordOper operater = new ThirdConstructionRecordOper();
            List<ThirdConstructionRecordNew> temp_list = operater.GetThirdConsRecordWithPaging(pageNumber, pageIndexNumber, sortFields, direction, userId, flowName, reporter, eventInfo, dateFrom, dateTo, station, out totallRecord, out statsCode, out errMsg);
            //返回结果
            results.say.statusCode = statsCode;
            results.say.errMsg = errMsg;
            results.getMe = temp_list;
            // Paging metadata is filled only when page size and index are both positive and
            // sortFields is not blank. For example, size "20", index "1" and sortFields "" leave
            // currentPageIndex and totalRcdNum unset.
            if (pageNumber > 0 && pageIndexNumber > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = pageIndexNumber;
                results.totalRcdNum = totallRecord;
            }
            return results;
        }

        /// <summary>
        /// 导出第三方施工记录列表
        /// </summary>
        public Results<string> ExportThirdConsRecord(string sortFields, string direction, string flowName, string reporter, string eventInfo, string dateFrom, string dateTo,string station)
        {
            // Exports with the same filters as the list but without paging or user. The single
            // link from the operator is added as the only element of getMe.
            Results<string> results = new Results<string>();
            string statsCode = "";
            string errMsg = "";
            //执行操作
            ThirdConstructionRecordOper operater = new ThirdConstructionRecordOper();
            string exportLink = operater.ExportThirdConsRecord(sortFields, direction, flowName, reporter, eventInfo, dateFrom, dateTo, station, out statsCode, out errMsg);
            //返回结果
            results.say.statusCode = statsCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(exportLink);
            return results;
        }

        /// <summary>
        /// 根据业务类型和用户ID获取区域（根据人员所在站点获取区域）
        /// </summary>
        public Results<AreaInfo> GetAreaNameRelateToBiz(string userID, string bizName, string station="")
        {
            // station defaults to "" and is passed through, so callers may omit it. Area lookup
            // and filtering happen in GetAreasRelationToBizName.
            Results<AreaInfo> result = new Results<AreaInfo>();
            string statusCode;
            string errMsg;
            //根据站点名称查询区域
            EquipmentMaintenance manager = new EquipmentMaintenance();
            result.getMe = manager.GetAreasRelationToBizName(userID, bizName,station, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 人员一次安排多个任务新增接口
        /// </summary>
        public CityServer.Lawer.Status MultiTentativeInfoSaveInfo(string userID,TaskMakerList info)
        {
            // Saves all the tentative tasks described by info through the manager and returns its
            // status code and message unchanged.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string statusCode;
            string errMsg;
            EquipmentMaintenance manager = new EquipmentMaintenance();
            manager.MultiTentativeInfoSaveInfo(info, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 导出设备详细信息列表任务情况列表（当前页）
        /// </summary>
        public Results<string> ExportEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area,
            string taskInfo, string typeValve, string filter, string planStatus, string useStatus, string equipStatus, string gisStatus)
        {
            // This method's parameter order differs from GetEquipmentMaintenanceScheduleList:
            // taskInfo, typeValve and filter come before planStatus and useStatus. They are
            // forwarded to the manager in that same order.
            Results<string> results = new Results<string>();
            string statsCode, errMsg;
            int pageNumber = 0, pageIndexNumber = 0, totallRecord = 0;
            int.TryParse(pageIndex, out pageIndexNumber);
            int.TryParse(pageSize, out pageNumber);
            EquipmentMaintenance manager = new EquipmentMaintenance();
            results.getMe = manager.ExportEquipmentMaintenancePlanList(userID, pageNumber, pageIndexNumber, sortFields, direction,
                bizName, dateFrom, dateTo, station, area,
                taskInfo, typeValve, filter, planStatus, useStatus, equipStatus, gisStatus, out totallRecord, out statsCode, out errMsg);
            results.say.statusCode = statsCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = pageIndexNumber;
            results.totalRcdNum = totallRecord;
            return results;
        }

        /// <summary>
        /// 修正第三方施工工单表的数据缺失情况
        /// </summary>
        public string SyncEventInfoToCase()
        {
            try
            {
                // Selects work orders whose 施工地点 is NULL or empty, joined through 工单流程状态表 to their
                // third-party construction event. Events with 是否删除 = '1' are excluded. An order
                // whose event also has an empty 施工地点 is selected again on every run.
                DataTable newDt = DataBaseHelper.ExecuteDataTable("select A.工单编号 as Code,C.* from 第三方施工工单表 A join 工单流程状态表 B on A.工单编号 = B.工单编号 join\r\n                            第三方施工事件表 C on B.事件编号 = C.事件编号 where (A.施工地点 is NULL or A.施工地点 = '') and (C.是否删除 is NULL or C.是否删除 <> '1')");
                // These columns are copied from the event row (C.*) to the work order. Each name
                // must exist in both tables, because it is read from the row and also written in
                // the UPDATE.
                string[] columnNames = new string[] { "施工地点", "施工点名称", "施工类型", "施工行业", "施工方式", "开工时间", "计划完工时间", "建设单位", "建设方联系人", "建设方联系人电话", "施工单位", "施工方联系人", "施工方联系人电话", "备注", "现场录音", "现场照片", "专项监护方案", "安全交底告知书", "安全警示标识", "安全监护联系卡", "安全保护协议" };
                foreach (DataRow dr in newDt.Rows)
                {
                    string code = DBTool.ToString(dr["Code"]);
                    string setValues = "";
                    for (int i = 0; i < columnNames.Length; i++)
                    {
                        // Every value is written as a quoted string literal, date columns
                        // included, and the trailing comma is trimmed afterwards, e.g. "施工地点 =
                        // 'X',备注 = ''".
                        setValues = setValues + columnNames[i] + " = '" + EscapeSql(DBTool.ToString(dr[columnNames[i]])) + "',";
                    }
                    setValues = setValues.Trim(',');
                    DataBaseHelper.ExecuteNonQuery("update 第三方施工工单表 set " + setValues + "  where 工单编号 = '" + EscapeSql(code) + "'");
                }
            }
            catch (Exception e)
            {
                // The first exception stops the loop. Orders updated before it stay updated, and
                // the caller gets "异常：" plus the message, or "" on success.
                return "异常：" + e.Message;
            }
            return "";
        }

        /// <summary>
        /// Doubles single quotes so that a value stays inside a T-SQL string literal, e.g. O'Neil
        /// becomes O''Neil. Null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
