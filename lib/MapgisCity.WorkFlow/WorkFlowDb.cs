using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CityServer.Lawer;

namespace MapgisCity.WorkFlow
{
    /// <summary>
    /// The patrol manager's cases and events (001's case handler), written from its calls: the steps of the flows
    /// (FLOWDOINGCASE, LANDFLOWGLOB, FLOW_CASEINFO, FLOWNODE; the drawing of a flow in FLOWGRAPHNODE and FLOWGRAPHLINE),
    /// the events reported (EVENTINFO with their kinds EVENTTYPE), the short messages (PATROLSHORTMESSAGE), the users and
    /// the menus' counts of cases (PATROL_CASECOUNTCONFIG).
    /// </summary>
    public class WorkFlowDb
    {
        private static DataTable Query(string sql, params DbPara[] paras)
        {
            return DataBaseHelper.ExecuteDataTable(sql, paras);
        }

        private static int Count(string sql, params DbPara[] paras)
        {
            object count = DataBaseHelper.ExecuteScalar(sql, paras);
            return count == null || count == DBNull.Value ? 0 : Convert.ToInt32(count);
        }

        /// <summary>A page (from 1) of the rows of a query, ordered by the column; total their count.</summary>
        private static DataTable Page(string sql, string order, int pageSize, int pageNumber, ref int total, params DbPara[] paras)
        {
            total = Count("select count(*) from (" + sql + ") c", paras);
            return Query(DataBaseHelper.GetPagedQuerySql2(sql, order, (pageNumber - 1) * pageSize + 1, pageNumber * pageSize, true), paras);
        }

        public DataTable ExecuteDataTable(string sql)
        {
            return Query(sql);
        }

        public DataSet ExecuteDataset(string sql)
        {
            DataSet ds = new DataSet();
            DataTable dt = Query(sql);
            if (dt != null) ds.Tables.Add(dt);
            return ds;
        }

        #region 案件
        /// <summary>The steps at which the case stands (FLOWDOINGCASE).</summary>
        public DataTable GetFlowInfoByCaseNo(string caseNo)
        {
            return Query("select * from FLOWDOINGCASE where 案件编号 = @caseNo order by ID0", DbPara.New("caseNo", caseNo ?? ""));
        }

        /// <summary>The cases given narrowed by name (part of it) and the time of their step, a page of them.</summary>
        public DataTable GetCaseByCondition(DataTable cases, int pageSize, int pageNumber, string caseName, string startTime, string endTime, ref int total)
        {
            if (cases == null)
            {
                total = 0;
                return null;
            }
            IEnumerable<DataRow> rows = cases.Rows.Cast<DataRow>();
            if (!string.IsNullOrWhiteSpace(caseName))
                rows = rows.Where(r => r["案件名称"].ToString().Contains(caseName));
            DateTime t;
            if (DateTime.TryParse(startTime, out t))
                rows = rows.Where(r => r["承办时间"] != DBNull.Value && Convert.ToDateTime(r["承办时间"]) >= t);
            DateTime e;
            if (DateTime.TryParse(endTime, out e))
                rows = rows.Where(r => r["承办时间"] != DBNull.Value && Convert.ToDateTime(r["承办时间"]) <= e);
            List<DataRow> list = rows.ToList();
            total = list.Count;
            DataTable page = cases.Clone();
            foreach (DataRow row in list.Skip((pageNumber - 1) * pageSize).Take(pageSize))
                page.ImportRow(row);
            return page;
        }

        private const string Done = "select l.ID0, l.案件编号, c.案件名称, l.案件状态, l.活动ID, l.承办时间, l.办结时间, l.承办意见, n.节点名称, l.流程ID, "
            + "(select top 1 d.承办人 from FLOWDOINGCASE d where d.案件编号 = l.案件编号) as 后承办人, l.历史标志, l.现状标志, l.已办事件, isnull(l.分组ID, 0) as 分组ID "
            + "from LANDFLOWGLOB l left join FLOW_CASEINFO c on c.案件编号 = l.案件编号 left join FLOWNODE n on n.活动ID = l.活动ID "
            + "where l.承办人ID = @userID and l.ID0 not in (select ID0 from FLOWDOINGCASE)";

