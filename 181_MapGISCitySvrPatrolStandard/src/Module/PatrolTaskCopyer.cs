/*
 * Copies patrol tasks from an old business database into the current patrol tables, one task at a
 * time. Start reads the connection strings and selects recent old tasks. It can optionally purge
 * earlier imports. For each task row it maps the user, area, cycle and plan type to records in the
 * new database, inserts and then updates the task, and creates its task points and any feedback
 * records through OneFeedback. A task that fails part-way has its task and point rows deleted.
 * Every outcome is written to the log, and the method returns a success/failure summary.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// Set up only inside Start, so Start must run before the two helpers below can use these
    /// database handles.
    /// </summary>
    class PatrolTaskCopyer
    {
        /// <summary>
        /// Handle to the old business database that holds the source tasks and old users; Start
        /// assigns it.
        /// </summary>
        Robot.DatabaseHelper sDB = null;
        /// <summary>
        /// Handle to the interface database named by the ConnectionString app setting; every
        /// insert, update and delete goes through it.
        /// </summary>
        Robot.DatabaseHelper db = null;
        /// <summary>
        /// Returns a comma-joined list of the distinct group names of type 2 whose name matches the
        /// station pattern. If userCode is given, only that user's groups are included; if it is
        /// empty, groups from all users are included.
        /// </summary>
        static string GetUserStation(Robot.DatabaseHelper db, string userCode)
        {
            // FOR XML PATH('') joins the rows as ",a,b", and STUFF(...,1,1,'') strips the leading
            // comma, giving "a,b".
            string sql = @"SELECT STUFF((SELECT DISTINCT ','+名称 FROM (
                        SELECT FLOW_GROUPS.名称 FROM 
                        FLOW_USERS,FLOW_USER_ROLE,FLOW_GROUPS
                        WHERE FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                        AND FLOW_GROUPS.机构ID = FLOW_USER_ROLE.机构ID
                        AND FLOW_GROUPS.类型 = 2 ";
            if (!string.IsNullOrEmpty(userCode)) sql += "AND FLOW_USERS.工号 = '" + userCode.Replace("'", "''") + "' ";
            // The [_] brackets make the underscore a literal character rather than the LIKE
            // single-character wildcard.
            sql += "AND FLOW_GROUPS.名称 LIKE '站点[_]%') T FOR XML PATH('')) , 1 , 1 , '' )";
            string msg = "";
            return Convert.ToString(db.ExecuteScalar(sql, out msg));
        }
        /// <summary>
        /// Converts a bracketed coordinate list into a semicolon list: "[1,2],[3,4]" becomes
        /// "1,2;3,4". Empty input, or input with no bracket pairs, yields "".
        /// </summary>
        private string Range2Position(string range)
        {
            if (string.IsNullOrWhiteSpace(range)) return "";
            string pos = range.ToString();
            System.Text.RegularExpressions.MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(pos, @"\[(.*?),(.*?)\]");
            pos = "";
            foreach (System.Text.RegularExpressions.Match ma in mc)
            {
                // Groups[0] is the whole match, including its brackets, so trimming '[' and ']'
                // leaves "x,y".
                pos += ma.Groups[0].Value.Trim(new char[] { '[', ']' }) + ";";
            }
            // Removes the trailing separator that the loop adds after the last pair.
            pos = pos.Trim(new char[] { ';' });
            return pos;
        }
        /// <summary>
        /// days sets how far back task end times are taken from (a non-number falls back to 1).
        /// clearHistory "1" first deletes every task whose code starts with LSXJ. The returned
        /// string is also logged.
        /// </summary>
        public string Start(string days, string clearHistory)
        {
            string message = "";

            try
            {
                //接口库
                string constr = ConfigurationManager.AppSettings["ConnectionString"];

                //获取老业务库连接字符串
                string sql = @"SELECT NODEVALUE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='通用配置') AND NODENAME='老业务数据库地址'";
                // The old database address is stored as a data-dictionary node under the
                // general-configuration parent. It is read through the shared DatabaseHelper
                // instance, because sDB and db do not exist yet.
                string oldbizConStr = "";
                string msg = "";
                oldbizConStr = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, out msg));
                // With no configured old address, source and target are the same database.
                if (string.IsNullOrEmpty(oldbizConStr)) oldbizConStr = constr;
                sDB = new Robot.DatabaseHelper(oldbizConStr);
                db = new Robot.DatabaseHelper(constr);

                //第一步，获取新任务列表
                sql = @"SELECT T.TASK_ID AS PlanID,'临时' AS Type,'LSXJ00000001' AS Code,B.PLANNAME AS Name,
                    -1 AS CYCLEID,C.PLANCYCLE AS CycleName,-1 AS AREAID,',0,' AS FILTERID,P.PLANTYPE AS FILTERNAME,
                    1 AS TOLENCETIME,'车巡' AS Travel,T.TASKSTART STARTTIME,T.TASKEND ENDTIME,'已派发' CHECKSTATE,
                    0 CheckID,CONVERT(VARCHAR,F.USERID) AS USERIDS,F.PATROLMANNAME AS USERNAMES,1 ISSEND,0 ISFINISH,
                    '' FINISHTIME,0 ARRIVESUM,0 FEEDBACKSUM,0 TOTALSUM,0 PIPELENTH,0 TOTALLENTH,B.PLAN_CREATETIME AS CREATETIME,
                    B.PLAN_MAKER AS CREATOR,'' STATION,'历史巡检计划导入' DESCRIPTION,1 ISEXIST,0 TOTALFBSUM,
                    B.PLAN_MAKERID,T.ISARRIVE,T.ISFEEDBACK,E.EQUIP_TYPE,E.EQUIP_ENTITIES,E.EQUIP_POS,L.PATHRANGE,
                    A.AREANAME,A.AREARANGE,C.TIMELEN,C.TIMEUNIT,C.TIMES 
                    FROM
                    PATROL_TASKUNIT T LEFT JOIN PATROL_PLANFLOW F ON T.PLANFLOWID=F.ID 
                    LEFT JOIN PATROL_PLANTBL B ON F.PLAN_ID=B.ID  
                    LEFT JOIN PATROL_EQUIPS E ON B.EQUIP_ENTITYIDS=E.ID
                    LEFT JOIN PATROL_PLANTYPE P ON B.PLANTYPEID=P.ID
                    LEFT JOIN PATROL_PLANAREA A ON B.AREAID=A.ID
                    LEFT JOIN PATROL_PLANPATH L ON B.PATHID=L.ID
                    LEFT JOIN PATROL_PLANCYCLE C ON B.PLANCYCLEID=C.ID
                    WHERE T.TASKEND>=DATEADD(DAY,-{0},GETDATE()) AND B.ISEXIT=1";
                // For example, days "7" keeps tasks whose TASKEND is on or after seven days before
                // now. "abc" becomes 1.
                int dayCount;
                if (!int.TryParse(days, out dayCount)) dayCount = 1;
                sql = string.Format(sql, dayCount);
                msg = "";
                DataTable dt = sDB.ExecuteDataTable(sql, out msg);

                // The previous log is cleared first, so the log holds only this run.
                Robot.AppUtil.DeleteLog();
                int n = dt.Rows.Count;
                if (n == 0)
                {
                    Robot.AppUtil.WriteLog("没有新的巡线任务需要导入");
                    return "没有新的巡线任务需要导入";
                }

                Robot.AppUtil.WriteLog("一共需要导入 [" + n + "] 条巡线任务");

                //清除历史数据
                if (!string.IsNullOrEmpty(clearHistory) && clearHistory == "1")
                {
                    // Points are deleted before tasks because the subquery finds their parent
                    // tasks by the LSXJ code; deleting the tasks first would leave these points
                    // unmatched.
                    sql = @"DELETE FROM DBO.CIV_PATROL_TASK_POINT WHERE TASKID IN (SELECT ID FROM CIV_PATROL_TASK WHERE CODE LIKE 'LSXJ%')";
                    int ret = db.ExecuteNonQuery(sql, out msg);
                    Robot.AppUtil.WriteLog("清除" + ret + "条历史导入任务点记录");

                    sql = @"DELETE FROM CIV_PATROL_TASK WHERE CODE LIKE 'LSXJ%'";
                    ret = db.ExecuteNonQuery(sql, out msg);
                    Robot.AppUtil.WriteLog("清除" + ret + "条历史导入任务记录");
                }

                // i is the 1-based row counter for progress text. n_s and n_e count successes and
                // failures for the final summary.
                int i = 1;
                int n_s = 0, n_e = 0;
                OneFeedback onef = new OneFeedback(sDB, db);

                // Every imported area and task gets the station list of all users, wrapped in
                // commas, for example ",x,y,".
                string station = GetUserStation(db, "");
                station = "," + station + ",";

                foreach (DataRow dr in dt.Rows)
                {
                    // Zero-pads the counter to the width of the total: with n = 120 and i = 7 this
                    // gives "007/120".
                    string prex = (i++).ToString().PadLeft(n.ToString().Length, '0') + "/" + n;
                    int newRecordID = -1;
                    try
                    {
                        msg = "";
                        Robot.AppUtil.WriteLog("[" + prex + "] 正在准备导入,开始时间：" + DateTime.Now.ToString("HH:mm:ss"), false);

                        //把以前的数据计划ID关联
                        string infoID = Convert.ToString(dr["PlanID"]);
                        // A task already imported as type 临时 with the same PLANID is skipped. Its
                        // marker exception is counted as a success in finally, so the import can
                        // be rerun.
                        sql = "SELECT COUNT(ID) FROM CIV_PATROL_TASK WHERE [TYPE]='临时' AND PLANID=" + infoID;
                        int ex = Convert.ToInt32(db.ExecuteScalar(sql, out msg));
                        if (ex > 0) throw new Exception("【已存在】");

                        //反馈状态的正确性
                        string[] feedbacks = Convert.ToString(dr["ISFEEDBACK"]).Split(',');

                        string userids = Convert.ToString(dr["USERIDS"]);
                        // The user is matched across databases by employee number: old user ID to
                        // 工号 in sDB, then 工号 to the new ID and name in db.
                        sql = "SELECT 工号 FROM FLOW_USERS WHERE 用户ID=" + userids;
                        string userCode = Convert.ToString(sDB.ExecuteScalar(sql, out msg));

                        sql = "SELECT CONVERT(VARCHAR,用户ID)+','+名称 FROM FLOW_USERS WHERE 工号='" + userCode.Replace("'", "''") + "'";
                        string tt = Convert.ToString(db.ExecuteScalar(sql, out msg));
                        if (string.IsNullOrEmpty(tt)) throw new Exception("未找到匹配的用户[" + infoID + "]");

                        // The ID and name are stored wrapped in commas (",15,"). The point loop
                        // later trims these commas off for ArriveMan and FeedbackMan.
                        dr["USERIDS"] = "," + tt.Split(',')[0] + ",";
                        dr["USERNAMES"] = "," + tt.Split(',')[1] + ",";

                        //区域关联
                        string pathrange = Convert.ToString(dr["PATHRANGE"]);
                        string newAreaName = "临时区域-" + Convert.ToString(dr["AREANAME"]);
                        // Each task gets its own new area row holding the old path and area
                        // geometry. Its ID replaces AREAID before the task insert.
                        int newAreaID = db.InsertAndReturnID("CIV_PATROL_AREA", Robot.DbPara.New("Name", newAreaName),
                             Robot.DbPara.New("PathPolygon", pathrange),
                             Robot.DbPara.New("AreaPolygon", Convert.ToString(dr["AREARANGE"])),
                             Robot.DbPara.New("AreaType", 1), Robot.DbPara.New("station", station), Robot.DbPara.New("UserIDs", ",,"),
                             Robot.DbPara.New("UserNames", ",,"), Robot.DbPara.New("ParentID", -1), Robot.DbPara.New("IsExist", 0)
                             , Robot.DbPara.New("Area", 0));
                        dr["AREAID"] = newAreaID;

                        //周期
                        string timeunit = Convert.ToString(dr["TIMEUNIT"]);

                        // Converts the old English cycle unit into the unit text stored in
                        // CIV_PATROL_CYCLE. Any other or empty value is treated as day.
                        switch (timeunit)
                        {
                            case "Day": timeunit = "日"; break;
                            case "Week": timeunit = "周"; break;
                            case "Month": timeunit = "月"; break;
                            case "Year": timeunit = "年"; break;
                            default: timeunit = "日"; break;
                        }
                        // An empty TIMES counts as frequency 1, both in this lookup and in the
                        // insert below. The scalar comes back as "id,name".
                        sql = "SELECT CONVERT(VARCHAR,ID)+','+NAME FROM CIV_PATROL_CYCLE WHERE CYCLELEN=" + Convert.ToString(dr["TIMELEN"])
                                + " AND UNIT='" + timeunit + "' AND FREQUENCY=" + (Convert.ToString(dr["TIMES"]) == "" ? "1" : Convert.ToString(dr["TIMES"]));
                        string tt2 = Convert.ToString(db.ExecuteScalar(sql, out msg));
                        // With no matching cycle a new one is created under the old cycle name.
                        // Otherwise the existing cycle's ID and name overwrite the row values.
                        if (string.IsNullOrEmpty(tt2))
                        {
                            string newCyclename = Convert.ToString(dr["CycleName"]);
                            int newNumber = db.InsertAndReturnID("CIV_PATROL_CYCLE",
                                Robot.DbPara.New("Name", newCyclename), Robot.DbPara.New("CycleLen", Convert.ToString(dr["TIMELEN"])),
                                Robot.DbPara.New("Unit", timeunit), Robot.DbPara.New("Frequency", (Convert.ToString(dr["TIMES"]) == "" ? "1" : Convert.ToString(dr["TIMES"]))),
                                Robot.DbPara.New("IsExist", 1));
                            dr["CYCLEID"] = newNumber;
                        }
                        else
                        {
                            string[] tt3 = tt2.Split(',');
                            dr["CYCLEID"] = Convert.ToInt32(tt3[0]);
                            dr["CYCLENAME"] = tt3[1];
                        }

                        //类型
                        string ptype = Convert.ToString(dr["FILTERNAME"]);
                        // Plan type names are stored comma-wrapped. The unwrapped ptype is kept
                        // for the import-map lookup.
                        dr["FILTERNAME"] = "," + ptype + ",";

                        //核心计划表
                        var list = new List<Robot.DbPara>();
                        // Copies the columns in query order up to and including TOTALFBSUM. The
                        // later columns (maker ID, arrive/feedback flags, equipment, geometry,
                        // cycle parts) are only used to derive values.
                        foreach (DataColumn dc in dt.Columns)
                        {
                            string tname = dc.ColumnName;
                            list.Add(Robot.DbPara.New(tname, dr[tname]));

                            if (tname.ToUpper() == "TOTALFBSUM")
                            {
                                break;
                            }
                        }
                        newRecordID = db.InsertAndReturnID("CIV_PATROL_TASK", list.ToArray());
                        // The task row must exist first, because its code, station and totals
                        // depend on the new ID.
                        if (newRecordID < 1) throw new Exception("插入新巡线任务表失败");

                        list.Clear();
                        // For example, ID 42 gives "LSXJ00000042", the prefix that the history
                        // purge matches on.
                        string newCode = "LSXJ" + newRecordID.ToString().PadLeft(8, '0');
                        list.Add(Robot.DbPara.New("Code", newCode));
                        list.Add(Robot.DbPara.New("STATION", station));

                        //计划总数
                        string[] arrives = Convert.ToString(dr["ISARRIVE"]).Split(',');
                        // ISARRIVE and ISFEEDBACK are comma lists of per-point flags. For "1,0,1"
                        // and "1,1,1", arrivesum = 2, total = 3 and feedbacksum = 3, so 3 >= 3
                        // marks the task finished. An empty string splits into one element, so
                        // total is 1.
                        int arrivesum = arrives.Where(sel => sel == "1").Count();
                        int feedbacksum = feedbacks.Where(sel => sel == "1").Count();
                        int total = arrives.Length;
                        int totalfbsum = total;
                        list.Add(Robot.DbPara.New("ARRIVESUM", arrivesum));
                        list.Add(Robot.DbPara.New("FEEDBACKSUM", feedbacksum));
                        list.Add(Robot.DbPara.New("TOTALSUM", total));
                        list.Add(Robot.DbPara.New("TOTALFBSUM", totalfbsum));

                        if (feedbacksum >= totalfbsum)
                        {
                            list.Add(Robot.DbPara.New("ISFINISH", 1));
                            list.Add(Robot.DbPara.New("FINISHTIME", DateTime.Now));
                        }
                        int ret = db.Update("CIV_PATROL_TASK", "ID=" + newRecordID, list.ToArray());
                        if (ret <= 0) throw new Exception("更新任务失败");

                        //关联位置点
                        string tp_type = Convert.ToString(dr["EQUIP_TYPE"]);
                        string[] r_pson = null;
                        string[] r_pnum = null;
                        string[] r_shapes = null;
                        // Class is 1 for equipment points and 0 for points built from the plan
                        // path.
                        int @class = 1;

                        if (!string.IsNullOrEmpty(tp_type))
                        {
                            @class = 1;
                            // Equipment layout: EQUIP_TYPE lists layer names by comma.
                            // EQUIP_ENTITIES and EQUIP_POS hold one '|'-separated group per layer,
                            // with codes split by ',' and shapes split by '*' inside each group.
                            r_pson = Convert.ToString(dr["EQUIP_TYPE"]).Split(',');
                            r_pnum = Convert.ToString(dr["EQUIP_ENTITIES"]).Split('|');
                            r_shapes = Convert.ToString(dr["EQUIP_POS"]).Split('|');
                        }
                        else if (!string.IsNullOrEmpty(pathrange))
                        {
                            // With no equipment, each path position becomes a key point in the new
                            // area. Its ID serves as the point code.
                            @class = 0;
                            pathrange = Range2Position(pathrange);
                            string[] tt4 = pathrange.Split(';');
                            r_pson = new string[] { "关键点" };
                            r_pnum = new string[tt4.Length];
                            r_shapes = new string[tt4.Length];

                            for (int j = 0; j < tt4.Length; j++)
                            {
                                int newNumber = db.InsertAndReturnID("CIV_PATROL_KEYPOINT", Robot.DbPara.New("Geometry", tt4[j]),
                                    Robot.DbPara.New("AreaID", newAreaID),
                                    Robot.DbPara.New("AreaName", newAreaName),
                                    Robot.DbPara.New("Class", 1), Robot.DbPara.New("LayerName", "关键点"),
                                    Robot.DbPara.New("Remark", ""));
                                r_pnum[j] = newNumber.ToString();
                                r_shapes[j] = tt4[j];
                            }
                            // Folds the key points into a single group under one layer, in the
                            // same comma and '*' format as equipment data, so one insert loop
                            // handles both cases.
                            r_pnum = new string[] { string.Join(",", r_pnum) };
                            r_shapes = new string[] { string.Join("*", r_shapes) };
                        }

                        // With neither equipment nor path there are no points. The task row is
                        // kept, and finally still runs and logs the row using msg.
                        if (r_pson == null)
                        {
                            Robot.AppUtil.WriteLog("没有关联的巡检点[" + infoID + "]");
                            continue;
                        }

                        //插入任务点
                        int cc = 0;
                        for (int j = 0; j < r_pson.Length; j++)
                        {
                            string tp = r_pson[j];
                            string tp2 = "";
                            // When the mapping table exists, it gives the new layer name for the
                            // old plan type and layer. A row with a NULL old layer acts as a
                            // fallback for that type. Sorting DESC puts an exact layer match ahead
                            // of the NULL row, and without a mapping the old layer name is used.
                            if (db.ExistTable("CIV_PATROL_IMPORT_MAP", out msg))
                            {
                                sql = @"SELECT TOP 1 新计划图层名称 FROM CIV_PATROL_IMPORT_MAP WHERE 老计划类型名称='" + ptype.Replace("'", "''") + "' AND (老计划图层名称='" + tp.Replace("'", "''") + "' OR 老计划图层名称 IS NULL) ORDER BY 老计划图层名称 DESC";
                                tp2 = Convert.ToString(db.ExecuteScalar(sql, out msg));
                            }
                            if (string.IsNullOrEmpty(tp2)) tp2 = tp;

                            string[] fcodes = r_pnum[j].Split(',');
                            string[] shapes = r_shapes[j].Split('*');

                            for (int k = 0; k < fcodes.Length; k++)
                            {
                                string fcode = fcodes[k];
                                string @shape = shapes[k];
                                string isArrive = arrives[cc];
                                string isFeedback = "0";
                                if (cc < feedbacks.Length) isFeedback = feedbacks[cc];
                                cc++;

                                list.Clear();
                                list.Add(Robot.DbPara.New("Type", 1));
                                list.Add(Robot.DbPara.New("TaskID", newRecordID));
                                list.Add(Robot.DbPara.New("LayerName", tp2));
                                list.Add(Robot.DbPara.New("GisLayer", tp));
                                list.Add(Robot.DbPara.New("FieldName", "编号"));
                                list.Add(Robot.DbPara.New("FieldValue", fcode));
                                list.Add(Robot.DbPara.New("Position", @shape));
                                list.Add(Robot.DbPara.New("Geom", @shape));
                                list.Add(Robot.DbPara.New("Lenth", 0));
                                list.Add(Robot.DbPara.New("IsArrive", isArrive));
                                // Arrived and fed-back points record the task user and the import
                                // time, not the original times.
                                if (isArrive == "1")
                                {
                                    list.Add(Robot.DbPara.New("ArriveMan", Convert.ToString(dr["USERIDS"]).Trim(',')));
                                    list.Add(Robot.DbPara.New("ArriveTime", DateTime.Now));
                                }
                                list.Add(Robot.DbPara.New("IsFeedback", isFeedback));
                                if (isFeedback == "1")
                                {
                                    list.Add(Robot.DbPara.New("FeedbackMan", Convert.ToString(dr["USERIDS"]).Trim(',')));
                                    list.Add(Robot.DbPara.New("FeedbackTime", DateTime.Now));
                                    //插入一条反馈记录
                                    int recordid = onef.ImportByGisCode(infoID, tp2, tp, fcode, @shape, out msg);
                                    if (recordid < 0) throw new Exception("插入反馈记录失败");
                                    list.Add(Robot.DbPara.New("FeedbackID", recordid));
                                }
                                list.Add(Robot.DbPara.New("Class", @class));
                                list.Add(Robot.DbPara.New("Remark", ""));

                                int newid = db.InsertAndReturnID("CIV_PATROL_TASK_POINT", list.ToArray());
                                if (newid <= 0) throw new Exception("插入巡线点失败");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Undoes a partly imported task: points first, then the task row. msg then
                        // takes the exception text so that finally counts a failure.
                        if (newRecordID > 0)
                        {
                            sql = "DELETE FROM CIV_PATROL_TASK_POINT WHERE TaskID=" + newRecordID;
                            int cc = db.ExecuteNonQuery(sql, out msg);
                            sql = @"DELETE FROM CIV_PATROL_TASK WHERE ID=" + newRecordID;
                            cc = db.ExecuteNonQuery(sql, out msg);
                        }

                        msg = ex.Message;
                    }
                    finally
                    {
                        // Success is judged only from msg, which holds the last helper message or
                        // the exception text. An empty msg or the already-exists marker counts as
                        // success.
                        if (string.IsNullOrEmpty(msg) || msg == "【已存在】")
                        {
                            n_s++;
                            Robot.AppUtil.WriteLog("[" + prex + "] 完成导入，成功。" + msg);
                        }
                        else
                        {
                            n_e++;
                            Robot.AppUtil.WriteLog("[" + prex + "] 完成导入,失败：" + msg);
                        }
                    }
                }

                // Runs after every row has been tried. A failing row does not stop the import.
                message = "全部完成[成功:" + n_s + ",失败:" + n_e + "]";
            }
            catch (Exception ex)
            {
                // Errors outside the per-row handler, such as configuration or source-query
                // failures, end the run with this message instead of a summary.
                message = "发生错误:" + ex.Message;
            }

            Robot.AppUtil.WriteLog(message);

            return message;
        }
    }
}
