/*
 * Saves form fields sent from the mobile client into business tables and starts workflow cases for
 * them. ReportGDForm validates its input and adds derived fields depending on the target table.
 * When recordid is positive it updates that row through UpdateReport; otherwise it passes the list
 * to SourceEventManager.ReportGDForm to insert a new row. CreateAndHandOver expects that row to
 * exist already. It creates a case through GetCaseInfoAndCreateCase and writes the case number
 * back to the row and to the case-flow table. The list methods run read-only queries and return
 * the DataTable as a single JSON string, and every public method turns exceptions into result
 * codes instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Robot;
using CityServer.Lawer;
using System.Reflection;
using Newtonsoft.Json;
using MapgisCity_WorkFlowForm.Code.Module;
using System.Data;

namespace CitySvr_Biz_FenvoLor.Module
{
    /// <summary>
    /// The class has only static members and holds no state; every query goes through the shared
    /// DatabaseHelper.Instance.
    /// </summary>
    class ReportManage
    {
        /// <summary>
        /// ID is the project ID, since the insert paths store it as ProjectID, while recordid names
        /// an existing business row. For example, recordid "12" updates row 12, and "" or "0"
        /// inserts a new row.
        /// </summary>
        public static ResultData<string> ReportGDForm(string uid, string recordid, string table, string ID, List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controls)
        {
            ResultData<string> resultData = new ResultData<string>();
            // Every failure in this method, including a FormatException from a non-numeric ID or
            // recordid, is caught below and returned as code -100 with the exception's message.
            try
            {
                string err = "";
                // The || chain stops at the first true test, so a null table never reaches
                // int.Parse. A zero or negative ID, a null control list and an empty control list
                // are all rejected.
                if (string.IsNullOrEmpty(table) || int.Parse(ID) <= 0 || controls == null || controls.Count <= 0)
                {
                    throw new Exception("传递参数有误");
                }

                // Construction inspection forms first check the planned acceptance time against
                // the project. Any non-empty message aborts the save before the control list is
                // changed.
                if (table == "CIV_RENTELIN_PROJECT_INSPECTION_INFO")
                {
                    string err2 = new ValsaTix.ConstructInspectOper().JudgePlanTime(ID, Util.Utils.getAssignNameValue(controls, "PLANACCEPTANCETIME"));
                    if (!string.IsNullOrEmpty(err2))
                    {
                        throw new Exception(err2);
                    }
                    // UpdateControls returns a new list that replaces the old one, so every
                    // control added afterwards goes into the returned list.
                    controls = Util.Utils.UpdateControls(controls, "ATTACHMENT", ID, "施工报验", uid);

                    //报验级别
                    object objLevel = null; ;
                    // PROCESS names the level chosen on the form. It is looked up as a child of
                    // the first dictionary node with the given parent name.
                    string defaultLevel = Util.Utils.getAssignNameValue(controls, "PROCESS");
                    if (!string.IsNullOrEmpty(defaultLevel))
                    { //报验单判断报验级别
                        // Doubling single quotes keeps the level name inside its SQL string
                        // literal.
                        string sqlLeve = "select [NODEVALUE] from [SYSDATADICTIONARY] where [PARENTID]=(select top(1) [NODEID] from [SYSDATADICTIONARY] where [NODENAME]='报验级别') and NODENAME='" + defaultLevel.Replace("'", "''") + "'";
                        objLevel = DatabaseHelper.Instance.ExecuteScalar(sqlLeve);

                    }

                    MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase INSPECTLEVEL = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                    INSPECTLEVEL.Name = "INSPECTLEVEL";
                    // If PROCESS was empty or the lookup returned null, a fixed default text is
                    // stored as the level.
                    INSPECTLEVEL.Value = objLevel == null ? "可以不去" : Convert.ToString(objLevel);
                    controls.Add(INSPECTLEVEL);




                    // INSPECTLEVEL is added before this branch, so edits also rewrite it.
                    // ProjectID, LAUNCHTIME and LAUNCHSOURCE are added only for new rows, which
                    // keeps the original launch data when a row is edited.
                    if (!string.IsNullOrEmpty(recordid) && Convert.ToInt32(recordid) > 0)
                    {
                        return UpdateReport(recordid, resultData, table, ID, controls);
                    }

                    MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase ProjectID = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                    ProjectID.Name = "ProjectID";
                    ProjectID.Value = ID;
                    controls.Add(ProjectID);

                    MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase lunchTime = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                    lunchTime.Name = "LAUNCHTIME";
                    // Server local time as sortable text; every timestamp this class writes uses
                    // this same format.
                    lunchTime.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    controls.Add(lunchTime);

                    // Only the inspection branch marks the launch source; the other branches add
                    // no such field.
                    MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase lunchSource = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                    lunchSource.Name = "LAUNCHSOURCE";
                    lunchSource.Value = "手持端";
                    controls.Add(lunchSource);
                }
                else if (table == "CIV_RENTELIN_PROJECT_SCOPE" || table == "CIV_RENTELIN_PROJECT_HOME_BUILDER"
                   || table == "CIV_RENTELIN_PROJECT_HOME_CUSTOMER"
                   || table == "CIV_RENTELIN_PROJECT_COMMERCIAL"
                   || table == "CIV_RENTELIN_PROJECT_INDUSTRIAL_BASE"
                   || table == "CIV_RENTELIN_PROJECT_INDUSTRIAL_STATION"
                   || table == "CIV_RENTELIN_PROJECT_MUNICIPAL"
                   || table == "CIV_RENTELIN_PROJECT_MEMORANDUM"
                   || table == "BDS_SHDW_REC_MEETING"  
                   || table == "CIV_RENTELIN_PROJECT_DEMAND_CORRECT"  
                   || table == "CIV_RENTELIN_PROJECT_PROSPECT_MAIN"
                   || table == "CIV_RENTELIN_PROJECT_PROSPECT_PARTTIME_STAFF_LIST"
                   )// 技术服务单本身也是勘察，因此可以复用勘察报验单，下同
                {
                    // Survey-type and related forms are handled like inspections, except there is
                    // no plan-time check and no launch source.
                    controls = Util.Utils.UpdateControls(controls, "ATTACHMENT", ID, "勘察报验", uid);

                    //报验级别
                    object objLevel = null; ;
                    string defaultLevel = Util.Utils.getAssignNameValue(controls, "PROCESS");
                    if (!string.IsNullOrEmpty(defaultLevel))
                    { //报验单判断报验级别
                        // This is the same level lookup as in the inspection branch, with quotes
                        // doubled the same way.
                        string sqlLeve = "select [NODEVALUE] from [SYSDATADICTIONARY] where [PARENTID]=(select top(1) [NODEID] from [SYSDATADICTIONARY] where [NODENAME]='报验级别') and NODENAME='" + defaultLevel.Replace("'", "''") + "'";
                        objLevel = DatabaseHelper.Instance.ExecuteScalar(sqlLeve);

                    }

                    MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase INSPECTLEVEL = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                    INSPECTLEVEL.Name = "INSPECTLEVEL";
                    INSPECTLEVEL.Value = objLevel == null ? "可以不去" : Convert.ToString(objLevel);
                    controls.Add(INSPECTLEVEL);

                    // An edit keeps the stored ProjectID and LAUNCHTIME because both are added
                    // only after this return.
                    if (!string.IsNullOrEmpty(recordid) && Convert.ToInt32(recordid) > 0)
                    {
                        return UpdateReport(recordid, resultData, table, ID, controls);
                    }

                    MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase ProjectID = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                    ProjectID.Name = "ProjectID";
                    ProjectID.Value = ID;
                    controls.Add(ProjectID);

                    MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase lunchTime = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                    lunchTime.Name = "LAUNCHTIME";
                    lunchTime.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    controls.Add(lunchTime);
                }
                else
                {
                    // Any other table must map to a flow name. A mapping error aborts the save,
                    // and the flow name becomes the category for uploaded files.
                    string flowname = Util.Utils.getFlowNameByTablename(table, out err);
                    if (!string.IsNullOrEmpty(err))
                    {
                        throw new Exception(err);
                    }
                    // Each field is added only when the table has a matching column, so one code
                    // path serves tables with different schemas.
                    if (DatabaseHelper.Instance.ExistColumn(table, "IMAGES", ref err))
                    {
                        controls = Util.Utils.UpdateControls(controls, "IMAGES", ID, flowname, uid);
                    }
                    if (DatabaseHelper.Instance.ExistColumn(table, "ATTACHMENT", ref err))
                    {
                        controls = Util.Utils.UpdateControls(controls, "ATTACHMENT", ID, flowname, uid);
                    }
                    // On an update, the unit, EXIST, ProjectID and LAUNCHTIME fields below are
                    // never added, so those stored values stay unchanged.
                    if (!string.IsNullOrEmpty(recordid) && Convert.ToInt32(recordid) > 0)
                    {
                        return UpdateReport(recordid, resultData, table, ID, controls);
                    }

                    int userId;
                    // A non-numeric uid leaves userId at 0, and the unit lookups then run for user
                    // ID 0.
                    int.TryParse(uid, out userId);

                    if (DatabaseHelper.Instance.ExistColumn(table, "LAUNCHUNIT", ref err))
                    {
                        MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase LAUNCHUNIT = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                        LAUNCHUNIT.Name = "LAUNCHUNIT";
                        // Looks up the name of a group of type 1 that the user belongs to. If
                        // there are several, ExecuteScalar takes the first row; with no match,
                        // Convert.ToString turns null into empty text.
                        LAUNCHUNIT.Value = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 名称 from [FLOW_GROUPS] where [机构ID] in
                                   (
                                   SELECT
                                      [机构ID]
                                  FROM [FLOW_USER_ROLE]
                                  where [用户ID]={0}
                                   ) and [类型]=1", userId)));
                        controls.Add(LAUNCHUNIT);
                    }
                    if (DatabaseHelper.Instance.ExistColumn(table, "LAUNCHUNITID", ref err))
                    {
                        MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase LAUNCHUNITID = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                        LAUNCHUNITID.Name = "LAUNCHUNITID";
                        // Same group lookup as LAUNCHUNIT, but this one returns the group's ID.
                        LAUNCHUNITID.Value = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 机构ID from [FLOW_GROUPS] where [机构ID] in
                                   (
                                   SELECT
                                      [机构ID]
                                  FROM [FLOW_USER_ROLE]
                                  where [用户ID]={0}
                                   ) and [类型]=1", userId)));
                        controls.Add(LAUNCHUNITID);
                    }

                    if (DatabaseHelper.Instance.ExistColumn(table, "EXIST", ref err))
                    {
                        MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase EXIST = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                        EXIST.Name = "EXIST";
                        // New rows are marked live with EXIST = 1.
                        EXIST.Value = "1";
                        controls.Add(EXIST);
                    }

                    MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase ProjectID = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                    ProjectID.Name = "ProjectID";
                    ProjectID.Value = ID;
                    controls.Add(ProjectID);

                    // Only tables that have a LAUNCHTIME column get the timestamp here, unlike the
                    // two fixed branches above, which always add it.
                    if (DatabaseHelper.Instance.ExistColumn(table, "LAUNCHTIME", ref err))
                    {
                        MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase lunchTime = new MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase();
                        lunchTime.Name = "LAUNCHTIME";
                        lunchTime.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        controls.Add(lunchTime);
                    }
                }

                // Inserting and building the result are left entirely to SourceEventManager; this
                // class only writes the SQL for updates.
                return SourceEventManager.ReportGDForm(table, controls);
            }
            catch (Exception ex)
            {
                // -100 marks a failure in validation or enrichment, as opposed to -200 and -500
                // from UpdateReport.
                resultData.ResultCode = -100;
                resultData.ResultMessage = ex.Message;
                return resultData;
            }
        }

        //修改业务表
        private static ResultData<string> UpdateReport(string recordid, ResultData<string> data, string table, string ID, List<MapgisCity_WorkFlowForm.Code.Entity.GD.GDControlBase> controls)
        {
            try
            {
                // Builds one UPDATE statement that sets each non-file control as a quoted string
                // column. With Name A]B and Value O'K, the clause becomes [A]]B]='O''K'.
                StringBuilder colStr = new StringBuilder();
                string sql = "update [{0}] set {1} where ID={2}";
                foreach (var item in controls)
                {
                    // File-transfer controls never become SET clauses.
                    if (item.Type == "文件传输")
                        continue;

                    // Square brackets around the name, with ] doubled, keep names that contain
                    // spaces or ] as a single identifier.
                    string colName = "[" + (item.Name ?? "").Replace("]", "]]") + "]";
                    if (item.Value != null && item.Value.Contains("'"))
                    {
                        colStr.Append(colName + "='" + item.Value.Replace("'", "''") + "',");
                    }
                    else
                    {
                        // A null Value joins as empty text, so that column is set to ''.
                        colStr.Append(colName + "='" + item.Value + "',");
                    }
                }

                // TrimEnd removes the comma after the last clause. Converting recordid to Int32
                // makes the WHERE value numeric, and a non-numeric recordid throws and is reported
                // as -500.
                sql = string.Format(sql, table.Replace("]", "]]"), colStr.ToString().TrimEnd(','), Convert.ToInt32(recordid));
                string error = "";
                // ExecuteScalar is called only for its error output; its return value is
                // discarded.
                Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref error));
                if (string.IsNullOrEmpty(error))
                {
                    // On success the updated row ID is returned in DataList, using the result
                    // object the caller passed in.
                    data.DataList.Add(recordid);
                    data.ResultCode = 200;
                    data.ResultMessage = "保存成功";
                }
                else
                {
                    // -200 means the database reported an error; -500 below means an exception was
                    // thrown.
                    data.ResultCode = -200;
                    data.ResultMessage = "保存失败，可能原因为:\n" + error;
                }
            }
            catch (Exception ex)
            {
                data.ResultCode = -500;
                data.ResultMessage = "保存失败，可能原因为:\n" + ex.Message;
            }
            return data;
        }

        //判断数据是否已经存在
        private static bool HasReported(string tableName, string ID)
        {
            int projectId;
            if (!int.TryParse(ID, out projectId))
            {
                return false;
            }
            string sql = string.Format(@"select top(1) ID from [{0}] where ProjectID={1}", tableName.Replace("]", "]]"), projectId);
            if (DatabaseHelper.Instance.ExecuteScalar(sql) != null)
            {
                return true;
            }

            return false;
        }

        //外网获取施工用户需要上报的工程状态管理列表
        public static ResultData<string> FetchNeedReportList(int userID)
        {
            // Lists live projects whose state is not the closed value and on which the user is an
            // active crew member.
            ResultData<string> resultData = new ResultData<string>();
            try
            {
                string error = "";

                // No column of the case-flow table t3 is selected, so DISTINCT removes the
                // duplicate rows that joining it creates. The coordinate column joins the geometry
                // and its bounding box as geometry|xmin,ymin,xmax,ymax, each number with ten
                // decimals. The two unit columns look up group names through the project's
                // department rows.
                string strSql = @"select distinct t2.[PROJECTNAME] as ActiveName,t2.USEGASTYPE+'('+t2.PROJECTSTATE+')' ,t2.CREATETIME as 承办时间,t2.[PROJECTADDR]
                             
                              ,geom.[GEOMETRY]+'|'+convert(varchar(20),convert(decimal(18,10),geom.[XMIN]))+','+convert(varchar(20),convert(decimal(18,10),geom.[YMIN]))+','+convert(varchar(20),convert(decimal(18,10),geom.[XMAX]))+','+convert(varchar(20),convert(decimal(18,10),geom.[YMAX])) as 坐标
                              ,t2.ID
                              ,t2.ProjectName
                              ,t2.[PROJECTTYPE] as usegastype
                              ,t2.[PROJECTSTATE] as projectstate
                              ,(select [名称] from [FLOW_GROUPS] where [机构ID]=(select top(1) [GROUPID] from [CIV_RENTELIN_PROJECT_DEPART] where [PROJECTID]=t1.ProjectID and [COMPANYTYPE]='管道安装施工单位')) as '管道施工单位'
                              ,(select [名称] from [FLOW_GROUPS] where [机构ID]=(select top(1) [GROUPID] from [CIV_RENTELIN_PROJECT_DEPART] where [PROJECTID]=t1.ProjectID and [COMPANYTYPE]='监理单位')) as '监理单位'
                              from CIV_RENTELIN_PROJECT_CREW t1 
                              left join [CIV_RENTELIN_PROJECT_MAIN] t2 on t1.PROJECTID=t2.ID
                              left join CIV_RENTELIN_PROJECT_CASEFLOW t3 on t1.PROJECTID=t3.ProjectID
                              left join [CIV_RENTELIN_PROJECT_GEOM] as geom on t2.ID=geom.[PROJECTID]
                              where t1.USERID={0} and t1.EXIST=1 and t2.EXIST=1 and t2.PROJECTSTATE<>'关闭'";

                // userID is an int, so only a number can be placed into the query.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(strSql, userID), out error);
                // A null table means the query failed and error holds the reason. An empty table
                // still counts as success.
                if (dt != null)
                {
                    resultData.Success();
                    resultData.DataList.Add(JsonConvert.SerializeObject(dt));
                    return resultData;
                }
                else
                {
                    resultData.Exception(new Exception(error));
                    return resultData;
                }
            }
            catch (Exception ex)
            {
                resultData.Exception(ex);
                return resultData;
            }
        }

        //新增 发起并移交（通用修改：先保存业务记录，然后再移转）
        public static ResultData<Entity.MaintainSimpleInfo> CreateAndHandOver(string recordid, string uid, string projectID, string table)
        {
            // This is the second step after ReportGDForm: the business row must already be saved
            // before a case is created for it.
            ResultData<Entity.MaintainSimpleInfo> resultData = new ResultData<Entity.MaintainSimpleInfo>();
            string error = "";
            try
            {
                int id = -1;
                // recordid must be a positive integer. Null, blank, non-numeric and values of 0 or
                // below are all rejected before any query runs.
                if (string.IsNullOrWhiteSpace(recordid) || !int.TryParse(recordid, out id) || id <= 0)
                {
                    throw new Exception("业务数据未保存成功，请再次保存后移交");
                }

                // The row must exist in the table; a count of 0 stops the call before any case is
                // created.
                int isExist = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select count(*) from [{0}] where [ID]={1}", table.Replace("]", "]]"), id)));
                if (isExist <= 0)
                {
                    throw new Exception("业务数据未保存成功，请再次保存后再发起！");
                }


                //需要发起的流程名称
                string flowname = Util.Utils.getFlowNameByTablename(table, out error);
                // Both a mapping error and an empty flow name stop the call before a case is
                // created.
                if (!string.IsNullOrEmpty(error)||string.IsNullOrEmpty(flowname))
                {
                    throw new Exception(error);
                }
                // Finds the ID of the flow with this name whose state is 1. With no match, the
                // null result converts to 0.
                int flowID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(string.Format(@" select [流程ID] from [FLOWCTRLTBL] where [流程名称]='{0}' and  [流程状态]=1",flowname.Replace("'", "''"))));

                // The launch opinion is a fixed prefix followed by the flow name.
                string option = "发起" + flowname;
                //创建工作流
                Entity.MaintainSimpleInfo info = GetCaseInfoAndCreateCase(int.Parse(uid),flowname, flowID, option);
                // A null result means case creation failed. GetCaseInfoAndCreateCase catches its
                // own exceptions, so no detail reaches this point.
                if (info != null)
                {
                    int projectIdValue;
                    if (!int.TryParse(projectID, out projectIdValue))
                    {
                        throw new Exception("传递参数有误");
                    }
                    // A null case number becomes empty text and its quotes are doubled before it
                    // goes into both statements.
                    string caseNo = (info.CaseNo ?? "").Replace("'", "''");
                    string sql1 = @"update [{0}] set caseno='{1}' where ID={2}";
                    // The new case-flow row starts unfinished: FinishFlag 0, EndTime null and
                    // EXIST 1. FetchGCQRDNeedQCLXDList later picks only rows whose FinishFlag is
                    // 1.
                    string sql2 = @"INSERT INTO [CIV_RENTELIN_PROJECT_CASEFLOW]([ProjectID] ,[CaseNO],[CreateTime] ,[EndTime] ,[FinishFlag],[EXIST])VALUES ({0} ,'{1}' ,'{2}' ,null ,0 ,1)";

                    // Both statements go to the database as one batch joined by a semicolon: one
                    // stamps the case number on the business row, the other adds the case-flow row
                    // for the project.
                    DatabaseHelper.Instance.ExecuteNonQueryMul(string.Format(sql1, table.Replace("]", "]]"), caseNo, id) + ";" + string.Format(sql2, projectIdValue, caseNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), ref error);

                }
                else
                {
                    throw new Exception("工作流创建失败，请稍后重试");
                }

                // At this point error reflects only the batch write. On success the caller gets
                // the new case's info.
                if (string.IsNullOrEmpty(error))
                {
                    resultData.Success();
                    resultData.DataList.Add(info);
                    return resultData;
                }
                else
                {
                    resultData.Exception(new Exception(error));
                    return resultData;
                }
            }
            catch (Exception ex)
            {
                resultData.Exception(ex);
                return resultData;
            }
        }

        //创建工作流扩展方法
        private static Entity.MaintainSimpleInfo GetCaseInfoAndCreateCase(int uid, string casename, int flowID, string option)
        {
            // Returns null both when creation throws and when the new step has no case number. ID0
            // takes the step's ID, which is the position of the step in the case.
            try
            {
                MelveTec.WorkFlowDotNet.Entity.MwCaseStep nextStep = CityWorkFlow.Module.WorkFlowSupport.CreateNewCase(uid, casename, flowID, option);
                if (nextStep != null && !string.IsNullOrEmpty(nextStep.CaseNo))
                {
                    return new Entity.MaintainSimpleInfo
                    {
                        CaseName = nextStep.CaseName,
                        CaseNo = nextStep.CaseNo,
                        ActiveID = nextStep.ActiveID,
                        ID0 = nextStep.ID
                    };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        //获取工程确认单表中，可以选择其中的记录作为工程量确认的ContractNo，即：选择的合同编号在工程量确认单中并没有出现过，或者在
        //工程量确认表中的合同编号对应的工程量确认单已处理完毕，不允许重选
        public static ResultData<string> FetchGCQRDNeedQCLXDList(string projectid)
        {
            ResultData<string> resultData = new ResultData<string>();
            try
            {
                // Null or empty projectid is rejected with its own message, before the numeric
                // check.
                if (string.IsNullOrEmpty(projectid))
                {
                    throw new Exception("projectid不能为空");
                }

                // Parsing to int means only a number is placed into the three {0} slots of the
                // query.
                int projectIdValue;
                if (!int.TryParse(projectid, out projectIdValue))
                {
                    throw new Exception("传递参数有误");
                }

                string err = "";
                //联系单需要满足同意上游单位，且结束
                string sql = @"select caseno as 案件编号,'',planendtime,content, ID,VISA_TYPE,POSITION_DESC,POSITION from CIV_RENTELIN_PROJECT_CONTACT_LIST 
                              where ProjectID={0} and BUILD_AGREE='同意' and (SUPER_AGREE='同意' or CaseNO in ( select caseno from [CIV_RENTELIN_PROJECT_FEEDBACK_INFO] where [PROJECTID]={0} and  flowname='工程联系单' and stepname='监理单位确认' and result='同意' and caseno is not null))
                              and CaseNO in (select [CaseNO] from [CIV_RENTELIN_PROJECT_CASEFLOW] where ProjectID={0} and [FinishFlag]=1 and [EXIST]=1 and CaseNO is not null) 
                              and CaseNO not in( select CONTACT_CaseNO from [CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM] where [ProjectID]={0} and caseno is not null and CONTACT_CaseNO is not null)";
                // A contact list qualifies when all of these hold: the builder agreed; the
                // supervisor agreed, either on the row or through a matching feedback record; its
                // case is marked finished in the case-flow table; and no quantity confirmation
                // already cites its case number. The IS NOT NULL guards in the subqueries matter,
                // because a single NULL inside NOT IN makes the test unknown and would exclude
                // every row.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, projectIdValue), out err);
                if (dt != null)
                {
                    // An empty table is still a success; it means no contact list can be chosen
                    // right now.
                    resultData.Success();
                    resultData.DataList.Add(JsonConvert.SerializeObject(dt));
                    return resultData;
                }
                else
                {
                    resultData.Exception(new Exception(err));
                    return resultData;
                }
            }
            catch (Exception ex)
            {
                resultData.Exception(ex);
                return resultData;
            }
        }
    }
}