        /// <summary>The steps the user has done (of the flow, -1 for all; between the times of the step): "" when read, else why not.</summary>
        public string GetCaseDone(string userID, string flowID, bool onlyFinished, int pageSize, int pageNumber, string startTime, string endTime, bool onlyArchived, bool desc, ref int total, ref DataTable dt)
        {
            string sql = Done;
            List<DbPara> paras = new List<DbPara> { DbPara.New("userID", userID) };
            if (flowID != "-1" && !string.IsNullOrWhiteSpace(flowID)) { sql += " and l.流程ID = @flowID"; paras.Add(DbPara.New("flowID", flowID)); }
            if (!string.IsNullOrWhiteSpace(startTime)) { sql += " and l.承办时间 >= @start"; paras.Add(DbPara.New("start", startTime)); }
            if (!string.IsNullOrWhiteSpace(endTime)) { sql += " and l.承办时间 <= @end"; paras.Add(DbPara.New("end", endTime)); }
            dt = Page(sql, "承办时间", pageSize, pageNumber, ref total, paras.ToArray());
            return dt == null ? "查询已办案件失败" : "";
        }

        /// <summary>The steps the user has at hand (of the flow, -1 for all; between the times of the step): "" when read, else why not.</summary>
        public string GetCaseDoing(string userID, string flowID, bool onlyNew, int pageSize, int pageNumber, string startTime, string endTime, ref int total, ref DataTable dt)
        {
            string sql = "select d.*, n.节点类型 from FLOWDOINGCASE d left join FLOWNODE n on n.活动ID = d.活动ID where d.承办人ID = @userID";
            List<DbPara> paras = new List<DbPara> { DbPara.New("userID", userID) };
            if (flowID != "-1" && !string.IsNullOrWhiteSpace(flowID)) { sql += " and d.流程ID = @flowID"; paras.Add(DbPara.New("flowID", flowID)); }
            if (!string.IsNullOrWhiteSpace(startTime)) { sql += " and d.承办时间 >= @start"; paras.Add(DbPara.New("start", startTime)); }
            if (!string.IsNullOrWhiteSpace(endTime)) { sql += " and d.承办时间 <= @end"; paras.Add(DbPara.New("end", endTime)); }
            dt = Page(sql, "承办时间", pageSize, pageNumber, ref total, paras.ToArray());
            return dt == null ? "查询在办案件失败" : "";
        }

        /// <summary>The new cases of the flow at the user's hand (not yet taken: no opinion given at their step).</summary>
        public int GetNewCaseNumByID(string flowID, string userID)
        {
            return Count("select count(*) from FLOWDOINGCASE where 流程ID = @flowID and 承办人ID = @userID and (承办意见 is null or 承办意见 = '')",
                DbPara.New("flowID", flowID), DbPara.New("userID", userID));
        }

        /// <summary>The cases of the flow at the user's hand that came back from the patrol (the step before was a feedback: 移交方向 -1).</summary>
        public int GetCaseFBNum(string flowID, string userID)
        {
            return Count("select count(*) from FLOWDOINGCASE where 流程ID = @flowID and 承办人ID = @userID and 移交方向 = -1",
                DbPara.New("flowID", flowID), DbPara.New("userID", userID));
        }

        /// <summary>
        /// The counts of the menus' cases (PATROL_CASECOUNTCONFIG: a menu and its submenu, the flow and the activity): the
        /// user's at hand (Count) and all (TCount). "" when read, else why not.
        /// </summary>
        public string GetCaseCountByConf(string userID, string userName, string trueName, ref DataTable dt)
        {
            dt = Query("select FIRSTMENU as FirstMenu, SECONDMENU as SecondMenu, "
                + "(select count(*) from FLOWDOINGCASE d where d.流程ID = c.FLOWID and (c.ACTIVENAME is null or d.活动名称 = c.ACTIVENAME) and d.承办人ID = @userID) as Count, "
                + "(select count(*) from FLOWDOINGCASE d where d.流程ID = c.FLOWID and (c.ACTIVENAME is null or d.活动名称 = c.ACTIVENAME)) as TCount "
                + "from PATROL_CASECOUNTCONFIG c order by c.ID", DbPara.New("userID", userID));
            return dt == null ? "查询案件数量配置失败" : "";
        }

        /// <summary>The steps of the case, done and at hand, with their node and undertaker (是否已办 1 for done).</summary>
        public DataTable GetEventTrail(string caseNo)
        {
            return Query("select l.案件编号, n.节点名称, u.名称, l.承办时间, l.办结时间, l.承办意见, 1 as 是否已办, l.活动ID, l.承办人ID, l.流程ID "
                + "from LANDFLOWGLOB l left join FLOWNODE n on n.活动ID = l.活动ID left join FLOW_USERS u on u.用户ID = l.承办人ID "
                + "where l.案件编号 = @caseNo and l.ID0 not in (select ID0 from FLOWDOINGCASE) "
                + "union all select d.案件编号, n.节点名称, u.名称, d.承办时间, null, d.承办意见, 0, d.活动ID, d.承办人ID, d.流程ID "
                + "from FLOWDOINGCASE d left join FLOWNODE n on n.活动ID = d.活动ID left join FLOW_USERS u on u.用户ID = d.承办人ID where d.案件编号 = @caseNo order by 承办时间",
                DbPara.New("caseNo", caseNo ?? ""));
        }

