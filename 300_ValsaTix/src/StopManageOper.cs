/*
 * Finds the in-progress (在建) projects a user may stop and drives the 停工报告 stop workflow for them,
 * with SQL built by string formatting against the project, stop and caseflow tables. InsertPrjStop
 * creates a stop row and returns its id. CreatePrjStopFlow opens a workflow case, writes the case
 * number onto that row and adds a caseflow row with FinishFlag 0. UpdatePrjStop records each
 * stage's fields by stage name, and GetLatestPrjStopInfo reads stop rows back by case number or
 * project. Unlike the restart stages, no stage here changes the project's PROJECTSTATE.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace ValsaTix
{
    /// <summary>
    /// 停工管理逻辑
    /// </summary>
    public class StopManageOper
    {
        /// <summary>
        /// 查询当前用户可停工的在建工程
        /// </summary>
        /// <param name="taskName">任务流程名</param>
        /// <param name="pageSize">分页每页条数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">asc-生序;desc-降序</param>
        /// <param name="totalNum">返回总条数</param>
        /// <param name="statusCode">输出错误码</param>
        /// <param name="errMsg">输出错误信息</param>
        public List<StartProjectInfo> GetAllSecondStopProject(string userID, string taskName, string projectName, string easCode, int pageSize, int pageIndex, string sortFields,
            string direction, string useGasType,
            string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // The outputs are set before any early return, so callers can always read them.
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            var returnList = new List<StartProjectInfo>();
            // A blank user id returns an empty list with EX21001.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return returnList;
            }
            // Each project joins only its highest-ID stop row. That row's caseflow FinishFlag maps
            // to FLOWSTATUS: NULL or no row gives 未发起, 0 gives 办理中, and 1 gives 办理完成. Only
            // projects in state 在建 are listed.
            string strSql = @"SELECT  distinct
                                    MAIN.ID AS ID0,
	                                STOP.CASENO AS STOP_CASENO,
	                                FLOW.FINISHFLAG,	
	                                CASE
                                WHEN FLOW.FINISHFLAG IS NULL THEN
	                                '未发起'
                                WHEN FLOW.FINISHFLAG = 0 THEN
	                                '办理中'
                                WHEN FLOW.FINISHFLAG = 1 THEN
	                                '办理完成'
                                END AS 'FLOWSTATUS',
	                                MAIN.*
                                FROM
	                                CIV_RENTELIN_PROJECT_MAIN MAIN
                                LEFT JOIN (
	                                SELECT
		                                *
	                                FROM
		                                CIV_RENTELIN_PROJECT_STOP
	                                WHERE
		                                ID IN (
			                                SELECT
				                                MAX (ID)
			                                FROM
				                                CIV_RENTELIN_PROJECT_STOP
			                                GROUP BY
				                                PROJECTID
		                                )
                                ) STOP ON MAIN.ID = STOP.PROJECTID
                                LEFT JOIN CIV_RENTELIN_PROJECT_CASEFLOW FLOW ON FLOW.CASENO = STOP.CASENO
                                where 1=1 and MAIN.PROJECTSTATE = '在建'";

            // Always true after the earlier return. Here the user must be on the crew with a type
            // containing 施工 and the unit 管道安装施工单位, which is narrower than any crew membership.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                strSql += string.Format(" and MAIN.id in ( select ProjectID from CIV_RENTELIN_PROJECT_CREW where USERID = '{0}' and type like '%施工%' and unit = '管道安装施工单位' )", EscapeSql(userID));
            }

            // The optional filters are ANDed only when non-blank, and their values are
            // quote-escaped. CREATETIME bounds are inclusive string comparisons.
            if (!string.IsNullOrWhiteSpace(projectName)) { strSql += string.Format(" and MAIN.PROJECTNAME like '%{0}%'", EscapeSql(projectName)); }
            if (!string.IsNullOrWhiteSpace(easCode)) { strSql += string.Format(" and MAIN.EASCODE = '{0}'", EscapeSql(easCode)); }
            if (!string.IsNullOrWhiteSpace(useGasType)) { strSql += string.Format(" and MAIN.projecttype = '{0}'", EscapeSql(useGasType)); }
            if (!string.IsNullOrWhiteSpace(approvalMan)) { strSql += string.Format(" and MAIN.CREATEUSER = '{0}'", EscapeSql(approvalMan)); }
            if (!string.IsNullOrWhiteSpace(dateFrom)) { strSql += string.Format(" and MAIN.CREATETIME >= '{0}'", EscapeSql(dateFrom)); }
            if (!string.IsNullOrWhiteSpace(dateTo)) { strSql += string.Format(" and MAIN.CREATETIME <= '{0}'", EscapeSql(dateTo)); }

            // Sort fields are inserted into the paging SQL unquoted, so a non-blank value must
            // pass the name pattern or the call returns EX310002.
            if (!string.IsNullOrWhiteSpace(sortFields) && !IsValidSortFields(sortFields))
            {
                statusCode = "EX310002";
                errMsg = "排序字段无效";
                return returnList;
            }

            // totalNum is counted before paging, so it is the number of all matches.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);

            System.Data.DataTable sourceData;
            // Without a positive page index, a positive page size and a sort field, every match is
            // returned. Only the lowercase "desc" sorts descending.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageIndex 3 give rowNumFrom 41 and rowNumTo 61.
                var rowNumFrom = pageSize * (pageIndex - 1) + 1;
                var rowNumTo = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, rowNumFrom, rowNumTo, direction == "desc");
            }

            // A null table or any non-empty errMsg, including text left by the count call, ends
            // with EX310002.
            sourceData = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (sourceData == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败" + errMsg;
                return returnList;
            }

            for (int i = 0; i < sourceData.Rows.Count; i++)
            {
                var temModel = new StartProjectInfo();
                var row = sourceData.Rows[i];

                // ID here is MAIN.ID, because MAIN.* is the only source of an ID column in this
                // select.
                temModel.ProjectID = DBTool.ToString(row["ID"]);
                temModel.ProjectName = DBTool.ToString(row["PROJECTNAME"]);
                temModel.EasCode = DBTool.ToString(row["EASCODE"]);
                temModel.ProjectPlace = DBTool.ToString(row["PROJECTADDR"]);
                temModel.ProjectState = DBTool.ToString(row["PROJECTSTATE"]);
                temModel.ProjectNO = DBTool.ToString(row["PROJECTCODE"]);
                temModel.UseGasType = DBTool.ToString(row["projecttype"]);
                temModel.ApprovalMan = DBTool.ToString(row["CREATEUSER"]);
                temModel.ApprovalTime = DBTool.ToDateString(row["CREATETIME"]);
                // FlowStatus is the CASE column computed in the query, not a stored field.
                temModel.FlowStatus = DBTool.ToString(row["FlowStatus"]);

                returnList.Add(temModel);
            }
            return returnList;
        }

        /// <summary>
        /// 创建工程停工发周流程
        /// </summary>
        /// <returns>返回案卷号，创建失败返回""</returns>
        public string CreatePrjStopFlow(string userID, ProjectStop pb, out string statusCode, out string errMsg)
        {
            // pb.Stage is read into curStage but does not affect this method.
            statusCode = "";
            errMsg = "";
            string curStage = pb.Stage;

            // Only null or empty userID is rejected here.
            if (string.IsNullOrEmpty(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return "";
            }

            string strFlowName = "停工报告";
            // The flow is found by name. An id below 1 stops the method before anything is
            // written.
            Int32 flowID = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(strFlowName);
            if (flowID < 1)
            {
                statusCode = "EX21002";
                errMsg = "错误的流程ID";
                return "";
            }

            int firstStepId = Convert.ToInt32(CityWorkFlow.Module.WorkFlowSupport.GetFirstActiveIDByFlowID(flowID));
            CityWorkFlow.Module.WorkFlowSupport.GetDefaultUndertakeman(firstStepId);
            string caseNo = "";
            Int32 uid = 0;
            // A userID that is not an integer leaves uid at 0.
            Int32.TryParse(userID, out uid);

            // The flow name is also passed as the case title. Steps that fail after this return ""
            // while the created case remains.
            caseNo = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(strFlowName, uid, pb.NextUserID, strFlowName, "发起停工报告");
            if (string.IsNullOrEmpty(caseNo))
            {
                statusCode = "EX21002";
                errMsg = "创建工程停工工作流案卷失败";
                return "";
            }

            //反写案卷号到主表
            string strSql = "update CIV_RENTELIN_PROJECT_STOP set CaseNO = '{0}' where ID = '{1}'";
            // pb.ID must be the id of an existing stop row, such as the value returned by
            // InsertPrjStop, or no row receives the case number.
            strSql = string.Format(strSql, caseNo, pb.ID);


            if (DatabaseHelper.Instance.ExecuteNonQuery(strSql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "EX21000";
                errMsg = "业务信息写入失败," + errMsg;
                return "";

            }

            //创建小程序工作流表
            strSql = @"insert into CIV_RENTELIN_PROJECT_CASEFLOW (ProjectID,CaseNO,CreateTime,FinishFlag,EXIST) values (
                                                     {0},'{1}','{2}',{3},{4})";
            // The new caseflow row starts with FinishFlag 0, which the list query shows as 办理中,
            // and EXIST 1.
            strSql = string.Format(strSql
                                        , pb.ProjectID
                                       , caseNo
                                       , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                                       , 0
                                       , 1
                                       );

            if (DatabaseHelper.Instance.ExecuteNonQuery(strSql, out errMsg) < 0 || errMsg != "")
            {
                statusCode = "EX21006";
                errMsg = "插入工作流辅助表失败" + errMsg;
                return "";
            }
            // Each message is tagged with the new case number before the batch is sent.
            if (pb.FlowMessages.Count > 0)
            {
                ProjectMessageOper messageOper = new ProjectMessageOper();
                List<ProjectMessageInfo> pMessages = new List<ProjectMessageInfo>();
                foreach (ProjectMessageInfo message in pb.FlowMessages)
                {
                    message.CASENO = caseNo;
                    pMessages.Add(message);
                }
                // The send result overwrites statusCode and errMsg, yet the case number is still
                // returned.
                messageOper.SendMultiMessage(pMessages, out statusCode, out errMsg);
            }
            return caseNo;
        }


        /// <summary>
        /// 每个环节停工工程
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>1-成功  -1-失败</returns>
        public int UpdatePrjStop(string userID, ProjectStop pb, out string statusCode, out string errMsg)
        {
            // A stage name outside the cases below leaves result at 1 and writes nothing.
            Int32 result = 1;
            statusCode = "";
            errMsg = "";
            string curStage = pb.Stage;
            // The entry stage addresses the stop row by ID because it has no case number yet.
            // Later stages address it by CaseNO.
            switch (curStage)
            {
                // Entry stage: the planned stop time, the number of stop days and the applicant
                // are written to the row created by InsertPrjStop.
                case "停工发起-入口":
                    {
                        string strsql1 = @"update CIV_RENTELIN_PROJECT_STOP set PlanStopTime = '{0}',PlanStopDays = '{1}',OperateMan = '{2}',OperateManID = '{3}',OperateTime = '{4}' where ID = '{5}'";
                        // PlanStopDays and OperateManID are formatted as they are, without
                        // escaping, inside quotes.
                        strsql1 = string.Format(strsql1, EscapeSql(pb.PlanStopTime), pb.PlanStopDays, EscapeSql(pb.OperateMan), pb.OperateManID, EscapeSql(pb.OperateTime), pb.ID);

                        if (DatabaseHelper.Instance.ExecuteNonQuery(strsql1, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                        {
                            result = -1;
                            statusCode = "EX21000";
                            errMsg = "业务信息写入失败,错误:" + errMsg;
                            return result;
                        };
                        break;
                    }
                // In-progress stage: the same fields are rewritten for the row or rows with this
                // case number.
                case "停工发起-在办":
                    {
                        string strsql1 = @"update CIV_RENTELIN_PROJECT_STOP set PlanStopTime = '{0}',PlanStopDays = '{1}',OperateMan = '{2}',OperateManID = '{3}',OperateTime = '{4}' where CaseNO = '{5}'";
                        strsql1 = string.Format(strsql1, EscapeSql(pb.PlanStopTime), pb.PlanStopDays, EscapeSql(pb.OperateMan), pb.OperateManID, EscapeSql(pb.OperateTime), EscapeSql(pb.CaseNO));
                        if (DatabaseHelper.Instance.ExecuteNonQuery(strsql1, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                        {
                            result = -1;
                            statusCode = "EX21000";
                            errMsg = "业务信息写入失败,错误:" + errMsg;
                            return result;
                        };
                        break;
                    }
                // Supervisor approval stage: the approval flag plus the supervisor's name, id,
                // time and remarks are written.
                case "停工审批":
                    {
                        string strsql = @"update CIV_RENTELIN_PROJECT_STOP set IsDirectorApproved = '{0}', Supervisor = '{1}', SupervisorID = '{2}', SuperviseTime = '{3}', SuperviseDescription = '{4}' where CaseNO = '{5}'";
                        strsql = string.Format(strsql, EscapeSql(pb.IsDirectorApproved), EscapeSql(pb.Supervisor), EscapeSql(pb.SupervisorID), EscapeSql(pb.SuperviseTime), EscapeSql(pb.SuperviseDescription), EscapeSql(pb.CaseNO));
                        if (DatabaseHelper.Instance.ExecuteNonQuery(strsql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                        {
                            result = -1;
                            statusCode = "EX21000";
                            errMsg = "业务信息写入失败,错误:" + errMsg;
                            return result;
                        };
                        break;
                    }
                // Final stage: only the owner's opinion and description are stored. The project
                // state is left as it is.
                case "建设单位项目负责人审批":
                    {
                        string strsql = @"update CIV_RENTELIN_PROJECT_STOP set ConstructorOpinion = '{0}',ConstructorDescription = '{1}' where caseno = '{2}'";
                        strsql = string.Format(strsql, EscapeSql(pb.ConstructorOpinion), EscapeSql(pb.ConstructorDescription), EscapeSql(pb.CaseNO));

                        // Failure here gives -1 with an empty statusCode and the raw database
                        // message in errMsg.
                        if (DatabaseHelper.Instance.ExecuteNonQuery(strsql, out errMsg) < 0 || !String.IsNullOrWhiteSpace(errMsg))
                        {
                            result = -1;
                            statusCode = "";
                        }
                        break;
                    }
            }

            return result;
        }


        /// <summary>
        /// 新增工程停工信息
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="strStatusCode"></param>
        /// <param name="strErrMsg"></param>
        /// <returns>停工表中最新记录的ID</returns>
        public int InsertPrjStop(string userID, ProjectStop pb, out string strStatusCode, out string strErrMsg)
        {
            // Returns 0 on failure. strStatusCode is never set to a code.
            int result = 0;
            strStatusCode = "";
            strErrMsg = "";

            string strSql = @"insert into CIV_RENTELIN_PROJECT_STOP (CaseNO,ProjectID,PlanStopTime,PlanStopDays,Message,OperateMan,OperateManID,OperateTime) values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";
            strSql = String.Format(strSql, EscapeSql(pb.CaseNO), pb.ProjectID, EscapeSql(pb.PlanStopTime), pb.PlanStopDays, EscapeSql(pb.Message), EscapeSql(pb.OperateMan), pb.OperateManID, EscapeSql(pb.OperateTime));
            // The identity of the row just inserted comes back as mid in the same batch. isnull
            // makes it 0 if nothing was generated.
            strSql += @"; select isnull(cast(scope_identity() as int),0) as mid";
            System.Data.DataTable idTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref strErrMsg);
            if (idTable != null && idTable.Rows.Count > 0)
            {
                // A non-numeric mid leaves result at 0.
                int.TryParse(idTable.Rows[0]["mid"].ToString(), out result);
            }

            return result;
        }

        /// <summary>
        /// 根据案卷号和工程的ID查询工程停工记录
        /// </summary>
        /// <param name="caseNO"></param>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectStop> GetLatestPrjStopInfo(string caseNO, string projectID, out string statusCode, out string errMsg)
        {
            List<ProjectStop> psList = new List<ProjectStop>();

            statusCode = "";
            errMsg = "";

            try
            {
                // With no arguments the query returns every stop row. The filters below add a
                // "where" or an "and" as needed.
                string strsql = @"SELECT * FROM CIV_RENTELIN_PROJECT_STOP";

                //根据案卷号查询工程信息
                if (!string.IsNullOrEmpty(caseNO))
                {
                    strsql += String.Format(@" where CaseNO = '{0}'", EscapeSql(caseNO));
                }

                //根据工程id查询工程信息
                if (!string.IsNullOrEmpty(projectID))
                {
                    // " where" is chosen when no case filter was added, and " and" otherwise. The
                    // subquery picks the project's latest stop row whose caseflow FinishFlag is
                    // NULL, which includes rows with no caseflow entry, so rows whose flow is
                    // started or finished are skipped.
                    strsql += (string.IsNullOrEmpty(caseNO) ? " where" : " and") + String.Format(@" projectID = '{0}'
                                            AND id = ( 
                                                SELECT max(stop.id) FROM CIV_RENTELIN_PROJECT_STOP stop left join CIV_RENTELIN_PROJECT_CASEFLOW caseflow
                                                on stop.ProjectID = caseflow.ProjectID and stop.CaseNO = caseflow.caseno
                                                where caseflow.FinishFlag is null
                                                and stop.projectID = '{1}' )", EscapeSql(projectID), EscapeSql(projectID));
                }

                //执行语句
                System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strsql, ref errMsg);

                //接收sql语句查询的结果
                if (dt.Rows.Count > 0)
                {
                    // Every returned row is mapped into a ProjectStop, in the order the database
                    // returns them.
                    foreach (System.Data.DataRow dr in dt.Rows)
                    {

                        ProjectStop projectModel = new ProjectStop();

                        // The digit-only regex guards Convert.ToInt32, and the test reads
                        // ProjectID before converting ID. A value that fails the test becomes 0.
                        projectModel.ID = Regex.IsMatch(dr["ProjectID"].ToString(), @"^\d+$") ? Convert.ToInt32(dr["ID"].ToString()) : 0;
                        projectModel.CaseNO = dr["CaseNO"].ToString();
                        projectModel.ProjectID = Regex.IsMatch(dr["ProjectID"].ToString(), @"^\d+$") ? Convert.ToInt32(dr["ProjectID"].ToString()) : 0;

                        // The planned stop time is cut to a yyyy-MM-dd string. PlanStopDays
                        // becomes 0 unless it is all digits, so a blank value becomes 0 rather
                        // than throwing.
                        projectModel.PlanStopTime = DBTool.ToDateString(dr["PlanStopTime"].ToString(), @"yyyy-MM-dd");
                        projectModel.PlanStopDays = Regex.IsMatch(dr["PlanStopDays"].ToString(), @"^\d+$") ? Convert.ToInt32(dr["PlanStopDays"].ToString()) : 0;
                        projectModel.OperateMan = dr["OperateMan"].ToString();
                        projectModel.OperateManID = Regex.IsMatch(dr["OperateManID"].ToString(), @"^\d+$") ? Convert.ToInt32(dr["OperateManID"].ToString()) : 0;
                        projectModel.OperateTime = DBTool.ToDateString(dr["OperateTime"].ToString());

                        // The supervisor fields are copied as raw strings, with no date formatting
                        // applied to SuperviseTime.
                        projectModel.Supervisor = dr["Supervisor"].ToString();
                        projectModel.SupervisorID = dr["SupervisorID"].ToString();
                        projectModel.SuperviseTime = dr["SuperviseTime"].ToString();
                        projectModel.IsDirectorApproved = dr["IsDirectorApproved"].ToString();
                        projectModel.SuperviseDescription = dr["SuperviseDescription"].ToString();

                        //工程状态修改
                        projectModel.ConstructorOpinion = dr["ConstructorOpinion"].ToString();
                        projectModel.ConstructorDescription = dr["ConstructorDescription"].ToString();

                        psList.Add(projectModel);
                    }
                }
                else
                {
                    // No rows gives EX21001 and an empty list.
                    statusCode = "EX21001";
                    errMsg = "暂无停工信息";
                    return psList;
                }
            }
            catch (Exception ex)
            {
                // An exception is reported with the same EX21001 code and its message. Any rows
                // mapped before it are still returned.
                statusCode = "EX21001";
                errMsg = ex.Message.ToString();
            }

            return psList;
        }

        /// <summary>
        /// Doubles single quotes, so a'b becomes a''b, and maps null to an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        private static bool IsValidSortFields(string sortFields)
        {
            // Allows a comma-separated list of names built from word characters, dots and
            // brackets, each with an optional case-insensitive asc or desc. Surrounding whitespace
            // is allowed, and anything else fails.
            return Regex.IsMatch(sortFields, @"^\s*[\w.\[\]]+(\s+(asc|desc))?(\s*,\s*[\w.\[\]]+(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase);
        }
    }
}
