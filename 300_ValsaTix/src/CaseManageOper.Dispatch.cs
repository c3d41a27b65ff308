/*
 * Records which people are assigned to a project's construction and supervision crews at the
 * second dispatch of a case, reads those assignments back, builds a user's workflow activity list,
 * and moves a project to the next state once all its department cases are finished. Each dispatch
 * method first finds the department row for the case number in CIV_RENTELIN_PROJECT_DEPART, then
 * writes CIV_RENTELIN_PROJECT_CREW rows in one transaction on the default connection. The first
 * dispatch commits, ends the workflow step through FlowManageOper.CaseFinish and then calls
 * ModifyMainProjectStateBySecondDispatch. The Repeat variants instead set EXIST=0 on earlier rows
 * of the same types before inserting. SQL text is built with string.Format: text values pass
 * through ToSqlLiteral, and numbers are checked by ToSqlNumber or IsSqlNumber.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Collections.Generic;

namespace ValsaTix
{
    public partial class CaseManageOper
    {
        /// <summary>
        /// Inserts one crew row each for the manager and the constructor, one per monitor and one
        /// per welder, all tied to the department row found for cod.CaseNO. Returns 1 on success
        /// and -1 on any failure. The validation failures set statusCode and errMsg; an exception
        /// inside the transaction returns -1 without setting them.
        /// </summary>
        public int DispatchConstructionMans(ConstructionDispatch cod, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            // The case number is the only key used to find the department row, so an empty or
            // blank value is rejected before any database access.
            if (string.IsNullOrWhiteSpace(cod.CaseNO))
            {
                statusCode = "EX21001";
                errMsg = "二次分派的案卷编号不能为空";
                return -1;
            }

            // Only department rows with EXIST=1 are matched. If several rows match, the code uses
            // only the first one returned.
            string sqlSeachDepart = @"select ID,COMPANYTYPE,GROUPID from CIV_RENTELIN_PROJECT_DEPART where CASENO='{0}' and EXIST=1";
            sqlSeachDepart = string.Format(sqlSeachDepart, ToSqlLiteral(cod.CaseNO));
            DataTable dataSeachDepart = DatabaseHelper.Instance.ExecuteDataTable(sqlSeachDepart, ref errMsg);
            // A null table, a non-empty errMsg from the helper, and a case with no active
            // department row all lead to the same EX21002 result.
            if (dataSeachDepart == null || errMsg != "" || dataSeachDepart.Rows.Count == 0)
            {
                statusCode = "EX21002";
                errMsg = "查询参数失败";
                return -1;
            }
            // These three values are copied into every crew row: ID goes to CONSTRUCTID,
            // COMPANYTYPE to UNIT and GROUPID to DEPARTMENT. CONSTRUCTID is placed into the SQL as
            // it comes from the database, without going through ToSqlNumber.
            string CONSTRUCTID = DBTool.ToString(dataSeachDepart.Rows[0]["ID"]);
            string COMPANYTYPE = DBTool.ToString(dataSeachDepart.Rows[0]["COMPANYTYPE"]);
            string GROUPID = DBTool.ToString(dataSeachDepart.Rows[0]["GROUPID"]);
            // Placeholders {0}, {1}, {4} and {7} are written without quotes as numbers, and the
            // others sit inside single quotes. This is why text arguments go through ToSqlLiteral
            // and numeric ones through ToSqlNumber.
            string insertSql = @"insert into CIV_RENTELIN_PROJECT_CREW (PROJECTID,CONSTRUCTID,UNIT,TYPE,USERID,USERNAME,DEPARTMENT,EXIST) values 
                            ({0},{1},'{2}','{3}',{4},'{5}','{6}',{7});";
            // The connection is opened outside the try block, so a failure to open or to begin the
            // transaction propagates to the caller instead of returning -1.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand comm = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            comm.Transaction = tran;
            // Marks whether the crew inserts are already committed. The later workflow and state
            // calls can still throw, and the catch must not roll back a transaction that has
            // already been committed.
            bool committed = false;
            try
            {
                // ToSqlNumber runs inside the try, so a non-numeric ProjectID or user ID throws
                // FormatException. That rolls back everything inserted so far and returns -1.
                comm.CommandText =//main
                    string.Format(insertSql, ToSqlNumber(cod.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(cod.ManagerType), ToSqlNumber(cod.ManagerUserID),
                    ToSqlLiteral(cod.Manager), ToSqlLiteral(GROUPID), 1);
                comm.ExecuteNonQuery();
                comm.CommandText =//constructor
                    string.Format(insertSql, ToSqlNumber(cod.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(cod.ConstructorType), ToSqlNumber(cod.ConstructorUserID),
                    ToSqlLiteral(cod.Constructor), ToSqlLiteral(GROUPID), 1);
                comm.ExecuteNonQuery();
                // Ids and names are paired by position after splitting on commas, so "5,7" with
                // "Li,Wang" gives user 5 named Li and user 7 named Wang. If there are fewer names
                // than ids, an index exception is raised inside the try and the whole dispatch
                // rolls back. A null MonitorUserID or Monitor fails in the same way.
                string[] Monitorids = cod.MonitorUserID.Split(',');
                string[] Monitornames = cod.Monitor.Split(',');
                for (int i = 0; i < Monitorids.Length; i++)//monitor
                {
                    // Blank entries are skipped. They come from an empty string, which splits into
                    // one empty element, or from doubled commas such as "5,,7". Without this skip
                    // ToSqlNumber would reject them.
                    if(string.IsNullOrWhiteSpace(Monitorids[i]))
                    {
                        continue;
                    }
                    comm.CommandText = string.Format(insertSql, ToSqlNumber(cod.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(cod.MonitorType), ToSqlNumber(Monitorids[i]),
                    ToSqlLiteral(Monitornames[i]), ToSqlLiteral(GROUPID), 1);
                    comm.ExecuteNonQuery();
                }
                // Welders follow the same pairing and blank-skip rules as the monitors above.
                string[] Welderids = cod.WelderUserID.Split(',');
                string[] Weldernames = cod.Welder.Split(',');
                for (int i = 0; i < Welderids.Length; i++)//welder
                {
                    if(string.IsNullOrWhiteSpace(Welderids[i]))
                    {
                        continue;
                    }
                    comm.CommandText = string.Format(insertSql, ToSqlNumber(cod.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(cod.WelderType), ToSqlNumber(Welderids[i]),
                    ToSqlLiteral(Weldernames[i]), ToSqlLiteral(GROUPID), 1);
                    comm.ExecuteNonQuery();
                }
                // All crew rows become visible together. The workflow step is ended only after the
                // commit, so a failed insert never finishes the case.
                tran.Commit();
                committed = true;
                //工作流二次分类审批结束
                FlowManageOper.CaseFinish(new CaseInfo() { 
                    stepID = Convert.ToInt32(cod.StepID), 
                    CaseNO = cod.CaseNO
                });

                // The return value here is not used. This call overwrites statusCode and errMsg,
                // so a caller can receive a success return of 1 together with EX31002 or other
                // error text from the state update.
                ModifyMainProjectStateBySecondDispatch(cod.ProjectID, out statusCode, out errMsg);
            }
            catch(Exception )
            {
                // If the exception came after the commit, for example from Convert.ToInt32 on
                // StepID or from CaseFinish, the crew rows stay saved even though -1 is returned.
                if (!committed)
                {
                    tran.Rollback();
                }
                conn.Close();
                return -1;
            }
            conn.Close();
            return 1;
        }

        /// <summary>
        /// Replaces an earlier construction dispatch for the same project. Inside one transaction
        /// it sets EXIST=0 on active crew rows whose TYPE matches the manager, constructor or
        /// monitor type, then inserts the new rows. It neither ends the workflow step nor updates
        /// the project state.
        /// </summary>
        public int RepeatDispatchConstructionMans(ConstructionDispatch cod, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(cod.CaseNO))
            {
                statusCode = "EX21001";
                errMsg = "二次分派的案卷编号不能为空";
                return -1;
            }

            string sqlSeachDepart = @"select ID,COMPANYTYPE,GROUPID from CIV_RENTELIN_PROJECT_DEPART where CASENO='{0}' and EXIST=1";
            sqlSeachDepart = string.Format(sqlSeachDepart, ToSqlLiteral(cod.CaseNO));
            DataTable dataSeachDepart = DatabaseHelper.Instance.ExecuteDataTable(sqlSeachDepart, ref errMsg);
            if (dataSeachDepart == null || errMsg != "" || dataSeachDepart.Rows.Count == 0)
            {
                statusCode = "EX21002";
                errMsg = "查询参数失败";
                return -1;
            }
            string CONSTRUCTID = DBTool.ToString(dataSeachDepart.Rows[0]["ID"]);
            string COMPANYTYPE = DBTool.ToString(dataSeachDepart.Rows[0]["COMPANYTYPE"]);
            string GROUPID = DBTool.ToString(dataSeachDepart.Rows[0]["GROUPID"]);

            string insertSql = @"insert into CIV_RENTELIN_PROJECT_CREW (PROJECTID,CONSTRUCTID,UNIT,TYPE,USERID,USERNAME,DEPARTMENT,EXIST) values 
                            ({0},{1},'{2}','{3}',{4},'{5}','{6}',{7});";
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand comm = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            comm.Transaction = tran;
            try
            {
                // Rows are kept but flagged EXIST=0, so the readers below, which filter on
                // EXIST=1, no longer see them. The flag update and the inserts share the
                // transaction, so a failed insert also restores the old rows.
                string deleteSql = @" update CIV_RENTELIN_PROJECT_CREW set EXIST=0 where PROJECTID={0} and TYPE in ({1}) and EXIST=1;";
                // Builds the quoted IN list. For example, types "PM", "C" and "Mon" give
                // 'PM','C','Mon'. Each type is passed through ToSqlLiteral so that quotes inside a
                // type name are doubled.
                string subStr = "'" + ToSqlLiteral(cod.ManagerType) + "','" + ToSqlLiteral(cod.ConstructorType) + "','" + ToSqlLiteral(cod.MonitorType) + "'";
                deleteSql = string.Format(deleteSql, ToSqlNumber(cod.ProjectID), subStr);
                comm.CommandText = deleteSql;
                comm.ExecuteNonQuery();
                comm.CommandText =//main
                    string.Format(insertSql, ToSqlNumber(cod.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(cod.ManagerType), ToSqlNumber(cod.ManagerUserID),
                    ToSqlLiteral(cod.Manager), ToSqlLiteral(GROUPID), 1);
                comm.ExecuteNonQuery();
                comm.CommandText =//constructor
                    string.Format(insertSql, ToSqlNumber(cod.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(cod.ConstructorType), ToSqlNumber(cod.ConstructorUserID),
                    ToSqlLiteral(cod.Constructor), ToSqlLiteral(GROUPID), 1);
                comm.ExecuteNonQuery();
                string[] Monitorids = cod.MonitorUserID.Split(',');
                string[] Monitornames = cod.Monitor.Split(',');
                // Unlike the first dispatch, blank ids are not skipped here. An empty
                // MonitorUserID splits into one empty element, ToSqlNumber throws on it, and the
                // whole replacement rolls back with -1.
                for (int i = 0; i < Monitorids.Length; i++)//monitor
                {
                    comm.CommandText = string.Format(insertSql, ToSqlNumber(cod.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(cod.MonitorType), ToSqlNumber(Monitorids[i]),
                    ToSqlLiteral(Monitornames[i]), ToSqlLiteral(GROUPID), 1);
                    comm.ExecuteNonQuery();
                }

                // The catch has no committed flag because nothing after Commit can throw inside
                // this try.
                tran.Commit();
            }
            catch (Exception )
            {
                tran.Rollback();
                conn.Close();
                return -1;
            }
            conn.Close();
            return 1;
        }

        /// <summary>
        /// 监理
        /// 
        /// 插入监理单位施工详情信息
        /// 返回提交结果
        /// </summary>
        public int DispatchSupervisionMans(SupervisionDispatch svd, out string statusCode, out string errMsg)
        {
            // Inserts the director and engineer crew rows for the supervision department of
            // svd.CaseNO. It then ends the workflow step and updates the project state, following
            // the same transaction and error rules as DispatchConstructionMans.
            statusCode = "";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(svd.CaseNO))
            {
                statusCode = "EX21001";
                errMsg = "二次分派的案卷编号不能为空";
                return -1;
            }

            string sqlSeachDepart = @"select ID,COMPANYTYPE,GROUPID from CIV_RENTELIN_PROJECT_DEPART where CASENO='{0}' and EXIST=1";
            sqlSeachDepart = string.Format(sqlSeachDepart, ToSqlLiteral(svd.CaseNO));
            DataTable dataSeachDepart = DatabaseHelper.Instance.ExecuteDataTable(sqlSeachDepart, ref errMsg);
            if (dataSeachDepart == null || errMsg != "" || dataSeachDepart.Rows.Count == 0)
            {
                statusCode = "EX21002";
                errMsg = "查询参数失败";
                return -1;
            }
            string CONSTRUCTID = DBTool.ToString(dataSeachDepart.Rows[0]["ID"]);
            string COMPANYTYPE = DBTool.ToString(dataSeachDepart.Rows[0]["COMPANYTYPE"]);
            string GROUPID = DBTool.ToString(dataSeachDepart.Rows[0]["GROUPID"]);

            string insertSql = @"insert into CIV_RENTELIN_PROJECT_CREW (PROJECTID,CONSTRUCTID,UNIT,TYPE,USERID,USERNAME,DEPARTMENT,EXIST) values 
                            ({0},{1},'{2}','{3}',{4},'{5}','{6}',{7});";
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand comm = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            comm.Transaction = tran;
            // The meaning is the same as in DispatchConstructionMans: it prevents a rollback when
            // CaseFinish or the state update throws after the commit.
            bool committed = false;
            try
            {
                comm.CommandText =
                    string.Format(insertSql, ToSqlNumber(svd.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(svd.DirectorType), ToSqlNumber(svd.DirectorUserID),
                    ToSqlLiteral(svd.Director), ToSqlLiteral(GROUPID), 1);
                comm.ExecuteNonQuery();
                comm.CommandText =
                    string.Format(insertSql, ToSqlNumber(svd.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(svd.EngineerType), ToSqlNumber(svd.EngineerUserID),
                    ToSqlLiteral(svd.Engineer), ToSqlLiteral(GROUPID), 1);
                comm.ExecuteNonQuery();
                tran.Commit();
                committed = true;
                //工作流二次分类审批结束
                FlowManageOper.CaseFinish(new CaseInfo()
                {
                    stepID = Convert.ToInt32(svd.StepID),
                    CaseNO = svd.CaseNO
                });

                // As in the construction dispatch, this call's statusCode and errMsg replace the
                // empty values, while the method still returns 1.
                ModifyMainProjectStateBySecondDispatch(svd.ProjectID, out statusCode, out errMsg);
            }
            catch (Exception )
            {
                if (!committed)
                {
                    tran.Rollback();
                }
                conn.Close();
                return -1;
            }
            conn.Close();
            return 1;
        }

        /// <summary>
        /// Replaces an earlier supervision dispatch. It sets EXIST=0 on active rows of the director
        /// and engineer types for the project, then inserts the two new rows, all in one
        /// transaction. No workflow or project state change follows.
        /// </summary>
        public int RepeatSupervisionMans(SupervisionDispatch svd, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(svd.CaseNO))
            {
                statusCode = "EX21001";
                errMsg = "二次分派的案卷编号不能为空";
                return -1;
            }

            string sqlSeachDepart = @"select ID,COMPANYTYPE,GROUPID from CIV_RENTELIN_PROJECT_DEPART where CASENO='{0}' and EXIST=1";
            sqlSeachDepart = string.Format(sqlSeachDepart, ToSqlLiteral(svd.CaseNO));
            DataTable dataSeachDepart = DatabaseHelper.Instance.ExecuteDataTable(sqlSeachDepart, ref errMsg);
            if (dataSeachDepart == null || errMsg != "" || dataSeachDepart.Rows.Count == 0)
            {
                statusCode = "EX21002";
                errMsg = "查询参数失败";
                return -1;
            }

            string CONSTRUCTID = DBTool.ToString(dataSeachDepart.Rows[0]["ID"]);
            string COMPANYTYPE = DBTool.ToString(dataSeachDepart.Rows[0]["COMPANYTYPE"]);
            string GROUPID = DBTool.ToString(dataSeachDepart.Rows[0]["GROUPID"]);

            string insertSql = @"insert into CIV_RENTELIN_PROJECT_CREW (PROJECTID,CONSTRUCTID,UNIT,TYPE,USERID,USERNAME,DEPARTMENT,EXIST) values 
                            ({0},{1},'{2}','{3}',{4},'{5}','{6}',{7});";
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand comm = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            comm.Transaction = tran;
            try
            {
                string deleteSql = @" update CIV_RENTELIN_PROJECT_CREW set EXIST=0 where PROJECTID={0} and TYPE in ({1}) and EXIST=1;";
                // The IN list holds exactly two quoted types, for example 'D','E' for director
                // type "D" and engineer type "E".
                string subStr = "'" + ToSqlLiteral(svd.DirectorType) + "','" + ToSqlLiteral(svd.EngineerType) + "'";
                deleteSql = string.Format(deleteSql, ToSqlNumber(svd.ProjectID), subStr);            
                comm.CommandText = deleteSql;
                comm.ExecuteNonQuery();
                comm.CommandText =
                    string.Format(insertSql, ToSqlNumber(svd.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(svd.DirectorType), ToSqlNumber(svd.DirectorUserID),
                    ToSqlLiteral(svd.Director), ToSqlLiteral(GROUPID), 1);
                comm.ExecuteNonQuery();
                comm.CommandText =
                    string.Format(insertSql, ToSqlNumber(svd.ProjectID), CONSTRUCTID, ToSqlLiteral(COMPANYTYPE), ToSqlLiteral(svd.EngineerType), ToSqlNumber(svd.EngineerUserID),
                    ToSqlLiteral(svd.Engineer), ToSqlLiteral(GROUPID), 1);
                comm.ExecuteNonQuery();
                tran.Commit();
            }
            catch (Exception )
            {
                tran.Rollback();
                conn.Close();
                return -1;
            }
            conn.Close();
            return 1;
        }

        /// <summary>
        /// 获取登录用户流程活动名称
        /// 参数：登录用户ID
        /// 返回：流程回退活动名称及结束与开始节点，用于生成下拉菜单
        /// </summary>
        public List<CaseInfo> GetLoginUserActiveNames(string userID, string menuType, out string statusCode, out string errMsg)
        {
            // Returns a flat list of activity names for a dropdown. Each flow contributes a header
            // entry "--" plus the flow name, followed by its distinct activity names. The flow
            // named in indexTemplateName is listed first. Validation and query failures return an
            // empty list with a status code.
            statusCode = "";
            errMsg = "";
            List<CaseInfo> caseInfos = new List<CaseInfo>();
            Dictionary<string, string> nameDict = new Dictionary<string, string>();

            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(menuType))
            {
                statusCode = "EX21001";
                errMsg = "错误的登录信息";
                return caseInfos;
            }
            // userID is placed directly into both queries below, so it must parse as a long before
            // any SQL is built.
            if (!IsSqlNumber(userID))
            {
                statusCode = "Ex21002";
                errMsg = "查询信息错误";
                return caseInfos;
            }
            string condJointPart = "";
            // menuType chooses the inner query: "DoingFlow" selects cases the user currently
            // handles, and "DoneFlow" selects cases the user has handled. Any other value leaves
            // condJointPart empty.
            switch (menuType)
            {
                case "DoingFlow":
                    condJointPart = @"select main.*
                                , doing.案件名称
                                , doing.流程名称
                                , doing.流程ID
                                , doing.活动名称
                                , doing.活动ID
                                , doing.承办人
                                , doing.承办人ID
                                , node.序号
                            from  CIV_RENTELIN_PROJECT_CASEFLOW caseJoin left join CIV_RENTELIN_PROJECT_MAIN main 
			                        on caseJoin.ProjectID=main.ID 
                                , FLOWDOINGCASE doing 
                                , FLOWNODE node
                                , FLOWCTRLTBL caseInfo
                                , LANDFLOWGLOB landNow left join LANDFLOWGLOB landPre on landNow.PRESTEP = landPre.ID0                    
                            where landNow.ID0 = doing.ID0
                                and doing.活动ID = node.活动ID
                                and doing.流程ID = caseInfo.流程ID
                                and caseJoin.CaseNO = doing.案件编号
                                and main.EXIST = 1
                                and main.PROJECTNAME is not null";
                    // User id "1" gets no handler filter and so sees the activities of every
                    // current case.
                    if (userID != "1")
                    {
                        condJointPart += string.Format(" and doing.承办人ID ={0}", userID);
                    }
                    break;
                case "DoneFlow":
                    // For each case number, ROW_NUMBER keeps only the user's most recent
                    // LANDFLOWGLOB row (highest ID0) among rows passing the flag filter. That row
                    // supplies the activity, and FLOWNODE supplies the name and order through its
                    // flow and activity ids.
                    condJointPart = @"select mainCase.*
                            , flowCtrl.流程名称
                            , flowNode.节点名称 as 活动名称
                            , nextStep.ID0 as 下一步ID0
                            , doneStep.ID0
                            , doneStep.案件编号
                            , doneStep.案件名称
                            , doneStep.流程ID
                            , doneStep.活动ID
                            , doneStep.承办人ID
                            , doneStep.承办时间
                            , doneStep.办结时间
                            , doneStep.移交方向
                            , lastStep.承办意见
                            , flowNode.节点类型
                            , flowNode.节点ID
                            , flowNode.序号
                            , allCases.FinishFlag
                        from CIV_RENTELIN_PROJECT_CASEFLOW allCases
		                        left join CIV_RENTELIN_PROJECT_MAIN mainCase on allCases.ProjectID = mainCase.ID                        
                                ,(select * from (select *, rid=ROW_NUMBER() over(partition by 案件编号 order by ID0 desc)
		                        from LANDFLOWGLOB where (现状标志 <> 1 or 历史标志 <> 0) and 承办人ID = {0}) t where rid = 1) doneStep
		                        left join LANDFLOWGLOB lastStep on lastStep.ID0 = doneStep.PRESTEP
		                        left join (select *, rid=ROW_NUMBER() over(partition by PRESTEP order by ID0 desc) from LANDFLOWGLOB)
			                        nextStep on nextStep.PRESTEP = doneStep.ID0 and nextStep.rid = 1 and nextStep.现状标志 = 0
		                        left join FLOWNODE flowNode on doneStep.流程ID = flowNode.流程ID and doneStep.活动ID = flowNode.活动ID
		                        left join FLOWCTRLTBL flowCtrl on doneStep.流程ID = flowCtrl.流程ID        
                        where allCases.CaseNO = doneStep.案件编号
	                        and (doneStep.现状标志 <> 1 or doneStep.历史标志 <> 0)
                            and doneStep.承办人ID = {0}
                            and doneStep.已办事件 is not null                 
                            and mainCase.EXIST = 1";
                    // Both {0} placeholders take the same userID, which was already checked by
                    // IsSqlNumber.
                    condJointPart = string.Format(condJointPart, userID);
                    break;
                default:
                    break;
            }
            // Grouping also by 序号 keeps the same activity at different positions as separate rows.
            // Ordering by flow name and then 序号 keeps each flow's rows together and in node order,
            // which the header logic below relies on.
            string sqlQueryActiveName = @"select 活动名称, 流程名称 from ({0}) t group by 活动名称, 流程名称, 序号 order by 流程名称, 序号";
            sqlQueryActiveName = string.Format(sqlQueryActiveName, condJointPart);
            DataTable dataQueryActiveName = DatabaseHelper.Instance.ExecuteDataTable(sqlQueryActiveName, ref errMsg);
            if (dataQueryActiveName == null || errMsg != "" || dataQueryActiveName.Rows.Count == 0)
            {
                statusCode = "Ex21002";
                errMsg = "查询信息错误";
                return caseInfos;
            }

            // The first pass keeps only rows of this flow and the second pass only the rest, so
            // this flow's entries come before all others regardless of sort order.
            string indexTemplateName = "合肥管道_工程创建";
            string luckyDog = "";
            for (int i = 0; i < dataQueryActiveName.Rows.Count; i++)
            {
                DataRow row = dataQueryActiveName.Rows[i];
                string activeName = DBTool.ToString(row["活动名称"]);
                string flowName = DBTool.ToString(row["流程名称"]);
                if (indexTemplateName != flowName)
                {
                    continue;
                }
                //流程标题索引
                if (!(luckyDog == flowName)) //do not repeat
                {
                    luckyDog = flowName;
                    // The key uses the flow name twice so it cannot clash with activity keys of
                    // the form flow-activity unless an activity has the flow's own name.
                    nameDict.Add(flowName + "-" + flowName, "--" + flowName);
                }
                // Skips repeated activity names within a flow, which the grouping by 序号 can
                // produce.
                if (!nameDict.Keys.Contains(flowName + "-" + activeName))
                {
                    nameDict.Add(flowName + "-" + activeName, activeName);
                }
            }
            // Example: rows (T,A,1), (T,B,2), (X,C,1) with T as the template flow give the entries
            // "--T", A, B, "--X", C.
            for (int i = 0; i < dataQueryActiveName.Rows.Count; i++)
            {
                DataRow row = dataQueryActiveName.Rows[i];
                string activeName = DBTool.ToString(row["活动名称"]);
                string flowName = DBTool.ToString(row["流程名称"]);
                if (indexTemplateName == flowName)
                {
                    continue;
                }
                //流程标题索引
                if (!(luckyDog == flowName)) //do not repeat
                {
                    luckyDog = flowName;
                    nameDict.Add(flowName + "-" + flowName, "--" + flowName);
                }
                if (!nameDict.Keys.Contains(flowName + "-" + activeName))
                {
                    nameDict.Add(flowName + "-" + activeName, activeName);
                }
            }

            // Only activeName is filled. Entries are read from nameDict by position in its
            // enumeration order.
            for (int i = 0; i < nameDict.Keys.Count; i++)
            {
                CaseInfo caseInfo = new CaseInfo();
                caseInfo.activeName = nameDict.Values.ElementAt(i);
                caseInfos.Add(caseInfo);
            }
            return caseInfos;
        }

        /// <summary>
        /// Rebuilds the saved construction dispatch for a case as one ConstructionDispatch inside a
        /// list. It fills only user ids: the manager and constructor as single values, monitors and
        /// welders as comma-joined lists.
        /// </summary>
        public List<ConstructionDispatch> GetConsDispSaveInfo(string caseNO, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            List<ConstructionDispatch> infos = new List<ConstructionDispatch>();
            if (string.IsNullOrWhiteSpace(caseNO))
            {
                statusCode = "EX21001";
                errMsg = "流程编号不能为空";
                return infos;
            }

            // PROJECTID is also read here because, unlike the dispatch methods, this method
            // receives only the case number.
            string sqlSeachDepart = @"select PROJECTID,ID,COMPANYTYPE,GROUPID from CIV_RENTELIN_PROJECT_DEPART where CASENO='{0}' and EXIST=1";
            sqlSeachDepart = string.Format(sqlSeachDepart, ToSqlLiteral(caseNO));
            DataTable dataSeachDepart = DatabaseHelper.Instance.ExecuteDataTable(sqlSeachDepart, ref errMsg);
            if (dataSeachDepart == null || errMsg != "" || dataSeachDepart.Rows.Count == 0)
            {
                statusCode = "EX21002";
                errMsg = "查询参数失败";
                return infos;
            }
            string CONSTRUCTID = DBTool.ToString(dataSeachDepart.Rows[0]["ID"]);
            string COMPANYTYPE = DBTool.ToString(dataSeachDepart.Rows[0]["COMPANYTYPE"]);
            string PROJECTID = DBTool.ToString(dataSeachDepart.Rows[0]["PROJECTID"]);
            // PROJECTID and CONSTRUCTID come from the database and are placed into the SQL
            // unquoted. Only crew rows with EXIST=1 are returned, so rows set to EXIST=0 by a
            // repeat dispatch are left out.
            string searchSql = string.Format(@"select * from CIV_RENTELIN_PROJECT_CREW where PROJECTID={0} and CONSTRUCTID={1} and EXIST=1",
                PROJECTID, CONSTRUCTID);

            DataTable dataSearch = DatabaseHelper.Instance.ExecuteDataTable(searchSql, ref errMsg);
            // An empty result is not an error here. A case with no crew rows yields one object
            // whose id fields stay unset or empty.
            if (dataSearch == null || errMsg != "")
            {
                statusCode = "EX21003";
                errMsg = "查询信息错误";
                return infos;
            }

            ConstructionDispatch cod = new ConstructionDispatch();

            string strMonitorIDs = "";
            string strWelderIDs = "";
            for (int i = 0; i < dataSearch.Rows.Count; i++)
            {
                DataRow row = dataSearch.Rows[i];
                string userid = DBTool.ToString(row["USERID"]);
                string type = DBTool.ToString(row["TYPE"]);
                // If several rows share the manager or constructor type, the last one read
                // overwrites the earlier ones.
                if (type == "施工单位项目经理")
                {
                    cod.ManagerUserID = userid;
                }
                if (type == "施工员")
                {
                    cod.ConstructorUserID = userid;
                }
                if (type == "施工班组长")
                {
                    strMonitorIDs += ("," + userid);
                }
                if (type == "焊工")
                {
                    strWelderIDs += ("," + userid);
                }
            }
            // Each id was added with a leading comma, and Trim removes it. For example, monitors 5
            // then 7 give ",5,7", which becomes "5,7". With no monitors the result is "".
            cod.MonitorUserID = strMonitorIDs.Trim(',');
            cod.WelderUserID = strWelderIDs.Trim(',');

            infos.Add(cod);
            return infos;
        }

        /// <summary>
        /// Rebuilds the saved supervision dispatch for a case as one SupervisionDispatch inside a
        /// list. Only the director and engineer user ids are filled.
        /// </summary>
        public List<SupervisionDispatch> GetSupervisionSaveInfo(string caseNO, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";

            List<SupervisionDispatch> infos = new List<SupervisionDispatch>();
            if (string.IsNullOrWhiteSpace(caseNO))
            {
                statusCode = "EX21001";
                errMsg = "流程编号不能为空";
                return infos;
            }

            string sqlSeachDepart = @"select PROJECTID,ID,COMPANYTYPE,GROUPID from CIV_RENTELIN_PROJECT_DEPART where CASENO='{0}' and EXIST=1";
            sqlSeachDepart = string.Format(sqlSeachDepart, ToSqlLiteral(caseNO));
            DataTable dataSeachDepart = DatabaseHelper.Instance.ExecuteDataTable(sqlSeachDepart, ref errMsg);
            if (dataSeachDepart == null || errMsg != "" || dataSeachDepart.Rows.Count == 0)
            {
                statusCode = "EX21002";
                errMsg = "查询参数失败";
                return infos;
            }
            string CONSTRUCTID = DBTool.ToString(dataSeachDepart.Rows[0]["ID"]);
            string COMPANYTYPE = DBTool.ToString(dataSeachDepart.Rows[0]["COMPANYTYPE"]);
            string PROJECTID = DBTool.ToString(dataSeachDepart.Rows[0]["PROJECTID"]);
            string searchSql = string.Format(@"select * from CIV_RENTELIN_PROJECT_CREW where PROJECTID={0} and CONSTRUCTID={1} and EXIST=1",
                PROJECTID, CONSTRUCTID);

            DataTable dataSearch = DatabaseHelper.Instance.ExecuteDataTable(searchSql, ref errMsg);
            if (dataSearch == null || errMsg != "")
            {
                statusCode = "EX21003";
                errMsg = "查询信息错误";
                return infos;
            }

            // With no matching crew rows, the returned object keeps its default values.
            SupervisionDispatch svd = new SupervisionDispatch();

            for (int i = 0; i < dataSearch.Rows.Count; i++)
            {
                DataRow row = dataSearch.Rows[i];
                string userid = DBTool.ToString(row["USERID"]);
                string type = DBTool.ToString(row["TYPE"]);
                // If several rows carry the same type, the last row read wins.
                if (type == "总监")
                {
                    svd.DirectorUserID = userid;
                }
                if (type == "专业监理工程师")
                {
                    svd.EngineerUserID = userid;
                }
            }

            infos.Add(svd);
            return infos;
        }

        /// <summary>
        /// 指派后更改工程主表的状态（待交底/待开工状态）
        /// </summary>
        public int ModifyMainProjectStateBySecondDispatch(string projectID, out string statusCode, out string errMsg)
        {
            // Sets the project's PROJECTSTATE once every department case of the project is
            // finished. It returns the number of updated rows, and -1 when any case is unfinished
            // or a check or query fails. The dispatch methods call it after committing and ending
            // the workflow step.
            statusCode = "";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "EX31001";
                errMsg = "错误的工程ID";
                return -1;
            }
            // A non-numeric id returns -1 without setting statusCode or errMsg.
            if (!IsSqlNumber(projectID))
            {
                return -1;
            }
            // ISNULL makes a department whose case has no CASEFLOW row count as unfinished (flag
            // 0). Departments with an empty CASENO are left out of the check.
            string sqlSeachCases = @"SELECT dept.PROJECTID, dept.COMPANYTYPE, dept.CASENO, ISNULL(caseflow.FinishFlag, 0) AS FinishFlag FROM CIV_RENTELIN_PROJECT_DEPART dept 
                               LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW caseflow ON dept.CASENO = caseflow.CaseNO WHERE dept.CASENO != '' AND dept.PROJECTID = {0}";
            sqlSeachCases = string.Format(sqlSeachCases, projectID);
            bool finishFlag = true;
            DataTable dataSearch = DatabaseHelper.Instance.ExecuteDataTable(sqlSeachCases, ref errMsg);
            if (dataSearch == null || errMsg != "" || dataSearch.Rows.Count == 0)
            {
                return -1;
            }
            // Every department must have a FinishFlag above 0. For example, flags 1 and 0 set
            // finishFlag to false, so the method returns -1 and leaves the state unchanged.
            for (int i = 0; i < dataSearch.Rows.Count; i++)
            {
                if (DBTool.ToInt(dataSearch.Rows[i]["FinishFlag"]) <= 0)
                {
                    finishFlag = false;
                }
            }
            if (finishFlag)
            {
                string modifySql = @"update CIV_RENTELIN_PROJECT_MAIN set PROJECTSTATE='待开工' where ID={0} and EXIST=1";
                modifySql = string.Format(modifySql, projectID);
                // If no active main row has this ID, rowEx is 0. That is returned as-is and is not
                // treated as an error.
                int rowEx = DatabaseHelper.Instance.ExecuteNonQuery(modifySql, out errMsg);
                if (rowEx < 0 || errMsg != "")
                {
                    statusCode = "EX31002";
                    errMsg = "更改工程状态失败";
                }
                return rowEx;
            }
            
            return -1;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, for example
        /// O'Neil becomes O''Neil. Null returns null, which string.Format writes as an empty
        /// string, giving ''.
        /// </summary>
        private static string ToSqlLiteral(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Uses long.TryParse with default integer rules: a leading sign and surrounding whitespace
        /// are accepted, as in "-5" or " 12 ". Null, empty, decimal and out-of-range values are
        /// rejected.
        /// </summary>
        private static bool IsSqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number);
        }

        /// <summary>
        /// Returns the original string rather than the parsed number, so the text is inserted
        /// exactly as given once it passes the check. Failing values throw FormatException, which
        /// the dispatch methods turn into a rollback and -1.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            if (!IsSqlNumber(value))
            {
                throw new FormatException("非法的数值参数");
            }
            return value;
        }
    }

}
