/*
 * Answers read-only queries for non-destructive testing cases and for crew changes, and holds the
 * permission checks that ChangeDeptRoleUser calls. The testing queries build SQL from optional
 * filters. They then fill in each case's state from the workflow service, or nest weld and
 * test-record rows under the case's base record. The user queries list candidate replacements by
 * group hierarchy and role, or return a project's current dispatch and crew as one JSON string.
 * PermissionControlUser vets the incoming user against the blacklist and per-role caps.
 * PermissionControlledUser vets the outgoing user's unfinished cases, and PermissionCotrolledDept
 * applies that check to every crew member of a unit.
 */
using CityWorkFlow.Module;
using MapgisCity_WorkFlow.WorkFlowSoap;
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
    /// 案卷管理业务操作类
    /// </summary>
    public partial class CaseManageOper
    {
        /// <summary>
        /// 2018-06-09
        /// 根据条件查询工程的案件发起信息(探伤),案件流程由工作流提供
        /// 各属性设为空表示不限制该条件
        /// </summary>       
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">异常错误信息</param>        
        /// <returns>查询工程探伤任务流程信息列表</returns>
        public List<ProjectInspectFlowInfo> QueryProjectNDTFlows2(string projectID, string launchManID,
            string launchDateFrom, string launchDateTo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<ProjectInspectFlowInfo> projectInspectFlowInfoList = new List<ProjectInspectFlowInfo>();
            try
            {
                //条件部分
                string whereStr = "1=1";

                //拼接条件语句
                if (!string.IsNullOrWhiteSpace(launchManID))
                {
                    // launchManID is compared with the LAUNCHUNITID column.
                    whereStr = whereStr + " and LAUNCHUNITID='" + launchManID.Replace("'", "''") + "'";
                }

                if (!string.IsNullOrWhiteSpace(launchDateFrom))
                {
                    // Both date bounds are inclusive (>= and <=) and are spliced in as text.
                    whereStr = whereStr + " and LAUNCHTIME>='" + launchDateFrom.Replace("'", "''") + "'";
                }

                if (!string.IsNullOrWhiteSpace(launchDateTo))
                {
                    whereStr = whereStr + " and LAUNCHTIME<='" + launchDateTo.Replace("'", "''") + "'";
                }

                // Every filter is optional; with none, every testing-info row is a candidate
                // before the project filter below.
                string sql1 = string.Format("select PROJECTID,CASENO,LAUNCHMAN,LAUNCHTIME from CIV_RENTELIN_PROJECT_NDT_INFO where {0}", whereStr);

                // Attaches the flow name by case number from LANDFLOWGLOB joined to FLOWCTRLTBL.
                // It drops rows whose case number is empty or null, and rows whose case has a
                // case-flow row with EXIST 0. It then keeps only the given project and orders the
                // rows newest first.
                string sql = @"select a.*,b.流程名称 from ({0}) a left join 
                                    (select distinct FLOWCTRLTBL.流程名称,LANDFLOWGLOB.案件编号 from LANDFLOWGLOB,
                                    FLOWCTRLTBL where LANDFLOWGLOB.流程ID=FLOWCTRLTBL.流程ID) b on a.CASENO=
                                    b.案件编号 where a.CASENO <>'' and a.CASENO is not null and a.CASENO not in (select 
                                    CASENO from CIV_RENTELIN_PROJECT_CASEFLOW where EXIST=0) and a.PROJECTID='{1}' order by a.LAUNCHTIME desc";

                // A null projectID is treated as an empty string before quotes are doubled.
                sql = string.Format(sql, sql1, (projectID ?? "").Replace("'", "''"));

                DataTable datatable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                // Zero rows are reported the same way as a query error, with EX310002 and an empty
                // list.
                if (datatable == null || errMsg != "" || datatable.Rows.Count == 0)
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return projectInspectFlowInfoList;
                }

                for (int i = 0; i < datatable.Rows.Count; i++)
                {
                    ProjectInspectFlowInfo tempInfo = new ProjectInspectFlowInfo();
                    tempInfo.CaseNO = datatable.Rows[i]["CASENO"].ToString();
                    tempInfo.ProjectID = datatable.Rows[i]["PROJECTID"].ToString();
                    tempInfo.LaunchMan = datatable.Rows[i]["LAUNCHMAN"].ToString();
                    tempInfo.LaunchTime = datatable.Rows[i]["LAUNCHTIME"].ToString();
                    tempInfo.FlowName = datatable.Rows[i]["流程名称"].ToString();

                    tempInfo.DoingMan = "";
                    tempInfo.FinishTime = "";
                    tempInfo.ActiveNode = "";

                    // Each case costs one workflow call; its step table supplies the case's
                    // current state.
                    DataTable tempTable = WorkFlowSupport.WFFetchCaseProcedureTB(tempInfo.CaseNO);
                    if (tempTable != null && tempTable.Rows.Count > 0)
                    {
                        // The row with the highest ID0 is taken as the latest step. If it is 已办,
                        // the case is finished and its completion time is kept; otherwise its
                        // handler and step name show who holds the case now.
                        DataRow tempRow = tempTable.Select("1=1", "ID0 desc")[0];
                        if (tempRow["办理状态"].ToString() == "已办")
                        {
                            tempInfo.FinishTime = tempRow["办完时间"].ToString();
                        }
                        else
                        {
                            tempInfo.DoingMan = tempRow["承办人"].ToString();
                            tempInfo.ActiveNode = tempRow["步骤名称"].ToString();
                        }
                    }

                    // Cases with no workflow steps are still listed, with blank DoingMan,
                    // FinishTime and ActiveNode.
                    projectInspectFlowInfoList.Add(tempInfo);

                }
            }
            catch (Exception e)
            {
                // An exception mid-loop returns the cases gathered so far, with EX1001.
                statusCode = "EX1001";
                errMsg = e.Message;
            }

            return projectInspectFlowInfoList;
        }


        /// <summary>
        /// 2018-05-29
        /// 根据案件编号查询探伤任务详细信息(新，支持多次探伤记录)
        /// </summary>
        /// <param name="caseNO">案件编号</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">异常错误信息</param>
        /// <returns>探伤详细信息列表</returns>
        public List<NDTDetailExInfo> GetNDTDetailExByCaseNo(string caseNO, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<NDTDetailExInfo> ndtDetailList = new List<NDTDetailExInfo>();
            try
            {
                // The quote-doubled case number is reused by all three queries below.
                string safeCaseNO = (caseNO ?? "").Replace("'", "''");

                //1.查询探伤任务基础信息
                string sql = String.Format("select * from CIV_RENTELIN_PROJECT_NDT_INFO where CASENO='{0}'", safeCaseNO);
                DataTable datatable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (datatable == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return ndtDetailList;
                }

                // Only the first testing-info row is read. An empty result makes Rows[0] throw,
                // and the catch reports it as EX1001 with an empty list.
                NDTDetailExInfo tempNDTModel = new NDTDetailExInfo();
                tempNDTModel.ID = Convert.ToInt32(datatable.Rows[0]["ID"].ToString());
                tempNDTModel.ProjectID = datatable.Rows[0]["PROJECTID"].ToString();
                tempNDTModel.LaunchUnit = datatable.Rows[0]["LAUNCHUNIT"].ToString();
                tempNDTModel.LaunchUnitID = datatable.Rows[0]["LAUNCHUNITID"].ToString();
                tempNDTModel.LaunchMan = datatable.Rows[0]["LAUNCHMAN"].ToString();
                tempNDTModel.LaunchManID = datatable.Rows[0]["LAUNCHMANID"].ToString();
                tempNDTModel.LaunchTime = datatable.Rows[0]["LAUNCHTIME"].ToString();
                tempNDTModel.CaseNo = datatable.Rows[0]["CASENO"].ToString();
                tempNDTModel.DesignDrawing = datatable.Rows[0]["DESIGNDRAWING"].ToString();
                tempNDTModel.IsSupervisorArrive = datatable.Rows[0]["ISSUPERVISORARRIVE"].ToString();

                // The list holds only this record, so the loops below attach only welds and
                // records whose NDTID equals its ID.
                ndtDetailList.Add(tempNDTModel);

                //2.通过NDTID查询焊口信息
                sql = String.Format("select * from CIV_RENTELIN_PROJECT_NDT_DETAIL where NDTID in (select a.ID from CIV_RENTELIN_PROJECT_NDT_INFO a where a.CASENO='{0}') order by ID", safeCaseNO);
                // Welds are fetched for every info row with this case number, in ID order, then
                // matched back to the record by NDTID.
                datatable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (datatable == null || errMsg != "")
                {
                    statusCode = "EX310005";
                    errMsg = "查询发起任务焊缝列表失败:" + errMsg;
                    return ndtDetailList;
                }

                // Each weld row is compared with every entry in the list; a weld whose NDTID
                // belongs to another info row of the same case is left out.
                for (int i = 0; i < datatable.Rows.Count; i++)
                {
                    for (int j = 0; j < ndtDetailList.Count; j++)
                    {
                        if (ndtDetailList.ElementAt(j).ID == Convert.ToInt32(datatable.Rows[i]["NDTID"].ToString()))
                        {
                            NDTWeldInfo tempWeld = new NDTWeldInfo();
                            tempWeld.ID = Convert.ToInt32(datatable.Rows[i]["ID"].ToString());
                            tempWeld.NDTID = datatable.Rows[i]["NDTID"].ToString();
                            tempWeld.ProjectID = datatable.Rows[i]["PROJECTID"].ToString();
                            tempWeld.EASCode = datatable.Rows[i]["EASCODE"].ToString();
                            tempWeld.Number = datatable.Rows[i]["NUMBER"].ToString();
                            tempWeld.Diameter = datatable.Rows[i]["DIAMETER"].ToString();
                            tempWeld.Code = datatable.Rows[i]["CODE"].ToString();
                            tempWeld.IsStandard = datatable.Rows[i]["ISSTANDARD"].ToString();
                            //添加到对应的集合中
                            ndtDetailList.ElementAt(j).WeldList.Add(tempWeld);
                        }
                    }
                }

                //3.通过焊口信息查询检测记录(最大探伤批次)
                string sqlStr = string.Format("select MAX(c.TESTBATCH) from CIV_RENTELIN_PROJECT_NDT_INFO a,CIV_RENTELIN_PROJECT_NDT_DETAIL b,CIV_RENTELIN_PROJECT_NDT_RECORD c where a.ID=b.NDTID and b.ID=c.WELDID and a.CASENO='{0}'", safeCaseNO);

                // The subquery takes the highest TESTBATCH over all records of the case, so only
                // the latest round is returned. With batches 1, 2 and 3 on file only batch 3 rows
                // come back, and welds not retested in batch 3 get no record here. With no records
                // MAX is NULL, IN (NULL) matches nothing, and WeldRecordList stays empty.
                sql = string.Format("select z.*,y.NDTID,y.CODE,y.DIAMETER from CIV_RENTELIN_PROJECT_NDT_INFO x,CIV_RENTELIN_PROJECT_NDT_DETAIL y,CIV_RENTELIN_PROJECT_NDT_RECORD z where x.ID=y.NDTID and y.ID=z.WELDID and x.CASENO='{0}' and z.TESTBATCH in ({1}) order by z.WELDID", safeCaseNO, sqlStr);
                DataTable tempTestDt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (tempTestDt == null || errMsg != "")
                {
                    statusCode = "EX310003";
                    errMsg = "查询焊缝检测记录失败:" + errMsg;
                    return ndtDetailList;
                }

                // Records also carry the weld's CODE and DIAMETER from the detail table, and
                // attach by NDTID in WELDID order.
                for (int i = 0; i < tempTestDt.Rows.Count; i++)
                {
                    for (int j = 0; j < ndtDetailList.Count; j++)
                    {
                        if (ndtDetailList.ElementAt(j).ID == Convert.ToInt32(tempTestDt.Rows[i]["NDTID"].ToString()))
                        {
                            NDTWeldRecordInfo tempWeldRecord = new NDTWeldRecordInfo();

                            tempWeldRecord.ID = Convert.ToInt32(tempTestDt.Rows[i]["ID"].ToString());
                            tempWeldRecord.WeldID = tempTestDt.Rows[i]["WELDID"].ToString();
                            tempWeldRecord.Code = tempTestDt.Rows[i]["CODE"].ToString();
                            tempWeldRecord.Diameter = tempTestDt.Rows[i]["DIAMETER"].ToString();
                            tempWeldRecord.Supervisor = tempTestDt.Rows[i]["SUPERVISOR"].ToString();
                            tempWeldRecord.SupervisorID = tempTestDt.Rows[i]["SUPERVISORID"].ToString();
                            tempWeldRecord.SuperviseTime = tempTestDt.Rows[i]["SUPERVISETIME"].ToString();
                            tempWeldRecord.SuperviseImage = tempTestDt.Rows[i]["SUPERVISEIMAGE"].ToString();
                            tempWeldRecord.TestMan = tempTestDt.Rows[i]["TESTMAN"].ToString();
                            tempWeldRecord.TestManID = tempTestDt.Rows[i]["TESTMANID"].ToString();
                            tempWeldRecord.TestTime = tempTestDt.Rows[i]["TESTTIME"].ToString();
                            tempWeldRecord.Image = tempTestDt.Rows[i]["IMAGE"].ToString();
                            tempWeldRecord.IsQualified = tempTestDt.Rows[i]["ISQUALIFIED"].ToString();
                            tempWeldRecord.PlateNum = tempTestDt.Rows[i]["PLATENUM"].ToString();
                            tempWeldRecord.UnQualifiedReason = tempTestDt.Rows[i]["UNQUALIFIEDREASON"].ToString();
                            tempWeldRecord.TestBatch = tempTestDt.Rows[i]["TESTBATCH"].ToString();
                            tempWeldRecord.IsSupervisorArrive = tempTestDt.Rows[i]["ISSUPERVISORARRIVE"].ToString();
                            tempWeldRecord.TestType = tempTestDt.Rows[i]["TESTTYPE"].ToString();
                            //添加到对应的集合中
                            ndtDetailList.ElementAt(j).WeldRecordList.Add(tempWeldRecord);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Whatever was gathered before the exception is still returned alongside EX1001.
                statusCode = "EX1001";
                errMsg = e.Message;
            }

            return ndtDetailList;
        }

        /// <summary>
        /// 2018-05-29
        /// 根据案件编号查询探伤任务详细信息(旧，不支持多次探伤，用于生成探伤报告定制的查询)
        /// </summary>
        /// <param name="caseNO">案件编号</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">异常错误信息</param>
        /// <returns>探伤详细信息列表</returns>
        public List<NDTDetailExInfo> GetNDTDetailEx1ByCaseNo(string caseNO, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<NDTDetailExInfo> ndtDetailList = new List<NDTDetailExInfo>();
            try
            {
                // The first two steps match GetNDTDetailExByCaseNo: one info record, then its
                // welds matched by NDTID.
                string safeCaseNO = (caseNO ?? "").Replace("'", "''");

                //1.查询探伤任务基础信息
                string sql = String.Format("select * from CIV_RENTELIN_PROJECT_NDT_INFO where CASENO='{0}'", safeCaseNO);
                DataTable datatable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (datatable == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return ndtDetailList;
                }

                NDTDetailExInfo tempNDTModel = new NDTDetailExInfo();
                // An empty result makes Rows[0] throw; the catch turns it into EX1001 with an
                // empty list.
                tempNDTModel.ID = Convert.ToInt32(datatable.Rows[0]["ID"].ToString());
                tempNDTModel.ProjectID = datatable.Rows[0]["PROJECTID"].ToString();
                tempNDTModel.LaunchUnit = datatable.Rows[0]["LAUNCHUNIT"].ToString();
                tempNDTModel.LaunchUnitID = datatable.Rows[0]["LAUNCHUNITID"].ToString();
                tempNDTModel.LaunchMan = datatable.Rows[0]["LAUNCHMAN"].ToString();
                tempNDTModel.LaunchManID = datatable.Rows[0]["LAUNCHMANID"].ToString();
                tempNDTModel.LaunchTime = datatable.Rows[0]["LAUNCHTIME"].ToString();
                tempNDTModel.CaseNo = datatable.Rows[0]["CASENO"].ToString();
                tempNDTModel.DesignDrawing = datatable.Rows[0]["DESIGNDRAWING"].ToString();
                tempNDTModel.IsSupervisorArrive = datatable.Rows[0]["ISSUPERVISORARRIVE"].ToString();

                ndtDetailList.Add(tempNDTModel);

                //2.通过NDTID查询焊口信息
                sql = String.Format("select * from CIV_RENTELIN_PROJECT_NDT_DETAIL where NDTID in (select a.ID from CIV_RENTELIN_PROJECT_NDT_INFO a where a.CASENO='{0}') order by ID", safeCaseNO);
                datatable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (datatable == null || errMsg != "")
                {
                    statusCode = "EX310005";
                    errMsg = "查询发起任务焊缝列表失败:" + errMsg;
                    return ndtDetailList;
                }

                for (int i = 0; i < datatable.Rows.Count; i++)
                {
                    for (int j = 0; j < ndtDetailList.Count; j++)
                    {
                        if (ndtDetailList.ElementAt(j).ID == Convert.ToInt32(datatable.Rows[i]["NDTID"].ToString()))
                        {
                            NDTWeldInfo tempWeld = new NDTWeldInfo();
                            tempWeld.ID = Convert.ToInt32(datatable.Rows[i]["ID"].ToString());
                            tempWeld.NDTID = datatable.Rows[i]["NDTID"].ToString();
                            tempWeld.ProjectID = datatable.Rows[i]["PROJECTID"].ToString();
                            tempWeld.EASCode = datatable.Rows[i]["EASCODE"].ToString();
                            tempWeld.Number = datatable.Rows[i]["NUMBER"].ToString();
                            tempWeld.Diameter = datatable.Rows[i]["DIAMETER"].ToString();
                            tempWeld.Code = datatable.Rows[i]["CODE"].ToString();
                            tempWeld.IsStandard = datatable.Rows[i]["ISSTANDARD"].ToString();
                            //添加到对应的集合中
                            ndtDetailList.ElementAt(j).WeldList.Add(tempWeld);
                        }
                    }
                }

                //3.通过焊口信息查询检测记录
                sql = string.Format("select z.*,y.NDTID,y.CODE,y.DIAMETER from CIV_RENTELIN_PROJECT_NDT_INFO x,CIV_RENTELIN_PROJECT_NDT_DETAIL y,CIV_RENTELIN_PROJECT_NDT_RECORD z where x.ID=y.NDTID and y.ID=z.WELDID and x.CASENO='{0}' order by z.WELDID", safeCaseNO);
                // Unlike GetNDTDetailExByCaseNo there is no batch filter, so every record of every
                // round is returned. A weld tested in batches 1 and 2 appears twice, adjacent
                // because of the WELDID order.
                DataTable tempTestDt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (tempTestDt == null || errMsg != "")
                {
                    statusCode = "EX310003";
                    errMsg = "查询焊缝检测记录失败:" + errMsg;
                    return ndtDetailList;
                }

                // Records attach to the single list entry by NDTID; each keeps its TESTBATCH so
                // callers can tell the rounds apart.
                for (int i = 0; i < tempTestDt.Rows.Count; i++)
                {
                    for (int j = 0; j < ndtDetailList.Count; j++)
                    {
                        if (ndtDetailList.ElementAt(j).ID == Convert.ToInt32(tempTestDt.Rows[i]["NDTID"].ToString()))
                        {
                            NDTWeldRecordInfo tempWeldRecord = new NDTWeldRecordInfo();

                            tempWeldRecord.ID = Convert.ToInt32(tempTestDt.Rows[i]["ID"].ToString());
                            tempWeldRecord.WeldID = tempTestDt.Rows[i]["WELDID"].ToString();
                            tempWeldRecord.Code = tempTestDt.Rows[i]["CODE"].ToString();
                            tempWeldRecord.Diameter = tempTestDt.Rows[i]["DIAMETER"].ToString();
                            tempWeldRecord.Supervisor = tempTestDt.Rows[i]["SUPERVISOR"].ToString();
                            tempWeldRecord.SupervisorID = tempTestDt.Rows[i]["SUPERVISORID"].ToString();
                            tempWeldRecord.SuperviseTime = tempTestDt.Rows[i]["SUPERVISETIME"].ToString();
                            tempWeldRecord.SuperviseImage = tempTestDt.Rows[i]["SUPERVISEIMAGE"].ToString();
                            tempWeldRecord.TestMan = tempTestDt.Rows[i]["TESTMAN"].ToString();
                            tempWeldRecord.TestManID = tempTestDt.Rows[i]["TESTMANID"].ToString();
                            tempWeldRecord.TestTime = tempTestDt.Rows[i]["TESTTIME"].ToString();
                            tempWeldRecord.Image = tempTestDt.Rows[i]["IMAGE"].ToString();
                            tempWeldRecord.IsQualified = tempTestDt.Rows[i]["ISQUALIFIED"].ToString();
                            tempWeldRecord.PlateNum = tempTestDt.Rows[i]["PLATENUM"].ToString();
                            tempWeldRecord.UnQualifiedReason = tempTestDt.Rows[i]["UNQUALIFIEDREASON"].ToString();
                            tempWeldRecord.TestBatch = tempTestDt.Rows[i]["TESTBATCH"].ToString();
                            tempWeldRecord.IsSupervisorArrive = tempTestDt.Rows[i]["ISSUPERVISORARRIVE"].ToString();
                            tempWeldRecord.TestType = tempTestDt.Rows[i]["TESTTYPE"].ToString();
                            //添加到对应的集合中
                            ndtDetailList.ElementAt(j).WeldRecordList.Add(tempWeldRecord);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Anything gathered before the exception is still returned.
                statusCode = "EX1001";
                errMsg = e.Message;
            }

            return ndtDetailList;
        }

        /// <summary>
        /// 按流程名称和当前环节分组，查询工作流当前的任务节点
        /// </summary>
        /// <param name="queryStr"></param>
        /// <returns></returns>
        public List<ProjectTaskInfo> GetAllTaskNodes(String queryStr)
        {
            List<ProjectTaskInfo> taskList = new List<ProjectTaskInfo>();

            // queryStr runs verbatim and must yield columns 流程名称 and 当前环节 as strings.
            // Field<string> accepts nulls but throws on other types, and with no try block any
            // error reaches the caller.
            var ps = from t in Robot.DatabaseHelper.Instance.ExecuteDataTable(queryStr).AsEnumerable()
                     group t by new
                     {
                         flowName = t.Field<string>("流程名称"),
                         activeName = t.Field<string>("当前环节")
                     } into g
                     select new
                     {
                         flowName = g.Key.flowName,
                         activeName = g.Key.activeName
                     };

            // Grouping on the two-field key leaves one entry per distinct flow and step pair, in
            // the order each pair first appears in the table.
            foreach (var item in ps)
            {
                ProjectTaskInfo taskInfo = new ProjectTaskInfo();
                taskInfo.FlowName = item.flowName;
                taskInfo.ActiveName = item.activeName;
                taskList.Add(taskInfo);
            }

            return taskList;
        }

        /// <summary>
        /// 根据工程的创建者所属单位找要领导人的人员列表
        /// </summary>
        /// <returns></returns>
        public List<Option> GetNewChargeManToProject(string projectID, string roles, string deptName)

        {
            List<Option> optionList = new List<Option>();
            string errMsg = "";
            // Both projectID and roles are required; if either is blank, the result is an empty
            // list.
            if (string.IsNullOrWhiteSpace(projectID) || string.IsNullOrWhiteSpace(roles))
            {
                return optionList;
            }
            //1.根据projectID关联出工程创建人
            string sql = @"SELECT groups.[编码] FROM FLOW_GROUPS groups LEFT JOIN FLOW_USER_ROLE roles ON groups.[机构ID] = roles.[机构ID] LEFT JOIN FLOW_USERS users ON roles.[用户ID] = users.[用户ID] WHERE groups.[类型] = 1 AND users.[用户ID] IN ( SELECT main.CREATEUSERID FROM CIV_RENTELIN_PROJECT_MAIN main WHERE main.ID = '{0}' )";
            // Looks up the type-1 group codes of the project's creator, the CREATEUSERID in
            // CIV_RENTELIN_PROJECT_MAIN.
            sql = string.Format(sql, projectID.Replace("'", "''"));
            DataTable datatable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // If the creator has no such group, nothing further runs and an empty list is
            // returned.
            if (sql == null || errMsg != "" || datatable.Rows.Count == 0)
            {
                return optionList;
            }

            //2.根据工程的所属单位ID 取出上级(大一级)单位的名称（也就是首先要新建的单位)= 也就是监理的单位的名称
            string[] splitArr = CityServer.Lawer.DBTool.ToString(datatable.Rows[0]["编码"]).Split('-');
            string groupDeptCode = "";

            if (splitArr.Length > 2)
            {
                groupDeptCode = splitArr[0] + "-" + splitArr[1];
            }

            string sql2 = string.Format("select 名称 from FLOW_GROUPS where 编码='{0}'", groupDeptCode.Replace("'", "''"));//暂时不用
            DatabaseHelper.Instance.ExecuteScalar(sql2, ref errMsg);


            //3.查询该单位下的人员列表
            //3.1查询施工单位的单位ID将指挥长、总监代表、施工代表添加到要变更的列表中
            string sql3 = @"select fus.用户ID,fus.名称,fus.工号 from FLOW_USERS fus
                         left join FLOW_USER_ROLE rol on fus.用户ID=rol.用户ID
                         where rol.机构ID in (select 机构ID from FLOW_GROUPS where 名称 ='{0}')";
            // Gathers everyone attached to any group named deptName; a null deptName is treated as
            // an empty string.
            sql3 = string.Format(sql3, (deptName ?? "").Replace("'", "''"));

            DataTable datatable1 = DatabaseHelper.Instance.ExecuteDataTable(sql3, ref errMsg);
            // A failure here returns the list while it is still empty.
            if (datatable1 == null || errMsg != "")
            {
                return optionList;
            }

            // optionList now holds the department's members, once per matching group row, so a
            // user in several groups of that name appears more than once.
            for (int i = 0; i < datatable1.Rows.Count; i++)
            {
                DataRow datarow = datatable1.Rows[i];
                Option option = new Option();
                option.value = CityServer.Lawer.DBTool.ToString(datarow["用户ID"]);
                option.text = CityServer.Lawer.DBTool.ToString(datarow["名称"]);
                optionList.Add(option);
            }

            //4.查询出现有角色的列表
            List<Option> optionResultList = new List<Option>();
            string sql4 = @"SELECT users.[用户ID], users.[名称] FROM FLOW_USERS users LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 2 AND groups.[名称] = '{0}'";
            // roles names a type-2 group, that is, a role; this query lists every user holding it.
            sql4 = string.Format(sql4, roles.Replace("'", "''"));
            DataTable datatable2 = DatabaseHelper.Instance.ExecuteDataTable(sql4, ref errMsg);
            // If the role query fails, the department members are returned without the role
            // filter.
            if (datatable2 == null || errMsg != "")
            {
                return optionList;
            }

            //与该工程所属单位下的人员做交集
            for (int i = 0; i < datatable2.Rows.Count; i++)
            {
                DataRow datarow = datatable2.Rows[i];
                string value = CityServer.Lawer.DBTool.ToString(datarow["用户ID"]);
                string text = CityServer.Lawer.DBTool.ToString(datarow["名称"]);

                Option option = new Option();
                option.value = value;
                option.text = text;
                // Keeps a role holder once per matching department entry. With members A, B and
                // holders B, C the result is B; a member listed twice is kept twice. Order follows
                // the role query.
                for (int j = 0; j < optionList.Count; j++)
                {
                    if (value == optionList[j].value)
                    {
                        optionResultList.Add(option);
                    }
                }
            }

            return optionResultList;

        }


        /// <summary>  
        /// This method is used to change dept chief  
        /// </summary>  
        ///<returns>User</returns>  
        public List<User> GetChangeDeptRoleUserREST(string firstDeptName, string secondDeptName, string deptName, string roleName, string userName)
        {
            // The query builds one row per combination of a user's role group (type 2) and unit
            // group (type 1). It adds the level-1 and level-2 type-1 groups whose codes are
            // prefixes of the unit's code. The LEFT JOINs keep users who lack any of these, with
            // nulls in those columns.
            List<User> UserList = new List<User>();
            //按照角色查找到对应的结果
            string query = @"
                    SELECT
	                    *
                    FROM
	                    (
		                    SELECT
			                    users.用户ID,
			                    users.名称 as 用户名称,
			                    firstGroups.名称 AS 一级单位,
			                    firstGroups.编码 AS 一级编码,
			                    secondGroups.名称 AS 二级单位,
			                    secondGroups.编码 AS 二级编码,
			                    groups.名称 AS 单位,
			                    groups.机构ID,
			                    groups.级别,
			                    groups.编码,
			                    roles.名称 AS 角色
		                    FROM
			                    flow_users users
		                    LEFT JOIN (
			                    SELECT
				                    mgroups.*, mroles.用户ID
			                    FROM
				                    flow_groups mgroups,
				                    flow_user_role mroles
			                    WHERE
				                    mgroups.机构ID = mroles.机构ID
			                    AND mgroups.类型 = 2
		                    ) roles ON users.用户ID = roles.用户ID
		                    LEFT JOIN (
			                    SELECT
				                    innerGroups.*, innerRoles.用户ID
			                    FROM
				                    flow_groups innerGroups,
				                    flow_user_role innerRoles
			                    WHERE
				                    innerGroups.机构ID = innerRoles.机构ID
			                    AND innerGroups.类型 = 1
		                    ) groups ON users.用户ID = groups.用户ID
		                    LEFT JOIN (
			                    SELECT
				                    *
			                    FROM
				                    flow_groups
			                    WHERE
				                    级别 = 2
			                    AND 类型 = 1
		                    ) secondGroups ON LEFT (
			                    groups.编码,
			                    len(secondGroups.编码)
		                    ) = secondGroups.编码
		                    LEFT JOIN (
			                    SELECT
				                    *
			                    FROM
				                    flow_groups
			                    WHERE
				                    级别 = 1
			                    AND 类型 = 1
		                    ) firstGroups ON LEFT (
			                    groups.编码,
			                    len(firstGroups.编码)
		                    ) = firstGroups.编码
	                    ) T
                    WHERE
	                    1 = 1 ";
            #region 条件
            //添加约束条件-基本约束（包含：1.正常人员）
            query += " and 用户ID NOT IN (SELECT USERID FROM CIV_RENTELIN_PROJECT_BLACKLIST WHERE exist = 1) ";

            //添加约束条件-当前查询人的规则
            /*
             * 甲方管理员可以变更：指挥长-总监代表-施工单位的业务人员，由于是都是施工单位的，所以只需要角色即用户属性来限定
             * 施工单位管理员可以变更：项目经理-项目技术负责人-安全员-资料员-施工班组这需要同时满足单位和角色来限定
             */
            if (!string.IsNullOrEmpty(firstDeptName))
            {
                // Blacklisted users (exist = 1) are always excluded. Each non-empty argument adds
                // an exact-match filter on its column, so a user with two roles appears once per
                // role unless roleName is set.
                query += string.Format(" and 一级单位 = '{0}' ", firstDeptName.Replace("'", "''"));
            };
            if (!string.IsNullOrEmpty(secondDeptName))
            {
                query += string.Format(" and 二级单位 = '{0}' ", secondDeptName.Replace("'", "''"));
            };
            if (!string.IsNullOrEmpty(deptName))
            {
                query += string.Format(" and 单位 = '{0}' ", deptName.Replace("'", "''"));
            };

            //添加约束条件-变更后的角色约束
            if (!string.IsNullOrEmpty(roleName))
            {
                query += string.Format(" and 角色 = '{0}' ", roleName.Replace("'", "''"));
            };
            #endregion
            try
            {
                // Any query failure yields an empty list instead of an error.
                DataTable roleInfoDt = DatabaseHelper.Instance.ExecuteDataTable(query);
                foreach (DataRow dr in roleInfoDt.Rows)
                {
                    User user = new User();
                    user.UserID = dr["用户ID"].ToString();
                    user.UserName = dr["用户名称"].ToString();
                    user.DeptName = dr["单位"].ToString();
                    // DeptID carries the unit group's 机构ID, not its code.
                    user.DeptID = dr["机构ID"].ToString();
                    user.SecondDeptName = dr["二级单位"].ToString();
                    user.FirstDeptName = dr["一级单位"].ToString();
                    user.UserRoleName = dr["角色"].ToString();
                    UserList.Add(user);
                }
            }
            catch (Exception)
            {
            }
            return UserList;
        }

        /// <summary>
        /// This method is used to get dispatched user list  
        /// </summary>  
        ///<param name="projectID"></param>  
        ///<returns>List</returns>  
        public List<string> GetDispatchedDeptRoleUserREST(string projectID)
        {
            List<string> DispatchedDeptRoleUserList = new List<string>();
            // Joins each dispatch row to the crew rows of the same project whose CONSTRUCTID
            // equals the dispatch ID, the link ChangeDeptRoleUser writes when it adds a member,
            // and adds the group name. Dispatch rows without crew still appear, with null crew
            // columns.
            string query = @"
                    select * from (
                        select 
                         depart.ID as Civ_DpartID,
                         depart.ProjectID,
                         depart.type as FirstDeptName,
                         depart.COMPANYTYPE as SecondDeptName,
                         crew.unit as Crew_SecondDepart,
                         groups.名称 as DepartName,
                         depart.GROUPID as DepartID,
                         crew.DEPARTMENT,
                         crew.id as Civ_CrewID, 
                         crew.type as RoleName,
                         crew.USERNAME as UserName,
                         crew.UserID 
                         from CIV_RENTELIN_PROJECT_DEPART depart
                        left join CIV_RENTELIN_PROJECT_CREW crew
                        on depart.PROJECTID = crew.PROJECTID and depart.id = crew.CONSTRUCTID
                        left join FLOW_GROUPS groups on groups.机构ID = depart.GROUPID
                    ) T where 1=1 ";
            //添加约束-工程
            if (!string.IsNullOrEmpty(projectID))
            {
                // An empty projectID leaves this filter off, so dispatch rows for all projects are
                // returned.
                query += string.Format(" and projectID = '{0}' ", projectID.Replace("'", "''"));
            };

            try
            {
                DataTable roleInfoDt = DatabaseHelper.Instance.ExecuteDataTable(query);
                // The whole table is serialized into one JSON string, so the list holds at most
                // one element; on error it is empty.
                DispatchedDeptRoleUserList.Add(Robot.ConvertToJson.ToJson(roleInfoDt));
                
            }
            catch (Exception)
            {
            }
            return DispatchedDeptRoleUserList;
        }
        /// <summary>
        /// 权限控制,判断变更人员是否具有变更人权限
        /// </summary>
        /// <param name="changedUser">变更人</param>
        /// <param name="ErrCode">返回码</param>
        /// <param name="ErrMsg">返回消息</param>
        /// <returns></returns>
        public int PermissionControlUser(ChangedUser changedUser,
            out string ErrCode, out string ErrMsg)
        {
            ErrCode = "";
            ErrMsg = "";
            // Vets the incoming user (ChangedUserID); a blacklist entry blocks the change with
            // EX10000.
            if (isUserInBlackList(changedUser.ChangedUserID))
            {
                ErrCode = "EX10000";
                ErrMsg = "所选变更人员" + changedUser.ChangedUserName + "已被加入黑名单,请联系管理员!";
                return -1;
            }
            // Counts crew rows in the new role on building projects; this is the figure compared
            // with the role's cap.
            int usedCount = GetUserNowWorkCount(changedUser.RoleName, changedUser.ChangedUserID.ToString());
            int maxCount = 0;
            // Only the two roles below have caps; any other role passes once the blacklist check
            // succeeds.
            switch (changedUser.RoleName)//变更后角色
            {
                case "专业监理工程师":
                    maxCount = GetDictWorkCount("个数", "监理工程数目上限");
                    // A cap of 0 means none is configured. With a cap of 5, a user already on 5
                    // projects is refused and one on 4 is allowed.
                    if (usedCount >= maxCount && maxCount > 0)
                    {
                        ErrCode = "EX10002";
                        ErrMsg = "变更人员"+changedUser.ChangedUserName+"参与工程数量达到系统上限,禁止变更,请联系管理员!";
                        return -1;
                    }
                    break;
                case "施工班组长":
                    maxCount = GetDictWorkCount("个数", "施工班组长工程上限");
                    // For 施工班组长 the cap applies only when the user belongs to the top-level group
                    // 管道安装施工单位 or a group below it, through IsUserInDepart's prefix match.
                    bool isInConstructDept = IsUserInDepart(changedUser.ChangedUserID,"管道安装施工单位");
                    if (usedCount >= maxCount && maxCount > 0 && isInConstructDept)
                    {
                        ErrCode = "EX10002";
                        ErrMsg = "变更人员" + changedUser.ChangedUserName + "参与工程数量达到系统上限,禁止变更,请联系管理员!";
                        return -1;
                    }
                    break;
            }
            return 1;
        }
        /// <summary>
        /// 权限控制,判断被变更人员是否具有被变更权限
        /// </summary>
        /// <param name="changedUser">被变更人</param>
        /// <param name="ErrCode">返回码</param>
        /// <param name="ErrMsg">返回消息</param>
        /// <returns></returns>
        public int PermissionControlledUser(ChangedUser changedUser,
            out string ErrCode, out string ErrMsg)
        {
            ErrCode = "";
            ErrMsg = "";
            // 施工班组长 may always be replaced, even with open cases.
            if (changedUser.RoleName == "施工班组长")
            {
                return 1;
            }
            // Otherwise the outgoing user (UserID) is blocked while any of their cases is
            // unfinished. isUserHasDoingCase also answers yes when its query returns no table.
            if (isUserHasDoingCase(changedUser.UserID))
            {
                ErrCode = "EX10001";
                ErrMsg = "被变更人员" + changedUser.UserName + "仍有未完成的在办任务,禁止变更!";
                return -1;
            }
            return 1;
        }
        /// <summary>
        /// 判断被变更施工单位内的班组长是否均能变更(用于变更施工单位前的提示)
        /// </summary>
        /// <param name="changedUser">被变更人</param>
        /// <param name="ErrCode">返回码</param>
        /// <param name="ErrMsg">返回消息</param>
        /// <returns></returns>
        public int PermissionCotrolledDept(ChangedUser changedUser,
            out string ErrCode, out string ErrMsg)
        {
            int result = 1;
            ErrCode = "";
            ErrMsg = "";
            
            // Selects every crew row of the project whose unit equals SecondDeptName; the + ""
            // turns null parts into empty strings before quotes are doubled.
            string query = string.Format("select * from CIV_RENTELIN_PROJECT_CREW where PROJECTID = '{0}' and unit = '{1}'",
                (changedUser.ProjectID + "").Replace("'", "''"), (changedUser.SecondDeptName + "").Replace("'", "''"));
            try
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(query);
                int nCount = dt.Rows.Count;
                if (dt != null && nCount > 0)
                {
                    int permitCount = 0;
                    foreach (DataRow row in dt.Rows)
                    {
                        string getErrMsg = "";
                        // The temporary user carries no RoleName, so the 施工班组长 exemption never
                        // applies here and each member is judged only on unfinished cases.
                        ChangedUser tempUser = new ChangedUser()
                        {
                            UserName = row["UserName"].ToString(),
                            UserID = row["UserID"].ToString()
                        };
                        // Each member adds 1 if allowed or -1 if blocked, so the sum reaches the
                        // row count only when all pass: three members with one blocked give 1 + 1
                        // - 1 = 1, below 3. ErrCode ends as the last member's code, while the
                        // messages accumulate.
                        permitCount += PermissionControlledUser(tempUser, out ErrCode, out getErrMsg);
                        ErrMsg += getErrMsg;
                    }
                    if (permitCount < nCount)
                    {
                        result = -1;
                    }

                }
            }
            catch(Exception e)
            {
                // An exception sets EX10003 and its message but leaves the result at 1.
                ErrCode = "EX10003";
                ErrMsg = e.Message.ToString();
            }
            return result;
        }
    }
}
