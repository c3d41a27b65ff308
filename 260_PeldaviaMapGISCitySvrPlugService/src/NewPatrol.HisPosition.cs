/*
 * Loads patrol data from the patrol database for three jobs: the detail of one reported event,
 * each patroller's trace and its distance and duration over a time span, and a rewrite of the
 * daily online statistics. GetEventDesc picks a join query by event source, runs it, and copies
 * the row values and any extra display columns into an EventDesc. GetPerHisPosition merges legacy
 * PATROLHISTORY trace strings with civ_trace_history rows and drops near-duplicates within a
 * minute. It then filters points by time and map extent, can drop outliers and thin the trace, and
 * passes the result to TraceStatistic and GetTracesStr. CalcOnlineTime calls GetPerHisPosition
 * once per PATROLSTATISTICS row and writes the figures back. All of them share
 * DatabaseHelper.PatrolDBInstance, the data dictionary and the WorkTimeRange instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.Configuration;
using Plug.NewPatrol.Code;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 巡检服务实现类
    /// </summary>
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 获取单个上报事件的详细信息
        /// </summary>
        /// <param name="ConnMsg">连接MapGIS数据库的字符串</param>
        /// <param name="EventID">事件ID</param>
        /// <param name="EventSource">事件来源</param>
        /// <returns>返回事件的详细信息</returns>
        public EventDesc GetEventDesc(string ConnMsg, string EventID, string EventSource = "巡检上报", string TableName = "", string DisplayFields = "", string DisplayName = "")
        {
            // Failures come back inside the result through rntinfo.IsSuccess and Msg rather than
            // as exceptions, so callers must check IsSuccess.
            EventDesc Event = new EventDesc();
            long eventId;
            // The event ID must parse as a long, and both name lists must pass IsSafeSqlNameList,
            // where empty or null passes. An ID such as "12a" fails here with the same message as
            // an event that is not found.
            if (!long.TryParse(EventID, out eventId) || !IsSafeSqlNameList(TableName) || !IsSafeSqlNameList(DisplayFields))
            {
                Event.rntinfo.IsSuccess = false;
                Event.rntinfo.Msg = "查询此事件详情失败！";
                return Event;
            }
            string strSql = "";
            // A caller-supplied table is used only when both TableName and DisplayFields are
            // non-blank, which takes priority over EventSource. DisplayFields "A,B" becomes
            // "t5.A,t5.B" through the Replace, so each listed column is read from the joined
            // table.
            if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
            {
                // The CTE joins EVENTINFO to PATROL_EVENTINFO by EVENT_SID and to the extra table
                // by EVENT_ID. The outer select then adds the handling opinion and time from
                // FLOWDOINGCASE by case number, and the type name from EVENTTYPE.
                strSql =
                    "with temp as(" +
                    "select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID, t5." + DisplayFields.Replace(",", ",t5.") + " ,t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME " +
                    "from EVENTINFO t1 " +
                    "left join PATROL_EVENTINFO t2 on t1.EVENT_SID = t2.ID " +
                    "left join " + TableName + " t5 on t1.EVENT_ID = t5.EVENT_ID " +
                    "where t1.EVENT_ID = " + EventID +
                    ") " +
                    "select t.*,t3.承办意见,t3.承办时间,t4.EVENT_TYPE " +
                    "from temp t " +
                    "left outer join FLOWDOINGCASE t3 on t.CASENO = t3.案件编号 left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
            }
            else
            {
                // These three sources, and any source not matched below, use the base query with
                // no extra table, so no custom fields are produced for them.
                if (EventSource == "巡检上报" || EventSource == "热线系统" || EventSource == "电话上报")
                {
                    strSql =
                        "with temp as(" +
                        "select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID, t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME " +
                        "from EVENTINFO t1 left join PATROL_EVENTINFO t2 on t1.EVENT_SID = t2.ID " +
                        "where t1.EVENT_ID = " + EventID +
                        ") " +
                        "select t.*,t3.承办意见,t3.承办时间,t4.EVENT_TYPE " +
                        "from temp t " +
                        "left outer join FLOWDOINGCASE t3 on t.CASENO = t3.案件编号 left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
                }
                else if (EventSource == "检漏上报")
                {
                    // For leak-detection events the table and the column list are fixed, and
                    // DisplayName is set to the same list, so each custom field's label is its
                    // column name.
                    TableName = "JIANLOUDETAIL";
                    DisplayFields = "漏点类型,漏点大小,初判级别,管线编号,分公司,区块,管线位置,管径,材质,日期,检漏情况,漏点位置,坐标,漏点地面,破损部位,管道埋设,漏点管径,登记时间";
                    DisplayName = DisplayFields;
                    strSql =
                        "with temp as(" +
                        "select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID, t5." + DisplayFields.Replace(",", ",t5.") + " ,t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME " +
                        "from EVENTINFO t1 " +
                        "left join PATROL_EVENTINFO t2 on t1.EVENT_SID = t2.ID " +
                        "left join " + TableName + " t5 on t1.EVENT_ID = t5.EVENT_ID " +
                        "where t1.EVENT_ID = " + EventID +
                        ") " +
                        "select t.*,t3.承办意见,t3.承办时间,t4.EVENT_TYPE " +
                        "from temp t " +
                        "left outer join FLOWDOINGCASE t3 on t.CASENO = t3.案件编号 left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
                }
                else if (EventSource == "属性审核")
                {
                    // For attribute-audit events the same pattern is used with three fixed columns
                    // from ATTR_AUDIT.
                    TableName = "ATTR_AUDIT";
                    DisplayFields = "属性字段,原值,新值";
                    DisplayName = DisplayFields;
                    strSql =
                        "with temp as(" +
                        "select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID, t5." + DisplayFields.Replace(",", ",t5.") + " ,t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME " +
                        "from EVENTINFO t1 " +
                        "left join PATROL_EVENTINFO t2 on t1.EVENT_SID = t2.ID " +
                        "left join " + TableName + " t5 on t1.EVENT_ID = t5.EVENT_ID " +
                        "where t1.EVENT_ID = " + EventID +
                        ") " +
                        "select t.*,t3.承办意见,t3.承办时间,t4.EVENT_TYPE " +
                        "from temp t " +
                        "left outer join FLOWDOINGCASE t3 on t.CASENO = t3.案件编号 left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
                }
                else
                {
                    // The fallback query is identical to the one for the three named sources.
                    strSql =
                         "with temp as(" +
                         "select t1.EVENT_ID, t1.CASENO, t1.EVENT_SOURCE,t1.REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,t1.EVENT_TYPEID, t2.FIRSTPICS,t2.PIPEID0,t2.TABLENAME " +
                         "from EVENTINFO t1 left join PATROL_EVENTINFO t2 on t1.EVENT_SID = t2.ID " +
                         "where t1.EVENT_ID = " + EventID +
                         ") " +
                         "select t.*,t3.承办意见,t3.承办时间,t4.EVENT_TYPE " +
                         "from temp t " +
                         "left outer join FLOWDOINGCASE t3 on t.CASENO = t3.案件编号 left outer join EVENTTYPE t4 on t.EVENT_TYPEID = t4.EVENT_TYPEID";
                }
            }
            try
            {
                // A null table or an empty result is reported as a failed lookup, not as an
                // exception.
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    Event.rntinfo.IsSuccess = false;
                    Event.rntinfo.Msg = "查询此事件详情失败！";
                }
                else
                {
                    // strArr holds column names and strArr2 their display labels. Both stay null
                    // unless both lists are non-blank, and that is what turns off custom fields
                    // below.
                    string[] strArr = null;
                    string[] strArr2 = null;
                    if (!string.IsNullOrWhiteSpace(DisplayFields) && !string.IsNullOrWhiteSpace(DisplayName))
                    {
                        strArr = DisplayFields.Split(',');
                        strArr2 = DisplayName.Split(',');
                    }
                    // The scalar fields are overwritten on each row, so with several rows (for
                    // example two FLOWDOINGCASE matches) the last row's values win, while CFields
                    // keeps entries from every row.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        Event.eventid = dt.Rows[i]["EVENT_ID"].ToString();
                        Event.esource = dt.Rows[i]["EVENT_SOURCE"].ToString();
                        Event.ename = dt.Rows[i]["EVENTDESC"].ToString();
                        Event.reporter = dt.Rows[i]["REPORTER"].ToString();
                        Event.position = dt.Rows[i]["PATROLPOSITION"].ToString();
                        Event.eventAddr = dt.Rows[i]["EVENTADDR"].ToString();
                        Event.reporttime = dt.Rows[i]["REPORT_Time"].ToString();
                        Event.Tel = dt.Rows[i]["TEL"].ToString();
                        // A DBNull picture column turns into "" through ToString, so only rows
                        // with stored bytes reach the byte[] cast.
                        if (dt.Rows[i]["FIRSTPICS"].ToString() != "")
                        {
                            Byte[] bytes = (Byte[])dt.Rows[i]["FIRSTPICS"];
                            // newPath appends "DownPic" directly to OutFilesDownloadPath with no
                            // separator added. The directory is created first so that ZipToFile
                            // has a place to write, and its return value is stored as FIRSTPICS.
                            string tempPath = EnvironmentTool.OutFilesDownloadPath ?? "";
                            string newPath = EnvironmentTool.OutFilesDownloadPath + "DownPic";
                            if (!Directory.Exists(newPath))
                            {
                                Directory.CreateDirectory(newPath);
                            }
                            CIVClient.ZipOper zipOper = new CIVClient.ZipOper();
                            Event.FIRSTPICS = zipOper.ZipToFile(zipOper.GetByteToZip(bytes, tempPath), newPath, bytes.Length);
                        }
                        Event.PIPEID0 = dt.Rows[i]["PIPEID0"].ToString();
                        Event.TABLENAME = dt.Rows[i]["TABLENAME"].ToString();

                        Event.opinion = dt.Rows[i]["承办意见"].ToString();
                        Event.undertime = dt.Rows[i]["承办时间"].ToString();
                        Event.eventtype = dt.Rows[i]["EVENT_TYPE"].ToString();

                        // Custom fields are added only when the names and the labels have the same
                        // count. For example, fields "a,b" with labels "x,y" give Key x with the
                        // value of column a. Empty entries, such as those from a trailing comma,
                        // are skipped.
                        if (strArr != null && strArr.Length == strArr2.Length)
                        {
                            for (int j = 0; j < strArr.Length; j++)
                            {
                                if (strArr[j] != "")
                                {
                                    EventField t = new EventField();
                                    t.Key = strArr2[j];
                                    // If a listed column is missing from the result, the indexer
                                    // throws and the catch below reports that message.
                                    t.Value = dt.Rows[i][strArr[j]].ToString();
                                    Event.CFields.Add(t);
                                }
                            }
                        }
                    }
                    // Success is set only after every row has been copied without error.
                    Event.rntinfo.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure from the query, the picture handling or the column access is
                // returned as the exception message.
                Event.rntinfo.IsSuccess = false;
                Event.rntinfo.Msg = ex.Message;
            }

            return Event;
        }

        /// <summary>
        /// 检查表名或字段列表只含名称字符
        /// </summary>
        private static bool IsSafeSqlNameList(string value)
        {
            // Allows word characters (letters, digits and underscore), dots, square brackets,
            // commas and spaces, so "dbo.[T], col" passes while "a;b" or "a'b" fails. Null or
            // empty passes, and callers treat that as no custom table.
            return string.IsNullOrEmpty(value) || Regex.IsMatch(value, @"^[\w\.\[\], ]+$");
        }

        /// <summary>
        /// 计算当日在线时长与在线里程
        /// </summary>
        /// <param name="today">
        /// 1:表示统计当天
        /// 空:表示统计全部
        /// 其它:表示统计指定日期
        /// </param>
        /// <returns></returns>
        public bool CalcOnlineTime(string today)
        {
            #region 计算在线时长

            try
            {
                // The login and logout columns must exist before the UPDATE below writes them. The
                // returned message is ignored here.
                CheckTableStructure();

                StringBuilder sb = new StringBuilder();
                sb.Append("select * from PATROLSTATISTICS");
                if (!string.IsNullOrEmpty(today))
                {
                    // "1" selects today's rows by the server date. Any other non-empty value is
                    // used as a date literal, with its single quotes doubled. Null or empty
                    // selects every row in the table.
                    if (today == "1")// 只统计今日人员的在线时长
                    {
                        sb.Append(" where 在线日期 = CONVERT(DATE,GETDATE())");
                    }
                    else// 只统计指定时间内人员的在线时长
                    {
                        sb.AppendFormat(" where 在线日期 = '{0}' ", today.Replace("'", "''"));
                    }
                }
                if (today == "1")// 只统计今日人员的在线时长
                {
                    // For today only, rows that share a user number are cut to one per user.
                    // Because ROW_NUMBER orders by the same column it partitions on, the query
                    // does not fix which of the duplicates is kept.
                    var sql = @"delete from PATROLSTATISTICS where ID in
                        (
	                        select ID from 
	                        (
		                        SELECT *, rid = ROW_NUMBER () OVER ( partition BY 用户编号 ORDER BY 用户编号 DESC ) 
		                        FROM PATROLSTATISTICS where 在线日期 = CONVERT(DATE,GETDATE())
	                        ) T where rid > 1
                        )
                    ";
                    DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql);
                }
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(sb.ToString());
                // Returning false here also skips the log entry at the end of the method.
                if (dt == null || dt.Rows.Count < 1)
                {
                    return false;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    PatrolStatisticInfo statistic = PatrolStatisticInfo.Create(dt.Rows[i]);

                    // Rows without a positive user ID are skipped.
                    if (statistic.userId < 1)
                    {
                        continue;
                    }
                    DateTime onlineStime = statistic.onlineDate;
                    // The trace window runs from onlineDate to 23:59:59 of the next-day boundary
                    // minus one second, which is the whole day when onlineDate has no time part.
                    DateTime onlineEtime = onlineStime.AddDays(1).AddSeconds(-1);
                    // The empty ConnMsg leaves thinning on unless the dictionary disables it. With
                    // NoPoint false the point string is built, and with a single user ID Ppoint[0]
                    // is that user's line.
                    PatrolerHisPosition tras = GetPerHisPosition("", statistic.userId.ToString(), onlineStime.ToString(), onlineEtime.ToString(), "0", "0", "0", "0", false, true, false);

                    if (tras.Ppoint == null || tras.Ppoint.Count == 0)
                    {
                        continue;
                    }
                    OneHisPosition oneLine = tras.Ppoint[0];
                    // An empty point string means no trace points survived filtering, so the row
                    // keeps its stored values.
                    if (string.IsNullOrWhiteSpace(oneLine.Ppoint))
                    {
                        continue;
                    }
                    DateTime firstTime;
                    // PfirstTime and PlastTime come from TraceStatistic in a fixed format. When
                    // they are blank, the stored login and logout times are written back
                    // unchanged.
                    if (!string.IsNullOrWhiteSpace(oneLine.PfirstTime))
                        DateTime.TryParse(oneLine.PfirstTime, out firstTime);
                    else
                        firstTime = statistic.loginTime;
                    DateTime lastTime;
                    if (!string.IsNullOrWhiteSpace(oneLine.PlastTime))
                        DateTime.TryParse(oneLine.PlastTime, out lastTime);
                    else
                        lastTime = statistic.logoutTime;
                    // Online time is the larger of the trace duration in milliseconds and the
                    // stored total.
                    double realOnlineTime = oneLine.PTotalDuration > statistic.onlineTotalTime ? oneLine.PTotalDuration : statistic.onlineTotalTime;
                    // The distances are truncated by the int cast, so 1234.56 is written as 1234,
                    // and the row is matched by its record ID.
                    string sqlStr = string.Format("update PATROLSTATISTICS set 有效时长='{0}',在线时长='{1}',登录时间='{2}',登出时间='{3}', 在线里程='{4}', 有效里程 = '{5}'  where ID = '{6}'",
                        oneLine.PValidDuration,
                        realOnlineTime.ToString(),
                        firstTime.ToString(), lastTime.ToString(), (int)oneLine.PTotalDistance, (int)oneLine.PValidDistance, statistic.recordId);
                    DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlStr);
                }


            }
            catch (Exception se)
            {
            }
            #endregion
            // The log entry and the true result are reached even when the loop threw, because the
            // catch above swallows the exception.
            CityServer.LogManager.Logger.Append(DateTime.Now, "CalcOnlineTime", "Plug.NewPatrol.dll", 1, "在线时长重算", "重算在线时长结束", CityServer.Lawer.DBTool.GetClientIP());
            return true;
        }
        /// <summary>
        /// 检测人员上下线时间字段
        /// </summary>
        /// <returns></returns>
        private static string CheckTableStructure()
        {
            string message;
            // Each missing column is added as a nullable datetime. message holds only the text
            // from the last call made, and that is what is returned.
            if (!DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExistColumn("dbo.PATROLSTATISTICS", "登录时间", out message))
            {
                DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("alter Table dbo.PATROLSTATISTICS add 登录时间 datetime null ", out message);
            }
            if (!DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExistColumn("dbo.PATROLSTATISTICS", "登出时间", out message))
            {
                DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("alter Table dbo.PATROLSTATISTICS add 登出时间 datetime null ", out message);
            }
            return message;
        }

        public List<PatrolTraceFilter> ConvertDataTableToObjectList(DataTable dt)
        {
            // Only ReportTime is read, and a null value makes Field<DateTime> throw. The Guid
            // ordering shuffles the list, which is harmless because callers only test whether Find
            // returns a match.
            List<PatrolTraceFilter> tmpList = dt.AsEnumerable().Select(t => new PatrolTraceFilter { ReportTime = t.Field<DateTime>("ReportTime") }).OrderBy(x=>Guid.NewGuid().ToString()).ToList();
            return tmpList;
        }
        /// <summary>
        /// 获取巡检员某段时间历史轨迹
        /// </summary>
        /// <param name="IDList">巡检员ID列表，以逗号分隔</param>
        /// <param name="STTime">开始时间</param>
        /// <param name="ENDTime">结束时间</param>
        /// <returns>返回成功或失败信息</returns>
        public PatrolerHisPosition GetPerHisPosition(string ConnMsg, string IDList, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax,
            bool bOnlyWorkTime = false, bool bOptimizeTrace = true, bool NoPoint = false)
        {
            DateTime BeginT = DateTime.Now;
            PatrolerHisPosition PHisPoint = new PatrolerHisPosition();
            // Each comma-separated ID becomes one OneHisPosition in input order. One non-numeric
            // ID ends the call with a failure and discards the lines already built.
            string[] ids = IDList.Split(',');

            string strSql = "";
            // DataServerType picks the SQL dialect for the legacy query, and any value other than
            // SQLSERVER or ORACLE fails for the first user.
            string DS = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
            // These conversions run before the try block, so an unparsable time string throws to
            // the caller instead of being reported in rntinfo.
            DateTime startTimeValue = Convert.ToDateTime(STTime);
            DateTime endTimeValue = Convert.ToDateTime(ENDTime);
            STTime = startTimeValue.ToString("yyyy-MM-dd HH:mm:ss");
            ENDTime = endTimeValue.ToString("yyyy-MM-dd HH:mm:ss");
            // STime and ETime widen the legacy query to whole days. The exact STTime to ENDTime
            // window is applied later by traceTable.Select.
            string STime = startTimeValue.ToString("yyyy-MM-dd") + " 00:00:00";
            string ETime = endTimeValue.ToString("yyyy-MM-dd") + " 23:59:59";

            DateTime dt = endTimeValue;
            {
                // When the end time's hour, minute and millisecond add up to zero (seconds are
                // ignored), the end is taken as 23:59:59 of that day, so a midnight end covers the
                // whole day.
                if ((dt.Hour + dt.Minute + dt.Millisecond) == 0)
                {
                    ENDTime = dt.ToString("yyyy-MM-dd") + " 23:59:59";
                }
            }
            try
            {
                var flag = WorkFlowSupport.getNodeFromDataDic("gpsMaxAccuracy", "手持参数配置");
                // The accuracy limit defaults to 50 when the dictionary node is missing. A
                // non-numeric value throws and the call fails through the catch.
                float GpsMaxAccuracy = flag == null ? 50 : float.Parse(flag.NODEVALUE);

                // allLine collects the sums across users and is appended only when NoPoint is
                // true.
                OneHisPosition allLine = new OneHisPosition();

                for (int i = 0; i < ids.Length; i++)
                {
                    OneHisPosition OneLine = new OneHisPosition();

                    OneLine.PerID = ids[i];
                    int perId;
                    if (!int.TryParse(ids[i], out perId))
                    {
                        PHisPoint.rntinfo.IsSuccess = false;
                        PHisPoint.rntinfo.Msg = "人员编号不正确";
                        return PHisPoint;
                    }
                    if (DS == "SQLSERVER")
                    {
                        // The right join on FLOW_USERS returns the user row even when there is no
                        // history in range, so the name is still available. TRACESTR is then empty
                        // and adds no points.
                        strSql = "select PATROLTIME,TRACESTR,STATE,名称 from  PATROLHISTORY right join FLOW_USERS on 用户ID = PATROLERID " +
                           "and PATROLTIME>= '" + STime + "' and PATROLTIME<= '" + ETime +
                           "' left join PATROLMAN on USERID=用户ID where 用户ID = " + ids[i] + " order by PATROLTIME ";
                    }
                    else if (DS == "ORACLE")
                    {
                        // The Oracle variant selects ERRORTYPE instead of STATE and has no
                        // PATROLMAN join.
                        strSql = "select PATROLTIME,TRACESTR,ERRORTYPE,名称 from  PATROLHISTORY right join FLOW_USERS on 用户ID = PATROLERID " +
                           "and PATROLTIME>= to_date('" + STime + "','yyyy-mm-dd hh24:mi:ss') and PATROLTIME<= to_date('" + ETime + "','yyyy-mm-dd hh24:mi:ss') where 用户ID = " + ids[i] + " order by PATROLTIME ";
                    }
                    else
                    {
                        PHisPoint.rntinfo.IsSuccess = false;
                        PHisPoint.rntinfo.Msg = "数据库连接字符串不正确";
                        return PHisPoint;
                    }

                    //历史轨迹改用实时数据库
                    var querySql = @"select * from civ_trace_history 
                                    where userid=" + OneLine.PerID + @" 
                                    and convert(date,reporttime) >= '" + STTime + @"' and convert(date,reporttime)<= '" + ENDTime + @"'";
               
                    DataTable dtable = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(querySql);
                    // A null table is treated as the trace table being missing, and the whole call
                    // fails.
                    if (dtable == null)
                    {
                        PHisPoint.rntinfo.IsSuccess = false;
                        PHisPoint.rntinfo.Msg = "civ_trace_history 表缺失，请联系系统管理员";
                        return PHisPoint;
                    }
                    // Clone copies only the schema, so legacy points share the column layout of
                    // civ_trace_history. Rows.Add fills the columns by position, so the 13 values
                    // must follow the table's column order.
                    DataTable traceTable = dtable.Clone();
                    DataTable dtTmp = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql);
                    #region 处理扩展字段的旧历史轨迹数据
                    if (dtTmp != null && dtTmp.Rows.Count > 0)
                    {
                        for (int j = 0; j < dtTmp.Rows.Count; j++)
                        {
                            if (j == 0)
                            {
                                // The patroller's name is taken from the first legacy row.
                                OneLine.PerName = dtTmp.Rows[j]["名称"].ToString();
                            }
                            string traceStr = dtTmp.Rows[j]["TRACESTR"].ToString();
                            // A legacy trace string holds records separated by '|'. Each record's
                            // fields are separated by ',' or '_'.
                            string[] traces = traceStr.Split('|');
                            foreach (string tMSG in traces)
                            {
                                //老数据有两个百度轨迹，只处理来源是BD-NOCITY的
                                if (!string.IsNullOrWhiteSpace(tMSG) && tMSG.IndexOf("BD-NET") <= -1 && tMSG.IndexOf("HC-未知") <= -1)
                                {
                                    string[] tArr = tMSG.Split(new char[] { ',', '_' });
                                    // Records with more than 8 fields carry time, x and y at
                                    // indexes 0 to 2, accuracy at 7 and a source tag at 8, and the
                                    // Add below also reads indexes 9 and 10. Shorter records keep
                                    // only the time and coordinates, with the other columns
                                    // defaulted.
                                    if (tArr.Length > 8)
                                    {
                                        double posAccuracy = 0;
                                        double.TryParse(tArr[7], out posAccuracy);
                                        // An accuracy that fails to parse stays 0 and therefore
                                        // passes this limit.
                                        if (posAccuracy > GpsMaxAccuracy)
                                        {
                                            continue;//AOV1.0规范要求轨迹使用高精度
                                        }

                                        // A "Random" record at coordinates 0,0 is dropped.
                                        if (tArr[8] == "Random" && Convert.ToDouble(tArr[1]) == 0 && Convert.ToDouble(tArr[2]) == 0)
                                        {
                                            continue;//排除随机轨迹的垃圾数据
                                        }
                                        traceTable.Rows.Add(1, Convert.ToInt32(OneLine.PerID), Convert.ToDateTime(tArr[0]), Convert.ToDouble(tArr[1]), Convert.ToDouble(tArr[2]), Convert.ToDouble(tArr[9]), Convert.ToDouble(tArr[10]), tArr[8], Convert.ToDouble(tArr[7]), CityServer.Lawer.DBTool.ToDouble(tArr[6]), tArr[3], tArr[5], tArr[4]);
                                    }
                                    else
                                        traceTable.Rows.Add(1, Convert.ToInt32(OneLine.PerID), Convert.ToDateTime(tArr[0]), Convert.ToDouble(tArr[1]), Convert.ToDouble(tArr[2]), 0d, 0d, "", 0d, 0d, "", "", "");
                                }
                            }
                        }
                    }
                    #endregion
                    // 处理轨迹重复问题(在该时间的正负一分钟内已有点时，只保留精度不超过上限或来源有GPS的点)
                    var tempList = this.ConvertDataTableToObjectList(traceTable);
                    // Each new row is added when no legacy point lies within one minute of it.
                    // When one does, the row is added only if its accuracy is within the limit or
                    // its provider contains GPS, and no legacy point has exactly the same time.
                    // For example, with a legacy point at 10:00:00, a row at 10:00:30 with
                    // accuracy 20 is added, the same row with accuracy 80 from a network provider
                    // is dropped, and a row at 10:00:00 is always dropped.
                    foreach (DataRow row in dtable.Rows)
                    {
                        var reportTime = Convert.ToDateTime(Convert.ToString(row["ReportTime"]));
                        var beginTime = reportTime.AddMinutes(-1);
                        var endTime = reportTime.AddMinutes(1);
                        var oldItem = tempList.Find(item => item.ReportTime >= beginTime && item.ReportTime <= endTime);
                        if (oldItem == null)
                        {
                            // Positions 3 and 4 are the x and y columns in the layout used by
                            // Rows.Add above, so a zero coordinate skips the row.
                            if (Convert.ToString(row.ItemArray[3]) == "0" || Convert.ToString(row.ItemArray[4]) == "0")
                                continue;
                            else
                                traceTable.Rows.Add(row.ItemArray);
                        }
                        else
                        {
                            if (Convert.ToDouble(row["Accuracy"]) <= GpsMaxAccuracy || Convert.ToString(row["Provider"]).ToUpper().Contains("GPS"))
                            {
                                oldItem = tempList.Find(item => item.ReportTime == reportTime);
                                if (oldItem == null)
                                {
                                    if (Convert.ToString(row.ItemArray[3]) == "0" || Convert.ToString(row.ItemArray[4]) == "0")
                                        continue;
                                    else
                                        traceTable.Rows.Add(row.ItemArray);
                                }
                                else
                                    continue;
                            }
                            else
                                continue;
                        }
                    }

                    string rangeStr = WorkFlowSupport.getDataDictValue("地图范围");
                    double[] extent = null;
                    if (!string.IsNullOrEmpty(rangeStr))//4个数字以逗号分隔
                    {
                        // The map range is read as xmin,ymin,xmax,ymax, matching the checks below.
                        // With fewer than four numbers the indexing throws and the call fails.
                        string[] rangeArr = rangeStr.Split(new char[] { ',' });
                        extent = new double[] {
                            Convert.ToDouble(rangeArr[0]), Convert.ToDouble(rangeArr[1]),
                            Convert.ToDouble(rangeArr[2]), Convert.ToDouble(rangeArr[3])  };
                    }
                    // This applies the exact time window and sorts ascending by ReportTime. The
                    // outlier filter and TraceStatistic both depend on that order.
                    DataRow[] dataRows = traceTable.Select("ReportTime >= '" + STTime + "' and ReportTime<= '" + ENDTime + "'", "ReportTime");

                    List<TracePointDataRow> tracePoints = new List<TracePointDataRow>(dataRows.Length);
                    foreach (var dataRow in dataRows)
                    {
                        TracePointDataRow t = null;
                        try
                        {
                            // Rows that TracePointDataRow cannot build from are skipped silently.
                            t = new TracePointDataRow(dataRow);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        // Points with a zero coordinate, or outside the configured extent, are
                        // left out of every later step.
                        if (t.x == 0 || t.y == 0)
                            continue;
                        if (extent != null)
                        {
                            if (t.x < extent[0] || t.y < extent[1] || t.x > extent[2] || t.y > extent[3])
                                continue;
                        }
                        tracePoints.Add(t);
                    }

                    #region 用户态处理轨迹优化的会引起没有轨迹。
                    List<TracePointDataRow> opTracePoints;
                    if (bOptimizeTrace)
                    {
                        //排除异常点
                        opTracePoints = ExcludingNaughtyPoint(tracePoints);
                        if (opTracePoints.Count == 0)
                        {
                            //patch：服务器时间由于跨月导致取不到客户端当日的轨迹记录
                            for (int skip = 0; skip < 5 && skip < tracePoints.Count; skip++)
                            {
                                opTracePoints = ExcludingNaughtyPoint(tracePoints.GetRange(skip + 1, tracePoints.Count - skip - 1));
                                if (opTracePoints.Count > 0) break;
                            }
                        }
                        // Thinning is skipped when the dictionary flag is "1" or when ConnMsg
                        // contains "noCut". Otherwise CutTrace runs with 3 and 10.
                        bool existFlag = (WorkFlowSupport.getDataDictValue("禁止轨迹抽稀") == "1");//禁止抽稀（兼容老版本）

                        //需要兼容新版本，老版本传空
                        if (!ConnMsg.Contains("noCut") && !existFlag)
                            opTracePoints = CutTrace(opTracePoints, 3, 10);
                    }
                    else
                    {
                        // Without optimisation the filtered points are used as they are.
                        opTracePoints = tracePoints;
                    }

                    #endregion

                    TraceStatisticInfo torsInfo = TraceStatistic(opTracePoints);
                    OneLine.PTotalDistance = torsInfo.totalDistance;
                    OneLine.PTotalDuration = torsInfo.totalDuration;
                    OneLine.PValidDistance = torsInfo.validDistance;
                    OneLine.PValidDuration = torsInfo.validDuration;
                    OneLine.PfirstTime = torsInfo.firstTimeStr;
                    OneLine.PlastTime = torsInfo.lastTimeStr;

                    var distance = bOnlyWorkTime ? OneLine.PValidDistance : OneLine.PTotalDistance;
                    var duration = bOnlyWorkTime ? OneLine.PValidDuration : OneLine.PTotalDuration;
                    // bOnlyWorkTime chooses the work-time or the total figures, which are divided
                    // by 1000 and rounded to two decimals, so 12345.678 becomes 12.35.
                    OneLine.Pdistance = Math.Round(distance / 1000D, 2);
                    OneLine.Pduration = Math.Round(duration / 1000D, 2);
                    // In list mode no point string is built, so each line's Ppoint stays unset and
                    // only the sums go into allLine.
                    if (NoPoint)//巡线员列表
                    {
                        allLine.PTotalDistance += OneLine.PTotalDistance;
                        allLine.PTotalDuration += OneLine.PTotalDuration;
                        allLine.PValidDistance += OneLine.PValidDistance;
                        allLine.PValidDuration += OneLine.PValidDuration;
                        allLine.Pdistance += OneLine.Pdistance;
                        allLine.Pduration += OneLine.Pduration;
                        allLine.PerName = "总计";
                    }
                    else
                    {
                        OneLine.Ppoint = GetTracesStr(opTracePoints, bOnlyWorkTime);
                    }
                    PHisPoint.Ppoint.Add(OneLine);
                }
                if (NoPoint)
                {
                    // The totals line is always the last entry in list mode.
                    PHisPoint.Ppoint.Add(allLine);
                }
                PHisPoint.rntinfo.IsSuccess = true;
            }
            catch (Exception tse)
            {
                // Lines added before the exception stay in Ppoint, but IsSuccess is false.
                PHisPoint.rntinfo.IsSuccess = false;
                PHisPoint.rntinfo.Msg = tse.Message;
            }
            finally
            {
            }
            return PHisPoint;
        }

        private string GetTracesStr(List<TracePointDataRow> tracePoints, bool onlyWorkTime)
        {
            // With no points the result is empty. Callers such as CalcOnlineTime read that as no
            // trace.
            if (tracePoints == null || tracePoints.Count == 0)
            {
                return string.Empty;
            }

            WorkTimeRange workTimeRange = null;

            if (onlyWorkTime)
            {
                workTimeRange = WorkTimeRange.GetInstance();
            }
            StringBuilder pntStrlist = new StringBuilder();
            //使用UI作图，取消用户监控轨迹服务端聚集过滤算法，解决WebAPI轨迹绘制区间问题
            foreach (var item in tracePoints)
            {
                // workTimeRange is created only when onlyWorkTime is true, and the && keeps it
                // from being used otherwise.
                if (onlyWorkTime && !workTimeRange.IsInWorkTime(item.reportTime))
                {
                    continue;
                }
                // Each point is followed by '|', so three points give "a|b|c|" with a trailing
                // separator.
                pntStrlist.Append(item.ToString()).Append("|");
            }

            return pntStrlist.ToString();
        }
        /// <summary>
        /// 行驶里程和行驶时长计算。
        /// </summary>
        /// <param name="tracePoints">按时间排序的轨迹点</param>
        /// <returns>总时长，总里程，有效时长，有效里程，第一点时间字符串，最后点时间字符串</returns>
        private static TraceStatisticInfo TraceStatistic(List<TracePointDataRow> tracePoints)
        {
            // An empty or null list returns a default TraceStatisticInfo with no time strings.
            TraceStatisticInfo statisticInfo = new TraceStatisticInfo();

            if (tracePoints == null || tracePoints.Count == 0)
            {
                return statisticInfo;
            }

            WorkTimeRange workTimeRange = WorkTimeRange.GetInstance();

            // This is 2,700,000 ms. A gap at or above it adds neither distance nor time, but the
            // reference point still moves on.
            double maxIntervalWorkTime = 45 * 60 * 1000;//1000(一秒) * 60（一分钟）* 45
            double totalDistance = 0;
            double totalDuration = 0;
            double validDistance = 0;
            double validDuration = 0;

            TracePointDataRow firstTp = tracePoints[0];
            DateTime furtherTime = firstTp.reportTime;
            DateTime firstTime = furtherTime;
            double furtherX = firstTp.x;
            double furtherY = firstTp.y;

            // Each point is compared with the last point that had a different timestamp, and
            // Duration makes the gap positive. For example, (0,0) at 10:00, (3,4) at 10:01 and
            // (3,5) at 11:00 add 5 units and 60000 ms, while the 59-minute gap adds nothing.
            for (int i = 1; i < tracePoints.Count; i++)
            {
                TracePointDataRow previous = tracePoints[i];
                DateTime reportTime = previous.reportTime;
                double latestX = previous.x;
                double latestY = previous.y;

                TimeSpan diff = reportTime.Subtract(furtherTime).Duration();
                double tmpTime = diff.TotalMilliseconds;
                if (tmpTime == 0)
                {
                    // A point with the same time as the reference is skipped without becoming the
                    // new reference, so its coordinates are ignored.
                    continue;
                }
                if (tmpTime < maxIntervalWorkTime)
                {
                    double dX = latestX - furtherX;
                    double dY = latestY - furtherY;
                    double tmpDist = Math.Sqrt(dX * dX + dY * dY);
                    //单位：公里
                    totalDistance += tmpDist;
                    //总时间单位：毫秒
                    totalDuration += tmpTime;

                    // A pair counts as valid when the later point's time falls in work time.
                    if (workTimeRange.IsInWorkTime(reportTime))
                    {
                        validDistance += tmpDist;
                        validDuration += tmpTime;
                    }
                }

                furtherTime = reportTime;
                furtherX = latestX;
                furtherY = latestY;
            }

            // Distances are scaled by 1000 and durations stay in milliseconds, both rounded to two
            // decimals. The last time string is the last reference point's time.
            statisticInfo.totalDistance = Math.Round(totalDistance * 1000, 2);
            statisticInfo.totalDuration = Math.Round(totalDuration, 2);
            statisticInfo.validDistance = Math.Round(validDistance * 1000, 2);
            statisticInfo.validDuration = Math.Round(validDuration, 2);
            statisticInfo.firstTimeStr = firstTime.ToString("yyyy-MM-dd HH:mm:ss");
            statisticInfo.lastTimeStr = furtherTime.ToString("yyyy-MM-dd HH:mm:ss");

            return statisticInfo;
        }

        /// <summary>
        /// 排除异常点
        /// </summary>
        /// <param name="tracePoints"></param>
        /// <param name="TimeInterval">允许存在着的静止异常点的时间(分钟</param>
        /// <returns></returns>
        private static List<TracePointDataRow> ExcludingNaughtyPoint(List<TracePointDataRow> tracePoints, double TimeInterval = 30)
        {
            double preX = 0;
            double preY = 0;
            DateTime preTime = Convert.ToDateTime("1000-1-1 00:00:00");
            double nextX = 0;
            double nextY = 0;
            bool startFlag = false;

            List<TracePointDataRow> pointsTMP = new List<TracePointDataRow>();

            // The first point with non-zero coordinates is always kept as the anchor. Each later
            // point is compared with the last kept point, not with the previous raw point.
            foreach (var tp in tracePoints)
            {
                nextX = tp.x;
                nextY = tp.y;
                DateTime nextTime = tp.reportTime;
                if (startFlag == false)
                {
                    if (tp.x == 0 || tp.y == 0)
                        continue;
                    startFlag = true;
                    preX = nextX;
                    preY = nextY;
                    preTime = nextTime;
                    //点0保留
                    pointsTMP.Add(tp);
                }
                else
                {
                    //超过指定时间的静止点都会被认为异常点
                    if (((nextTime - preTime).TotalMinutes > TimeInterval) && nextX == preX && nextY == preY)
                    {
                        continue;
                    }
                    else
                    {
                        double curDist = CalculateDistance(preX, preY, nextX, nextY);
                        //距离除时间，单位时间距离超过35的则视为坏数据。
                        if ((curDist / (nextTime - preTime).TotalSeconds) > 35)
                        {
                            continue;//忽略不接近的坏点，则地图往这个点偏移了
                        }
                        else
                        {
                            preX = nextX;
                            preY = nextY;
                            preTime = nextTime;
                            pointsTMP.Add(tp);
                        }
                    }
                }
            }
            return pointsTMP;
        }
        /// <summary>
        /// 求两点间距离
        /// </summary>
        /// <param name="preX">较早点的x坐标</param>
        /// <param name="preY">较早点的y坐标</param>
        /// <param name="nextX">较晚点的x坐标</param>
        /// <param name="nextY">较晚点的y坐标</param>
        /// <returns>两点距离，单位：公里</returns>
        private static double CalculateDistance(double preX, double preY, double nextX, double nextY)
        {
            try
            {
                double dX = (nextX - preX);
                double dY = (nextY - preY);
                // This is a plain Euclidean distance on the raw coordinates, in their own units,
                // with no projection applied.
                return Math.Sqrt(dX * dX + dY * dY);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
        /// <summary>
        /// 聚集过滤算法
        /// </summary>
        /// <param name="pntStrlist"></param>
        /// <returns></returns>
        private string 聚集过滤算法(string pntStrlist)
        {
            string pntList_New = "";
            List<string> pntListAll = pntStrlist.TrimEnd('|').Split('|').ToList();
            // After the trailing '|' is trimmed, lists of fewer than 30 points are returned
            // unchanged.
            if (pntListAll.Count < 30)
                return pntStrlist;
            try
            {
                //采集20个点取平均，去除异常点。
                int countP = 20;
                int countP_Cur = 0;
                int totalP = pntListAll.Count / countP;
                double del = 18;//两点之间超过20米（58千米时）就作为分隔，进入新的轨迹段落。
                double summaryX = 0;
                double summaryY = 0;
                double averageX2 = 0;
                double averageY2 = 0;
                for (int i = 0; i < countP; i++)
                {
                    string temp = pntListAll[(totalP * countP) + i];
                    string[] tmpArr = temp.Split(new char[] { ',' });
                    double x = 0;
                    double y = 0;
                    Double.TryParse(tmpArr[0], out x);
                    Double.TryParse(tmpArr[1], out y);
                    summaryX += x;
                    summaryY += y;
                }
                averageX2 = summaryX / countP;
                averageY2 = summaryX / countP;
                for (int i = 0; i < totalP; i++)
                {
                    string temptemp = pntListAll[(totalP * countP) + i];
                    string[] tmpArr2 = temptemp.Split(new char[] { ',' });
                }
            }
            catch (Exception ex)
            {
            }
            return pntList_New;
        }
    }
}
