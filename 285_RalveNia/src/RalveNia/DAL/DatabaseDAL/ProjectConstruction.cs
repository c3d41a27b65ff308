/*
 * Reads and writes project construction data by building SQL text, running it through
 * DatabaseHelper.BusinessDBInstance and copying each returned DataRow into a model object. The
 * data covers monthly completed work, designed work amounts and budgets, construction logs, patrol
 * records and supervision records. Text values placed inside quoted literals in the SQL built here
 * go through Escape, and so does the name/number search filter produced by ConditionJudge. Three
 * base queries held in fields list the projects that have log, patrol or supervision entries. The
 * ReturnXStr methods wrap those queries with the filter so GetPagingCount can count them, while
 * the paged GetXProjects methods wrap the same query and filter in ROW_NUMBER layers and accept
 * caller sort columns only after CheckSort passes them.
 */
using System;
using System.Data;
using RalveNia.DAL.DBUtility;
using System.Collections.Generic;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// Keeps no state between calls apart from the three public query strings; because they are
    /// mutable instance fields, changing one changes both the count query and the paged query for
    /// that kind of record.
    /// </summary>
    public class ProjectConstruction : IProjectConstruction
    {
         //日志管理，巡查管理·，监理管理共同的sql语句
        public string LogSql = "select distinct p.ID,p.PROJECTNUM,p.PROJECTNAME,PROJECTADDRESS,EMPLOYER,SPONSORNAME,SPONSORTIME,REGISTERTIME,WORKSTARTDATE \r\n                                from PROJECTBASEINFO p ,flowdoingcase f,CONSTRUCTLOG c\r\n                                where p.projectnum=c.projectnum and p.casenum = f.案件编号 and p.projectnum is not null";
        /// <summary>
        /// Same shape as LogSql but joined to PROJECTPATROL: distinct collapses the many patrol
        /// rows of one project into a single project row, and the join to flowdoingcase keeps only
        /// projects whose casenum appears there; the selected columns are exactly those in
        /// SortColumns apart from rows.
        /// </summary>
        public string PatrolSql = "select distinct p.ID,p.PROJECTNUM,p.PROJECTNAME,PROJECTADDRESS,EMPLOYER,SPONSORNAME,SPONSORTIME,REGISTERTIME,WORKSTARTDATE \r\n                                    from PROJECTBASEINFO p ,flowdoingcase f,PROJECTPATROL pa\r\n                                    where p.projectnum=pa.projectnum and p.casenum = f.案件编号 and p.projectnum is not null";
        /// <summary>
        /// Supervision counterpart of the two queries above, joined to SUPERVISELOG; a project with
        /// no supervision entry does not appear.
        /// </summary>
        public string SuperviseSql = "select distinct p.ID,p.PROJECTNUM,p.PROJECTNAME,PROJECTADDRESS,EMPLOYER,SPONSORNAME,SPONSORTIME,REGISTERTIME,WORKSTARTDATE \r\n                                    from PROJECTBASEINFO p ,flowdoingcase f,SUPERVISELOG s\r\n                                    where p.projectnum=s.projectnum and p.casenum = f.案件编号 and p.projectnum is not null";
        /// <summary>
        /// 转义sql字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string Escape(object value)
        {
            // Doubling each quote keeps the value inside one SQL literal, e.g. O'Neil becomes
            // O''Neil, and Convert.ToString turns a null value into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }
        /// <summary>
        /// Whitelist for sort columns that are spliced into ORDER BY text, compared without regard
        /// to case; rows is the ROW_NUMBER alias added by the paging query, so callers may sort by
        /// the original id numbering.
        /// </summary>
        private static readonly HashSet<string> SortColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "rows", "ID", "PROJECTNUM", "PROJECTNAME", "PROJECTADDRESS", "EMPLOYER", "SPONSORNAME", "SPONSORTIME", "REGISTERTIME", "WORKSTARTDATE"
        };
        /// <summary>
        /// Matches only the bare words asc or desc in any letter case; callers trim or split the
        /// text first, so surrounding spaces never reach here.
        /// </summary>
        private static bool IsSortDirection(string value)
        {
            return string.Equals(value, "asc", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "desc", StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 校验排序字段与排序方向
        /// </summary>
        private static void CheckSort(string sortFields, string direction)
        {
            // An empty or null direction is allowed and simply adds nothing after the last sort
            // field.
            string dir = (direction ?? "").Trim();
            if (dir.Length > 0 && !IsSortDirection(dir))
                throw new ArgumentException("direction");
            // A null or empty sortFields splits into one empty piece, which fails the parts.Length
            // check below, so at least one column is required; a trailing comma fails the same
            // way.
            foreach (string field in (sortFields ?? "").Split(','))
            {
                string[] parts = field.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Each piece is a column or a column plus asc/desc, e.g. "PROJECTNAME desc, ID"
                // passes while "ID; drop", "NAME" or "ID up" throw before any SQL runs.
                if (parts.Length == 0 || parts.Length > 2 || !SortColumns.Contains(parts[0]) || (parts.Length == 2 && !IsSortDirection(parts[1])))
                    throw new ArgumentException("sortFields");
            }
        }
        /// <summary>
        /// 获取sql的查询数量
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int GetPagingCount(string sql)
        {
            int count = 0;
            string rcmd = String.Format(sql);
            // The count is taken by loading every row of the query into memory and counting them,
            // so the cost grows with the full result, not with one page.
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            count = dt.Rows.Count;
            return count;
        }
        /// <summary>
        /// 返回包含筛选条件的bases语句
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public string ReturnLogStr(string projectName, string projectNum)
        {
            // The condition is applied to an outer query, where every selected column name is
            // unambiguous, so no table prefix is needed.
            string condition = ConditionJudge(projectName, projectNum);
            if (!string.IsNullOrWhiteSpace(condition))
            {
                // Wrapping the base query as derived table t lets the filter use bare column
                // names, e.g. name "pipe" gives select * from (LogSql) t where PROJECTNAME like
                // '%pipe%', which matches the filter used by GetLoggedProjects.
                return "select * from (" + LogSql + ") t where " + condition;
            }
            else
            {
                // With neither name nor number given, the unwrapped base query is returned, so the
                // count covers every logged project.
                return LogSql;
            }
        }
        /// <summary>
        /// Patrol counterpart of ReturnLogStr, built over PatrolSql with the same filter as
        /// GetPatrolledProjects.
        /// </summary>
        public string ReturnPatrolStr(string projectName, string projectNum)
        {
            string condition = ConditionJudge(projectName, projectNum);
            if (!string.IsNullOrWhiteSpace(condition))
            {
                return "select * from (" + PatrolSql + ") t where " + condition;
            }
            else
            {
                return PatrolSql;
            }
        }
        /// <summary>
        /// Supervision counterpart of ReturnLogStr, built over SuperviseSql with the same filter as
        /// GetSupervisedProjects.
        /// </summary>
        public string ReturnSuperviseStr(string projectName, string projectNum)
        {
            string condition = ConditionJudge(projectName, projectNum);
            if (!string.IsNullOrWhiteSpace(condition))
            {
                return "select * from (" + SuperviseSql + ") t where " + condition;
            }
            else
            {
                return SuperviseSql;
            }
        }
        /// <summary>
        /// 根据项目编号获取进度信息
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        public List<MonthConstruction> GetConstructionsByND(string projectnum)
        {
            // Newest year and month come first; the project number is escaped and quoted, so it is
            // compared as text.
            string cmd = string.Format("select * from PROJECTAMFINIMONTH where PROJECTNUM = '{0}' order by YEAR DESC,MONTH DESC", Escape(projectnum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(cmd);
            List<MonthConstruction> zbyr = new List<MonthConstruction>();
            MonthConstruction tmp;
            // Every column is copied with ToString, so a database null becomes an empty string
            // rather than an error.
            foreach (DataRow dr in dt.Rows)
            {
                tmp = new MonthConstruction();
                tmp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                tmp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                tmp.YEAR = dr["YEAR"].ToString();
                tmp.MONTH = dr["MONTH"].ToString();
                tmp.PIPEDIAMETER = dr["PIPEDIAMETER"].ToString();
                tmp.PIPELENGTH = dr["PIPELENGTH"].ToString();
                tmp.CURRENCY = dr["CURRENCY"].ToString();
                tmp.COMPLETELENGTH = dr["COMPLETELENGTH"].ToString();
                tmp.MTHCOMPLETELENGTH = dr["MTHCOMPLETELENGTH"].ToString();
                tmp.REMARK = dr["REMARK"].ToString();
                tmp.MATERIAL = dr["MATERIAL"].ToString();
                zbyr.Add(tmp);
            }
            return zbyr;
        }
        /// <summary>
        /// 插入完成工作量
        /// </summary>
        /// <param name="mc"></param>
        /// <returns></returns>
        public int InsertMonthConstruction(WorkAmountMonth mc)
        {
            // All eleven values, numeric ones included, are escaped and written as quoted strings;
            // the database must convert them to the column types.
            string cmd = string.Format("insert into PROJECTAMFINIMONTH (PROJECTNAME,PROJECTNUM,YEAR,MONTH,PIPEDIAMETER,PIPELENGTH,CURRENCY,COMPLETELENGTH,MTHCOMPLETELENGTH,REMARK,MATERIAL) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')",
            Escape(mc.PROJECTNAME),Escape(mc.PROJECTNUM),Escape(mc.YEAR),Escape(mc.MONTH),Escape(mc.PIPEDIAMETER),Escape(mc.PIPELENGTH),Escape(mc.CURRENCY),Escape(mc.COMPLETELENGTH),Escape(mc.MTHCOMPLETELENGTH),Escape(mc.REMARK),Escape(mc.MATERIAL));
            // Returns the affected-row count reported by ExecuteNonQuery.
            int rs = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(cmd);
            return rs;
        }
        /// <summary>
        /// 获取设计工作量
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        public List<MonthDesign> GetMonthDesigns(string projectnum)
        {
            // Joining projectbaseinfo means amount rows whose project number has no base-info
            // record are not returned; distinct removes repeats when the join matches more than
            // once.
            string cmd = string.Format("select distinct s1.ID,s2.PROJECTNAME,s1.PROJECTNUM,s1.PIPEDIAMETER,s1.PIPELENGTH,s1.PiPECHANGELENGTH,s1.BUDGET from  PROJECTAMOUNT s1,projectbaseinfo s2 where s1.projectnum = '{0}' and s1.projectnum = s2.projectnum", Escape(projectnum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(cmd);
            List<MonthDesign> monthDesigns = new List<MonthDesign>();
            MonthDesign tmp;
            foreach (DataRow dr in dt.Rows)
            {
                tmp = new MonthDesign();
                // Convert.ToInt32 and Convert.ToSingle throw on a database null, so a null ID,
                // PIPELENGTH or PIPECHANGELENGTH fails the whole call.
                tmp.id = Convert.ToInt32(dr["ID"]);
                tmp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                tmp.PIPEDIAMETER = dr["PIPEDIAMETER"].ToString();
                tmp.PIPELENGTH = Convert.ToSingle(dr["PIPELENGTH"]);
                tmp.PIPECHANGELENGTH = Convert.ToSingle(dr["PIPECHANGELENGTH"]);
                // BUDGET goes through text and float.Parse with the current culture; a null
                // becomes an empty string and float.Parse throws on it.
                tmp.BUDGET = float.Parse(dr["BUDGET"].ToString());
                monthDesigns.Add(tmp);
            }
            return monthDesigns;
        }
        /// <summary>
        /// 根据项目编号获取项目巡查数据
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        public List<ProjectPatrol> GetProjectPatrols(string projectnum)
        {
            // Returns the most recent check first; an empty list if the project has no patrol
            // rows.
            string cmd = string.Format("select * from PROJECTPATROL where PROJECTNUM = '{0}' order by CHECKDATE desc", Escape(projectnum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(cmd);
            List<ProjectPatrol> propats = new List<ProjectPatrol>();
            ProjectPatrol tpp;
            foreach (DataRow dr in dt.Rows)
            {
                tpp = new ProjectPatrol();
                tpp.id = Convert.ToInt32(dr["ID"]);
                tpp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                tpp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                // The date goes to text and back through Convert.ToDateTime, so parsing follows
                // the current culture, and a null CHECKDATE gives an empty string that throws a
                // FormatException.
                tpp.CHECKDATE = Convert.ToDateTime(dr["CHECKDATE"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                tpp.SCENEDETAIL = dr["SCENEDETAIL"].ToString();
                tpp.COOR = dr["COOR"].ToString();
                tpp.WEATHER = dr["WEATHER"].ToString();
                tpp.SCENEPHOTOS = dr["SCENEPHOTOS"].ToString();
                tpp.REMARK = dr["REMARK"].ToString();
                // CHECKID must be non-null and convertible to int, otherwise the conversion
                // throws.
                tpp.CHECKID = Convert.ToInt32(dr["CHECKID"]);
                tpp.CHECKNAME = dr["CHECKNAME"].ToString();
                tpp.CHECKDEPT = dr["CHECKDEPT"].ToString();
                tpp.CHECKROLE = dr["CHECKROLE"].ToString();
                tpp.ISNOTIFY = dr["ISNOTIFY"].ToString();
                propats.Add(tpp);
            }
            return propats;
        }
        /// <summary>
        /// 获取已巡查工程
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public List<PatrolledProject> GetPatrolledProjects(string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            string condition = ConditionJudge(projectName, projectNum);
            string cmd;
            // Three layers build a page: t is the filtered base query, t0 numbers it by id as
            // rows, then rn numbers it again in the caller's sort order, and the outer top/rn
            // filter cuts out one page.
            if (!string.IsNullOrWhiteSpace(condition))
            {
                // The inner query exposes only the selected columns, so the condition from
                // ConditionJudge is applied here without a table prefix; it filters the rows
                // before they are numbered, and pages follow the requested sort order.
                cmd = @"select top {0} * from ( select ROW_NUMBER() over(order by {2} {3}) as rn,* from ( select ROW_NUMBER() over(order by id) as rows,* from ("+PatrolSql+") t where "+ condition + ") t0) t1 where rn > {1} order by rn";
            }
            else
            {
                // The condition is empty in this branch, so appending it adds nothing and the base
                // query is paged unfiltered.
                cmd = @"select top {0} * from ( select ROW_NUMBER() over(order by {2} {3}) as rn,* from ( select ROW_NUMBER() over(order by id) as rows,* from (" + PatrolSql + ") t) t0) t1 where rn > {1}  " + condition + " order by rn";
            }
            // Validation runs before the sort text is formatted into the SQL, so a rejected column
            // or direction throws and no query is executed.
            CheckSort(sortFields, direction);
            // Placeholders are pageSize, row offset, sort fields and direction, e.g. pageSize 10,
            // pageIndex 3 gives offset 20 and returns rn 21 to 30; pageIndex 1 starts at offset 0.
            string rcmd = string.Format(cmd, pageSize, pageSize*(pageIndex-1) , sortFields, direction );
            // Rows arrive ordered by rn, and only the project columns are copied; rn and rows are
            // ignored.
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(rcmd);
  
            List<PatrolledProject> pps = new List<PatrolledProject>();
            PatrolledProject tpp;
            foreach (DataRow dr in dt.Rows)
            {
                tpp = new PatrolledProject();
                tpp.ID = Convert.ToInt32(dr["ID"]);
                tpp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                tpp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                tpp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                tpp.EMPLOYER = dr["EMPLOYER"].ToString();
                tpp.SPONSORNAME = dr["SPONSORNAME"].ToString();
                tpp.SPONSORTIME = dr["SPONSORTIME"].ToString();
                tpp.REGISTERTIME = dr["REGISTERTIME"].ToString();
                tpp.WORKSTARTDATE = dr["WORKSTARTDATE"].ToString();
                pps.Add(tpp);
               
            }
            return pps;
        }
        /// <summary>
        /// 获得项目日志
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        public List<ProjectLog> GetProjectLogs(string projectnum)
        {
            // Ordered by construction date, newest first, for one escaped project number.
            string cmd = string.Format("select * from CONSTRUCTLOG c1 where PROJECTNUM = '{0}' order by CONSDATE desc", Escape(projectnum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(cmd);
            List<ProjectLog> projectLogs = new List<ProjectLog>();
            ProjectLog tpl;
            foreach (DataRow dr in dt.Rows)
            {
                tpl = new ProjectLog();
                tpl.id = Convert.ToInt32(dr["ID"]);
                tpl.PROJECTNAME = dr["PROJECTNAME"].ToString();
                tpl.PROJECTNUM = dr["PROJECTNUM"].ToString();
                // Converted straight from the column value, with no text round trip; a null
                // CONSDATE throws.
                tpl.CONSDATE = Convert.ToDateTime(dr["CONSDATE"]).ToString("yyyy-MM-dd HH:mm:ss");
                tpl.CONSDETAIL = dr["CONSDETAIL"].ToString();
                tpl.CONSPROGRESS = dr["CONSPROGRESS"].ToString();
                tpl.CONSPROBLEM = dr["CONSPROBLEM"].ToString();
                tpl.SCENEPHOTOS = dr["SCENEPHOTOS"].ToString();
                tpl.WEATHER = dr["WEATHER"].ToString();
                tpl.COOR = dr["COOR"].ToString();
                tpl.TOPLAN = dr["TOPLAN"].ToString();
                projectLogs.Add(tpl);
            }
            return projectLogs;
        }
        /// <summary>
        /// 获取已录入工程
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public List<LoggedProject> GetLoggedProjects(string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            string condition = ConditionJudge(projectName, projectNum);
            string cmd;
            if (!string.IsNullOrWhiteSpace(condition))
            {
                // Same three-layer paging as GetPatrolledProjects, over LogSql instead of
                // PatrolSql.
                cmd = @"select top {0} * from ( select ROW_NUMBER() over(order by {2} {3}) as rn,* from ( select ROW_NUMBER() over(order by id) as rows,* from (" + LogSql + ") t where " + condition + ") t0) t1 where rn > {1} order by rn";
            }
            else
            {
                cmd = @"select top {0} * from ( select ROW_NUMBER() over(order by {2} {3}) as rn,* from ( select ROW_NUMBER() over(order by id) as rows,* from (" + LogSql + ") t) t0) t1 where rn > {1}  " + condition + " order by rn";
            }
            CheckSort(sortFields, direction);
            // Offset is pageSize times the zero-based page, e.g. pageSize 20, pageIndex 2 gives
            // rows with rn 21 to 40.
            string rcmd = string.Format(cmd, pageSize, pageSize * (pageIndex - 1), sortFields, direction);

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(rcmd);

            List<LoggedProject> lps = new List<LoggedProject>();
            LoggedProject tmp;
            foreach (DataRow dr in dt.Rows)
            {
                tmp = new LoggedProject();
                tmp.ID = Convert.ToInt32(dr["ID"]);
                tmp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                tmp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                tmp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                tmp.EMPLOYER = dr["EMPLOYER"].ToString();
                tmp.SPONSORNAME = dr["SPONSORNAME"].ToString();
                tmp.SPONSORTIME = dr["SPONSORTIME"].ToString();
                tmp.REGISTERTIME = dr["REGISTERTIME"].ToString();
                tmp.WORKSTARTDATE = dr["WORKSTARTDATE"].ToString();
                lps.Add(tmp);
            }
            return lps;
        }
        /// <summary>
        /// 判断条件
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public string ConditionJudge(string projectName, string projectNum)
        {
            string condition = "";
            // Whitespace-only input counts as absent, just like null or empty.
            bool pnexist = !string.IsNullOrWhiteSpace(projectName);
            bool pnuexist = !string.IsNullOrWhiteSpace(projectNum);


            if (pnexist && !pnuexist)
            {
                // Only quotes are escaped; % or _ typed by the user still act as LIKE wildcards.
                condition = string.Format("PROJECTNAME like '%{0}%'", Escape(projectName));
            }
            else if (!pnexist && pnuexist)
            {
                condition = string.Format("PROJECTNUM like '%{0}%'", Escape(projectNum));
            }
            else if (pnexist && pnuexist)
            {
                // Both given: both substrings must match, e.g. name "road" and number "A1" give
                // PROJECTNAME like '%road%' and PROJECTNUM like '%A1%'.
                condition = string.Format("PROJECTNAME like '%{0}%' and PROJECTNUM like '%{1}%'", Escape(projectName),Escape(projectNum));
            }
            else if (!pnexist && !pnuexist)
            {
                condition = "";
            }
            // Column names carry no table prefix, so the condition only works where the query
            // exposes PROJECTNAME and PROJECTNUM unambiguously, as the wrapped base queries do.
            return condition;

        }
        
        /// <summary>
        /// 获取进度统计
        /// </summary>
        /// <returns></returns>
        public List<ProjectProgress> GetProjectProgresses()
        {
            // Inner join: projects with no PROJECTCONSTRUCT row are left out; the whole list is
            // returned with no filter or paging.
            string cmd = String.Format("select PROJECTCONSTRUCT.PROJECTNAME,PROJECTCONSTRUCT.PROJECTNUM,PROJECTBASEINFO.PROJECTADDRESS,PROJECTBASEINFO.EMPLOYER,PROJECTBASEINFO.SPONSORNAME,PROJECTBASEINFO.SPONSORTIME,PROJECTBASEINFO.REGISTERTIME,PROJECTBASEINFO.WORKSTARTDATE,PROJECTCONSTRUCT.PROJECTPROGRESS from PROJECTBASEINFO,PROJECTCONSTRUCT where PROJECTBASEINFO.PROJECTNUM = PROJECTCONSTRUCT.PROJECTNUM");
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(cmd);
            List<ProjectProgress> pps = new List<ProjectProgress>();
            ProjectProgress pp;
            foreach (DataRow dr in dt.Rows)
            {
                pp = new ProjectProgress();
                pp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                pp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                pp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                pp.EMPLOYER = dr["EMPLOYER"].ToString();
                pp.SPONSORNAME = dr["SPONSORNAME"].ToString();
                pp.SPONSORTIME = dr["SPONSORTIME"].ToString();
                pp.REGISTERTIME = dr["REGISTERTIME"].ToString();
                pp.WORKSTARTDATE = dr["WORKSTARTDATE"].ToString();
                pp.PROJECTPROGRESS = dr["PROJECTPROGRESS"].ToString();
                pps.Add(pp);
            }
            return pps;
        }
        /// <summary>
        /// 施工工作量录入
        /// </summary>
        /// <param name="mdesign"></param>
        /// <returns></returns>
        public int InsertProjectConstructionAmount(MonthDesign mdesign)
        {
            DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
            // The insert text is produced by Mapper from the object and table name; the returned
            // count comes from ExecuteNonQuery.
            string insertCmdStr = Mapper.createInsertSqlStr("id", mdesign, "PROJECTAMOUNT");
            int exeCount = dh.ExecuteNonQuery(insertCmdStr);
            return exeCount;
        }
        /// <summary>
        /// 获取项目的工作量
        /// </summary>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public List<MonthDesign> GetProjectConstructionAmount(string projectNum)
        {
            List<MonthDesign> monthDesignList = new List<MonthDesign>();
            // Unlike GetMonthDesigns, this reads PROJECTAMOUNT alone, so rows are returned even
            // when no base-info record exists.
            string sqlcmd = string.Format("select * from PROJECTAMOUNT where projectNum='{0}'", Escape(projectNum));
            DataTable rsTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlcmd);
            for (int iRow = 0; iRow < rsTable.Rows.Count; iRow++)
            {
                DataRow dr = rsTable.Rows[iRow];
                // Each row is mapped to a MonthDesign by Mapper.ToEnity; an empty result yields an
                // empty list.
                MonthDesign thisMd = (MonthDesign)Mapper.ToEnity(dr, typeof(MonthDesign));
                monthDesignList.Add(thisMd);
            }
            return monthDesignList;
        }
        public int UpdateProjectConstructionAmount(MonthDesign mdesign)
        {
            // The update text is produced by Mapper from the object, key name and table name, and
            // the affected-row count is returned.
            string sqlStr = Mapper.createUpdateSqlStr("id", mdesign, "PROJECTAMOUNT", "");
            int exeCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr);
            return exeCount;
        }
        public int DeleteProjectConstructionAmount(string id)
        {
            // The id is escaped and compared as a quoted literal; a missing id deletes nothing and
            // returns 0.
            string sqlStr = string.Format("delete from PROJECTAMOUNT where id='{0}'", Escape(id));
            int exeCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr);
            return exeCount;
        }
        
        public int InsertProjectAmountBudget(MonthDesignBudget mothDesignBudget)
        {
            DatabaseHelper dh = DatabaseHelper.BusinessDBInstance;
            // Budget rows are written to PROJECTAMOUNTBUDGET through the same Mapper insert path
            // as construction amounts.
            string insertCmdStr = Mapper.createInsertSqlStr("id", mothDesignBudget, "PROJECTAMOUNTBUDGET");
            int exeCount = dh.ExecuteNonQuery(insertCmdStr);
            return exeCount;
        }

        public MonthDesignBudget GetProjectAmountBudget(string projectNum)
        {
            string beSelEctedSql = string.Format("select * from PROJECTAMOUNTBUDGET where projectNum='{0}'", Escape(projectNum));
            DataTable mdbTable = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(beSelEctedSql);
            // With no order by, only the first row the database returns is used if several exist;
            // no row gives null, so callers must check for it.
            if (mdbTable.Rows.Count > 0)
            {
                MonthDesignBudget mdb = (MonthDesignBudget)Mapper.ToEnity(mdbTable.Rows[0], typeof(MonthDesignBudget));
                return mdb;
            }
            return null;
             
        }
        /// <summary>
        /// 获取已监理工程
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public List<SupervisedProject> GetSupervisedProjects(string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            string condition = ConditionJudge(projectName, projectNum);
            string cmd;
            if (!string.IsNullOrWhiteSpace(condition))
            {
                // Same three-layer paging as GetPatrolledProjects, over SuperviseSql.
                cmd = @"select top {0} * from ( select ROW_NUMBER() over(order by {2} {3}) as rn,* from ( select ROW_NUMBER() over(order by id) as rows,* from (" + SuperviseSql + ") t where " + condition + ") t0) t1 where rn > {1} order by rn";
            }
            else
            {
                cmd = @"select top {0} * from ( select ROW_NUMBER() over(order by {2} {3}) as rn,* from ( select ROW_NUMBER() over(order by id) as rows,* from (" + SuperviseSql + ") t) t0) t1 where rn > {1}  " + condition + " order by rn";
            }
            CheckSort(sortFields, direction);
            // CheckSort above has already accepted the sort text; the offset follows pageSize
            // times the zero-based page.
            string rcmd = string.Format(cmd, pageSize, pageSize * (pageIndex - 1), sortFields, direction);
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(rcmd);

            List<SupervisedProject> sps = new List<SupervisedProject>();
            SupervisedProject tmp;
            foreach (DataRow dr in dt.Rows)
            {
                tmp = new SupervisedProject();
                tmp.ID = Convert.ToInt32(dr["ID"]);
                tmp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                tmp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                tmp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                tmp.EMPLOYER = dr["EMPLOYER"].ToString();
                tmp.SPONSORNAME = dr["SPONSORNAME"].ToString();
                tmp.SPONSORTIME = dr["SPONSORTIME"].ToString();
                tmp.REGISTERTIME = dr["REGISTERTIME"].ToString();
                tmp.WORKSTARTDATE = dr["WORKSTARTDATE"].ToString();
                sps.Add(tmp);

            }
            return sps;
        }
        /// <summary>
        /// 获取项目监理记录
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        public List<ProjectSupervise> GetProjectSupervises(string projectnum)
        {
            // Newest supervision entry first, for one escaped project number.
            string cmd = string.Format("select * from SUPERVISELOG where PROJECTNUM = '{0}' order by SUPERVISEDATE desc", Escape(projectnum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(cmd);
            List<ProjectSupervise> projectSupervises = new List<ProjectSupervise>();
            ProjectSupervise tmp;
            foreach (DataRow dr in dt.Rows)
            {
                tmp = new ProjectSupervise();
                tmp.id = Convert.ToInt32(dr["ID"]);
                tmp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                tmp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                tmp.CONSTRUCTINFO = dr["CONSTRUCTINFO"].ToString();
                tmp.FINISHINFO = dr["FINISHINFO"].ToString();
                tmp.TOPLAN = dr["TOPLAN"].ToString();
                tmp.SCENEPHOTOS = dr["SCENEPHOTOS"].ToString();
                // Like CHECKDATE, the date goes to text and back under the current culture, and a
                // null value throws.
                tmp.SUPERVISEDATE = Convert.ToDateTime(dr["SUPERVISEDATE"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                tmp.COOR = dr["COOR"].ToString();
                tmp.REMARK = dr["REMARK"].ToString();
                projectSupervises.Add(tmp);
            }
            return projectSupervises;
        }
    }
}