        /// <summary>The drawing of the case's flow (its nodes and lines) and the case's steps on it: three tables.</summary>
        public DataSet GetFlowNodesByCaseNo(string caseNo)
        {
            DataSet ds = new DataSet();
            DbPara p = DbPara.New("caseNo", caseNo ?? "");
            const string flow = "(select 流程ID from FLOW_CASEINFO where 案件编号 = @caseNo)";
            ds.Tables.Add(Query("select g.流程ID, g.节点ID, g.X, g.Y, n.节点名称, g.正常图象源 from FLOWGRAPHNODE g left join FLOWNODE n on n.流程ID = g.流程ID and n.节点ID = g.节点ID where g.流程ID = " + flow, p) ?? new DataTable());
            ds.Tables.Add(Query("select 流程ID, 线ID, STNOD, ENDNOD from FLOWGRAPHLINE where 流程ID = " + flow, p) ?? new DataTable());
            ds.Tables.Add(Query("select l.承办时间, l.办结时间, l.工作所花时间, l.案件编号, l.流程ID, n.节点ID, u.名称 from LANDFLOWGLOB l left join FLOWNODE n on n.活动ID = l.活动ID "
                + "left join FLOW_USERS u on u.用户ID = l.承办人ID where l.案件编号 = @caseNo order by l.ID0", p) ?? new DataTable());
            return ds;
        }

        /// <summary>The drawing of the case's flow as XML: its nodes (done ones marked) and lines.</summary>
        public string GetFlowMapByCaseNO(string caseNo)
        {
            DataSet ds = GetFlowNodesByCaseNo(caseNo);
            HashSet<string> done = new HashSet<string>(ds.Tables[2].Rows.Cast<DataRow>().Select(r => r["节点ID"].ToString()));
            StringBuilder xml = new StringBuilder("<flow caseno=\"" + System.Security.SecurityElement.Escape(caseNo) + "\">");
            foreach (DataRow n in ds.Tables[0].Rows)
                xml.AppendFormat("<node id=\"{0}\" name=\"{1}\" x=\"{2}\" y=\"{3}\" done=\"{4}\"/>", n["节点ID"], System.Security.SecurityElement.Escape(n["节点名称"].ToString()), n["X"], n["Y"], done.Contains(n["节点ID"].ToString()) ? 1 : 0);
            foreach (DataRow l in ds.Tables[1].Rows)
                xml.AppendFormat("<line id=\"{0}\" from=\"{1}\" to=\"{2}\"/>", l["线ID"], l["STNOD"], l["ENDNOD"]);
            return xml.Append("</flow>").ToString();
        }
        #endregion

        #region 事件
        private const string Events = "select e.*, t.EVENT_TYPE, d.ID0, d.流程ID from EVENTINFO e left join EVENTTYPE t on t.EVENT_TYPEID = e.EVENT_TYPEID "
            + "left join FLOWDOINGCASE d on d.案件编号 = e.CASENO and d.ID0 = (select min(ID0) from FLOWDOINGCASE where 案件编号 = e.CASENO)";

        /// <summary>The event sources (the kinds of events are grouped by them).</summary>
        public DataTable GetEventSource()
        {
            return Query("select distinct EVENT_SOURCE from EVENTTYPE order by EVENT_SOURCE");
        }

        public DataTable GetETypeBySource(string source)
        {
            return Query("select EVENT_TYPEID, EVENT_TYPE from EVENTTYPE where EVENT_SOURCE = @source order by EVENT_TYPEID", DbPara.New("source", source ?? ""));
        }

        /// <summary>A page of the events of the source (all for none), by address, time, reporter and kind.</summary>
        public DataTable GetEventsBySource(string source, int pageSize, int pageNumber, string address, string startTime, string endTime, string reporter, string typeID, ref int total)
        {
            string sql = "select * from (" + Events + ") e where 1 = 1";
            List<DbPara> paras = new List<DbPara>();
            if (!string.IsNullOrWhiteSpace(source)) { sql += " and EVENT_SOURCE = @source"; paras.Add(DbPara.New("source", source)); }
            if (!string.IsNullOrWhiteSpace(address)) { sql += " and EVENTADDR like '%' + @addr + '%'"; paras.Add(DbPara.New("addr", address)); }
            if (!string.IsNullOrWhiteSpace(startTime)) { sql += " and REPORT_Time >= @start"; paras.Add(DbPara.New("start", startTime)); }
            if (!string.IsNullOrWhiteSpace(endTime)) { sql += " and REPORT_Time <= @end"; paras.Add(DbPara.New("end", endTime)); }
            if (!string.IsNullOrWhiteSpace(reporter)) { sql += " and REPORTER like '%' + @reporter + '%'"; paras.Add(DbPara.New("reporter", reporter)); }
            if (!string.IsNullOrWhiteSpace(typeID)) { sql += " and EVENT_TYPEID = @type"; paras.Add(DbPara.New("type", typeID)); }
            return Page(sql, "REPORT_Time", pageSize, pageNumber, ref total, paras.ToArray());
        }

