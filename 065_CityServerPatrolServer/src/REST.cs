/*
 * Answers patrol-service REST calls in two ways: many operations forward to a new NewPatrolREST
 * and return its result, while message and history queries run parameterized SQL directly. The
 * direct queries run inside Answer; Rows, Scalar and Execute turn DataBaseHelper's error strings
 * into exceptions, and Id and Time reject bad input by throwing, so every failure reaches Answer
 * and goes back as a JSON fault body. Query values are bound by position as @p0, @p1 and so on
 * through Pars, and result tables are flattened by List into dictionaries keyed by column name,
 * with dates as text. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.BizDispatch;
using CityServer.Lawer;
using CityServer.PatrolServer.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Peldavia.MapGISCitySvr.NewPatrol;
using Status = Peldavia.MapGISCitySvr.NewPatrol.Status;

namespace CityServer.PatrolServer
{
    /// <summary>
    /// 巡检服务：人员、部门、定位配置、工作时间、快速上报与历史轨迹由巡检服务（319 的 NewPatrolREST）答复；
    /// 巡检消息（PATROLSHORTMESSAGE）、执勤监控与回放（PATROLMAN、PATROLHISTORY）；巡检轨迹载入器的区域（CIV_PATROL_AREA，
    /// 其关键点 CIV_PATROL_KEYPOINT）、计划（CIV_PATROL_PLAN，其巡检点 CIV_PATROL_PLAN_POINT，频次 CIV_PATROL_CYCLE）与任务
    /// （CIV_PATROL_TASK、CIV_PATROL_TASK_POINT）；各站点的巡检统计与任务导入模板。
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class REST : IREST
    {
        /// <summary>
        /// Each call gets its own NewPatrolREST, so nothing is shared between requests through it.
        /// </summary>
        private static NewPatrolREST Patrol()
        {
            return new NewPatrolREST();
        }

        private static Message Json(object result)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Runs the job and serializes its result; any exception, including those thrown by Id,
        /// Time and the SQL helpers, is answered with the fault text Utils.ToJSONFault builds from
        /// its message instead.
        /// </summary>
        private static Message Answer(Func<object> job)
        {
            object result;
            try
            {
                result = job();
            }
            catch (Exception ex)
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(ex.Message), "application/json; charset=utf-8");
            }
            return Json(result);
        }

        /// <summary>
        /// Reads the body as UTF-8 and parses it as form-encoded pairs, so "a=1&amp;b=2" gives a
        /// with "1" and b with "2".
        /// </summary>
        private static NameValueCollection Form(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        private static WebFaultException NotWritten()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        private static SqlParameter[] Pars(object[] values)
        {
            // Names parameters by position: values (5, null) give @p0 = 5 and @p1 = DBNull.Value,
            // so the SQL text must use @p0, @p1 and so on in argument order. Null becomes DBNull
            // because ADO.NET treats a parameter whose value is null as not supplied.
            return values.Select((v, i) => new SqlParameter("@p" + i, v ?? DBNull.Value)).ToArray();
        }

        private static DataTable Rows(string sql, params object[] values)
        {
            string err;
            // A non-empty error string from DataBaseHelper becomes an exception so Answer reports
            // it; null or "" means the query succeeded.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, Pars(values), out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return dt;
        }

        private static object Scalar(string sql, params object[] values)
        {
            string err;
            // Same error rule as Rows, for a single value.
            object result = DataBaseHelper.ExecuteScalar(sql, Pars(values), out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return result;
        }

        private static void Execute(string sql, params object[] values)
        {
            string err;
            DataBaseHelper.ExecuteNonQuery(sql, Pars(values), out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
        }

        private static List<Dictionary<string, object>> List(DataTable dt)
        {
            // Each row becomes a dictionary keyed by column name; DateTime values become
            // "yyyy-MM-dd HH:mm:ss" text and DBNull becomes null, so rows serialize as plain JSON
            // objects.
            return dt.Rows.Cast<DataRow>().Select(row => dt.Columns.Cast<DataColumn>()
                .ToDictionary(c => c.ColumnName, c => row[c] is DateTime ? ((DateTime)row[c]).ToString("yyyy-MM-dd HH:mm:ss") : (row[c] == DBNull.Value ? null : row[c]))).ToList();
        }

        private static int Id(string value, string name)
        {
            int id;
            // A non-integer such as "" or "12a" throws with the parameter's display name, which
            // Answer returns as the fault message.
            if (!int.TryParse(value, out id))
            {
                throw new Exception(name + "不正确");
            }
            return id;
        }

        private static object Time(string value, string name)
        {
            // Blank means no bound: DBNull lets SQL such as "@p2 is null or ..." skip that filter.
            // A value that does not parse throws instead.
            if (string.IsNullOrWhiteSpace(value))
            {
                return DBNull.Value;
            }
            DateTime time;
            if (!DateTime.TryParse(value, out time))
            {
                throw new Exception(name + "不是时间");
            }
            return time;
        }

        /// <summary>
        /// 逗号包起的ID或名称列表（“,1,2,”），按其查找人员
        /// </summary>
        private static string Wrapped(string list)
        {
            // "1,2" and ",1,2," both become ",1,2,", so every item, first and last included, sits
            // between commas; Trim(',') removes only commas, so surrounding spaces stay. Blank
            // input gives "".
            return string.IsNullOrWhiteSpace(list) ? "" : "," + list.Trim(',') + ",";
        }

        #region 单业务及回放服务

        public PatrolInfo GetPatrolInfo(string layerId, string f)
        {
            throw NotWritten();
        }

        public Message Query(string layerId, string f, string text)
        {
            throw NotWritten();
        }

        public Message SendMessage(string layerId, string f, string content, string toUser, string fromUserId)
        {
            return Json(Patrol().SendMessage(toUser, content, fromUserId));
        }

        public Stream MarkPicture(string layerId, string markName)
        {
            throw NotWritten();
        }

        /// <summary>
        /// 正在执勤（在线）的人员，与不在线的人员按其上一次执勤（最后定位）的时间先后
        /// </summary>
        public Message PatrolMonitor(string f)
        {
            PatrolerPosition all = Patrol().GetPatrolerPosition("", null);
            // A person counts as on duty when IsOline is "1" or "在线"; any other value counts as
            // off duty.
            Func<PerPoint, bool> online = p => p.Perinfo.IsOline == "1" || p.Perinfo.IsOline == "在线";
            // Off-duty people are sorted by the time of their last position, newest first; an
            // empty time is replaced by DateTime.MinValue so those people sort last.
            return Json(new
            {
                rntinfo = all.rntinfo,
                onDuty = all.Ppoint.Where(online).ToList(),
                lastOnDuty = all.Ppoint.Where(p => !online(p)).OrderByDescending(p => Convert.ToDateTime(string.IsNullOrEmpty(p.point.time) ? DateTime.MinValue.ToString() : p.point.time)).ToList()
            });
        }

        public Message SendShortMessage(string f, string content, string toUsers, string fromUserId)
        {
            return Json(Patrol().SendMessage(toUsers, content, fromUserId));
        }

        /// <summary>
        /// 两人之间（互为收发）自某时起的消息，按时间先后
        /// </summary>
        public Message HistoryMessages(string f, string toUserId, string fromUserId, string time)
        {
            return Answer(() =>
            {
                int to = Id(toUserId, "接收人"), from = Id(fromUserId, "发送人");
                // Matches messages in both directions between the pair; a null @p2 (blank time)
                // removes the time bound. Ordering by MSG_ID after MSG_TIME keeps messages sent at
                // the same time in a fixed order.
                DataTable dt = Rows(@"select MSG_ID, MSG_TIME, SENDERID, PATROLERID, MSG_DETAIL, ISGET from PATROLSHORTMESSAGE
                    where ((PATROLERID = @p0 and SENDERID = @p1) or (PATROLERID = @p1 and SENDERID = @p0)) and (@p2 is null or MSG_TIME >= @p2)
                    order by MSG_TIME, MSG_ID", to, from, Time(time, "时间"));
                return List(dt);
            });
        }

        /// <summary>
        /// 各巡检人员至某时（不填即现在）最后一次巡检的记录：时间、里程与最后位置
        /// </summary>
        public Message PatrolHistory(string f, string time)
        {
            return Answer(() =>
            {
                object until = Time(time, "时间");
                // The correlated subquery picks each patroler's latest PATROLTIME at or before the
                // cutoff, giving one row per person unless two records share that time; the left
                // join keeps records whose user is missing from FLOW_USERS, with a null name. A
                // blank time uses DateTime.Now as the cutoff.
                DataTable dt = Rows(@"select h.PATROLERID, u.名称 as PATROLERNAME, h.PATROLTIME, h.TRACEDISTANCE, h.LASTX, h.LASTY, h.ISOVER
                    from PATROLHISTORY h left join FLOW_USERS u on u.用户ID = h.PATROLERID
                    where h.PATROLTIME = (select max(PATROLTIME) from PATROLHISTORY where PATROLERID = h.PATROLERID and PATROLTIME <= @p0)
                    order by h.PATROLTIME desc", until == DBNull.Value ? DateTime.Now : until);
                return List(dt);
            });
        }

        /// <summary>
        /// 一个执勤人员某天（time 所在的一天）的轨迹
        /// </summary>
        public Message HistoryTrace(string f, string userId, string time)
        {
            return Answer(() =>
            {
                // Time returns DBNull only for blank input, which is handled first, so the cast
                // always receives a DateTime; only its date part is kept.
                DateTime day = string.IsNullOrWhiteSpace(time) ? DateTime.Today : ((DateTime)Time(time, "时间")).Date;
                // userId is parsed and printed again, so "007" is passed on as "7"; the start is
                // that day at midnight with a time of day, the end is the same day as a date only,
                // and the four "0" values fill xmin, xmax, ymin and ymax.
                return Patrol().GetPerHisPosition(Id(userId, "人员编号").ToString(), day.ToString("yyyy-MM-dd HH:mm:ss"), day.ToString("yyyy-MM-dd"), "0", "0", "0", "0");
            });
        }
        #endregion

        #region 身份认证、短消息、定位、工作时间与快速上报（巡检服务）

        public PatrolerPosition GetPatrolerPosition(string IDList)
        {
            // These operations pass their arguments unchanged to a fresh NewPatrolREST and return
            // its objects directly, so its errors are not wrapped by Answer.
            return Patrol().GetPatrolerPosition(IDList, null);
        }

        public List<SimpleDeptInfo> GetDepartment(string UserID, bool IsAll)
        {
            return Patrol().GetDepartment(UserID, IsAll);
        }

        public string GetDepartmentByID(string UserID)
        {
            return Patrol().GetDepartmentByID(UserID);
        }

        public Rnt SendMessageV2(string IDList, string MsgDetail, string SenderID = "")
        {
            return Patrol().SendMessage(IDList, MsgDetail, SenderID);
        }

        public StringResult GetUserTraceSettings(string userID)
        {
            return Patrol().GetUserTraceSettings(userID);
        }

        public Status UpdateUserTraceSettingsPost(string f, Stream stream)
        {
            return Patrol().UpdateUserTraceSettingsPost(f, stream);
        }

        public WorkTime GetWorkTime()
        {
            return Patrol().GetWorkTime();
        }

        public GetEventListResult GetEventList(string EventSource, string STime, string ETime, string ReporterID)
        {
            return Patrol().GetEventList(EventSource, STime, ETime, ReporterID);
        }

        public PatrolerHisPosition GetPerHisPosition(string IDList, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax, bool OnlyWorkTime = false, bool OptimizeTrace = true)
        {
            // OnlyWorkTime defaults to false and OptimizeTrace to true when a caller leaves them
            // out.
            return Patrol().GetPerHisPosition(IDList, STTime, ENDTime, xmin, xmax, ymin, ymax, OnlyWorkTime, OptimizeTrace);
        }

        public void HotlineEventXYFix()
        {
            throw NotWritten();
        }
        #endregion
    }
}
