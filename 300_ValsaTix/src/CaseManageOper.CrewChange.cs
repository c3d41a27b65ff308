/*
 * Decides whether a project's crew assignment may be changed, and applies the change inside one
 * database transaction. Static helpers answer questions from the database: whether listed projects
 * still have unfinished second-level dispatch cases, whether a user has unfinished cases, is
 * blacklisted, or belongs to a top-level group, and how many building projects a user already sits
 * on compared with a configured cap. ChangeDeptRoleUser combines them. A project with unfinished
 * dispatch has its dispatch, workflow and crew rows wiped. Otherwise the permission checks run,
 * then the dispatch and crew rows are updated or inserted, with a history row that
 * crewChangeHistroy pages back out. SqlEscape and SqlQuotedList double the single quotes in every
 * value spliced into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using Robot;
using CityServer.Lawer;
using MelveTec.WorkFlowModel;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;

namespace ValsaTix
{
    /// <summary>
    /// 案卷管理
    /// </summary>
    public partial class CaseManageOper
    {
        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的字符串</returns>
        private static string SqlEscape(object value)
        {
            // Null becomes an empty string; otherwise each single quote is doubled so the value
            // stays inside its quoted literal, e.g. O'Neil becomes O''Neil.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
        /// <summary>
        /// 将逗号分隔的值转换为带引号的SQL列表
        /// </summary>
        /// <param name="values">逗号分隔的值</param>
        /// <returns>SQL列表字符串</returns>
        private static string SqlQuotedList(string values)
        {
            // Splits on commas, then trims, escapes and quotes each piece and rejoins them for an
            // IN list: "P1, P2" yields 'P1','P2'.
            return string.Join(",", (values ?? "").Split(',').Select(v => "'" + SqlEscape(v.Trim()) + "'").ToArray());
        }
        /// <summary>
        /// 判断工程案卷信息是否一二级都已经分派完成
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <returns>是否分派完成</returns>
        public static bool isProjectSeoncdDispatchAllFinished(string projectID)
        {
            // Starts as true, so a query that throws or returns no rows counts as all finished.
            bool bAllFinished = true;
            // 根据项目在案分派表和案件流程表查询，未分派完成的记录
            string strSQL = string.Format(@"
                        SELECT
	                        ProjectID
                        FROM
	                        (
		                        SELECT
			                        depart.ProjectID,
			                        COUNT (caseflow.finishflag) AS ALLNOTFinish
		                        FROM
			                        CIV_RENTELIN_PROJECT_DEPART depart
		                        LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW caseflow ON depart.CASENO = caseflow.CaseNO
		                        AND caseflow.finishflag = 0
		                        WHERE
			                        len(depart.CASENO) > 0
		                        GROUP BY
			                        depart.PROJECTID
	                        ) t
                        WHERE
	                        t.ALLNOTFinish > 0 and ProjectID in ( {0} ) ", SqlQuotedList(projectID));
            try
            {
                // 执行查询
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL);
                // 判断是否有分派二级未完成的工程
                if (dt.Rows != null && dt.Rows.Count > 0)
                {
                    // One listed project with an unfinished case makes the whole answer false.
                    bAllFinished = false;
                }
            }
            catch (Exception)
            {

            }
            return bAllFinished;
        }
        /// <summary>
        /// 用户包含状态为未完成的案件
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>true-存在且未完成，false-不存在或完成</returns>
        public static bool isUserHasDoingCase(string userID)
        {
            // Defaults to true; only a non-null table with zero rows clears it.
            bool bHas = true;
            // 根据项目在案分派表和案件流程表查询，未分派完成的记录.防止个别人未分派案件再次被分派。已领取
            string strSQL = string.Format(@"
                    select * from CIV_RENTELIN_PROJECT_CASEFLOW
                    where caseno in
                    (
                        select distinct 案件编号 from LANDFLOWGLOB where 承办人ID = '{0}'
                    )
                    and FinishFlag = 0", SqlEscape(userID));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL);
            if (dt != null && dt.Rows.Count == 0)
            {
                bHas = false;
            }
            return bHas;
        }
        /// <summary>
        /// 判断用户是否存在黑名单
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public static bool isUserInBlackList(string userID)
        {
            bool bIn = true;
            // True whenever at least one blacklist row for the user has exist = 1; rows with other
            // exist values do not count.
            string strSQL = string.Format("select * from CIV_RENTELIN_PROJECT_BLACKLIST where exist = 1 and USERID = '{0}'", SqlEscape(userID));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL);
            if (dt.Rows.Count < 1)
            {
                bIn = false;
            }
            return bIn;
        }
        /// <summary>
        /// 获取用户当前施工任务情况
        /// </summary>
        /// <param name="roleName">函线公司角色</param>
        /// <param name="userID">用户ID</param>
        /// <returns>用户当前工作数</returns>
        public static int GetUserNowWorkCount(string roleName, string userID)
        {
            int num = 0;
            string sErrMsg = "";
            try
            {
                // Counts crew rows on projects whose PROJECTSTATE is 在建; a user on three building
                // projects in the same role counts 3.
                string sqlStr = @"select count(*) from CIV_RENTELIN_PROJECT_CREW where 1=1 AND PROJECTID IN ( SELECT ID FROM CIV_RENTELIN_PROJECT_MAIN WHERE PROJECTSTATE IN ( '在建' ))";
                // An empty role or user omits that filter, so passing both empty counts every crew
                // row on building projects.
                if (!string.IsNullOrEmpty(roleName))
                {
                    sqlStr += string.Format(" and type = '{0}' ", SqlEscape(roleName));
                }
                if (!string.IsNullOrEmpty(userID))
                {
                    sqlStr += string.Format(" and userID = '{0}' ", SqlEscape(userID));
                }
                // Any exception leaves num at 0, which PermissionControlUser reads as no current
                // work.
                num = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlStr, ref sErrMsg));
            }
            catch (Exception)
            {

            }
            return num;

        }
        /// <summary>
        /// 获取设定的节点值 
        /// </summary>
        /// <param name="nodeName">设定的子节点名称</param>
        /// <param name="parentNodeName">设定的父节点名称</param>
        /// <returns>int</returns>
        public static int GetDictWorkCount(string nodeName, string parentNodeName)
        {
            int iSetCount = 0;
            // 获取字典库 二级审批工程任务上限
            DataDict nodeObj = WorkFlowSupport.getNodeFromDataDic(nodeName, parentNodeName);
            if (nodeObj != null)
            {
                // A missing node or a non-numeric NODEVALUE leaves 0, and PermissionControlUser
                // treats 0 as no cap, so its limit check is skipped.
                int.TryParse(nodeObj.NODEVALUE, out iSetCount);
            }
            return iSetCount;

        }
        /// <summary>
        /// 判断用户是否属于某个部门
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="departName"></param>
        /// <returns></returns>
        public static bool IsUserInDepart(string userID, string departName)
        {
            bool bResult = false;
            // Links each user's group to every type-1 group whose code is a prefix of it: a group
            // coded 01-03 matches a type-1 group coded 01 because left('01-03', 2) = '01'.
            // Membership therefore holds for the named group and any group beneath it.
            string strSQL = $@"
                        select 
                        users.用户id,
                        users.名称,
                        groups.名称 as 部门,
                        groups.编码,
                        ogroups.编码 as 一级编码,
                        ogroups.名称 as 一级部门
                        from flow_users users 
                        left join flow_user_role roles on users.用户ID = roles.用户ID
                        left join flow_groups groups on roles.机构ID = groups.机构ID
                        left join flow_groups ogroups on left(groups.编码, len(ogroups.编码)) = ogroups.编码 and ogroups.类型 = 1
                        where 1=1 and ogroups.名称 is not null ";
            // An empty user or department drops that filter; with both empty the result is true if
            // any user has such a group at all.
            if (!string.IsNullOrEmpty(userID))
            {
                strSQL += $" and users.用户ID = '{SqlEscape(userID)}' ";
            }
            if (!string.IsNullOrEmpty(departName))
            {
                strSQL += $" and ogroups.名称 = '{SqlEscape(departName)}' ";
            }
            if (DatabaseHelper.Instance.ExecuteDataTable(strSQL).Rows.Count > 0)
            {
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// 用户角色变更
        /// </summary>
        /// <param name="changedUser">用户变更信息</param>
        /// <param name="ErrCode"></param>
        /// <param name="ErrMsg"></param>
        /// <returns>< 0 -失败，=4 变更成功</returns>
        public int ChangeDeptRoleUser(ChangedUser changedUser, out string ErrCode, out string ErrMsg)
        {
            ErrCode = "";
            ErrMsg = "";
            int nResult = 0;
            // The connection opened here carries one transaction shared by every command below;
            // every exit passes through the finally block that closes it.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            cmd.Transaction = tran;
            // The dispatch-finished check runs first through DatabaseHelper, outside this
            // transaction, and chooses between the wipe branch and the permission-checked update
            // branch.
            try
            {
                // 判断工程是否已经分派完成
                bool bFinish = CaseManageOper.isProjectSeoncdDispatchAllFinished(changedUser.ProjectID);
                // 查询分派表中该记录
                string cmdSql = string.Format(
                    @"select ID from CIV_RENTELIN_PROJECT_DEPART where PROJECTID = '{0}' ",
                    SqlEscape(changedUser.ProjectID));

                cmd.CommandText = cmdSql;

                int nDepartID = 0;
                // Takes the first dispatch row ID for the project; a null result or a value below
                // 1 means the project was never dispatched.
                object obj = cmd.ExecuteScalar();
                if (obj != null)
                {
                    nDepartID = DBTool.ToInt(obj);
                }
                // Nothing has been written yet, so returning 8 leaves the transaction uncommitted,
                // and the finally block closes the connection.
                if (nDepartID < 1)
                {
                    // 判断工程任务是否已经分派一级到二级工程公司
                    nResult = 8;
                    ErrMsg = "已清除工程分派人员, 请重新进行一二级分派!";//未分派相关一二级单位，不进行清除处理
                    return nResult;
                }
                // 分派是否尚未结束.如果当前已分派的部门/人员还未开始施工时，则直接清除。如果有施工则提示不可清除，要先将工程完成后才能清除
                // 归档后，也无法清除，因实例流程实例已经完成
                if (bFinish == false)
                {
                    // 清除工程在案分派表
                    string cmdSqlDeleteProjectDepart = string.Format(
                        @"
                            delete from FLOWDOINGCASE
                                where 案件编号 in (
	                                select caseno from CIV_RENTELIN_PROJECT_DEPART where projectid = '{0}'
                                );
                            delete from LANDFLOWGLOB
                                where 案件编号 in (
	                                select caseno from CIV_RENTELIN_PROJECT_DEPART where projectid = '{1}'
                                );
                            delete from CIV_RENTELIN_PROJECT_CASEFLOW 
                                where caseno in (
	                                select caseno from CIV_RENTELIN_PROJECT_DEPART where projectid = '{2}'
                                );
                            delete from CIV_RENTELIN_PROJECT_DEPART where projectid = '{3}'; 
                            delete from CIV_RENTELIN_PROJECT_CREW where projectid = '{4}';
                            ", SqlEscape(changedUser.ProjectID), SqlEscape(changedUser.ProjectID), SqlEscape(changedUser.ProjectID), SqlEscape(changedUser.ProjectID), SqlEscape(changedUser.ProjectID));
                    // The batch deletes the FLOWDOINGCASE, LANDFLOWGLOB and case-flow rows first,
                    // because each of their subqueries reads case numbers from
                    // CIV_RENTELIN_PROJECT_DEPART. Deleting the dispatch rows earlier would leave
                    // those workflow rows behind. The crew rows for the project go last.
                    cmd.CommandText = cmdSqlDeleteProjectDepart;
                    // Tests the affected count reported for the whole batch. Zero means nothing
                    // was removed, and the method then returns 0 with EX1000.
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        nResult = 4;
                        ErrMsg = "工程尚未完成所有二级分派, 直接清除已分派人员及案卷信息成功!";
                    }
                    else
                    {
                        ErrCode = "EX1000";
                        ErrMsg = "工程尚未完成所有二级分派, 直接清除已分派人员及案卷信息失败!";
                    }
                }
                else
                {
                    // 判断操作人为是部门时，操作被操作人的事务是否为空，为空则可以清除，不为空则不能清除。
                    // 判断操作人为其他时，操作的事务是否为空，为空则可以清除，不为空则不能清除。
                    // 控制操作人当前是否能进行清除人员操作
                    nResult = this.PermissionControlUser(changedUser, out ErrCode, out ErrMsg);
                    // 判断该操作用户如果是部门，则操作用户需要已分派完所有部门，如果非部门，则操作被操作人不能均在办
                    if (nResult < 0)
                    {
                        // A blacklisted incoming user, or one at the role's project cap, stops
                        // here with -1 before anything is written.
                        return nResult;
                    }
                    // 如果已经分派人员，需要清除时，交给此处控制
                    if (changedUser.CIV_Depart_TableID != 0 && changedUser.CIV_Crew_TableID != 0)
                    {
                        // 控制被操作人当前是否能进行被清除人员操作
                        nResult = this.PermissionControlledUser(changedUser, out ErrCode, out ErrMsg);
                        // PermissionControlledUser checked the outgoing user (UserID): unless the
                        // role is 施工班组长, any unfinished case blocks the swap.
                        if (nResult < 0)
                        {
                            return nResult;
                        }
                        // 非修改自己时，如果隶属的公司类型发生改变，则确定原公司还有没有在办任务，（以人员在办状态为准）
                        if (changedUser.DeptID != changedUser.ChangedDeptID && this.PermissionCotrolledDept(changedUser, out ErrCode, out ErrMsg) < 0)
                        {
                            // When the unit changes, every crew member of the old unit on this
                            // project must also pass PermissionControlledUser; their combined
                            // messages are prefixed here.
                            ErrMsg = "变更新单位时原单位仍有在办任务," + ErrMsg;
                            return -1;
                        }
                        // 修改分派/人员表
                        string cmdSqlUpdateProjectDepart = @"update CIV_RENTELIN_PROJECT_DEPART set type = '{0}', companytype = '{1}', GroupID = '{2}', DispatchMan = '{3}', DispatchManID = '{4}'  where ID = '{5}'; ";
                        string cmdSqlUpdateProjectCrew = @"update CIV_RENTELIN_PROJECT_CREW set unit = '{0}', type = '{1}', userid = '{2}', username = '{3}', department = '{4}' where ID = '{5}'; ";
                        string cmdSqlInserUserRecord = @"insert into CIV_RENTELIN_PROJECT_USER_CHANGE_RECORD 
                                               ( ChangeDeptName, ChangeDeptID, ChangeRoleName, ChangeUserName, ChangeUserID, ChangedDeptName, ChangedDeptID, ChangedUserName, ChangedUserID, ChangeTime, ChangeOperatorName, ChangeOperatorID , ProjectID) 
                                        values ( '{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', '{10}', '{11}', '{12}' );";
                        cmdSqlUpdateProjectDepart = string.Format(cmdSqlUpdateProjectDepart,
                                SqlEscape(changedUser.FirstDeptName), SqlEscape(changedUser.SecondDeptName), SqlEscape(changedUser.ChangedDeptID),
                                SqlEscape(changedUser.ChangeOperatorName), SqlEscape(changedUser.ChangeOperatorID), SqlEscape(changedUser.CIV_Depart_TableID));
                        cmdSqlUpdateProjectCrew = string.Format(cmdSqlUpdateProjectCrew,
                                                                SqlEscape(changedUser.SecondDeptName), SqlEscape(changedUser.RoleName),
                                                                SqlEscape(changedUser.ChangedUserID), SqlEscape(changedUser.ChangedUserName),
                                                                SqlEscape(changedUser.ChangedDeptID), SqlEscape(changedUser.CIV_Crew_TableID));
                        cmdSqlInserUserRecord = string.Format(cmdSqlInserUserRecord,
                                                                SqlEscape(changedUser.DeptName), SqlEscape(changedUser.DeptID),
                                                                SqlEscape(changedUser.RoleName), SqlEscape(changedUser.UserName),
                                                                SqlEscape(changedUser.UserID), SqlEscape(changedUser.ChangedDeptName),
                                                                SqlEscape(changedUser.ChangedDeptID), SqlEscape(changedUser.ChangedUserName),
                                                                SqlEscape(changedUser.ChangedUserID), DateTime.Now.ToString(),
                                                                SqlEscape(changedUser.ChangeOperatorName), SqlEscape(changedUser.ChangeOperatorID), SqlEscape(changedUser.ProjectID));
                        // Replacing a user with the same user still updates both rows but writes
                        // no history entry.
                        if (changedUser.UserID == changedUser.ChangedUserID)
                        {
                            cmdSqlInserUserRecord = "";
                        }
                        // The updates and the history insert run as one command, so they commit or
                        // roll back together. On this path nResult keeps the 1 returned by the
                        // permission checks.
                        cmd.CommandText = cmdSqlUpdateProjectDepart + cmdSqlUpdateProjectCrew + cmdSqlInserUserRecord;
                        cmd.ExecuteNonQuery();
                    }
                    else // 当 分派进工程表 和人员表 均不存在该记录时，进行新增未分派人员到该工程
                    {
                        // 判断部门是否已有该设计公司或监理公司或施工公司
                        string sqlCompanyExist = string.Format(@"select ID from CIV_RENTELIN_PROJECT_DEPART where COMPANYTYPE = '{0}' and PROJECTID = '{1}' ", SqlEscape(changedUser.SecondDeptName), SqlEscape(changedUser.ProjectID));
                        // Reuses an existing dispatch row for this project whose COMPANYTYPE
                        // equals the second-level name, so later additions for the same company
                        // share one row.
                        cmd.CommandText = sqlCompanyExist;
                        int nDepartIDNew = 0;
                        object objCompanyExist = cmd.ExecuteScalar();
                        if (objCompanyExist != null)
                        {
                            nDepartIDNew = DBTool.ToInt(objCompanyExist);
                        }
                        // 部门尚未分派该工程公司
                        string strDepartAdd = @"insert into CIV_RENTELIN_PROJECT_DEPART (PROJECTID,TYPE,COMPANYTYPE,GROUPID,CASENO,DISPATCHMAN,DISPATCHMANID,PRIVELIGEMAN,EXIST) 
                             values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',{8});";
                        // @@IDENTITY is read in the same batch as the insert, so it returns the ID
                        // that insert just generated on this connection.
                        string strDepartAddSelSql = @" select @@IDENTITY";

                        string strCrewAdd = @"insert into CIV_RENTELIN_PROJECT_CREW (PROJECTID,UNIT,TYPE,USERID,USERNAME,EXIST,CONSTRUCTID,DEPARTMENT) values ('{0}','{1}','{2}','{3}','{4}',{5},{6},'{7}');";

                        // A dispatch row is inserted only when none matched, with an empty case
                        // number and EXIST 1.
                        if (nDepartIDNew == 0)
                        {
                            strDepartAdd = string.Format(strDepartAdd, SqlEscape(changedUser.ProjectID), SqlEscape(changedUser.FirstDeptName),
                                                         SqlEscape(changedUser.SecondDeptName), SqlEscape(changedUser.DeptID), "", SqlEscape(changedUser.ChangeOperatorName),
                                                         SqlEscape(changedUser.ChangeOperatorID), "", 1);

                            cmd.CommandText = strDepartAdd + strDepartAddSelSql;
                            nDepartIDNew = DBTool.ToInt(cmd.ExecuteScalar());
                        }

                        // The crew row's CONSTRUCTID stores the dispatch row ID, which is the key
                        // GetDispatchedDeptRoleUserREST joins crew to dispatch on.
                        strCrewAdd = string.Format(strCrewAdd, SqlEscape(changedUser.ProjectID), SqlEscape(changedUser.SecondDeptName),
                                                    SqlEscape(changedUser.RoleName), SqlEscape(changedUser.ChangedUserID), SqlEscape(changedUser.ChangedUserName),
                                                    1, nDepartIDNew, SqlEscape(changedUser.DeptID));
                        cmd.CommandText = strCrewAdd;
                        cmd.ExecuteNonQuery();
                    }
                }

                // Reached only when no step returned early or threw; commits the wipe, the update
                // or the insert.
                tran.Commit();

            }
            catch (Exception e)
            {
                // Any failure undoes the transaction and reports -1 with EX1001 and the exception
                // text.
                tran.Rollback();
                conn.Close();
                nResult = -1;
                ErrCode = "EX1001";
                ErrMsg = e.Message.ToString();
            }
            finally
            {
                conn.Close();
            }
            return nResult;
        }

        /// <summary>
        /// 查询用户变更历史记录
        /// </summary>
        /// <param name="userID">当前登录用户ID</param>
        /// <param name="projectID">工程ID</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序/降序</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息提示</param>
        /// <returns></returns>
        public List<crewChangeHistroyModel> crewChangeHistroy(string userID, string projectID, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<crewChangeHistroyModel> rhiModelList = new List<crewChangeHistroyModel>();
            // A blank caller ID ends the call with EX21001 and an empty list before any query
            // runs.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return rhiModelList;
            }
            string sql = string.Format("select * from [CIV_RENTELIN_PROJECT_USER_CHANGE_RECORD] where ProjectID='{0}' ", SqlEscape(projectID));
            // The total comes from the unpaged query, so it counts every history row for the
            // project.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            // Paging applies only with a positive page size, a positive index and a sort field;
            // otherwise every row returns in no set order.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For page 2 of size 10, start is 11 and end is 21; GetPagedQuerySql2 receives
                // these bounds and whether the order is descending.
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                var _Oper = DatabaseHelper.Instance.Oper;
                sql = _Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A null table or any error text yields EX310002 and an empty list.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return rhiModelList;
            }
            // Each row maps column for column into a model. ChangeTime returns as the text written
            // by DateTime.Now.ToString() in ChangeDeptRoleUser.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                crewChangeHistroyModel rhiModel = new crewChangeHistroyModel();
                DataRow dr = dt.Rows[i];
                rhiModel.ProjectID = DBTool.ToString(dr["ProjectID"]);
                rhiModel.ChangeOperatorID = DBTool.ToString(dr["ChangeOperatorID"]);
                rhiModel.ChangeOperatorName = DBTool.ToString(dr["ChangeOperatorName"]);
                rhiModel.ChangeTime = DBTool.ToString(dr["ChangeTime"]);
                rhiModel.ChangedUserID = DBTool.ToString(dr["ChangedUserID"]);
                rhiModel.ChangedDeptID = DBTool.ToString(dr["ChangedDeptID"]);
                rhiModel.ChangeUserID = DBTool.ToString(dr["ChangeUserID"]);
                rhiModel.ChangeRoleName = DBTool.ToString(dr["ChangeRoleName"]);
                rhiModel.ChangeDeptID = DBTool.ToString(dr["ChangeDeptID"]);
                rhiModel.ChangeDeptName = DBTool.ToString(dr["ChangeDeptName"]);
                rhiModel.ChangedDeptName = DBTool.ToString(dr["ChangedDeptName"]);
                rhiModel.ChangedUserName = DBTool.ToString(dr["ChangedUserName"]);
                rhiModel.ChangeUserName = DBTool.ToString(dr["ChangeUserName"]);
                rhiModelList.Add(rhiModel);
            }
            return rhiModelList;
        }
    }
}
