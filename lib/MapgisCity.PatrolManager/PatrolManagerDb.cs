using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CityServer.Lawer;
using ICSharpCode.SharpZipLib.Zip;

namespace MapgisCity.PatrolManager
{
    /// <summary>
    /// The patrol manager's data (001's pages and handlers), written from their calls: the patrol men (PATROLMAN with
    /// their phones PATROL_PHONE, FLOW_USERS, FLOW_GROUPS), the plans' kinds, cycles and areas (PATROL_PLANTYPE,
    /// PATROL_PLANCYCLE, PATROL_PLANAREA, PATROL_PLANTBL), the event kinds (EVENTTYPE), the working hours
    /// (PATROL_WORKTIME), the short messages (PATROLSHORTMESSAGE), the feedback of plan types (PATROL_FBBASEINFO, the
    /// values given in PATROL_FEEDBACK), the events' pictures and the menus' counts of things to do.
    /// </summary>
    public class PatrolManagerDb
    {
        private static DataTable Query(string sql, params DbPara[] paras)
        {
            return DataBaseHelper.ExecuteDataTable(sql, paras);
        }

        private static int Execute(string sql, params DbPara[] paras)
        {
            return DataBaseHelper.ExecuteNonQuery(sql, paras);
        }

        /// <summary>The IDs of a comma-separated list as parameters @p0, @p1...: the SQL list of their names.</summary>
        private static string InList(string ids, List<DbPara> paras, string prefix = "p")
        {
            string[] items = (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (items.Length == 0) return "null";
            for (int i = 0; i < items.Length; i++) paras.Add(DbPara.New(prefix + i, items[i].Trim()));
            return string.Join(",", items.Select((x, i) => "@" + prefix + i));
        }

        #region 巡检员
        private const string PatrolMen = "select p.USERID, p.PHONE_ID, p.STATE, p.EXIST, u.名称, u.备注, ph.PHONE_NUMBER, "
            + "(select top 1 g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID where r.用户ID = p.USERID and g.类型 = 1 order by g.机构ID) as partment "
            + "from PATROLMAN p join FLOW_USERS u on u.用户ID = p.USERID left join PATROL_PHONE ph on ph.PHONE_ID = p.PHONE_ID";

        /// <summary>The patrol men, frozen ones too (EXIST 0), with their names, departments and phones.</summary>
        public DataTable GetALLPATROLMAN()
        {
            return Query(PatrolMen + " order by p.USERID");
        }

        /// <summary>The patrol men not frozen, with the kind of leave they are on now (USERLEAVELOG), if any.</summary>
        public DataTable GetAllPatrolman2()
        {
            return Query("select t.*, (select top 1 l.LEAVETYPEID from USERLEAVELOG l where l.USERID = t.USERID and l.DATESTART <= getdate() and l.DATEEND >= getdate()) as LEAVETYPEID "
                + "from (" + PatrolMen + " where p.EXIST = 1 or p.EXIST is null) t order by t.USERID");
        }

        private static bool SetExist(string userid, string phoneid, int exist, out string msg)
        {
            int n = Execute("update PATROLMAN set EXIST = @exist where USERID = @userid", DbPara.New("exist", exist), DbPara.New("userid", userid));
            msg = n > 0 ? "" : "巡检员不存在";
            return n > 0;
        }

        /// <summary>The patrol man is frozen (kept, no longer a patrol man at work).</summary>
        public bool FrozenPatrolman(string userid, string phoneid, out string msg)
        {
            return SetExist(userid, phoneid, 0, out msg);
        }

        public bool ActivePatrolman(string userid, string phoneid, out string msg)
        {
            return SetExist(userid, phoneid, 1, out msg);
        }

        /// <summary>The user is no longer a patrol man; the phone is free again.</summary>
        public bool DeletePatrolman(string userid, string phoneid, out string msg)
        {
            int n = Execute("delete from PATROLMAN where USERID = @userid", DbPara.New("userid", userid));
            msg = n > 0 ? "" : "巡检员不存在";
            return n > 0;
        }

        /// <summary>The user is frozen in the flow's users (状态 冻结) and as a patrol man.</summary>
        public bool FrozenUser(string userid, string phoneid, out string msg)
        {
            int n = Execute("update FLOW_USERS set 状态 = '冻结' where 用户ID = @userid", DbPara.New("userid", userid));
            if (n <= 0)
            {
                msg = "用户不存在";
                return false;
            }
            Execute("update PATROLMAN set EXIST = 0 where USERID = @userid", DbPara.New("userid", userid));
            msg = "";
            return true;
        }

        /// <summary>The user becomes a patrol man with the phone: the rows added.</summary>
        public int RelatePhone(string userid, string phoneid)
        {
            if (Query("select USERID from PATROLMAN where USERID = @userid", DbPara.New("userid", userid)).Rows.Count > 0)
                return Execute("update PATROLMAN set PHONE_ID = @phoneid, EXIST = 1 where USERID = @userid", DbPara.New("phoneid", phoneid), DbPara.New("userid", userid));
            return Execute("insert into PATROLMAN (USERID, PHONE_ID, STATE, EXIST) values (@userid, @phoneid, 0, 1)", DbPara.New("userid", userid), DbPara.New("phoneid", phoneid));
        }

        /// <summary>The patrol man's phone is taken from him.</summary>
        public int DelRelatePhone(string userid, string phoneid)
        {
            return Execute("update PATROLMAN set PHONE_ID = null where USERID = @userid and PHONE_ID = @phoneid", DbPara.New("userid", userid), DbPara.New("phoneid", phoneid));
        }

        /// <summary>The patrol man's phone is changed; its number too when one is given (extent).</summary>
        public int UpdateRelatePhone(string userid, string oldphoneid, string newphoneid, string extent)
        {
            int n = Execute("update PATROLMAN set PHONE_ID = @newid where USERID = @userid and PHONE_ID = @oldid",
                DbPara.New("newid", newphoneid), DbPara.New("userid", userid), DbPara.New("oldid", oldphoneid));
            if (n > 0 && !string.IsNullOrWhiteSpace(extent))
                Execute("update PATROL_PHONE set PHONE_NUMBER = @number where PHONE_ID = @id", DbPara.New("number", extent), DbPara.New("id", newphoneid));
            return n;
        }

        /// <summary>The phones no patrol man has.</summary>
        public DataTable GetNousedPhone()
        {
            return Query("select PHONE_ID, PHONE_NUMBER from PATROL_PHONE where PHONE_ID not in (select PHONE_ID from PATROLMAN where PHONE_ID is not null) order by PHONE_ID");
        }

        public int UpdatePatrolmanState(string userid, string state)
        {
            return Execute("update PATROLMAN set STATE = @state where USERID = @userid", DbPara.New("state", state), DbPara.New("userid", userid));
        }
        #endregion

        #region 机构与人员
        /// <summary>The departments (FLOW_GROUPS of type 1).</summary>
        public DataTable GetALLPartment()
        {
            return Query("select 机构ID, 名称 from FLOW_GROUPS where 类型 = 1 order by 机构ID");
        }

        /// <summary>The users of the department.</summary>
        public DataTable GetPersonByPartment(string departmentID)
        {
            return Query("select u.用户ID, u.名称 from FLOW_USERS u join FLOW_USER_ROLE r on r.用户ID = u.用户ID where r.机构ID = @id order by u.用户ID", DbPara.New("id", departmentID));
        }

        /// <summary>The users of the department and of the departments under it (their codes begin with its code).</summary>
        public DataTable GetPersonByDepartment(string departmentID)
        {
            return Query("select distinct u.用户ID, u.名称 from FLOW_USERS u join FLOW_USER_ROLE r on r.用户ID = u.用户ID join FLOW_GROUPS g on g.机构ID = r.机构ID "
                + "where g.机构ID = @id or g.编码 like (select 编码 from FLOW_GROUPS where 机构ID = @id) + '-%' order by u.用户ID", DbPara.New("id", departmentID));
        }

        /// <summary>The departments that have patrol men (all departments when isAll).</summary>
        public DataTable GetPatrolDepartment(bool isAll)
        {
            if (isAll) return GetALLPartment();
            return Query("select distinct g.机构ID, g.名称 from FLOW_GROUPS g join FLOW_USER_ROLE r on r.机构ID = g.机构ID join PATROLMAN p on p.USERID = r.用户ID where g.类型 = 1 order by g.机构ID");
        }
        #endregion

        #region 计划
        /// <summary>The plans matching the handler's condition (a WHERE condition on the plan's columns, "1=1 and ..."), a page of them.</summary>
        public DataTable GetPatrolPlanByC(string filter, int pageNumber, int pageSize, ref int totalnum)
        {
            string sql = "select * from (select t1.ID as id1, t1.PLANNAME, t8.AREANAME, t3.PLANTYPE as PTYPE, t2.PLANTYPE, t1.PLAN_MAKER, t1.ISFEEDBACK, t1.PLAN_CREATETIME, c.PLANCYCLE "
                + "from PATROL_PLANTBL t1 left join PATROL_PLANAREA t8 on t1.AREAID = t8.ID left join PATROL_PLANCYCLE c on c.ID = t1.PLANCYCLEID "
                + "join PATROL_PLANTYPE t2 on t2.ID = t1.PLANTYPEID left join PATROL_PLANTYPE t3 on t3.ID = t2.PID where t1.ISEXIT = 1) p where " + (string.IsNullOrWhiteSpace(filter) ? "1 = 1" : filter);
            object count = DataBaseHelper.ExecuteScalar("select count(*) from (" + sql + ") c");
            totalnum = count == null ? 0 : Convert.ToInt32(count);
            return Query(DataBaseHelper.GetPagedQuerySql2(sql, "id1", (pageNumber - 1) * pageSize + 1, pageNumber * pageSize));
        }

        public DataTable GetPlanCycle()
        {
            return Query("select ID, PLANCYCLE from PATROL_PLANCYCLE order by ID");
        }

        /// <summary>The plans' kinds (the kinds under a kind: PID not 0).</summary>
        public DataTable GetPlanType()
        {
            return Query("select ID, PLANTYPE from PATROL_PLANTYPE where PID <> 0 and (EXIST = 1 or EXIST is null) order by ID");
        }

        public DataTable GetPlanArea()
        {
            return Query("select ID, AREANAME from PATROL_PLANAREA order by ID");
        }

        /// <summary>The areas of a kind: "1" the streets, "0" the patrol areas drawn by hand.</summary>
        public static DataTable GetPlanAreaByType(string areaType)
        {
            return Query("select ID, AREANAME from PATROL_PLANAREA where AREATYPE = @type order by ID", DbPara.New("type", areaType));
        }

        /// <summary>The kinds of plans of devices (the kinds under a kind).</summary>
        public DataTable GetDevicePlanType()
        {
            return GetPlanType();
        }
        #endregion

        #region 事件类型、工作时间、短消息
        /// <summary>The event kinds: ID, source, kind.</summary>
        public DataTable GetALLPatrolType()
        {
            return Query("select EVENT_TYPEID, EVENT_SOURCE, EVENT_TYPE from EVENTTYPE order by EVENT_TYPEID");
        }

        public int InsertEventtype(string source, string etype)
        {
            return Execute("insert into EVENTTYPE (EVENT_TYPEID, EVENT_SOURCE, EVENT_TYPE) select isnull(max(EVENT_TYPEID), 0) + 1, @source, @etype from EVENTTYPE", DbPara.New("source", source), DbPara.New("etype", etype));
        }

        public int UpdateEventtype(string id, string source, string etype)
        {
            return Execute("update EVENTTYPE set EVENT_SOURCE = @source, EVENT_TYPE = @etype where EVENT_TYPEID = @id", DbPara.New("source", source), DbPara.New("etype", etype), DbPara.New("id", id));
        }

        public int DelEventtype(string id)
        {
            return Execute("delete from EVENTTYPE where EVENT_TYPEID = @id", DbPara.New("id", id));
        }

        /// <summary>The patrol men's working hours.</summary>
        public DataTable GetWorkTime()
        {
            return Query("select TIMEID, TIMESTART, TIMEEND, REMARK from PATROL_WORKTIME order by TIMESTART");
        }

        public int InsertWorkTime(string start, string end, string remark)
        {
            return Execute("insert into PATROL_WORKTIME (TIMESTART, TIMEEND, REMARK) values (@start, @end, @remark)", DbPara.New("start", start), DbPara.New("end", end), DbPara.New("remark", remark ?? ""));
        }

        public int UpdateWorkTime(string id, string start, string end, string remark)
        {
            return Execute("update PATROL_WORKTIME set TIMESTART = @start, TIMEEND = @end, REMARK = @remark where TIMEID = @id",
                DbPara.New("start", start), DbPara.New("end", end), DbPara.New("remark", remark ?? ""), DbPara.New("id", id));
        }

        public int DelWorkTime(string id)
        {
            return Execute("delete from PATROL_WORKTIME where TIMEID = @id", DbPara.New("id", id));
        }

        public int DeleteShortMessage(string msgid)
        {
            return Execute("delete from PATROLSHORTMESSAGE where MSG_ID = @id", DbPara.New("id", msgid));
        }

        /// <summary>
        /// The counts of the menus' things to do that the user sees (the patrol's tip menus, PATROL_TIPCONFIG: the page, its
        /// count query with @userID, whether it is shown): PageUrl, Count, Show.
        /// </summary>
        public static DataTable GetTipCountByConfig(string userID, string userName, string trueName, ref string status, ref string msg)
        {
            DataTable config = Query("select PAGEURL, COUNTSQL, ISSHOW from PATROL_TIPCONFIG order by ID");
            if (config == null)
            {
                status = "1004";
                msg = "查询提示配置失败";
                return null;
            }
            DataTable result = new DataTable();
            result.Columns.Add("PageUrl");
            result.Columns.Add("Count");
            result.Columns.Add("Show");
            foreach (DataRow row in config.Rows)
            {
                object count = DataBaseHelper.ExecuteScalar(row["COUNTSQL"].ToString(), DbPara.New("userID", userID));
                result.Rows.Add(row["PAGEURL"], count == null ? "0" : count.ToString(), row["ISSHOW"]);
            }
            status = "0000";
            msg = "";
            return result;
        }
        #endregion

        #region 图片
        /// <summary>
        /// The pictures of an event (EVENTINFO) or of a row of the table named: their names as ",a.jpg,b.jpg," (the archive
        /// of FIRSTPICS unpacked into the download folder's EventPics), picPath the URL folder they are under.
        /// </summary>
        public string GetEventPics(string eventID, string isPatrolEvent, string flag, string tableName, string keyField, string picsField, out string picPath)
        {
            picPath = "/BufFile/OutFiles/DownLoadFiles/EventPics";
            bool ownTable = string.IsNullOrWhiteSpace(tableName) || isPatrolEvent == "1" || isPatrolEvent == "true";
            string table = ownTable ? "EVENTINFO" : tableName, key = ownTable ? "EVENT_ID" : keyField, field = ownTable ? "FIRSTPICS" : picsField;
            foreach (string name in new[] { table, key, field })
                if (string.IsNullOrWhiteSpace(name) || !System.Text.RegularExpressions.Regex.IsMatch(name, @"^[\w\u4e00-\u9fa5]+$")) return "";
            DataTable dt = Query("select " + field + " from " + table + " where " + key + " = @id", DbPara.New("id", eventID));
            if (dt == null || dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value) return "";
            if (dt.Rows[0][0] is byte[])
            {
                string dir = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + "EventPics\\";
                Directory.CreateDirectory(dir);
                return GetPicsFromGZip((byte[])dt.Rows[0][0], dir);
            }
            string names = dt.Rows[0][0].ToString().Trim(',');
            return names == "" ? "" : "," + names + ",";
        }

        /// <summary>The pictures' notes (PATROL_PHOTOINFO: GUID, REMARK, TIME) of the names given (",guid,guid,").</summary>
        public DataTable GetPhotoInfo(string guids, ref string status, ref string msg)
        {
            List<DbPara> paras = new List<DbPara>();
            string list = InList(string.Join(",", (guids ?? "").Split(',').Select(g => g.Split('.')[0])), paras);
            DataTable dt = Query("select GUID, REMARK, TIME from PATROL_PHOTOINFO where GUID in (" + list + ")", paras.ToArray());
            status = dt == null ? "1004" : "0000";
            msg = dt == null ? "查询图片信息失败" : "";
            return dt;
        }

        /// <summary>The pictures named (comma-separated) in the folder packed into one archive there: its path.</summary>
        public string GetZipFromPics(string sourceDir, string targetDir, string fileNames)
        {
            string[] names = (fileNames ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0) return "";
            string path = Path.Combine(targetDir, Guid.NewGuid().ToString() + ".zip");
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
            {
                foreach (string name in names)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] data = File.ReadAllBytes(Path.Combine(sourceDir, name));
                    zip.Write(data, 0, data.Length);
                }
            }
            return path;
        }

