/*
 * Reads users, departments, roles and workflow cases from the workflow tables and returns them as
 * plain values, dictionaries, arrays, ProjectCaseInfo lists or Option lists. Every public method
 * follows the same path: check its input, fill a SQL template with string.Format, run it through
 * DatabaseHelper.Instance, and treat a null table or a non-empty error text as failure. Before any
 * caller value goes into SQL it passes through one of the three private helpers at the end, which
 * quote text, force numeric IDs or build IN lists. The class keeps no state of its own.
 * GetRoleManForSecondDispatchV2 calls getProjectCount for each candidate to weigh that person's
 * project load against limits read from the data dictionary.
 */
using CityWorkFlow.Module;
using MapgisCity_CaseManage.EF.Entities;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace ValsaTix
{
    /// <summary>
    /// 工程管理业务服务
    /// </summary>
    public partial class CaseManageOper
    {
        /// <summary>
        /// 判断用户角色
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="role"> 角色名</param>
        /// <returns></returns>
        public bool IsLoginLeader(string userID, string role)
        {
            // Collects every user ID linked through FLOW_USER_ROLE to any group whose name equals
            // role, then checks whether userID is among them; a blank user ID, a failed query or
            // an empty group all give false.
            string err = "";
            List<string> leaderInfos = new List<string>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                return false;
            }
            string sql = @"SELECT
	                        rol.[用户ID],
	                        rol.[机构ID]
                        FROM
	                        FLOW_USER_ROLE rol
                        LEFT JOIN FLOW_GROUPS groups ON rol.[机构ID] = groups.[机构ID]
                        WHERE
	                        groups.[名称] = '{0}'";

            // The role name is matched by exact equality inside a quoted literal, so its quotes
            // are doubled to keep the value inside that literal.
            sql = string.Format(sql, EscapeSqlValue(role));
            // 领导组角色数据
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            if (dt == null || err != "" || dt.Rows.Count == 0)
            {
                return false;
            }
            // The list only removes repeated IDs. The final check is an exact string comparison
            // against the IDs as the database returns them.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string role1 = DBTool.ToString(dt.Rows[i]["用户ID"]);
                if (!leaderInfos.Contains(role1))
                {
                    leaderInfos.Add(role1);
                }
            }
            return leaderInfos.Contains(userID);
        }
        /// <summary>
        /// 根据UserID获取用户部门编码
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string GetUserTopDeptCode(string userID)
        {
            // Returns the first two dash-separated segments of the code of the user's department
            // group (type 1), or an empty string when there is no user ID, no department row, a
            // query error, or a code with fewer than two segments.
            string deptCode = "";
            string err = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return deptCode;
            }
            string sql = "SELECT groups.[编码], groups.[名称] " +
                " FROM FLOW_USERS users " +
                " LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] " +
                " LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] " +
                " WHERE groups.[类型] = 1 " +
                " AND users.[用户ID] = {0}";
            // A user ID that is not a whole number becomes NULL, and in SQL "= NULL" is never
            // true, so such input finds no rows and returns an empty code.
            sql = string.Format(sql, NumericSqlValue(userID));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            if (dt == null || err != "" || dt.Rows.Count == 0)
            {
                return deptCode;
            }
            // Only the first row is read. The query has no ORDER BY, so if the user is in several
            // type 1 groups, the database's row order decides which code is used.
            deptCode = dt.Rows[0]["编码"].ToString();
            // Example: the code "A-B-C" splits into three parts and gives "A-B"; the code "A" has
            // one part and gives "".
            string[] arr = deptCode.Split('-');
            if (arr.Length < 2)
            {
                return "";
            }
            else
            {
                return arr[0] + "-" + arr[1];
            }
        }
        public Dictionary<string, string> GetUserFullInfoByUserID(string userID)
        {
            // Builds a dictionary that grows as each lookup succeeds. It is empty for a blank ID
            // or when no department row is found. It holds the three department keys plus 顶级单位编码
            // when the top-unit lookup fails, and all five keys on success, so callers must check
            // for a key before reading it.
            Dictionary<string, string> uInfo = new Dictionary<string, string>();
            string err = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return uInfo;
            }
            string sql = "SELECT groups.[名称], groups.[机构ID], groups.[编码] " +
                " FROM FLOW_USERS users " +
                " LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] " +
                " LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] " +
                " WHERE groups.[类型] = 1 " +
                " AND users.[用户ID] = {0}";
            sql = string.Format(sql, NumericSqlValue(userID));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            if (dt == null || err != "" || dt.Rows.Count == 0)
            {
                return uInfo;
            }
            // As in GetUserTopDeptCode, only the first department row is used.
            DataRow dr = dt.Rows[0];
            string deptName = DBTool.ToString(dr["名称"]);
            string deptID = DBTool.ToString(dr["机构ID"]);
            string deptCode = DBTool.ToString(dr["编码"]);
            uInfo.Add("机构名称", deptName);
            uInfo.Add("机构ID", deptID);
            uInfo.Add("机构编码", deptCode);

            string topDept = "";
            // Same two-segment rule as GetUserTopDeptCode. Here a short code does not end the
            // method: it leaves the top code empty, so 顶级单位编码 is always present once a department
            // was found.
            string[] arr = deptCode.Split('-');
            if (arr.Length >= 2)
            {
                topDept = arr[0] + "-" + arr[1];
            }
            uInfo.Add("顶级单位编码", topDept);
            // Finds the type 1 group whose code equals the derived top code, to get its name. All
            // columns are selected, but only 名称 is read.
            string sqlgetTopName = string.Format("SELECT * FROM FLOW_GROUPS  WHERE [类型]=1 AND [编码] ='{0}'", EscapeSqlValue(topDept));
            DataTable dtTopName = DatabaseHelper.Instance.ExecuteDataTable(sqlgetTopName, ref err);
            if (dtTopName == null || err != "" || dtTopName.Rows.Count == 0)
            {
                return uInfo;
            }
            // Only the first matching group's name is used if several groups share the code.
            string topdeptName = DBTool.ToString(dtTopName.Rows[0]["名称"]);
            uInfo.Add("顶级单位名称", topdeptName);
            return uInfo;
        }
        /// <summary>
        /// 根据UserID获取用户角色
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string[] GetUserRolesByUserID(string userID)
        {
            // Returns the distinct names of the user's type 2 groups (roles), in the order they
            // are first seen. Any failure or missing input gives an empty array, never null.
            List<string> roles = new List<string>();
            string err = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return roles.ToArray();
            }
            string sql = @"SELECT groups.[名称], groups.[机构ID], groups.[编码] FROM FLOW_USERS users 
                          LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] 
                          LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 2 AND users.[用户ID] = {0}";
            sql = string.Format(sql, NumericSqlValue(userID));
            DataTable rolegroupsDt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            if (rolegroupsDt == null || err != "" || rolegroupsDt.Rows.Count == 0)
            {
                return roles.ToArray();
            }
            for (int i = 0; i < rolegroupsDt.Rows.Count; i++)
            {
                string rolename = DBTool.ToString(rolegroupsDt.Rows[i]["名称"]);
                if (!roles.Contains(rolename))
                {
                    roles.Add(rolename);
                }
            }
            return roles.ToArray();
        }
        /// <summary>
        /// 获取承办中案件列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="projectName">项目名称 </param>
        /// <param name="easCode">工程编码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式：asc升序,desc降序</param>
        /// <param name="totalNum">用于返回符合条件的全部记录数</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="currentTakeMan"></param>
        /// <param name="applyMan"></param>
        /// <returns></returns>
        public List<ProjectCaseInfo> GetDoingFlowCaseList(string userID, string projectName, string easCode, int pageSize,
     int pageIndex, string sortFields, string direction, string currentTakeMan, string applyMan,
            string activeName, out int totalNum, out string statusCode, out string errMsg)
        {
            // Out parameters must be set before any return, so totals and status are cleared
            // first. statusCode stays empty on success.
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> list = new List<ProjectCaseInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return list;
            }
            // Every current to-do step (FLOWDOINGCASE) is joined to its project, node, flow and
            // LANDFLOWGLOB row, and the previous step is left-joined for its opinion. The geometry
            // table is joined in WHERE, so a project with no geometry row is left out. Each
            // STUFF(... FOR XML PATH('')) subquery joins one crew list per project into text and
            // drops the leading comma: names A and B give ",A,B", then "A,B". The three lists are
            // supervisors (unit 监理单位), project leads (type ending in 项目负责人) and constructors (施工员
            // of 管道安装施工单位).
            string sql = @"select main.*
                                , geom.id as GeoID
                                , doing.ID0
                                , doing.案件编号
                                , doing.案件名称
                                , doing.流程名称
                                , doing.流程ID
                                , doing.活动名称
                                , doing.活动ID
                                , doing.承办人
                                , doing.前承办人
                                , doing.承办人ID
                                , landPre.承办意见
                                , doing.承办时间
                                , doing.移交方向
                                , node.节点类型
                                , node.节点ID
                                , x1.JL as 监理人员
                                , y1.FZR as 项目负责人
                                , z1.SGY as 施工员
                            from  CIV_RENTELIN_PROJECT_CASEFLOW caseJoin left join CIV_RENTELIN_PROJECT_MAIN main on caseJoin.ProjectID=main.ID 
                                    left join (select y1.PROJECTID,STUFF((select ','+y2.名称  from (select y4.名称,y3.PROJECTID,
                                    y3.UNIT,y3.TYPE from CIV_RENTELIN_PROJECT_CREW y3,FLOW_USERS y4 where y3.USERID=
                                    y4.用户ID) y2 where y2.PROJECTID=y1.PROJECTID and y2.UNIT='监理单位' for xml path('')),1,1,'') 
                                    as JL from CIV_RENTELIN_PROJECT_CREW y1 group by y1.PROJECTID) x1 on x1.projectid = main.id
                                    left join (select h.PROJECTID,STUFF((select ','+x.名称  from (select n.名称,m.PROJECTID,
                                    m.UNIT,m.TYPE from CIV_RENTELIN_PROJECT_CREW m,FLOW_USERS n where m.USERID=
                                    n.用户ID) x where x.PROJECTID=h.PROJECTID and x.TYPE like '%项目负责人' for xml path('')),1,1,'') 
                                    as FZR from CIV_RENTELIN_PROJECT_CREW h group by h.PROJECTID) y1 on y1.projectid = main.id
                                    left join (select h.PROJECTID,STUFF((select ','+x.名称  from (select n.名称,m.PROJECTID,
                                    m.UNIT,m.TYPE from CIV_RENTELIN_PROJECT_CREW m,FLOW_USERS n where m.USERID=
                                    n.用户ID) x where x.PROJECTID=h.PROJECTID and unit = '管道安装施工单位' and x.TYPE = '施工员' for xml path('')),1,1,'') 
                                    as SGY from CIV_RENTELIN_PROJECT_CREW h group by h.PROJECTID) z1 on z1.projectid = main.id
                                , CIV_RENTELIN_PROJECT_GEOM geom
                                , FLOWDOINGCASE doing 
                                , FLOWNODE node
                                , FLOWCTRLTBL caseInfo
                                , LANDFLOWGLOB landNow left join LANDFLOWGLOB landPre on landNow.PRESTEP = landPre.ID0                    
                            where landNow.ID0 = doing.ID0
                                and geom.projectid = main.id
                                and doing.活动ID = node.活动ID
                                and doing.流程ID = caseInfo.流程ID
                                and caseJoin.CaseNO = doing.案件编号
                                and main.EXIST = 1 and caseJoin.EXIST=1 
                                and main.PROJECTNAME is not null";
            //工作组只显示自己的待办事件，系统管理员可看到全部承办中案件
            if (userID != "1")
            {
                // The user with ID "1" sees every in-progress case. Anyone else sees only steps
                // where they are the handler; their ID goes in as a number or as NULL.
                sql += string.Format(" and doing.承办人ID={0}", NumericSqlValue(userID));
            }
            //项目名称
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // The project name is matched as a substring through LIKE '%…%'.
                sql += string.Format(" and main.PROJECTNAME like '%{0}%'", EscapeSqlValue(projectName));
            }
            //工程编码
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                // The project code filter needs an exact match.
                sql += string.Format(" and main.EASCODE ='{0}'", EscapeSqlValue(easCode));
            }
            //活动
            if (!string.IsNullOrWhiteSpace(activeName))
            {
                // activeName is a comma-separated list of activity IDs. Example: "12, 'x', y"
                // becomes "12,'x','y'" in the IN clause.
                sql += string.Format(" and doing.活动ID in ({0})", InListSqlValues(activeName));
            }
            // The count runs on the filtered query before paging, so totalNum is the number of
            // matches across all pages, not the number of rows in this page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //根据sortFields分页查询数据
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 10 and pageIndex 3 give beginindex 21 and endindex 31. Paging
                // happens only when the page number, page size and sort field are all given;
                // otherwise every matching row is returned and direction has no effect.
                int beginindex = pageSize * (pageIndex - 1) + 1;
                int endindex = pageSize * pageIndex + 1;
                // Only the exact lower-case text "desc" asks for descending order; any other
                // value, "DESC" included, passes false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginindex, endindex, direction == "desc");
            }
            //执行查询
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // On failure the caller gets an empty list, status EX310002, and the database error
            // appended to the message.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return list;
            }
            // ID, PROJECTCODE, PROJECTNAME and the other Latin column names come from main.*, so
            // they must exist on CIV_RENTELIN_PROJECT_MAIN. If a name is missing from the result,
            // the DataRow indexer throws.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectCaseInfo info = new ProjectCaseInfo();
                DataRow dr = dt.Rows[i];
                info.ProjectID = DBTool.ToString(dr["ID"]);
                info.GeoID = DBTool.ToString(dr["GeoID"]);
                info.ProjectNO = DBTool.ToString(dr["PROJECTCODE"]);
                info.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                info.EasCode = DBTool.ToString(dr["EASCODE"]);
                info.ProjectPlace = DBTool.ToString(dr["PROJECTADDR"]);
                info.UseGasType = DBTool.ToString(dr["USEGASTYPE"]);
                info.CaseNO = DBTool.ToString(dr["案件编号"]);
                info.ApprovalMan = DBTool.ToString(dr["CREATEUSER"]);
                info.ApprovalTime = DBTool.ToDateString(dr["CREATETIME"]);
                info.StepID = DBTool.ToString(dr["ID0"]);
                info.ActiveName = DBTool.ToString(dr["活动名称"]);
                info.ActiveID = DBTool.ToString(dr["活动ID"]);
                info.FlowName = DBTool.ToString(dr["流程名称"]);
                info.FlowID = DBTool.ToString(dr["流程ID"]);
                info.AcceptTime = DBTool.ToDateString(dr["承办时间"]);
                info.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                info.UserID = DBTool.ToString(dr["承办人ID"]);
                info.UserName = DBTool.ToString(dr["承办人"]);
                info.PreUserName = DBTool.ToString(dr["前承办人"]);
                // Every row here is an open to-do step, so IsOver is fixed at "0".
                info.IsOver = "0";
                info.SuperMan = DBTool.ToString(dr["监理人员"]);
                info.BuildMan = DBTool.ToString(dr["项目负责人"]);
                info.ConstructMan = DBTool.ToString(dr["施工员"]);

                list.Add(info);
            }
            return list;
        }
        /// <summary>
        /// 获取承办过的案件
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectCaseInfo> GetDoneFlowCaseList(string userID, string projectName, string easCode, int pageSize, int pageIndex,
                                                         string sortFields, string direction, string currentTakeMan, string applyMan,
            string activeName, out int totalNum, out string statusCode, out string errMsg)
        {

            // Lists the cases the user has already handled. It uses the same filter, count and
            // paging pattern as GetDoingFlowCaseList but a different query and status code.
            totalNum = 0;
            statusCode = "";
            errMsg = "";

            List<ProjectCaseInfo> list = new List<ProjectCaseInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return list;
            }

            // For each case, doneStep keeps the user's newest (highest ID0) step that is not
            // purely current (现状标志 <> 1 or 历史标志 <> 0): if the user handled steps 5 and 9 of one
            // case, only 9 remains. lastStep supplies the opinion and previous handler. nextStep
            // is the newest step whose PRESTEP points at the done step, kept only when its 现状标志 is
            // 0, so 下一步ID0 is null otherwise.
            string sql = @"SELECT
	                            mainCase.*, flowCtrl.流程名称,
	                            flowNode.节点名称 AS 活动名称,
	                            nextStep.ID0 AS 下一步ID0,
	                            doneStep.ID0,
	                            doneStep.案件编号,
	                            doneStep.案件名称,
	                            doneStep.流程ID,
	                            doneStep.活动ID,
	                            doneStep.承办人ID,
	                            doneStep.承办时间,
	                            doneStep.办结时间,
	                            doneStep.移交方向,
	                            lastStep.承办意见,
	                            flowNode.节点类型,
	                            flowNode.节点ID,
	                            allCases.FinishFlag,
	                            cusUser.承办人,
	                            preUser.前承办人
                            FROM
	                            CIV_RENTELIN_PROJECT_CASEFLOW allCases
                            LEFT JOIN CIV_RENTELIN_PROJECT_MAIN mainCase ON allCases.ProjectID = mainCase.ID,
                            ( SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = {0} ) t WHERE rid = 1 ) doneStep
                            LEFT JOIN LANDFLOWGLOB lastStep ON lastStep.ID0 = doneStep.PRESTEP
                            LEFT JOIN ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY PRESTEP ORDER BY ID0 DESC ) FROM LANDFLOWGLOB ) nextStep ON nextStep.PRESTEP = doneStep.ID0 AND nextStep.rid = 1 AND nextStep.现状标志 = 0
                            LEFT JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID
                            AND doneStep.活动ID = flowNode.活动ID
                            LEFT JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID
                            LEFT JOIN ( SELECT 用户ID, 名称 AS 承办人 FROM FLOW_USERS ) cusUser ON doneStep.承办人ID = cusUser.用户ID
                            LEFT JOIN ( SELECT 用户ID, 名称 AS 前承办人 FROM FLOW_USERS ) preUser ON lastStep.承办人ID = preUser.用户ID
                            WHERE
	                            allCases.CaseNO = doneStep.案件编号
                            AND ( doneStep.现状标志 <> 1 OR doneStep.历史标志 <> 0 )
                            AND doneStep.承办人ID = {0}
                            AND doneStep.已办事件 IS NOT NULL
                            AND mainCase.EXIST = 1
                            AND allCases.EXIST = 1";

            // Both {0} placeholders get the same numeric user ID. The template is formatted before
            // the filters are appended, so braces in a project name or code are never read as
            // format placeholders.
            sql = string.Format(sql, NumericSqlValue(userID));
            //项目名称
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                sql += string.Format(" and mainCase.PROJECTNAME like '%{0}%'", EscapeSqlValue(projectName));
            }
            //工程编码
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                sql += string.Format(" and mainCase.EASCODE ='{0}'", EscapeSqlValue(easCode));
            }

            if (!string.IsNullOrWhiteSpace(activeName))
            {
                // Activity IDs go through the same IN-list conversion as in the to-do list.
                sql += string.Format(" and doneStep.活动ID in ({0})", InListSqlValues(activeName));
            }
            // As before, totalNum counts all matches before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //根据sortFields分页查询数据
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same page arithmetic as the to-do list: page 2 of size 20 gives rows 21 to 41 as
                // begin and end.
                int beginindex = pageSize * (pageIndex - 1) + 1;
                int endindex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginindex, endindex, direction == "desc");
            }
            //执行查询
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                // This method reports failure as Ex21002, unlike the EX310002 of the to-do list.
                statusCode = "Ex21002";
                errMsg = "查询信息错误,原因是" + errMsg;
                return list;
            }
            // GeoID, the three crew lists and IsOver are not in this query, so they are not
            // assigned on these records.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectCaseInfo info = new ProjectCaseInfo();
                DataRow dr = dt.Rows[i];
                info.ProjectID = DBTool.ToString(dr["ID"]);

                info.ProjectNO = DBTool.ToString(dr["PROJECTCODE"]);
                info.ProjectName = DBTool.ToString(dr["PROJECTNAME"]);
                info.EasCode = DBTool.ToString(dr["EASCODE"]);
                info.ProjectPlace = DBTool.ToString(dr["PROJECTADDR"]);
                info.UseGasType = DBTool.ToString(dr["USEGASTYPE"]);
                info.CaseNO = DBTool.ToString(dr["案件编号"]);
                info.ApprovalMan = DBTool.ToString(dr["CREATEUSER"]);
                info.ApprovalTime = DBTool.ToDateString(dr["CREATETIME"]);
                info.StepID = DBTool.ToString(dr["ID0"]);

                info.ActiveName = DBTool.ToString(dr["活动名称"]);
                info.ActiveID = DBTool.ToString(dr["活动ID"]);
                info.FlowName = DBTool.ToString(dr["流程名称"]);
                info.FlowID = DBTool.ToString(dr["流程ID"]);
                info.AcceptTime = DBTool.ToDateString(dr["承办时间"]);
                info.ProjectState = DBTool.ToString(dr["PROJECTSTATE"]);
                info.PreUserName = DBTool.ToString(dr["前承办人"]);
                info.UserName = DBTool.ToString(dr["承办人"]);
                list.Add(info);
            }
            return list;
        }

        public List<Option> GetRoleManForSecondDispatch(string caseNO, string manRole)
        {
            // Returns people who both belong to a department linked to the case and hold the named
            // role. Blank input or a failed first query gives the list gathered so far, which is
            // empty at that point.
            List<Option> mans = new List<Option>();
            string err = "";
            if (string.IsNullOrWhiteSpace(caseNO) || string.IsNullOrWhiteSpace(manRole))
            {
                return mans;
            }
            // First query: every member of any group listed as an active (EXIST=1) department of
            // the case.
            string sql = @"select users.用户ID,users.名称 from FLOW_USERS users
                         left join FLOW_USER_ROLE roles 
                         on  users.用户ID = roles.用户ID
                         where roles.机构ID 
                         in (select  GROUPID from CIV_RENTELIN_PROJECT_DEPART where CASENO='{0}' and EXIST=1)";
            sql = string.Format(sql, EscapeSqlValue(caseNO));
            DataTable allMans = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            if (allMans == null || err != "")
            {
                return mans;
            }
            for (int i = 0; i < allMans.Rows.Count; i++)
            {
                DataRow dr = allMans.Rows[i];
                Option option = new Option();
                option.value = DBTool.ToString(dr["用户ID"]);
                option.text = DBTool.ToString(dr["名称"]);
                mans.Add(option);
            }

            // Second query: every member of the type 2 group whose name equals manRole.
            string sqlRole = @"SELECT FLOW_USERS.用户ID, FLOW_USERS.[名称] FROM FLOW_USERS
                             LEFT JOIN FLOW_USER_ROLE
                             ON FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                             LEFT JOIN FLOW_GROUPS
                             ON FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID
                             WHERE FLOW_GROUPS.名称 = '{0}'  
                             AND FLOW_GROUPS.类型 = 2";
            sqlRole = string.Format(sqlRole, EscapeSqlValue(manRole));
            DataTable roleMans = DatabaseHelper.Instance.ExecuteDataTable(sqlRole, ref err);
            if (roleMans == null || err != "")
            {
                return mans;
            }
            // The result is the overlap of the two lists, in the order of the role query. Each
            // matching pair adds an entry, so a user returned by several rows of either query can
            // appear more than once.
            List<Option> roleMensList = new List<Option>();
            for (int i = 0; i < roleMans.Rows.Count; i++)
            {
                DataRow roleRow = roleMans.Rows[i];
                string userID = DBTool.ToString(roleRow["用户ID"]);
                string userName = DBTool.ToString(roleRow["名称"]);
                for (int j = 0; j < mans.Count; j++)
                {
                    if (userID == mans[j].value)
                    {
                        roleMensList.Add(mans[j]);
                    }
                }
            }
            return roleMensList;
        }

        /// <summary>
        /// 获取办理人
        /// </summary>
        /// <param name="caseNO">案件编号</param>
        /// <param name="manRole">角色</param>
        /// <returns>办理人的ID和名称</returns>
        public List<Option> GetRoleManForSecondDispatchV2(string caseNO, string manRole, string projectState)
        {
            // 返回结果
            List<Option> optionResult = new List<Option>();
            // Finds users who hold the role, belong to one of the case's departments and are not
            // blacklisted. For the supervising-engineer and crew-leader roles, it also drops
            // anyone whose weighted count of projects in the given states has reached the
            // configured limit.
            string err = "";
            if (string.IsNullOrWhiteSpace(caseNO) || string.IsNullOrWhiteSpace(manRole))
            {
                return optionResult;
            }
            //增加项目负责人 监理数量限制
            string[] projectStates = projectState.Split(',');
            string wheres = String.Empty;
            for (int i = 0; i < projectStates.Length; i++)
            {
                // 修改工程状态多个传入时sql解析异常
                projectStates[i] = "'" + EscapeSqlValue(projectStates[i]) + "'";
            }
            wheres = String.Join(",", projectStates);
            // 给监理和施工班组设置工程个数查询限制,默认为10和3
            double JG_lider = 10;
            double GLSG_lider = 3;
            string sqlgetXitongPz = "SELECT child.NODENAME, child.NODEVALUE, parent.NODENAME AS PARENTNAME FROM SYSDATADICTIONARY child " +
                                      "LEFT JOIN SYSDATADICTIONARY parent ON child.PARENTID = parent.NODEID " +
                                      "WHERE parent.PARENTID =- 1 AND child.NODENAME = '个数' AND parent.NODENAME IN ( '监理工程数目上限', '施工班组长工程上限' )";
            DataTable dtgetXitongPz = DatabaseHelper.Instance.ExecuteDataTable(sqlgetXitongPz, ref err);
            if (dtgetXitongPz != null)
            {
                for (int i = 0; i < dtgetXitongPz.Rows.Count; i++)
                {
                    string type = dtgetXitongPz.Rows[i]["PARENTNAME"].ToString();
                    if (type == "监理工程数目上限")
                    {
                        // The limit is read as an integer and stored as a double, because the
                        // counts it is compared with are weighted and can be fractional.
                        JG_lider = CityServer.Lawer.DBTool.ToInt(dtgetXitongPz.Rows[i]["NODEVALUE"]);
                    }
                    if (type == "施工班组长工程上限")
                    {
                        GLSG_lider = CityServer.Lawer.DBTool.ToInt(dtgetXitongPz.Rows[i]["NODEVALUE"]);
                    }
                }
            }
            // Each user is joined to their role groups (type 2). deptView adds each user's
            // department groups (type 1), so one user can produce several rows if they are in
            // several matching departments.
            string sql = @"SELECT users.[用户ID], users.[名称], groups.[名称] AS 角色, deptView.[名称] AS 部门, deptView.[机构ID] FROM FLOW_USERS users 
                             LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] 
                             LEFT JOIN ( SELECT FLOW_USERS.[用户ID], FLOW_GROUPS.[机构ID], FLOW_GROUPS.[名称] FROM FLOW_USERS LEFT JOIN FLOW_USER_ROLE ON FLOW_USERS.[用户ID] = FLOW_USER_ROLE.[用户ID] 
                             LEFT JOIN FLOW_GROUPS ON FLOW_USER_ROLE.[机构ID] = FLOW_GROUPS.[机构ID] WHERE FLOW_GROUPS.[类型] = 1 ) deptView ON deptView.[用户ID] = users.[用户ID] 
                             WHERE groups.[类型] = 2";
            // 根据角色名和案件编号筛选 
            sql += string.Format(" and groups.名称 ='{0}' and deptView.机构ID in (SELECT GROUPID FROM CIV_RENTELIN_PROJECT_DEPART WHERE CASENO ='{1}')", EscapeSqlValue(manRole), EscapeSqlValue(caseNO));
            // 过滤黑名单
            sql += " and users.用户ID not in ( select USERID from CIV_RENTELIN_PROJECT_BLACKLIST where EXIST = 1 ) ";
            // 进行查询
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref err);
            // No rows or an error gives an empty list.
            if (dt == null ||
                dt.Rows.Count == 0 ||
                err != "")
            {
                return optionResult;
            }
            #region 查询办理下属部门或角色下已办理的数量，超过上限则不显示
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                //获取查询到的人名
                DataRow dr = dt.Rows[i];
                string userId = DBTool.ToString(dr["用户ID"]);
                string userName = DBTool.ToString(dr["名称"]);
                // The template is declared again on every pass because string.Format replaces its
                // placeholders. Reusing the already formatted text would keep the previous user's
                // ID and role.
                string sqlSle =
                    @"SELECT
		                     main.PROJECTTYPE,
                             COUNT(main.PROJECTTYPE) 数量
	                         FROM
		                    [CIV_RENTELIN_PROJECT_CREW] crew
	                        LEFT JOIN CIV_RENTELIN_PROJECT_MAIN main ON crew.PROJECTID = main.ID
	                       WHERE
		                  crew.USERID = {0}
	                     AND crew.TYPE = '{1}' and main.PROJECTSTATE in({2})  GROUP BY main.PROJECTTYPE";
                //判断如果是监理工程师角色，查询已办理的工程数量
                switch (manRole)
                {
                    // Counts the user's crew rows of this role on projects in the given states,
                    // grouped by project type, then weighs each group. Example with default
                    // weights: 12 民用 ×1 plus 4 工商 ×0.5 gives 14, which is not below 10, so the
                    // engineer is left out.
                    case "专业监理工程师":
                        sqlSle = string.Format(sqlSle, NumericSqlValue(userId), EscapeSqlValue(manRole), wheres);
                        var dtSle = DatabaseHelper.Instance.ExecuteDataTable(sqlSle, ref err);
                        double count = 0;
                        if (dtSle != null && dtSle.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtSle.Rows.Count; j++)
                            {

                                // The query aliases the column PROJECTTYPE but the code asks for
                                // "projecttype". DataRow falls back to a case-insensitive column
                                // match, so this resolves.
                                count += getProjectCount(Convert.ToDouble(dtSle.Rows[j]["数量"]), dtSle.Rows[j]["projecttype"].ToString());
                            }
                        }
                        //数量小于阈值，加载当前遍历的人名
                        if (count < JG_lider)
                        {
                            Option option = new Option();
                            option.value = userId;
                            option.text = userName;
                            optionResult.Add(option);
                        }
                        break;
                    //判断如果是施工班组长
                    case "施工班组长":
                        // Same count for crew leaders against GLSG_lider. Example: 2 改造 projects
                        // ×1 gives 2, below the default 3, so the leader is offered.
                        sqlSle = string.Format(sqlSle, NumericSqlValue(userId), EscapeSqlValue(manRole), wheres);
                        var dtSgy = DatabaseHelper.Instance.ExecuteDataTable(sqlSle, ref err);
                        double countSgy = 0;
                        if (dtSgy != null && dtSgy.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtSgy.Rows.Count; j++)
                            {
                                countSgy += getProjectCount(Convert.ToDouble(dtSgy.Rows[j]["数量"]), dtSgy.Rows[j]["projecttype"].ToString());
                            }
                        }
                        //数量小于阈值，加载当前遍历的人名
                        if (countSgy < GLSG_lider)
                        {
                            Option option = new Option();
                            option.value = userId;
                            option.text = userName;
                            optionResult.Add(option);
                        }

                        break;
                    // Every other role is offered without a project-count limit.
                    default:
                        Option option1 = new Option();
                        option1.value = userId;
                        option1.text = userName;
                        optionResult.Add(option1);
                        break;
                }
            }
            #endregion
            //返回结果
            return optionResult;
        }

        /// <summary>
        /// 加权项目数量
        /// </summary>
        /// <param name="count">工程数量</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public double getProjectCount(double count, string type)
        {
            // Reloads the 加权系数 dictionary on every call. GetRoleManForSecondDispatchV2 calls this
            // once per project-type row per candidate.
            List<CityWorkFlow.Entity.DataDict> htQzxsList = CityWorkFlow.Module.WorkFlowSupport.getDataDict("加权系数");
            // Defaults: 工商 weighs 0.5 and the other four types weigh 1. A dictionary entry with an
            // empty value keeps the default, and any other value is converted to double.
            double minSelfEmployed = 0.5;
            double normalCount = 1;
            double reConstructCount = 1;
            double factoryCount = 1;
            double pipeCount = 1;
            double result = 0;
            // 先获取字典表中所有的工程类型对应的系数
            if (htQzxsList != null && htQzxsList.Count != 0)
            {
                for (int i = 0, len = htQzxsList.Count; i < len; i++)
                {
                    switch (htQzxsList[i].NODENAME)
                    {
                        case "民用":
                            normalCount = htQzxsList[i].NODEVALUE == "" ? 1 : Convert.ToDouble(htQzxsList[i].NODEVALUE);
                            break;
                        case "工商":
                            minSelfEmployed = htQzxsList[i].NODEVALUE == "" ? 0.5 : Convert.ToDouble(htQzxsList[i].NODEVALUE);
                            break;
                        case "改造":
                            reConstructCount = htQzxsList[i].NODEVALUE == "" ? 1 : Convert.ToDouble(htQzxsList[i].NODEVALUE);
                            break;
                        case "厂站":
                            factoryCount = htQzxsList[i].NODEVALUE == "" ? 1 : Convert.ToDouble(htQzxsList[i].NODEVALUE);
                            break;
                        case "管网":
                            pipeCount = htQzxsList[i].NODEVALUE == "" ? 1 : Convert.ToDouble(htQzxsList[i].NODEVALUE);
                            break;
                    }
                }
            }
            // 再获取需要的工程类型系数
            switch (type)
            {
                case "民用":
                    result = count * normalCount;
                    break;
                case "工商":
                    result = count * minSelfEmployed;
                    break;
                case "改造":
                    result = count * reConstructCount;
                    break;
                case "厂站":
                    result = count * factoryCount;
                    break;
                case "管网":
                    result = count * pipeCount;
                    break;
            }
            // 给出结果
            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps the value inside a quoted SQL literal: a'b becomes
            // a''b. Null is returned unchanged, and string.Format writes a null argument as
            // nothing.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 数值型SQL参数，非数值时返回NULL
        /// </summary>
        private static string NumericSqlValue(string value)
        {
            long number;
            // Returns the caller's own text when it parses as a long, otherwise the SQL keyword
            // NULL: "42" stays "42", "abc" becomes NULL. That NULL makes equality tests match no
            // rows.
            return long.TryParse(value, out number) ? value : "NULL";
        }

        /// <summary>
        /// 逗号分隔的IN列表值，数值原样保留，其余按字符串转义
        /// </summary>
        private static string InListSqlValues(string values)
        {
            // Each item is trimmed. Whole numbers are rewritten from the parsed value, so "007"
            // becomes 7. Everything else becomes a quoted, escaped string.
            string[] items = values.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                long number;
                if (long.TryParse(item, out number))
                {
                    items[i] = number.ToString();
                    continue;
                }
                // An item already wrapped in quotes is unwrapped and its doubled quotes undone
                // before it is escaped again, so it is not quoted twice: 'o''k' becomes o'k and
                // then 'o''k'.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                items[i] = "'" + EscapeSqlValue(item) + "'";
            }
            return string.Join(",", items);
        }
    }
}
