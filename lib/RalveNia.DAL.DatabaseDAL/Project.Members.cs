using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// The members of 285's Project that 111's BLL calls and no part holds: project states, change
    /// records, the first acceptance report, project geometries, the design parties, the
    /// attendance box and the query of all projects.
    /// </summary>
    public partial class Project
    {
        private static DbParameter Param(string name, object value)
        {
            DbParameter p = DatabaseHelper.BusinessDBInstance.Oper.GetStringDbParameter(name, 4000);
            p.DbType = DbType.String;
            p.Value = value ?? DBNull.Value;
            return p;
        }

        private static string P(string name)
        {
            return DatabaseHelper.BusinessDBInstance.Oper.GetDbParameter(name);
        }

        private static DataTable Query(string sql, params DbParameter[] parameters)
        {
            DataSet ds = DatabaseHelper.BusinessDBInstance.ParameterExcuteDataSet(sql, parameters);
            return ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0];
        }

        private static int Execute(string sql, params DbParameter[] parameters)
        {
            return DatabaseHelper.BusinessDBInstance.ParameterExcuteNoQuery(sql, parameters.ToList(), CommandType.Text);
        }

        /// <summary>
        /// Puts the project of the case in the state (立项, 前期, 技术交底, 施工中, 初验, 归档).
        /// </summary>
        public int SetProjectState(string state, string caseNum)
        {
            return Execute("update PROJECTBASEINFO set PROJECTSTATE=" + P("state") + " where CASENUM=" + P("caseNum"), Param("state", state), Param("caseNum", caseNum));
        }

        /// <summary>
        /// Deletes the change record (PROJECTCHANGEINFORMATION) of the ID; returns the rows deleted.
        /// </summary>
        public int DeleteChangeInfo(string id)
        {
            return Execute("delete from PROJECTCHANGEINFORMATION where ID=" + P("id"), Param("id", id));
        }

        /// <summary>
        /// The users of the district management office (区县管理处) and of its departments, who own the design charts.
        /// </summary>
        public List<ConstructionUser> getDesignChartOwners()
        {
            List<ConstructionUser> list = new List<ConstructionUser>();
            DataTable dt = Query(@"select distinct u.用户ID,u.名称 from FLOW_USERS u,FLOW_USER_ROLE r,FLOW_GROUPS g
                where u.用户ID=r.用户ID and r.机构ID=g.机构ID and g.类型=1
                and (g.名称=" + P("office") + " or g.编码 like (select max(编码) from FLOW_GROUPS where 名称=" + P("office") + " and 类型=1 and 级别=1) + '-%') order by u.用户ID", Param("office", "区县管理处"));
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                    list.Add(new ConstructionUser { UserId = dr["用户ID"].ToString(), UserName = dr["名称"].ToString() });
            return list;
        }

        /// <summary>
        /// Adds the first acceptance report of a project (PROJECTFIRSTACCEPTREPORT); returns the rows added.
        /// </summary>
        public int insertProjectFirstAcceptanceReportInfo(ProjectFirstAcceptanceReportInfo info)
        {
            string sql = Mapper.createInsertSqlStr("id,caseNum,underTakeMans,operaMsg,currentTache", info, "PROJECTFIRSTACCEPTREPORT");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// The first acceptance report of the project, or null.
        /// </summary>
        public ProjectFirstAcceptanceReportInfo getProjectFirstAcceptanceReportInfo(string projectNum)
        {
            DataTable dt = Query("select * from PROJECTFIRSTACCEPTREPORT where PROJECTNUM=" + P("projectNum"), Param("projectNum", projectNum));
            if (dt == null || dt.Rows.Count == 0)
                return null;
            return (ProjectFirstAcceptanceReportInfo)Mapper.ToEnity(dt.Rows[0], typeof(ProjectFirstAcceptanceReportInfo));
        }

        /// <summary>
        /// Replaces the type, geometry and extent of the geometry (its id); returns the rows changed.
        /// </summary>
        public int updatetProjectGeometry(ProjectGeometry info)
        {
            return Execute("update PROJECTGEOINFO set TYPE=" + P("type") + ",GEOMETRY=" + P("geometry") + ",EXTENT=" + P("extent") + " where ID=" + P("id"),
                Param("type", info.type), Param("geometry", info.geometry), Param("extent", info.extent), Param("id", info.id));
        }

        /// <summary>
        /// The geometries of the ids (separated by commas) with the project each belongs to.
        /// </summary>
        public List<ProjectGeometryEx> getProjectGeometryEx(string ids)
        {
            List<ProjectGeometryEx> list = new List<ProjectGeometryEx>();
            string[] idList = (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (idList.Length == 0)
                return list;
            DataTable dt = Query(@"select g.*,convert(nvarchar(20),p.ID) as PROJECTID,p.PROJECTNAME,p.SPONSORNAME,p.SPONSORDEPT,p.SPONSORTIME,p.WORKSTARTDATE as PLANWORKDATE,p.WORKENDDATE as WORKFINISHDATE,convert(nvarchar(50),p.CONTRACTCOST) as CONTRACTCOST,p.FINANCIALSOURCE
                from PROJECTGEOINFO g left join PROJECTBASEINFO p on p.GEOID=g.ID where g.ID in (" + string.Join(",", idList.Select((id, i) => P("id" + i))) + ")",
                idList.Select((id, i) => Param("id" + i, id.Trim())).ToArray());
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                    list.Add((ProjectGeometryEx)Mapper.ToEnity(dr, typeof(ProjectGeometryEx)));
            return list;
        }

        /// <summary>
        /// The projects in hand (in the doing box) of the user as construction man (type 0),
        /// supervisor (1) or deputy (2), with their geometry and the user's first and, where he
        /// signed again, last attendance sign of today.
        /// </summary>
        public List<ProjectAndEAInfo> GetEAProjectDoingBox(string type, string userid)
        {
            string column = type == "0" ? "CONSUNITMAN" : type == "1" ? "SUPMAN" : type == "2" ? "DEPUTY" : null;
            List<ProjectAndEAInfo> list = new List<ProjectAndEAInfo>();
            if (column == null)
                return list;
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            DataTable dt = Query(@"select base.PROJECTNUM,base.PROJECTNAME,geo.GEOMETRY,geo.EXTENT,
                (select min(SIGNTIME) from ELECTRONICATTENDANCE e where e.PROJECTNUM=base.PROJECTNUM and e.USERID=" + P("userid") + " and e.SIGNTIME>=" + P("today") + @") as ARRIVE,
                (select max(SIGNTIME) from ELECTRONICATTENDANCE e where e.PROJECTNUM=base.PROJECTNUM and e.USERID=" + P("userid") + " and e.SIGNTIME>=" + P("today") + @") as LEAVE,
                (select count(*) from ELECTRONICATTENDANCE e where e.PROJECTNUM=base.PROJECTNUM and e.USERID=" + P("userid") + " and e.SIGNTIME>=" + P("today") + @") as SIGNS
                from PROJECTBASEINFO base join PROJECTSTART start on start.PROJECTNUM=base.PROJECTNUM join FLOWDOINGCASE doing on doing.案件编号=base.CASENUM
                left join PROJECTGEOINFO geo on geo.ID=base.GEOID where start." + column + "=" + P("userid") + " order by base.PROJECTNUM",
                Param("userid", userid), Param("today", today));
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                    list.Add(new ProjectAndEAInfo
                    {
                        projectNum = dr["PROJECTNUM"].ToString(),
                        projectName = dr["PROJECTNAME"].ToString(),
                        geometry = dr["GEOMETRY"].ToString(),
                        extent = dr["EXTENT"].ToString(),
                        signArriveTime = dr["ARRIVE"].ToString(),
                        signLeaveTime = Convert.ToInt32(dr["SIGNS"]) > 1 ? dr["LEAVE"].ToString() : ""
                    });
            return list;
        }

        /// <summary>
        /// A page of all projects, archived ones too (活动名称 已归档), chosen by the step, number,
        /// name, state and type given and by their sponsor time from fromDate to toDate (whole
        /// days); totalNum is the count of all that are chosen.
        /// </summary>
        public List<ProjectBaseAllQuery> GetAllProjectInfoQuery(string activeName, string projectNum, string projectName, string projectState,
            string projectType, string fromDate, string toDate, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            List<DbParameter> ps = new List<DbParameter>();
            string where = "";
            Action<string, string, string> filter = (condition, name, value) =>
            {
                if (string.IsNullOrEmpty(value))
                    return;
                where += " and " + string.Format(condition, P(name));
                ps.Add(Param(name, value));
            };
            filter("ACTIVENAME like '%'+{0}+'%'", "activeName", activeName);
            filter("PROJECTNUM like '%'+{0}+'%'", "projectNum", projectNum);
            filter("PROJECTNAME like '%'+{0}+'%'", "projectName", projectName);
            filter("PROJECTSTATE={0}", "projectState", projectState);
            filter("TYPEID={0}", "projectType", projectType);
            filter("SPONSORTIME>={0}", "fromDate", fromDate);
            DateTime to;
            filter("SPONSORTIME<{0}", "toDate", DateTime.TryParse(toDate, out to) ? to.AddDays(1).ToString("yyyy-MM-dd") : null);
            string all = @"select * from (select p.ID,p.CASENUM,p.PROJECTNAME,p.PROJECTNUM,p.PROJECTSTATE,p.TYPEID,p.SPONSORTIME,isnull(f.活动名称,'已归档') as ACTIVENAME,
                p.GEOID,p.EMPLOYER,p.PROJECTADDRESS,p.SPONSORNAME,p.SPONSORDEPT,p.WORKSTARTDATE,p.WORKENDDATE,p.CONTRACTCOST,p.FINANCIALSOURCE
                from PROJECTBASEINFO p left join FLOWDOINGCASE f on p.CASENUM=f.案件编号) t where 1=1" + where;
            DataTable count = Query("select count(*) from (" + all + ") c", ps.ToArray());
            totalNum = count == null ? 0 : Convert.ToInt32(count.Rows[0][0]);
            string order = OrderByPart(string.IsNullOrWhiteSpace(sortFields) ? "ID" : sortFields) + ("desc".Equals(direction, StringComparison.OrdinalIgnoreCase) ? " desc" : " asc");
            string sql = pageSize > 0 && pageIndex > 0
                ? "select * from (select ROW_NUMBER() over(order by " + order + ") as ROWNUM_,* from (" + all + ") a) b where ROWNUM_>" + pageSize * (pageIndex - 1) + " and ROWNUM_<=" + pageSize * pageIndex + " order by ROWNUM_"
                : all + " order by " + order;
            DataTable dt = Query(sql, ps.Select(p => Param(p.ParameterName.TrimStart('@', ':'), p.Value)).ToArray());
            List<ProjectBaseAllQuery> list = new List<ProjectBaseAllQuery>();
            if (dt != null)
                foreach (DataRow row in dt.Rows)
                    list.Add(new ProjectBaseAllQuery
                    {
                        id = Convert.ToInt32(row["ID"]),
                        caseNum = row["CASENUM"].ToString(),
                        projectName = row["PROJECTNAME"].ToString(),
                        projectNum = row["PROJECTNUM"].ToString(),
                        activename = row["ACTIVENAME"].ToString(),
                        state = row["PROJECTSTATE"].ToString(),
                        geoId = row["GEOID"].ToString(),
                        employer = row["EMPLOYER"].ToString(),
                        projectAddress = row["PROJECTADDRESS"].ToString(),
                        sponsorName = row["SPONSORNAME"].ToString(),
                        sponsorDept = row["SPONSORDEPT"].ToString(),
                        sponsorTime = row["SPONSORTIME"].ToString(),
                        workStartDate = row["WORKSTARTDATE"].ToString(),
                        workEndDate = row["WORKENDDATE"].ToString(),
                        contractCost = row["CONTRACTCOST"].ToString(),
                        financialSource = row["FINANCIALSOURCE"].ToString(),
                        underTakeMans = GetUnderTakeMenByCaseNum(row["CASENUM"].ToString())
                    });
            return list;
        }
    }
}
