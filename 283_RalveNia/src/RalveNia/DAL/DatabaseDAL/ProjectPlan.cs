/*
 * Runs the project-plan queries and writes against the business database, building each SQL
 * statement as text with quoted values passed through SqlEscape. GetProjectPlan adds an optional
 * LIKE filter for each non-empty argument, wraps the joined query in paging, maps each row onto
 * Model.ProjectPlan and counts all matches with QueryCount. CreateCaseNo runs three steps in
 * order: it marks the plan as moved and links the case number, inserts a base-info row, then
 * stamps that row with a project number built from its new identity. Create and edit report
 * success when at least one row is affected.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.Model;
using RalveNia.DAL.IDAL;
using System.Data;
using RalveNia.DAL.DBUtility;

namespace RalveNia.DAL.DatabaseDAL
{
    public class ProjectPlan : IProjectPlan
    {
        /// <summary>
        /// 获取计划
        /// </summary>
        /// <param name="PlanName">计划名称</param>
        /// <param name="PlanYear">计划年度</param>
        /// <param name="PlanAddress">地点</param>
        /// <param name="MoveLog">迁移标志</param>
        /// <param name="PlanDetail">计划详情</param>
        /// <param name="BigType">计划类型</param>
        public QueryProjectPlanResult GetProjectPlan(string PlanName, string PlanYear, string PlanAddress, string MoveLog, string PlanDetail, string BigType, int pageIndex, int pageSize, string sortFields, string direction)
        {

            // Each filter is appended after the fixed "where 1=1", so any mix of the six filters
            // can be added without tracking which one comes first.
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(PlanName))
            {
                strWhere += "and planname like '%" + SqlEscape(PlanName) + "%'";
            }
            if (!string.IsNullOrEmpty(PlanYear))
            {
                strWhere += "and planyear like '%" + SqlEscape(PlanYear) + "%'";
            }
            if (!string.IsNullOrEmpty(PlanAddress))
            {
                strWhere += "and a.projectaddress like '%" + SqlEscape(PlanAddress) + "%'";
            }
            if (!string.IsNullOrEmpty(MoveLog))
            {
                strWhere += "and movelog like '%" + SqlEscape(MoveLog) + "%'";
            }
            if (!string.IsNullOrEmpty(PlanDetail))
            {
                strWhere += "and PlanDetail like '%" + SqlEscape(PlanDetail) + "%'";
            }
            if (!string.IsNullOrEmpty(BigType))
            {
                strWhere += "and BigType like '%" + SqlEscape(BigType) + "%'";
            }
            // The SYSDATADICTIONARY subqueries turn the stored type ids into node names.
            // ACTIVENAME falls back to '已归档' when no flowdoingcase row matches the case number.
            string strSql = string.Format(@"select a.[ID]
                                              ,a.[PLANNAME]
                                              ,a.[PLANYEAR]
                                              ,a.[PROJECTADDRESS]
                                              ,a.[PLANDETAIL]
                                              ,(select nodename from SYSDATADICTIONARY where nodeid=bigtype) as BIGTYPE
                                              ,(select nodename from SYSDATADICTIONARY where nodeid=SMALLTYPE) as SMALLTYPE
                                              ,a.[PIPEDIAMETER]
                                              ,a.[PIPELENGTH]
                                              ,a.[COST]
                                              ,a.[REMARK]
                                              ,a.[MOVELOG]
                                              --,a.[GEOID]
                                              ,a.[CURRENTSTATE]
                                              ,b.ProjectName
                                              ,b.ProjectNum
                                              ,b.typeId,b.areaId,b.employer,b.projectState,b.workStartDate,b.workEndDate,b.geoId,b.financialSource,b.projectDetail
                                              ,a.[CASENUM]
                                              ,isnull(f.活动名称,'已归档') as ACTIVENAME
                                              from [PROJECTPLAN] a   
                                              left join projectbaseinfo b on a.casenum = b.casenum
                                              left join flowdoingcase f on f.案件编号 = a.casenum where 1=1" + strWhere + " ");
            DataTable proTb = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(paging(strSql, pageIndex, pageSize, sortFields, direction));
            List<Model.ProjectPlan> projectPlanList = new List<Model.ProjectPlan>();
            foreach (DataRow dr in proTb.Rows)
            {
                Model.ProjectPlan pp = new Model.ProjectPlan();
                pp.ID = dr["ID"].ToString();
                pp.PLANNAME = dr["PLANNAME"].ToString();
                pp.PLANYEAR = dr["PLANYEAR"].ToString();
                pp.PROJECTADDRESS = dr["PROJECTADDRESS"].ToString();
                pp.PLANDETAIL = dr["PLANDETAIL"].ToString();
                pp.BIGTYPE = dr["BIGTYPE"].ToString();
                pp.SMALLTYPE = dr["SMALLTYPE"].ToString();
                pp.PIPEDIAMETER = dr["PIPEDIAMETER"].ToString();
                pp.PIPELENGTH = dr["PIPELENGTH"].ToString();
                pp.COST = dr["COST"].ToString();
                pp.REMARK = dr["REMARK"].ToString();
                pp.MOVELOG = dr["MOVELOG"].ToString();
                pp.GEOID = dr["GEOID"].ToString();
                pp.CURRENTSTATE = dr["CURRENTSTATE"].ToString();
                // DBNull.ToString() gives "", so a plan with no matching projectbaseinfo row gets
                // the "not yet registered" text instead of an empty number.
                pp.projectNum = dr["PROJECTNUM"].ToString() == "" || dr["projectnum"].ToString() == null ? "该计划还未进行工程登记" : dr["projectnum"].ToString();
                pp.projectName = dr["PROJECTNAME"].ToString();
                pp.activename = dr["ACTIVENAME"].ToString();
                pp.caseNum = dr["CASENUM"].ToString();
                int typeId = 0;
                // TryParse leaves 0 when the joined column is null or not numeric, so plans
                // without base info get 0 for typeId, areaId, projectState and geoId.
                int.TryParse(dr["typeId"].ToString(), out typeId);
                pp.typeId = typeId;
                int areaId = 0;
                int.TryParse(dr["areaId"].ToString(), out areaId);
                pp.areaId = areaId;
                pp.projectAddress = dr["projectAddress"].ToString();
                pp.employer = dr["employer"].ToString();
                int projectState = 0;
                int.TryParse(dr["projectState"].ToString(), out projectState);
                pp.projectState = projectState;
                pp.workStartDate = dr["workStartDate"].ToString();
                pp.workEndDate = dr["workEndDate"].ToString();
                int geoId = 0;
                int.TryParse(dr["geoId"].ToString(), out geoId);
                pp.geoId = geoId;
                pp.financialSource = dr["financialSource"].ToString();
                pp.projectDetail = dr["projectDetail"].ToString();
                projectPlanList.Add(pp);
            }
            QueryProjectPlanResult qppr = new QueryProjectPlanResult();
            qppr.projectPlanList = projectPlanList;
            qppr.currentPageIndex = pageIndex;
            // Counting the unpaged strSql gives the total across all pages that match the filters,
            // not just the rows on this page.
            qppr.totalRcdNum = QueryCount(strSql);
            return qppr;
        }

        /// <summary>
        /// 创建计划
        /// </summary>
        public Rnt CreateProjectPlan(Model.ProjectPlan pp)
        {
            // MOVELOG is fixed to '未迁移' in the VALUES list, so the placeholders after it shift:
            // {10} is GEOID and {11} is CURRENTSTATE.
            string strSql = string.Format(@" insert into [PROJECTPLAN] ([PLANNAME]
              ,[PLANYEAR]
              ,[PROJECTADDRESS]
              ,[PLANDETAIL]
              ,[BIGTYPE]
              ,[SMALLTYPE]
              ,[PIPEDIAMETER]
              ,[PIPELENGTH]
              ,[COST]
              ,[REMARK]
              ,[MOVELOG]
              ,[GEOID]
              ,[CURRENTSTATE])  values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','未迁移','{10}','{11}')",
             SqlEscape(pp.PLANNAME), SqlEscape(pp.PLANYEAR), SqlEscape(pp.PROJECTADDRESS), SqlEscape(pp.PLANDETAIL), SqlEscape(pp.BIGTYPE), SqlEscape(pp.SMALLTYPE), SqlEscape(pp.PIPEDIAMETER), SqlEscape(pp.PIPELENGTH), SqlEscape(pp.COST), SqlEscape(pp.REMARK), SqlEscape(pp.GEOID), SqlEscape(pp.CURRENTSTATE));
            Rnt rnt = new Rnt();
            int proTb = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
            // ExecuteNonQuery returns the affected row count, so 0 means nothing was inserted and
            // the failure message is returned.
            if (proTb>0)
            {
                rnt.success = true; rnt.msg = "计划创建成功";
            }
            else
            {
                rnt.msg = "计划创建失败";
            }
            return rnt;
        }
        /// <summary>
        /// 修改计划
        /// </summary>
        public Rnt EditProjectPlan(Model.ProjectPlan pp)
        {
            string strSql = string.Format(@"update PROJECTPLAN set [PLANNAME]='{0}'
              ,[PLANYEAR]='{1}'
              ,[PROJECTADDRESS]='{2}'
              ,[PLANDETAIL]='{3}'
              ,[BIGTYPE]='{4}'
              ,[SMALLTYPE]='{5}'
              ,[PIPEDIAMETER]='{6}'
              ,[PIPELENGTH]='{7}'
              ,[COST]='{8}'
              ,[REMARK]='{9}'
              ,[GEOID]='{10}'
              ,[CURRENTSTATE]='{11}' where ID='{12}'", SqlEscape(pp.PLANNAME), SqlEscape(pp.PLANYEAR), SqlEscape(pp.PROJECTADDRESS), SqlEscape(pp.PLANDETAIL), SqlEscape(pp.BIGTYPE), SqlEscape(pp.SMALLTYPE), SqlEscape(pp.PIPEDIAMETER), SqlEscape(pp.PIPELENGTH), SqlEscape(pp.COST), SqlEscape(pp.REMARK), SqlEscape(pp.GEOID), SqlEscape(pp.CURRENTSTATE), SqlEscape(pp.ID));
            Rnt rnt = new Rnt();
            int proTb = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
            if (proTb > 0)
            {
                rnt.success = true; rnt.msg = "计划保存成功";
            }
            else
            {
                rnt.msg = "计划保存失败";
            }
            return rnt;
        }

        /// <summary>
        /// 大类
        /// </summary>
        public List<ProjectDictionary> GetBigType()
        {
            // Only dictionary rows under the fixed parent id are returned. NODEVALUE is selected
            // but not copied into ProjectDictionary.
            string strSql = "select NODEID,NODENAME,NODEVALUE from SYSDATADICTIONARY where  PARENTID='32'";
            DataTable typeTb = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strSql);
            List<ProjectDictionary> dicList = new List<ProjectDictionary>();
            foreach (DataRow dr in typeTb.Rows)
            {
                ProjectDictionary pd = new ProjectDictionary();
                pd.Key = dr["NODEID"].ToString();
                pd.Value = dr["NODENAME"].ToString();
                dicList.Add(pd);
            }
            return dicList;
        }

        /// <summary>
        /// 新建案件编号
        /// </summary>
        public Rnt CreateCaseNo(Model.ProjectPlan pp, string caseNum)
        {
            Rnt jsonRnt = new Rnt();
            // Runs first so a missing plan ID stops the method before any base-info row is
            // created.
            string strSql2 = "update PROJECTPLAN set MOVELOG='已迁移',casenum='" + SqlEscape(caseNum) + "' where id='" + SqlEscape(pp.ID) + "'";
            
            int proTb = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql2);
            if (proTb<=0)
            {
                return new Rnt("创建案卷失败");
            }
            //创建工程基本信息资料
            string strSql = string.Format("insert into PROJECTBASEINFO (projectname,casenum,SPONSORNAME,SPONSORDEPT,SPONSORTIME,PROJECTADDRESS,PLANID,MONEY) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}');SELECT @@IDENTITY;", SqlEscape(pp.PLANNAME), SqlEscape(caseNum), SqlEscape(pp.Initiator), SqlEscape(pp.Department), DateTime.Now.ToString(),SqlEscape(pp.PROJECTADDRESS),SqlEscape(pp.ID),SqlEscape(pp.COST));
            int id = 0;
            int.TryParse(Robot.DatabaseHelper.Instance.ExecuteScalar(strSql).ToString(), out id);
            if (id<=0)
            {
                return new Rnt("创建案卷失败");
            }
            //以 PRJ-年份后两位+id 为工程编号
            string projectNum = "PRJ-" + DateTime.Now.Year.ToString().Substring(2, 2) + string.Format("{0:0000000}", id);
            string updateSql = string.Format("update PROJECTBASEINFO set PROJECTNUM = '{0}' where ID = {1}", projectNum, id);
            // updateCount is not checked, so success is returned once the insert has produced an
            // id.
            int updateCount = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(updateSql);
            jsonRnt.success = true; jsonRnt.msg = "创建案卷成功";
            return jsonRnt;
        }

        /// <summary>
        /// Uses TOP with NOT IN to skip earlier pages. With pageIndex 3 and pageSize 10, the inner
        /// TOP 20 ids in sort order are excluded and the next TOP 10 are returned. With pageIndex 1
        /// the inner TOP 0 is empty, so the first page is returned. The id column must be unique
        /// for this to hold.
        /// </summary>
        private string paging(string queyrStr, int pageIndex, int pageSize, string sortFields, string direction)
        {

            string sql = string.Format(@"SELECT TOP {2} *
                                        FROM ({0}) a
                                        WHERE id NOT IN
                                                  (
                                                  SELECT TOP {1} id FROM ({0}) b ORDER BY {3} {4}
                                                  )
                                        ORDER BY {3} {4}", queyrStr, (pageIndex - 1) * pageSize, pageSize, QuoteSortFields(sortFields), NormalizeDirection(direction));
            return sql;
        }

        /// <summary>
        /// Converts a list such as "name desc, id" into "[name] DESC,[id]". Each entry's first word
        /// is re-bracketed, with any existing brackets stripped and inner ']' doubled, and only an
        /// asc or desc second word is kept. Blank entries are dropped, and null gives "".
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            List<string> parts = new List<string>();
            foreach (string field in (sortFields ?? string.Empty).Split(','))
            {
                // Splitting on a null separator array with RemoveEmptyEntries splits on any
                // whitespace, so extra spaces do not create empty tokens.
                string[] tokens = field.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0)
                {
                    continue;
                }
                string name = tokens[0].TrimStart('[').TrimEnd(']');
                string part = "[" + name.Replace("]", "]]") + "]";
                if (tokens.Length > 1)
                {
                    part += " " + NormalizeDirection(tokens[1]);
                }
                parts.Add(part);
            }
            return string.Join(",", parts.ToArray());
        }

        /// <summary>
        /// Returns "ASC" or "DESC" in either case, ignoring surrounding spaces. Null or any other
        /// text gives "", which leaves the ORDER BY without a direction.
        /// </summary>
        private static string NormalizeDirection(string direction)
        {
            if (direction == null)
            {
                return string.Empty;
            }
            string d = direction.Trim();
            if (d.Equals("desc", StringComparison.OrdinalIgnoreCase))
            {
                return "DESC";
            }
            if (d.Equals("asc", StringComparison.OrdinalIgnoreCase))
            {
                return "ASC";
            }
            return string.Empty;
        }

        /// <summary>
        /// 根据sql查询返回记录总数
        /// </summary>
        /// <param name="queyrStr">查询语句</param>
        private int QueryCount(string queyrStr)
        {
            // Wraps the query as a derived table so count(1) counts its rows. count always returns
            // one row, so Rows[0][0] exists.
            DataTable dtCount = DatabaseHelper.BusinessDBInstance.ExcuteDataTable("select count(1) from ("+queyrStr+") tb ");
            return Convert.ToInt32(dtCount.Rows[0][0]);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null comes back as null, which string.Format and concatenation
        /// both write as empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
