/*
 * Reads construction inspection records and non-destructive testing (NDT) records, and maps the
 * rows into entity lists. It also reads the workflow cases started from those records. Each public
 * method builds a WHERE clause from its optional filters, runs it through DatabaseHelper.Instance
 * and copies columns into info objects by name. No method lets an exception reach its caller:
 * results come back through statusCode and errMsg, where an empty statusCode means success, an
 * EX3100xx code means a query reported an error, and EX1001 means an exception was caught. The
 * flow-tracking methods also fetch each case's step history from WorkFlowSupport, then derive the
 * current handler, active step, finish time and, for inspections, a warning level from the planned
 * acceptance time. The NDT detail query reads records, then their welds, then weld test results in
 * three queries that share one condition string, and attaches the children to their parents by ID.
 */
using Robot;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ValsaTix
{
    public partial class CaseManageOper
    {
        #region 报验记录查询
        /// <summary>
        /// 查询报验记录
        /// </summary>
        public List<ConstructInspectExInfo> GetConstructInspectExList(string projectID, string process, string feedBackManID,
            string fbDateFrom, string fbDateTo, string launchManID, string launchDateFrom, string launchDateTo, out string statusCode, out string errMsg)
        {
            // The outputs start empty and the same list instance is returned on every path. A
            // failure therefore yields an empty or partly filled list, never null, and the caller
            // must check statusCode.
            statusCode = "";
            errMsg = "";
            List<ConstructInspectExInfo> infoList = new List<ConstructInspectExInfo>();
            try
            {
                //动态组织查询条件；
                string condition = "a.CASENO is not null and a.CASENO<>''";
                if (!string.IsNullOrWhiteSpace(projectID))
                {
                    condition += " and a.PROJECTID=" + NumericSqlValue(projectID);
                }
                if (!string.IsNullOrWhiteSpace(process))
                {
                    condition += " and a.PROCESS='" + EscapeSqlValue(process) + "'";
                }
                if (!string.IsNullOrWhiteSpace(feedBackManID))
                {
                    // The feedback-person and feedback-date filters test columns of the
                    // left-joined b. An inspection with no feedback row has nulls there, so
                    // setting any of these three filters leaves such inspections out.
                    condition += " and b.FEEDBACKMANID=" + NumericSqlValue(feedBackManID);
                }
                if (!string.IsNullOrWhiteSpace(fbDateFrom))
                {
                    condition += " and b.FEEDBACKTIME>='" + EscapeSqlValue(fbDateFrom) + "'";
                }
                if (!string.IsNullOrWhiteSpace(fbDateTo))
                {
                    condition += " and b.FEEDBACKTIME<='" + EscapeSqlValue(fbDateTo) + "'";
                }
                if (!string.IsNullOrWhiteSpace(launchManID))
                {
                    condition += " and a.LAUNCHMANID=" + NumericSqlValue(launchManID);
                }
                if (!string.IsNullOrWhiteSpace(launchDateFrom))
                {
                    condition += " and a.LAUNCHTIME>='" + EscapeSqlValue(launchDateFrom) + "'";
                }
                if (!string.IsNullOrWhiteSpace(launchDateTo))
                {
                    condition += " and a.LAUNCHTIME<='" + EscapeSqlValue(launchDateTo) + "'";
                }

                // a.ID, a.PROJECTID and a.CASENO get aliases because select * also returns the
                // feedback columns. The ID is read through ID1 below so that it is the
                // inspection's own ID. Only feedback rows with EXIST 1 or null are joined, and an
                // inspection with several such rows appears once per row, ordered by launch time
                // and then feedback time.
                string queryStr = string.Format(@"select a.ID as ID1,a.PROJECTID as PROJECTID1,a.CASENO as CASENO1,* from CIV_RENTELIN_PROJECT_INSPECTION_INFO a left join (select * from CIV_RENTELIN_PROJECT_FEEDBACK_INFO where EXIST=1 or EXIST is null) b on a.CASENO=b.CASENO where {0} order by a.LAUNCHTIME,b.FEEDBACKTIME", condition);
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                // ExecuteDataTable reports failure through errMsg, so a non-empty message counts
                // as failure even when a table came back.
                if (table == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return infoList;
                }

                // Column lookups are by name. A column missing from the result throws and is
                // caught below as EX1001.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    ConstructInspectExInfo info = new ConstructInspectExInfo();
                    info.ID = Convert.ToInt32(table.Rows[i]["ID1"]);
                    info.ProjectID = table.Rows[i]["PROJECTID"].ToString();
                    info.LaunchUnit = table.Rows[i]["LAUNCHUNIT"].ToString();
                    info.LaunchUnitID = table.Rows[i]["LAUNCHUNITID"].ToString();
                    info.LaunchMan = table.Rows[i]["LAUNCHMAN"].ToString();
                    info.LaunchManID = table.Rows[i]["LAUNCHMANID"].ToString();
                    info.LaunchTime = table.Rows[i]["LAUNCHTIME"].ToString();
                    info.CaseNo = table.Rows[i]["CASENO"].ToString();
                    info.LaunchSource = table.Rows[i]["LAUNCHSOURCE"].ToString();
                    info.Process = table.Rows[i]["PROCESS"].ToString();
                    info.InspectLevel = table.Rows[i]["INSPECTLEVEL"].ToString();
                    info.ContentInfo = table.Rows[i]["CONTENTINFO"].ToString();
                    info.PlanAcceptanceTime = table.Rows[i]["PLANACCEPTANCETIME"].ToString();
                    info.RealAcceptanceTime = table.Rows[i]["REALACCEPTANCETIME"].ToString();
                    info.Attachment = table.Rows[i]["ATTACHMENT"].ToString();
                    info.IsSupervisorArrive = table.Rows[i]["ISSUPERVISORARRIVE"].ToString();
                    info.IsWorkArrive = table.Rows[i]["ISWORKARRIVE"].ToString();
                    info.IsLeaderArrive = table.Rows[i]["ISLEADERARRIVE"].ToString();
                    info.IsQualified = table.Rows[i]["ISQUALIFIED"].ToString();
                    // The feedback person comes from the UserName and UserID columns on the
                    // feedback side. For an inspection without feedback, these and the other b
                    // columns are DBNull, and ToString turns them into empty strings.
                    info.FeedBackMan = table.Rows[i]["UserName"].ToString();
                    info.FeedBackManID = table.Rows[i]["UserID"].ToString();
                    info.FeedBackTime = table.Rows[i]["FEEDBACKTIME"].ToString();
                    info.Image = table.Rows[i]["IMAGE"].ToString();
                    info.Record = table.Rows[i]["RECORD"].ToString();
                    info.Result = table.Rows[i]["RESULT"].ToString();
                    info.Description = table.Rows[i]["DESCRIPTION"].ToString();
                    info.Position = table.Rows[i]["POSITION"].ToString();
                    info.FeedBackOpinion = table.Rows[i]["FEEDBACKOPINION"].ToString();
                    infoList.Add(info);
                }
            }
            catch (Exception ex)
            {
                // An exception in the mapping loop stops it part way. Rows already added stay in
                // the list and are returned along with EX1001.
                statusCode = "EX1001";
                errMsg = ex.Message;
            }
            return infoList;
        }
        #endregion

        #region 无损检测记录查询
        /// <summary>
        /// 查询无损检测记录
        /// </summary>
        public List<NDTDetailExInfo> GetNDTDetailExList(string projectID, string launchManID, string launchDateFrom,
            string launchDateTo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<NDTDetailExInfo> infoList = new List<NDTDetailExInfo>();
            try
            {
                //动态组织查询条件；
                string condition = "a.CASENO is not null and a.CASENO<>''";
                if (!string.IsNullOrWhiteSpace(projectID))
                {
                    condition += " and a.PROJECTID=" + NumericSqlValue(projectID);
                }
                if (!string.IsNullOrWhiteSpace(launchManID))
                {
                    condition += " and a.LAUNCHUNITID=" + NumericSqlValue(launchManID);
                }
                if (!string.IsNullOrWhiteSpace(launchDateFrom))
                {
                    condition += " and a.LAUNCHTIME>='" + EscapeSqlValue(launchDateFrom) + "'";
                }
                if (!string.IsNullOrWhiteSpace(launchDateTo))
                {
                    condition += " and a.LAUNCHTIME<='" + EscapeSqlValue(launchDateTo) + "'";
                }

                string queryStr = string.Format(@"select a.* from CIV_RENTELIN_PROJECT_NDT_INFO a where {0}", condition);
                // totalNum counts every matching record before paging, so a caller can work out
                // the page count from it.
                totalNum = DatabaseHelper.Instance.GetRecordCount(queryStr, ref errMsg);
                // Paging happens only when pageIndex and pageSize are positive and sortFields is
                // non-blank. Otherwise the query runs without an ORDER BY and returns every match.
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // A sortFields value rejected by IsSortFieldList throws ArgumentException
                    // before any rows are read. The catch below turns it into EX1001 with the
                    // message text.
                    if (!IsSortFieldList(sortFields))
                    {
                        throw new ArgumentException("排序字段无效", "sortFields");
                    }
                    // Example: pageSize 20 and pageIndex 3 give from 41 and to 61. These bounds go
                    // to GetPagedQuerySql2 together with the direction; only the exact string
                    // "desc" selects descending, and any other value means ascending.
                    int from = pageSize * (pageIndex - 1) + 1;
                    int to = pageSize * pageIndex + 1;
                    queryStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(queryStr, sortFields, from, to, direction == "desc");
                }
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                if (table == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return infoList;
                }

                for (int i = 0; i < table.Rows.Count; i++)
                {
                    NDTDetailExInfo info = new NDTDetailExInfo();
                    // The ID is parsed from its string form, so an empty or non-numeric ID throws
                    // and is reported as EX1001.
                    info.ID = Convert.ToInt32(table.Rows[i]["ID"].ToString());
                    info.ProjectID = table.Rows[i]["PROJECTID"].ToString();
                    info.LaunchUnit = table.Rows[i]["LAUNCHUNIT"].ToString();
                    info.LaunchUnitID = table.Rows[i]["LAUNCHUNITID"].ToString();
                    info.LaunchMan = table.Rows[i]["LAUNCHMAN"].ToString();
                    info.LaunchManID = table.Rows[i]["LAUNCHMANID"].ToString();
                    info.LaunchTime = table.Rows[i]["LAUNCHTIME"].ToString();
                    info.CaseNo = table.Rows[i]["CASENO"].ToString();
                    info.DesignDrawing = table.Rows[i]["DESIGNDRAWING"].ToString();
                    info.IsSupervisorArrive = table.Rows[i]["ISSUPERVISORARRIVE"].ToString();
                    infoList.Add(info);
                }

                // The welds are selected with the same condition as an IN subquery, not with the
                // IDs of the current page. When paging is on, welds of records outside the page
                // are read, then dropped because no list entry has their NDTID.
                queryStr = string.Format(@"select * from CIV_RENTELIN_PROJECT_NDT_DETAIL where NDTID in (select a.ID from CIV_RENTELIN_PROJECT_NDT_INFO a where {0}) order by ID", condition);
                table = DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                if (table == null || errMsg != "")
                {
                    // If this step fails, the records built so far are returned without their
                    // welds, with EX310005.
                    statusCode = "EX310005";
                    errMsg = "查询发起任务焊缝列表失败:" + errMsg;
                    return infoList;
                }

                // Every weld row is compared with every record, and a weld is added to the record
                // whose ID equals its NDTID. Because the query orders by ID, each record's
                // WeldList is in weld ID order.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    //将焊缝项添加到无损检测记录行数据信息中；
                    for (int j = 0; j < infoList.Count; j++)
                    {
                        // The NDTID text is parsed anew for each comparison. A null NDTID converts
                        // to an empty string, which throws here and ends the whole query as
                        // EX1001.
                        if (infoList.ElementAt(j).ID == Convert.ToInt32(table.Rows[i]["NDTID"].ToString()))
                        {
                            NDTWeldInfo weldinfo = new NDTWeldInfo();
                            weldinfo.ID = Convert.ToInt32(table.Rows[i]["ID"].ToString());
                            // NDTID is kept as a string here, while the parent's ID is an int.
                            weldinfo.NDTID = table.Rows[i]["NDTID"].ToString();//对应的是无损检测记录行ID
                            weldinfo.ProjectID = table.Rows[i]["PROJECTID"].ToString();
                            weldinfo.EASCode = table.Rows[i]["EASCODE"].ToString();
                            weldinfo.Number = table.Rows[i]["NUMBER"].ToString();
                            weldinfo.Diameter = table.Rows[i]["DIAMETER"].ToString();
                            weldinfo.Code = table.Rows[i]["CODE"].ToString();
                            weldinfo.IsStandard = table.Rows[i]["ISSTANDARD"].ToString();
                            infoList.ElementAt(j).WeldList.Add(weldinfo);
                        }
                    }
                }

                // Joining test record c to weld detail b on WELDID gives each result its weld's
                // NDTID, used to find the parent record. It also gives the weld's CODE and
                // DIAMETER, so the test result can show them without a second lookup.
                queryStr = string.Format(@"select c.*,b.NDTID,b.CODE,b.DIAMETER from CIV_RENTELIN_PROJECT_NDT_RECORD c,CIV_RENTELIN_PROJECT_NDT_DETAIL b where c.WELDID=b.ID and b.NDTID in (select a.ID from CIV_RENTELIN_PROJECT_NDT_INFO a where {0}) order by c.WELDID", condition);
                table = DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                if (table == null || errMsg != "")
                {
                    // If this step fails, the records and their welds are kept, but no test
                    // results are attached; the status is EX310003.
                    statusCode = "EX310003";
                    errMsg = "查询焊缝检测记录失败:" + errMsg;
                    return infoList;
                }

                for (int i = 0; i < table.Rows.Count; i++)
                {
                    //将焊缝检测记录添加到无损检测记录行数据信息中；
                    for (int j = 0; j < infoList.Count; j++)
                    {
                        // The matching works as for welds: each test result goes to the
                        // WeldRecordList of the record that owns its weld. Results stay in WELDID
                        // order, so the results for one weld are grouped together.
                        if (infoList.ElementAt(j).ID == Convert.ToInt32(table.Rows[i]["NDTID"].ToString()))
                        {
                            //获取对应焊缝的编码及管径信息

                            NDTWeldRecordInfo weldinfo = new NDTWeldRecordInfo();
                            weldinfo.ID = Convert.ToInt32(table.Rows[i]["ID"].ToString());
                            weldinfo.WeldID = table.Rows[i]["WELDID"].ToString();
                            weldinfo.Code = table.Rows[i]["CODE"].ToString();
                            weldinfo.Diameter = table.Rows[i]["DIAMETER"].ToString();
                            weldinfo.Supervisor = table.Rows[i]["SUPERVISOR"].ToString();
                            weldinfo.SupervisorID = table.Rows[i]["SUPERVISORID"].ToString();
                            weldinfo.SuperviseTime = table.Rows[i]["SUPERVISETIME"].ToString();
                            weldinfo.SuperviseImage = table.Rows[i]["SUPERVISEIMAGE"].ToString();
                            weldinfo.TestMan = table.Rows[i]["TESTMAN"].ToString();
                            weldinfo.TestManID = table.Rows[i]["TESTMANID"].ToString();
                            weldinfo.TestTime = table.Rows[i]["TESTTIME"].ToString();
                            weldinfo.Image = table.Rows[i]["IMAGE"].ToString();
                            weldinfo.IsQualified = table.Rows[i]["ISQUALIFIED"].ToString();
                            weldinfo.PlateNum = table.Rows[i]["PLATENUM"].ToString();
                            weldinfo.UnQualifiedReason = table.Rows[i]["UNQUALIFIEDREASON"].ToString();
                            weldinfo.TestBatch = table.Rows[i]["TESTBATCH"].ToString();
                            weldinfo.IsSupervisorArrive = table.Rows[i]["ISSUPERVISORARRIVE"].ToString();
                            infoList.ElementAt(j).WeldRecordList.Add(weldinfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX1001";
                errMsg = ex.Message;
            }
            return infoList;
        }
        #endregion

        #region 项目跟踪查询--根据项目ID查询
        /// <summary>
        /// 根据项目ID查询报验流程列表以及流程进展信息
        /// </summary>
        public List<ProjectInspectFlowInfo> QueryProjectInspectFlows(string projectID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<ProjectInspectFlowInfo> infos = new List<ProjectInspectFlowInfo>();
            try
            {
                // Takes one project's inspections that have a case number and left-joins distinct
                // flow names, found by case number through LANDFLOWGLOB and FLOWCTRLTBL. Cases
                // listed in CIV_RENTELIN_PROJECT_CASEFLOW with EXIST=0 are dropped, and the newest
                // launch comes first. A case with no flow link gets an empty FlowName, and a case
                // linked to more than one flow name appears once per name.
                string queryStr = @"select a.*,b.流程名称 from (select PROJECTID,CASENO,LAUNCHMAN,
                                    LAUNCHTIME,PROCESS,PLANACCEPTANCETIME,ISQUALIFIED,ADDRESS from CIV_RENTELIN_PROJECT_INSPECTION_INFO) a left join 
                                    (select distinct FLOWCTRLTBL.流程名称,LANDFLOWGLOB.案件编号 from LANDFLOWGLOB,
                                    FLOWCTRLTBL where LANDFLOWGLOB.流程ID=FLOWCTRLTBL.流程ID) b on a.CASENO=
                                    b.案件编号 where a.CASENO <>'' and a.CASENO is not null and a.CASENO not in (select 
                                    CASENO from CIV_RENTELIN_PROJECT_CASEFLOW where EXIST=0) and a.PROJECTID={0} order by a.LAUNCHTIME desc";
                // The single placeholder {0} receives the project ID as passed through
                // NumericSqlValue.
                queryStr = string.Format(queryStr, NumericSqlValue(projectID));
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                if (table == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return infos;
                }

                // The warning lead time is in hours, 0.5 by default, and is replaced by the data
                // dictionary value when that entry exists. A non-numeric value makes float.Parse
                // throw before any row is built, so the method returns an empty list with EX1001.
                float warnTime = 0.5f;
                CityWorkFlow.Entity.DataDict dataDict = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("报验预警时限",
                    "施工报验时限控制");
                if (dataDict != null)
                {
                    warnTime = float.Parse(dataDict.NODEVALUE);
                }// 小时 
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    ProjectInspectFlowInfo info = new ProjectInspectFlowInfo();
                    info.CaseNO = table.Rows[i]["CASENO"].ToString();
                    info.ProjectID = table.Rows[i]["PROJECTID"].ToString();
                    info.LaunchMan = table.Rows[i]["LAUNCHMAN"].ToString();
                    info.LaunchTime = table.Rows[i]["LAUNCHTIME"].ToString();
                    info.Process = table.Rows[i]["PROCESS"].ToString();
                    info.PlanAcceptanceTime = table.Rows[i]["PLANACCEPTANCETIME"].ToString();
                    info.FlowName = table.Rows[i]["流程名称"].ToString();
                    info.IsQualified = table.Rows[i]["ISQUALIFIED"].ToString();
                    info.Address = table.Rows[i]["ADDRESS"].ToString();
                    info.DoingMan = "";
                    info.FinishTime = "";
                    info.ActiveNode = "";
                    // An empty or unparsable planned acceptance time throws here. That ends the
                    // loop, and the rows added so far are returned with EX1001.
                    DateTime planAcceptTime = System.Convert.ToDateTime(table.Rows[i]["PLANACCEPTANCETIME"].ToString());
                    // Warning levels are "-2" when the planned time has been reached, "-1" when it
                    // falls within warnTime hours from now, and "1" otherwise. Example with
                    // warnTime 0.5 and the time now 10:00: a plan of 09:50 gives "-2"; a plan of
                    // 10:20 gives "-1", because 10:30 >= 10:20; a plan of 11:00 gives "1".
                    if (DateTime.Compare(DateTime.Now, planAcceptTime) >= 0)
                    {
                        info.WarnLevel = "-2";
                    }
                    else if (DateTime.Compare(DateTime.Now.AddMinutes((double)(warnTime * 60)), planAcceptTime) >= 0)
                    {
                        info.WarnLevel = "-1";
                    }
                    else
                        info.WarnLevel = "1";

                    // This makes one workflow lookup per returned row, so the cost grows with the
                    // number of rows.
                    DataTable caseFlow = WorkFlowSupport.WFFetchCaseProcedureTB(info.CaseNO);//查询流程记录
                    if (caseFlow != null && caseFlow.Rows.Count > 0)
                    {
                        // Sorting by ID0 in descending order puts the newest step first, and the
                        // Rows.Count check above guarantees that element 0 exists.
                        DataRow lastRow = caseFlow.Select("1=1", "ID0 desc")[0];
                        // If the newest step is finished, the row gets its finish time and warning
                        // level "2", replacing the deadline-based level. Otherwise the row gets
                        // the handler and step name of the open step, and the warning stays as
                        // computed. A case with no step history keeps all three text fields empty.
                        if (lastRow["办理状态"].ToString() == "已办")
                        {
                            info.FinishTime = lastRow["办完时间"].ToString();
                            info.WarnLevel = "2";
                        }
                        else
                        {
                            info.DoingMan = lastRow["承办人"].ToString();
                            info.ActiveNode = lastRow["步骤名称"].ToString();
                        }
                    }

                    infos.Add(info);
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX1001";
                errMsg = ex.Message;
            }
            return infos;
        }
        #endregion

        #region 项目跟踪查询--根据操作条件查询
        /// <summary>
        /// 根据项目ID及操作条件查询报验流程列表以及流程进展信息
        /// </summary>
        public List<ProjectInspectFlowInfo> QueryProjectInspectFlows2(string projectID, string process, string launchManID,
            string launchDateFrom, string launchDateTo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<ProjectInspectFlowInfo> infos = new List<ProjectInspectFlowInfo>();
            try
            {
                // These filters go inside the inner select over the inspection table, so the
                // unqualified column names refer to that table. The "1=1" start lets every filter
                // begin with " and".
                string condition = "1=1";
                if (!string.IsNullOrWhiteSpace(process))
                {
                    condition += " and PROCESS='" + EscapeSqlValue(process) + "'";
                }
                if (!string.IsNullOrWhiteSpace(launchManID))
                {
                    condition += " and LAUNCHMANID=" + NumericSqlValue(launchManID);
                }
                if (!string.IsNullOrWhiteSpace(launchDateFrom))
                {
                    condition += " and LAUNCHTIME>='" + EscapeSqlValue(launchDateFrom) + "'";
                }
                if (!string.IsNullOrWhiteSpace(launchDateTo))
                {
                    condition += " and LAUNCHTIME<='" + EscapeSqlValue(launchDateTo) + "'";
                }
                // condition is reused to hold the whole inner select, which becomes a in the outer
                // query.
                condition = string.Format(@"select PROJECTID,CASENO,LAUNCHMAN,LAUNCHTIME,PROCESS,PLANACCEPTANCETIME,ISQUALIFIED,ADDRESS from CIV_RENTELIN_PROJECT_INSPECTION_INFO where {0}", condition);
                string queryStr = @"select a.*,b.流程名称 from ({0}) a left join 
                                    (select distinct FLOWCTRLTBL.流程名称,LANDFLOWGLOB.案件编号 from LANDFLOWGLOB,
                                    FLOWCTRLTBL where LANDFLOWGLOB.流程ID=FLOWCTRLTBL.流程ID) b on a.CASENO=
                                    b.案件编号 where a.CASENO <>'' and a.CASENO is not null and a.CASENO not in (select 
                                    CASENO from CIV_RENTELIN_PROJECT_CASEFLOW where EXIST=0) and a.PROJECTID={1} order by a.LAUNCHTIME desc";
                // {0} receives the filtered inner select and {1} the project ID. The project
                // filter therefore runs in the outer WHERE, after the flow-name join.
                queryStr = string.Format(queryStr, condition, NumericSqlValue(projectID));
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                if (table == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return infos;
                }

                // The warning level and progress fields below follow the same rules as in
                // QueryProjectInspectFlows.
                float warnTime = 0.5f;
                CityWorkFlow.Entity.DataDict dataDict = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("报验预警时限",
                    "施工报验时限控制");
                if (dataDict != null)
                {
                    warnTime = float.Parse(dataDict.NODEVALUE);
                }// 小时 
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    ProjectInspectFlowInfo info = new ProjectInspectFlowInfo();
                    info.CaseNO = table.Rows[i]["CASENO"].ToString();
                    info.ProjectID = table.Rows[i]["PROJECTID"].ToString();
                    info.LaunchMan = table.Rows[i]["LAUNCHMAN"].ToString();
                    info.LaunchTime = table.Rows[i]["LAUNCHTIME"].ToString();
                    info.Process = table.Rows[i]["PROCESS"].ToString();
                    info.PlanAcceptanceTime = table.Rows[i]["PLANACCEPTANCETIME"].ToString();
                    info.FlowName = table.Rows[i]["流程名称"].ToString();
                    info.IsQualified = table.Rows[i]["ISQUALIFIED"].ToString();
                    info.Address = table.Rows[i]["ADDRESS"].ToString();
                    info.DoingMan = "";
                    info.FinishTime = "";
                    info.ActiveNode = "";
                    DateTime planAcceptTime = System.Convert.ToDateTime(table.Rows[i]["PLANACCEPTANCETIME"].ToString());
                    if (DateTime.Compare(DateTime.Now, planAcceptTime) >= 0)
                    {
                        info.WarnLevel = "-2";
                    }
                    else if (DateTime.Compare(DateTime.Now.AddMinutes((double)(warnTime * 60)), planAcceptTime) >= 0)
                    {
                        info.WarnLevel = "-1";
                    }
                    else
                        info.WarnLevel = "1";

                    DataTable caseFlow = WorkFlowSupport.WFFetchCaseProcedureTB(info.CaseNO);//查询流程记录
                    if (caseFlow != null && caseFlow.Rows.Count > 0)
                    {
                        DataRow lastRow = caseFlow.Select("1=1", "ID0 desc")[0];
                        if (lastRow["办理状态"].ToString() == "已办")
                        {
                            info.FinishTime = lastRow["办完时间"].ToString();
                            info.WarnLevel = "2";
                        }
                        else
                        {
                            info.DoingMan = lastRow["承办人"].ToString();
                            info.ActiveNode = lastRow["步骤名称"].ToString();
                        }
                    }

                    infos.Add(info);
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX1001";
                errMsg = ex.Message;
            }
            return infos;
        }
        #endregion

        #region 事项跟踪查询--按条件分页查询
        /// <summary>
        /// 按条件查询报验流程列表以及流程进展信息，并分页
        /// </summary>
        public List<ProjectInspectFlowInfo> QueryAllProjectInspectFlows(string process, string flowStatus, string userID, string planDateFrom,
            string planDateTo, int pageSize, int pageIndex, string sortFields, string direction, out string statusCode, out string errMsg, out int totalNum)
        {
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<ProjectInspectFlowInfo> infos = new List<ProjectInspectFlowInfo>();
            try
            {
                string condition = "1=1";
                if (!string.IsNullOrWhiteSpace(process))
                {
                    condition += " and PROCESS='" + EscapeSqlValue(process) + "'";
                }
                if (!string.IsNullOrWhiteSpace(planDateFrom))
                {
                    condition += " and PLANACCEPTANCETIME>='" + EscapeSqlValue(planDateFrom) + "'";
                }
                if (!string.IsNullOrWhiteSpace(planDateTo))
                {
                    condition += " and PLANACCEPTANCETIME<='" + EscapeSqlValue(planDateTo) + "'";
                }
                // userID limits the rows to the project IDs that ProjectIDPermissionControl
                // returns for that user, placed inside IN (...). A non-numeric userID makes
                // int.Parse throw, and the call ends as EX1001.
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    condition += " and PROJECTID in (" + QueryPermissionOper.ProjectIDPermissionControl(int.Parse(userID))+ ")";
                }
                if (!string.IsNullOrWhiteSpace(flowStatus))
                {
                    // flowStatus "0" keeps cases still listed in FLOWDOINGCASE and "1" keeps cases
                    // not listed there. Any other value adds no filter.
                    if (flowStatus == "0")
                    {
                        condition += " and CASENO in (select 案件编号 from FLOWDOINGCASE)";
                    }
                    else if(flowStatus=="1")
                    {
                        condition += " and CASENO not in (select 案件编号 from FLOWDOINGCASE)";//报验流程已审结
                    }
                }
                condition = string.Format(@"select PROJECTID,CASENO,LAUNCHMAN,LAUNCHTIME,PROCESS,PLANACCEPTANCETIME,ISQUALIFIED,ADDRESS from CIV_RENTELIN_PROJECT_INSPECTION_INFO where {0}",condition);
                // Unlike the project-level queries, this one has no project filter and no ORDER
                // BY. Row order comes only from sortFields when paging applies.
                string queryStr = @"select a.*,b.流程名称 from ({0}) a left join 
                                    (select distinct FLOWCTRLTBL.流程名称,LANDFLOWGLOB.案件编号 from LANDFLOWGLOB,
                                    FLOWCTRLTBL where LANDFLOWGLOB.流程ID=FLOWCTRLTBL.流程ID) b on a.CASENO=
                                    b.案件编号 where a.CASENO <>'' and a.CASENO is not null and a.CASENO not in (select 
                                    CASENO from CIV_RENTELIN_PROJECT_CASEFLOW where EXIST=0)";
                queryStr = string.Format(queryStr, condition);
                // totalNum is counted over the whole filtered set before paging.
                totalNum = DatabaseHelper.Instance.GetRecordCount(queryStr, ref errMsg);
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    if (!IsSortFieldList(sortFields))
                    {
                        throw new ArgumentException("排序字段无效", "sortFields");
                    }
                    // Example: pageSize 10 and pageIndex 1 give from 1 and to 11.
                    int from = pageSize * (pageIndex - 1) + 1;
                    int to = pageSize * pageIndex + 1;
                    queryStr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(queryStr, sortFields, from, to, direction == "desc");
                }
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                if (table == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return infos;
                }

                // The warning level is derived as in QueryProjectInspectFlows: "-2" when overdue,
                // "-1" within the lead time, "1" otherwise, and "2" once the newest step is
                // finished.
                float warnTime = 0.5f;
                CityWorkFlow.Entity.DataDict dataDict = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("报验预警时限",
                    "施工报验时限控制");
                if (dataDict != null)
                {
                    warnTime = float.Parse(dataDict.NODEVALUE);
                }// 小时 
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    ProjectInspectFlowInfo info = new ProjectInspectFlowInfo();
                    info.CaseNO = table.Rows[i]["CASENO"].ToString();
                    info.ProjectID = table.Rows[i]["PROJECTID"].ToString();
                    info.LaunchMan = table.Rows[i]["LAUNCHMAN"].ToString();
                    info.LaunchTime = table.Rows[i]["LAUNCHTIME"].ToString();
                    info.Process = table.Rows[i]["PROCESS"].ToString();
                    info.PlanAcceptanceTime = table.Rows[i]["PLANACCEPTANCETIME"].ToString();
                    info.FlowName = table.Rows[i]["流程名称"].ToString();
                    info.IsQualified= table.Rows[i]["ISQUALIFIED"].ToString();
                    info.Address = table.Rows[i]["ADDRESS"].ToString();
                    info.DoingMan = "";
                    info.FinishTime = "";
                    info.ActiveNode = "";
                    DateTime planAcceptTime = System.Convert.ToDateTime(table.Rows[i]["PLANACCEPTANCETIME"].ToString());
                    if (DateTime.Compare(DateTime.Now, planAcceptTime) >= 0)
                    {
                        info.WarnLevel = "-2";
                    }
                    else if (DateTime.Compare(DateTime.Now.AddMinutes((double)(warnTime * 60)), planAcceptTime) >= 0)
                    {
                        info.WarnLevel = "-1";
                    }
                    else
                        info.WarnLevel = "1";

                    DataTable caseFlow = WorkFlowSupport.WFFetchCaseProcedureTB(info.CaseNO);//查询流程记录
                    if (caseFlow != null && caseFlow.Rows.Count > 0)
                    {
                        DataRow lastRow = caseFlow.Select("1=1", "ID0 desc")[0];
                        if (lastRow["办理状态"].ToString() == "已办")
                        {
                            info.FinishTime = lastRow["办完时间"].ToString();
                            info.WarnLevel = "2";
                        }
                        else
                        {
                            info.DoingMan = lastRow["承办人"].ToString();
                            info.ActiveNode = lastRow["步骤名称"].ToString();
                        }
                    }

                    infos.Add(info);
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX1001";
                errMsg = ex.Message;
            }
            return infos;
        }
        #endregion

        #region 查询无损检测流程信息
        /// <summary>
        /// 查询无损检测流程列表以及流程进展信息
        /// </summary>
        public List<ProjectInspectFlowInfo> QueryProjectNDTFlows(string projectID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<ProjectInspectFlowInfo> infos = new List<ProjectInspectFlowInfo>();
            try
            {
                // Uses the same join, exclusion and ordering as the inspection flow query, but
                // reads the NDT table. It selects only the project, case, launcher and launch
                // time.
                string queryStr = @"select a.*,b.流程名称 from (select PROJECTID,
                                    CASENO,LAUNCHMAN,LAUNCHTIME from CIV_RENTELIN_PROJECT_NDT_INFO) a left join 
                                    (select distinct FLOWCTRLTBL.流程名称,LANDFLOWGLOB.案件编号 from LANDFLOWGLOB,
                                    FLOWCTRLTBL where LANDFLOWGLOB.流程ID=FLOWCTRLTBL.流程ID) b on a.CASENO=
                                    b.案件编号 where a.CASENO <>'' and a.CASENO is not null and a.CASENO not in (select 
                                    CASENO from CIV_RENTELIN_PROJECT_CASEFLOW where EXIST=0) and a.PROJECTID={0} order by a.LAUNCHTIME desc";
                queryStr = string.Format(queryStr, NumericSqlValue(projectID));
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                if (table == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return infos;
                }

                // No warning level is computed for NDT flows, so WarnLevel is never set by this
                // method.
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    ProjectInspectFlowInfo info = new ProjectInspectFlowInfo();
                    info.CaseNO = table.Rows[i]["CASENO"].ToString();
                    info.ProjectID = table.Rows[i]["PROJECTID"].ToString();
                    info.LaunchMan = table.Rows[i]["LAUNCHMAN"].ToString();
                    info.LaunchTime = table.Rows[i]["LAUNCHTIME"].ToString();
                    info.FlowName = table.Rows[i]["流程名称"].ToString();
                    info.DoingMan = "";
                    info.FinishTime = "";
                    info.ActiveNode = "";

                    DataTable caseFlow = WorkFlowSupport.WFFetchCaseProcedureTB(info.CaseNO);//查询流程记录
                    if (caseFlow != null && caseFlow.Rows.Count > 0)
                    {
                        DataRow lastRow = caseFlow.Select("1=1", "ID0 desc")[0];
                        // A finished newest step fills only FinishTime. There is no warning level
                        // to override here.
                        if (lastRow["办理状态"].ToString() == "已办")
                        {
                            info.FinishTime = lastRow["办完时间"].ToString();
                        }
                        else
                        {
                            info.DoingMan = lastRow["承办人"].ToString();
                            info.ActiveNode = lastRow["步骤名称"].ToString();
                        }
                    }
                    infos.Add(info);
                }
            }
            catch (Exception ex)
            {
                statusCode = "EX1001";
                errMsg = ex.Message;
            }
            return infos;
        }
        #endregion

    }
}
