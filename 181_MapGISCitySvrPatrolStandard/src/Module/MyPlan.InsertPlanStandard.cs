/*
 * Runs raw SQL against the patrol database for a partial plan class. Its lookups cover child
 * areas, equipment feedback configuration filtered by the caller's stations, the feedback fields
 * of each configuration, and travel modes. InsertPlanStandard creates a standard patrol plan: it
 * parses a URL-encoded body, rejects duplicate equipment numbers through IsRepeated, and resolves
 * the creator's name, department and stations plus the default assignees. It then widens the
 * filter IDs with GetFilterIds, names them with GetFilterNames, inserts the row, and hands the new
 * ID to the follow-up writers, ending with UpdatePlanStation. String values placed in SQL go
 * through EscapeSqlText; several methods add missing columns at runtime before writing.
 */
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Activation;
using System.Text;
using System.Web;
using TelnoDex;
using Newtonsoft.Json;
using System.ServiceModel.Web;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Manage;
using Peldavia.MapGISCitySvr.Lawer;
using System.Collections.Specialized;
using System.Runtime.Serialization.Json;
using CityServer.CataLogManager.Operation;
using CityServer.DataTypes;
using CityServer.DataTypes.CataLog;
using MapGISCitySvr_Patrol_Standard.Common;
using MapGISCitySvr_Patrol_Standard.Entity;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        /// Returns a single 1 or 0 telling whether the area has existing (IsExist = 1) child areas.
        /// "巡检" searches CIV_PATROL_AREA by ParentID and "养护" searches 设备养护区域表 by 上级区域ID; query
        /// text is chosen only for those two type values.
        /// </summary>
        public static Robot.ResultsEx<int> GetAreaHasChild(string id, string type)
        {
            Robot.ResultsEx<int> result = new Robot.ResultsEx<int>();

            string sql = "";
            string errMsg = "";
            if (!string.IsNullOrWhiteSpace(type))
            {
                if (type == "巡检")
                {
                    sql = "select CASE when COUNT(*) > 0 then 1 else 0 end as 是否有下级区域 from CIV_PATROL_AREA where ParentID = '" + EscapeSqlText(id) + "' and IsExist =1";
                }

                else if (type == "养护")
                {
                    sql = "select CASE when COUNT(*) > 0 then 1 else 0 end as 是否有下级区域 from 设备养护区域表 where 上级区域ID = '" + EscapeSqlText(id) + "' and IsExist =1";
                }
            }
            int hasChild = 0;
            System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table or any error text ends the call with status "0001" and the database
            // message; getMe is left as constructed.
            if (dt == null || errMsg != "")
            {
                result.say.statusCode = "0001";
                result.say.errMsg = errMsg;
                return result;
            }
            // The CASE over COUNT(*) yields exactly one row, so a successful call normally adds
            // one element: 1 if any child exists, else 0.
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                hasChild = Convert.ToInt32 (dr["是否有下级区域"]);
                result.getMe.Add(hasChild);
            }
            return result;
        }

        /// <summary>
        /// Lists the non-deleted equipment feedback configurations visible to the user, ordered by
        /// 顺序, GIS图层 and 图层名称. The user's stations come from WorkFlowManageOper.GetStation. Every
        /// row also triggers a separate FetchFeedbackItem query to fill its field list, so one call
        /// costs one query plus one per row. Any thrown error, including the one raised on a failed
        /// query, becomes status "1004" with the message prefixed by "查询失败:".
        /// </summary>
        public static Robot.ResultsEx<Entity.工单设备反馈配置表> FetchEquipmentList(string userID)
        {
            Robot.ResultsEx<Entity.工单设备反馈配置表> result = new Robot.ResultsEx<Entity.工单设备反馈配置表>();
            try
            {
                CityServer.Lawer.Results<string> stations = WorkFlowManageOper.GetStation(userID, "0", "");
                string errMsg = "";
                string sql = "select * from 工单设备反馈配置表 where (是否删除 is null or 是否删除 = '' or 是否删除 = 0)  order by 顺序,GIS图层,图层名称";
                System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // Deleted rows are those whose 是否删除 is set and non-zero; null, empty and 0 all
                // count as live.
                if (dt == null || errMsg != "") throw new Exception("查询出错");
                List<Entity.工单设备反馈配置表> dataList = new List<Entity.工单设备反馈配置表>();
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    Entity.工单设备反馈配置表 model = new Entity.工单设备反馈配置表();
                    model.ID = Convert.ToInt32(dr["ID"]);
                    model.Name = dr["图层名称"].ToString();
                    model.流程名称 = dr["流程名称"].ToString();
                    model.节点名称 = dr["节点名称"].ToString();
                    model.反馈表名 = dr["反馈表名"].ToString();
                    // The nested result's status is not inspected; only its getMe list is copied
                    // into the model.
                    model.FeedbackDicItems = FetchFeedbackItem( dr["ID"].ToString()).getMe;
                    model.字段集 = dr["字段集"].ToString();
                    model.LayerName = dr["GIS图层"].ToString();
                    model.LayerFilter = dr["GIS过滤条件"].ToString();
                    model.Order = dr["顺序"].ToString();
                    model.Station = dr["站点"].ToString();
                    bool hasStation = true;
                    if (!string.IsNullOrWhiteSpace(model.Station)) // 如果设备工单配置表的站点为空，表示不与站点关联
                    {
                        hasStation = false;
                        // Commas at both ends are trimmed before splitting, so a stored value
                        // ",A,B," becomes ["A","B"]; the row is kept as soon as one of these
                        // appears in the user's station list.
                        string[] stationList = model.Station.Trim(',').Split(',');
                        if (stationList.Length > 0)
                        {
                            foreach (string s in stationList)
                            {
                                if (stations.getMe.Contains(s))
                                {
                                    hasStation = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Rows tied to stations the user does not have are dropped before GroupName is
                    // read and before they reach the output list.
                    if (!hasStation)
                    {
                        continue;
                    }

                    model.GroupName = dr["分组类型"].ToString();
                    dataList.Add(model);
                }
                result.getMe = dataList;
            }
            catch (Exception ex)
            {
                result.say.errMsg = "查询失败:" + ex.Message; result.say.statusCode = "1004";
            }
            return result;
        }

        /// <summary>
        /// Returns the configured form fields of the feedback table named in the given
        /// configuration row, ordered by 显示顺序. The join against information_schema.columns keeps a
        /// configured field only when a column of that exact name really exists in that table.
        /// with(nolock) reads without taking shared locks, so uncommitted rows can appear. 只读 and
        /// 显示顺序 go through DBTool.ToInt; the other mapped values are plain strings.
        /// </summary>
        public static Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.工单表字段配置表> FetchFeedbackItem(string equipmentID)
        {
            Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.工单表字段配置表> result = new Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.工单表字段配置表>();
            try
            {
                string errMsg = "";
                string sql = "select ID, 表名, 字段名, 别名, 类型, 形态, 配置信息, 预设值, 只读, 显示顺序 from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 1=1\n";
                sql += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
                // The subquery picks the table name by configuration ID; if no configuration has
                // that ID it yields NULL, the equality matches nothing, and the list comes back
                // empty rather than failing.
                sql += "and 表名 = (select 反馈表名 from 工单设备反馈配置表 where ID = '" + EscapeSqlText(equipmentID) + "') order by 显示顺序\n";

                System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null || errMsg != "") throw new Exception("查询出错");
                List<Entity.工单表字段配置表> dataList = new List<Entity.工单表字段配置表>();
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    Entity.工单表字段配置表 model = new Entity.工单表字段配置表();
                    model.ID = Convert.ToInt32(dr["ID"]);
                    model.表名 = dr["表名"].ToString();
                    model.Name = dr["字段名"].ToString();
                    model.别名 = dr["别名"].ToString();
                    model.类型 = dr["类型"].ToString();
                    model.形态 = dr["形态"].ToString();
                    model.只读 = DBTool.ToInt(dr["只读"]);
                    model.显示顺序 = DBTool.ToInt(dr["显示顺序"]);
                    dataList.Add(model);
                }
                result.getMe = dataList;
            }
            catch (Exception ex)
            {
                result.say.errMsg = "查询失败:" + ex.Message; result.say.statusCode = "1004";
            }
            return result;
        }

        /// <summary>
        /// Returns the travel modes as the children of the dictionary node named 行进方式, in ORDERID
        /// order, each as a numeric NODEID and its NODENAME.
        /// </summary>
        public static Robot.ResultsEx<Entity.TravelInfo> FetchTravelList(string userID)
        {
            Robot.ResultsEx<Entity.TravelInfo> result = new Robot.ResultsEx<Entity.TravelInfo>();
            try
            {
                string errMsg = "";
                string sql = "select NODEID,NODENAME from SYSDATADICTIONARY where PARENTID in (select NODEID from SYSDATADICTIONARY where NODENAME='行进方式') order by ORDERID";
                System.Data.DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dt == null || errMsg != "")
                {
                    throw new Exception("查询失败");
                }
                List<Entity.TravelInfo> dataList = new List<Entity.TravelInfo>();
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    Entity.TravelInfo model = new Entity.TravelInfo();
                    model.ID = Convert.ToInt32(dr["NODEID"]);
                    model.Name = dr["NODENAME"].ToString();
                    dataList.Add(model);
                }
                result.getMe = dataList;
            }
            catch (Exception ex)
            {
                result.say.errMsg = "查询失败:" + ex.Message; result.say.statusCode = "1004";
            }
            return result;
        }

        /// <summary>
        /// Recomputes the Station column of patrol plans from their assigned users. A user matches
        /// when ',' + name + ',' occurs in UserNames, so UserNames must be stored wrapped in
        /// commas. Through the user's roles it collects groups of 类型 2 whose name contains "站点_"
        /// ([_] makes the underscore literal in LIKE). FOR XML PATH('') joins the distinct names,
        /// each followed by a comma, and a leading comma is added. Groups 站点_A and 站点_B give
        /// ",站点_A,站点_B,". Plans whose users match no such group are absent from T and keep their
        /// old Station.
        /// </summary>
        public static int UpdatePlanStation(string planID)
        {
            string sql = @"update CIV_PATROL_PLAN set Station = T.站点
                            from CIV_PATROL_PLAN,
                            (
	                            select ID,',' + 站点 as 站点
	                            from
	                            (
		                            select ID, 
		                            ( select 名称 + ','
		                            from 
		                            (select distinct CIV_PATROL_PLAN.ID,FLOW_GROUPS.名称 from 
		                            CIV_PATROL_PLAN 
		                            join FLOW_USERS on CIV_PATROL_PLAN.UserNames like '%,' + FLOW_USERS.名称 + ',%' and CIV_PATROL_PLAN.UserNames != ''
		                            join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
		                            join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID 
		                            and FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '%站点[_]%') t2
		                            where t2.ID =  t1.ID
		                            FOR XML PATH('')) as 站点
		                            from 
		                            (select distinct CIV_PATROL_PLAN.ID,FLOW_GROUPS.名称 from 
		                            CIV_PATROL_PLAN 
		                            join FLOW_USERS on CIV_PATROL_PLAN.UserNames like '%,' + FLOW_USERS.名称 + ',%' and CIV_PATROL_PLAN.UserNames != ''
		                            join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
		                            join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID 
		                            and FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '%站点[_]%') t1
		                            group by ID
	                            ) t2
                            ) T
                            where CIV_PATROL_PLAN.ID = T.ID and CIV_PATROL_PLAN.UserNames != '' and CIV_PATROL_PLAN.IsExist = 1";
            // With an empty planID every existing plan with non-empty UserNames is recomputed;
            // otherwise only the given plan is.
            if (!string.IsNullOrEmpty(planID))
            {
                sql += " and CIV_PATROL_PLAN.ID = '" + EscapeSqlText(planID) + "'";
            }
            return Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);

        }

        /// <summary>
        /// Same station recomputation as UpdatePlanStation, applied to CIV_PATROL_TASK rows. An
        /// empty taskID updates every existing task with non-empty UserNames, otherwise only the
        /// given task. The result is what ExecuteNonQuery returns for the update.
        /// </summary>
        public static int UpdateTaskStation(string taskID)
        {
            string sql = @"update CIV_PATROL_TASK set Station = T.站点
                        from CIV_PATROL_TASK,
                        (
	                        select ID,',' + 站点 as 站点
	                        from
	                        (
		                        select ID, 
		                        ( select 名称 + ','
		                        from 
		                        (select distinct CIV_PATROL_TASK.ID,FLOW_GROUPS.名称 from 
		                        CIV_PATROL_TASK 
		                        join FLOW_USERS on CIV_PATROL_TASK.UserNames like '%,' + FLOW_USERS.名称 + ',%' and CIV_PATROL_TASK.UserNames != ''
		                        join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
		                        join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID 
		                        and FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '%站点[_]%') t2
		                        where t2.ID =  t1.ID
		                        FOR XML PATH('')) as 站点
		                        from 
		                        (select distinct CIV_PATROL_TASK.ID,FLOW_GROUPS.名称 from 
		                        CIV_PATROL_TASK 
		                        join FLOW_USERS on CIV_PATROL_TASK.UserNames like '%,' + FLOW_USERS.名称 + ',%' and CIV_PATROL_TASK.UserNames != ''
		                        join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
		                        join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID 
		                        and FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '%站点[_]%') t1
		                        group by ID
	                        ) t2
                        ) T
                        where CIV_PATROL_TASK.ID = T.ID and  CIV_PATROL_TASK.UserNames != '' and CIV_PATROL_TASK.IsExist = 1";
            if (!string.IsNullOrEmpty(taskID))
            {
                sql += " and CIV_PATROL_TASK.ID = '" + EscapeSqlText(taskID) + "'";
            }
            return Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);

        }

        /// 获取图层名称,逗号隔开
        private static string GetFilterNames(string filterIds)
        {
            // Maps a comma-separated list of configuration IDs to their layer names in the order
            // the IDs were given. IDs whose 图层名称 is null or empty are dropped. For "3,5,9", where
            // 5 has no name, the result is "name3,name9". Blank or all-comma input, and a null
            // query result, all return "".
            string filterNames = "";
            if (string.IsNullOrWhiteSpace(filterIds)) return filterNames;
            string[] ids = filterIds.Trim(',').Split(',');
            List<string> listId = new List<string>();
            foreach (string s in ids)
            {
                if (!string.IsNullOrWhiteSpace(s))
                {
                    listId.Add(s);
                }
            }
            if (listId.Count == 0)
            {
                return "";
            }
            string sql = @"select id,图层名称 from 工单设备反馈配置表 
                            where ID  in (" + string.Join(",", listId.Select(s => "'" + EscapeSqlText(s) + "'")) + @") 
                            and (图层名称 is not null and 图层名称 <>'')";
            System.Data.DataTable dtNames = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dtNames == null)
            {
                return "";
            }
            List<string> names = new List<string>();
            for (int i = 0; i < listId.Count; i++)
            {
                // Rows are looked up one ID at a time in the in-memory table rather than read in
                // query order, which keeps the caller's ID order. Doubling quotes also escapes
                // literals in DataTable filter expressions.
                DataRow[] drs = dtNames.Select("id = '" + EscapeSqlText(listId[i]) + "'");
                if (drs.Length > 0)
                {
                    string num = DBTool.ToString(drs[0]["图层名称"]);
                    names.Add(num);
                }
            }
            if (names.Count > 0)
            {
                filterNames = string.Join(",", names);
            }
            return filterNames;
        }

        /// <summary>
        /// Adds to filterIds the IDs of non-deleted configurations whose 图层名称 equals the LayerName
        /// of any selected point. The input is returned unchanged when there are no points, when
        /// the CIV_PATROL_PLAN_POINT table does not exist, or when the JSON deserializes to null.
        /// </summary>
        public static string GetFilterIds(string filterIds, string pointList)
        {
            if (string.IsNullOrWhiteSpace(pointList))
            {
                return filterIds;
            }
            string err = "";
            if (!Robot.DatabaseHelper.Instance.ExistTable("CIV_PATROL_PLAN_POINT", out err))
            {
                return filterIds;
            }
            List<PlanPointInfo> list = JsonConvert.DeserializeObject<List<PlanPointInfo>>(pointList);

            if (list == null)
            {
                return filterIds;
            }
            // Splitting an empty filterIds yields one empty entry, so merging IDs 7 and 8 into ""
            // returns ",7,8"; InsertPlanStandard trims the commas afterwards.
            List<string> filterIdList = filterIds.Trim(',').Split(',').ToList<string>();
            List<string> layerNameList = new List<string>();
            List<string> layerNameList1 = new List<string>();
            foreach (PlanPointInfo model in list)
            {
                if (string.IsNullOrWhiteSpace(model.LayerName))
                {
                    continue;
                }
                // Each layer name is queried only once; the quoted, escaped copies in
                // layerNameList1 form the IN list.
                if (layerNameList.Contains(model.LayerName))
                {
                    continue;
                }
                layerNameList.Add(model.LayerName);
                layerNameList1.Add("'" + EscapeSqlText(model.LayerName) + "'");
            }
            if (layerNameList1.Count > 0) //查询筛选参数配置表，将图层对应的筛选配置表ID，填充到FilterIds中
            {
                string sql = @"select ID from 工单设备反馈配置表
                                        where 图层名称 in (" + string.Join(",", layerNameList1) + @")
                                        and ([是否删除] is null or [是否删除]=0)";
                DataTable dtFilter = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtFilter != null)
                {
                    foreach (DataRow dr in dtFilter.Rows)
                    {
                        // IDs are compared as strings, so an ID already present is not added
                        // twice.
                        if (!filterIdList.Contains(dr["ID"].ToString()))
                        {
                            filterIdList.Add(dr["ID"].ToString());
                        }
                    }
                }
            }
            return string.Join(",", filterIdList);
        }
        #region 标准化生态巡防
        /// <summary>
        /// Creates a standard patrol plan from a URL-encoded form body read with Encoding.Default.
        /// It returns status "1001" when duplicate equipment numbers are found or the insert
        /// returns no ID. On success errMsg holds the success text, and the new plan's points,
        /// checked equipment, layers and stations are written by the helper calls that follow.
        /// </summary>
        public static Robot.ResultsEx<string> InsertPlanStandard(Stream stream)
        {

            string err = "";
            // The PatrolType column is created before anything else, so it is added even when the
            // request is later rejected as a duplicate.
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "PatrolType", out err))//判断是否有该字段，没有则创建
            {
                Robot.DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_PLAN" }, new string[] { "PatrolType" }, new string[] { "VarChar(50)" }, ref err);
            }
            ResultsEx<string> result = new ResultsEx<string>();
            string errMsg = result.say.errMsg;
            string sql = "";

            StreamReader reader = new StreamReader(stream, Encoding.Default);
            string str1 = reader.ReadToEnd();
            NameValueCollection request = HttpUtility.ParseQueryString(str1);

            string planName = request["planName"];
            int cycleID = DBTool.ToInt(request["cycleID"]);
            int areaID = DBTool.ToInt(request["areaID"]);
            string filterIDs = request["filterIDs"];
            string travel = request["travel"];
            string userIDs = request["userIDs"];
            string userNames = request["userNames"];
            int creatorID = DBTool.ToInt(request["creatorID"]);

            string startMonth = request["startMonth"];
            string startWeek = request["startWeek"];
            string startWeekday = request["startWeekday"];
            string startTime = request["startTime"];
            string endTime = request["endTime"];
            string pointList = request["pointList"];
            string description = request["description"];
            string time1 = request["time1"];
            string time2 = request["time2"];
            string needFeedBack = request["needFeedBack"];
            string planType = request["planType"];
            string weekEndTask = request["weekEndTask"];
            string fangxunLevel = request["fangxunLevel"];
            string where = request["where"];
            string timeSapnForTwoOnDay = "";

            timeSapnForTwoOnDay = request["timeSapnForTwoOnDay"];//新增双时段设置


            string patrolType = request["patrolType"];

            List<string> repeatedNos = new List<string>();
            // Duplicate numbers, compared per GIS layer across pointList and eqmentList, stop the
            // request before any plan row is written.
            if (IsRepeated(pointList, request["eqmentList"], out repeatedNos))
            {
                result.say.statusCode = "1001"; result.say.errMsg = "编号为" + string.Join(",", repeatedNos) + "的设备有重复的，请检查后再制定";
                return result;
            }

            // Empty times become null here; EscapeSqlText later turns null into '' inside the
            // insert, and the updates after the insert replace that with a real NULL.
            if (string.IsNullOrEmpty(startTime))
            {
                startTime = null;
            }
            if (string.IsNullOrEmpty(endTime))
            {
                endTime = null;
            }
            else
            {
                // A supplied end date d is stored as "d 23:59:59" so the plan covers the whole
                // final day.
                endTime = request["endTime"] + " 23:59:59";
            }

            string creator = ""; //创建人姓名
            // creatorID was parsed to an int, so it is concatenated without quotes.
            sql = "select 名称 from FLOW_USERS where 用户ID = " + creatorID;
            try
            {
                creator = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
            }
            catch (Exception ex)
            {
                // A failed creator or department lookup sets status "1004" and a message but does
                // not stop the insert; the value simply stays empty.
                result.say.statusCode = "1004";
                result.say.errMsg = "查询创建人姓名失败";
            }

            string creatorDept = ""; //创建人部门
            sql = "select 名称 from FLOW_GROUPS where 类型 = 1 and 机构ID in (select 机构ID from FLOW_USER_ROLE where 用户ID = " + creatorID + ") ";
            try
            {
                creatorDept = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
            }
            catch (Exception ex)
            {
                result.say.statusCode = "1004";
                result.say.errMsg = "查询创建人部门失败";
            }

            // Stations are built as a comma-wrapped list, e.g. ",S1,S2,"; with no stations the
            // value is a single ",".
            string stations = ",";
            ResultsEx<string> resultStationList = new ResultsEx<string>();
            resultStationList = FetchPlanStationList(Convert.ToString(creatorID), "");
            foreach (string s in resultStationList.getMe)
            {
                stations += s + ",";
            }

            //处置负责人默认为计划区域负责人
            string _userIDs = "";
            string _userNames = "";
            if (!string.IsNullOrWhiteSpace(userIDs) && !string.IsNullOrWhiteSpace(userNames))
            {
                // Supplied assignees are wrapped in commas so UpdatePlanStation's LIKE '%,name,%'
                // match can find every name, including the first and last.
                _userIDs = "," + userIDs + ",";
                _userNames = "," + userNames + ",";
            }
            else
            {
                // When either list is missing, both come from the plan area's stored UserIDs and
                // UserNames, used exactly as stored.
                sql = "select UserIDs from CIV_PATROL_AREA where ID = " + areaID;
                try
                {
                    _userIDs = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
                }
                catch (Exception ex)
                {
                    result.say.statusCode = "1004";
                    result.say.errMsg = "查询区域负责人userID列表失败";
                }
                sql = "select UserNames from CIV_PATROL_AREA where ID = " + areaID;
                try
                {
                    _userNames = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql));
                }
                catch (Exception ex)
                {
                    result.say.statusCode = "1004";
                    result.say.errMsg = "查询区域负责人UserName列表失败";
                }
            }

            // For filterIDs ",3,5," this gives "3,5"; if the points add configuration 8 the merged
            // value is "3,5,8", stored as ",3,5,8,". An empty result is stored as "".
            filterIDs = filterIDs == null ? "" : filterIDs.Trim(',');
            string filterID = GetFilterIds(filterIDs, pointList);
            filterID = !string.IsNullOrWhiteSpace(filterID) ? ("," + filterID.Trim(',') + ",") : "";
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "Condition", out errMsg))//判断是否有该字段，没有则创建
            {
                Robot.DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_PLAN" }, new string[] { "Condition" }, new string[] { "VarChar(50)" }, ref errMsg);
            }
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "TimeSapnForTwoOnDay", out errMsg))//判断是否有该字段，没有则创建
            {
                Robot.DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_PLAN" }, new string[] { "TimeSapnForTwoOnDay" }, new string[] { "VarChar(2000)" }, ref errMsg);
            }
            // filterID is already comma-wrapped here; GetFilterNames trims those commas before
            // splitting.
            string filterNames = GetFilterNames(filterID);
            filterNames = !string.IsNullOrWhiteSpace(filterNames) ? ("," + filterNames.Trim(',') + ",") : "";
            where = !string.IsNullOrWhiteSpace(where) ? ("," + where.Trim(',') + ",") : "";
            int tolenceTime;
            InitRoutinePatrol_Time(out tolenceTime);
            // Fixed values go in directly: SeedID 0, UseFlag 1, IsExist 1 and CreateTime from
            // getdate(). cycleID and areaID are ints inserted as quoted literals. The trailing
            // select @@IDENTITY in the same batch returns the new row's ID as the scalar result.
            sql = string.Format( @"insert into CIV_PATROL_PLAN 
                                (Name,CycleID,AreaID,FilterIDs
                                ,FilterNames,TolenceTime,Travel,StartTime
                                ,EndTime,StartMonth,StartWeek,StartWeekday
                                ,UserIDs,UserNames,SeedID,Station,CreateTime
                                ,Creator,CreatorDept,Description,IsSend
                                ,UseFlag,IsExist,time1,time2,NeedFeedBack,WeekEndTask,Condition,TimeSapnForTwoOnDay,PatrolType)
                                values
                                ('{0}','{1}','{2}','{3}'
                                ,'{4}',1,'{5}','{6}'
                                ,'{7}','{8}','{9}','{10}'
                                ,'{11}','{12}',0,'{13}',getdate()
                                ,'{14}','{15}','{16}',{17}
                                ,1,1,'{18}','{19}','{20}','{21}','{22}','{23}','{24}');select @@IDENTITY", 
                                    EscapeSqlText(planName), cycleID, areaID, EscapeSqlText(filterID), EscapeSqlText(filterNames), EscapeSqlText(travel), EscapeSqlText(startTime), EscapeSqlText(endTime), EscapeSqlText(startMonth), EscapeSqlText(startWeek)
                                    , EscapeSqlText(startWeekday), EscapeSqlText(_userIDs), EscapeSqlText(_userNames), EscapeSqlText(stations), EscapeSqlText(creator), EscapeSqlText(creatorDept), EscapeSqlText(description), tolenceTime, EscapeSqlText(time1), EscapeSqlText(time2), EscapeSqlText(needFeedBack), EscapeSqlText(weekEndTask), EscapeSqlText(where), EscapeSqlText(timeSapnForTwoOnDay), EscapeSqlText(patrolType));
                                    
            // Any ID above zero counts as a successful insert; the ID then drives every follow-up
            // update.
            int maxPlanID = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));

            if (maxPlanID > 0)
            {
                result.say.errMsg = "添加计划模板数据成功";
                // 计划分类 is written only when planType is supplied, and its column is created on
                // first use.
                if (!string.IsNullOrWhiteSpace(planType))
                {
                    if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "计划分类", out errMsg))//判断是否有该字段，没有则创建
                    {
                        Robot.DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_PLAN" }, new string[] { "计划分类" }, new string[] { "varchar(50)" }, ref errMsg);
                    }
                    string sql1 = string.Format(@"update CIV_PATROL_PLAN 
                                                  set 计划分类='{0}'  
                                                  where ID = {1}", EscapeSqlText(planType), maxPlanID);
                    DatabaseHelper.Instance.ExecuteNonQuery(sql1, ref errMsg);
                    
                }
                // Resets the '' written by the insert to NULL for a missing start time. endTime is
                // either null or carries the 23:59:59 suffix, so the next check fires only when no
                // end date was sent.
                if (string.IsNullOrWhiteSpace(startTime))
                {
                    sql = string.Format("update CIV_PATROL_PLAN set StartTime= NULL where ID = {0}", maxPlanID);
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                }
                if (string.IsNullOrWhiteSpace(endTime))
                {
                    sql = string.Format("update CIV_PATROL_PLAN set EndTime= NULL where ID = {0}", maxPlanID);
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                }
                // fangxunLevel is written only when supplied; this update does not create the
                // column first.
                if (!string.IsNullOrWhiteSpace(fangxunLevel))
                {
                    sql = string.Format("update CIV_PATROL_PLAN set fangxunLevel='{0}' where ID = {1}", EscapeSqlText(fangxunLevel), maxPlanID);
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
                }
                
                

                // UpdatePlanLayers receives the request's own trimmed filterIDs, not the ID list
                // merged from point layers.
                UpdatePlanLayers(maxPlanID.ToString(), filterIDs);
                RecordExoprtPoint(maxPlanID, pointList);
                RecordCheckedEqments(maxPlanID, request["eqmentList"]);
                // Runs after the row exists with comma-wrapped UserNames. When an assigned user
                // belongs to a "站点_" group, it replaces the creator-based Station written by the
                // insert.
                UpdatePlanStation(maxPlanID.ToString());
            }
            else
            {
                result.say.statusCode = "1001";
                result.say.errMsg = "添加失败:" + errMsg;
            }

            return result;
        }

        /// <summary>
        /// 检查设备编号是否有重复的
        /// </summary>
        /// <param name="pointList"></param>
        /// <param name="repeatedNos"></param>
        /// <returns></returns>
        private static bool IsRepeated(string pointList, string eqmentChecks, out List<string> repeatedNos)
        {
            // Numbers are grouped per GIS layer, so the same number on two different layers is not
            // a duplicate. The two lists share one dictionary: if pointList has layer L number A1
            // and eqmentList also has L/A1, repeatedNos becomes ["A1"]. A number seen three times
            // is added twice.
            repeatedNos = new List<string>();
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            if (!string.IsNullOrWhiteSpace(pointList) && pointList != "[]")
            {
                List<PlanPointInfo> list = JsonConvert.DeserializeObject<List<PlanPointInfo>>(pointList);
                foreach (var item in list)
                {
                    if (string.IsNullOrWhiteSpace(item.FieldValue) || item.IsCheck == "否")
                    {
                        //选址条件，和没勾选的，都不参与查无
                        continue;
                    }
                    if (!dic.ContainsKey(item.GisLayer))
                    {
                        dic[item.GisLayer] = new List<string>();
                    }
                    List<string> noLists = dic[item.GisLayer];
                    if (noLists.Contains(item.FieldValue))
                    {
                        repeatedNos.Add(item.FieldValue);
                    }
                    else
                        noLists.Add(item.FieldValue);
                }
            }

            if (!string.IsNullOrWhiteSpace(eqmentChecks))
            {
                // Unlike pointList, this list has no "[]" shortcut; an empty JSON array just
                // yields an empty list.
                List<CheckEqment> list = JsonConvert.DeserializeObject<List<CheckEqment>>(eqmentChecks);
                foreach (var item in list)
                {
                    if (string.IsNullOrWhiteSpace(item.编号))
                    {
                        continue;
                    }
                    if (!dic.ContainsKey(item.GIS图层))
                    {
                        dic[item.GIS图层] = new List<string>();
                    }
                    List<string> noLists = dic[item.GIS图层];
                    if (noLists.Contains(item.编号))
                    {
                        repeatedNos.Add(item.编号);
                    }
                    else
                        noLists.Add(item.编号);
                }
            }

            return repeatedNos.Count > 0;
        }

        /// <summary>
        /// 记录选中的点
        /// </summary>
        /// <param name="maxPlanID"></param>
        /// <param name="pointList"></param>
        private static void RecordExoprtPoint(int maxPlanID, string pointList)
        {
            // Upserts each selected point of the plan into CIV_PATROL_PLAN_POINT, one MERGE
            // statement per point. Empty input, "[]" and a list that deserializes empty or null
            // write nothing.
            if (string.IsNullOrWhiteSpace(pointList) || pointList == "[]")
            {
                return;
            }
            List<PlanPointInfo> list = JsonConvert.DeserializeObject<List<PlanPointInfo>>(pointList);
            if (list == null || list.Count == 0)
            {
                return;
            }
            //判断列是否存在，不存在则创建；存在则写入
            string errMsg = "";
            string sql = "";
            // The 是否选中 column is added with ALTER TABLE on first use, before any MERGE refers to
            // it.
            if (!Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN_POINT", "是否选中", out errMsg))
            {
               sql = "alter Table CIV_PATROL_PLAN_POINT add 是否选中 varchar(50)";
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }
            foreach (PlanPointInfo model in list)
            {
                if (string.IsNullOrWhiteSpace(model.IsCheck))
                {
                    // A point with no IsCheck value is stored as selected ("是").
                    model.IsCheck = "是";
                }
                // Rows match on PlanID, GisLayer, FieldName and FieldValue. A match updates only
                // 是否选中, while a new point inserts the full row including LayerName, Position and
                // Remark.
                sql = string.Format(@"merge into CIV_PATROL_PLAN_POINT 
                                using (select {0} PlanID,'{1}' GisLayer,'{2}' FieldName,'{3}' FieldValue,
                                '{4}' 是否选中) s
                                on (CIV_PATROL_PLAN_POINT.planId=s.planId and CIV_PATROL_PLAN_POINT.GisLayer = s.GisLayer 
                                     and  CIV_PATROL_PLAN_POINT.FieldName = s.FieldName and CIV_PATROL_PLAN_POINT.FieldValue = s.FieldValue) 
                                    when matched then update set CIV_PATROL_PLAN_POINT.是否选中 = s.是否选中
                                    when not matched then insert (PlanID,LayerName,GisLayer,FieldName,FieldValue,Position,Remark,是否选中)
                                    values ({5},'{6}','{7}','{8}','{9}','{10}','{11}','{12}');",
                                                            maxPlanID, EscapeSqlText(model.GisLayer), EscapeSqlText(model.FieldName), EscapeSqlText(model.FieldValue), EscapeSqlText(model.IsCheck) // from
                                                            , maxPlanID, EscapeSqlText(model.LayerName), EscapeSqlText(model.GisLayer), EscapeSqlText(model.FieldName), EscapeSqlText(model.FieldValue), EscapeSqlText(model.Position), EscapeSqlText(model.Remark), EscapeSqlText(model.IsCheck)); // insert
                // Errors from each MERGE are collected in errMsg, which is not returned to the
                // caller.
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            }
        }
        #endregion

        /// 转义SQL字符串中的单引号
        private static string EscapeSqlText(string value)
        {
            // Doubles single quotes so the value stays one SQL literal: "O'Brien" becomes
            // "O''Brien". Null becomes the empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }

}
