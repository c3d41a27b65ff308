/*
 * Manages construction project cases in a SQL Server database. RepeatFirstDispatch replaces a
 * project's assigned management, supervision and construction units within one transaction,
 * opening a workflow case for each unit that gets privileges. The other public methods read
 * projects, a user's finished workflow activities, and EAS material, issue and settlement rows.
 * Each method checks its key input and reports failure through the statusCode and errMsg out
 * parameters plus an empty list or -1. Queries are built with string.Format, with text values
 * escaped by SqlText. The list queries count all matches, wrap the SQL for paging only when
 * IsSortFieldList accepts the sort fields, then map each DataRow to a result object.
 */
using System;
using System.Collections.Generic;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;
using System.Data.Common;
using System.Data;

namespace ValsaTix
{
    /// <summary>
    /// 案件管理操作类
    /// </summary>
    public partial class CaseManageOper
    {
        /// <summary>
        /// 重新分派工程的建设管理单位、监理单位和施工单位
        /// </summary>
        /// <param name="fdi"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int RepeatFirstDispatch(FirstDispatchInfo fdi, out string statusCode, out string errMsg)
        {
            // Both out values start empty, and empty means success; every early return below sets
            // a status code and a message before returning -1.
            statusCode = "";
            errMsg = "";
            // The dispatcher name, dispatcher ID and project ID are needed before anything is read
            // or written. DispatchManID must also be numeric, because Convert.ToInt32 parses it
            // later inside the try block; a non-numeric value throws there and triggers the
            // rollback.
            if (string.IsNullOrWhiteSpace(fdi.DispatchMan) || string.IsNullOrWhiteSpace(fdi.DispatchManID) || string.IsNullOrWhiteSpace(fdi.ProjectID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return -1;
            }

            // Both workflow names are resolved only to check that they exist, and a negative ID
            // means the lookup failed. Later code passes the names, not these IDs, to
            // WFCreateNewCase.
            string flowName = "合肥管道_施工二级分派";
            int intFlowName = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(flowName);
            string flowName2 = "合肥管道_监理二级分派";
            int intFlowName2 = CityWorkFlow.Module.WorkFlowSupport.GetFlowIDByName(flowName2);
            if (intFlowName < 0 || intFlowName2 < 0)
            {
                statusCode = "EX31001";
                errMsg = "错误的流程信息";
                return -1;
            }

            string caseIDs = "";
            // Active department rows are read before the transaction deactivates them, because
            // once EXIST is set to 0 this query would find no case numbers to close in the
            // CASEFLOW table.
            string sqlFindCase = string.Format("select CASENO from CIV_RENTELIN_PROJECT_DEPART where PROJECTID= '{0}' and EXIST=1", SqlText(fdi.ProjectID));
            DataTable dtFindCase = DatabaseHelper.Instance.ExecuteDataTable(sqlFindCase, ref errMsg);
            // errMsg is passed by ref, so a non-empty message counts as failure even when a table
            // is returned.
            if (null == dtFindCase || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查找信息失败" +errMsg;
                return -1;
            }
            // Builds a quoted, comma-separated list for an SQL IN clause and skips blank case
            // numbers. For example, rows "A1", "" and "B2" give ",'A1','B2'", and the Trim below
            // turns that into "'A1','B2'".
            for (int i = 0; i < dtFindCase.Rows.Count; i++)
            {
                string tmpCase = DBTool.ToString(dtFindCase.Rows[i]["CASENO"]);
                if (!string.IsNullOrWhiteSpace(tmpCase))
                {
                    caseIDs += (",'" + SqlText(tmpCase) + "'");
                }
            }
            // When no usable case numbers exist the list stays empty, and the CASEFLOW update is
            // skipped because "in ()" would not be valid SQL.
            caseIDs = caseIDs.Trim(',');
            // A single command object carries every statement so that all of them run inside the
            // one transaction. Its Transaction property has to be set before any statement runs on
            // the connection while the transaction is open.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction trans = conn.BeginTransaction();
            cmd.Transaction = trans;
            try
            {
                // Old assignments are soft-deleted by setting EXIST to 0, so they remain as rows.
                // These updates run before the inserts so the new rows, which are written with
                // EXIST=1, are not caught by them.
                cmd.CommandText = string.Format(" update CIV_RENTELIN_PROJECT_CREW set EXIST=0 where PROJECTID='{0}' and EXIST=1", SqlText(fdi.ProjectID));
                cmd.ExecuteNonQuery();
                cmd.CommandText = string.Format(" update CIV_RENTELIN_PROJECT_DEPART set EXIST=0 where PROJECTID='{0}' and EXIST=1", SqlText(fdi.ProjectID));
                cmd.ExecuteNonQuery();
                // The project's CASEFLOW rows are closed only for the case numbers collected
                // before the transaction began.
                if (!string.IsNullOrWhiteSpace(caseIDs))
                {
                    cmd.CommandText = string.Format(@" update CIV_RENTELIN_PROJECT_CASEFLOW set EXIST=0 where ProjectID='{0}' and CaseNO in ({1}) and EXIST=1", SqlText(fdi.ProjectID), caseIDs);
                    cmd.ExecuteNonQuery();
                }
                // The statement templates end in semicolons so that two statements can be joined
                // into one command text. The placeholders {8}, {3} and {4} have no quotes because
                // they take numbers.
                string sqlBase = @"insert into CIV_RENTELIN_PROJECT_DEPART (PROJECTID,TYPE,COMPANYTYPE,GROUPID,CASENO,DISPATCHMAN,DISPATCHMANID,PRIVELIGEMAN,EXIST) 
                             values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',{8});";
                string caseflowBase = @"insert into CIV_RENTELIN_PROJECT_CASEFLOW (ProjectID,CaseNO,CreateTime,FinishFlag,EXIST) 
                                  values ('{0}','{1}','{2}',{3},{4});";
                // The management unit is written only when both the project lead and the inspector
                // are given. Its department row has an empty group, an empty case number and no
                // privilege string, and no workflow case is created for it.
                if (!string.IsNullOrWhiteSpace(fdi.ChargeMan) && !string.IsNullOrWhiteSpace(fdi.CheckMan))
                {
                    string sql = string.Format(sqlBase, SqlText(fdi.ProjectID), "工程建设管理单位", "工程建设管理单位", "", "", SqlText(fdi.DispatchMan), SqlText(fdi.DispatchManID), "", 1);
                    // Appending SELECT @@IDENTITY to the same batch makes ExecuteScalar return the
                    // identity generated by this insert. That value becomes CONSTRUCTID, which
                    // links the two crew rows below to the department row.
                    sql += "SELECT @@IDENTITY";
                    cmd.CommandText = sql;

                    int constructID = DBTool.ToInt(cmd.ExecuteScalar());

                    string sqlCrew = "insert into CIV_RENTELIN_PROJECT_CREW (PROJECTID,UNIT,TYPE,USERID,EXIST,CONSTRUCTID) values ('{0}','{1}','{2}','{3}',{4},{5});";

                    // Two crew rows are written under the management unit, one for the project
                    // lead and one for the inspector, both using the same constructID.
                    string sqlChargeMan = string.Format(sqlCrew, SqlText(fdi.ProjectID), "工程建设管理单位", "项目负责人", SqlText(fdi.ChargeMan), 1, constructID);

                    string sqlCheckMan = string.Format(sqlCrew, SqlText(fdi.ProjectID), "工程建设管理单位", "稽查员", SqlText(fdi.CheckMan), 1, constructID);

                    string tmpSql = sqlChargeMan + sqlCheckMan;
                    cmd.CommandText = tmpSql;
                    cmd.ExecuteNonQuery();
                }
                // The supervision unit uses the second workflow. If GetDefaultPrivelige returns an
                // empty list, the unit is skipped without any error and no department row is
                // written. The list is joined with commas, so ["12","15"] becomes "12,15". That
                // string is the privilege argument to WFCreateNewCase and is also stored in the
                // PRIVELIGEMAN column.
                if (!string.IsNullOrWhiteSpace(fdi.JianLi))
                {
                    List<string> privelige = GetDefaultPrivelige(fdi.JianLi);
                    if (privelige.Count > 0)
                    {
                        string privelligeStr = String.Join(",", privelige);
                        // The ID returned for the new workflow case is stored as CASENO in the
                        // department row and in a new CASEFLOW row. The CASEFLOW row is written
                        // with FinishFlag 0 and EXIST 1.
                        string tmpID = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName2, System.Convert.ToInt32(fdi.DispatchManID), privelligeStr, "监理单位", "");
                        string tmpSql = string.Format(sqlBase, SqlText(fdi.ProjectID), "监理单位", "监理单位", SqlText(fdi.JianLi), tmpID, SqlText(fdi.DispatchMan), SqlText(fdi.DispatchManID), privelligeStr, 1);
                        // The creation time is written as text in the current culture's default
                        // date and time format, inside quotes.
                        string caseFlowSql = string.Format(caseflowBase, SqlText(fdi.ProjectID), tmpID, DateTime.Now.ToString(), 0, 1);
                        cmd.CommandText = tmpSql + caseFlowSql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // This block and the five after it (XiSheng, WuSun, CeHui, QuanFang, FeiKai)
                // follow the supervision pattern but use the construction workflow and TYPE 施工单位.
                // They differ only in the COMPANYTYPE label and in the field that supplies
                // GROUPID. Each one runs only when its field is non-blank and its privilege list
                // is non-empty.
                if (!string.IsNullOrWhiteSpace(fdi.GuanDao))
                {
                    List<string> privelige = GetDefaultPrivelige(fdi.GuanDao);
                    if (privelige.Count > 0)
                    {
                        string privelligeStr = string.Join(",", privelige);
                        string tmpID = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, System.Convert.ToInt32(fdi.DispatchManID), privelligeStr, "施工单位", "");
                        string tmpSql = string.Format(sqlBase, SqlText(fdi.ProjectID), "施工单位", "管道安装施工单位", SqlText(fdi.GuanDao), tmpID, SqlText(fdi.DispatchMan), SqlText(fdi.DispatchManID),privelligeStr, 1);
                        string caseFlowSql = string.Format(caseflowBase, SqlText(fdi.ProjectID), tmpID, DateTime.Now.ToString(), 0, 1);
                        cmd.CommandText = tmpSql + caseFlowSql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Same construction-unit pattern, with its own COMPANYTYPE label.
                if (!string.IsNullOrWhiteSpace(fdi.XiSheng))
                {
                    List<string> privelige = GetDefaultPrivelige(fdi.XiSheng);
                    if (privelige.Count > 0)
                    {
                        string privelligeStr = string.Join(",", privelige);
                        string tmpID = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, System.Convert.ToInt32(fdi.DispatchManID), privelligeStr, "施工单位", "");
                        string tmpSql = string.Format(sqlBase, SqlText(fdi.ProjectID), "施工单位", "牺牲阳极施工", SqlText(fdi.XiSheng), tmpID, SqlText(fdi.DispatchMan), SqlText(fdi.DispatchManID), privelligeStr, 1);
                        string caseFlowSql = string.Format(caseflowBase, SqlText(fdi.ProjectID), tmpID, DateTime.Now.ToString(), 0, 1);
                        cmd.CommandText = tmpSql + caseFlowSql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Same construction-unit pattern, with its own COMPANYTYPE label.
                if (!string.IsNullOrWhiteSpace(fdi.WuSun))
                {
                    List<string> privelige = GetDefaultPrivelige(fdi.WuSun);
                    if (privelige.Count > 0)
                    {
                        string privelligeStr = string.Join(",", privelige);
                        string tmpID = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, System.Convert.ToInt32(fdi.DispatchManID), privelligeStr, "施工单位", "");
                        string tmpSql = string.Format(sqlBase, SqlText(fdi.ProjectID), "施工单位", "无损检测单位", SqlText(fdi.WuSun), tmpID, SqlText(fdi.DispatchMan), SqlText(fdi.DispatchManID),privelligeStr, 1);
                        string caseFlowSql = string.Format(caseflowBase, SqlText(fdi.ProjectID), tmpID, DateTime.Now.ToString(), 0, 1);
                        cmd.CommandText = tmpSql + caseFlowSql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Same construction-unit pattern, with its own COMPANYTYPE label.
                if (!string.IsNullOrWhiteSpace(fdi.CeHui))
                {
                    List<string> privelige = GetDefaultPrivelige(fdi.CeHui);
                    if (privelige.Count > 0)
                    {
                        string privelligeStr = string.Join(",", privelige);
                        string tmpID = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, System.Convert.ToInt32(fdi.DispatchManID), privelligeStr, "施工单位", "");
                        string tmpSql = string.Format(sqlBase, SqlText(fdi.ProjectID), "施工单位", "测绘单位", SqlText(fdi.CeHui), tmpID, SqlText(fdi.DispatchMan), SqlText(fdi.DispatchManID), privelligeStr, 1);
                        string caseFlowSql = string.Format(caseflowBase, SqlText(fdi.ProjectID), tmpID, DateTime.Now.ToString(), 0, 1);
                        cmd.CommandText = tmpSql + caseFlowSql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Same construction-unit pattern, with its own COMPANYTYPE label.
                if (!string.IsNullOrWhiteSpace(fdi.QuanFang))
                {
                    List<string> privelige = GetDefaultPrivelige(fdi.QuanFang);
                    if (privelige.Count > 0)
                    {
                        string privelligeStr = string.Join(",", privelige);
                        string tmpID = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, System.Convert.ToInt32(fdi.DispatchManID), privelligeStr, "施工单位", "");
                        string tmpSql = string.Format(sqlBase, SqlText(fdi.ProjectID), "施工单位", "全防腐检测", SqlText(fdi.QuanFang), tmpID, SqlText(fdi.DispatchMan), SqlText(fdi.DispatchManID), privelligeStr, 1);
                        string caseFlowSql = string.Format(caseflowBase, SqlText(fdi.ProjectID), tmpID, DateTime.Now.ToString(), 0, 1);
                        cmd.CommandText = tmpSql + caseFlowSql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Same construction-unit pattern, with its own COMPANYTYPE label.
                if (!string.IsNullOrWhiteSpace(fdi.FeiKai))
                {
                    List<string> privelige = GetDefaultPrivelige(fdi.FeiKai);
                    if (privelige.Count > 0)
                    {
                        string privelligeStr = string.Join(",", privelige);
                        string tmpID = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, System.Convert.ToInt32(fdi.DispatchManID), privelligeStr, "施工单位", "");
                        string tmpSql = string.Format(sqlBase, SqlText(fdi.ProjectID), "施工单位", "非开挖", SqlText(fdi.FeiKai), tmpID, SqlText(fdi.DispatchMan), SqlText(fdi.DispatchManID), privelligeStr, 1);
                        string caseFlowSql = string.Format(caseflowBase, SqlText(fdi.ProjectID), tmpID, DateTime.Now.ToString(), 0, 1);
                        cmd.CommandText = tmpSql + caseFlowSql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // The commit is reached only after every statement has succeeded. Until then, the
                // deactivations and inserts run through cmd remain uncommitted.
                trans.Commit();
            }
            catch (Exception)
            {
                // Any exception in the try block lands here, whether from SQL, Convert.ToInt32 or
                // a workflow call. The statements run through cmd are rolled back, the connection
                // is closed, and the exception detail is dropped in favour of a fixed message.
                trans.Rollback();
                conn.Close();
                statusCode = "EX911";
                errMsg = "事务操作失败";
                return -1;
            }
            // On success the transaction and command are disposed and the connection is closed,
            // and the method returns 1.
            trans.Dispose();
            cmd.Dispose();
            conn.Close();
            return 1;
        }

        /// <summary>
        /// 一级单位查询已经存在的工程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="easCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="useGasType"></param>
        /// <param name="approvalMan"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="projectState"></param>
        /// <param name="focusState"></param>
        /// <param name="manageDept"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectCaseInfo> GetAllExistProject(string userID, string projectName, string easCode, int pageSize, int pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string focusState,string manageDept, out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum stays 0 on every early return, so callers should check statusCode or errMsg
            // before trusting the count.
            totalNum = 0;
            statusCode = "";
            errMsg = "";
            List<ProjectCaseInfo> pcis = new List<ProjectCaseInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return pcis;
            }

            // LEFT JOINs keep projects that have no geometry and no focus row. The focus subquery
            // is limited to rows whose leaderid is this user, so FOCUS and focusID describe only
            // this user's flag. Only projects with EXIST=1 are returned.
            string baseSql = string.Format(@"SELECT focus.leaderid ,focus.ID as focusID,main.*,focus.ISFOCUS as FOCUS, geom.ID AS GeomID 
                         FROM CIV_RENTELIN_PROJECT_MAIN main
                         LEFT JOIN CIV_RENTELIN_PROJECT_GEOM geom ON main.ID = geom.PROJECTID 
                         LEFT JOIN (select * from [CIV_RENTELIN_PROJECT_LEADERFOCUS] where leaderid='{0}') focus ON main.ID = focus.projectid
                         
                         WHERE main.EXIST = 1", SqlText(userID));
            // LimitsOfRank.ProjectidLimits takes the user, the base SQL and the project ID column,
            // and returns SQL limited to the projects that user may see. Every filter below is
            // appended as an " and ..." clause onto that returned text.
            string userLimitSql = LimitsOfRank.ProjectidLimits(userID, baseSql, "main.ID");
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // The LIKE filters match substrings. SqlText escapes only quotes, so % and _ typed
                // by the user still act as wildcards.
                userLimitSql += string.Format(" and main.PROJECTNAME like '%{0}%'", SqlText(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                userLimitSql += string.Format(" and main.EASCODE='{0}'", SqlText(easCode));
            }

            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                userLimitSql += string.Format(" and  main.PROJECTTYPE like '%{0}%'", SqlText(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                userLimitSql += string.Format(" and main.CREATEUSER like '%{0}%'", SqlText(approvalMan));
            }
            // Dates are compared as the caller's strings, and the database converts them when it
            // compares them to CREATETIME.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                userLimitSql += string.Format(" and main.CREATETIME >= '{0}'", SqlText(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                userLimitSql += string.Format(" and main.CREATETIME <= '{0}'", SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(projectState))
            {
                userLimitSql += string.Format(" and main.PROJECTSTATE ='{0}'", SqlText(projectState));
            }
            // "1" keeps projects this user has flagged. "0" keeps projects with no focus row for
            // this user, where the LEFT JOIN leaves ISFOCUS null. Any other value adds no
            // condition.
            if (!string.IsNullOrWhiteSpace(focusState))
            {
                if (focusState == "1")
                {
                    userLimitSql += string.Format(" and focus.ISFOCUS ='{0}' and focus.leaderid='{1}'", focusState, SqlText(userID));
                }
                if (focusState == "0")
                {
                    userLimitSql += string.Format(" and focus.ISFOCUS is  null");
                }
            }
            if (!string.IsNullOrWhiteSpace(manageDept))
            {
                userLimitSql += string.Format(" and main.CREATEDEPART = '{0}'", SqlText(manageDept));
            }
            // The count runs on the filtered SQL before paging, so totalNum is the number of all
            // matches, not the number of rows on the page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(userLimitSql, ref errMsg);
            // Paging applies only when the page index, page size and a valid sort list are all
            // given; otherwise every matching row is returned. Start is the 1-based first row of
            // the page. For pageSize 20 and pageIndex 3, start = 20*2+1 = 41 and end = 20*3+1 =
            // 61, which is start plus pageSize. Only the exact lowercase "desc" passes true for
            // descending order.
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSortFieldList(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                userLimitSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(userLimitSql, sortFields, start, end, direction == "desc");
            }
            DataTable pagedData = DatabaseHelper.Instance.ExecuteDataTable(userLimitSql, ref errMsg);
            if (pagedData == null || errMsg != "")
            {
                statusCode = "EX310002";
                errMsg = "查询数据失败"+errMsg;
                return pcis;
            }
            // Each row becomes a ProjectCaseInfo. The two time columns go through
            // DBTool.ToDateString, and every other field goes through DBTool.ToString.
            for (int i = 0; i < pagedData.Rows.Count; i++)
            {
                ProjectCaseInfo pci = new ProjectCaseInfo();
                DataRow row = pagedData.Rows[i];
                pci.ProjectID = DBTool.ToString(row["ID"]);
                pci.ProjectName = DBTool.ToString(row["PROJECTNAME"]);
                pci.EasCode = DBTool.ToString(row["EASCODE"]);
                pci.ProjectPlace = DBTool.ToString(row["PROJECTADDR"]);
                pci.ProjectState = DBTool.ToString(row["PROJECTSTATE"]);
                pci.ProjectType = DBTool.ToString(row["ProjectType"]);
                pci.UseGasType = DBTool.ToString(row["USEGASTYPE"]);
                pci.ApprovalMan = DBTool.ToString(row["CREATEUSER"]);
                pci.ApprovalTime = DBTool.ToDateString(row["CREATETIME"]);
                pci.PlanFinishTime = DBTool.ToDateString(row["PLANFINISHTIME"]);
                pci.GeoID = DBTool.ToString(row["GeomID"]);
                pci.ISFOCUS = DBTool.ToString(row["FOCUS"]);
                pci.focusID = DBTool.ToString(row["focusID"]);
                pci.leaderID = DBTool.ToString(row["leaderid"]);
                pcis.Add(pci);
            }
            return pcis;
        }

        /// <summary>
        /// Returns the distinct names of workflow activities that the given user has handled for
        /// the cases of one active project, with an error status when either ID is blank or the
        /// query fails.
        /// </summary>
        public List<string> GetLoginUserDoneNodes(string userID,string projectID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> actNames = new List<string>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(projectID))
            {
                statusCode = "EX21001";
                errMsg = "用户ID或工程ID不能为空";
                return actNames;
            }
            
            // doneStep is made of LANDFLOWGLOB steps handled by the user where 现状标志 <> 1 or 历史标志
            // <> 0. Steps are linked to the project through the case number in
            // CIV_RENTELIN_PROJECT_CASEFLOW. lastStep joins the previous step through PRESTEP to
            // supply 承办意见, and FLOWNODE supplies the activity name. Steps with no 已办事件 or no node
            // name are dropped, as are steps of projects with EXIST other than 1.
            string baseSql = @"select mainCase.ID
	                            , mainCase.PROJECTNAME
	                            , flowCtrl.流程名称
	                            , flowNode.节点名称 as 活动名称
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
                            from CIV_RENTELIN_PROJECT_CASEFLOW allCases
		                            left join CIV_RENTELIN_PROJECT_MAIN mainCase on allCases.ProjectID = mainCase.ID                 
	                            , (select * from (select *, rid=ROW_NUMBER() over(partition by 案件编号 order by ID0 desc)
		                            from LANDFLOWGLOB where (现状标志 <> 1 or 历史标志 <> 0) and 承办人ID = '{0}') t ) doneStep
		                            left join LANDFLOWGLOB lastStep on lastStep.ID0 = doneStep.PRESTEP
		                            left join (select *, rid=ROW_NUMBER() over(partition by PRESTEP order by ID0 desc) from LANDFLOWGLOB)
			                            nextStep on nextStep.PRESTEP = doneStep.ID0 and nextStep.rid = 1 and nextStep.现状标志 = 0
		                            left join FLOWNODE flowNode on doneStep.流程ID = flowNode.流程ID and doneStep.活动ID = flowNode.活动ID
		                            left join FLOWCTRLTBL flowCtrl on doneStep.流程ID = flowCtrl.流程ID             
                            where allCases.CaseNO = doneStep.案件编号
		                            and (doneStep.现状标志 <> 1 or doneStep.历史标志 <> 0)
		                            and doneStep.承办人ID = '{0}'
		                            and doneStep.已办事件 is not null                 
		                            and mainCase.EXIST = 1
		                            and flowNode.节点名称 is not null
		                            and mainCase.ID='{1}'";
            // Placeholder {0}, the user ID, appears twice in the template and {1} is the project
            // ID. Both are escaped.
            baseSql = string.Format(baseSql, SqlText(userID), SqlText(projectID));
            DataTable caseSteps = DatabaseHelper.Instance.ExecuteDataTable(baseSql, ref errMsg);
            if (caseSteps == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询数据库失败" + errMsg;
                return actNames;
            }
            // The same activity can appear in many steps or cases. Contains keeps only the first
            // occurrence of each name, in row order.
            for (int i = 0; i < caseSteps.Rows.Count; i++)
            {
                DataRow row = caseSteps.Rows[i];
                string actName = DBTool.ToString(row["活动名称"]);
                if (!actNames.Contains(actName))
                {
                    actNames.Add(actName);
                }
                
            }
            return actNames;
        }

        /// <summary>
        /// Pages raw EAS material rows from M_EAS_Material for one EAS project code, using the same
        /// count-then-page sequence as GetAllExistProject.
        /// </summary>
        public List<MaterialInstrument> GetProjectAllMaterialInstrument(string easCode,string filter,int pageSize,int pageIndex,string sortFields,string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<MaterialInstrument> lstMat = new List<MaterialInstrument>();
            if (string.IsNullOrWhiteSpace(easCode))
            {
                statusCode = "EX21001";
                errMsg = "EAS项目代码不能为空";
                return lstMat;
            }
            // The bracketed Chinese column name is SQL Server identifier quoting. easCode is
            // escaped before it is inserted.
            string baseSql = string.Format(@"SELECT * from M_EAS_Material where [EAS项目代码] = '{0}'",SqlText(easCode));
            totalNum = DatabaseHelper.Instance.GetRecordCount(baseSql, ref errMsg);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSortFieldList(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                baseSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(baseSql, sortFields, start, end, direction == "desc");
            }
            DataTable dtPaged = DatabaseHelper.Instance.ExecuteDataTable(baseSql, ref errMsg);
            if (dtPaged == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询错误" + errMsg;
                return lstMat;
            }
            // If mapping a row throws, for example because a column is missing, errMsg takes the
            // exception message but statusCode stays empty. The rows added so far are still
            // returned.
            try
            {
                for (int i = 0; i < dtPaged.Rows.Count; i++)
                {
                    DataRow row = dtPaged.Rows[i];
                    MaterialInstrument mi = new MaterialInstrument();
                    mi.BillCode = DBTool.ToString(row["单据编号"]);
                    mi.EasCode = DBTool.ToString(row["EAS项目代码"]);
                    mi.BillCreateTime = DBTool.ToString(row["单据创建时间"]);
                    mi.BillType = DBTool.ToString(row["单据类型"]);
                    mi.LogisticName = DBTool.ToString(row["物料名称"]);
                    mi.MaterialCode = DBTool.ToString(row["物料编码"]);
                    mi.CountUnit = DBTool.ToString(row["计量单位"]);
                    mi.BillSpec = DBTool.ToString(row["规格型号"]);
                    mi.ApplyCount = DBTool.ToString(row["申请数量"]);
                    mi.ReceiveCount = DBTool.ToString(row["实领数量"]);
                    mi.LeftCount = DBTool.ToString(row["剩余数量"]);
                    mi.ReturnCount = DBTool.ToString(row["退回数量"]);
                    lstMat.Add(mi);
                }

            }
            catch (Exception ex)
            {
                errMsg = ex.Message.ToString();
            }
            
            return lstMat;
        }

        /// <summary>
        /// Reads issued material rows from V_EAS_Material for an EAS code. A filter containing "+"
        /// keeps quantities whose text does not start with "-", and one containing "-" keeps those
        /// that do. A filter such as "+-" applies both conditions and so matches no rows.
        /// </summary>
        public List<MaterialInstrument> GetEasProjectInstruments(string easCode, string filter, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<MaterialInstrument> lstMat = new List<MaterialInstrument>();
            if (string.IsNullOrWhiteSpace(easCode))
            {
                statusCode = "EX21001";
                errMsg = "EAS项目代码不能为空";
                return lstMat;
            }
            // A null filter becomes empty so that the Contains calls below cannot throw; an empty
            // filter adds no condition.
            if (filter == null)
            {
                filter = "";
            }
            string baseSql = string.Format(@"SELECT * from V_EAS_Material where [EAS项目代码] = '{0}'", SqlText(easCode)); 
            if (filter.Contains("+"))
            {
                baseSql += string.Format(@" and [数量] not like '-%'");
            }
            if (filter.Contains("-"))
            {
                baseSql += string.Format(@" and [数量] like '-%'");
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(baseSql, ref errMsg);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSortFieldList(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                baseSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(baseSql, sortFields, start, end, direction == "desc");
            }
            DataTable dtPaged = DatabaseHelper.Instance.ExecuteDataTable(baseSql, ref errMsg);
            if (dtPaged == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询错误" + errMsg;
                return lstMat;
            }
            for (int i = 0; i < dtPaged.Rows.Count; i++)
            {
                DataRow row = dtPaged.Rows[i];
                MaterialInstrument mi = new MaterialInstrument();
                mi.BillCode = DBTool.ToString(row["单据编号"]);
                mi.EasCode = DBTool.ToString(row["EAS项目代码"]);
                mi.ProjectName = DBTool.ToString(row["项目名称"]);
                mi.ProjectIntruduce = DBTool.ToString(row["项目附加说明"]);
                mi.BillCreateTime = DBTool.ToString(row["单据创建时间"]);
                mi.UseDept = DBTool.ToString(row["领用部门"]);
                mi.BatchTimes = DBTool.ToString(row["批次"]);
                mi.MaterialName = DBTool.ToString(row["物料名称"]);
                mi.MaterialCode = DBTool.ToString(row["物料编码"]);
                mi.Spec = DBTool.ToString(row["规格型号"]);
                mi.Unit = DBTool.ToString(row["计量单位"]);
                // The quantity goes through DBTool.ToFloat and back to a string, so it is not
                // copied as the raw column text.
                mi.Amount =DBTool.ToFloat(row["数量"]).ToString();
                lstMat.Add(mi);
            }
            return lstMat;
        }

        /// <summary>
        /// Works like GetEasProjectInstruments, with the same "+" and "-" filter rules, but reads
        /// V_EAS_OtherIssue.
        /// </summary>
        public List<MaterialInstrument> GetEasProjectUnInstruments(string easCode, string filter, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<MaterialInstrument> lstMat = new List<MaterialInstrument>();
            if (string.IsNullOrWhiteSpace(easCode))
            {
                statusCode = "EX21001";
                errMsg = "EAS项目代码不能为空";
                return lstMat;
            }
            if (filter == null)
            {
                filter = "";
            }
            // Only the source view differs from the previous method; the columns mapped below are
            // the same.
            string baseSql = string.Format(@"SELECT * from V_EAS_OtherIssue where [EAS项目代码] = '{0}'", SqlText(easCode));
            if (filter.Contains("+"))
            {
                baseSql += string.Format(@" and [数量] not like '-%'");
            }
            if (filter.Contains("-"))
            {
                baseSql += string.Format(@" and [数量] like '-%'");
            }

            totalNum = DatabaseHelper.Instance.GetRecordCount(baseSql, ref errMsg);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSortFieldList(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                baseSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(baseSql, sortFields, start, end, direction == "desc");
            }
            DataTable dtPaged = DatabaseHelper.Instance.ExecuteDataTable(baseSql, ref errMsg);
            if (dtPaged == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询错误" + errMsg;
                return lstMat;
            }
            for (int i = 0; i < dtPaged.Rows.Count; i++)
            {
                DataRow row = dtPaged.Rows[i];
                MaterialInstrument mi = new MaterialInstrument();
                mi.BillCode = DBTool.ToString(row["单据编号"]);
                mi.EasCode = DBTool.ToString(row["EAS项目代码"]);
                mi.ProjectName = DBTool.ToString(row["项目名称"]);
                mi.ProjectIntruduce = DBTool.ToString(row["项目附加说明"]);
                mi.BillCreateTime = DBTool.ToString(row["单据创建时间"]);
                mi.UseDept = DBTool.ToString(row["领用部门"]);
                mi.BatchTimes = DBTool.ToString(row["批次"]);
                mi.MaterialName = DBTool.ToString(row["物料名称"]);
                mi.MaterialCode = DBTool.ToString(row["物料编码"]);
                mi.Spec = DBTool.ToString(row["规格型号"]);
                mi.Unit = DBTool.ToString(row["计量单位"]);
                mi.Amount = DBTool.ToFloat(row["数量"]).ToString();
                lstMat.Add(mi);
            }
            return lstMat;
        }

        /// <summary>
        /// Pages completion settlement rows from V_EAS_WGJSD for one EAS code and trims the decimal
        /// parts of the amount columns as it maps them.
        /// </summary>
        public List<FinishSettleBill> GetTheProjectFinishSettleBill(string easCode, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<FinishSettleBill> lstSettleBill = new List<FinishSettleBill>();
            if (string.IsNullOrWhiteSpace(easCode))
            {
                statusCode = "EX21001";
                errMsg = "EAS项目代码不能为空";
                return lstSettleBill;
            }
            string baseSql = string.Format(@"SELECT * from V_EAS_WGJSD where [EAS项目代码] = '{0}'", SqlText(easCode));
            totalNum = DatabaseHelper.Instance.GetRecordCount(baseSql, ref errMsg);
            if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSortFieldList(sortFields))
            {
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                baseSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(baseSql, sortFields, start, end, direction == "desc");
            }
            DataTable dtPaged = DatabaseHelper.Instance.ExecuteDataTable(baseSql, ref errMsg);
            if (dtPaged == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "查询出错"+errMsg;
                return lstSettleBill;
            }
            // A single separator array is shared by every Split call in the loop.
            char[] charSeparator = new char[] { '.' };
            for (int i = 0; i < dtPaged.Rows.Count; i++)
            {
                DataRow row = dtPaged.Rows[i];
                FinishSettleBill fsb = new FinishSettleBill();
                fsb.EasCode = DBTool.ToString(row["EAS项目代码"]);
                fsb.ProjectName = DBTool.ToString(row["项目名称"]);
                fsb.CustomerName = DBTool.ToString(row["客户名称"]);
                fsb.CreateProjectTime = DBTool.ToString(row["项目创建时间"]);
                fsb.ProjectPlace = DBTool.ToString(row["项目地址"]);
                fsb.UseGasType = DBTool.ToString(row["用气性质"]);
                fsb.UseGasEquipment = DBTool.ToString(row["用气设备"]);
                // Work amount keeps only the part before the first dot, so "12.500" becomes "12",
                // and a value without a dot is kept whole.
                string workAmount = DBTool.ToString(row["工作量"]);
                fsb.WorkAmount = workAmount.Split(charSeparator)[0];
                fsb.BillCode = DBTool.ToString(row["单据编号"]);
                fsb.PayCreateTime = DBTool.ToString(row["付款创建时间"]);
                fsb.PayItem = DBTool.ToString(row["付款项目"]);
                fsb.ConstructionDept = DBTool.ToString(row["施工单位"]);
                // A non-blank deduction amount is cut, not rounded, to two decimals: "1234.5678"
                // becomes "1234.56". The value must contain a dot followed by at least two
                // characters; otherwise the indexing or the Substring call throws, and nothing
                // here catches it.
                string minusMount = DBTool.ToString(row["预算扣减金额"]);
                if (!string.IsNullOrWhiteSpace(minusMount))
                {
                    string[] splitedAmount = minusMount.Split(charSeparator);
                    minusMount = splitedAmount[0] + "." + splitedAmount[1].Substring(0, 2);
                }
                fsb.MinusMount = minusMount;
                fsb.Remark = DBTool.ToString(row["备注"]);
                lstSettleBill.Add(fsb);
            }
            return lstSettleBill;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so that a value can sit inside a quoted SQL literal: a'b
            // becomes a''b. Null stays null, and string.Format renders it as empty, so '{0}'
            // becomes ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断排序字段是否为以逗号分隔的列名（可带 asc/desc）
        /// </summary>
        private static bool IsSortFieldList(string sortFields)
        {
            // Each comma-separated part must be one column token, optionally followed by asc or
            // desc in any letter case. "main.ID desc,[NAME]" passes. "ID asc x" fails with three
            // tokens, and "a,,b" or a trailing comma fails because of an empty part. Callers check
            // for blank input first, because Split would throw on null.
            foreach (string part in sortFields.Split(','))
            {
                string[] tokens = part.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2)
                {
                    return false;
                }
                if (tokens.Length == 2 && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                // Column tokens may hold only letters, digits, underscores, dots and square
                // brackets. char.IsLetterOrDigit also accepts Chinese characters, so column names
                // such as 单据编号 pass.
                foreach (char c in tokens[0])
                {
                    if (!(char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '[' || c == ']'))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