        /// <summary>The event (by its ID, or by its ID in its source when a source is given).</summary>
        public DataTable GetEventDesc(string eventID, string source)
        {
            if (!string.IsNullOrWhiteSpace(source))
                return Query("select * from EVENTINFO where EVENT_SID = @id and EVENT_SOURCE = @source", DbPara.New("id", eventID ?? ""), DbPara.New("source", source));
            return Query("select * from EVENTINFO where EVENT_ID = @id", DbPara.New("id", eventID ?? ""));
        }

        /// <summary>The events of a case: "0000" when read, else a code with why not.</summary>
        public string GetEventInfoByCaseNO(string caseNo, ref DataTable dt, ref string msg)
        {
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                msg = "案件编号不能为空";
                return "3001";
            }
            dt = Query("select * from EVENTINFO where CASENO = @caseNo order by EVENT_ID", DbPara.New("caseNo", caseNo));
            if (dt == null)
            {
                msg = "查询事件失败";
                return "1004";
            }
            msg = "";
            return "0000";
        }

        /// <summary>An event reported (with its case, when one is given): "事件上报成功", else why not.</summary>
        public string InsertEventInfo(string desc, string source, string typeID, string time, string level, string address, string tel, string reporterID, string reporter,
            string position, string caseNo, string pics, string id0, string tableName, string flowID, string sourceID)
        {
            int n = DataBaseHelper.ExecuteNonQuery("insert into EVENTINFO (EVENT_SID, EVENT_SOURCE, EVENT_TYPEID, EVENTDESC, EVENTADDR, HANDLEVEL, REPORTER, REPORTERID, REPORT_Time, TEL, PATROLPOSITION, CASENO, PICS, TABLENAME) "
                + "values (@sid, @source, @type, @desc, @addr, @level, @reporter, @rid, @time, @tel, @pos, @caseNo, @pics, @table)",
                DbPara.New("sid", sourceID ?? ""), DbPara.New("source", source ?? ""), DbPara.New("type", string.IsNullOrWhiteSpace(typeID) ? (object)DBNull.Value : typeID),
                DbPara.New("desc", desc ?? ""), DbPara.New("addr", address ?? ""), DbPara.New("level", level ?? ""), DbPara.New("reporter", reporter ?? ""),
                DbPara.New("rid", string.IsNullOrWhiteSpace(reporterID) ? (object)DBNull.Value : reporterID), DbPara.New("time", time), DbPara.New("tel", tel ?? ""),
                DbPara.New("pos", position ?? ""), DbPara.New("caseNo", caseNo ?? ""), DbPara.New("pics", pics ?? ""), DbPara.New("table", tableName ?? ""));
            return n > 0 ? "事件上报成功" : "事件上报失败";
        }

        /// <summary>The event is made the case's.</summary>
        public int RelateCase(string eventID, string caseNo)
        {
            return DataBaseHelper.ExecuteNonQuery("update EVENTINFO set CASENO = @caseNo where EVENT_ID = @id", DbPara.New("caseNo", caseNo), DbPara.New("id", eventID));
        }

        /// <summary>The event is deleted (with its case's steps when withCase).</summary>
        public int DeleteEvent(string eventID, bool withCase)
        {
            if (withCase)
                DataBaseHelper.ExecuteNonQuery("delete from FLOWDOINGCASE where 案件编号 = (select CASENO from EVENTINFO where EVENT_ID = @id)", DbPara.New("id", eventID));
            return DataBaseHelper.ExecuteNonQuery("delete from EVENTINFO where EVENT_ID = @id", DbPara.New("id", eventID));
        }
        #endregion

        #region 短消息与用户
        private const string Messages = "select m.MSG_ID, m.MSG_TIME, m.PATROLERID, m.SENDERID, m.MSG_DETAIL, m.ISGET, s.名称 as sender, r.名称 as receiver "
            + "from PATROLSHORTMESSAGE m left join FLOW_USERS s on s.用户ID = m.SENDERID left join FLOW_USERS r on r.用户ID = m.PATROLERID";