        /// <summary>An archive of pictures unpacked into the folder (new names, so none is overwritten): ",a.jpg,b.jpg,".</summary>
        public string GetPicsFromGZip(byte[] archive, string targetDir)
        {
            string names = ",";
            using (ZipInputStream zip = new ZipInputStream(new MemoryStream(archive)))
            {
                ZipEntry entry;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    if (!entry.IsFile) continue;
                    string name = Guid.NewGuid().ToString() + Path.GetExtension(entry.Name);
                    using (FileStream file = File.Create(Path.Combine(targetDir, name)))
                        zip.CopyTo(file);
                    names += name + ",";
                }
            }
            return names;
        }
        #endregion

        #region 反馈报表
        /// <summary>The feedback items of a plan kind.</summary>
        public DataTable GetFiledByPlanType(string planTypeID)
        {
            return Query("select PLANTYPEID, FB_DESC, FB_TYPE from PATROL_FBBASEINFO where PLANTYPEID = @id order by ID", DbPara.New("id", planTypeID));
        }

        /// <summary>
        /// The feedback records (FB_RECORDID) of the plan kind, given by the user (all users when empty) between the times,
        /// that meet the conditions: each "FB_DESC = '..' and FB_VALUE op '..'" on an item of the record, the ones after the
        /// first prefixed by how they join ("and|", "or|").
        /// </summary>
        private static string Records(string start, string end, string planTypeID, string userID, string[] conditions, List<DbPara> paras)
        {
            paras.Add(DbPara.New("start", start));
            paras.Add(DbPara.New("end", end));
            paras.Add(DbPara.New("type", planTypeID));
            string sql = "select distinct f.FB_RECORDID from PATROL_FEEDBACK f where f.PLANTYPEID = @type and f.FB_TIME >= @start and f.FB_TIME <= @end";
            if (!string.IsNullOrWhiteSpace(userID))
                sql += " and f.USERID in (" + InList(userID, paras, "u") + ")";
            if (conditions != null && conditions.Length > 0 && !string.IsNullOrWhiteSpace(conditions[0]))
            {
                string where = "";
                foreach (string condition in conditions)
                {
                    string join = "", test = condition;
                    int bar = condition.IndexOf('|');
                    if (bar >= 0)
                    {
                        join = condition.Substring(0, bar).Trim().ToLowerInvariant() == "or" ? " or " : " and ";
                        test = condition.Substring(bar + 1);
                    }
                    where += (where == "" ? "" : join) + "f.FB_RECORDID in (select FB_RECORDID from PATROL_FEEDBACK where " + test + ")";
                }
                sql += " and (" + where + ")";
            }
            return sql;
        }

        private DataTable Items(string planTypeID)
        {
            return GetFiledByPlanType(planTypeID) ?? new DataTable();
        }

        /// <summary>The detail's columns (record, user, who, when and each item): the first row their widths (0 hidden), the second their kinds.</summary>
        public DataTable GetFeedBackReportDetailStruct(string start, string end, string planTypeID, string userID, string[] conditions)
        {
            DataTable items = Items(planTypeID);
            DataTable result = new DataTable();
            var columns = new List<string[]> { new[] { "FB_RECORDID", "0", "text" }, new[] { "USERID", "0", "text" }, new[] { "反馈人", "100", "text" }, new[] { "反馈时间", "150", "text" } };
            foreach (DataRow item in items.Rows)
                columns.Add(new[] { item["FB_DESC"].ToString(), "100", item["FB_TYPE"].ToString() });
            foreach (string[] c in columns)
                if (!result.Columns.Contains(c[0])) result.Columns.Add(c[0]);
            result.Rows.Add(columns.GroupBy(c => c[0]).Select(g => (object)g.First()[1]).ToArray());
            result.Rows.Add(columns.GroupBy(c => c[0]).Select(g => (object)g.First()[2]).ToArray());
            return result;
        }

        public int GetFeedBackReportDetailListNum(string start, string end, string planTypeID, string userID, string[] conditions)
        {
            List<DbPara> paras = new List<DbPara>();
            object count = DataBaseHelper.ExecuteScalar("select count(*) from (" + Records(start, end, planTypeID, userID, conditions, paras) + ") r", paras.ToArray());
            return count == null ? 0 : Convert.ToInt32(count);
        }

        /// <summary>A page of the records: their user, who and when, and each item's value.</summary>
        public DataTable GetFeedBackReportDetailList(string start, string end, string planTypeID, string userID, string[] conditions, int pageNumber, int pageSize, ref int totalNum)
        {
            DataTable result = GetFeedBackReportDetailStruct(start, end, planTypeID, userID, conditions).Clone();
            List<DbPara> paras = new List<DbPara>();
            string records = Records(start, end, planTypeID, userID, conditions, paras);
            totalNum = GetFeedBackReportDetailListNum(start, end, planTypeID, userID, conditions);
            DataTable values = Query("select f.FB_RECORDID, f.USERID, u.名称, f.FB_TIME, f.FB_DESC, f.FB_VALUE from PATROL_FEEDBACK f left join FLOW_USERS u on u.用户ID = f.USERID "
                + "where f.FB_RECORDID in (" + records + ") order by f.FB_RECORDID", paras.ToArray());
            if (values == null) return result;
            foreach (var record in values.Rows.Cast<DataRow>().GroupBy(r => r["FB_RECORDID"].ToString()).Skip((pageNumber - 1) * pageSize).Take(pageSize))
            {
                DataRow row = result.NewRow();
                DataRow first = record.First();
                row["FB_RECORDID"] = record.Key;
                row["USERID"] = first["USERID"];
                row["反馈人"] = first["名称"];
                row["反馈时间"] = first["FB_TIME"];
                foreach (DataRow v in record)
                    if (result.Columns.Contains(v["FB_DESC"].ToString())) row[v["FB_DESC"].ToString()] = v["FB_VALUE"];
                result.Rows.Add(row);
            }
            return result;
        }

        /// <summary>The counts of each item's values over the records: 反馈项, 反馈值, 数量.</summary>
        public DataTable GetFeedBackReportStaticsResult(string start, string end, string planTypeID, string userID, string[] conditions)
        {
            List<DbPara> paras = new List<DbPara>();
            return Query("select FB_DESC as 反馈项, FB_VALUE as 反馈值, count(*) as 数量 from PATROL_FEEDBACK where FB_RECORDID in (" + Records(start, end, planTypeID, userID, conditions, paras)
                + ") group by FB_DESC, FB_VALUE order by FB_DESC, FB_VALUE", paras.ToArray());
        }

        /// <summary>The columns of the report of what is to be put right: who, when and the items found (整改内容).</summary>
        public DataTable GetFeedBackReportStaticResultStruct(string start, string end, string planTypeID, string userID, string[] conditions)
        {
            DataTable result = new DataTable();
            result.Columns.Add("反馈人");
            result.Columns.Add("反馈时间");
            result.Columns.Add("整改内容");
            return result;
        }

        /// <summary>All the records with their items (as the detail list).</summary>
        public DataTable GetFeedBackReportStatictList(string start, string end, string planTypeID, string userID, string[] conditions)
        {
            int total = 0;
            return GetFeedBackReportDetailList(start, end, planTypeID, userID, conditions, 1, int.MaxValue, ref total);
        }
        #endregion
    }
}
