/*
 * Lists a user's open workflow tasks that have reached their time limit, as a page of
 * ProjectTaskInfo objects. OverTimeTask builds one SQL query over flow, node, user and project
 * tables and adds optional parameterised filters. LimitsOfRank.Limits then appends the
 * user-visibility clause, after which the method counts the matches, optionally wraps the query
 * for paging, maps each row and computes how many days past the limit it is. Results and failures
 * come back through out parameters instead of exceptions. The static lookups below read the same
 * group tables, and LimitsOfRank.ProjectidLimits uses GetUserFullInfoByUserID from here.
 */
namespace ValsaTix
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Robot;
    using DBTool = CityServer.Lawer.DBTool;

    /// <summary>
    /// Holds no fields; an instance is needed only to call OverTimeTask, and every other member is
    /// static.
    /// </summary>
    public class OverTimeTaskOper
    {
        /// <summary>
        /// 获取超时任务列表
        /// </summary>
        /// <param name="userID">登录用户</param>
        /// <param name="isQueryNodes">指定节点</param>
        /// <param name="projectName">项目名称[非必填]</param>
        /// <param name="easCode">项目Eas编号[非必填]</param>
        /// <param name="pageSize">每页显示的数据</param>
        /// <param name="pageIndex">要获取的页码</param>
        /// <param name="sortFields">排序字段[非必填]</param>
        /// <param name="direction">升降序desc降序[非必填]</param>
        /// <param name="useGasType">查询的流程类型[非必填]</param>
        /// <param name="approvalMan">承办人账号[非必填]</param>
        /// <param name="dateFrom">起始日期[非必填]</param>
        /// <param name="dateTo">截至日期[非必填]</param>
        /// <param name="projectState">项目状态[非必填]</param>
        /// <param name="caseState">案件状态[非必填]</param>
        /// <param name="totalNum">out返回的项目的总数</param>
        /// <param name="statusCode">out状态码</param>
        /// <param name="errMsg">out信息</param>
        /// <returns>要获取的项目列表</returns>
        public List<ProjectTaskInfo> OverTimeTask(string userID, string isQueryNodes, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string caseState, string activeName, string overtime, out int totalNum, out string statusCode, out string errMsg)
        {
            // The outputs start neutral: statusCode stays empty on success, and totalNum stays 0
            // when the method returns before counting.
            totalNum = 0;
            statusCode = "";
            errMsg = "";

            // The inner union takes flow records with 现状标志 = 1 that are either current (历史标志 0) or
            // historic (历史标志 1), each with its node limits, handler and the days used since 承办时间.
            // Only the highest id0 per case, flow and activity is kept, and the row is then joined
            // to its case flow, project and geometry. 状态 is '结案' or '在办' only for the two matching
            // flag pairs and NULL otherwise. The outer filter keeps rows still 在办 whose used days
            // reach 办理时限, where datediff(day) counts midnights crossed, so a task taken at 23:00
            // already shows 1 day at 01:00.
            string sql1 = @"select * from (
                        select 
                         landOut.*,
                         main.*,
                         geom.id as geomid,
                        '' as 前办理人,
                        '' as 前环节,
                        caseflow.CreateTime as 创建时间,
                        caseflow.EndTime as 办结时间,
                        case
                        when landout.历史标志 = 1
                        and caseflow.finishflag = 1 then
	                        '结案'
                        when landout.历史标志 = 0
                        and caseflow.finishflag = 0 then
	                        '在办'
                        end as 状态
                         from
                        (
                        select  
                         doing.id0,
                         doing.活动ID,
                         doing.prestep, 
                         doing.案件编号,
                         ctl.流程名称,
                         nodes.节点名称 as 当前环节, 
                         USERS.名称 AS 当前办理人,
                        USERS.用户ID as 当前办理人ID,
                         nodes.办理时限 ,
                         nodes.最短时限,   
                         doing.承办时间,
                         getdate() as today,
                         datediff(day,承办时间,getdate()) as 已用时间,
                         doing.移交方向,
                         doing.历史标志,
                         doing.现状标志
                         from LANDFLOWGLOB doing, FLOWNODE nodes, flow_users users, FLOWCTRLTBL ctl
                        where doing.活动ID = nodes.[活动ID] 
                        and doing.承办人ID = users.用户ID
                        and ctl.流程ID = doing.流程id
                        and ctl.流程状态 = 1
                        and doing.历史标志 = 0 and doing.现状标志 = 1
                        union
                        select
                         land.id0,
                         land.活动ID,
                         land.prestep,
                         land.案件编号,
                         ctl.流程名称,
                         nodes.节点名称 as 当前环节, 
                         USERS.名称 AS 当前办理人,
                        USERS.用户ID as 当前办理人ID,
                         nodes.办理时限 , 
                         nodes.最短时限,
                         land.承办时间,
                         getdate() as today,
                         datediff(day,承办时间,getdate()) as 已用时间,
                         land.移交方向,
                         land.历史标志,
                         land.现状标志
                         from LANDFLOWGLOB land, FLOWNODE nodes, flow_users users, FLOWCTRLTBL ctl
                        where land.活动ID = nodes.活动ID 
                        and land.承办人ID = users.用户ID
                        and ctl.流程ID = land.流程id
                        and ctl.流程状态 = 1
                        and land.历史标志 = 1 and 现状标志 = 1
                        ) landOut, 
                        CIV_RENTELIN_PROJECT_CASEFLOW caseflow,
                        CIV_RENTELIN_PROJECT_MAIN main,
                        CIV_RENTELIN_PROJECT_GEOM geom
                        where landOut.id0 in (
	                        select max(id0) from LANDFLOWGLOB group by 案件编号,流程ID,活动ID
                        )
                        AND landOut.案件编号 = caseflow.caseno
                        AND caseflow.ProjectID = main.id
                        and main.id = geom.PROJECTID                                                           
                    ) T
                    where 1=1 and 已用时间>=办理时限 and 状态='在办'";

            // Every caller-supplied value goes in as a named parameter and only fixed text is
            // appended to sql1. This also keeps sql1 free of braces, which the string.Format in
            // LimitsOfRank.Limits requires.
            List<DbParam> ps = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // The wildcards are added in SQL around the parameter, so % or _ inside
                // projectName still act as LIKE patterns.
                sql1 += " and PROJECTNAME like '%' + @projectName + '%'";
                ps.Add(new DbParam("projectName", projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                sql1 += " and EASCODE like '%' + @easCode + '%'";
                ps.Add(new DbParam("easCode", easCode));
            }
            // This matches the current handler's display name, not the account ID, despite the
            // parameter's description.
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                sql1 += " and 当前办理人 like '%' + @approvalMan + '%'";
                ps.Add(new DbParam("approvalMan", approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // The date bounds are passed as the raw strings given and compared with the case
                // flow's creation time; converting them is left to the database.
                sql1 += " and 创建时间 >= @dateFrom";
                ps.Add(new DbParam("dateFrom", dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql1 += " and 创建时间 <= @dateTo";
                ps.Add(new DbParam("dateTo", dateTo));
            }
            if (!string.IsNullOrWhiteSpace(projectState))
            {
                sql1 += " and PROJECTSTATE = @projectState";
                ps.Add(new DbParam("projectState", projectState));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // The base query already requires 状态 = '在办', so any other caseState yields no
                // rows.
                sql1 += " and 状态 = @caseState";
                ps.Add(new DbParam("caseState", caseState));
            }

            List<ProjectTaskInfo> result = new List<ProjectTaskInfo>();

            // The login check comes after the filters are built but before any query runs, so a
            // blank user never reaches the database.
            if(string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return result;
            }

            // The same restricted SQL feeds both the count and the data query, so totalNum counts
            // every matching row, not only the page.
            string fullSql = LimitsOfRank.Limits(userID, sql1,"当前办理人ID");
            totalNum = DatabaseHelper.Instance.GetRecordCount(fullSql, ref errMsg, ps);

            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging happens only with a positive page, a positive size and a sort field;
                // otherwise every row is returned. For pageSize 20 and pageIndex 3, the bounds are
                // 41 and 61. direction must be exactly "desc" for descending order, so "DESC"
                // sorts ascending.
                int minIndex = pageSize * (pageIndex - 1) + 1;
                int maxIndex = pageSize * pageIndex + 1;

                fullSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(fullSql, sortFields, minIndex, maxIndex, direction == "desc");

            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(fullSql, ref errMsg, ps.ToArray());
            // A null table or any error text ends with EX310002 and an empty list, with the
            // database message appended to errMsg.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return result;
            }

            try
            {
                // Every row returned by the SQL is added to result, whether or not the overtime
                // computed below is positive.
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    ProjectTaskInfo item = new ProjectTaskInfo();

                    DataRow dr = dt.Rows[k];

                    //prestep
                    string prestep = DBTool.ToString(dr["prestep"]);
                    // GetStepUsers runs once per row, so each task on the page costs an extra
                    // lookup. Its first element becomes UndertakeMan, and an empty or null result
                    // throws inside the try.
                    string[] strforms = StartFlowManage.GetStepUsers(DBTool.ToString(dr["id0"]), prestep);


                    item.ProjectID = DBTool.ToString(dr["ID"]);
                    item.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                    item.EasCode = DBTool.ToString(dr["EASCODE"]);
                    item.ProjectPlace = DBTool.ToString(dr["PROJECTADDR"]);
                    item.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                    item.ProjectType = DBTool.ToString(dr["ProjectType"]);
                    item.GeoID = DBTool.ToString(dr["GeomID"]);
                    item.FlowName = dr["流程名称"].ToString();
                    item.Direction = dr["移交方向"].ToString();
                    item.ActiveName = dr["当前环节"].ToString();              
                    item.UndertakeMan = strforms[0].ToString();
                    item.UndertakeTime = dr["承办时间"].ToString();
                    item.CaseStatus = dr["状态"].ToString();
                    item.CaseNO = dr["案件编号"].ToString();
                    item.CreateTime = dr["创建时间"].ToString();
                    item.FinishTime = dr["办结时间"].ToString();
                    item.办理时限 = dr["办理时限"].ToString();


                    //超时时长
                    string undertakeTime = dr["承办时间"].ToString();
                    string currentTime = dr["today"].ToString();
                    double limittime = Convert.ToDouble(dr["办理时限"].ToString());
                    //承办时间
                    DateTime undertime = DateTime.Parse(undertakeTime);
                    //当前系统时间
                    DateTime currenttime = DateTime.Parse(currentTime);
                    //将时间转换为时间间隔对象
                    TimeSpan startime = new TimeSpan(undertime.Ticks);
                    TimeSpan endtime = new TimeSpan(currenttime.Ticks);
                    TimeSpan time = endtime.Subtract(startime);
                    // Example: a task taken 3.5 days ago with a limit of 2 gives 1.5, so mark
                    // becomes 超时 and value becomes "1.5".
                    double overdayTime =  time.TotalDays-limittime;
                    // The SQL filter counts whole day boundaries while this uses exact time, so a
                    // row can pass the query yet give a negative result. Taken at 23:00 with limit
                    // 1 and read at 01:00, datediff gives 1 but this gives about -0.92, so the
                    // item is listed without mark or value.
                    if(overdayTime>=0)
                    {
                        item.mark = "超时";
                        // The overtime is rounded to two decimals and formatted in the current
                        // culture.
                        item.value = Math.Round(overdayTime, 2).ToString();           
                    }
                    result.Add(item);               
                }

            }
            catch (Exception ex)
            {
                // An exception keeps the items added so far, so callers may get a partial list
                // together with EX1001. errMsg then carries the message, the stack trace and the
                // source.
                statusCode = "EX1001";
                errMsg = ex.Message.ToString() + ex.StackTrace + ex.Source;
            }

            return result;

        }


        /// <summary>
        /// Performs the same test as LimitsOfRank.IsLoginLeader: true only when userID, compared
        /// exactly, is among the users of the group named role. A blank ID, a query error or an
        /// empty group gives false.
        /// </summary>
        public static bool IsLoginLeader(string userID, string role)
        {
            string strError = "";
            List<string> leaders = new List<string>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                return false;
            }
            string sql = @"SELECT
	                        rol.用户ID,
	                        rol.机构ID
                        FROM
	                        FLOW_USER_ROLE rol
                        LEFT JOIN FLOW_GROUPS groups ON rol.机构ID = groups.机构ID
                        WHERE
	                        groups.名称 = '{0}'";

            sql = string.Format(sql, (role ?? "").Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);
            if (dt == null || strError != "" || dt.Rows.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string uid = DBTool.ToString(dt.Rows[i]["用户ID"]);

                if (!leaders.Contains(uid))
                {
                    leaders.Add(uid);
                }
            }

            return leaders.Contains(userID);

        }

        /// <summary>
        /// Looks up a group's 机构ID by exact name in a table qualified with a fixed database and
        /// schema. With several matches the last row read wins, and no match returns an empty
        /// string.
        /// </summary>
        public static string getManDeptID(string roleName)
        {
            string sql = string.Format("select 机构ID from [HFProject].[dbo].[FLOW_GROUPS] where 名称='{0}'", (roleName ?? "").Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            string deptID = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                deptID = dt.Rows[i]["机构ID"].ToString();
            }
            return deptID;
        }

        /// <summary>
        /// Returns the IDs of all users holding a role row in deptID. Unlike
        /// LimitsOfRank.getDeptManID, a query with no rows gives an empty array, not null.
        /// </summary>
        public static string[] getDeptManID(string deptID)
        {
            string sql = string.Format(@"select distinct FLOW_USERS.名称 ,FLOW_USERS.用户ID
                            from FLOW_USERS left join FLOW_USER_ROLE on  FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                            left join FLOW_GROUPS on FLOW_USERS.用户ID = FLOW_GROUPS.机构ID
                            where FLOW_USER_ROLE.机构ID= '{0}'", (deptID ?? "").Replace("'", "''"));
            List<string> userIDS = new List<string>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string userID = dt.Rows[i]["用户ID"].ToString();
                userIDS.Add(userID);

            }
            return userIDS.ToArray();
        }


        /// <summary>
        /// 描述：获取用户所在的顶级单位编码
        /// </summary>
        /// <param name="userID">用户ID [必填]</param>
        public static string GetUserTopDeptCode(string userID)
        {
            // Returns the first two '-'-separated segments of the user's type-1 group code, e.g.
            // "01-02-03" gives "01-02". A blank ID, a failed query, no such group or a one-segment
            // code gives an empty string.
            string topCode = "";                   //用户顶级编码
            string strError = "";                  //错误信息
            if (string.IsNullOrWhiteSpace(userID))
            {
                return topCode;
            }

            string sql = "SELECT groups.[编码], groups.[名称] FROM FLOW_USERS users LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 1 AND users.[用户ID] = '{0}'";
            sql = string.Format(sql, userID.Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);
            if (dt == null || strError != "" || dt.Rows.Count == 0)
            {
                return topCode;
            }

            topCode = dt.Rows[0]["编码"].ToString();
            string[] codes = topCode.Split('-');
            if (codes.Length < 2)
            {
                //没有顶级编码规则
                return "";
            }

            return codes[0] + "-" + codes[1];

        }

        /// <summary>
        /// 描述：根据用户ID查询用户的组织信息
        /// </summary>
        /// <param name="userID"></param>
        public static Dictionary<string, string> GetUserFullInfoByUserID(string userID)
        {
            // Fills 机构名称, 机构ID, 机构编码 and 顶级单位编码 from the first type-1 group row. 顶级单位名称 is added
            // only when a type-1 group carries the derived top code. LimitsOfRank.ProjectidLimits
            // reads only 机构ID from this result.
            Dictionary<string, string> result = new Dictionary<string, string>();  //返回结果
            string strError = "";//错误信息
            if (string.IsNullOrWhiteSpace(userID))
            {
                return result;
            }

            string sql = "SELECT groups.[名称], groups.[机构ID], groups.[编码] FROM FLOW_USERS users LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 1 AND users.[用户ID] = '{0}'";
            sql = string.Format(sql, userID.Replace("'", "''"));

            DataTable dtUserFullInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);

            // A blank ID, a failed query or a user without a type-1 group all return an empty
            // dictionary, so callers must check for a key before reading it.
            if (dtUserFullInfo == null || dtUserFullInfo.Rows.Count == 0 || strError != "")
            {
                return result;
            }

            DataRow drInfo = dtUserFullInfo.Rows[0];
            //用户所在单位名称
            string deptName = DBTool.ToString(drInfo["名称"]);
            //用户所在单位编码
            string deptCode = DBTool.ToString(drInfo["编码"]);
            //用户所在单位ID
            string deptID = DBTool.ToString(drInfo["机构ID"]);

            result.Add("机构名称", deptName);
            result.Add("机构ID", deptID);
            result.Add("机构编码", deptCode);


            //顶级单位编码
            string topDeptCode = "";

            // Empty segments are kept here, so "01--02" gives the top code "01-", while "01-02-03"
            // gives "01-02".
            string[] arruserdeptcode = deptCode.Split(new char[] { '-' });
            if (arruserdeptcode.Length >= 2)
            {
                topDeptCode = arruserdeptcode[0] + "-" + arruserdeptcode[1];
            }
            result.Add("顶级单位编码", topDeptCode);


            // The top unit's name comes from a second query on the derived code. If that query
            // fails, the four entries already added are still returned.
            sql = string.Format("SELECT * FROM FLOW_GROUPS  WHERE [类型]=1 AND [编码] ='{0}'", topDeptCode.Replace("'", "''"));
            DataTable dtTopDept = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);
            if (dtTopDept == null || strError != "" || dtTopDept.Rows.Count == 0)
            {
                return result;
            }

            //用户所在顶级单位名称
            string topDeptName = DBTool.ToString(dtTopDept.Rows[0]["名称"]);

            result.Add("顶级单位名称", topDeptName);

            return result;

        }

        /// <summary>
        /// 描述：获取用户的角色
        /// </summary>
        /// <param name="userID">用户ID [必填]</param>
        public static string[] GetUserRolesByUserID(string userID)
        {
            // Collects the distinct names of the user's type-2 groups in row order. A blank ID, a
            // query error or no rows yield an empty array.
            List<string> roles = new List<string>();
            string strError = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return roles.ToArray();
            }

            string sql = "SELECT groups.[名称], groups.[机构ID], groups.[编码] FROM FLOW_USERS users \r\n" +
                          "LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] \r\n" +
                          "LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 2 AND users.[用户ID] = '{0}'";
            sql = string.Format(sql, userID.Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);
            if (dt == null || strError != "" || dt.Rows.Count == 0)
            {
                return roles.ToArray();
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string role = DBTool.ToString(dt.Rows[i]["名称"]);

                if (!roles.Contains(role))
                {
                    roles.Add(role);
                }
            }

            return roles.ToArray();

        }
    }
}
