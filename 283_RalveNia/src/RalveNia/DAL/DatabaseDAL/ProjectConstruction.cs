/*
 * Reads and writes project construction records in the business database: monthly pipe-laying
 * progress, planned quantities and budgets, patrol, construction and supervision logs, and paged
 * lists of projects that have such logs. Every query is built as SQL text, with caller values
 * passed through SqlText, then run on DatabaseHelper.BusinessDBInstance, and each result row is
 * copied field by field into a model object. GetConstructionsByND calls caculateCOMPLETELENGTH
 * once per row, and that method uses MakeDate, so each month's running total is recomputed from
 * the table. The three paged list methods share one path: wrap a join, append filters, count,
 * optionally page, then translate type and state codes through the workflow data dictionary. The
 * class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Security.Cryptography;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.Model;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using Peldavia.MapGISCitySvr.Lawer;
using MelveTec.Communication.Model;
using MelveTec.Communication.DAOFactory;
namespace RalveNia.DAL.DatabaseDAL
{
    // The dictionary entries that WorkFlowSupport.getDataDict gives.
    using DataDict = CityWorkFlow.Entity.DataDict;

    /// <summary>
    /// Implements IProjectConstruction with no fields, so every method depends only on its
    /// arguments and the database contents.
    /// </summary>
    public class ProjectConstruction : IProjectConstruction
    {
        /// <summary>
        /// Prepares a value for a quoted SQL literal by doubling each single quote, so O'Neil
        /// becomes O''Neil. Null stays null, and string.Format writes a null argument as empty
        /// text, so the literal becomes ''.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
        /// <summary>
        /// Returns every monthly completion row of one project, ordered by year, then month, then
        /// pipe diameter, each descending. Each row triggers one more query for its running total,
        /// so n rows cost n+1 queries.
        /// </summary>
        public List<MonthConstruction> GetConstructionsByND(string projectnum)
        {
            //获取projectnum对应的年度完成情况列表
            string strSql = string.Format("select * from PROJECTAMFINIMONTH where PROJECTNUM = '{0}' order by YEAR DESC, MONTH DESC, PIPEDIAMETER DESC", SqlText(projectnum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            List<MonthConstruction> constructionList = new List<MonthConstruction>();
            foreach (DataRow dr in dt.Rows)
            {
                MonthConstruction mc = new MonthConstruction();
                // ID goes through its text form, so a NULL ID becomes empty text and
                // Convert.ToInt32 throws FormatException.
                mc.ID = Convert.ToInt32(dr["ID"].ToString());
                mc.PROJECTNAME = dr["PROJECTNAME"].ToString();
                mc.PROJECTNUM = dr["PROJECTNUM"].ToString();
                mc.YEAR = dr["YEAR"].ToString();
                mc.MONTH = dr["MONTH"].ToString();
                mc.PIPEDIAMETER = dr["PIPEDIAMETER"].ToString();
                mc.PIPELENGTH = dr["PIPELENGTH"].ToString();
                mc.CURRENCY = dr["CURRENCY"].ToString();
                mc.MTHCOMPLETELENGTH = dr["MTHCOMPLETELENGTH"].ToString();
                mc.REMARK = dr["REMARK"].ToString();
                mc.MATERIAL = dr["MATERIAL"].ToString();
                // The stored COMPLETELENGTH column is not read here. The value is recomputed from
                // the month rows, so it follows the current MTHCOMPLETELENGTH values even after
                // EditMonthConstruction changes an earlier month.
                mc.COMPLETELENGTH = caculateCOMPLETELENGTH(mc.PROJECTNUM,mc.MATERIAL,mc.PIPEDIAMETER,mc.YEAR,mc.MONTH);
                constructionList.Add(mc);
            }
            return constructionList;
        }
        /// <summary>
        /// Builds day 1 of the given month. For example, year "2000" and month "3" give the first
        /// day of month 3. Text that is not a number throws FormatException, and a month outside 1
        /// to 12 throws ArgumentOutOfRangeException.
        /// </summary>
        public DateTime MakeDate(string year, string month)
        {
            DateTime dt = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), 1);
            return dt;
        }
        /// <summary>
        /// Sums MTHCOMPLETELENGTH over all rows with the same project, material and pipe diameter
        /// whose month is not later than the given year and month. The total is formatted with N2
        /// in the current culture. For example, earlier months of 120.5 and 80 give "200.50". The
        /// result is empty text when no row has that project, material and diameter.
        /// </summary>
        public string caculateCOMPLETELENGTH(string projectNum,string material,string pipediameter,string year,string month)
        {
            string COMPLETELENGTH = "";
            string strSql = string.Format("select * from PROJECTAMFINIMONTH where PROJECTNUM = '{0}' and MATERIAL = '{1}' and PIPEDIAMETER = '{2}' ", SqlText(projectNum), SqlText(material), SqlText(pipediameter));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            if (dt.Rows.Count > 0)
            {
                // Rows are compared by the first day of their month, so the day inside a month
                // never matters and the given month itself is included.
                DateTime thisDate = MakeDate(year,month);
                // Field<T> requires Year to be a string column, Month an int column and
                // MTHCOMPLETELENGTH a double column. A NULL Month or MTHCOMPLETELENGTH makes Field
                // throw, and a NULL Year makes the ToString call throw.
                var dc = from t in dt.AsEnumerable()
                         where MakeDate(t.Field<string>("Year").ToString(), t.Field<int>("Month").ToString()) <= thisDate
                         select new
                         {
                             MTHCOMPLETELENGTH = t.Field<double>("MTHCOMPLETELENGTH")
                         };
                decimal COM = 0;
                foreach (var p in dc)
                {
                    // Each double is passed through its shortest text form into decimal, and the
                    // total is kept in decimal. For example, 0.1 and 0.2 add to 0.3 rather than to
                    // the binary sum of the two doubles.
                    decimal COMPLETELENGTH_MTH = Convert.ToDecimal(p.MTHCOMPLETELENGTH.ToString());
                    COM += COMPLETELENGTH_MTH;
                }
                COMPLETELENGTH = COM.ToString("N2");

            }
            return COMPLETELENGTH;
        }
        public int InsertMonthConstruction(WorkAmountMonth mc)
        {
            // Writes every value, numbers included, as a quoted literal. The ID column is not
            // listed, so its value comes from the database. COMPLETELENGTH is stored as given,
            // even though GetConstructionsByND recomputes it when reading.
            string strSql = string.Format("insert into PROJECTAMFINIMONTH (PROJECTNAME,PROJECTNUM,YEAR,MONTH,PIPEDIAMETER,PIPELENGTH,CURRENCY,COMPLETELENGTH,MTHCOMPLETELENGTH,REMARK,MATERIAL) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')", SqlText(mc.PROJECTNAME), SqlText(mc.PROJECTNUM), SqlText(mc.YEAR), SqlText(mc.MONTH), SqlText(mc.PIPEDIAMETER)
                , SqlText(mc.PIPELENGTH), SqlText(mc.CURRENCY), SqlText(mc.COMPLETELENGTH), SqlText(mc.MTHCOMPLETELENGTH), SqlText(mc.REMARK), SqlText(mc.MATERIAL));
            int effect = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
            return effect;
        }
        public int EditMonthConstruction(WorkAmountMonth mc)
        {
            // Changes only the monthly length, currency and remark of the row whose id equals
            // mc.ID; that id is written unquoted as a number. Project, year, month, diameter and
            // material stay fixed, so the row stays in the same running-total group.
            string strSql = string.Format("update PROJECTAMFINIMONTH set MTHCOMPLETELENGTH = '{0}', CURRENCY = '{1}', REMARK = '{2}' where id = {3} ", SqlText(mc.MTHCOMPLETELENGTH), SqlText(mc.CURRENCY)
                , SqlText(mc.REMARK), mc.ID);
            int effect = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
            return effect;
        }
        //获取projectnum对应的年度计划
        public List<MonthDesign> GetMonthDesigns(string projectnum)
        {
            // Takes the project name from base info by joining on project number, so a plan row
            // whose project has no base info is not returned. Distinct collapses the duplicates
            // that several base info rows for one project would produce. PROJECTNAME is selected
            // but is not copied into MonthDesign.
            string strSql = string.Format("select distinct s1.ID,s2.PROJECTNAME,s1.PROJECTNUM,s1.PIPEDIAMETER,s1.PIPELENGTH,s1.PiPECHANGELENGTH,s1.BUDGET from  PROJECTAMOUNT s1,projectbaseinfo s2 where s1.projectnum = '{0}' and s1.projectnum = s2.projectnum", SqlText(projectnum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            List<MonthDesign> designsList = new List<MonthDesign>();
            foreach (DataRow dr in dt.Rows)
            {
                MonthDesign mc = new MonthDesign();
                mc.id = Convert.ToInt32(dr["ID"]);
                mc.PROJECTNUM = dr["PROJECTNUM"].ToString();
                mc.PIPEDIAMETER = dr["PIPEDIAMETER"].ToString();
                // Convert.ToSingle throws InvalidCastException on a NULL length. BUDGET is parsed
                // from text with float.Parse in the current culture, so a NULL budget becomes
                // empty text and throws FormatException.
                mc.PIPELENGTH = Convert.ToSingle(dr["PIPELENGTH"]);
                mc.PIPECHANGELENGTH = Convert.ToSingle(dr["PIPECHANGELENGTH"]);
                mc.BUDGET = float.Parse(dr["BUDGET"].ToString());
                designsList.Add(mc);
            }
            return designsList;
        }
        //获取巡查日志
        public List<ProjectPatrol> GetProjectPatrols(string projectnum, int isMonth, string fromDate, string endDate)
        {
            // When isMonth is 1, the caller's range is replaced by the first day of the current
            // month through today. For example, on day 17, fromDate moves back 16 days.
            if (isMonth == 1)
            {
                fromDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddDays(-DateTime.Now.Day + 1));
                endDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now);
            }
            // The left joins keep patrols whose project has no chart info, or whose owner has no
            // user row. In that case 名称 is NULL and PROJECTPRINCIPAL becomes empty. A project with
            // several chart info rows repeats each patrol once per row.
            string strSql = string.Format(@"select mainT.*,b.名称 from PROJECTPATROL mainT
                                            left join DESIGNDCHARTINFO a on mainT.PROJECTNUM=a.PROJECTNUM
                                            left join FLOW_USERS b on a.[OWNER]=b.用户ID where mainT.PROJECTNUM = '{0}' ", SqlText(projectnum));
            // The range is applied only when both ends are given. The lower bound is strict and
            // uses the caller's text, so a patrol exactly at midnight of fromDate is left out.
            if (!string.IsNullOrEmpty(fromDate) && !string.IsNullOrEmpty(endDate))
            {
                strSql += string.Format(" and mainT.CHECKDATE > '{0}' ", SqlText(fromDate));
                DateTime dt;
                // The upper bound is midnight after endDate, so all of endDate is included; an
                // endDate of day 5 gives CHECKDATE before day 6. The DateTime is written in its
                // default current-culture text form. If endDate does not parse, only the lower
                // bound applies.
                if (DateTime.TryParse(endDate.Trim(), out dt))
                    strSql += string.Format(" and mainT.CHECKDATE < '{0}'", dt + TimeSpan.FromDays(1));
            }
            strSql += " order by mainT.CHECKDATE desc";
            DataTable dt2 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            List<ProjectPatrol> patrolsList = new List<ProjectPatrol>();
            foreach (DataRow dr in dt2.Rows)
            {
                ProjectPatrol pp = new ProjectPatrol();
                pp.id = Convert.ToInt32(dr["ID"]);
                pp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                pp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                // CHECKDATE is read as text, parsed, and rewritten as 24-hour yyyy-MM-dd HH:mm:ss.
                // A NULL value becomes empty text, and Convert.ToDateTime then throws
                // FormatException.
                pp.CHECKDATE = Convert.ToDateTime(dr["CHECKDATE"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                pp.SCENEDETAIL = dr["SCENEDETAIL"].ToString();
                pp.COOR = dr["COOR"].ToString();
                pp.WEATHER = dr["WEATHER"].ToString();
                pp.SCENEPHOTOS = dr["SCENEPHOTOS"].ToString();
                pp.REMARK = dr["REMARK"].ToString();
                // A NULL CHECKID makes Convert.ToInt32 throw InvalidCastException.
                pp.CHECKID = Convert.ToInt32(dr["CHECKID"]);
                pp.CHECKNAME = dr["CHECKNAME"].ToString();
                pp.CHECKDEPT = dr["CHECKDEPT"].ToString();
                pp.CHECKROLE = dr["CHECKROLE"].ToString();
                pp.ISNOTIFY = dr["ISNOTIFY"].ToString();
                // 名称 comes from the left-joined user row, so the NULL check covers patrols without
                // a matching owner.
                pp.PROJECTPRINCIPAL = Convert.IsDBNull(dr["名称"]) ? "" : Convert.ToString(dr["名称"]);
                patrolsList.Add(pp);
            }
            return patrolsList;
        }

        /// <summary>
        /// 获取已巡查工程
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="projectState"></param>
        /// <param name="projectType"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <returns></returns>
        public List<PatrolledProject> GetPatrolledProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize,
            int pageIndex, string sortFields, string direction, out int totalNum)
        {
            // The out value is set first, so it is assigned on every return path, including the
            // null return after the query.
            totalNum = 0;
            // Inner joins keep only projects that have a patrol, a doing case, a start record and
            // a matching construction group. Distinct removes the repeats that several patrols or
            // cases per project would produce.
            string strSql = @"select distinct p.ID,p.PROJECTNUM,p.PROJECTNAME,p.ProjectState,p.TypeID,PROJECTADDRESS,EMPLOYER,SPONSORDEPT,SPONSORNAME,SPONSORTIME,REGISTERTIME,WORKSTARTDATE,s.CONSUNIT,s.PLANWORKDATE,g.名称
                                    from PROJECTBASEINFO p ,flowdoingcase f,PROJECTPATROL pa,PROJECTSTART s,FLOW_GROUPS g
                                    where p.projectnum=pa.projectnum and p.casenum = f.案件编号 and p.projectnum is not null
                                    and p.projectnum=s.projectnum and g.编码 = s.CONSUNIT";
            // Wrapping the join as a derived table with where 1=1 lets every filter be appended as
            // " and ..." and lets the filters name inner columns without table aliases.
            strSql = string.Format("select * from ({0}) t where 1=1", strSql);
            // Name and number match anywhere in the column through like '%...%'; state and type
            // must match exactly. Each filter is added only when its argument is non-empty;
            // whitespace counts as a value.
            if (!string.IsNullOrEmpty(projectName))
            {
                strSql += " and PROJECTNAME like '%" + SqlText(projectName) + "%'";
            }
            if (!string.IsNullOrEmpty(projectNum))
            {
                strSql += " and PROJECTNUM like '%" + SqlText(projectNum) + "%'";
            }
            if (!string.IsNullOrEmpty(projectState))
            {
                strSql += " and PROJECTSTATE = '" + SqlText(projectState) + "'";
            }
            if (!string.IsNullOrEmpty(projectType))
            {
                strSql += " and TYPEID = '" + SqlText(projectType) + "'";
            }
            string strRet = "";
            // totalNum counts every filtered row before paging, so a caller can work out page
            // counts from it.
            totalNum = DatabaseHelper.BusinessDBInstance.GetRecordCount(strSql, ref strRet);
            // Paging is applied only when pageSize and the one-based pageIndex are positive and
            // sortFields is given. Otherwise all matching rows are returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For example, pageSize 20 and pageIndex 3 give startIndex 41 and endIndex 61.
                // Ordering is descending only when direction is exactly "desc", lower case.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.BusinessDBInstance.Oper.GetPagedQuerySql2(strSql, sortFields, startIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            // A null table gives a null list. An empty table gives an empty list.
            if (dt == null)
                return null;
            // Both dictionaries are fetched once per call, not once per row. Each code is compared
            // as text with NODEVALUE, and an unmatched code leaves TYPEID or PROJECTSTATE at its
            // model default.
            List<DataDict> TypeList = WorkFlowSupport.getDataDict("工程类别");
            List<DataDict> StateList = WorkFlowSupport.getDataDict("工程状态");
            List<PatrolledProject> ppList = new List<PatrolledProject>();
            foreach (DataRow dr in dt.Rows)
            {
                PatrolledProject pp = new PatrolledProject();
                pp.ID = Convert.ToInt32(dr["ID"]);
                pp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                pp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                pp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                pp.EMPLOYER = dr["EMPLOYER"].ToString();
                pp.SPONSORNAME = dr["SPONSORNAME"].ToString();
                pp.SPONSORTIME = dr["SPONSORTIME"].ToString();
                pp.REGISTERTIME = dr["REGISTERTIME"].ToString();
                // WORKSTARTDATE is reformatted when it converts to a DateTime. A NULL or
                // unparsable value makes the conversion throw, and the catch keeps the raw text
                // instead; NULL becomes empty.
                try
                {
                    pp.WORKSTARTDATE = Convert.ToDateTime(dr["WORKSTARTDATE"]).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    pp.WORKSTARTDATE = dr["WORKSTARTDATE"].ToString();
                }
                pp.SPONSORDEPT = dr["SPONSORDEPT"].ToString();
                // CONSUNIT is filled with the group name from FLOW_GROUPS, not with the unit code
                // stored in PROJECTSTART.
                pp.CONSUNIT = dr["名称"].ToString();
                DataDict dic = TypeList.FirstOrDefault(k => k.NODEVALUE.ToString() == dr["TypeID"].ToString());
                if (dic != null)
                {
                    pp.TYPEID = dic.NODENAME;
                }
                dic = StateList.FirstOrDefault(k => k.NODEVALUE.ToString() == dr["ProjectState"].ToString());
                if (dic != null)
                {
                    pp.PROJECTSTATE = dic.NODENAME;
                }
                ppList.Add(pp);
            }
            return ppList;
        }

        /// <summary>
        /// Returns the construction log entries of one project, newest CONSDATE first. It applies
        /// the same month and date-range rules as GetProjectPatrols.
        /// </summary>
        public List<ProjectLog> GetProjectLogs(string projectnum, int isMonth, string fromDate, string endDate)
        {
            if (isMonth == 1)
            {
                fromDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddDays(-DateTime.Now.Day + 1));
                endDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now);
            }
            // No join is used here, so each log row appears once.
            string strSql = string.Format(@"select * from CONSTRUCTLOG c1 where PROJECTNUM = '{0}' ", SqlText(projectnum));
            if (!string.IsNullOrEmpty(fromDate) && !string.IsNullOrEmpty(endDate))
            {
                strSql += string.Format(" and CONSDATE > '{0}'", SqlText(fromDate));
                DateTime dt;
                if (DateTime.TryParse(endDate.Trim(), out dt))
                    strSql += string.Format(" and CONSDATE < '{0}'", dt + TimeSpan.FromDays(1));
            }
            strSql += " order by CONSDATE desc";
            DataTable dt2 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            List<ProjectLog> patrolsList = new List<ProjectLog>();
            foreach (DataRow dr in dt2.Rows)
            {
                ProjectLog pp = new ProjectLog();
                pp.id = Convert.ToInt32(dr["ID"]);
                pp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                pp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                // CONSDATE is converted without going through text first, so a NULL value throws
                // InvalidCastException.
                pp.CONSDATE = Convert.ToDateTime(dr["CONSDATE"]).ToString("yyyy-MM-dd HH:mm:ss");
                pp.CONSDETAIL = dr["CONSDETAIL"].ToString();
                pp.CONSPROGRESS = dr["CONSPROGRESS"].ToString();
                pp.CONSPROBLEM = dr["CONSPROBLEM"].ToString();
                pp.SCENEPHOTOS = dr["SCENEPHOTOS"].ToString();
                pp.WEATHER = dr["WEATHER"].ToString();
                pp.COOR = dr["COOR"].ToString();
                pp.TOPLAN = dr["TOPLAN"].ToString();
                pp.CHANGECONTENT = dr["CHANGECONTENT"].ToString();
                patrolsList.Add(pp);
            }
            return patrolsList;
        }
        /// <summary>
        /// Follows the same filter, count, page and dictionary steps as GetPatrolledProjects. A
        /// project qualifies through having a construction log instead of a patrol.
        /// </summary>
        public List<LoggedProject> GetLoggedProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize,
            int pageIndex, string sortFields, string direction,out int totalNum)
        {
            totalNum = 0;
            // Inner joins with CONSTRUCTLOG and distinct give one row per project that has at
            // least one log and the same start, case and group records.
            string strSql = @"select distinct p.ID,p.PROJECTNUM,p.PROJECTNAME,p.ProjectState,p.TypeID,PROJECTADDRESS,EMPLOYER,SPONSORDEPT,SPONSORNAME,SPONSORTIME,REGISTERTIME,WORKSTARTDATE,s.consunit,s.planworkdate,g.名称
                                from PROJECTBASEINFO p,flowdoingcase f,CONSTRUCTLOG c,PROJECTSTART s,FLOW_GROUPS g
                                where p.projectnum=c.projectnum and p.projectnum=s.projectnum and  p.casenum = f.案件编号 and p.projectnum is not null
                                and g.编码 = s.consunit";
            strSql = string.Format("select * from ({0}) t where 1=1",strSql);
            if (!string.IsNullOrEmpty(projectName))
            {
                strSql += " and PROJECTNAME like '%" + SqlText(projectName) + "%'";
            }
            if (!string.IsNullOrEmpty(projectNum))
            {
                strSql += " and PROJECTNUM like '%" + SqlText(projectNum) + "%'";
            }
            if (!string.IsNullOrEmpty(projectState))
            {
                strSql += " and PROJECTSTATE = '" + SqlText(projectState) + "'";
            }
            if (!string.IsNullOrEmpty(projectType))
            {
                strSql += " and TYPEID = '" + SqlText(projectType) + "'";
            }
            string strRet = "";
            totalNum = DatabaseHelper.BusinessDBInstance.GetRecordCount(strSql, ref strRet);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.BusinessDBInstance.Oper.GetPagedQuerySql2(strSql, sortFields, startIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            if (dt == null)
                return null;
            List<DataDict> TypeList = WorkFlowSupport.getDataDict("工程类别");
            List<DataDict> StateList = WorkFlowSupport.getDataDict("工程状态");
            List<LoggedProject> lpList = new List<LoggedProject>();
            foreach (DataRow dr in dt.Rows)
            {
                LoggedProject lp = new LoggedProject();
                lp.ID = Convert.ToInt32(dr["ID"]);
                lp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                lp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                lp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                lp.EMPLOYER = dr["EMPLOYER"].ToString();
                lp.SPONSORNAME = dr["SPONSORNAME"].ToString();
                lp.SPONSORDEPT = dr["SPONSORDEPT"].ToString();
                lp.SPONSORTIME = dr["SPONSORTIME"].ToString();
                // The group name, not the unit code, fills CONSUNIT.
                lp.CONSUNIT = dr["名称"].ToString();
                lp.REGISTERTIME = dr["REGISTERTIME"].ToString();
                try
                {
                    lp.WORKSTARTDATE = Convert.ToDateTime(dr["WORKSTARTDATE"]).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    lp.WORKSTARTDATE = dr["WORKSTARTDATE"].ToString();
                }
                DataDict dic = TypeList.FirstOrDefault(k => k.NODEVALUE.ToString() == dr["TypeID"].ToString());
                if (dic != null)
                {
                    lp.TYPEID = dic.NODENAME;
                }
                dic = StateList.FirstOrDefault(k => k.NODEVALUE.ToString() == dr["ProjectState"].ToString());
                if (dic != null)
                {
                    lp.PROJECTSTATE = dic.NODENAME;
                }
                lpList.Add(lp);
            }
            return lpList;
        }

        /// <summary>
        /// Builds the same four filters the paged list methods append, as text beginning with " and
        /// ", or empty text when all four are blank. Unlike those methods it also skips values that
        /// are only whitespace; for example, projectName " " adds nothing.
        /// </summary>
        public string ConditionJudge(string projectName, string projectNum, string projectState, string projectType)
        {
            string result = "";
            bool b1 = !string.IsNullOrWhiteSpace(projectName);
            bool b2 = !string.IsNullOrWhiteSpace(projectNum);
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                result += string.Format(" and PROJECTNAME like '%{0}%'", SqlText(projectName));
            }
            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                result += string.Format(" and PROJECTNUM like '%{0}%'", SqlText(projectNum));
            }
            if (!string.IsNullOrWhiteSpace(projectState))
            {
                result += string.Format(" and PROJECTSTATE = '{0}'", SqlText(projectState));
            }
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                result += string.Format(" and TYPEID = '{0}'", SqlText(projectType));
            }
            return result;
        }
        /// <summary>
        /// Lists every project that has a construction row, with its progress text, without
        /// filtering or paging. A project with several PROJECTCONSTRUCT rows appears once for each
        /// of them.
        /// </summary>
        public List<ProjectProgress> GetProjectProgresses()
        {
            string strSql = string.Format("select PROJECTCONSTRUCT.PROJECTNAME,PROJECTCONSTRUCT.PROJECTNUM,PROJECTBASEINFO.PROJECTADDRESS,PROJECTBASEINFO.EMPLOYER,PROJECTBASEINFO.SPONSORNAME,PROJECTBASEINFO.SPONSORTIME,PROJECTBASEINFO.REGISTERTIME,PROJECTBASEINFO.WORKSTARTDATE,PROJECTCONSTRUCT.PROJECTPROGRESS from PROJECTBASEINFO,PROJECTCONSTRUCT where PROJECTBASEINFO.PROJECTNUM = PROJECTCONSTRUCT.PROJECTNUM");
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            List<ProjectProgress> patrolsList = new List<ProjectProgress>();
            foreach (DataRow dr in dt.Rows)
            {
                ProjectProgress pp = new ProjectProgress();
                pp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                pp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                pp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                pp.EMPLOYER = dr["EMPLOYER"].ToString();
                pp.SPONSORNAME = dr["SPONSORNAME"].ToString();
                pp.SPONSORTIME = dr["SPONSORTIME"].ToString();
                pp.REGISTERTIME = dr["REGISTERTIME"].ToString();
                // WORKSTARTDATE keeps its raw text form here, while the paged lists reformat it.
                pp.WORKSTARTDATE = dr["WORKSTARTDATE"].ToString();
                pp.PROJECTPROGRESS = dr["PROJECTPROGRESS"].ToString();
                patrolsList.Add(pp);
            }
            return patrolsList;
        }

        /// <summary>
        /// Mapper.createInsertSqlStr receives "id", the model and the table name, and its text is
        /// run directly.
        /// </summary>
        public int InsertProjectConstructionAmount(MonthDesign mdesign)
        {
            DatabaseHelper dbHelper = DatabaseHelper.BusinessDBInstance;
            string strSql = Mapper.createInsertSqlStr("id", mdesign, "PROJECTAMOUNT");
            int effect = dbHelper.ExecuteNonQuery(strSql);
            return effect;
        }
        /// <summary>
        /// Maps each PROJECTAMOUNT row of the project through Mapper.ToEnity and returns an empty
        /// list when there are none. Unlike GetMonthDesigns, it does not join base info, so rows
        /// without base info are included.
        /// </summary>
        public List<MonthDesign> GetProjectConstructionAmount(string projectNum)
        {
            List<MonthDesign> mdList = new List<MonthDesign>();
            string strSql = string.Format("select * from PROJECTAMOUNT where projectNum='{0}'", SqlText(projectNum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                MonthDesign md = (MonthDesign)Mapper.ToEnity(dr, typeof(MonthDesign));
                mdList.Add(md);
            }
            return mdList;
        }
        public int UpdateProjectConstructionAmount(MonthDesign mdesign)
        {
            // The statement comes from Mapper.createUpdateSqlStr with "id" as its first argument
            // and empty text as its last.
            string strSql = Mapper.createUpdateSqlStr("id", mdesign, "PROJECTAMOUNT", "");
            int effect = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
            return effect;
        }
        public int DeleteProjectConstructionAmount(string id)
        {
            // The id is compared as a quoted literal, not as a number.
            string strSql = string.Format("delete from PROJECTAMOUNT where id='{0}'", SqlText(id));
            int effect = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
            return effect;
        }
        public int InsertProjectAmountBudget(MonthDesignBudget mothDesignBudget)
        {
            DatabaseHelper dbHelper = DatabaseHelper.BusinessDBInstance;
            // Uses the same Mapper insert builder as InsertProjectConstructionAmount, applied to
            // the budget table.
            string strSql = Mapper.createInsertSqlStr("id", mothDesignBudget, "PROJECTAMOUNTBUDGET");
            int effect = dbHelper.ExecuteNonQuery(strSql);
            return effect;
        }
        /// <summary>
        /// Works as an insert-or-update keyed on project number. It counts the budget rows for the
        /// project, inserts when there are none, and otherwise updates.
        /// </summary>
        public int UpdateProjectAmountBudget(MonthDesignBudget mothDesignBudget)
        {
            string info = "";
            DatabaseHelper dbHelper = DatabaseHelper.BusinessDBInstance;
            string strSql = string.Format("select * from PROJECTAMOUNTBUDGET where projectnum = '{0}'", SqlText(mothDesignBudget.projectNum));
            int num = dbHelper.GetRecordCount(strSql, ref info);
            if(num==0)
            {
                //insert
                strSql = Mapper.createInsertSqlStr("id", mothDesignBudget, "PROJECTAMOUNTBUDGET");
            }
            else
            {
                // For the update, "projectnum" goes to Mapper as its first argument and "id" as
                // its last, unlike UpdateProjectConstructionAmount.
                strSql = Mapper.createUpdateSqlStr("projectnum", mothDesignBudget, "PROJECTAMOUNTBUDGET", "id");
            }
            int effect = dbHelper.ExecuteNonQuery(strSql);
            return effect;
        }
        /// <summary>
        /// Returns the first budget row for the project, or null when there is none. The query has
        /// no ordering, so with several rows the database decides which one is first.
        /// </summary>
        public MonthDesignBudget GetProjectAmountBudget(string projectNum)
        {
            string strSql = string.Format("select * from PROJECTAMOUNTBUDGET where projectNum='{0}'", SqlText(projectNum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            if (dt.Rows.Count > 0)
            {
                return (MonthDesignBudget)Mapper.ToEnity(dt.Rows[0],typeof(MonthDesignBudget));
            }
            else
                return null;
        }

        /// <summary>
        /// Follows the same filter, count, page and dictionary steps as GetPatrolledProjects. A
        /// project qualifies through having a supervision log.
        /// </summary>
        public List<SupervisedProject> GetSupervisedProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            totalNum = 0;
            // Inner joins with SUPERVISELOG and distinct give one row per supervised project that
            // also has start, case and group records.
            string strSql = @"select distinct p.ID,p.PROJECTNUM,p.PROJECTNAME,p.PROJECTSTATE,p.TYPEID,PROJECTADDRESS,EMPLOYER,SPONSORDEPT,SPONSORNAME,SPONSORTIME,REGISTERTIME,WORKSTARTDATE,ps.CONSUNIT,ps.PLANWORKDATE,g.名称
                                    from PROJECTBASEINFO p ,flowdoingcase f,SUPERVISELOG s,PROJECTSTART ps,FLOW_GROUPS g
                                    where p.projectnum=s.projectnum and p.casenum = f.案件编号 and p.projectnum is not null
                                    and p.projectnum=ps.projectnum and g.编码 = ps.CONSUNIT";
            strSql = string.Format("select * from ({0}) t where 1=1", strSql);
            if (!string.IsNullOrEmpty(projectName))
            {
                strSql += " and PROJECTNAME like '%" + SqlText(projectName) + "%'";
            }
            if (!string.IsNullOrEmpty(projectNum))
            {
                strSql += " and PROJECTNUM like '%" + SqlText(projectNum) + "%'";
            }
            if (!string.IsNullOrEmpty(projectState))
            {
                strSql += " and PROJECTSTATE = '" + SqlText(projectState) + "'";
            }
            if (!string.IsNullOrEmpty(projectType))
            {
                strSql += " and TYPEID = '" + SqlText(projectType) + "'";
            }
            string strRet = "";
            totalNum = DatabaseHelper.BusinessDBInstance.GetRecordCount(strSql, ref strRet);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.BusinessDBInstance.Oper.GetPagedQuerySql2(strSql, sortFields, startIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            if (dt == null)
                return null;
            List<DataDict> TypeList = WorkFlowSupport.getDataDict("工程类别");
            List<DataDict> StateList = WorkFlowSupport.getDataDict("工程状态");
            List<SupervisedProject> ppList = new List<SupervisedProject>();
            foreach (DataRow dr in dt.Rows)
            {
                SupervisedProject pp = new SupervisedProject();
                pp.ID = Convert.ToInt32(dr["ID"]);
                pp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                pp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                pp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                pp.EMPLOYER = dr["EMPLOYER"].ToString();
                pp.SPONSORNAME = dr["SPONSORNAME"].ToString();
                pp.SPONSORDEPT = dr["SPONSORDEPT"].ToString();
                pp.SPONSORTIME = dr["SPONSORTIME"].ToString();
                pp.REGISTERTIME = dr["REGISTERTIME"].ToString();
                try
                {
                    pp.WORKSTARTDATE = Convert.ToDateTime(dr["WORKSTARTDATE"]).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    pp.WORKSTARTDATE = dr["WORKSTARTDATE"].ToString();
                }
                pp.CONSUNIT = dr["名称"].ToString();
                DataDict dic = TypeList.FirstOrDefault(k => k.NODEVALUE.ToString() == dr["TypeID"].ToString());
                if (dic != null)
                {
                    pp.TYPEID = dic.NODENAME;
                }
                dic = StateList.FirstOrDefault(k => k.NODEVALUE.ToString() == dr["ProjectState"].ToString());
                if (dic != null)
                {
                    pp.PROJECTSTATE = dic.NODENAME;
                }
                ppList.Add(pp);
            }
            return ppList;
        }

        /// <summary>
        /// Returns the supervision log entries of one project, newest SUPERVISEDATE first. It
        /// applies the same month and date-range rules as GetProjectPatrols.
        /// </summary>
        public List<ProjectSupervise> GetProjectSupervises(string projectnum, int isMonth, string fromDate, string endDate)
        {
            if (isMonth == 1)
            {
                fromDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddDays(-DateTime.Now.Day + 1));
                endDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now);
            }
            string strSql = string.Format(@"select * from SUPERVISELOG where PROJECTNUM = '{0}' ", SqlText(projectnum));
            if (!string.IsNullOrEmpty(fromDate) && !string.IsNullOrEmpty(endDate))
            {
                strSql += string.Format(" and SUPERVISEDATE > '{0}' ", SqlText(fromDate));
                DateTime dt;
                if (DateTime.TryParse(endDate.Trim(), out dt))
                    strSql += string.Format(" and SUPERVISEDATE < '{0}'", dt + TimeSpan.FromDays(1));
            }
            strSql += " order by SUPERVISEDATE desc";
            DataTable dt2 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            List<ProjectSupervise> patrolsList = new List<ProjectSupervise>();
            foreach (DataRow dr in dt2.Rows)
            {
                ProjectSupervise pp = new ProjectSupervise();
                pp.id = Convert.ToInt32(dr["ID"]);
                pp.PROJECTNAME = dr["PROJECTNAME"].ToString();
                pp.PROJECTNUM = dr["PROJECTNUM"].ToString();
                pp.CONSTRUCTINFO = dr["CONSTRUCTINFO"].ToString();
                pp.FINISHINFO = dr["FINISHINFO"].ToString();
                pp.TOPLAN = dr["TOPLAN"].ToString();
                pp.SCENEPHOTOS = dr["SCENEPHOTOS"].ToString();
                // SUPERVISEDATE is read as text and reformatted as 24-hour yyyy-MM-dd HH:mm:ss. A
                // NULL value becomes empty text and throws FormatException.
                pp.SUPERVISEDATE = Convert.ToDateTime(dr["SUPERVISEDATE"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                pp.COOR = dr["COOR"].ToString();
                pp.REMARK = dr["REMARK"].ToString();
                pp.CHANGECONTENT = dr["CHANGECONTENT"].ToString();
                patrolsList.Add(pp);
            }
            return patrolsList;
        }
    }
}
