/*
 * Data access for construction and patrol records on the business database: it looks up projects,
 * roles and staff, adds and removes records in the patrolman table, and inserts construction,
 * patrol and supervision logs. Every query is built as SQL text, with each caller value passed
 * through SqlEscape and embedded inside quotes, then run through
 * DatabaseHelper.BusinessDBInstance. Writes report their outcome as an Rnt whose success flag
 * depends on whether any row was affected. GetConstructionManList wraps its base query with paging
 * for the rows and with QueryCount for the total, so both work on the same filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.Model;


namespace RalveNia.DAL.DatabaseDAL
{
    //项目巡查施工
    public class ProjectPatrolAndConstruction: IDAL.IProjectPatrolAndConstruction
    {
        /// <summary>
        /// 根据人员ID得到项目名称列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<ProjectDictionary> QueryProjectNameList(string userId)
        {
            // Joins base info to start records on project number and keeps the projects whose
            // CONSUNITMAN equals the given user.
            string oprStr = @"select a.ID,a.PROJECTNAME from [PROJECTBASEINFO] a,[PROJECTSTART] b where a.projectnum=b.projectnum
                              and b.[CONSUNITMAN]='" + SqlEscape(userId) + @"'";
            DataTable dr = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(oprStr);
            List<ProjectDictionary> dList = new List<ProjectDictionary>();
            foreach (DataRow d in dr.Rows)
            {
                ProjectDictionary cv = new ProjectDictionary();
                cv.Key = d["ID"].ToString();
                cv.Value = d["PROJECTNAME"].ToString();
                dList.Add(cv);
            }
            // With no matching project, one entry with empty Key and Value is returned, so callers
            // always get at least one entry and never an empty list.
            if (dList.Count == 0)
            {
                ProjectDictionary cv = new ProjectDictionary();
                cv.Key = "";
                cv.Value = "";
                dList.Add(cv);
            }
            return dList;
        }

        /// <summary>
        /// 插入施工日志信息
        /// </summary>
        /// <param name="cl"></param>
        /// <returns></returns>
        public Rnt InsertConstructionInfo(ConstructLog cl)
        {
            try
            {
                // CONSDATE is taken from the server clock in the current culture's format, not
                // from the ConstructLog; a null field reaches SqlEscape as null, and string.Format
                // renders it as empty text, so an empty string is stored.
                string oprStr = string.Format(@"insert into CONSTRUCTLOG (PROJECTNAME
                                    ,PROJECTNUM,CONSDATE
                                    ,CONSPROGRESS,CONSPROBLEM,SCENEPHOTOS
                                    ,COOR,TOPLAN,REMARK
                                    ,GISNUM,CONSDETAIL,WEATHER) values('{0}','{1}'
                                    ,'{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}');select MAX(ID) from CONSTRUCTLOG"
                    , SqlEscape(cl.PROJECTNAME), SqlEscape(cl.PROJECTNUM), DateTime.Now.ToString(), SqlEscape(cl.CONSPROGRESS), SqlEscape(cl.CONSPROBLEM), SqlEscape(cl.SCENEPHOTOS)
              , SqlEscape(cl.COOR), SqlEscape(cl.TOPLAN), SqlEscape(cl.REMARK), SqlEscape(cl.GISNUM), SqlEscape(cl.CONSDETAIL), SqlEscape(cl.WEATHER));
                int dr = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(oprStr);
                Rnt r = new Rnt();
                // Success depends only on the affected-row count reported for the batch; the
                // trailing SELECT result is not read.
                if (dr > 0)
                {
                    r.success = true;
                    r.msg = "施工日志信息插入成功";
                }
                else
                {
                    r.success = false;
                    r.msg = "施工日志信息插入失败";
                }
                return r;
            }
            catch (Exception e)
            {
                // Any failure, whether in building the SQL or in executing it, is returned as a
                // failed Rnt with the full exception text in msg instead of being thrown.
                Rnt r = new Rnt();
                r.success = false;
                r.msg = e.ToString();
                return r;
            }
        }


        /// <summary>
        /// 插入工程巡查信息
        /// </summary>
        /// <param name="pp"></param>
        /// <returns></returns>
        public Rnt InsertProjectPatrolInfo(ProjectPatrolByMobile pp)
        {
            try
            {
                // CHECKNAME from the caller is always replaced by the name looked up from CHECKID;
                // a CHECKID that cannot be converted to an integer throws here and comes back
                // through the catch below as a failed Rnt.
                pp.CHECKNAME=MelveTec.Security.MemberQuery.GetUserNameByUserID( Convert.ToInt32( pp.CHECKID));
                // Unlike the other values, ISNOTIFY ({11}) is not quoted, so its text is placed
                // into the statement as a bare SQL value.
                string oprStr = string.Format(@"insert into PROJECTPATROL (PROJECTNAME
                                    ,PROJECTNUM,CHECKDATE
                                    ,SCENEDETAIL,WEATHER
                                    ,SCENEPHOTOS,CONTROLMAN
                                    ,PROJECTPRINCIPAL,CHECKID
                                    ,CHECKNAME,REMARK,ISNOTIFY,COOR) values('{0}','{1}'
                                    ,'{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}',{11},'{12}');select MAX(ID) from PROJECTPATROL"
                    , SqlEscape(pp.PROJECTNAME), SqlEscape(pp.PROJECTNUM), DateTime.Now.ToString(), SqlEscape(pp.SCENEDETAIL), SqlEscape(pp.WEATHER), SqlEscape(pp.SCENEPHOTOS)
                    , SqlEscape(pp.CONTROLMAN), SqlEscape(pp.PROJECTPRINCIPAL), SqlEscape(pp.CHECKID), SqlEscape(pp.CHECKNAME), SqlEscape(pp.REMARK), SqlEscape(pp.ISNOTIFY), SqlEscape(pp.COOR));
                int dr = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(oprStr);
                Rnt r = new Rnt();
                if (dr > 0)
                {
                    r.success = true;
                    r.msg = "工程巡查信息插入成功";
                }
                else
                {
                    r.success = false;
                    r.msg = "工程巡查信息插入失败";
                }
                return r;
            }
            catch (Exception e)
            {
                Rnt r = new Rnt();
                r.success = false;
                r.msg = e.ToString();
                return r;
            }
        }


        /// <summary>
        /// 插入工程监理信息
        /// </summary>
        /// <param name="sl"></param>
        /// <returns></returns>
        public Rnt InsertSuperviseInfo(SuperviseLog sl)
        {
            try
            {
                // SUPERVISEDATE is filled from the server clock, not from the SuperviseLog; the
                // other eight values come from the object's fields.
                string oprStr = string.Format(@"insert into SUPERVISELOG (PROJECTNAME
                                    ,PROJECTNUM,CONSTRUCTINFO
                                    ,FINISHINFO
                                    ,SCENEPHOTOS,TOPLAN
                                    ,SUPERVISEDATE
                                    ,COOR,REMARK) values('{0}','{1}'
                                    ,'{2}','{3}','{4}','{5}','{6}','{7}','{8}');select MAX(ID) from SUPERVISELOG"
                    , SqlEscape(sl.PROJECTNAME), SqlEscape(sl.PROJECTNUM), SqlEscape(sl.CONSTRUCTINFO), SqlEscape(sl.FINISHINFO), SqlEscape(sl.SCENEPHOTOS)
                    , SqlEscape(sl.TOPLAN), DateTime.Now.ToString(), SqlEscape(sl.COOR), SqlEscape(sl.REMARK));
                int dr = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(oprStr);
                Rnt r = new Rnt();
                if (dr > 0)
                {
                    r.success = true;
                    r.msg = "工程监理信息插入成功";
                }
                else
                {
                    r.success = false;
                    r.msg = "工程监理信息插入失败";
                }
                return r;
            }
            catch (Exception e)
            {
                Rnt r = new Rnt();
                r.success = false;
                r.msg = e.ToString();
                return r;
            }
        }

        /// <summary>
        /// 得到施工中角色列表
        /// </summary>
        /// <returns></returns>
        public List<Role> GetRoleList()
        {
            // The derived table t3 collects users who belong to any group whose name contains the
            // construction-management role text; the outer query then returns every type-1 group
            // those users belong to, and the GROUP BY removes duplicate code/name pairs.
            string oprStr = @"select t2.编码,t2.名称 from dbo.FLOW_USER_ROLE t1,dbo.FLOW_GROUPS t2,
                                (select t1.用户ID from dbo.FLOW_USER_ROLE t1,dbo.FLOW_GROUPS t2 
                                where t1.机构ID=t2.机构ID and t2.名称 like '%工程施工管理角色%') t3
                                where t1.机构ID = t2.机构ID and t2.类型 = 1 
                                and t1.用户ID = t3.用户ID group by t2.编码,t2.名称";
            DataTable dr = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(oprStr);
            List<Role> dList = new List<Role>();
            foreach (DataRow d in dr.Rows)
            {
                Role role = new Role();
                role.RoleName = d["名称"].ToString();
                role.RoleCode = d["编码"].ToString();
                dList.Add(role);
            }
            return dList;
        }
        /// <summary>
        /// 根据角色编号得到人员列表
        /// </summary>
        /// <param name="roleCode"></param>
        /// <returns></returns>
        public List<ConstructionUser> GetUserList(string roleCode)
        {
            // Matches groups whose code equals roleCode or starts with roleCode followed by a
            // hyphen, so "A1" matches "A1" and "A1-02" but not "A10".
            string oprStr = @"select t1.用户ID,t1.名称 as username,t3.机构ID,t3.名称,t3.编码 
                                from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3 
                                where t1.用户ID=t2.用户ID and t2.机构ID=t3.机构ID and (t3.编码='" + SqlEscape(roleCode) + "' or t3.编码 like '" + SqlEscape(roleCode) + @"-%')";
            DataTable dr = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(oprStr);
            List<ConstructionUser> dList = new List<ConstructionUser>();
            foreach (DataRow d in dr.Rows)
            {
                ConstructionUser cu = new ConstructionUser();
                cu.UserId = d["用户ID"].ToString();
                cu.UserName = d["username"].ToString();
                dList.Add(cu);
            }
            return dList;
        }
        /// <summary>
        /// 添加施工人员
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="coding"></param>
        /// <param name="type"></param>
        public Rnt AddConstructionMan(string userId, string coding, string type)
        {
            // Checks for the user across the whole patrolman table, ignoring coding and type, so a
            // user can be added only once under any role.
            Rnt rt = new Rnt();
            string oprStr2 = "select count(1) from patrolman where userId='" + SqlEscape(userId) + "'";
            int isnot = Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ExcuteDataTable(oprStr2).Rows[0][0]);
            if (isnot != 0)
            {
                rt.msg = "已添加该人员";
                rt.success = false;
                return rt;
            }
            string oprStr = string.Format("insert into patrolman (userid,coding,type) values ('{0}','{1}','{2}')", SqlEscape(userId), SqlEscape(coding), SqlEscape(type));
            int dr = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(oprStr);
            if (dr > 0)
            {

                rt.msg = "添加成功";
                rt.success = true;
                return rt;
            }
            else
            {
                rt.msg = "添加失败";
                rt.success = false;
                return rt;
            }

        }
        /// <summary>
        /// 删除施工人员
        /// </summary>
        /// <param name="userId"></param>
        public Rnt DelConstructionMan(string userId)
        {
            Rnt rt = new Rnt();
            // Despite the parameter name, the row is matched on patrolmanid;
            // GetConstructionManList returns patrolmanid as ID, so that is the value to pass here.
            string oprStr = "delete  patrolman where  patrolmanid='"+SqlEscape(userId)+"' ";
            int dr = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(oprStr);
            if (dr > 0)
            {

                rt.msg = "删除成功";
                rt.success = true;
                return rt;
            }
            else
            {
                rt.msg = "删除失败";
                rt.success = false;
                return rt;
            }
        }
        /// <summary>
        /// 查询施工人员
        /// </summary>
        /// <param name="roleCode"></param>
        public List<ConstructionUser> QueryConstrctionUser(string roleCode, string type)
        {
            List<ConstructionUser> cs = new List<ConstructionUser>();
            // Here ID is the patrolman userid, not patrolmanid; rows are limited to the given type
            // and to coding equal to roleCode, and to type-1 groups.
            string oprStr = string.Format(@"select t4.userid as ID,t1.名称,t1.工号 as 登陆名 ,t3.名称 as 部门 ,case t4.state when '0' then '离线' when '1' then '在线' end  as 登陆状态,
                                                case t4.exist when '0' then '禁用' when '1' then '启用' end  as 激活状态 
                                                from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3 ,patrolman t4
                                                where t1.用户ID=t2.用户ID and t2.机构ID=t3.机构ID and t3.类型=1 and t1.用户ID=t4.userid and t4.TYPE='{0}' and t4.coding='{1}'",SqlEscape(type),SqlEscape(roleCode));
            
            DataTable dr = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(oprStr);
            ConstructionUser c;
            foreach (DataRow d in dr.Rows)
            {
                c = new ConstructionUser();
                c.UserId = d["ID"].ToString();
                c.UserName = d["名称"].ToString();
                cs.Add(c);
            }
            return cs;
        }

        /// <summary>
        /// 查询施工人员
        /// </summary>
        /// <param name="loginName"></param>
        public QueryContructionManListResult GetConstructionManList(string loginName,int pageIndex, int pageSize, string sortFields, string direction)
        {
            
            // ID here is patrolmanid, the key that DelConstructionMan and SetContructionExist
            // expect; the CASE expressions turn the '0'/'1' codes in state and exist into display
            // text.
            string oprStr = @"select t4.patrolmanid as ID,t1.名称,t1.工号 as 登陆名 ,t3.名称 as 部门 ,case t4.state when '0' then '离线' when '1' then '在线' end  as 登陆状态,
                                                case t4.exist when '0' then '禁用' when '1' then '启用' end  as 激活状态,t4.type as 人员角色 
                                                from FLOW_USERS t1,FLOW_USER_ROLE t2,FLOW_GROUPS t3 ,patrolman t4
                                                where t1.用户ID=t2.用户ID and t2.机构ID=t3.机构ID and t1.用户ID=t4.userid and t3.类型=1";
            // The filter is applied only when loginName is not exactly empty; for null, SqlEscape
            // yields null and the pattern becomes '%%'.
            if (loginName != "") oprStr += " and t1.工号 like '%" + SqlEscape(loginName) + "%'";
           
            // Paging wraps the filtered query, so the page rows and the total from QueryCount
            // below share one filter.
            DataTable dr = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging( oprStr,  pageIndex,  pageSize,  sortFields,  direction));
            List<ConstructionMan> cs = new List<ConstructionMan>();
            ConstructionMan c;
            foreach (DataRow d in dr.Rows)
            {
                c = new ConstructionMan();
                c.ID = d["ID"].ToString();
                c.Name = d["名称"].ToString();
                c.LoginName = d["登陆名"].ToString();
                c.Type = d["人员角色"].ToString();
                c.Role = d["部门"].ToString();
                c.State = d["登陆状态"].ToString();
                c.Exist = d["激活状态"].ToString();
                cs.Add(c);
            }

            // totalRcdNum comes from a second query over the unpaged text, so it counts every
            // matching row, not just the rows on this page; currentPageIndex only echoes the
            // caller's value.
            return new QueryContructionManListResult() { ConstructionManList = cs, currentPageIndex = pageIndex, totalRcdNum = QueryCount(oprStr) };
        }
        /// <summary>
        /// 获取水司项目经理的人员列表
        /// </summary>
        /// <returns></returns>
        public List<ConstructionUser> GetManagerUsers()
        {
            // Returns the users whose patrolman entry has the project-manager type; with no rows
            // the list is empty.
            string oprStr = @"select t2.用户ID,t2.名称 from dbo.PATROLMAN t1,dbo.FLOW_USERS t2
                                where t1.USERID=t2.用户ID and t1.TYPE='水司项目经理'";
            DataTable dr = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(oprStr);
            List<ConstructionUser> dList = new List<ConstructionUser>();
            if (dr.Rows.Count>0&&dr!=null)
            {
                foreach (DataRow d in dr.Rows)
                {
                    ConstructionUser cu = new ConstructionUser();
                    cu.UserId = d["用户ID"].ToString();
                    cu.UserName = d["名称"].ToString();
                    dList.Add(cu);
                }
            }
            return dList;
        }

        /// <summary>
        ///  得到当前监理人员已通知有巡查信息的项目列表
        /// </summary>
        /// <param name="userid">监理人员ID</param>
        /// <returns></returns>
        public List<ProjectInfo> GetNotifiedPatrolInfoProjectList(string userid)
        {
            List<ProjectInfo> list = new List<ProjectInfo>();

            // DISTINCT is needed because one project with several notified patrol rows would
            // otherwise appear once per row.
            string oprstr = string.Format(@"select distinct t1.* from dbo.PROJECTBASEINFO t1,dbo.PROJECTSTART t2,dbo.PROJECTPATROL t3
                                where t1.PROJECTNUM = t2.PROJECTNUM and t1.PROJECTNUM = t3.PROJECTNUM
                                and t3.ISNOTIFY = 1 and t2.SUPMAN = '{0}'", SqlEscape(userid));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(oprstr);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Mapper.ToEnity fills a ProjectInfo from the row's columns, since the query
                // selects every PROJECTBASEINFO column.
                ProjectInfo obj = (ProjectInfo)DBUtility.Mapper.ToEnity(dr, typeof(ProjectInfo));
                list.Add(obj);
            }
            return list;
        }

        /// <summary>
        /// 设置人员激活状态
        /// </summary>
        /// <param name="userId">人员ID</param>
        /// <returns></returns>
        public Rnt SetContructionExist(string userId)
        {
            // Toggles exist between '0' and '1'; a CASE with no ELSE sets any other value to NULL.
            // The match is on patrolmanid, not userid.
            string oprstr = @"
            update patrolman set exist=(case exist when '0' then '1'  when '1' then '0'end) 
            where patrolmanid='" + SqlEscape(userId) + "'";
            var retNum = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(oprstr);
            Rnt rnt = new Rnt();
            if (retNum > 0)
            {
                rnt.msg = "成功";
                rnt.success = true;
                return rnt;
            }
            else
            {
                rnt.msg = "失败";
                rnt.success = false;
                return rnt;
            }
        }
        /// <summary>
        /// Builds one page by taking the top pageIndex*pageSize rows in the requested order, taking
        /// from their tail in reverse order, then restoring the order. Example: pageIndex 3,
        /// pageSize 10, 25 matching rows: the top 30 gives 25 rows, 25-20=5, so the last five are
        /// taken in reverse and re-sorted, giving rows 21–25.
        /// </summary>
        private string paging(string queyrStr, int pageIndex, int pageSize, string sortFields, string direction)//分页
        {
            // sortFields is placed straight into ORDER BY, so anything other than word characters,
            // spaces, commas, dots and brackets is replaced with "ID".
            if (sortFields != null && !Regex.IsMatch(sortFields, @"^[\w\s,\.\[\]]*$"))
                sortFields = "ID";
            // Any direction other than "desc" in any case, including null, becomes "asc"; reverse
            // is its opposite, used for the middle step.
            direction = string.Equals((direction ?? "").Trim(), "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
            string reverse = direction == "desc" ? "asc" : "desc";
            // The CASE clamps the row count to zero when the offset passes the available rows, so
            // a page past the end gives TOP 0 and an empty table instead of a negative TOP.
            string sqlStr = string.Format(@" select * from ( select top  (case when (select count(1) from (select top {2} * from ({0})f)d)-{1}<0 then 0 else (select count(1) from (select top {2} * from ({0})k)d)-{1}   end)* from ( 
                                          select top {2} * from (
                                           {0}
                                          )c order by {3} {4}
                                          )a  order by {3} {5} )b order by {3} {4}"
                                       , queyrStr, (pageIndex - 1) * pageSize, pageIndex * pageSize, sortFields, direction, reverse);
            return sqlStr;
        }

        /// <summary>
        /// Wraps any query as a derived table and counts its rows; the first cell of the single
        /// result row is the count.
        /// </summary>
        private int QueryCount(string queyrStr)//查询数量
        {
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable("select count(1) from (" + queyrStr + ") tb ");
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted literal it is placed in;
        /// null stays null, and string.Format and concatenation render it as empty text.
        /// </summary>
        private static string SqlEscape(object value)//转义单引号
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
