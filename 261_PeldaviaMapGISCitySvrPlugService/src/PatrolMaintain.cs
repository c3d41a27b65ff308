/*
 * Reads and writes the patrol-and-maintenance database through the shared
 * DatabaseHelper.PatrolDBInstance. It covers special areas, reported events and their sources and
 * types, temporary valve data, maintenance and leak records, hotline entries, valve operation
 * records, and workflow, department and user case summaries. Each public method builds its SQL
 * text by concatenation, passing free-text values through SqlText first. It runs the statement on
 * that one instance and copies the rows into a result object. Most methods catch every exception
 * and report it through IsSuccess/Msg or StatusCode/Message, or return null, rather than throwing.
 * The class keeps no state of its own, so calls can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using DatabaseDAL;
using Peldavia.MapGISCitySvr.PatrolMaintain;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Service object exposed under the patrol-maintenance and service factory interfaces. It
    /// declares no instance fields; every method works only on its arguments and the static
    /// database helper, so one instance can serve repeated calls.
    /// </summary>
    public class PatrolMaintain : IPatrolMaintainFactory, IServiceFactory, ICloneable
    {

        #region Privatr Method
        /// <summary>
        /// Builds an integer parameter of size 10 marked Output, for a stored procedure to write
        /// into; the caller reads its Value after the command has run.
        /// </summary>
        private SqlParameter SqlParaOut(string paraName)
        {
            SqlParameter result = new SqlParameter(paraName, SqlDbType.Int, 10);
            result.Direction = ParameterDirection.Output;
            return result;
        }

     

        /// <summary>
        /// Builds an input parameter. Because only name and value are given, SqlParameter infers
        /// the SqlDbType from the runtime type of value, so a string becomes NVarChar and an int
        /// becomes Int.
        /// </summary>
        private SqlParameter SqlPara(string paraName, object value)
        {
            SqlParameter result = new SqlParameter(paraName, value);            
            result.Direction = ParameterDirection.Input;
            return result;
        }

        /// <summary>
        /// Wraps the given parameters in a stored-procedure command on the supplied connection. A
        /// SqlParameter can belong to only one parameter collection at a time, so the same array
        /// can't be passed to a second command while the first still holds it. The caller owns the
        /// connection and must open it before executing.
        /// </summary>
        private SqlCommand SqlCommand(string proname, SqlConnection connection, SqlParameter[] para)
        {
            SqlCommand cmd = new SqlCommand(proname, connection);
            cmd.CommandText = proname;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Clear();
            cmd.Parameters.AddRange(para);
            return cmd;
        }

        /// <summary>
        /// Doubles every single quote so that a value placed between two quotes in the SQL text
        /// stays one string literal: O'Neil becomes O''Neil. Null is returned unchanged, and
        /// concatenating null into a C# string adds nothing, so a null argument ends up as an empty
        /// literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// IClone接口
        /// </summary>
        public object Clone()
        {
            // Shallow copy; with no instance fields, the copy behaves exactly like the original.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 创建特定区域
        /// </summary>
        /// <param name="ConnMsg">用户端MapGIS服务器的IP、Port、Data信息</param>
        /// <param name="EVENT_ID">事件ID</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaWorkType">特定区域类型</param>
        /// <param name="EArea_name">特定区域名称</param>
        /// <param name="EArea_DESC">特定区域描述</param>
        /// <param name="EAreaRange">特定区域范围</param>
        /// <param name="GEOMType">几何图像类型</param>
        /// <param name="CHECKER_ID">检查表ID</param>
        /// <param name="CHECKER_NAME">检查表名称</param>
        public InsertRnt InsertEspecialArea(string ConnMsg, string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType, string CHECKER_ID, string CHECKER_NAME)
        {
            InsertRnt Irnt = new InsertRnt();
            string SQLStr = "";
            try
            {
                // Name uniqueness is checked before inserting: an exact match on EArea_name
                // returns the failure message and writes nothing.
                SQLStr = "select 1 from EspecialArea where EArea_name = '" + SqlText(EArea_name) + "'";
                DataTable j = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (j != null && j.Rows.Count > 0)
                {
                    Irnt.IsSuccess = false;
                    Irnt.Msg = "此特定区域名称已经被存在，请更换名称！";
                }
                else
                {
                    // EVENT_ID is concatenated without quotes, so it must be numeric text; an
                    // empty EVENT_ID leaves "values(," and the statement fails into the catch. The
                    // other columns are quoted literals, and RECORDTime is always set from the
                    // server clock by getdate().
                    SQLStr = "insert into EspecialArea (EVENT_ID,AreaType,AreaWorkType,EArea_name,EArea_DESC,EAreaRange,GEOMType,CHECKER_ID,CHECKER_NAME,RECORDTime ) values(" + EVENT_ID + ",'" + SqlText(AreaType) + "','" + SqlText(AreaWorkType) + "','" + SqlText(EArea_name) + "','" + SqlText(EArea_DESC) + "','" + SqlText(EAreaRange) + "','" + SqlText(GEOMType) + "','" + SqlText(CHECKER_ID) + "','" + SqlText(CHECKER_NAME) + "',getdate())";
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
                    Irnt.IsSuccess = true;

                    // The new EAreaID is read back by name, which depends on the uniqueness check
                    // above. IsSuccess is already true at this point, so if this lookup throws,
                    // the catch resets it to false and Msg carries the error even though the
                    // insert ran.
                    SQLStr = "select EAreaID from EspecialArea where EArea_name = '" + SqlText(EArea_name) + "'";
                    Irnt.ID = DatabaseHelper.PatrolDBInstance.ExecuteScalar(SQLStr).ToString();
                }
            }
            catch (Exception ex)
            {
                // Any database or conversion error is returned as IsSuccess false with the
                // exception text, never thrown to the caller.
                Irnt.IsSuccess = false;
                Irnt.Msg = ex.Message;
            }
            return Irnt;
        }
        /// <summary>
        /// 更新特定区域
        /// </summary>
        /// <param name="ConnMsg">用户端MapGIS服务器的IP、Port、Data信息</param>
        /// <param name="EAreaID">特定区域ID</param>
        /// <param name="EVENT_ID">事件ID</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaWorkType">特定区域类型</param>
        /// <param name="EArea_name">特定区域名称</param>
        /// <param name="EArea_DESC">特定区域描述</param>
        /// <param name="EAreaRange">特定区域范围</param>
        /// <param name="GEOMType">几何图像类型</param>
        /// <param name="CHECKER_ID">检查表ID</param>
        public Rnt UpdateEspecialArea(string ConnMsg, string EAreaID, string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType, string CHECKER_ID)
        {
            Rnt rnt = new Rnt();
            string SQLStr = "";
            try
            {
                // The clash check leaves out the row being updated, so keeping its current name
                // passes. EAreaID is unquoted and must be numeric text; for example, ID 5 renamed
                // to "B" looks only for other rows named "B".
                SQLStr = "select 1 from EspecialArea where (EAreaID <>" + EAreaID + " and EArea_name = '" + SqlText(EArea_name) + "')";
                DataTable j = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (j != null && j.Rows.Count > 0)
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "此区域名已存在，请更换！";
                }
                else
                {
                    // Unlike the insert, GEOMType and CHECKER_ID go in unquoted here, so they must
                    // be numeric text, as must EVENT_ID and EAreaID. CHECKER_NAME and RECORDTime
                    // are left as they are.
                    SQLStr = "update EspecialArea set EVENT_ID =" + EVENT_ID + ",AreaType='" + SqlText(AreaType) + "',AreaWorkType='" + SqlText(AreaWorkType) + "',EArea_name= '" + SqlText(EArea_name) + "',EArea_DESC ='" + SqlText(EArea_DESC) + "',EAreaRange = '" + SqlText(EAreaRange) + "',GEOMType= " + GEOMType + ",CHECKER_ID =" + CHECKER_ID + " where EAreaID= " + EAreaID;
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
                    rnt.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }
        /// <summary>
        /// 删除特定区域
        /// </summary>
        /// <param name="ConnMsg">用户端MapGIS服务器的IP、Port、Data信息</param>
        /// <param name="EAreaID">特定区域ID</param>
        public Rnt DelEspecialArea(string ConnMsg, string EAreaID)
        {
            Rnt rnt = new Rnt();
            string SQLStr = "";
            try
            {
                // Existence is checked first, so deleting an unknown ID returns a failure message
                // instead of a success that removed nothing.
                SQLStr = "select 1 from EspecialArea where EAreaID =" + EAreaID;
                DataTable j = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (j == null || j.Rows.Count == 0)
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "此特定区域不存在，请更换！";
                }
                else
                {
                    SQLStr = "delete from EspecialArea where EAreaID= " + EAreaID;
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
                    rnt.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }
        /// <summary>
        /// 获取特定区域
        /// </summary>
        /// <param name="ConnMsg">用户端MapGIS服务器的IP、Port、Data信息</param>
        /// <param name="EAreaID">特定区域ID</param>
        /// <param name="EAreaNAME">特定区域名称</param>
        /// <param name="AreaWorkType">特定区域类型</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        public EspecialArea GetEspecialArea(string ConnMsg, string EAreaID, string EAreaNAME, string AreaWorkType, string StartTime, string EndTime)
        {
            EspecialArea EA = new EspecialArea();
            // Base query with no filter; each non-blank argument below adds one condition ending
            // in " and ", and blank arguments add nothing, so all blanks return every area.
            string SQLStrs = "select EAreaID,EVENT_ID,AreaType,AreaWorkType,EArea_name,EArea_DESC,EAreaRange,GEOMType,CHECKER_NAME,CHECKER_ID,RECORDTime from EspecialArea";
            string where = "";
            try
            {
                // EAreaID goes raw into an IN list, so it may hold several comma-separated numeric
                // IDs: "3,7" gives EAreaID in (3,7).
                if (!string.IsNullOrWhiteSpace(EAreaID))
                {
                    where = where + "EAreaID in (" + EAreaID + ") and ";
                }
                // Substring match: "河" matches any name containing it.
                if (!string.IsNullOrWhiteSpace(EAreaNAME))
                {
                    where = where + "EArea_name like '%" + SqlText(EAreaNAME) + "%' and ";
                }
                if (!string.IsNullOrWhiteSpace(AreaWorkType))
                {
                    // Quotes are doubled first, then each comma becomes a quote-comma-quote
                    // separator: "A,B" becomes A','B, and inside the surrounding quotes gives
                    // AreaWorkType in ( 'A','B').
                    AreaWorkType = SqlText(AreaWorkType).Replace(",", "','");
                    where = where + "AreaWorkType in ( '" + AreaWorkType + "') and ";
                }
                // StartTime and EndTime are inclusive bounds passed as text; the database converts
                // them when comparing with RECORDTime.
                if (!string.IsNullOrWhiteSpace(StartTime))
                {
                    where = where + "RECORDTime >= '" + SqlText(StartTime) + "' and ";
                }
                if (!string.IsNullOrWhiteSpace(EndTime))
                {
                    where = where + "RECORDTime <= '" + SqlText(EndTime) + "' and ";
                }
                if (!string.IsNullOrWhiteSpace(where))
                {
                    // Every condition ends with " and " (five characters), so dropping the last
                    // five removes only the final connector: "EAreaID in (3) and " becomes
                    // "EAreaID in (3)".
                    SQLStrs = SQLStrs + " where " + where.Substring(0, where.Length - 5);
                }
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStrs);
                // No matching rows is not an error: the method still reports success with an empty
                // Eareas list.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each column is copied through ToString, so a database NULL becomes an
                        // empty string rather than null.
                        EspecialAreabase EAB = new EspecialAreabase();
                        EAB.EAreaID = dt.Rows[i]["EAreaID"].ToString();
                        EAB.EVENT_ID = dt.Rows[i]["EVENT_ID"].ToString();
                        EAB.AreaType = dt.Rows[i]["AreaType"].ToString();
                        EAB.AreaWorkType = dt.Rows[i]["AreaWorkType"].ToString();
                        EAB.EArea_name = dt.Rows[i]["EArea_name"].ToString();
                        EAB.EArea_DESC = dt.Rows[i]["EArea_DESC"].ToString();
                        EAB.EAreaRange = dt.Rows[i]["EAreaRange"].ToString();
                        EAB.GEOMType = dt.Rows[i]["GEOMType"].ToString();
                        EAB.CHECKER_ID = dt.Rows[i]["CHECKER_ID"].ToString();
                        EAB.RECORDTime = dt.Rows[i]["RECORDTime"].ToString();
                        EAB.CHECKER_NAME = dt.Rows[i]["CHECKER_NAME"].ToString();
                        EA.Eareas.Add(EAB);
                    }
                }
                EA.rntinfo.IsSuccess = true;
            }
            catch (Exception ex)
            {
                EA.rntinfo.IsSuccess = false;
                EA.rntinfo.Msg = ex.Message;
            }
            return EA;
        }
        /// <summary>
        /// 历史事件列表查询
        /// </summary>
        public pEventlist GetpEventlist(string ConnMsg, string ID, string TIME, string unit)
        {
            pEventlist pEL = new pEventlist();
            // Lists events from Eventinfo; the optional arguments below narrow it by report time.
            string SQLStrs = "select EVENT_ID,EVENT_SOURCE,EVENT_TYPEID,EVENT_SID,EVENTDESC,REPORTER,REPORT_Time,PATROLPOSITION from Eventinfo ";
            string where = "";
            try
            {
                // ID adds no condition to the query.
                if (!string.IsNullOrWhiteSpace(ID))
                {
                    where = "";
                }
                // TIME selects a one-day window from TIME up to TIME plus one day, both ends
                // inclusive; TIME must be a date the database can convert.
                if (!string.IsNullOrWhiteSpace(TIME))
                {
                    where = where + "REPORT_Time >= '" + SqlText(TIME) + "' and REPORT_Time <=dateadd(day,1,'" + SqlText(TIME) + "') and ";
                }
                // unit is a count of minutes back from the server's current time, concatenated
                // raw: "30" gives REPORT_Time >= dateadd(mi,-30,getdate()). If TIME is also given,
                // both windows must hold.
                if (!string.IsNullOrWhiteSpace(unit))
                {
                    where = where + "REPORT_Time <= getdate() and REPORT_Time >=dateadd(mi,-" + unit + ",getdate()) and ";
                }
                if (!string.IsNullOrWhiteSpace(where))
                {
                    // Only four characters are cut here, which removes "and " and leaves a
                    // harmless trailing space before the query runs.
                    SQLStrs = SQLStrs + " where " + where.Substring(0, where.Length - 4);
                }
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStrs);
                if (dt == null || dt.Rows.Count == 0)
                {
                    pEL.rntinfo.IsSuccess = false;
                    pEL.rntinfo.Msg = "巡线员没有上报事件信息！";
                }
                else
                {
                    // Each row becomes one EventInfo, with NULL columns turned into empty strings
                    // by ToString.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EventInfo eventifo = new EventInfo();
                        eventifo.eventid = dt.Rows[i]["EVENT_ID"].ToString();
                        eventifo.esource = dt.Rows[i]["EVENT_SOURCE"].ToString();
                        eventifo.etype = dt.Rows[i]["EVENT_TYPEID"].ToString();
                        eventifo.esid = dt.Rows[i]["EVENT_SID"].ToString();
                        eventifo.ename = dt.Rows[i]["EVENTDESC"].ToString();
                        eventifo.reporter = dt.Rows[i]["REPORTER"].ToString();
                        eventifo.rtime = dt.Rows[i]["REPORT_Time"].ToString();
                        eventifo.position = dt.Rows[i]["PATROLPOSITION"].ToString();
                        pEL.eventdesc.Add(eventifo);
                    }
                }
                pEL.rntinfo.IsSuccess = true;
            }
            catch (Exception ex)
            {
                pEL.rntinfo.IsSuccess = false;
                pEL.rntinfo.Msg = ex.Message;
            }
            return pEL;
        }
        /// <summary>
        /// 获取事件来源
        /// </summary>
        public EventSource GetEventSource(string ConnMsg)
        {
            EventSource ES = new EventSource();
            // One row per source, carrying the smallest type ID seen for it. Sorting on that
            // minimum returns the sources in the order of their lowest type ID.
            string SQLStr = "select EVENT_SOURCE,min(EVENT_TYPEID) as EVENT_TYPEID from EVENTTYPE  group by EVENT_SOURCE order by  EVENT_TYPEID";
            try
            {
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (dt == null || dt.Rows.Count == 0)
                {
                    ES.rntinfo.IsSuccess = false;
                    ES.rntinfo.Msg = "事件来源为空！";
                    // An empty type table returns at once with the failure message.
                    return ES;
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string es = "";
                        es = dt.Rows[i]["EVENT_SOURCE"].ToString();
                        ES.eventsource.Add(es);
                    }
                }
                ES.rntinfo.IsSuccess = true;
            }
            catch (Exception ex)
            {
                ES.rntinfo.IsSuccess = false;
                ES.rntinfo.Msg = ex.Message;
            }
            return ES;
        }
        /// <summary>
        /// 根据来源获取事件类型
        /// </summary>
        public EventType GetETypeBySource(string ConnMsg, string ESource)
        {
            EventType ET = new EventType();
            // The requested source is echoed back in the result before the query, so it is present
            // even when the lookup fails.
            ET.eventsource = ESource;
            // distinct removes repeated type names within the one source.
            string SQLStr = "select distinct EVENT_TYPE from EVENTTYPE where EVENT_SOURCE ='" + SqlText(ESource) + "'";
            try
            {
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (dt == null || dt.Rows.Count == 0)
                {
                    ET.rntinfo.IsSuccess = false;
                    ET.rntinfo.Msg = "事件来源为空！";
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string et = "";
                        et = dt.Rows[i]["EVENT_TYPE"].ToString();
                        ET.etype.Add(et);
                    }
                }
                ET.rntinfo.IsSuccess = true;
            }
            catch (Exception ex)
            {
                ET.rntinfo.IsSuccess = false;
                ET.rntinfo.Msg = ex.Message;
            }
            return ET;

        }
        /// <summary>
        /// 根据事件来源获取事件描述列表
        /// </summary>
        /// <param name="ConnMsg">用户端MapGIS服务器的IP、Port、Data信息</param>
        /// <param name="ESource">事件来源</param>
        /// <param name="Sidlist">SID 列表</param>
        /// <param name="STTime">开始时间</param>
        /// <param name="ENDTime">结束时间</param>
        /// <param name="ReporterID">上报人ID</param>
        /// <param name="TableName">表名</param>
        /// <param name="DisplayFields">显示字段名</param>
        /// <param name="DisplayName">显示字段中文名</param>
        public EventDescList GetEDescBySource(string ConnMsg, string ESource, string Sidlist, string STTime, string ENDTime, string ReporterID = "", string TableName = "", string DisplayFields = "", string DisplayName = "")
        {
            // The caller's source text is stored unescaped for the reply. The escaped copies are
            // used to build the SQL; since the source names compared below contain no quotes,
            // escaping does not change which branch is taken.
            EventDescList ED = new EventDescList();
            ED.eventsource = ESource;
            ESource = SqlText(ESource);
            STTime = SqlText(STTime);
            ENDTime = SqlText(ENDTime);
            string SQLStr = "";
            DataTable dt = null;
            // The DataServerType app setting picks the SQL dialect. Only the exact values
            // SQLSERVER and ORACLE are handled; any other value, or a missing key, falls through
            // to the unsupported-database message at the end.
            string dbtype = System.Configuration.ConfigurationManager.AppSettings["DataServerType"]; //取出配置文件中的数据库类型
            if (dbtype == "SQLSERVER") {

            try
            {
               
                // Non-blank TableName and DisplayFields from the caller take priority over every
                // source-specific branch, for any source.
                if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                {

                    if (string.IsNullOrWhiteSpace(Sidlist))
                    {
                        // Within this branch TableName and DisplayFields are already non-blank, so
                        // the join form built next replaces this statement.
                        SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                        if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                        {
                            // Each requested field is prefixed with the extension alias: "A,B"
                            // becomes t2.A,t2.B. The left join keeps events that have no extension
                            // row; their extra columns come back NULL and are later read as empty
                            // strings.
                            SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE,t2." + DisplayFields.Replace(",", ",t2.") + "  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID left join " + TableName + " t2 on t1.EVENT_ID = t2.EVENT_ID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                        }    
                    }
                    else
                    {
                        // Sidlist is placed between one pair of quotes with no comma splitting,
                        // unlike the hotline branch, so the text is compared as given.
                        SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID where EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and  t1.REPORT_Time BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                        if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                        {
                            SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE,t2." + DisplayFields.Replace(",", ",t2.") + "  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID left join " + TableName + " t2 on t1.EVENT_ID = t2.EVENT_ID WHERE EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                        }  
                    }
                    // ReporterID goes raw into an IN list and must be comma-separated numbers.
                    if (!string.IsNullOrWhiteSpace(ReporterID)) {
                        SQLStr = SQLStr + " AND t1.REPORTERID in (" + ReporterID + ")";
                    }
                    // Newest reports come first.
                    SQLStr = SQLStr + " order by REPORT_Time desc";
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                    // fieldName and cFieldName are matched by position. DisplayFields "A,B" with
                    // DisplayName "甲,乙" gives two entries, 甲 holding column A and 乙 holding column
                    // B. If DisplayName has fewer items, the indexing below throws and the catch
                    // reports failure.
                    string[] fieldName = DisplayFields.Split(',');
                    string[] cFieldName = DisplayName.Split(',');
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EventDescBase e = new EventDescBase();
                            e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                            e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                            e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                            // TEL and PATROLPOSITION are read from the t1.* columns, so EVENTINFO
                            // must contain them or the row read throws into the catch.
                            e.TEL = dt.Rows[i]["TEL"].ToString();
                            e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                            for (int j = 0; j < fieldName.Length; j++)
                            {
                                // Empty names, such as the one left by a trailing comma in "A,B,",
                                // are skipped.
                                if (fieldName[j] != "")
                                {
                                    EventField ef = new EventField();
                                    ef.Key = cFieldName[j];
                                    // Columns selected as t2.A come back named A, so the bare
                                    // field name indexes the row.
                                    ef.Value = dt.Rows[i][fieldName[j]].ToString();
                                    e.CFields.Add(ef);
                                }
                            }
                            ED.EventDesc.Add(e);
                        }
                    }
                    ED.rntinfo.IsSuccess = true;
                }
                else if (ESource == "热线系统")
                {
                    // Hotline events are read from SZ_EventExpand joined to Eventinfo on the event
                    // SID, and are filtered by 接报日期 rather than REPORT_Time. ReporterID is not
                    // applied in this branch.
                    if (string.IsNullOrWhiteSpace(Sidlist))
                    {
                        SQLStr = "SELECT 信息编号 ,[接报日期],[处理级别],[受理登录员],[联系电话],[反映类别],[反映内容],[发生地址] ,PATROLPOSITION FROM SZ_EventExpand,Eventinfo WHERE 信息编号=EVENT_SID and  接报日期 BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                    }

                    else
                    {
                        // Commas become quoted separators, so "a,b" gives 信息编号 in ('a','b').
                        Sidlist = Sidlist.Replace(",", "','");
                        SQLStr = "SELECT 信息编号 ,[接报日期],[处理级别],[受理登录员],[联系电话],[反映类别],[反映内容],[发生地址],PATROLPOSITION FROM SZ_EventExpand ,Eventinfo  where 信息编号 in ('" + Sidlist + "') and 信息编号=EVENT_SID AND 接报日期 BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                    }
                    SQLStr = SQLStr + " order by 接报日期 desc";
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EventDescBase e = new EventDescBase();
                            // The hotline columns are copied onto the same EventDescBase fields
                            // that the other branches fill from EVENTINFO.
                            e.ID = dt.Rows[i]["信息编号"].ToString();
                            e.REPORT_Time = dt.Rows[i]["接报日期"].ToString();
                            e.HANDLEVEL = dt.Rows[i]["处理级别"].ToString();
                            e.EVENT_TYPE = dt.Rows[i]["反映类别"].ToString();
                            e.EVENTDESC = dt.Rows[i]["反映内容"].ToString();
                            e.EVENTADDR = dt.Rows[i]["发生地址"].ToString();
                            e.TEL = dt.Rows[i]["联系电话"].ToString();
                            e.REPORTER = dt.Rows[i]["受理登录员"].ToString();
                            e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                            ED.EventDesc.Add(e);
                        }
                    }
                    ED.rntinfo.IsSuccess = true;
                }
                else if (ESource == "巡检上报")
                {
                    if (string.IsNullOrWhiteSpace(Sidlist))
                    {
                        // Without a SID list, the inner joins to PATROLMAN and PATROL_PHONE keep
                        // only events whose reporter has a phone record, and TEL comes from
                        // PATROL_PHONE. Style 120 formats the report time as yyyy-mm-dd hh:mi:ss
                        // text.
                        SQLStr = "SELECT t1.EVENT_ID, t1.CASENO,t1.EVENT_TYPEID, t1.EVENT_SOURCE,convert(varchar(20),t1.REPORT_Time,120) as REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.REPORTER,t1.PATROLPOSITION,[ID],[EVENT_ROAD],[REPORT_NAME] ,[CHECKER_ID] ,[EVENT_DESC] ,[CHECKER_GROUP],[EVENT_RESULT],[EVENT_COMMIT],t4.[PHONE_NUMBER] AS TEL,[EVENT_POSITION] ,[HAPPENTIME],[ENDTIME],[PIPEID0] ,[TABLENAME],[EVENT_TYPE] FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID , [PATROL_EVENTINFO] t2,[PATROLMAN] t3,[PATROL_PHONE] t4 WHERE t3.USERID = t1.REPORTERID AND t3.PHONE_ID = t4.PHONE_ID AND t1.EVENT_SOURCE= '巡检上报' AND t1.EVENT_SID =t2.ID AND t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                    }
                    else
                    {
                        // With a SID list, there is no patrolman or phone join: TEL comes from
                        // EVENTINFO itself, and ID is matched unquoted, so Sidlist must be numeric
                        // IDs.
                        SQLStr = "SELECT t1.EVENT_ID, t1.CASENO,t1.EVENT_TYPEID, t1.EVENT_SOURCE,convert(varchar(20),t1.REPORT_Time,120) as REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,[ID],[EVENT_ROAD],[REPORT_NAME] ,[CHECKER_ID] ,[EVENT_DESC] ,[CHECKER_GROUP],[EVENT_RESULT],[EVENT_COMMIT],[EVENT_POSITION] ,[HAPPENTIME],[ENDTIME],[PIPEID0] ,[TABLENAME],[EVENT_TYPE] FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID ,[PATROL_EVENTINFO] t2 where ID in (" + Sidlist + ") AND t1.EVENT_SOURCE= '巡检上报' AND t1.EVENT_SID =t2.ID AND t1.REPORT_Time BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                    }
                    if (!string.IsNullOrWhiteSpace(ReporterID))
                    {
                        SQLStr = SQLStr + " AND t1.REPORTERID in (" + ReporterID + ")";
                    }
                    SQLStr = SQLStr + " order by REPORT_Time desc";
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EventDescBase e = new EventDescBase();
                            e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                            e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                            e.EVENT_TYPE = dt.Rows[i]["EVENT_TYPE"].ToString();
                            e.EVENTDESC = dt.Rows[i]["EVENTDESC"].ToString();
                            e.EVENTADDR = dt.Rows[i]["EVENTADDR"].ToString();
                            e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                            e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                            // This branch fills EVENT_ROAD and CHECKER_GROUP, which the other
                            // branches leave unset.
                            e.EVENT_ROAD = dt.Rows[i]["EVENT_ROAD"].ToString();
                            e.CHECKER_GROUP = dt.Rows[i]["CHECKER_GROUP"].ToString();
                            e.TEL = dt.Rows[i]["TEL"].ToString();
                            ED.EventDesc.Add(e);
                        }
                    }
                    ED.rntinfo.IsSuccess = true;
                }
                else if (ESource == "电话上报")
                {
                    if (string.IsNullOrWhiteSpace(Sidlist))
                    {
                        // Phone-reported events use the plain EVENTINFO query; ReporterID is not
                        // applied in this branch.
                        SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID WHERE t1.EVENT_SOURCE= '电话上报' and t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                    }
                    else
                    {
                        SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID where EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '电话上报' and  t1.REPORT_Time BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                    }
                    SQLStr = SQLStr + " order by REPORT_Time desc";
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EventDescBase e = new EventDescBase();
                            e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                            e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                            e.EVENT_TYPE = dt.Rows[i]["EVENT_TYPE"].ToString();
                            e.EVENTDESC = dt.Rows[i]["EVENTDESC"].ToString();
                            e.EVENTADDR = dt.Rows[i]["EVENTADDR"].ToString();
                            e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                            e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                            ED.EventDesc.Add(e);
                        }
                    }
                    ED.rntinfo.IsSuccess = true;
                }
                else if (ESource == "属性审核" || ESource == "检漏上报")
                {
                    if (ESource == "属性审核")
                    {
                        // For this source the extension table and fields are fixed and replace
                        // anything the caller passed. DisplayName is set to the same list, so each
                        // CFields key is the column name itself.
                        TableName = "ATTR_AUDIT";
                        DisplayFields = "图层标识,设备标识,操作";
                        DisplayName = DisplayFields;
                    }
                    else if (ESource == "检漏上报")
                    {
                        TableName = "JIANLOUDETAIL";
                        DisplayFields = "漏点类型,漏点大小,初判级别,管线编号,分公司,区块,管线位置,管径,材质,日期,检漏情况,漏点位置,坐标,漏点地面,破损部位,管道埋设,漏点管径,登记时间";
                        DisplayName = DisplayFields;
                    }

                    if (string.IsNullOrWhiteSpace(Sidlist))
                    {
                        SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                        // TableName and DisplayFields were just set above, so the join form built
                        // next always replaces this statement.
                        if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                        {
                            SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE,t2." + DisplayFields.Replace(",", ",t2.") + "  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID left join " + TableName + " t2 on t1.EVENT_ID = t2.EVENT_ID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                        }  
                    }
                    else
                    {
                        SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID where EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and  t1.REPORT_Time BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                        if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                        {
                            SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE,t2." + DisplayFields.Replace(",", ",t2.") + "  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID left join " + TableName + " t2 on t1.EVENT_ID = t2.EVENT_ID WHERE EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                        }  
                    }
                    if (!string.IsNullOrWhiteSpace(ReporterID))
                    {
                        SQLStr = SQLStr + " AND t1.REPORTERID in (" + ReporterID + ")";
                    }
                    SQLStr = SQLStr + " order by REPORT_Time desc";
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                    string[] fieldName = DisplayFields.Split(',');
                    string[] cFieldName = DisplayName.Split(',');
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EventDescBase e = new EventDescBase();
                            e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                            e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                            e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                            e.TEL = dt.Rows[i]["TEL"].ToString();
                            e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                            for (int j = 0; j < fieldName.Length; j++)
                            {
                                if (fieldName[j] != "")
                                {
                                    EventField ef = new EventField();
                                    ef.Key = cFieldName[j];
                                    ef.Value = dt.Rows[i][fieldName[j]].ToString();
                                    e.CFields.Add(ef);
                                }
                            }
                            ED.EventDesc.Add(e);
                        }
                    }
                    ED.rntinfo.IsSuccess = true;
                }
                else
                {
                    // Reached only when TableName or DisplayFields is blank. Any non-blank
                    // DisplayFields are then read from the t1.* columns. A blank DisplayFields
                    // splits to a single empty name, which the loop skips, so CFields stays empty.
                    if (string.IsNullOrWhiteSpace(Sidlist))
                    {
                        SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                    }
                    else
                    {
                        SQLStr = "SELECT t1.*,isnull([EVENT_TYPE],'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID where EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and  t1.REPORT_Time BETWEEN '" + STTime + "' AND '" + ENDTime + "'";
                    }
                    if (!string.IsNullOrWhiteSpace(ReporterID))
                    {
                        SQLStr = SQLStr + " AND t1.REPORTERID in (" + ReporterID + ")";
                    }
                    SQLStr = SQLStr + " order by REPORT_Time desc";
                    dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                    string[] fieldName = DisplayFields.Split(',');
                    string[] cFieldName = DisplayName.Split(',');
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EventDescBase e = new EventDescBase();
                            e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                            e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                            e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                            e.TEL = dt.Rows[i]["TEL"].ToString();
                            e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                            for (int j = 0; j < fieldName.Length; j++)
                            {
                                if (fieldName[j] != "")
                                {
                                    EventField ef = new EventField();
                                    ef.Key = cFieldName[j];
                                    ef.Value = dt.Rows[i][fieldName[j]].ToString();
                                    e.CFields.Add(ef);
                                }
                            }
                            ED.EventDesc.Add(e);
                        }
                    }
                    ED.rntinfo.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                ED.rntinfo.IsSuccess = false;
                ED.rntinfo.Msg = ex.Message;
            }
            } else if (dbtype == "ORACLE") {
                // The Oracle path repeats the SQL Server branches with nvl instead of isnull,
                // unbracketed identifiers, and to_date, so STTime and ENDTime must match
                // yyyy-mm-dd hh24:mi:ss. In Oracle an empty string is NULL, so nvl(EVENT_TYPE,'')
                // can still return NULL; ToString turns that into an empty string.
                try
                {

                    if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                    {

                        if (string.IsNullOrWhiteSpace(Sidlist))
                        {
                            SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                            if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                            {
                                SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE,t2." + DisplayFields.Replace(",", ",t2.") + "  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID left join " + TableName + " t2 on t1.EVENT_ID = t2.EVENT_ID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                            }
                        }
                        else
                        {
                            SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID where EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and  t1.REPORT_Time BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                            if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                            {
                                SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE,t2." + DisplayFields.Replace(",", ",t2.") + "  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID left join " + TableName + " t2 on t1.EVENT_ID = t2.EVENT_ID WHERE EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(ReporterID))
                        {
                            SQLStr = SQLStr + " AND t1.REPORTERID in (" + ReporterID + ")";

                        }
                        SQLStr = SQLStr + " order by REPORT_Time desc";
                        dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                        string[] fieldName = DisplayFields.Split(',');
                        string[] cFieldName = DisplayName.Split(',');
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                EventDescBase e = new EventDescBase();
                                e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                                e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                                e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                                e.TEL = dt.Rows[i]["TEL"].ToString();
                                e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                                for (int j = 0; j < fieldName.Length; j++)
                                {
                                    if (fieldName[j] != "")
                                    {
                                        EventField ef = new EventField();
                                        ef.Key = cFieldName[j];
                                        ef.Value = dt.Rows[i][fieldName[j]].ToString();
                                        e.CFields.Add(ef);
                                    }
                                }
                                ED.EventDesc.Add(e);
                            }
                        }
                        ED.rntinfo.IsSuccess = true;
                    }
                    else if (ESource == "热线系统")
                    {
                        if (string.IsNullOrWhiteSpace(Sidlist))
                        {
                            SQLStr = "SELECT 信息编号 ,接报日期,处理级别,受理登录员,联系电话,反映类别,反映内容,发生地址 ,PATROLPOSITION FROM SZ_EventExpand,Eventinfo WHERE 信息编号=EVENT_SID and  接报日期 BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                        }

                        else
                        {
                            // Same quoting of a comma list as on SQL Server: "a,b" gives
                            // ('a','b').
                            Sidlist = Sidlist.Replace(",", "','");
                            SQLStr = "SELECT 信息编号 ,接报日期,处理级别,受理登录员,联系电话,反映类别,反映内容,发生地址,PATROLPOSITION FROM SZ_EventExpand ,Eventinfo  where 信息编号 in ('" + Sidlist + "') and 信息编号=EVENT_SID AND 接报日期 BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        SQLStr = SQLStr + " order by 接报日期 desc";
                        dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                EventDescBase e = new EventDescBase();
                                e.ID = dt.Rows[i]["信息编号"].ToString();
                                e.REPORT_Time = dt.Rows[i]["接报日期"].ToString();
                                e.HANDLEVEL = dt.Rows[i]["处理级别"].ToString();
                                e.EVENT_TYPE = dt.Rows[i]["反映类别"].ToString();
                                e.EVENTDESC = dt.Rows[i]["反映内容"].ToString();
                                e.EVENTADDR = dt.Rows[i]["发生地址"].ToString();
                                e.TEL = dt.Rows[i]["联系电话"].ToString();
                                e.REPORTER = dt.Rows[i]["受理登录员"].ToString();
                                e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                                ED.EventDesc.Add(e);
                            }
                        }
                        ED.rntinfo.IsSuccess = true;
                    }
                    else if (ESource == "巡检上报")
                    {
                        if (string.IsNullOrWhiteSpace(Sidlist))
                        {
                            // to_char yields the same yyyy-mm-dd hh24:mi:ss text that style 120
                            // gives on SQL Server, so both dialects return REPORT_Time in one
                            // shape.
                            SQLStr = "SELECT t1.EVENT_ID, t1.CASENO,t1.EVENT_TYPEID, t1.EVENT_SOURCE,to_char(t1.REPORT_Time,'yyyy-mm-dd hh24:mi:ss') as REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.REPORTER,t1.PATROLPOSITION,ID,EVENT_ROAD,REPORT_NAME ,CHECKER_ID ,EVENT_DESC ,CHECKER_GROUP,EVENT_RESULT,EVENT_COMMIT,t4.PHONE_NUMBER AS TEL,EVENT_POSITION ,HAPPENTIME,ENDTIME,PIPEID0 ,TABLENAME,EVENT_TYPE FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID , PATROL_EVENTINFO t2,PATROLMAN t3,PATROL_PHONE t4 WHERE t3.USERID = t1.REPORTERID AND t3.PHONE_ID = t4.PHONE_ID AND t1.EVENT_SOURCE= '巡检上报' AND t1.EVENT_SID =t2.ID AND t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        else
                        {
                            SQLStr = "SELECT t1.EVENT_ID, t1.CASENO,t1.EVENT_TYPEID, t1.EVENT_SOURCE,to_char(t1.REPORT_Time,'yyyy-mm-dd hh24:mi:ss') as REPORT_Time,t1.EVENTDESC,t1.EVENTADDR,t1.TEL,t1.REPORTER,t1.PATROLPOSITION,ID,EVENT_ROAD,REPORT_NAME ,CHECKER_ID ,EVENT_DESC ,CHECKER_GROUP,EVENT_RESULT,EVENT_COMMIT,EVENT_POSITION ,HAPPENTIME,ENDTIME,PIPEID0 ,TABLENAME,EVENT_TYPE FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID ,PATROL_EVENTINFO t2 where ID in (" + Sidlist + ") AND t1.EVENT_SOURCE= '巡检上报' AND t1.EVENT_SID =t2.ID AND t1.REPORT_Time BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        if (!string.IsNullOrWhiteSpace(ReporterID))
                        {
                            SQLStr = SQLStr + " AND t1.REPORTERID in (" + ReporterID + ")";
                        }
                        SQLStr = SQLStr + " order by REPORT_Time desc";
                        dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                EventDescBase e = new EventDescBase();
                                e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                                e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                                e.EVENT_TYPE = dt.Rows[i]["EVENT_TYPE"].ToString();
                                e.EVENTDESC = dt.Rows[i]["EVENTDESC"].ToString();
                                e.EVENTADDR = dt.Rows[i]["EVENTADDR"].ToString();
                                e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                                e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                                e.EVENT_ROAD = dt.Rows[i]["EVENT_ROAD"].ToString();
                                e.CHECKER_GROUP = dt.Rows[i]["CHECKER_GROUP"].ToString();
                                e.TEL = dt.Rows[i]["TEL"].ToString();
                                ED.EventDesc.Add(e);
                            }
                        }
                        ED.rntinfo.IsSuccess = true;
                    }
                    else if (ESource == "电话上报")
                    {
                        if (string.IsNullOrWhiteSpace(Sidlist))
                        {
                            SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID WHERE t1.EVENT_SOURCE= '电话上报' and t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        else
                        {
                            SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID where EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '电话上报' and  t1.REPORT_Time BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        SQLStr = SQLStr + " order by REPORT_Time desc";
                        dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                EventDescBase e = new EventDescBase();
                                e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                                e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                                e.EVENT_TYPE = dt.Rows[i]["EVENT_TYPE"].ToString();
                                e.EVENTDESC = dt.Rows[i]["EVENTDESC"].ToString();
                                e.EVENTADDR = dt.Rows[i]["EVENTADDR"].ToString();
                                e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                                e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                                ED.EventDesc.Add(e);
                            }
                        }
                        ED.rntinfo.IsSuccess = true;
                    }
                    else if (ESource == "属性审核" || ESource == "检漏上报")
                    {
                        if (ESource == "属性审核")
                        {
                            TableName = "ATTR_AUDIT";
                            DisplayFields = "图层标识,设备标识,操作";
                            DisplayName = DisplayFields;
                        }
                        else if (ESource == "检漏上报")
                        {
                            TableName = "JIANLOUDETAIL";
                            DisplayFields = "漏点类型,漏点大小,初判级别,管线编号,分公司,区块,管线位置,管径,材质,日期,检漏情况,漏点位置,坐标,漏点地面,破损部位,管道埋设,漏点管径,登记时间";
                            DisplayName = DisplayFields;
                        }

                        if (string.IsNullOrWhiteSpace(Sidlist))
                        {
                            SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                            if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                            {
                                SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE,t2." + DisplayFields.Replace(",", ",t2.") + "  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID left join " + TableName + " t2 on t1.EVENT_ID = t2.EVENT_ID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                            }
                        }
                        else
                        {
                            SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID where EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and  t1.REPORT_Time BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                            if (!string.IsNullOrWhiteSpace(TableName) && !string.IsNullOrWhiteSpace(DisplayFields))
                            {
                                SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE,t2." + DisplayFields.Replace(",", ",t2.") + "  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID left join " + TableName + " t2 on t1.EVENT_ID = t2.EVENT_ID WHERE EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(ReporterID))
                        {
                            SQLStr = SQLStr + " AND t1.REPORTERID in (" + ReporterID + ")";
                        }
                        SQLStr = SQLStr + " order by REPORT_Time desc";
                        dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                        string[] fieldName = DisplayFields.Split(',');
                        string[] cFieldName = DisplayName.Split(',');
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                EventDescBase e = new EventDescBase();
                                e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                                e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                                e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                                e.TEL = dt.Rows[i]["TEL"].ToString();
                                e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                                for (int j = 0; j < fieldName.Length; j++)
                                {
                                    if (fieldName[j] != "")
                                    {
                                        EventField ef = new EventField();
                                        ef.Key = cFieldName[j];
                                        ef.Value = dt.Rows[i][fieldName[j]].ToString();
                                        e.CFields.Add(ef);
                                    }
                                }
                                ED.EventDesc.Add(e);
                            }
                        }
                        ED.rntinfo.IsSuccess = true;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(Sidlist))
                        {
                            SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID WHERE t1.EVENT_SOURCE= '" + ESource + "' and t1.REPORT_Time  BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        else
                        {
                            SQLStr = "SELECT t1.*,nvl(EVENT_TYPE,'') as EVENT_TYPE  FROM  EVENTINFO t1 left join EVENTTYPE t5 on t1.EVENT_TYPEID=t5.EVENT_TYPEID where EVENT_SID in ('" + Sidlist + "') AND t1.EVENT_SOURCE= '" + ESource + "' and  t1.REPORT_Time BETWEEN to_date('" + STTime + "','yyyy-mm-dd hh24:mi:ss') AND to_date('" + ENDTime + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        if (!string.IsNullOrWhiteSpace(ReporterID))
                        {
                            SQLStr = SQLStr + " AND t1.REPORTERID in (" + ReporterID + ")";
                        }
                        SQLStr = SQLStr + " order by REPORT_Time desc";
                        dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                        string[] fieldName = DisplayFields.Split(',');
                        string[] cFieldName = DisplayName.Split(',');
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                EventDescBase e = new EventDescBase();
                                e.ID = dt.Rows[i]["EVENT_ID"].ToString();
                                e.REPORTER = dt.Rows[i]["REPORTER"].ToString();
                                e.REPORT_Time = dt.Rows[i]["REPORT_Time"].ToString();
                                e.TEL = dt.Rows[i]["TEL"].ToString();
                                e.PATROLPOSITION = dt.Rows[i]["PATROLPOSITION"].ToString();
                                for (int j = 0; j < fieldName.Length; j++)
                                {
                                    if (fieldName[j] != "")
                                    {
                                        EventField ef = new EventField();
                                        ef.Key = cFieldName[j];
                                        ef.Value = dt.Rows[i][fieldName[j]].ToString();
                                        e.CFields.Add(ef);
                                    }
                                }
                                ED.EventDesc.Add(e);
                            }
                        }
                        ED.rntinfo.IsSuccess = true;
                    }
                }
                catch (Exception ex)
                {
                    ED.rntinfo.IsSuccess = false;
                    ED.rntinfo.Msg = ex.Message;
                }
                
            } else {
                // Any other DataServerType returns this message without touching the database.
                ED.rntinfo.IsSuccess = false;
                ED.rntinfo.Msg = "仅支持SQLSERVER和ORACLE数据库";
                
            }
            return ED;
        }
        /// <summary>
        /// 保存阀门信息
        /// </summary>
        /// <param name="text">阀门运行保养信息</param>
        /// <returns>保存结果</returns>
        public InsertRnt InsertValvetemp(string ConnMsg, string text)
        {
            InsertRnt rnt = new InsertRnt();
            try
            {
                // The GUID is created here, passed to the procedure as iguid, and returned as the
                // record ID, so the caller learns the key without a read-back.
                string guid = System.Guid.NewGuid().ToString();
                List<DbParameter> dbPar = new List<DbParameter>();
                // Text up to 8000 characters and a 50-character GUID go in. oRtn is seeded with -1
                // as an input-output integer.
                dbPar.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("itext", 8000));
                dbPar.Add(DatabaseHelper.PatrolDBInstance.Oper.GetStringDbParameter("iguid", 50));
                dbPar.Add(DatabaseHelper.PatrolDBInstance.Oper.GetIntDbParameter("oRtn"));
                dbPar[0].Value = text;
                dbPar[1].Value = guid;
                dbPar[2].Value = -1;
                dbPar[2].Direction = ParameterDirection.InputOutput;
                // Success is decided only by the helper's return value: any result of 0 or more
                // counts as saved.
                int res = DatabaseHelper.PatrolDBInstance.ParameterExcuteNoQuery("InsertValvetemp", dbPar, CommandType.StoredProcedure);
                if (res > -1)
                {
                    rnt.IsSuccess = true;
                    rnt.ID = guid;
                }
                else
                {
                    rnt.IsSuccess = false;
                    rnt.Msg = "保存阀门失败";
                }
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }
        /// <summary>
        /// 根据事件表SID获取阀门临时信息
        /// </summary>
        /// <param name="EventID">SID</param>
        public string GetValveInfoByEventID(string ConnMsg, string EventID)
        {
            string returnStr = "";
            try
            {
                // Values go out in this fixed column order, which the string built below depends
                // on.
                string SQLStr = "select FMBH,DMBG,MS,SZWZ,FMLB,KJ,GG,JSND,LRSJ,ZB,XSBL from SZ_FMTMP where EVENTID = '" + SqlText(EventID) + "'";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row becomes FMBH through JSND ended by commas, then LRSJ and ZB
                        // ended by "*", then XSBL ended by "|". A row of values a..k gives
                        // "a,b,c,d,e,f,g,h,i*j*k|". NULL columns add nothing, because
                        // concatenating DBNull adds an empty string.
                        returnStr = returnStr + dt.Rows[i]["FMBH"] + ",";
                        returnStr = returnStr + dt.Rows[i]["DMBG"] + ",";
                        returnStr = returnStr + dt.Rows[i]["MS"] + ",";
                        returnStr = returnStr + dt.Rows[i]["SZWZ"] + ",";
                        returnStr = returnStr + dt.Rows[i]["FMLB"] + ",";
                        returnStr = returnStr + dt.Rows[i]["KJ"] + ",";
                        returnStr = returnStr + dt.Rows[i]["GG"] + ",";
                        returnStr = returnStr + dt.Rows[i]["JSND"] + ",";
                        returnStr = returnStr + dt.Rows[i]["LRSJ"] + "*";
                        returnStr = returnStr + dt.Rows[i]["ZB"] + "*";
                        returnStr = returnStr + dt.Rows[i]["XSBL"] + "|";
                    }
                }
            }
            catch (Exception)
            {
                // Errors and no matching rows both return an empty string, so the caller cannot
                // tell them apart.
                returnStr = "";
            }
            return returnStr;
        }
        /// <summary>
        /// 执行查询语句
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetMaintainEvent(string ConnMsg, string SelectInfo)
        {
            DataTable dt = null;
            try
            {
                DataSet ds = new DataSet();
                // SelectInfo is run exactly as received. Only the first result table is returned;
                // no tables, or any exception, gives null.
                ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet(SelectInfo);
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                }
            }
            catch (Exception)
            {
                return null;
            }
            return dt;
        }
        /// <summary>
        /// 根据事件表ID查找临时阀门信息
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetTemFmByID(string ConnMsg, string EVENTID)
        {
            DataTable dt = null;
            // Bracketed column names follow SQL Server syntax. An exception returns null, while no
            // matching rows returns the table the helper produced.
            string SQLStr = "SELECT [fm_id],[EVENTID],[CZLX],[CZRY] ,[CZSJ],[CZYY],[FMBH] ,[KJ],[FMLB],[FMLX],[FMZS],[BCCZZS],[CZLB],[XSBL],[ZB] ,[DMBG],[MS],[SZWZ],[GG],[JSND],[LRSJ] FROM SZ_FMTMP where EVENTID = '" + SqlText(EVENTID) + "'";
            try
            {
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
            }
            catch (Exception)
            {
                return null;
            }
            return dt;
        }
        /// <summary>
        /// 一根钢管的维护历史记录 查询
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetMaintainHistory(string ConnMsg, string EquipID)
        {
            DataTable dt = null;
            // Every column of SZ_WBJGFK is returned for rows whose 编号 equals EquipID.
            string SQLStr = "SELECT * FROM SZ_WBJGFK WHERE 编号 ='" + SqlText(EquipID) + "'";
            try
            {
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
            }
            catch (Exception)
            {
                return null;
            }
            return dt;
        }
        /// <summary>
        /// 检漏事件
        /// </summary>
        public List<Dictionary<string, string>> GetLouDianEvent(string ConnMsg, string stime, string etime)
        {
            DataTable dt = null;
            List<Dictionary<string, string>> listds = new List<Dictionary<string, string>>();
            Dictionary<string, string> collection = null;
            // "1=1" lets each optional filter start with " and ". The start bound is inclusive and
            // the end bound exclusive, so consecutive windows don't overlap.
            string SQLStr = "select * from SZ_JLSJ where 1=1";
            if (!string.IsNullOrWhiteSpace(stime))
            {
                SQLStr = SQLStr + " and 检漏时间 >='" + SqlText(stime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(etime))
            {
                SQLStr = SQLStr + " and 检漏时间 <'" + SqlText(etime) + "'";
            }
            try
            {
                dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row becomes a dictionary keyed by column name. Column names in a
                        // DataTable are unique, so Add never meets a duplicate key. No rows gives
                        // an empty list; an error gives null.
                        collection = new Dictionary<string, string>();
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            collection.Add(dt.Columns[j].ToString(), dt.Rows[i][j].ToString());
                        }
                        listds.Add(collection);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return listds;

        }

        public int InsertHotline(string KeyValue, string Position, string TableName = "SZ_EVENTEXPAND", string KeyField = "信息编号")
        {
            // Two statements run as one batch, separated by ";": the key row in the extension
            // table, then the matching EVENTINFO row with source 热线系统 and the key as EVENT_SID,
            // which is how the hotline query joins them back.
            string SQLStr = "insert into " + TableName + " (" + KeyField + ") values('" + SqlText(KeyValue) + "');";
            // GetDbSystemDate is inserted unquoted, so it must produce a complete SQL expression
            // for the current date in the active dialect.
            SQLStr = SQLStr + "insert into EVENTINFO (EVENT_SOURCE,EVENT_SID,REPORT_Time,PATROLPOSITION) values('热线系统','" + SqlText(KeyValue) + "'," + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate() + ",'" + SqlText(Position) + "')";
            // There is no try block here, so database errors reach the caller; the return value is
            // whatever ExecuteNonQuery reports.
            return DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(SQLStr);
        }

        /// <summary>
        /// 获取阀门操作记录
        /// </summary>
        /// <param name="operateIDs"></param>
        public ValveOperateResult GetValveOperateRecords(string operateIDs)
        {
            ValveOperateResult result = new ValveOperateResult();
            try
            {
                // A null or empty ID list returns a failure result without querying.
                if (String.IsNullOrEmpty(operateIDs))
                {
                    result.rnt.IsSuccess = false;
                    result.rnt.Msg = "查询不到阀门操作记录";
                    return result;
                }
                // operateIDs goes raw into an IN list, so it must be comma-separated numeric IDs:
                // "4,9" gives ID0 in (4,9).
                string SQLStr = "select * from VALVE_RECORD where ID0 in (" + operateIDs + ")";
                DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(SQLStr);
                if (dt == null || dt.Rows.Count == 0)
                {
                    result.rnt.IsSuccess = false;
                    result.rnt.Msg = "查询阀门操作记录为空";
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each VALVE_RECORD row maps by its fixed column names; a missing column
                        // throws into the catch, which reports failure.
                        ValveOperateRecord rec = new ValveOperateRecord();
                        rec.ID = dt.Rows[i]["ID0"].ToString();
                        rec.RecordNum = dt.Rows[i]["记录编号"].ToString();
                        rec.OpenTime = dt.Rows[i]["开启时间"].ToString();
                        rec.CloseTime = dt.Rows[i]["关闭时间"].ToString();
                        rec.SwitchStatus = dt.Rows[i]["系统中的开关状态"].ToString();
                        rec.NeedUpdateStatus = dt.Rows[i]["需要更新启闭状态"].ToString();
                        rec.Operator = dt.Rows[i]["操作人员"].ToString();
                        rec.CurrentState = dt.Rows[i]["目前状况"].ToString();
                        rec.OperateCause = dt.Rows[i]["操作原因"].ToString();
                        rec.WellStatus = dt.Rows[i]["井内情况"].ToString();
                        rec.Remark = dt.Rows[i]["备注"].ToString();
                        rec.LayerName = dt.Rows[i]["图层名称"].ToString();
                        rec.ValveID = dt.Rows[i]["阀门编号"].ToString();
                        result.valveOperateRecord.Add(rec);
                    }
                    result.rnt.IsSuccess = true;
                    result.rnt.Msg = "";
                }
            }
            catch (Exception ex)
            {
                result.rnt.IsSuccess = false;
                result.rnt.Msg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 流程信息
        /// </summary>
        /// <param name="FlowCode">流程编码，多个用半角逗号分隔</param>
        public GetFlowInfoResult GetFlowInfo(string FlowCode)
        {
            GetFlowInfoResult result = new GetFlowInfoResult();
            string SqlStr = "";
            string ErrMsg = "";

            DataTable dt = null;

            // Only flows with 流程状态 = 1 are listed. FlowCode goes raw into an IN list, so text
            // codes must already carry their own quotes.
            SqlStr = "select 流程ID,流程名称,流程编码 from FLOWCTRLTBL where 流程状态 = 1";
            if (!string.IsNullOrWhiteSpace(FlowCode)) { SqlStr = SqlStr + " and 流程编码 in (" + FlowCode + ")"; }
            dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(SqlStr, out ErrMsg);
            // Only a null table counts as failure here; an empty table gives status "0000" with an
            // empty list. There is no try block, so exceptions reach the caller.
            if (dt == null) {
                result.Say.StatusCode = "1004";
                result.Say.Message = "查询流程信息失败";
                return result;
            }
            for (int i = 0; i < dt.Rows.Count; i++) {
                FlowInfoBase b = new FlowInfoBase();
                b.FlowID = dt.Rows[i]["流程ID"].ToString();
                b.FlowName = dt.Rows[i]["流程名称"].ToString();
                b.FlowCode = dt.Rows[i]["流程编码"].ToString();
                result.GetMe.Add(b);
            }
            result.Say.StatusCode = "0000";
            result.Say.Message = "";
            return result;
        }

        /// <summary>
        /// 机构信息
        /// </summary>
        /// <param name="DeptID">机构ID，多个用半角逗号分隔</param>
        public GetDeptInfoResult GetDeptInfo(string DeptID)
        {
            GetDeptInfoResult result = new GetDeptInfoResult();
            string SqlStr = "";
            string ErrMsg = "";

            DataTable dt = null;

            // Only groups with 类型 = 1 are returned, sorted by 级别.
            SqlStr = "select 机构ID,名称,编码,级别 from FLOW_GROUPS where 类型 = 1";
            if (!string.IsNullOrWhiteSpace(DeptID)) { SqlStr = SqlStr + " and 机构ID in (" + DeptID + ")"; }
            SqlStr = SqlStr + " order by 级别";
            dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(SqlStr, out ErrMsg);
            if (dt == null || ErrMsg != "") {
                result.Say.StatusCode = "1004";
                result.Say.Message = "查询机构信息失败";
                return result;
            }

            // A fixed entry with ID "0", code "1" and level "0" is always placed first, ahead of
            // the database rows, including when the query returns none.
            DeptInfoBase b0 = new DeptInfoBase();
            b0.DeptID = "0";
            b0.DeptName = "所有机构";
            b0.DeptCode = "1";
            b0.DeptLevel = "0";
            result.GetMe.Add(b0);

            for (int i = 0; i < dt.Rows.Count; i++) {
                DeptInfoBase b = new DeptInfoBase();
                b.DeptID = dt.Rows[i]["机构ID"].ToString();
                b.DeptName = dt.Rows[i]["名称"].ToString();
                b.DeptCode = dt.Rows[i]["编码"].ToString();
                b.DeptLevel = dt.Rows[i]["级别"].ToString();
                result.GetMe.Add(b);
            }
            result.Say.StatusCode = "0000";
            result.Say.Message = "";
            return result;
        }

        /// <summary>
        /// 用户信息
        /// </summary>
        /// <param name="FlowID">流程ID，多个用半角逗号分隔</param>
        public GetUserCaseInfoResult GetUserCseInfo(string FlowID)
        {
            GetUserCaseInfoResult result = new GetUserCaseInfoResult();
            string SqlStr = "";
            string ErrMsg = "";

            DataTable dt = null;

            try {
                // t8 is every user paired with each type-1 group they belong to. It is left-joined
                // to t9 (historical steps the user handled), t10 (cases the user is handling now)
                // and t11 (the user's position). A user with k done rows and m doing rows
                // therefore gives k×m rows, which the loop below merges.
                SqlStr = "select t8.*\r\n" +
                    "                    ,t9.流程ID DONE_FLOWID,t9.流程名称 DONE_FLOWNAME\r\n" +
                    "                    ,t9.案件编号 DONE_CASENO,t9.承办时间 DONE_STIME,t9.办结时间 DONE_ETIME,t9.案件状态 DONE_STATE\r\n" +
                    "                    ,t9.活动ID DONE_ACTIVITYID\r\n" +
                    "                    ,t10.流程ID DOING_FLOWID,t10.流程名称 DOING_FLOWNAME\r\n" +
                    "                    ,t10.案件编号 DOING_CASENO,t10.承办时间 DOING_STIME,t10.案件状态 DOING_STATE\r\n" +
                    "                    ,t10.活动ID DOING_ACTIVITYID\r\n" +
                    "                    ,t11.PATROLPOSITION \r\n" +
                    "                    from (\r\n" +
                    "                    select t4.用户ID USERID,t4.名称 USERTRUENAME,t4.工号 USERNAME,t6.机构ID DEPTID,t6.名称 DEPTNAME,t6.编码 DEPTCODE \r\n" +
                    "                    from FLOW_USERS t4,FLOW_USER_ROLE t5,FLOW_GROUPS t6 \r\n" +
                    "                    where t4.用户ID = t5.用户ID and t5.机构ID = t6.机构ID and t6.类型 = 1\r\n" +
                    "                    ) t8 left join (\r\n" +
                    "                    select t1.ID0,t1.案件编号,t1.承办人ID,t1.承办时间,t1.办结时间,t1.流程ID,t1.活动ID,t1.案件状态,t2.流程名称,t3.节点名称\r\n" +
                    "                    from LANDFLOWGLOB t1,FLOWCTRLTBL t2,FLOWNODE t3 \r\n" +
                    "                    where (t1.历史标志 = 1 and t1.现状标志 = 0 and t1.已办事件 is not null) \r\n" +
                    "                    and t1.流程ID = t2.流程ID and t1.活动ID = t3.活动ID and t2.流程状态 = 1 ";
                // FlowID narrows the done steps to those flows; the same filter is repeated for
                // the doing cases.
                if (!string.IsNullOrWhiteSpace(FlowID)) {
                    SqlStr = SqlStr + " and t2.流程ID in (" + FlowID + ") ";
                }
                SqlStr = SqlStr + ") t9 on t8.USERID = t9.承办人ID left join (\r\n" +
                    "                    select t1.ID0,t1.案件编号,t1.流程名称,t1.流程ID,t1.活动名称,t1.活动ID,t1.承办人,t1.承办人ID,t1.承办时间,t1.案件状态 \r\n" +
                    "                    from FLOWDOINGCASE t1,FLOWCTRLTBL t2 \r\n" +
                    "                    where t1.流程ID = t2.流程ID and t2.流程状态 = 1 ";
                if (!string.IsNullOrWhiteSpace(FlowID)) {
                    SqlStr = SqlStr + " and t2.流程ID in (" + FlowID + ") ";
                }
                SqlStr = SqlStr + ") t10 on t8.USERID = t10.承办人ID left join \r\n" +
                    "                    PATROLPOSITON t11 on t8.USERID = t11.PATROLERID";

                dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(SqlStr, out ErrMsg);
                if (dt == null || ErrMsg != "") {
                    result.Say.StatusCode = "1004";
                    result.Say.Message = "查询案件信息失败";
                    return result;
                }

                List<UserCaseInfo> users = new List<UserCaseInfo>();

                for (int i = 0; i < dt.Rows.Count; i++) {
                    // Users are keyed by user ID and department ID together, so one person in two
                    // departments appears twice, each with its own case lists.
                    UserCaseInfo user = users.FirstOrDefault(k => k.UserInfo.UserID == dt.Rows[i]["USERID"].ToString() && k.UserInfo.DeptID == dt.Rows[i]["DEPTID"].ToString());
                    if (user == null) {
                        user = new UserCaseInfo();
                        user.UserInfo.UserID = dt.Rows[i]["USERID"].ToString();
                        user.UserInfo.UserTrueName = dt.Rows[i]["USERTRUENAME"].ToString();
                        user.UserInfo.UserName = dt.Rows[i]["USERNAME"].ToString();
                        user.UserInfo.DeptID = dt.Rows[i]["DEPTID"].ToString();
                        user.UserInfo.DeptName = dt.Rows[i]["DEPTNAME"].ToString();
                        user.UserInfo.DeptCode = dt.Rows[i]["DEPTCODE"].ToString();
                        // Position is set only when non-blank, so users without a position row
                        // keep the default from UserInfo.
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PATROLPOSITION"].ToString())) {
                            user.UserInfo.Position = dt.Rows[i]["PATROLPOSITION"].ToString();
                        }
                        users.Add(user);
                    }
                    CaseStepInfoBase dc = null;
                    // Done steps are keyed by case number and activity together, so one case
                    // handled at two activities gives two entries. With no blank check here, a
                    // user with no done steps still gets one entry whose fields are empty.
                    dc = user.DoneCases.FirstOrDefault(k => k.CaseNO == dt.Rows[i]["DONE_CASENO"].ToString() && k.ActivityID == dt.Rows[i]["DONE_ACTIVITYID"].ToString());
                    if (dc == null)
                    {
                        dc = new CaseStepInfoBase();
                        dc.FlowID = dt.Rows[i]["DONE_FLOWID"].ToString();
                        dc.FlowName = dt.Rows[i]["DONE_FLOWNAME"].ToString();
                        dc.CaseNO = dt.Rows[i]["DONE_CASENO"].ToString();
                        dc.UndertakeTime = dt.Rows[i]["DONE_STIME"].ToString();
                        dc.FinishTime = dt.Rows[i]["DONE_ETIME"].ToString();
                        dc.CaseState = dt.Rows[i]["DONE_STATE"].ToString();
                        dc.ActivityID = dt.Rows[i]["DONE_ACTIVITYID"].ToString();
                        user.DoneCases.Add(dc);
                    }
                    CaseStepInfoBase dic = null;
                    // Doing cases are merged the same way; a user with none gets one entry with
                    // empty fields.
                    dic = user.DoingCases.FirstOrDefault(k => k.CaseNO == dt.Rows[i]["DOING_CASENO"].ToString() && k.ActivityID == dt.Rows[i]["DOING_ACTIVITYID"].ToString());
                    if (dic == null)
                    {
                        dic = new CaseStepInfoBase();
                        dic.FlowID = dt.Rows[i]["DOING_FLOWID"].ToString();
                        dic.FlowName = dt.Rows[i]["DOING_FLOWNAME"].ToString();
                        dic.CaseNO = dt.Rows[i]["DOING_CASENO"].ToString();
                        dic.UndertakeTime = dt.Rows[i]["DOING_STIME"].ToString();
                        dic.CaseState = dt.Rows[i]["DOING_STATE"].ToString();
                        dic.ActivityID = dt.Rows[i]["DOING_ACTIVITYID"].ToString();
                        user.DoingCases.Add(dic);
                    }
                }
                result.Say.StatusCode = "0000";
                result.Say.Message = "";
                result.GetMe = users;
            }
            catch {
                if (result.Say.StatusCode == "0001") {
                    result.Say.Message = "获取案件信息失败";
                }
            }
            return result;
        }

        /// <summary>
        /// 用户信息
        /// </summary>
        /// <param name="FlowID">流程ID，多个逗号分隔</param>
        /// <param name="ActivityID">活动ID，多个逗号分隔，与流程ID对应</param>
        /// <param name="STime">开始时间</param>
        /// <param name="ETime">结束时间</param>
        public GetUserCaseInfoResult GetUserCseInfo(string FlowID, string ActivityID, string STime, string ETime)
        {
            GetUserCaseInfoResult result = new GetUserCaseInfoResult();
            string SqlStr = "";
            string SqlStr2 = "";
            string SqlStr3 = "";
            string ErrMsg = "";

            DataTable dt = null;

            string table = "";
            string joinKey = "";
            string selectKey = "";

            // Blank dates default to today, formatted yyyy-MM-dd with the invariant culture.
            if (string.IsNullOrWhiteSpace(STime)) {
                STime = DateTime.Now.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo);
            }
            if (string.IsNullOrWhiteSpace(ETime)) {
                ETime = DateTime.Now.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo);
            }
            DateTime st;
            DateTime et;
            try {
                // The start becomes midnight and the end 23:59:59 of their days.
                // Convert.ToDateTime follows the current culture. A value that already holds a
                // time, like "X 08:00", gets a second time appended and raises FormatException,
                // which returns status 4002.
                st = Convert.ToDateTime(STime + " 00:00:00");
                et = Convert.ToDateTime(ETime + " 23:59:59");
            }
            catch (FormatException) {
                result.Say.StatusCode = "4002";
                result.Say.Message = "输入的时间格式不正确";
                return result;
            }
            string sti = DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(st);
            // One second is added to the end so that the query's "<" takes in the whole end day:
            // 23:59:59 becomes the next day's 00:00:00. ConvertDate's text is inserted unquoted as
            // a date expression for the active dialect.
            string eti = DatabaseHelper.PatrolDBInstance.Oper.ConvertDate(et.AddSeconds(1));

            try {
                if (string.IsNullOrWhiteSpace(FlowID) || string.IsNullOrWhiteSpace(ActivityID)) {
                    result.Say.StatusCode = "3001";
                    result.Say.Message = "空请求参数，可能是配置文件有误";
                    return result;
                }
                // FlowID is split on commas and ActivityID on "|", and the groups pair by
                // position: FlowID "1,2" with ActivityID "10,11|20" gives flow 1 with activities
                // 10,11 and flow 2 with 20. Unequal counts return 5001.
                string[] flows = FlowID.Split(',');
                string[] acts = ActivityID.Split('|');
                if (flows.Length != acts.Length) {
                    result.Say.StatusCode = "5001";
                    result.Say.Message = "请求参数异常，可能是配置文件有误";
                    return result;
                }

                for (int i = 0; i < flows.Length; i++) {
                    SqlStr2 = SqlStr2 + " (流程ID = " + flows[i] + " and 活动ID in (" + acts[i] + ")) or ";
                }
                SqlStr2 = SqlStr2.Substring(0, SqlStr2.Length - 4);

                // The condition used below is flattened: the example gives 流程ID in (1,2) and 活动ID
                // in (10,11,20), so any listed activity of any listed flow matches.
                SqlStr2 = " 流程ID in (" + FlowID + ") and 活动ID in (" + ActivityID.Replace('|', ',') + ")";

                // Both subqueries share the condition. The first collects distinct case numbers;
                // the second keeps each case with the handler who worked a listed step, which is
                // how cases are linked to users.
                SqlStr3 = "select distinct 案件编号 from LANDFLOWGLOB where " + SqlStr2;
                SqlStr2 = "select distinct 案件编号,承办人ID from LANDFLOWGLOB where " + SqlStr2;

                #region 获取扩展表名信息

                StreamReader fs = null;
                try {
                    // The optional FormDetail.xml under the application base folder names an
                    // extension table, its join column and a state column. Only the first row of
                    // the first table is used, and a missing file leaves all three blank.
                    string path = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_PatrolMaintain\\Conf\\FormDetail.xml";
                    if (File.Exists(path)) {
                        fs = new StreamReader(path, Encoding.Default);
                        DataSet ds = new DataSet();
                        ds.ReadXml(fs);
                        fs.Close();
                        fs.Dispose();
                        DataRow[] drs = null;
                        drs = ds.Tables[0].Select();
                        if (drs != null && drs.Length != 0) {
                            table = drs[0]["exTableName"].ToString();
                            joinKey = drs[0]["foreignKey"].ToString();
                            selectKey = drs[0]["fieldName"].ToString();
                        }
                    }
                }
                catch {
                    table = "";
                    joinKey = "";
                    selectKey = "";
                    if (fs != null) {
                        fs.Close();
                        fs.Dispose();
                    }
                }

                #endregion

                SqlStr = "select t8.*\r\n" +
                    "                    \r\n" +
                    "                    ,t9.流程ID DONE_FLOWID,t9.流程名称 DONE_FLOWNAME\r\n" +
                    "                    ,t9.案件编号 DONE_CASENO,t9.开始时间 DONE_STIME,t9.办结时间 DONE_ETIME";
                // The state column is selected only when fieldName was configured; the merge loop
                // checks Columns.Contains before reading it.
                if (!string.IsNullOrWhiteSpace(selectKey)) {
                    SqlStr = SqlStr + ",t9." + selectKey + " DONE_STATE";
                }
                SqlStr = SqlStr + ",t10.流程ID DOING_FLOWID,t10.流程名称 DOING_FLOWNAME\r\n" +
                    "                    ,t10.案件编号 DOING_CASENO,t10.承办时间 DOING_STIME";
                if (!string.IsNullOrWhiteSpace(selectKey)) {
                    SqlStr = SqlStr + ",t10." + selectKey + " DOING_STATE";
                }

                SqlStr = SqlStr + ",t11.PATROLPOSITION \r\n" +
                    "                    from (\r\n" +
                    "                    select t4.用户ID USERID,t4.名称 USERTRUENAME,t4.工号 USERNAME,t6.机构ID DEPTID,t6.名称 DEPTNAME,t6.编码 DEPTCODE \r\n" +
                    "                    from FLOW_USERS t4,FLOW_USER_ROLE t5,FLOW_GROUPS t6 \r\n" +
                    "                    where t4.用户ID = t5.用户ID and t5.机构ID = t6.机构ID and t6.类型 = 1\r\n" +
                    "                    ) t8 left join (";
                // Finished cases (办结时间 set) among the matched case numbers, started within [start,
                // next day after end), joined to t3 for their handler and to the active flow
                // definition for its name.
                SqlStr = SqlStr + "select t1.案件编号,t1.流程ID,t1.开始时间,t1.办结时间,t2.流程名称,t3.承办人ID";
                if (!string.IsNullOrWhiteSpace(selectKey) && !string.IsNullOrWhiteSpace(table)) {
                    SqlStr = SqlStr + ",t." + selectKey;
                }
                SqlStr = SqlStr + " from FLOW_CASEINFO t1 ";
                if (!string.IsNullOrWhiteSpace(joinKey) && !string.IsNullOrWhiteSpace(table)) {
                    SqlStr = SqlStr + " left join " + table + " t on t1.案件编号 = t." + joinKey + " ";
                }
                SqlStr = SqlStr + ",FLOWCTRLTBL t2,(" + SqlStr2 + ") t3 where t1.案件编号 in (" + SqlStr3 + ") and t1.办结时间 is not null \r\n" +
                    "                    and t1.流程ID = t2.流程ID and t2.流程状态 = 1 \r\n" +
                    "                    and t1.案件编号 = t3.案件编号 ";
                SqlStr = SqlStr + " and t1.开始时间 >= " + sti + " and t1.开始时间 < " + eti;
                SqlStr = SqlStr + ") t9 on t8.USERID = t9.承办人ID left join (";

                // Unfinished cases from the matched set whose current step in FLOWDOINGCASE is not
                // one of the listed activities. Each is joined to t3, so it is attributed to users
                // who handled a listed step earlier.
                SqlStr = SqlStr + "select t1.案件编号,t1.流程ID,t1.开始时间,t2.承办时间,t2.流程名称,t3.承办人ID";
                if (!string.IsNullOrWhiteSpace(selectKey) && !string.IsNullOrWhiteSpace(table)) {
                    SqlStr = SqlStr + ",t." + selectKey;
                }
                SqlStr = SqlStr + " from FLOW_CASEINFO t1\r\n" +
                    "                    ,FLOWDOINGCASE t2";
                if (!string.IsNullOrWhiteSpace(joinKey) && !string.IsNullOrWhiteSpace(table)) {
                    SqlStr = SqlStr + " left join " + table + " t on t2.案件编号 = t." + joinKey + " ";
                }
                SqlStr = SqlStr + ",( " + SqlStr2 + " ) t3 ";
                SqlStr = SqlStr + " where t1.案件编号 in (" + SqlStr3 + " ) and t1.办结时间 is null \r\n" +
                    "                    and t1.案件编号 = t2.案件编号 \r\n" +
                    "                    and t2.活动ID not in ( ";
                SqlStr = SqlStr + ActivityID.Replace('|', ',') + ") and t1.案件编号 = t3.案件编号 ";
                SqlStr = SqlStr + " and t1.开始时间 >= " + sti + " and t1.开始时间 < " + eti;
                SqlStr = SqlStr + ") t10 on t8.USERID = t10.承办人ID left join \r\n" +
                    "                    PATROLPOSITON t11 on t8.USERID = t11.PATROLERID";

                dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(SqlStr, out ErrMsg);

                if (dt == null || ErrMsg != "") {
                    result.Say.StatusCode = "1004";
                    result.Say.Message = "查询案件信息失败";
                    return result;
                }

                List<UserCaseInfo> users = new List<UserCaseInfo>();

                for (int i = 0; i < dt.Rows.Count; i++) {
                    UserCaseInfo user = users.FirstOrDefault(k => k.UserInfo.UserID == dt.Rows[i]["USERID"].ToString() && k.UserInfo.DeptID == dt.Rows[i]["DEPTID"].ToString());
                    if (user == null) {
                        user = new UserCaseInfo();
                        user.UserInfo.UserID = dt.Rows[i]["USERID"].ToString();
                        user.UserInfo.UserTrueName = dt.Rows[i]["USERTRUENAME"].ToString();
                        user.UserInfo.UserName = dt.Rows[i]["USERNAME"].ToString();
                        user.UserInfo.DeptID = dt.Rows[i]["DEPTID"].ToString();
                        user.UserInfo.DeptName = dt.Rows[i]["DEPTNAME"].ToString();
                        user.UserInfo.DeptCode = dt.Rows[i]["DEPTCODE"].ToString();
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["PATROLPOSITION"].ToString())) {
                            user.UserInfo.Position = dt.Rows[i]["PATROLPOSITION"].ToString();
                        }
                        users.Add(user);
                    }
                    CaseStepInfoBase dc = null;
                    // In this overload done cases are keyed by case number only, and blank case
                    // numbers from the left join are skipped, so a user with no cases gets empty
                    // lists.
                    dc = user.DoneCases.FirstOrDefault(k => k.CaseNO == dt.Rows[i]["DONE_CASENO"].ToString());
                    if (dc == null && !string.IsNullOrWhiteSpace(dt.Rows[i]["DONE_CASENO"].ToString()))
                    {
                        dc = new CaseStepInfoBase();
                        dc.FlowID = dt.Rows[i]["DONE_FLOWID"].ToString();
                        dc.FlowName = dt.Rows[i]["DONE_FLOWNAME"].ToString();
                        dc.CaseNO = dt.Rows[i]["DONE_CASENO"].ToString();
                        dc.UndertakeTime = dt.Rows[i]["DONE_STIME"].ToString();
                        dc.FinishTime = dt.Rows[i]["DONE_ETIME"].ToString();
                        if (dt.Columns.Contains("DONE_STATE"))
                        {
                            dc.CaseState = dt.Rows[i]["DONE_STATE"].ToString();
                        }
                        user.DoneCases.Add(dc);
                    }
                    CaseStepInfoBase dic = null;
                    // Doing cases follow the same rule: one entry per case number, with blanks
                    // skipped.
                    dic = user.DoingCases.FirstOrDefault(k => k.CaseNO == dt.Rows[i]["DOING_CASENO"].ToString());
                    if (dic == null && !string.IsNullOrWhiteSpace(dt.Rows[i]["DOING_CASENO"].ToString()))
                    {
                        dic = new CaseStepInfoBase();
                        dic.FlowID = dt.Rows[i]["DOING_FLOWID"].ToString();
                        dic.FlowName = dt.Rows[i]["DOING_FLOWNAME"].ToString();
                        dic.CaseNO = dt.Rows[i]["DOING_CASENO"].ToString();
                        dic.UndertakeTime = dt.Rows[i]["DOING_STIME"].ToString();
                        if (dt.Columns.Contains("DOING_STATE"))
                        {
                            dic.CaseState = dt.Rows[i]["DOING_STATE"].ToString();
                        }
                        user.DoingCases.Add(dic);
                    }
                }
                result.Say.StatusCode = "0000";
                result.Say.Message = "";
                result.GetMe = users;
            }
            catch {
                if (result.Say.StatusCode == "0001") {
                    result.Say.Message = "获取案件信息失败";
                }
            }
            return result;
        }
    }
}