        /// <summary>
        /// A page of the short messages between the times, from the sender and to the receiver given, read or not (isget 0/1,
        /// all for none); the user's own (sent or received) unless all are asked for by an administrator.
        /// </summary>
        public DataTable GetShortMessageByC(string startTime, string endTime, string senderID, string receiverID, string isGet, bool all, string userID, int pageSize, int pageNumber, ref int total)
        {
            string sql = "select * from (" + Messages + ") m where 1 = 1";
            List<DbPara> paras = new List<DbPara>();
            if (!string.IsNullOrWhiteSpace(startTime)) { sql += " and MSG_TIME >= @start"; paras.Add(DbPara.New("start", startTime)); }
            if (!string.IsNullOrWhiteSpace(endTime)) { sql += " and MSG_TIME <= @end"; paras.Add(DbPara.New("end", endTime)); }
            if (!string.IsNullOrWhiteSpace(senderID)) { sql += " and SENDERID = @sid"; paras.Add(DbPara.New("sid", senderID)); }
            if (!string.IsNullOrWhiteSpace(receiverID)) { sql += " and PATROLERID = @rid"; paras.Add(DbPara.New("rid", receiverID)); }
            if (!string.IsNullOrWhiteSpace(isGet)) { sql += " and ISGET = @isget"; paras.Add(DbPara.New("isget", isGet)); }
            if (!all) { sql += " and (SENDERID = @me or PATROLERID = @me)"; paras.Add(DbPara.New("me", userID)); }
            return Page(sql, "MSG_TIME", pageSize, pageNumber, ref total, paras.ToArray());
        }

        /// <summary>As GetShortMessageByC: the messages received by the user (all when an administrator asks for all).</summary>
        public DataTable GetShortMessageByC2(string startTime, string endTime, string senderID, string receiverID, string isGet, bool all, string userID, int pageSize, int pageNumber, ref int total)
        {
            return GetShortMessageByC(startTime, endTime, senderID, all ? receiverID : userID, isGet, true, userID, pageSize, pageNumber, ref total);
        }

        /// <summary>Every message with its receiver (the messages sent to several at once share their time and sender).</summary>
        public DataTable GetAllReceiver()
        {
            return Query(Messages);
        }

        /// <summary>The message sent to each receiver (comma-separated): "true", else why not.</summary>
        public string SendMsg(string senderID, string receiverIDs, string message)
        {
            if (string.IsNullOrWhiteSpace(receiverIDs) || string.IsNullOrWhiteSpace(message)) return "接收人和消息内容不能为空";
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (string receiver in receiverIDs.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                if (DataBaseHelper.ExecuteNonQuery("insert into PATROLSHORTMESSAGE (MSG_TIME, PATROLERID, MSG_DETAIL, ISGET, SENDERID) values (@time, @rid, @msg, 0, @sid)",
                    DbPara.New("time", now), DbPara.New("rid", receiver), DbPara.New("msg", message), DbPara.New("sid", senderID)) <= 0)
                    return "发送失败";
            return "true";
        }

        /// <summary>The message is read (by its receiver, or by anyone when an administrator).</summary>
        public int SetMsgRead(string msgID, bool admin, string userID, string receiverID)
        {
            if (admin)
                return DataBaseHelper.ExecuteNonQuery("update PATROLSHORTMESSAGE set ISGET = 1 where MSG_ID = @id", DbPara.New("id", msgID));
            return DataBaseHelper.ExecuteNonQuery("update PATROLSHORTMESSAGE set ISGET = 1 where MSG_ID = @id and PATROLERID = @me", DbPara.New("id", msgID), DbPara.New("me", userID));
        }

        /// <summary>Whether the user is an administrator (a role named 管理员).</summary>
        public bool IsAdmin(string userID)
        {
            return Count("select count(*) from FLOW_USER_ROLE r join FLOW_GROUPS g on g.机构ID = r.机构ID where r.用户ID = @userID and g.名称 like '%管理员%'", DbPara.New("userID", userID)) > 0;
        }

        /// <summary>The users (of the department given, all for none).</summary>
        public DataTable GetUsers(string departmentID)
        {
            if (string.IsNullOrWhiteSpace(departmentID))
                return Query("select 用户ID, 名称 from FLOW_USERS order by 用户ID");
            return Query("select u.用户ID, u.名称 from FLOW_USERS u join FLOW_USER_ROLE r on r.用户ID = u.用户ID where r.机构ID = @id order by u.用户ID", DbPara.New("id", departmentID));
        }
        #endregion
    }
}
