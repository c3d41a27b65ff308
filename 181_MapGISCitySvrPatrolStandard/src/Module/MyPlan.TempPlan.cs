/*
 * Keeps patrol plans and temporary patrol tasks in the database by building SQL text and running
 * it through DatabaseHelper.Instance. EditPlanStandard parses a form-encoded request body and
 * rewrites one CIV_PATROL_PLAN row. Only when that update touches a row does it refresh the plan's
 * layer links, export points, checked equipment and station, and the helpers that do this delete
 * the plan's old rows before inserting new ones. InsertTempPlan looks up names for the cycle,
 * creator, patrol users and filter ids, inserts a CIV_PATROL_TASK row, then uses the new identity
 * to set the code, link layers, generate key points and totals, and assign station and fence.
 * GetTempPlanInfo reads one task back together with its cycle, area and equipment configurations.
 * Several methods add missing tables or columns on the fly before using them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Robot;
using System.Web.Script.Serialization;
using System.Collections;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapGISCitySvr.GroupServer;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Peldavia.CityPluginServer;
using CityServer.DataTypes;
using Peldavia.CityPluginServer.Entity;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.DAL;
using MapGISCitySvr_Patrol_Standard.BLL;
using Robot.ExcelSpace;
using SynevexMapGISCitySvr_Patrol_Simple.Module.PatrolController;
using Newtonsoft.Json;
using DBTool = CityServer.Lawer.DBTool;


namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        /// Prepares a value to sit inside a single-quoted SQL literal by doubling every single
        /// quote, so O'Brien becomes O''Brien. Null becomes an empty string, which is stored as ''
        /// rather than NULL.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
        /// <summary>
        /// Parses an id after trimming whitespace, so " 42 " gives 42 and returns true. Null, blank
        /// or non-numeric text such as "4a" returns false with id left at 0. Callers use the parsed
        /// long, not the raw text, when they build SQL.
        /// </summary>
        private static bool TryParseId(string value, out long id)
        {
            return long.TryParse(value == null ? null : value.Trim(), out id);
        }
        /// <summary>
        /// Brings the CIV_PATROL_CHECKEQMENT schema up to date and can be called repeatedly. The
        /// table is created only when it is absent, and each later column is added only when it is
        /// missing, so a second call only runs the existence checks. The err outputs are ignored.
        /// </summary>
        private static void InitCIV_PATROL_CHECKEQMENT()
        {
            string err = "";
            if (!DatabaseHelper.Instance.ExistTable("CIV_PATROL_CHECKEQMENT", out err))
            {
                #region create
                // The base table has an identity ID as its clustered primary key and 50-character
                // text columns. 巡检对象, 编号 and 位置 are not part of it and are added by the column
                // checks that follow.
                string createSql = @"CREATE TABLE [dbo].[CIV_PATROL_CHECKEQMENT](
	                                [ID] [bigint] IDENTITY(1,1) NOT NULL,
	                                [PlanId] [int] NULL,
	                                [ElemID] [varchar](50) NULL,
	                                [GIS图层] [varchar](50) NULL,
	                                [LayerID] [varchar](50) NULL,
	                                [OID] [varchar](50) NULL,
	                                [横坐标] [varchar](50) NULL,
	                                [纵坐标] [varchar](50) NULL,
                                 CONSTRAINT [PK_CIV_PATROL_CHECKEQMENT] PRIMARY KEY CLUSTERED 
                                (
	                                [ID] ASC
                                )WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]
                                ) ON [PRIMARY]";
                #endregion
                DatabaseHelper.Instance.ExecuteScalar(createSql);
            }
            // These checks also run right after the CREATE above. That is how a freshly created
            // table gets the three extra columns, and an older table gets them too. 位置 is wider
            // (200) than the others.
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CHECKEQMENT", "巡检对象", out err))
            {
                DatabaseHelper.Instance.ExecuteNonQuery("ALTER TABLE CIV_PATROL_CHECKEQMENT ADD 巡检对象 VARCHAR(50)");
            }
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CHECKEQMENT", "编号", out err))
            {
                DatabaseHelper.Instance.ExecuteNonQuery("ALTER TABLE CIV_PATROL_CHECKEQMENT ADD 编号 VARCHAR(50)");
            }
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CHECKEQMENT", "位置", out err))
            {
                DatabaseHelper.Instance.ExecuteNonQuery("ALTER TABLE CIV_PATROL_CHECKEQMENT ADD 位置 VARCHAR(200)");
            }
        }
        /// <summary>
        /// Replaces the checked-equipment rows of one plan with the JSON array in eqmentChecks. A
        /// null, blank or JSON-null input returns before the table is touched, so existing rows
        /// survive. An empty array "[]" clears the plan's rows and inserts none.
        /// </summary>
        private static void RecordCheckedEqments(int planId, string eqmentChecks)
        {
            if (String.IsNullOrWhiteSpace(eqmentChecks))
                return;
            List<CheckEqment> result = JsonConvert.DeserializeObject<List<CheckEqment>>(eqmentChecks);
            if (result == null)
                return;
            // The schema has to exist before the delete and merge below can reference the table
            // and its added columns.
            InitCIV_PATROL_CHECKEQMENT();

            // All of the plan's old rows are removed first. The merge below can therefore only
            // find a match when the same OID occurs twice in the incoming list.
            string deleteStr = "delete CIV_PATROL_CHECKEQMENT where planId=" + planId;
            DatabaseHelper.Instance.ExecuteNonQuery(deleteStr);
            ArrayList eqmentList = new ArrayList();
            foreach (CheckEqment c in result)
            {
                // Each item is merged on the key (planId, OID). If OID "7" is listed twice, the
                // first occurrence inserts a full row and the second only overwrites that row's
                // GIS图层, so no duplicate row appears. Placeholders {0} and {3} both carry planId,
                // {1} and {8} the OID, and {2} and {5} the layer.
                string insertStr = string.Format(
                    @"merge into [CIV_PATROL_CHECKEQMENT] 
                                    using (select {0} as planId, '{1}' as OID,'{2}' as GIS图层) s 
                                    on ([CIV_PATROL_CHECKEQMENT].planId=s.planId and [CIV_PATROL_CHECKEQMENT].OID = s.OID) 
                                    when matched then update set [CIV_PATROL_CHECKEQMENT].GIS图层 = s.GIS图层
                                    when not matched then insert ([PlanId],[ElemID], [GIS图层],巡检对象,[LayerID] ,[OID] ,[横坐标],[纵坐标],编号,位置) 
                                    values  ({3},'{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}'); "
                        , planId, EscapeSql(c.OID), EscapeSql(c.GIS图层), planId
                        , EscapeSql(c.ElemID), EscapeSql(c.GIS图层), EscapeSql(c.巡检对象), EscapeSql(c.LayerID)
                        , EscapeSql(c.OID), EscapeSql(c.横坐标), EscapeSql(c.纵坐标), EscapeSql(c.编号), EscapeSql(c.位置));
                DatabaseHelper.Instance.ExecuteNonQuery(insertStr);
            }
        }
        /// <summary>
        /// Parses the request body as a URL query string and writes the plan row. Follow-up tables
        /// change only after the main update reports affected rows. The result carries statusCode
        /// 1001 with the database error on failure. Lookup problems set 1004 and processing
        /// continues; on success only errMsg is replaced, so an earlier 1004 remains.
        /// </summary>
        public static ResultsEx<string> EditPlanStandard(Stream stream)
        {
            ResultsEx<string> rlt = new ResultsEx<string>();
            // err starts as the result's message and is passed by ref to ExecuteNonQuery. That is
            // how the database error reaches the failure message further down.
            string err = rlt.say.errMsg;
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            // Keys missing from the body come back as null, and the null checks below rely on
            // that.
            System.Collections.Specialized.NameValueCollection kvc = System.Web.HttpUtility.ParseQueryString(sr.ReadToEnd());
            string planID, planName, filterIDs, travel;
            string userIDs, userNames;
            string permissionsControl = "";
            string wheres = "";
            string timeSpanForTwoOnDay = "";

            int cycleID, areaID;
            int creatorID = 0;
            string startMonth, startWeek, startWeekday, startTime, endTime,
                pointList, description, time1, time2, needFeedBack, weekEndTask;
            planID = kvc["planID"];
            planName = kvc["planName"];
            cycleID = DBTool.ToInt(kvc["cycleID"]);
            areaID = DBTool.ToInt(kvc["areaID"]);
            filterIDs = kvc["filterIDs"];
            travel = kvc["travel"];
            userIDs = kvc["userIDs"];
            userNames = kvc["userNames"];
            creatorID = DBTool.ToInt(kvc["creatorID"]);
            startMonth = kvc["startMonth"];
            startWeek = kvc["startWeek"];
            startWeekday = kvc["startWeekday"];
            startTime = kvc["startTime"];
            endTime = kvc["endTime"];
            pointList = kvc["pointList"];
            description = kvc["description"];
            time1 = kvc["time1"];
            time2 = kvc["time2"];
            needFeedBack = kvc["needFeedBack"];
            weekEndTask = kvc["weekEndTask"];
            permissionsControl = kvc["fangxunLevel"];
            wheres = kvc["where"];
            // The request key is read as "timeSapnForTwoOnDay", with this exact spelling, and it
            // feeds the TimeSapnForTwoOnDay column.
            timeSpanForTwoOnDay = kvc["timeSapnForTwoOnDay"];
            // An empty start time becomes null, and EscapeSql then writes '' into the main update.
            // The NULL fix-up after the update relies on this value staying blank.
            if (string.IsNullOrEmpty(startTime))
            {
                startTime = null;
            }
            else
            {
                startTime = kvc["startTime"];
                startTime = DBTool.ToDateString(startTime);
            }
            if (string.IsNullOrEmpty(endTime))
            {
                endTime = null;
            }
            else
            {
                // The end date is moved to 23:59:59 of the given day, so a plan ending on a day
                // still covers that whole day.
                endTime = kvc["endTime"] + " 23:59:59";
                endTime = DBTool.ToDateString(endTime);
            }
            time1 = DBTool.ToDateString(time1);
            time2 = DBTool.ToDateString(time2);
            string sqlStr = "";
            // Filter ids are stored with a comma at each end, so every id is bracketed by commas;
            // "3,5" becomes ",3,5,". A value made only of commas trims to nothing and is stored as
            // ",,".
            string filterIDValues = GetFilterIds(filterIDs, pointList);
            filterIDValues = string.IsNullOrWhiteSpace(filterIDValues) ? "" : "," + filterIDValues.Trim(',') + ",";
            string filterNameValues = GetFilterNames(filterIDValues);
            filterNameValues = string.IsNullOrWhiteSpace(filterNameValues) ? "" : "," + filterNameValues.Trim(',') + ",";
            #region 校验区域负责人用户ID和名称
            string areaUserIDs = "";
            string areaUserNames = "";
            // Explicit users are used only when both the ids and the names are supplied. Otherwise
            // both lists are copied unchanged from the plan's area row. A failed lookup leaves
            // that list empty and sets status 1004, but the update still goes ahead.
            if (!string.IsNullOrWhiteSpace(userIDs) && !string.IsNullOrWhiteSpace(userNames))
            {
                areaUserIDs = "," + userIDs + ",";
                areaUserNames = "," + userNames + ",";
            }
            else
            {
                sqlStr = "select UserIDs from CIV_PATROL_AREA where ID = " + areaID;
                try
                {
                    areaUserIDs = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlStr));
                }
                catch (Exception)
                {
                    rlt.say.statusCode = "1004";
                    rlt.say.errMsg = "查询区域负责人userID列表失败";
                }
                sqlStr = "select UserNames from CIV_PATROL_AREA where ID = " + areaID;
                try
                {
                    areaUserNames = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlStr));
                }
                catch (Exception)
                {
                    rlt.say.statusCode = "1004";
                    rlt.say.errMsg = "查询区域负责人UserName列表失败";
                }
            }
            #endregion
            // The condition list gets the same comma wrapping as the filter ids, for example "a,b"
            // becomes ",a,b,".
            wheres = string.IsNullOrWhiteSpace(wheres) ? "" : "," + wheres.Trim(',') + ",";
            // Every text value is escaped. cycleID and areaID are already ints. The ID is compared
            // as a quoted string, and an empty start or end time is written as '' here and
            // repaired right after the update succeeds.
            sqlStr = string.Format(@"update CIV_PATROL_PLAN set 
                    Name='{0}', CycleID='{1}', AreaID='{2}', FilterIDs='{3}'
                    , FilterNames='{4}', Travel = '{5}', StartMonth = '{6}', StartWeek='{7}'
                    , StartWeekday='{8}', StartTime='{9}', EndTime='{10}', UserIDs='{11}'
                    , UserNames='{12}', Description='{13}', time1='{14}', time2='{15}'
                    , NeedFeedBack='{16}', WeekEndTask='{17}', Condition='{18}', TimeSapnForTwoOnDay = '{19}' where ID = '{20}'", EscapeSql(planName), cycleID, areaID, EscapeSql(filterIDValues),
                    EscapeSql(filterNameValues), EscapeSql(travel), EscapeSql(startMonth), EscapeSql(startWeek),
                    EscapeSql(startWeekday), EscapeSql(startTime), EscapeSql(endTime), EscapeSql(areaUserIDs),
                    EscapeSql(areaUserNames), EscapeSql(description), EscapeSql(time1), EscapeSql(time2),
                    EscapeSql(needFeedBack), EscapeSql(weekEndTask), EscapeSql(wheres), EscapeSql(timeSpanForTwoOnDay), EscapeSql(planID));
            // fangxunLevel is appended as a second statement in the same batch only when it was
            // sent, so omitting it keeps the stored level.
            if (!String.IsNullOrWhiteSpace(permissionsControl))
            {
                sqlStr += string.Format(";update CIV_PATROL_PLAN set fangxunLevel ='{0}' where ID = '{1}'", EscapeSql(permissionsControl)
                       , EscapeSql(planID));
            }
            // A count of zero means no plan with that ID was updated, or the batch failed. Either
            // way the method returns 1001 and none of the follow-up tables are touched.
            int nRowAffect = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr,ref err);
                       
            if (nRowAffect > 0)
            {
                // The main update stored '' for a missing date, so these statements set StartTime
                // and EndTime to a real NULL.
                if (string.IsNullOrWhiteSpace(startTime))
                {
                    sqlStr = string.Format("update CIV_PATROL_PLAN set StartTime= NULL where ID = {0}", DBTool.ToInt(planID));
                    
                    DatabaseHelper.Instance.ExecuteNonQuery(sqlStr,ref err);
                }
                if (string.IsNullOrWhiteSpace(endTime))
                {
                    sqlStr = string.Format("update CIV_PATROL_PLAN set EndTime= NULL where ID = {0}", DBTool.ToInt(planID));

                    DatabaseHelper.Instance.ExecuteNonQuery(sqlStr,ref err);
                }
                // The follow-up steps get the raw request values (filterIDs, pointList,
                // eqmentList), not the comma-wrapped copies stored on the plan row. When
                // eqmentList is absent, the plan's checked-equipment rows are left as they were.
                UpdatePlanLayers(planID, filterIDs);
                RecordExoprtPoint(DBTool.ToInt(planID), pointList);
                RecordCheckedEqments(DBTool.ToInt(planID), kvc["eqmentList"]);
                UpdatePlanStation(planID);
                rlt.say.errMsg = "编辑成功";
            }
            else
            {
                rlt.say.statusCode = "1001";
                rlt.say.errMsg = "编辑失败:" + err;
                return rlt;
            }
            return rlt;
        }
        /// <summary>
        /// Rebuilds the plan's rows in CIV_PATROL_PLAN_LAYERS from a comma list. An unparseable
        /// planID returns before anything is deleted. A blank list leaves the plan with no layer
        /// rows. For ",3,,x,5," only 3 and 5 are inserted, because empty and non-numeric parts are
        /// skipped.
        /// </summary>
        private static void UpdatePlanLayers(string planID, string filterIDs)
        {
            long planIdValue;
            if (!TryParseId(planID, out planIdValue))
                return;
            string sql = "delete from CIV_PATROL_PLAN_LAYERS where PlanID =" + planIdValue;
            DatabaseHelper.Instance.ExecuteNonQuery(sql);
            if (String.IsNullOrWhiteSpace(filterIDs))
            {
                return;
            }
            filterIDs = filterIDs.Trim(',');
            string[] ids = filterIDs.Split(',');
            foreach (var item in ids)
            {
                if (String.IsNullOrWhiteSpace(item.Trim(',')))
                    continue;
                long layerId;
                if (!TryParseId(item, out layerId))
                    continue;
                string insertsql = string.Format(@"insert into CIV_PATROL_PLAN_LAYERS(PlanID,LayerID) values ({0},{1})", planIdValue, layerId); 
                DatabaseHelper.Instance.ExecuteNonQuery(insertsql);
            }
        }
        /// <summary>
        /// 修复巡检区域的负责人姓名和ID
        /// </summary>
        internal static string FixAreaUserIds()
        {
            #region 更新区域负责人
            // Only areas whose IsExist is 1 or NULL are processed. Each row's stored UserNames is
            // passed to ReSetPatrolUserNameAndUid, and both of its outputs are written back to
            // that row. The method always returns an empty string.
            string sql = @"select * from [CIV_PATROL_AREA]  where [IsExist]=1 or [IsExist] is null";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                int areaID = DBTool.ToInt(row["ID"]);
                string users = DBTool.ToString( row["UserNames"]);
                string uids = "";
                string succFuzeName = "";
                ReSetPatrolUserNameAndUid(users, out succFuzeName, out uids);
                string sqlUpdateProjMgr = string.Format(@"update CIV_PATROL_AREA 
                                      set UserNames='{0}',[UserIDs]='{1}'
                                      where ID={2}"
                        , EscapeSql(succFuzeName), EscapeSql(uids), areaID);
                DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdateProjMgr);
            }
            #endregion
            return "";
        }
        /// <summary>
        /// Loads one task, provided it still has IsExist = 1, into a TaskInfo list in getMe. Any
        /// failure, including a non-numeric id, is caught at the end and reported only as ":" plus
        /// the message; statusCode is not changed.
        /// </summary>
        public static ResultsEx<TaskInfo> GetTempPlanInfo(string id)
        {
            ResultsEx<TaskInfo> rlt = new ResultsEx<TaskInfo>();
            string err = "";
            try
            {
                // The Condition column is added if missing so that reading row["Condition"] below
                // cannot fail on an older table.
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "Condition", out err))
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_TASK" }, new string[] { "Condition" }, new string[] { "VarChar(50)" }, ref err);
                }
                long taskId;
                if (!TryParseId(id, out taskId)) throw new Exception("查询详细信息出错");
                string sql = "select * from CIV_PATROL_TASK where IsExist = 1 and Id =" + taskId;
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                // A non-empty err from ExecuteDataTable counts as failure even when a table was
                // returned.
                if (dt == null || err != "") throw new Exception("查询详细信息出错");
                List<TaskInfo> resultList = new List<TaskInfo>();
                foreach (DataRow row in dt.Rows)
                {
                    TaskInfo totalModel = new TaskInfo();
                    totalModel.ID = Convert.ToInt32(row["ID"]);
                    totalModel.Name = row["Name"].ToString();
                    totalModel.Code = row["Code"].ToString();
                    totalModel.CycleID = Convert.ToInt32(row["CycleID"]);
                    sql = "select Name from CIV_PATROL_CYCLE where ID = " + totalModel.CycleID;
                    totalModel.CycleName = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                    totalModel.Travel = row["Travel"].ToString();
                    totalModel.StartTime = DBTool.ToDateString(row["StartTime"]);
                    totalModel.Where = DBTool.ToString(row["Condition"]);
                    totalModel.EndTime = DBTool.ToDateString(row["EndTime"]);
                    totalModel.CreateTime = row["CreateTime"].ToString();
                    totalModel.Creator = row["Creator"].ToString();
                    totalModel.Description = row["Description"].ToString();
                    totalModel.AreaID = DBTool.ToInt(row["AreaID"]);

                    totalModel.ArriveSum = DBTool.ToInt(row["ArriveSum"]);
                    totalModel.FeedbackSum = DBTool.ToInt(row["FeedbackSum"]);
                    totalModel.TotalFBSum = DBTool.ToInt(row["TotalFBSum"]);
                    totalModel.TotalSum = DBTool.ToInt(row["TotalSum"]);
                    totalModel.PipeLenth = DBTool.ToDouble(row["PipeLenth"]);
                    // The stored total length is rounded to two decimals, so 1234.5678 becomes
                    // 1234.57. PipeLenth is passed through unrounded.
                    totalModel.TotalLength = Math.Round(DBTool.ToDouble(row["TotalLenth"]), 2);
                    sql = "select * from CIV_PATROL_AREA where ID =" + totalModel.AreaID;
                    DataTable areaDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);//区域
                    if (areaDt == null || err != "") throw new Exception("查询区域信息出错.");
                    // If the area query returns several rows, the last one wins. If it returns
                    // none, Area is left unset.
                    foreach (DataRow areaRow in areaDt.Rows)
                    {
                        AreaInfo area = new AreaInfo();
                        area.ID = Convert.ToInt32(areaRow["ID"]);
                        area.Name = areaRow["Name"].ToString();
                        area.PathPolygon = areaRow["PathPolygon"].ToString();
                        area.AreaPolygon = areaRow["AreaPolygon"].ToString();
                        area.Area = DBTool.ToFloat(areaRow["Area"]);
                        area.AreaType = areaRow["AreaType"].ToString();
                        area.Station = areaRow["Station"].ToString();
                        area.UserIDs = areaRow["UserIDs"].ToString();
                        area.UserNames = areaRow["UserNames"].ToString();
                        area.ParentID = Convert.ToInt32(areaRow["ParentID"]);
                        totalModel.Area = area;
                    }
                    // FilterID is stored comma-wrapped, and the Substring drops the first and last
                    // characters, so ",3,5," becomes "3,5". A one-character value makes Substring
                    // throw, and the catch reports that.
                    totalModel.FilterID = row["FilterID"].ToString();
                    if (!string.IsNullOrEmpty(totalModel.FilterID))
                    {
                        totalModel.FilterID = totalModel.FilterID.Substring(1, totalModel.FilterID.Length - 2);
                        List<工单设备反馈配置表> eqList = new List<工单设备反馈配置表>();
                        // A one-character list such as "3" is looked up directly. A longer one
                        // such as "12" or "3,5" is split. Both branches build identical
                        // configuration models, and FetchFeedbackItem supplies each model's
                        // feedback items.
                        if (totalModel.FilterID.Length == 1)
                        {
                            long filterId;
                            if (!TryParseId(totalModel.FilterID, out filterId)) throw new Exception("查询失败3");
                            sql = "select * from 工单设备反馈配置表 where ID = " + filterId;
                            DataTable eqDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                            if (eqDt == null || err != "") throw new Exception("查询失败3");
                            foreach (DataRow eqRow in eqDt.Rows)
                            {
                                工单设备反馈配置表 model = new 工单设备反馈配置表();
                                model.ID = Convert.ToInt32(eqRow["ID"]);
                                model.Name = eqRow["图层名称"].ToString();
                                model.流程名称 = eqRow["流程名称"].ToString();
                                model.节点名称 = eqRow["节点名称"].ToString();
                                model.反馈表名 = eqRow["反馈表名"].ToString();
                                model.FeedbackDicItems = FetchFeedbackItem(eqRow["ID"].ToString()).getMe;
                                model.LayerName = eqRow["GIS图层"].ToString();
                                model.LayerFilter = eqRow["GIS过滤条件"].ToString();
                                eqList.Add(model);
                            }
                        }
                        else
                        {
                            string[] equips = totalModel.FilterID.Split(',');
                            foreach (string str in equips)
                            {
                                // Empty parts such as the middle of "3,,5" are skipped. Any other
                                // non-numeric part aborts the whole read with "查询失败4".
                                if (string.IsNullOrWhiteSpace(str))
                                    continue;
                               long equipId;
                               if (!TryParseId(str, out equipId)) throw new Exception("查询失败4");
                               sql = "select * from 工单设备反馈配置表 where ID = " + equipId;
                               DataTable eqDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                               if (eqDt == null || err != "") throw new Exception("查询失败4");
                               foreach (DataRow eqRow in eqDt.Rows)
                               {
                                   工单设备反馈配置表 model = new 工单设备反馈配置表();
                                   model.ID = Convert.ToInt32(eqRow["ID"]);
                                   model.Name = eqRow["图层名称"].ToString();
                                   model.流程名称 = eqRow["流程名称"].ToString();
                                   model.节点名称 = eqRow["节点名称"].ToString();
                                   model.反馈表名 = eqRow["反馈表名"].ToString();
                                   model.FeedbackDicItems = FetchFeedbackItem(eqRow["ID"].ToString()).getMe;
                                   model.LayerName = eqRow["GIS图层"].ToString();
                                   model.LayerFilter = eqRow["GIS过滤条件"].ToString();
                                   eqList.Add(model);
                               }
                            }
                        }

                        totalModel.Equipment = eqList;
                    }
                    // Every ",0," is collapsed to a single comma, so ",0,7," is returned as ",7,".
                    // UserNames is returned exactly as stored.
                    totalModel.UserIDs = row["UserIDs"].ToString().Replace(",0,",",");
                    totalModel.UserNames = row["UserNames"].ToString();
                    resultList.Add(totalModel);
                }
                rlt.getMe = resultList;
            }
            catch (Exception ex)
            {
                rlt.say.errMsg = ":" + ex.Message;
            }
            return rlt;
        }
        /// <summary>
        /// Creates a temporary task directly in CIV_PATROL_TASK, with no plan behind it (PlanID 0).
        /// userIDs must be non-null. filterIDs must be non-empty and end with a comma, as in
        /// "3,5,", because the last character is cut off; a null or empty value throws before
        /// anything is written. Lookup errors set 1004 but do not stop the insert.
        /// </summary>
        public static ResultsEx<string> InsertTempPlan(string name, int cycleID, int areaID, string filterIDs, string travel, string startTime, string endTime, string userIDs, int creatorID, string description, string planType,string where)
        {
            ResultsEx<string> rlt = new ResultsEx<string>();
            string err = rlt.say.errMsg;
            string cycleName = "";
            string sql = "select Name from CIV_PATROL_CYCLE where ID =" + cycleID;
            cycleName = DatabaseHelper.Instance.ExecuteScalar(sql, out err).ToString();//周期
            string creatorName = "";
            sql = "select 名称 from FLOW_USERS where 用户ID = " + creatorID;
            try
            {
                creatorName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));//创建人
            }
            catch (Exception)
            {
                rlt.say.statusCode = "1004";
                rlt.say.errMsg = "查询创建人姓名失败";
            }
            #region 保存其所管辖的站点；
            // The creator's stations are stored comma-wrapped on the task. A null result stores an
            // empty string.
            ResultsEx<string> stationResult = FetchPlanStationList(Convert.ToString(creatorID), "");
            string stationNames = stationResult != null ?","+ string.Join(",", stationResult.getMe)+"," : ""; 
            #endregion
            string UserIDvalues = ",";
            string UserNamevalues = ",";
            // "0" and empty ids are skipped. An id whose name lookup fails is left out of both
            // lists, so the two lists stay aligned. "5,0,9" yields ",5,9," and ",name5,name9,".
            string[] users = userIDs.Split(',');
            foreach (var id in users)
            {
                if (id == "0" || id == "")
                {
                    continue;
                }
                try
                {
                    sql = "select 名称 from FLOW_USERS where 用户ID = " + long.Parse(id.Trim());
                    string name1 = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                    UserNamevalues = UserNamevalues + name1 + ",";
                    UserIDvalues = UserIDvalues + id + ",";
                }
                catch (Exception ex)
                {
                    rlt.say.statusCode = "1004";
                    rlt.say.errMsg = "查询巡检员姓名失败:" + ex.Message;
                }
            }
            // values keeps the trailing comma, so "3,5," becomes ",3,5,". filterIDs loses it and
            // becomes "3,5" for the lookups below. A single id "3," becomes "3" and takes the
            // length-1 branch.
            string values = "," + filterIDs;
            string names = ",";
            filterIDs = filterIDs.Substring(0, filterIDs.Length - 1);
            if (filterIDs.Length == 1)
            {
                try
                {
                    sql = "select 图层名称 from 工单设备反馈配置表 where ID = " + long.Parse(filterIDs.Trim());
                    string name2 = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                    names = names + name2 + ",";
                }
                catch (Exception ex)
                {
                    rlt.say.errMsg = "查询设备名称出错:" + ex.Message;
                    rlt.say.statusCode = "1004";
                }
            }
            else
            {
                // Each filter id contributes its 图层名称 to names, giving ",nameA,nameB,". A part
                // that fails to parse or look up is only reported, and its name is skipped.
                string[] equips = filterIDs.Split(',');
                foreach (var id in equips)
                {
                    try
                    {
                        sql = "select 图层名称 from 工单设备反馈配置表 where ID = " + long.Parse(id.Trim());
                        string name2 = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                        names = names + name2 + ",";
                    }
                    catch (Exception ex)
                    {
                        rlt.say.errMsg = "查询设备名称出错:" + ex.Message;
                        rlt.say.statusCode = "1004";
                    }
                }
            }
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "Condition", out err))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_TASK" }, new string[] { "Condition" }, new string[] { "VarChar(50)" }, ref err);
            }
            where = !string.IsNullOrWhiteSpace(where)?","+where.Trim(',')+",":"";
            // The insert fixes the bookkeeping fields: Type '临时', TolenceTime 1, CheckState '已派发',
            // IsSend 1, IsFinish 0, zero counters, IsExist 1 and CreateTime from getdate(). The
            // trailing select @@IDENTITY returns the new task ID as the scalar.
            sql = string.Format(@"insert into CIV_PATROL_TASK (PlanID,Type,Name,CycleID,CycleName,AreaID,FilterID,FilterName,TolenceTime,Travel,StartTime,EndTime,CheckState,CheckID,UserIDs,UserNames,IsSend,IsFinish,ArriveSum,FeedbackSum,PipeLenth,CreateTime,Creator,Station,Description,IsExist,Condition) values (0,'临时','{0}',{1},'{2}',{3},'{4}','{5}',1,'{6}','{7}','{8}','已派发',0,'{9}','{10}',1,0,0,0,0,getdate(),'{11}','{12}','{13}',1,'{14}');select @@IDENTITY"
                , EscapeSql(name), cycleID, EscapeSql(cycleName), areaID, EscapeSql(values), EscapeSql(names), EscapeSql(travel), EscapeSql(startTime), EscapeSql(endTime), EscapeSql(UserIDvalues), EscapeSql(UserNamevalues), EscapeSql(creatorName), EscapeSql(stationNames), EscapeSql(description), EscapeSql(where));
            // A positive value means the row was inserted. Everything after this point depends on
            // that new ID.
            long nLastPlan = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
            //计划编号加上计划ID以便保证计划编号不会重复
            if (nLastPlan > 0)
            {
                TaskInfoEx taskInfo = new TaskInfoEx();
                taskInfo.ID = DBTool.ToInt(nLastPlan);
                string planCode = taskInfo.GetCode(planType);
                // The code can only be written after the insert, because GetCode is given the
                // newly assigned ID.
                sql = string.Format(@"update CIV_PATROL_TASK set Code = '{0}' where Id ={1}",planCode,nLastPlan);
                int nRows = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                // Layer links for a task are keyed by TaskID, not PlanID as in UpdatePlanLayers.
                // They are written only when the Code update hit a row.
                if (nRows > 0)
                {
                    if (filterIDs.Length == 1)
                    {
                        long layerId;
                        if (TryParseId(filterIDs, out layerId))
                        {
                            sql = string.Format(@"insert into CIV_PATROL_PLAN_LAYERS(TaskID,LayerID) values ({0},{1})", nLastPlan, layerId); 
                            DatabaseHelper.Instance.ExecuteNonQuery(sql,ref err);
                        }
                    }
                    else
                    {
                        string[] equips = filterIDs.Split(',');
                        foreach (var id in equips)
                        {
                            long layerId;
                            if (!TryParseId(id, out layerId))
                                continue;
                            sql = string.Format(@"insert into CIV_PATROL_PLAN_LAYERS(TaskID,LayerID) values ({0},{1})", nLastPlan, layerId); 
                            DatabaseHelper.Instance.ExecuteNonQuery(sql,ref err);
                        }
                    }
                    rlt.say.errMsg = "添加成功";
                }
                else
                {
                    rlt.say.errMsg = "添加失败";
                    rlt.say.statusCode = "1001";
                }
                #region 插入KeyPoint
                // Errors here replace errMsg but leave statusCode as it was. A task can therefore
                // report a key-point failure even though it was created and has its code.
                try
                {
                    List<KeyPointInfo> eachKeyList = new List<KeyPointInfo>();
                    PatrolOper po = new PatrolOper();
                    where = where.Replace("\"", "'").ToString();
                    // The entries come from values, so they are the filter ids, not areas.
                    // Conditions are matched by position, and "-" means no condition. With values
                    // ",3,5," and where ",-,x," id 3 runs unfiltered and id 5 uses "x". A shorter
                    // where list makes the indexing throw, which skips the totals update.
                    string[] areaIDStrs = values.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    string[] whereTemp = where.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    int j = 0;
                    foreach (var areaID1 in areaIDStrs)
                    {
                        string whereTemp1 = "";
                        if (!string.IsNullOrWhiteSpace(where))
                        {
                            whereTemp1 = whereTemp[j];
                        }
                        if (whereTemp1 == "-")
                        {
                            whereTemp1 = "";
                        }
                        List<KeyPointInfo> keyList = new List<KeyPointInfo>();
                        // A null result is skipped. j is still advanced, so later ids keep their
                        // matching conditions.
                        keyList = po.GetTaskPoints(areaID, Convert.ToInt32(areaID1), nLastPlan, whereTemp1,DBTool.ToString( creatorID));
                        if (keyList ==null)
                        {
                            j++;
                            continue;
                        }
                        eachKeyList.AddRange(keyList);
                        j++;
                    }
                    // The point counts and pipe lengths reported for each id are summed for the
                    // task totals. Every key point is inserted one by one.
                    long totalGisSum = 0;
                    double totalGisPipeLen = 0.0;
                    foreach (var keysummary in eachKeyList)
                    {
                        totalGisSum += keysummary.nPntCount;
                        totalGisPipeLen += keysummary.dPipeLen;
                        List<KeyPointEx> keyPointList = keysummary.keyPointList;
                        foreach (var keyElement in keyPointList)
                        {
                            po.InsertKeyPointRcd(keyElement);
                        }
                    }
                    // TotalSum and TotalLenth come from the sums above. TotalFBSum counts the
                    // task's type 1 points whose Class is not 0. Because of the left join, a task
                    // with no such points gets NULL there rather than 0.
                    sql = string.Format(@"update CIV_PATROL_TASK set TotalSum ={0},TotalLenth={1},TotalFBSum = t2.总数量 from CIV_PATROL_TASK t1 left join
                                         (select count(lenth) as 总数量, TaskID from CIV_PATROL_TASK_POINT where type = 1 and (Class != 0 or Class is null) group by TaskID) t2 on (t1.ID = t2.TaskID)                                         
                                         where t1.ID ={2}",totalGisSum, totalGisPipeLen, nLastPlan);
                    // A failure of the totals update is swallowed. Only err, through the ref
                    // argument, may record it.
                    try
                    {
                        DatabaseHelper.Instance.ExecuteNonQuery(sql,ref err);
                    }
                    catch (Exception)
                    {
                    }
                    
                }
                catch (Exception ex)
                {
                    rlt.say.errMsg = "插入KeyPoint信息出错: " + ex.Message;
                }
                #endregion
                // The station and trace-fence steps run whenever the insert produced an ID, even
                // if the code update or key-point generation failed.
                UpdateTaskStation(nLastPlan.ToString());
                TraceFenceOper.CreatePatrolTraceFence(nLastPlan.ToString());
            }
            else
            {
                // No positive identity came back, so nothing after the insert was attempted and
                // the task is reported as not added.
                rlt.say.errMsg = "添加失败";
                rlt.say.statusCode = "1001";
            }
            return rlt;
        }
    }
}
