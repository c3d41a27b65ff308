/*
 * Reads patrol notes, and lists of patrol stations and patrol staff, from the database and wraps
 * them in ResultsEx. FetchNotelist adds filters to a note query. It counts every match, then, if
 * paging arguments are given, checks the sort fields with IsNoteSortFields and wraps the query for
 * paging before mapping rows to NoteInfo. FetchPatrolStationList and FetchPatrolMenList each union
 * three queries over patrol tasks and two third-party construction tables to collect distinct
 * names. FetchNotelist reports errors through status code "1004", while the two list methods throw
 * to their caller.
 */
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    ///<summary>
    ///处理巡线日志数据的类
    ///</summary>
    public partial class MyPlan
    {
        #region 查询
        ///<summary>
        ///查询出指定条件下的所有巡线日志
        ///</summary>
        public static ResultsEx<NoteInfo> FetchNotelist(int pageIndex, int pageSize, string sortFields, string direction, string station, string userName, string dateFrom, string dateTo)
        {
            ResultsEx<NoteInfo> results = new ResultsEx<NoteInfo>();
            // The page index is set before the try block, so it is returned even when the query
            // fails.
            results.currentPageIndex = pageIndex;
            try
            {
                int totalRecords = 0;
                string errMsg = "";

                // distinct is needed because the joins through FLOW_USER_ROLE and FLOW_GROUPS
                // repeat a note for each matching role of its user.
                string sql = @"select distinct
                   notes.ID, 
                   notes.UserID,
                   users.名称 as UserName,
                   notes.NoteTime,
                   notes.Detail,
                   notes.Remark
                   from CIV_PATROL_NOTE notes 
                   join FLOW_USERS users on notes.UserID=users.用户ID 
                   join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                   join FLOW_GROUPS groups on groups.机构ID = roles.机构ID       
                   where groups.类型 = 2  ";

                if (!string.IsNullOrEmpty(station))
                {
                    // Station is a substring match. Single quotes are doubled so the value stays
                    // inside the SQL string literal.
                    sql += " and groups.名称 like '%" + station.Replace("'", "''") + "%'";
                }

                if (!string.IsNullOrEmpty(userName))
                {
                    // User name must match exactly, unlike station.
                    sql += " and users.名称 = '" + userName.Replace("'", "''") + "'";
                }

                //时间段查询
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    // dateFrom is passed through as text and compared inclusively, so the database
                    // decides how to read it.
                    sql += string.Format(" and notes.NoteTime >= '{0}'", dateFrom.Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    try
                    {
                        // A dateTo that cannot be parsed throws here and is caught below, so the
                        // end bound is silently dropped. Any time of day in dateTo is kept when
                        // the day is added. DT.ToString() uses the current culture's format.
                        DateTime DT = Convert.ToDateTime(dateTo);
                        DT = DT.AddDays(1);//加上一天，用小于、而不是小于等于
                        sql += string.Format(" and notes.NoteTime < '{0}'", DT.ToString());
                    }
                    catch (Exception) { }
                }
                // The count runs on the unpaged, unsorted query, so totalRcdNum is the number of
                // all matches, not of one page. The errMsg from the count is not checked and is
                // replaced by the later query.
                totalRecords = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
                results.totalRcdNum = totalRecords;

                //排序
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // Sort fields are inserted into SQL, so they are checked first. A rejected
                    // value becomes status "1004" through the catch below.
                    if (!IsNoteSortFields(sortFields)) { throw new Exception("排序字段无效"); }
                    // m and n are one page apart. For example, pageSize 10 and pageIndex 3 give m
                    // = 21 and n = 31. If pageIndex, pageSize or sortFields is missing, every row
                    // is returned without an explicit order.
                    int m = (pageSize * (pageIndex - 1)) + 1;
                    int n = (pageSize * pageIndex) + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, m, n, direction == "desc");
                }

                //查询
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // Any non-empty errMsg counts as failure, even when a table came back.
                if (null == dt || !"".Equals(errMsg)) { throw new Exception("查询失败"); }

                List<NoteInfo> infoList = new List<NoteInfo>();
                foreach (DataRow row in dt.Rows)
                {
                    NoteInfo info = new NoteInfo();

                    int ID = 0;
                    // An ID that does not parse, including a DBNull whose text is empty, leaves 0.
                    int.TryParse(row["ID"].ToString(), out ID);
                    info.ID = ID;

                    int UserID = 0;
                    int.TryParse(row["UserID"].ToString(), out UserID);
                    info.UserID = UserID;

                    info.UserName = row["UserName"].ToString();
                    info.Detail = row["Detail"].ToString();
                    info.Remark = row["Remark"].ToString();
                    // NoteTime is kept as the provider's string form of the value, not as a
                    // DateTime.
                    info.NoteTime = row["NoteTime"].ToString();

                    infoList.Add(info);
                }

                results.getMe = infoList;
            }
            catch (Exception ex)
            {
                // On failure getMe is left unset and only the status and message are filled.
                results.say.statusCode = "1004";
                results.say.errMsg = ex.Message;
            }

            return results;
        }

        /// <summary>
        /// The names are the output column aliases of the note query, so sorting may use either an
        /// alias or notes./users. with a column name.
        /// </summary>
        private static readonly string[] NoteSortColumns = { "ID", "UserID", "UserName", "NoteTime", "Detail", "Remark" };

        /// <summary>
        /// Splits sortFields on commas. An optional prefix before the last dot must be notes or
        /// users, and the column must appear in NoteSortColumns, ignoring case. "notes.NoteTime,
        /// username" passes. "groups.名称", "NoteTime desc" and an empty part all fail, so direction
        /// must come through its own argument.
        /// </summary>
        private static bool IsNoteSortFields(string sortFields)
        {
            foreach (string part in sortFields.Split(','))
            {
                string field = part.Trim();
                int dot = field.LastIndexOf('.');
                string alias = dot >= 0 ? field.Substring(0, dot) : null;
                string column = dot >= 0 ? field.Substring(dot + 1) : field;
                if (alias != null && alias != "notes" && alias != "users") return false;
                if (!NoteSortColumns.Contains(column, StringComparer.OrdinalIgnoreCase)) return false;
            }
            return true;
        }
        #endregion
        #region 巡线统计  修改为项目通用，项目相关放到数据字典调用


        ///<summary>
        ///查询巡检站点列表
        ///</summary>
        public static ResultsEx<string> FetchPatrolStationList()
        {
            ResultsEx<string> results = new ResultsEx<string>();
            // There is no try block, so query errors reach the caller as exceptions. In SQL Server
            // LIKE, '[_]' matches a literal underscore, so only group names starting with 站点_ are
            // kept. Task user names are matched as ',name,' inside UserNames, which relies on that
            // column wrapping each name in commas.
            string errMsg = "";

            //巡检任务中的站点
            string sql1 = @"select distinct groups.名称 from CIV_PATROL_TASK task
                           join FLOW_USERS users on task.UserNames like '%,' + users.名称 + ',%'
                           join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                           join FLOW_GROUPS groups on roles.机构ID = groups.机构ID
                           where task.UserNames != '' and task.IsExist =1
                           and groups.类型 = 2  and groups.名称 like '站点[_]%'";
            string cond = "巡检任务统计不显示站点_全部";
            // A data dictionary value of exactly "1" adds the exclusion of the 站点_全部 group to all
            // three queries. Any other value, including empty, keeps it.
            string val = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue(cond);
            if (val == "1")
            {
                sql1 = sql1 + " and groups.名称 != '站点_全部' ";
            }
            //第三方施工事件表中的站点
            string sql2 = @"select distinct groups.名称 from 第三方施工事件表 t
                           join FLOW_USERS users on t.上报人名称 = users.名称
                           join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                           join FLOW_GROUPS groups on roles.机构ID = groups.机构ID
                           where t.上报人名称 is not null and t.上报时间 is not null 
                           and groups.类型 = 2  and groups.名称 like '站点[_]%'";
            if (val == "1")
            {
                sql2 = sql2 + " and groups.名称 != '站点_全部' ";
            }
            //第三方施工监管表中的站点
            string sql3 = @"select distinct groups.名称 from 第三方施工监管表 t 
                            join FLOW_USERS users on t.上报人 = users.名称
                            join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID              
                            join FLOW_GROUPS groups on roles.机构ID = groups.机构ID         
                            where t.上报人 is not null and t.上报时间 is not null    
                            and groups.类型 = 2  and groups.名称 like '站点[_]%'";
            if (val == "1")
            {
                sql3 = sql3 + " and groups.名称 != '站点_全部' ";
            }
            // union also removes names that appear in more than one of the three sources.
            string sql = string.Format("{0} union {1} union {2}", sql1, sql2, sql3);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (null == dt || "" != errMsg)
            {
                // If dt is null with an empty errMsg, the exception carries an empty message.
                throw new Exception(errMsg);
            }

            List<string> list = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                // A union takes its column name from the first select, so every row is read as 名称.
                list.Add(row["名称"].ToString());
            }

            results.getMe = list;
            return results;
        }

        ///<summary>
        ///查询巡检人员列表,如果传入站点名称则查该站点下的人员
        ///</summary>
        public static ResultsEx<string> FetchPatrolMenList(string stationName)
        {
            // As in FetchPatrolStationList, there is no try block and errors propagate as
            // exceptions.
            ResultsEx<string> results = new ResultsEx<string>();
            string errMsg = "";

            //巡检任务中的巡检员
            string sql1 = @"select distinct users.名称 as 巡线员
                           from CIV_PATROL_TASK task
                           join FLOW_USERS users on task.UserNames like '%,' + users.名称 + ',%'
                           join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                           join FLOW_GROUPS groups on roles.机构ID = groups.机构ID
                           where task.UserNames != '' and task.IsExist =1
                           and groups.类型 = 2";
            // The station name fills {0} twice. It requires the user's group to be that station
            // and the task's Station list to contain it as a comma-wrapped entry.
            if (!string.IsNullOrWhiteSpace(stationName))
                sql1 += string.Format(" and groups.名称 = '{0}' and task.Station like '%,{0},%'", stationName.Replace("'", "''"));

            //第三方施工事件表中的上报人
            string sql2 = @"select distinct t.上报人名称 as 巡线员
                             from 第三方施工事件表 t left join FLOW_USERS users on t.上报人名称 = users.名称
                             left join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID              
                             join FLOW_GROUPS groups on roles.机构ID = groups.机构ID         
                             where t.上报人名称 is not null and t.上报时间 is not null    
                             and groups.类型 = 2";
            // For both construction tables the station filter only checks the reporter's group,
            // because these tables are not matched against a station column.
            if (!string.IsNullOrWhiteSpace(stationName))
                sql2 = sql2 + " and groups.名称 = '" + stationName.Replace("'", "''") + "'";
            //第三方施工监管表中的上报人
            string sql3 = @"select distinct t.上报人 as 巡线员
                             from 第三方施工监管表 t left join FLOW_USERS users on t.上报人 = users.名称
                             left join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID              
                             join FLOW_GROUPS groups on roles.机构ID = groups.机构ID         
                             where t.上报人 is not null and t.上报时间 is not null    
                             and groups.类型 = 2";
            if (!string.IsNullOrWhiteSpace(stationName))
                sql3 = sql3 + " and groups.名称 = '" + stationName.Replace("'", "''") + "'";
            // The alias 巡线员 is shared by all three selects, so the union yields one distinct
            // column of names.
            string sql = string.Format("{0} union {1} union {2}", sql1, sql2, sql3);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (null == dt || "" != errMsg)
            {
                throw new Exception(errMsg);
            }
            List<string> list = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                // Reporter names from the construction tables are taken as stored, so a name is
                // listed once even if it comes from several sources.
                list.Add(row["巡线员"].ToString());
            }
            results.getMe = list;

            return results;
        }
        #endregion
    }
}
