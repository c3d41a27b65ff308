/*
 * Processes mobile feedback for project workflow cases, then finishes, returns or hands over each
 * case automatically depending on the reported opinion. ReportFeedback picks a step handler by the
 * exact flow and step name pair. Most handlers first save the form, either through
 * FeedbackManager.Feedback or through a direct UPDATE, and then read an opinion control. If the
 * opinion contains the character 不 they call CaseFinish; otherwise they look up the current
 * activity and its first next node and call CaseHandOver2. Every caller value goes through
 * SqlText, SqlNumber or SqlName before being formatted into SQL, and thrown exceptions come back
 * as Exception results at the public entry points. The remaining public methods read or bump the
 * weld test batch, check whether a case is ready for handover, and return query results as JSON
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityServer.Lawer;
using MelveTec.Membership.Web;
using MelveTec.WorkFlowModel.Entity;
using CityWorkFlow.Module;
using MapgisCity_WorkFlowForm.Code.Entity;
using MapgisCity_WorkFlowForm.Code.Module;
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using CitySvr_Biz_FenvoLor.Util;
using Utils = CitySvr_Biz_FenvoLor.Util.Utils;
using CitySvr_Biz_FenvoLor.Entity;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet;
using FlowManage = MelveTec.EgovInterface.FlowManage;
using WorkFlowREST = MapgisCity_WorkFlow.Code.Common.WorkFlowREST;
using CaseInfo = MapgisCity_WorkFlow.Code.Entity.CaseInfo;
namespace CitySvr_Biz_FenvoLor.Module
{
    /// <summary>
    /// Stateless static holder: every method reads and writes through DatabaseHelper.Instance. The
    /// only shared state is the tables themselves, so call order matters only through the rows that
    /// earlier steps leave behind, such as feedback rows, test batches and acceptance batches.
    /// </summary>
    class ProjectManage
    {

        /// <summary>
        /// Finishes a workflow case and marks its CIV_RENTELIN_PROJECT_CASEFLOW rows finished. ID0
        /// is parsed as the activity ID. When panduanhasfeedback is true, the case must already
        /// have at least one feedback row. Any failure, including a non-numeric ID0 rejected by
        /// long.Parse, comes back as an Exception result instead of a throw, so callers test
        /// ResultCode &gt; 0.
        /// </summary>
        public static ResultWithoutData CaseFinish(string ID0,string caseno, bool panduanhasfeedback) {
            ResultWithoutData robotResult = new ResultWithoutData();
            try
            {
                string error = "";
                long activeID = long.Parse(ID0);
                // A zero or negative activity ID, or an empty case number, is rejected before any
                // database work; the throw is caught below and returned as a result.
                if (activeID <= 0 || string.IsNullOrEmpty(caseno))
                {
                    throw new Exception("该案件不存在");
                }
                // Handlers that have just saved feedback through FeedbackManager pass true, for
                // example SGBY and SGSJBG. The stop/resume approvals and the pre-acceptance
                // handler pass false and skip this count.
                if (panduanhasfeedback) {
                    string sql2 = @"select count(*) from [CIV_RENTELIN_PROJECT_FEEDBACK_INFO] where [CASENO]='{0}'";
                    int cancun = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(string.Format(sql2, SqlText(caseno))));
                    if (cancun <= 0)
                    {
                        throw new Exception("上报失败或未上报，不允许结案！");
                    }
                }
                // The workflow engine returns an empty string on success. Any text is taken as the
                // failure message and skips the flag update.
                error = CityWorkFlow.Module.WorkFlowSupport.CaseFinish(activeID);
                if (string.IsNullOrEmpty(error))
                {
                    // EndTime is written as a local yyyy-MM-dd HH:mm:ss string. The update matches
                    // by CaseNO, so every flow row carrying that case number is flagged. Zero
                    // matched rows counts as failure.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(@"update [CIV_RENTELIN_PROJECT_CASEFLOW] set [FinishFlag]=1,[EndTime]='{0}' where [CaseNO]='{1}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(caseno)), out error) > 0)
                    {
                        robotResult.Success();
                        return robotResult;
                    }
                }
                // Reached on an engine error or when the update matched nothing; error holds
                // whichever message was produced last.
                robotResult.Exception(new Exception(error));
                return robotResult;
            }
            catch (Exception ex)
            {
                robotResult.Exception(ex);
                return robotResult;
            }
        }
        /// <summary>
        /// 获取无损探伤检测记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public static ResultData<NDT_entity> GetNDT_RECORDList(string projectID)
        {
            // Builds one NDT_entity per detail row of the project, each carrying its weld records.
            // The left join yields one row per detail-and-record pair, so a detail with three
            // records appears three times. The loop acts on the first appearance of each ID and
            // gathers all of that ID's rows with DataTable.Select.
            ResultData<NDT_entity> result = new ResultData<NDT_entity>();
            try
            {
                string error = "";
                // Ordering by NDTID desc decides the order of entities in the result, because
                // entities are appended in first-seen order.
                string sql = @"select t1.ID, t1.code,t1.NUMBER, 
                                    t2.WELDID, t2.supervisor ,t2.supervisetime ,t2.superviseimage,t2.TESTBATCH 
                                    from CIV_RENTELIN_PROJECT_NDT_DETAIL t1 left join CIV_RENTELIN_PROJECT_NDT_RECORD t2 on t1.ID=t2.WELDID 
                                    where t1.ProjectID={0} order by  t1.NDTID desc";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, SqlNumber(projectID)), out error);
                // A null table means the query failed and error carries the reason. An empty table
                // still succeeds, with an empty DataList.
                if (dt != null)
                {
                    // Detail IDs already turned into entities; List.Contains is a linear scan over
                    // them.
                    List<int> ID = new List<int>();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];

                        if (!Convert.IsDBNull(dr["ID"]))
                        {
                            int ndtID = Convert.ToInt32(dr["ID"]);
                            // Example: rows (ID 7, record batch 1) and (ID 7, record batch 2)
                            // produce one entity for 7. The second row is skipped here because 7
                            // is already listed, but its record data is still picked up through
                            // the Select below.
                            if (!ID.Contains(ndtID))
                            {
                                ID.Add(ndtID);
                                NDT_entity m = new NDT_entity();
                                List<NDT_record> record = m.record;
                                NDT_detail detail = m.detail;
                                detail.ndtID = ndtID;
                                // Names such as "number" and "testbatch" differ in case from the
                                // SELECT list. DataRow indexing by name falls back to a
                                // case-insensitive match, so these still find the NUMBER and
                                // TESTBATCH columns.
                                if (!Convert.IsDBNull(dr["code"]))
                                {
                                    detail.code = Convert.ToString(dr["code"]);
                                }
                                if (!Convert.IsDBNull(dr["number"]))
                                {
                                    detail.number = Convert.ToInt32(dr["number"]);
                                }
                                // Gathers every joined row for this detail, highest weld ID first.
                                // A detail with no record still yields one row here, with a null
                                // WELDID from the left join.
                                DataRow[] drs = dt.Select("ID=" + ndtID, "WELDID desc");
                                for (int j = 0; j < drs.Length; j++)
                                { 
                                    NDT_record rc = new NDT_record();
                                    // That null-WELDID row is skipped, so a detail without records
                                    // ends up with an empty record list rather than a blank
                                    // record.
                                    if (!Convert.IsDBNull(drs[j]["WELDID"])) {
                                        rc.weldID = Convert.ToInt32(drs[j]["WELDID"]);
                                        if (!Convert.IsDBNull(drs[j]["supervisor"]))
                                        {
                                            rc.testMan = Convert.ToString(drs[j]["supervisor"]);
                                        }
                                        if (!Convert.IsDBNull(drs[j]["supervisetime"]))
                                        {
                                            rc.time = Convert.ToString(drs[j]["supervisetime"]);
                                        }
                                        if (!Convert.IsDBNull(drs[j]["superviseimage"]))
                                        {
                                            rc.img = Convert.ToString(drs[j]["superviseimage"]);
                                        }
                                        if (!Convert.IsDBNull(drs[j]["testbatch"]))
                                        {
                                            rc.testbatch = Convert.ToInt32(drs[j]["testbatch"]);
                                        }
                                        record.Add(rc); 
                                    
                                    }
 
 
                                }
                                result.DataList.Add(m);
 
                
                            }
 
                        }
 
 
                    }
                    // Success is reported even when no detail rows matched the project.
                    result.Success();
                    return result;
                }
                result.Exception(new Exception(error));
                return result;
            }
            catch (Exception ex) { 
                result.Exception(ex);
                return result;
            }
        }
        /// <summary>
        /// 反馈
        /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls">children数组</param>
        /// <returns></returns>
        public static ResultData<string> WSTS_XCQDReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            // ID0 is used as the weld ID here. If a record already exists for that weld and batch
            // testNumber, the call is a second confirmation and only updates that record.
            // Otherwise the form is saved as ordinary feedback into tableName through
            // SourceEventManager.ReportGDForm. Non-numeric testNumber text makes hasTest throw,
            // which ReportFeedback turns into an error result.
            if (hasTest(ID0, testNumber))
            {
                //无损探伤二次确认
              
                ResultData<string> result = new ResultData<string>();
                string violationImgName ="" ;
                // The first SUPERVISEIMAGE control wins. Without one, the image column is
                // overwritten with an empty string.
                foreach (GDControlBase gdc in controls)
                {
                    if (gdc.Name == "SUPERVISEIMAGE")
                    {
                        violationImgName = gdc.Value;
                        break;

                    }
                }
                 string sql = @"update [CIV_RENTELIN_PROJECT_NDT_RECORD] set [SUPERVISETIME]='{0}',[SUPERVISEIMAGE]='{1}' where [WELDID]={2} and [TESTBATCH]={3}";
                // Matches exactly one weld-and-batch pair, stamped with the server's local time.
                // Zero updated rows is reported as a detection failure.
                if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(violationImgName), SqlNumber(ID0), SqlNumber(testNumber))) > 0)
                {
                    result.Success();
                    return result;
                } 
                    result.Exception(new Exception("检测失败"));
                    return result;
            }
            else { 
               // 反馈保存
               ResultData<string> result=SourceEventManager.ReportGDForm(tableName, controls);
               return result;
                
            }
        }
        /// <summary>
        /// 开工报告_勘察确认 反馈
        /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> KGBK_KCQRReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            
            // Saves this handler's feedback first. Only when that save succeeds does the method
            // check whether every current handler of the case has reported. A failure from
            // Feedback is returned untouched.
            ResultData<string> result = FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, controls);
            if (result.ResultCode > 0)
            {

                // Every FLOWDOINGCASE row of the case counts as a handler, and each handler's
                // latest RESULT decides the outcome.
                string sql = @"select 承办人ID from [FLOWDOINGCASE] where 案件编号='{0}'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, SqlText(caseNo)));
                if (dt != null)
                {
                    bool feedbackAll = true;
                    List<string> res = new List<string>();
                    List<int> userIDList = new List<int>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Takes the latest feedback per handler by highest ID. ExecuteScalar gives
                        // null when that handler has no row yet.
                        sql = @"select top(1) [RESULT] from [CIV_RENTELIN_PROJECT_FEEDBACK_INFO] where [CASENO]='{0}' and [UserID]={1} order by ID desc";
                        int userID = Convert.ToInt32(dr[0]);
                        userIDList.Add(userID);
                        object res1 = DatabaseHelper.Instance.ExecuteScalar(string.Format(sql, SqlText(caseNo), userID));
                        // One missing report stops the loop and returns the saved result
                        // unchanged. The case then waits at this step until a later report runs
                        // this check again and finds every handler answered.
                        if (res1 == null)
                        {
                            feedbackAll = false;
                            break;
                        }
                        else
                        {
                            res.Add(Convert.ToString(res1));
                        }
                    }
                    if (!feedbackAll)
                    {
                        return result;
                    }
                    else
                    {
                        // Needs the exact value 不合格 among the latest results. A single failing
                        // handler finishes the case and sets the project to 暂缓开工 through
                        // CaseFinishAndChangeStateTask; success then sets ResultCode 4000.
                        if (res.Contains("不合格"))
                        {
                            ResultWithoutData finish = CaseFinishAndChangeStateTask(ID0,caseNo,projectID);
                            if (finish.ResultCode > 0)
                            {
                                result.ResultCode = 4000;
                                return result;
                            }
                            else {
                                result.ResultCode = finish.ResultCode; 
                                result.ResultMessage=finish.ResultMessage;
                                return result;
                            }
 
                        }
                        else
                        {
                            // The applicant is the handler on the case's lowest ID0 row in
                            // LANDFLOWGLOB, the earliest holder of the case. The case is handed to
                            // that person at the next node.
                            sql = @"select top(1) [承办人ID] from [LANDFLOWGLOB] where [案件编号]='{0}' order by ID0 asc";
                            object applicantID = DatabaseHelper.Instance.ExecuteScalar(string.Format(sql, SqlText(caseNo)));
                            if (applicantID != null)
                            {
                                int applicantId = Convert.ToInt32(applicantID);
                                int handerover = -1;

                                //监理单位人员
                                sql = @"select distinct r.[用户ID] from [FLOW_GROUPS] g left join
                               [FLOW_USER_ROLE] r on g.[机构ID]=r.[机构ID] where r.[用户ID] in ({0}) and  g.类型=2 and charindex('监',g.名称)>0";
                                // Finds which current handlers belong to a type 2 group whose name
                                // contains 監 (监). The IN list is the handler IDs joined with
                                // commas, for example 12,15. If no handler is in such a group, the
                                // first handler from FLOWDOINGCASE performs the handover.
                                DataTable dtjianli = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, string.Join(",", userIDList.ToArray())));
                                if (dtjianli == null || dtjianli.Rows.Count <= 0)
                                {
                                    handerover = userIDList[0];
                                }
                                else {
                                    // If the first cell is DBNull, handerover keeps its initial
                                    // -1.
                                    if (!Convert.IsDBNull(dtjianli.Rows[0][0])) {
                                        handerover = Convert.ToInt32(dtjianli.Rows[0][0]);
                                    }
                                    
                                }

                                WorkFlowREST wf = new WorkFlowREST();

                                // Reads the case's current activity. With several FLOWDOINGCASE
                                // rows, ExecuteScalar returns the first row's value.
                                long activeID = Convert.ToInt64(DatabaseHelper.Instance.ExecuteScalar("select [活动ID] from [FLOWDOINGCASE] where [案件编号]='" + SqlText(caseNo) + "'"));
                                if (activeID <= 0)
                                {
                                    throw new Exception("未找到当前活动！");
                                }
                                // Only the first next node is used, so a step with several
                                // outgoing nodes always hands over along nodes[0].
                                MwFlowNode[] nodes = FlowManage.GetNextActives(activeID);
                                if (nodes == null || nodes.Length == 0)
                                {
                                    throw new Exception("未找到下一活动！无法自动移交！");
                                }
                                int next = nodes[0].ID;
                                // undertakeman is the next node ID and the target user ID joined
                                // by a slash; node 301 and applicant 8 give "301/8". userID names
                                // the handler who performs the handover.
                                CaseInfo ci = new CaseInfo()
                                {
                                    userID = handerover + "",
                                    undertakeman = next + "/" + applicantId,
                                    option = "全部上报合格，自动移交"
                                };

                                // stepID is the handover user's own FLOWDOINGCASE row. When no
                                // such row exists, the null becomes an empty string,
                                // Convert.ToInt32 throws a FormatException, and ReportFeedback
                                // turns it into an error result.
                                ci.stepID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(@"SELECT top(1) ID0 FROM FLOWDOINGCASE WHERE 案件编号='" + SqlText(caseNo) + "' and 承办人ID=" + handerover) ?? "");
                              
                                // An empty string from CaseHandOver2 means the handover went
                                // through and yields ResultCode 2000. Any error text falls through
                                // to the -200 result below without being kept.
                                string err = wf.CaseHandOver2(ci);

                                if (string.IsNullOrEmpty(err))
                                {
                                    result.ResultMessage = "办理完成，已自动移交";
                                    result.ResultCode = 2000;
                                    return result;
                                }
                                
                            }
                        }
                        // Reached when the applicant lookup returns null or the handover reports
                        // an error.
                        result.ResultMessage = "自动移交失败";
                        result.ResultCode = -200;
                        return result;

                    }

                }
 
            }
            return result;
           
        }

        /// <summary>
        /// 工程量现场确认单_建设单位二次确认 反馈  反馈意见-结束案件  ;意见-发送短信
        /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> GCLXCQRD_JSDWECQRReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            // Builder's second confirmation of a quantity sheet. Control values are written into
            // the BUILD_* columns of the quantity confirmation row. A renamed copy of the controls
            // is saved as feedback into CIV_RENTELIN_PROJECT_FEEDBACK_INFO. An opinion containing
            // 不 then finishes the case without the feedback count check.
            string error = "";
            ResultData<string> rst = new ResultData<string>();
            error = rst.ResultMessage;
            string build_content = "";
            string cons_opinion = "";
            string build_man = "";
            string build_manID = "";
            string build_image = "";

            string build_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            int visamoney = 0;
            List<GDControlBase> newcons = new List<GDControlBase>();
            // Each BUILD_* control is renamed to the feedback table's column; for example,
            // BUILD_OPINION becomes RESULT and BUILD_MANID becomes UserID. The value is also kept
            // in a local variable for the quantity UPDATE.
            for (int i = 0; i < controls.Count; i++)
            {
                if (controls[i].Name.Equals("BUILD_CONTENT"))
                {
                    GDControlBase gd = new GDControlBase();
                    gd.Name = "FEEDBACKOPINION";
                    gd.Value = controls[i].Value;
                    newcons.Add(gd);
                    build_content = controls[i].Value;
                }
                else if (controls[i].Name.Equals("BUILD_OPINION"))
                {
                    GDControlBase gd = new GDControlBase();
                    gd.Name = "RESULT";
                    gd.Value = controls[i].Value;
                    newcons.Add(gd);
                    cons_opinion = controls[i].Value;
                }
                else if (controls[i].Name.Equals("BUILD_MAN"))
                {
                    GDControlBase gd = new GDControlBase();
                    gd.Name = "UserName";
                    gd.Value = controls[i].Value;
                    newcons.Add(gd);
                    build_man = controls[i].Value;
                }
                else if (controls[i].Name.Equals("BUILD_MANID"))
                {
                    GDControlBase gd = new GDControlBase();
                    gd.Name = "UserID";
                    gd.Value = controls[i].Value;
                    newcons.Add(gd);
                    build_manID = controls[i].Value;
                }
                else if (controls[i].Name.Equals("BUILD_IMAGE"))
                {
                    GDControlBase gd = new GDControlBase();
                    gd.Name = "IMAGE";
                    gd.Value = controls[i].Value;
                    newcons.Add(gd);
                    build_image = controls[i].Value;
                }
                else if (controls[i].Name.Equals("BUILD_VISA_MONEY"))
                {
                    // The visa amount must parse as an int: "1500" is kept, while "1500.5" or an
                    // empty value throws. The amount only reaches the quantity row, never the
                    // feedback copy.
                    if (!int.TryParse(controls[i].Value, out visamoney)) {
                        throw new Exception("签证金额必须为数目");
                    }
                }
                else if ("PROJECTID,ID0,FEEDBACKTIME,POSITION,ISFEEDBACKINFIELD,RECORD".ToLower().Contains(controls[i].Name.ToLower()))
                {
                    GDControlBase gd = new GDControlBase();
                    gd.Name = controls[i].Name;
                    gd.Value = controls[i].Value;
                    newcons.Add(gd);
                }
               
            }
            // Department name and ID come from the user's type 1 group. ExecuteScalar takes the
            // first match when the user belongs to several groups, and Convert.ToString turns a
            // missing row into an empty string.
            string build_depart = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 名称 from [FLOW_GROUPS] where [机构ID] in
                                   (
                                   SELECT
                                      [机构ID]
                                  FROM [FLOW_USER_ROLE]
                                  where [用户ID]={0}
                                   ) and [类型]=1", SqlNumber(build_manID))));

            string build_departid = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 机构ID from [FLOW_GROUPS] where [机构ID] in
                                   (
                                   SELECT
                                      [机构ID]
                                  FROM [FLOW_USER_ROLE]
                                  where [用户ID]={0}
                                   ) and [类型]=1", SqlNumber(build_manID))));

            // BUILD_VISA_MONEY and BUILD_UNITID are written unquoted. The visa amount is the
            // parsed int, and the unit ID is the text read from FLOW_GROUPS.
            string sql = "update CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM set  BUILD_CONTENT='{0}',BUILD_OPINION='{1}',BUILD_MAN='{2}',BUILD_MANID='{3}',BUILD_IMAGE='{4}',BUILD_TIME='{5}',BUILD_VISA_MONEY={6},BUILD_UNIT='{7}',BUILD_UNITID={8} where caseno='{9}'";
            sql = string.Format(sql, SqlText(build_content), SqlText(cons_opinion), SqlText(build_man), SqlText(build_manID), SqlText(build_image), build_time, visamoney, SqlText(build_depart), build_departid, SqlText(caseNo));
            // Every row with this case number is updated. Only a non-zero count continues to the
            // feedback save; otherwise the update error is returned.
            if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteNonQuery(sql, out error)) > 0)
            {
                // The incoming tableName is replaced, so the renamed controls always land in the
                // common feedback table.
                tableName = "CIV_RENTELIN_PROJECT_FEEDBACK_INFO";
                ResultData<string> result = FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, newcons);
                if (result.ResultCode > 0)
                {
                    // The opinion is read from the original controls, not the renamed copy. A
                    // value such as 不同意 finishes the case; success sets ResultCode 6000.
                    if (Utils.getAssignNameValue(controls, "BUILD_OPINION").Contains("不"))
                    {
                        //工程量现场确认单_建设单位二次确认 意见不合格，自动结案
                        ResultWithoutData finish = CaseFinish(ID0, caseNo, false);
                        if (finish.ResultCode > 0)
                        {
                            result.ResultMessage = "建设单位不同意，已自动结案";
                            result.ResultCode = 6000;
                            return result;
                        }
                        else
                        {
                            result.ResultMessage = finish.ResultMessage;
                        }

                    }
                    else
                    {
                        return result;
                    }

                }
                else {
                    return result; 
                }

            }
            rst.Exception(new Exception(error));
            return rst;
        }

       /// <summary>
        /// 施工报验_现场验收 反馈 施工报验_领导代办
       /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> SGBY_XCYSReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            string error = "";
            // Saves the inspection feedback first. error starts as its message, so a failed save,
            // or a run that neither finishes nor hands over, reports that message through the
            // final Exception.
            ResultData<string>  result = FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, controls);
            error=result.ResultMessage;
            if (result.ResultCode > 0)
            { 
               string isQualified=Utils.getAssignNameValue(controls,"RESULT");
               string isReachedSite = Utils.getAssignNameValue(controls, "ISFEEDBACKINFIELD");
               int ddddd = -1;
               // Normalises the on-site flag to "1" or "0": only text that parses to exactly 1
               // keeps its value. So "1" stays, while "2", "yes" or an empty value become "0". The
               // flag is later written unquoted into SQL.
               if (string.IsNullOrEmpty(isReachedSite) || !int.TryParse(isReachedSite, out ddddd) || ddddd != 1)
               {
                   isReachedSite = "0";
               }
               if(!string.IsNullOrEmpty(isQualified)){
                   // 领导代办 asks for delegation: the case goes to the project's chief supervisor
                   // instead of being finished.
                   if (isQualified.Equals("领导代办"))
                   {
                       string UserID = Utils.getAssignNameValue(controls, "UserID");
                       if (string.IsNullOrEmpty(UserID)) {
                           throw new Exception("反馈人员不存在");
                       }
                       //监理总工人员ID
                       int handerover = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select top(1) USERID from [CIV_RENTELIN_PROJECT_CREW] where [PROJECTID]=" + SqlNumber(projectID) + " and UNIT like '%监理%' and [TYPE] like '%总监%' and exist=1 order by ID desc", ref error));
                       //活动ID
                       long activeID = Convert.ToInt64(DatabaseHelper.Instance.ExecuteScalar("select [活动ID] from [FLOWDOINGCASE] where [案件编号]='" + SqlText(caseNo) + "'"));
                       // The chief supervisor is the newest crew member with exist = 1 whose UNIT
                       // mentions 监理 and whose TYPE mentions 总监.
                       if (activeID <= 0)
                       {
                           throw new Exception("未找到当前活动！");
                       }
                       MwFlowNode[] nodes = FlowManage.GetNextActives(activeID);
                       if (nodes == null || nodes.Length == 0)
                       {
                           throw new Exception("未找到下一活动！无法自动移交！");
                       }
                       // As in the other handovers, only the first next node is used, and the
                       // target is written as node/user, for example "301/27".
                       int next = nodes[0].ID;

                       WorkFlowREST wf = new WorkFlowREST();
                       CaseInfo ci = new CaseInfo()
                       {
                           userID = UserID + "",
                           undertakeman = next + "/" + handerover,
                           option = "申请监理代办"
                       };
                       // stepID is the reporting user's own pending row for this case. A missing
                       // row makes Convert.ToInt32 throw on the empty string.
                       ci.stepID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(@"SELECT top(1) ID0 FROM FLOWDOINGCASE WHERE 案件编号='" + SqlText(caseNo) + "' and 承办人ID=" + SqlNumber(UserID)) ?? "");
                       error = wf.CaseHandOver2(ci);
                       // A failed handover leaves error set and drops to the common Exception
                       // result at the end.
                       if (string.IsNullOrEmpty(error))
                       {
                           result.ResultMessage = "已交由总监代办";
                           result.ResultCode = 6000;
                           return result;
                       }
                   }
                   else
                   {

                       int opinion = -1;
                       // The opinion becomes 1 for exactly 合格, 0 for anything containing 不 such as
                       // 不合格, and -1 otherwise.
                       if (isQualified.Equals("合格"))
                       {
                           opinion = 1;
                       }
                       else if (isQualified.Contains("不"))
                       {
                           opinion = 0;
                       }
                       else
                       {
                           opinion = -1;
                       }
                       // Writes the normalised flag and opinion to the inspection row. It then
                       // finishes the case with the feedback count check on, which the feedback
                       // saved above satisfies.
                       string sql = @"update  [CIV_RENTELIN_PROJECT_INSPECTION_INFO] set [ISSUPERVISORARRIVE]=" + isReachedSite + @", ISQUALIFIED=" + opinion + @" where caseno='" + SqlText(caseNo) + "'";
                       if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out error) > 0)
                       {
                           ResultWithoutData finish = CaseFinish(ID0, caseNo, true);
                           if (finish.ResultCode > 0)
                           {
                               result.ResultMessage = "已自动结案";
                               result.ResultCode = 6000;
                               return result;
                           }
                           else
                           {
                               error = finish.ResultMessage;
                           }
                       }
                   }
               }
               
            }
            result.Exception(new Exception(error));
            return result;
        }

        /// <summary>
        /// 施工设计变更_监理单位确认
        /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> SGSJBG_JLDWQRReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            string error = "";
            // Saves the supervisor's design-change confirmation. If RESULT contains 不, the case is
            // finished and ResultCode 4000 is returned. An agreeing result returns the save result
            // unchanged, so the workflow continues by its normal path.
            ResultData<string> result = FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, controls);
            if (result.ResultCode <= 0)
            {
                error = result.ResultMessage;
                result.Exception(new Exception(error));
                return result;
            }
            
            string result1 = Utils.getAssignNameValue(controls, "RESULT");
            if (string.IsNullOrWhiteSpace(result1))
            {
                result.Exception(new Exception("反馈意见不能为空"));
            }
            if (result1.Contains("不")) {
                ResultWithoutData finish = CaseFinish(ID0, caseNo, true);
                if (finish.ResultCode > 0)
                {
                    result.ResultCode = 4000;
                    return result;
                }
                else {
                    result.Exception(new Exception(finish.ResultMessage));
 
                }
 
            }
            return result;
        }

        /// <summary>
        /// 接气_方案审核
        /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> JQ_FASHReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            // Handles a gas connection plan review from either the supervisor or the builder. Each
            // party's opinion goes into its own column set on the task row. A disagreement from
            // either party finishes the case. The case is handed to the row's planner only when
            // the supervisor has agreed and the builder has either agreed or is not needed.
            string error = "";
            ResultData<string> euip = new ResultData<string>();
            string userID = Utils.getAssignNameValue(controls, "UserID");
            // UserID must be a positive integer. Non-numeric text makes Convert.ToInt32 throw a
            // FormatException, which ReportFeedback turns into an error result.
            if (string.IsNullOrEmpty(userID) || Convert.ToInt32(userID) <= 0) {
                throw new Exception("上报人员不正确！");
            }
            // The role group is a type 2 group whose VISIBLE is 手持系统; its name later decides which
            // column set is written. Without such a group, the user cannot handle the step.
            string depart = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select g.名称 from flow_user_role r,flow_groups g where r.机构ID=g.机构ID and r.用户ID={0} and g.类型=2 and g.VISIBLE='手持系统'", userID)));
            if (string.IsNullOrEmpty(depart)) {
                throw new Exception("当前用户未配置手持相关角色，无法办理！");
            }
            string result = Utils.getAssignNameValue(controls, "OPINION");
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("意见不能为空！");
            }
            string userName = Utils.getAssignNameValue(controls, "UserName");
            string remark = Utils.getAssignNameValue(controls, "REMARK");

            // Department name and ID are the user's type 1 group, taken from the first match; a
            // missing row gives empty strings.
            string departName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 名称 from [FLOW_GROUPS] where [机构ID] in
                                   (
                                   SELECT
                                      [机构ID]
                                  FROM [FLOW_USER_ROLE]
                                  where [用户ID]={0}
                                   ) and [类型]=1", userID)));

            string departid = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 机构ID from [FLOW_GROUPS] where [机构ID] in
                                   (
                                   SELECT
                                      [机构ID]
                                  FROM [FLOW_USER_ROLE]
                                  where [用户ID]={0}
                                   ) and [类型]=1", userID)));

            string time=DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string sql = @"update  CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK set {0} where [CaseNO]='" + SqlText(caseNo) + @"' ";

            string t = "";
            // 监理 is checked before 建设, so a group name containing both writes the SUPER_* columns.
            if (depart.Contains("监理")) {
                t = " SUPER_TIME='" + time + @"' , SUPER_REMARK='" + SqlText(remark) + @"' , SUPER_OPINION='" + SqlText(result) + @"' , SUPER_MAN='" + SqlText(userName) + @"' , SUPER_MANID=" + userID + @" , SUPER_DEPART='" + SqlText(departName) + @"' , SUPER_DEPARTID=" + departid + @"";
            }
            else if (depart.Contains("建设")) {
                t = " BUILD_TIME='" + time + @"' , BUILD_REMARK='" + SqlText(remark) + @"' , BUILD_OPINION='" + SqlText(result) + @"' , BUILD_MAN='" + SqlText(userName) + @"' , BUILD_MANID=" + userID + @" , BUILD_DEPART='" + SqlText(departName) + @"' , BUILD_DEPARTID=" + departid + @"";
            }
            else
            {
                throw new Exception("当前用户既不是监理也不是建设单位人员，无办理权限！");
            }
            // A zero-row update, which happens when there is no task row for this case, returns
            // the update error without finishing or handing over.
            if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, t.Replace("{", "{{").Replace("}", "}}")), out error) > 0)
            {
                // Any opinion containing 不 finishes the case regardless of the other party's
                // answer, returning ResultCode 4000 with a plain saved message.
                if (result.Contains("不"))
                {
                    ResultWithoutData finish = CaseFinish(ID0, caseNo, false);
                    if (finish.ResultCode > 0)
                    {
                        euip.ResultMessage = "保存成功";
                        euip.ResultCode = 4000;
                        return euip;
                    }
                    else {
                        throw new Exception(finish.ResultMessage);
                    }

                }
                else
                {
                    //同意，自动移交
                    int cnt = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select count(*) from CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK where caseno='{0}' and SUPER_OPINION='同意' and ((BUILD_OPINION='同意' and [IS_NEED_BUILD]='是') or ([IS_NEED_BUILD]='否'))", SqlText(caseNo)), ref error));
                    // Example: SUPER_OPINION 同意 with IS_NEED_BUILD 否 counts. SUPER_OPINION 同意 with
                    // IS_NEED_BUILD 是 and BUILD_OPINION still empty does not count. So when both
                    // parties review, the first reviewer gets plain success and the second one
                    // triggers the handover.
                    if (cnt > 0) {
                        // The handover target is the task row's INFO_PLAN_MANID.
                        int handerover = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select INFO_PLAN_MANID from CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK where caseno='{0}'", SqlText(caseNo)), ref error));

                        long activeID = Convert.ToInt64(DatabaseHelper.Instance.ExecuteScalar("select [活动ID] from [FLOWDOINGCASE] where [案件编号]='" + SqlText(caseNo) + "'"));
                        if (activeID <= 0)
                        {
                            throw new Exception("未找到当前活动！");
                        }
                        MwFlowNode[] nodes = FlowManage.GetNextActives(activeID);
                        if (nodes == null || nodes.Length == 0)
                        {
                            throw new Exception("未找到下一活动！无法自动移交！");
                        }
                        int next = nodes[0].ID;

                        WorkFlowREST wf = new WorkFlowREST();
                        CaseInfo ci = new CaseInfo()
                        {
                            userID = userID + "",
                            undertakeman = next + "/" + handerover,
                            option = @"监理和建设单位全部同意"
                        };

                        // stepID is the reporting user's own pending row; userID was checked above
                        // to be a positive integer.
                        ci.stepID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(@"SELECT top(1) ID0 FROM FLOWDOINGCASE WHERE 案件编号='" + SqlText(caseNo) + "' and 承办人ID=" + userID) ?? "");
                        error = wf.CaseHandOver2(ci);
                        if (string.IsNullOrEmpty(error))
                        {
                            euip.ResultMessage = "监理和建设单位全部同意，已自动移交";
                            euip.ResultCode = 2000;
                            return euip;
                        }
                        else { 
                            // Unlike several other handlers, a handover error here is thrown and
                            // surfaces through ReportFeedback's catch.
                            throw new Exception(error);                        
                        }
                    
                    }
                    else{
                        euip.Success();
                        return euip;	
                    }
                    
                }

            }
            euip.Exception(new Exception(error));
            return euip;
        }

        /// <summary>
        /// 竣工验收综验_监理现场确认
        /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> JGSYZY_JLXCQRReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            // Records the supervisor's check of one failed acceptance item. Once every failed item
            // of the latest batch has been checked, it opens the next batch. testNumber is the ID
            // of the acceptance feedback row. Batches are numbered by PICI, and
            // FetchCompositeCheckRecord reads the failed items of the highest batch.
            string error = "";
            ResultData<string> euip = new ResultData<string>();
            string userID = Utils.getAssignNameValue(controls, "UserID");
            if (string.IsNullOrEmpty(userID) || Convert.ToInt32(userID) <= 0)
            {
                throw new Exception("上报人员不正确！");
            }
            string result = Utils.getAssignNameValue(controls, "SUPERMAN_OPINION");
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("意见不能为空！");
            }
            string res_descrip = Utils.getAssignNameValue(controls, "SUPERMAN_FEEDBACK");
            // A failing opinion, one containing 不, needs a description; an agreeing opinion may
            // leave it empty.
            if (result.Contains("不") && string.IsNullOrEmpty(res_descrip))
            {
                throw new Exception("意见不合格时描述不能为空！");
            }
            string userName = Utils.getAssignNameValue(controls, "UserName");
            string pics = Utils.getAssignNameValue(controls, "SUPERMAN_PIC");

            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string isReachedSite = Utils.getAssignNameValue(controls, "ISFEEDBACKINFIELD");
            string position = Utils.getAssignNameValue(controls, "Position");

            string sql = @"update  CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK
                                  set SUPERMAN_PIC='{0}',SUPERMAN='{1}',SUPERMANID={2},SUPERMAN_FEEDBACK_TIME='{3}',SUPERMAN_OPINION='{4}',SUPERMAN_FEEDBACK='{5}',ISFEEDBACKINFIELD='{6}',SUPERMAN_POSITION='{7}'
                                  where [ID]=" + SqlNumber(testNumber);
            // Writes the supervisor fields into the row chosen by testNumber. Zero updated rows
            // returns the error.
            if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, SqlText(pics), SqlText(userName), userID, time, SqlText(result), SqlText(res_descrip), SqlText(isReachedSite), SqlText(position)), out error) > 0)
            {
                // The current batch is the highest PICI for the project and case. An error from
                // that scalar query aborts.
                int pici = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select max(PICI) from CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK where projectID={0} and [CASENO]='{1}'", SqlNumber(projectID), SqlText(caseNo)), ref error));
                if (!string.IsNullOrEmpty(error))
                {
                    throw new Exception(error);
                }
                sql = @"select count(*)
                        from CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK where projectID={0} and [CASENO]='{1}' and PARTICIPATINGOPINION='不合格' and SUPERMAN_OPINION is null 
                        and PICI={2}";
                // Counts failed items in the current batch that the supervisor has not yet
                // answered. While any remain, the method returns ResultCode 6000 without a
                // handover, so only the report that answers the last item goes on.
                if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(string.Format(sql, SqlNumber(projectID), SqlText(caseNo), pici), ref error)) == 0)
                {
                    // Copies every failed item of the current batch into batch pici + 1, with the
                    // answer columns left empty. For example, three failed items in batch 2 become
                    // three unanswered rows in batch 3.
                    sql = @"insert into CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK (
                              [ProjectID]
                            ,[CASENO]
                            ,[PARTICIPATINGUNIT]
                            ,[PARTICIPATINGUNITID]
                            ,[PARTICIPATINGMAN]
                            ,[PARTICIPATINGMANID]
                            ,[ISEXIST]
                            ,[ACCEPTANCE_ITEM]
                            ,PICI
                              )
                            select 
                                   [ProjectID]
                                  ,[CASENO]
                                  ,[PARTICIPATINGUNIT]
                                  ,[PARTICIPATINGUNITID]
                                  ,[PARTICIPATINGMAN]
                                  ,[PARTICIPATINGMANID]
                                  ,[ISEXIST]
                                  ,[ACCEPTANCE_ITEM]
                                  ,{0}
                                  from CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK
                                  where projectID={1} and [CASENO]='{2}' and PARTICIPATINGOPINION='不合格' and PICI={3}";
                    // If nothing is inserted, for instance when the batch had no failed items, the
                    // method throws "插入批次失败" unless ExecuteNonQuery supplied its own error text.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, pici + 1, SqlNumber(projectID), SqlText(caseNo), pici), out error) > 0)
                    {
                        sql = @"select PARTICIPATINGMANID as userid from CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK where ProjectID={0} and [CASENO]='{1}'
                            and PICI={2}";
                        // The new batch's participating men become the handover targets, one per
                        // copied row.
                        DataTable users = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, SqlNumber(projectID), SqlText(caseNo), pici + 1), out error);
                        if (users == null || users.Rows.Count <= 0)
                        {
                            throw new Exception("未找到承办人，无法自动移交:" + error);
                        }
                        long activeID = Convert.ToInt64(DatabaseHelper.Instance.ExecuteScalar("select [活动ID] from [FLOWDOINGCASE] where [案件编号]='" + SqlText(caseNo) + "'"));
                        if (activeID <= 0)
                        {
                            throw new Exception("未找到当前活动！");
                        }
                        MwFlowNode[] nodes = FlowManage.GetNextActives(activeID);
                        if (nodes == null || nodes.Length == 0)
                        {
                            throw new Exception("未找到下一活动！无法自动移交！");
                        }
                        int next = nodes[0].ID;
                        List<string> items = new List<string>();
                        // Builds the target list as node/user pairs joined by commas. Node 401
                        // with users 11, 14 and 11 gives "401/11,401/14,401/11"; repeated users
                        // are not merged.
                        for (int i = 0; i < users.Rows.Count; i++)
                        {
                            items.Add(next + "/" + Convert.ToInt32(users.Rows[i][0]));
                        }
                        // Here the WorkFlowSupport handover is called with ID0 as the step. An
                        // empty return means success and gives ResultCode 2000; any other text is
                        // thrown.
                        error = CityWorkFlow.Module.WorkFlowSupport.CaseHandOver2(userID, userName, Convert.ToInt64(ID0), string.Join(",", items.ToArray()), 1, "已反馈完毕");
                        if (string.IsNullOrEmpty(error))
                        {
                            euip.ResultMessage = "同意，已自动移交";
                            euip.ResultCode = 2000;
                            return euip;
                        }
                        throw new Exception(error);
                    }
                    if (string.IsNullOrEmpty(error))
                    {
                        error = "插入批次失败！";
                    }
                    throw new Exception(error);
                }
                euip.ResultMessage = "上报成功！";
                euip.ResultCode = 6000;
                return euip;
            }
            euip.Exception(new Exception(error));
            return euip;
        }

        /// <summary>
        /// 竣工验收_预验_现场确认
        /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> JGSYYY_XCQRReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            // Records a pre-acceptance check, updates the project state when the whole project is
            // checked, and finishes the case. The record row is created on first use from the
            // launch data in CIV_RENTELIN_PROJECT_PREACCEPTANCE, so the later UPDATE always has a
            // row to change.
            string error = "";
            ResultData<string> euip = new ResultData<string>();
            string userID = Utils.getAssignNameValue(controls, "UserID");
            if (string.IsNullOrEmpty(userID) || Convert.ToInt32(userID) <= 0)
            {
                throw new Exception("上报人员不正确！");
            }
            string isQualified = Utils.getAssignNameValue(controls, "ISQUALIFIED");
            if (string.IsNullOrEmpty(isQualified))
            {
                throw new Exception("意见不能为空！");
            }
            string notQualified_reason = Utils.getAssignNameValue(controls, "ISNOTQUALIFIED_REASON");
            if (isQualified.Contains("不") && string.IsNullOrEmpty(notQualified_reason))
            {
                throw new Exception("意见不合格时原因不能为空！");
            }
            string userName = Utils.getAssignNameValue(controls, "UserName");
            string pics = Utils.getAssignNameValue(controls, "PREACCEPTANCE_PICS");

            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string isReachedSite = Utils.getAssignNameValue(controls, "ISFEEDBACKINFIELD");


            bool ispart = false;
            // ISPART is read from the step's own table, whose name is bracketed by SqlName. Only
            // the exact value 是 marks a partial check. A missing row gives null, which
            // Convert.ToString makes empty, so the check counts as whole.
            string sql3 = @"select [ISPART] from " + SqlName(tableName) + @" where caseno='" + SqlText(caseNo) + "'";
            object o1 = DatabaseHelper.Instance.ExecuteScalar(sql3);
            if (!Convert.IsDBNull(o1) && "是".Equals(Convert.ToString(o1)))
            {
                ispart = true;
            }

            // Seeds the record only when none exists for the case, so repeated reports update the
            // same row.
            if (DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD where caseno='" + SqlText(caseNo) + "'")) == 0)
            {
                string sql1 = @"insert into [CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD]
                                 ( [ProjectID]
                                  ,[CASENO]
                                  ,[LAUNCHUNIT]
                                  ,[LAUNCHMAN]
                                  ,[LAUNCHMANID]
                                  ,[LAUNCHTIME]
                                  ) 
                                  values({0},'{1}','{2}','{3}',{4},'{5}')";
                DataTable record = DatabaseHelper.Instance.ExecuteDataTable("select * from [CIV_RENTELIN_PROJECT_PREACCEPTANCE] where caseno='" + SqlText(caseNo) + "'", out error);
                if (!string.IsNullOrWhiteSpace(error))
                {
                    throw new Exception(error);
                }
                // The source table must hold exactly one row for the case; none or several rows
                // throws.
                if (record.Rows.Count != 1)
                {
                    throw new Exception("CIV_RENTELIN_PROJECT_PREACCEPTANCE 中该记录异常");
                }
                int projectid = DBTool.ToInt(record.Rows[0]["ProjectID"]);
                string launchunit = DBTool.ToString(record.Rows[0]["LAUNCHUNIT"]);
                string launchman = DBTool.ToString(record.Rows[0]["LAUNCHMAN"]);
                int launchmanid = DBTool.ToInt(record.Rows[0]["LAUNCHMANID"]);
                string launchtime = DBTool.ToString(record.Rows[0]["LAUNCHTIME"]);

                sql1 = string.Format(sql1, SqlNumber(projectID), SqlText(caseNo), SqlText(launchunit), SqlText(launchman), launchmanid, SqlText(launchtime));

                if (DatabaseHelper.Instance.ExecuteNonQuery(sql1) <= 0)
                {
                    throw new Exception("CIV_RENTELIN_PROJECT_PREACCEPTANCE 中该记录异常");
                }

            }

            //添加预验相关信息
            string preaccepteance_content=Utils.getAssignNameValue(controls,"PREACCEPTANCE_CONTENT");
            string preaccepteance_description = Utils.getAssignNameValue(controls, "PREACCEPTANCE_DESCRIPTION");
            //预验记录表
            string sql = @"update  CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD
                                  set PREACCEPTANCE_PICS='{0}',PREACCEPTANCE_MAN='{1}',PREACCEPTANCE_MANID={2},PREACCEPTANCE_FILL_TIME='{3}',[PREACCEPTANCE_TIME]='{3}',ISQUALIFIED='{4}',ISSUPERVISIONINFIELD='{5}',ISNOTQUALIFIED_REASON='{6}',CHECK_FLAG=1,ISPART='{7}',PREACCEPTANCE_CONTENT='{8}',[PREACCEPTANCE_DESCRIPTION]='{9}'
                                  where [CASENO]='{10}'";
            // The same timestamp fills both PREACCEPTANCE_FILL_TIME and PREACCEPTANCE_TIME through
            // the repeated {3}. CHECK_FLAG is set to 1, and ISPART is written back as 是 or 否.
            if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, SqlText(pics), SqlText(userName), userID, time, SqlText(isQualified), SqlText(isReachedSite), SqlText(notQualified_reason), ispart ? "是" : "否",SqlText(preaccepteance_content),SqlText(preaccepteance_description), SqlText(caseNo)),out error)<1) {
                throw new Exception("插入CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD失败:" +error);
            }
            // Only a whole-project check moves the project: an opinion containing 不 sends it back
            // to 在建, and any other opinion makes it 待综验.
            if (!ispart)
            {
                //整体验收同时修改工程状态
                if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update [CIV_RENTELIN_PROJECT_MAIN] set [PROJECTSTATE]='{0}' where ID={1}", isQualified.Contains("不") ? "在建" : "待综验", SqlNumber(projectID)), out error) < 1)
                {
                    throw new Exception("预验更改状态失败:" + error);
                }
            }
            // The case is finished in every outcome, with the feedback count check off; a finish
            // failure throws with its message.
            ResultWithoutData fb = CaseFinish(ID0, caseNo, false);
            if (fb.ResultCode <= 0) {
                throw new Exception("结案失败：" + fb.ResultMessage);
            }

            euip.ResultMessage = "上报并自动结案成功";
            euip.ResultCode = 2000;
            return euip;

        }

        /// <summary>
        /// 测绘任务_现场测绘
        /// </summary>
        /// <param name="testNumber"></param>
        /// <param name="projectID"></param>
        /// <param name="ID0"></param>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="stepName"></param>
        /// <param name="tableName"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public static ResultData<string> CHRW_XCCHReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            // Records a survey result and sets the mapping state before saving the feedback. A
            // result containing 无 or 不, such as 无法测绘, marks the task 无法测绘 and returns the case to
            // the previous handler through CaseBackManager. Any other result marks the task 已完成
            // and returns the saved feedback result.
            string error = "";
            ResultData<string> euip = new ResultData<string>();
            string result = Utils.getAssignNameValue(controls, "RESULT");
            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("意见不能为空！");
            }
            string mappingstate = "已完成";
            if (result.Contains("无") || result.Contains("不"))
            {
                mappingstate = "无法测绘";
            }

            string sql1 = @"update CIV_RENTELIN_PROJECT_MAPPING_INFO set MAPPINGSTATE='{0}' where caseno='{1}'";
            // The mapping state update must touch a row before any feedback is saved; otherwise
            // the update error is returned.
            if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql1, mappingstate, SqlText(caseNo)), out error) > 0)
            {

                euip = FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, controls);
                if (euip.ResultCode > 0)
                {
                    if (result.Contains("无") || result.Contains("不"))
                    {
                        //无法测绘，退回上一步骤
                        ResultWithoutData fb = CaseBackManager.Applicate(new CaseBackBean()
                        {
                            CaseNo = caseNo,
                            ID0 = Convert.ToInt32(ID0),
                            Reason = "无法测绘",
                            UserID = Convert.ToInt32(Utils.getAssignNameValue(controls, "UserID")),
                            Applicator = Convert.ToString(Utils.getAssignNameValue(controls, "UserName")),
                            CaseStep = stepName
                        });
                        // The return request carries the form's UserID and UserName. A non-numeric
                        // ID0 or UserID throws in Convert.ToInt32 before the request is sent. A
                        // refused request is thrown with its message.
                        if (fb.ResultCode > 0)
                        {
                            euip.ResultMessage = "您不同意,该事项已自动退回上一承办人";
                            euip.ResultCode = 2000;
                            return euip;
                        }
                        else
                        {
                            throw new Exception(fb.ResultMessage);
                        }

                    }
                    else
                    {
                        return euip;
                    }

                }
            }
            euip.Exception(new Exception(error));
            return euip;
        }
        /// <summary>
        /// Entry point for mobile feedback. Flow and step names must match exactly, and the first
        /// matching pair picks the handler; unmatched pairs fall back to the generic
        /// FeedbackManager.Feedback. Many handlers throw instead of returning a result, and the
        /// catch here turns each such exception into an Exception result, so callers always get a
        /// ResultData back.
        /// </summary>
        public static ResultData<string> ReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            try
            {
                if (flowName == "无损探伤" && stepName == "现场确定")
                {
                    return WSTS_XCQDReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "开工报告" && stepName == "勘察确认")
                {
                    return KGBK_KCQRReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "工程量现场确认单" && stepName == "建设单位二次确认")
                {
                    return GCLXCQRD_JSDWECQRReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "工程量现场确认单" && stepName == "监理单位确认")
                {
                    // 工程量现场确认单 has two handlers: the supervisor step goes to
                    // GCLXCQRD_JSDWQRReportFeedback, and the builder's second confirmation goes to
                    // GCLXCQRD_JSDWECQRReportFeedback.
                    return GCLXCQRD_JSDWQRReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "施工报验" && (stepName == "现场验收" || stepName == "领导代办"))
                {
                    //施工报验_现场验收
                    return SGBY_XCYSReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "施工设计变更" && stepName == "监理单位确认")
                {
                    return SGSJBG_JLDWQRReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "接气" && stepName == "方案审核")
                {
                    return JQ_FASHReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "竣工验收综验" && stepName == "监理现场确认")
                {
                    return JGSYZY_JLXCQRReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "竣工验收预验" && stepName == "现场确认")
                {
                    return JGSYYY_XCQRReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "测绘任务" && stepName == "现场测绘")
                {
                    return CHRW_XCCHReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "工程联系单" && stepName == "监理单位确认")
                {
                    return GCLXD_JLDWQRReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "工程联系单" && stepName == "建设单位二次确认")
                {
                    return GCLXD_JSDWECQRReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "停工报告" && stepName == "停工审批")
                {
                    return TGBG_TGSPReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "停工报告" && stepName == "建设单位项目负责人审批")
                {
                    return TGBG_JSDWXMFZRSPReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "复工报告" && stepName == "复工审批")
                {
                    return FGBG_FGSPReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else if (flowName == "复工报告" && stepName == "建设单位项目负责人审批")
                {
                    return FGBG_JSDWXMFZRSPReportFeedback(testNumber, projectID, ID0, caseNo, flowName, stepName, tableName, controls);
                }
                else 
                {
                    // Default path: any flow and step without special handling is saved as plain
                    // feedback, with no finish or handover.
                    return MapgisCity_WorkFlowForm.Code.Module.FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, controls);
                }
            }
            catch (Exception ex)
            {
                ResultData<string> r = new ResultData<string>();
                r.Exception(ex);
                return r;
            }

        }

        /// <summary>
        /// Builder project manager's approval of a resumption. The form is saved through the UPDATE
        /// that Utils.getFlowNodeUpdateSql builds from the case, tableName and controls. The
        /// project is set to 在建 when ConstructorOpinion lacks 不, and the case is finished either
        /// way.
        /// </summary>
        private static ResultData<string> FGBG_JSDWXMFZRSPReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            ResultData< string > ret = new ResultData<string>();
            try
            {
                string sql1 = Utils.getFlowNodeUpdateSql(caseNo, tableName, controls);
                // An empty statement means no update could be built for this table; this is
                // reported as a configuration problem.
                if (string.IsNullOrWhiteSpace(sql1))
                {
                    throw new Exception("请检查配置文件");
                }
                string error = "";
                // Zero affected rows throws with the database error text, which can be empty when
                // the statement ran but matched nothing.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql1, out error) <= 0) {
                    throw new Exception(error);
                }

                string result = Utils.getAssignNameValue(controls, "ConstructorOpinion");
                if (!result.Contains("不")) {
                    // 工程状态修改为在建
                    if (DatabaseHelper.Instance.ExecuteNonQuery(@"update [CIV_RENTELIN_PROJECT_MAIN] set [PROJECTSTATE]='在建' where ID=" + SqlNumber(projectID) + "", out error) <= 0)
                    {
                        throw new Exception("更改工程状态错误：" + error);
                    }
                    
                }

                // Finishes with the feedback count check off. Success gives ResultCode 6000; a
                // failure returns the finish message.
                ResultWithoutData finish = CaseFinish(ID0, caseNo, false);
                if (finish.ResultCode > 0)
                {
                    ret.ResultMessage = "办理完成，已自动结案";
                    ret.ResultCode = 6000;
                    return ret;
                }
                else
                {
                    ret.Exception(new Exception(finish.ResultMessage));
                    return ret;
                }


            }
            catch (Exception ex)
            {
                ret.Exception(ex);
                return ret;
            }
              

        }

        /// <summary>
        /// Resumption approval. The form is saved the same way, and the case is finished only when
        /// IsDirectorApproved contains 不, giving ResultCode 6000. An approving answer returns plain
        /// success, so the flow continues.
        /// </summary>
        private static ResultData<string> FGBG_FGSPReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
              ResultData< string > ret = new ResultData<string>();
            try
            {
                  string sql1 = Utils.getFlowNodeUpdateSql(caseNo, tableName, controls);
                if (string.IsNullOrWhiteSpace(sql1))
                {
                    throw new Exception("请检查配置文件");
                }
                string error = "";
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql1,out error) <= 0) {
                    throw new Exception(error);
                }

                string result = Utils.getAssignNameValue(controls, "IsDirectorApproved");
                if (result.Contains("不"))
                {
                    ResultWithoutData finish = CaseFinish(ID0, caseNo, false);
                    if (finish.ResultCode > 0)
                    {
                        ret.ResultMessage = "监理不同意，已自动结案";
                        ret.ResultCode = 6000;
                        return ret;
                    }
                    else
                    {
                        ret.Exception(new Exception(finish.ResultMessage));
                        return ret;
                    }

                }
                else {
                    ret.Success();
                    return ret;
                }

            }
            catch (Exception ex)
            {
                ret.Exception(ex);
                return ret;
            }
        }

        /// <summary>
        /// Stoppage counterpart of the resumption manager step. An approving ConstructorOpinion
        /// sets the project to 暂停 instead of 在建, and the case is finished in both outcomes.
        /// </summary>
        private static ResultData<string> TGBG_JSDWXMFZRSPReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            ResultData<string> ret = new ResultData<string>();
            try
            {
                string sql1 = Utils.getFlowNodeUpdateSql(caseNo, tableName, controls);
                if (string.IsNullOrWhiteSpace(sql1))
                {
                    throw new Exception("请检查配置文件");
                }
                string error = "";
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql1, out error) <= 0)
                {
                    throw new Exception(error);
                }

                string result = Utils.getAssignNameValue(controls, "ConstructorOpinion");
                if (!result.Contains("不"))
                {
                    // 工程状态修改为暂停
                    if (DatabaseHelper.Instance.ExecuteNonQuery(@"update [CIV_RENTELIN_PROJECT_MAIN] set [PROJECTSTATE]='暂停' where ID=" + SqlNumber(projectID) + "", out error) <= 0)
                    {
                        throw new Exception("更改工程状态错误：" + error);
                    }

                }

                ResultWithoutData finish = CaseFinish(ID0, caseNo, false);
                if (finish.ResultCode > 0)
                {
                    ret.ResultMessage = "办理完成，已自动结案";
                    ret.ResultCode = 6000;
                    return ret;
                }
                else
                {
                    ret.Exception(new Exception(finish.ResultMessage));
                    return ret;
                }



            }
            catch (Exception ex)
            {
                ret.Exception(ex);
                return ret;
            }
              
        }

        /// <summary>
        /// Stoppage approval, following the same path as FGBG_FGSPReportFeedback. The form is
        /// saved, a refusal in IsDirectorApproved finishes the case with ResultCode 6000, and an
        /// approval returns plain success.
        /// </summary>
        private static ResultData<string> TGBG_TGSPReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
             ResultData< string > ret = new ResultData<string>();
            try
            {
                string sql1 = Utils.getFlowNodeUpdateSql(caseNo, tableName, controls);
                if (string.IsNullOrWhiteSpace(sql1))
                {
                    throw new Exception("请检查配置文件");
                }
                string error = "";
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql1, out error) <= 0) {
                    throw new Exception(error);
                }

                string result = Utils.getAssignNameValue(controls, "IsDirectorApproved");
                if (result.Contains("不"))
                {
                    ResultWithoutData finish = CaseFinish(ID0, caseNo, false);
                    if (finish.ResultCode > 0)
                    {
                        ret.ResultMessage = "监理不同意，已自动结案";
                        ret.ResultCode = 6000;
                        return ret;
                    }
                    else
                    {
                        ret.Exception(new Exception(finish.ResultMessage));
                        return ret;
                    }

                }
                else
                {
                    ret.Success();
                    return ret;
                }
                
            }
            catch (Exception ex)
            {
                ret.Exception(ex);
                return ret;
            }

        }

        /// <summary>
        /// Builder's second confirmation of a contact list. Writes the agree flag, opinion, user
        /// and type 1 department into the contact list row for the case. It neither saves
        /// FeedbackManager feedback nor finishes or hands over the case.
        /// </summary>
        private static ResultData<string> GCLXD_JSDWECQRReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            ResultData<string> euip = new ResultData<string>();
            try
            {
                string error = "";
                string build_agree = Utils.getAssignNameValue(controls, "BUILD_AGREE");
                string build_opinion = Utils.getAssignNameValue(controls, "BUILD_OPINION");
                string build_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string build_man = Utils.getAssignNameValue(controls, "UserName");
                string build_manid = Utils.getAssignNameValue(controls, "UserID");
                string build_depart = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 名称 from [FLOW_GROUPS] where [机构ID] in
                                   (
                                   SELECT
                                      [机构ID]
                                  FROM [FLOW_USER_ROLE]
                                  where [用户ID]={0}
                                   ) and [类型]=1", SqlNumber(build_manid))));
                string build_departid = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select 机构ID from [FLOW_GROUPS] where [机构ID] in
                                   (
                                   SELECT
                                      [机构ID]
                                  FROM [FLOW_USER_ROLE]
                                  where [用户ID]={0}
                                   ) and [类型]=1", SqlNumber(build_manid))));
                // Every value here, the IDs included, is written quoted. Zero updated rows returns
                // the database error.
                string sql = @"update CIV_RENTELIN_PROJECT_CONTACT_LIST set BUILD_OPINION = '{0}',  BUILD_MAN = '{1}', BUILD_MANID = '{2}', BUILD_TIME = '{3}', BUILD_UNIT = '{4}', BUILD_UNITID = '{5}', BUILD_AGREE = '{6}' where CaseNO = '{7}'";
                sql = string.Format(sql, SqlText(build_opinion), SqlText(build_man), SqlText(build_manid), build_time, SqlText(build_depart), SqlText(build_departid), SqlText(build_agree), SqlText(caseNo));

                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out error) > 0)
                {
                    euip.Success();
                    return euip;
                }
                else
                {
                    euip.Exception(new Exception(error));
                    return euip;
                }


            }
            catch (Exception ex)
            {
                euip.Exception(ex);
                return euip;
            }


        }

        /// <summary>
        /// Supervisor confirmation of a quantity sheet. SUPER_VISA_MONEY is stored directly on the
        /// quantity row, and that control is removed so the feedback save does not see it. The
        /// remaining controls are then saved as feedback, and a RESULT containing 不 finishes the
        /// case with ResultCode 6000.
        /// </summary>
        private static ResultData<string> GCLXCQRD_JSDWQRReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
              
               string sign_visa_money=Utils.getAssignNameValue(controls,"SUPER_VISA_MONEY");
                int visa_money=0;
                // int.TryParse rejects decimals, blanks and values beyond the Int32 range; "3000"
                // passes while "3000.00" throws.
                if (!int.TryParse(sign_visa_money,out visa_money)) {
                    throw new Exception("签证金额必须为数目");
                }
               
                string error="";
                 if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(@"update [CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM] set SUPER_VISA_MONEY={0} where [CaseNO]='{1}'", visa_money, SqlText(caseNo)), out error) <= 0) {
                     throw new Exception(error);
                 }
                 // Replaces the local list with one lacking SUPER_VISA_MONEY, so the feedback save
                 // and the later RESULT lookup use the reduced list.
                 controls = Utils.removeControls(controls, "SUPER_VISA_MONEY");            
                ResultData<string> euip = FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, controls);
                if (euip.ResultCode > 0)
                {
                   
                    string result = Utils.getAssignNameValue(controls, "RESULT");
                   
                   
                    if (result.Contains("不") )
                    {
                        //工程量现场确认单_监理单位确认 意见不合格  意见不合格，自动结案
                        ResultWithoutData finish = CaseFinish(ID0,caseNo,false);
                        if (finish.ResultCode > 0)
                        {
                            euip.ResultMessage = "监理不同意，已自动结案";
                            euip.ResultCode = 6000;
                            return euip;
                        }
                        else {
                            // When finishing fails, its message replaces the feedback message,
                            // while the feedback's positive code stays.
                            euip.ResultMessage = finish.ResultMessage;
                        }

                    }
                    return euip;

                }
                // A failed feedback save keeps its message and gets ResultCode -100.
                euip.ResultCode = -100;
                return euip;
        }

        /// <summary>
        /// Supervisor confirmation of a contact list. Saves the feedback, and a RESULT containing 不
        /// finishes the case with ResultCode 6000. Otherwise the feedback result is returned as is;
        /// a failed save keeps its message with ResultCode -100.
        /// </summary>
        private static ResultData<string> GCLXD_JLDWQRReportFeedback(string testNumber, string projectID, string ID0, string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
                      
                ResultData<string> euip = FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, controls);
                if (euip.ResultCode > 0)
                {
                    string result = Utils.getAssignNameValue(controls, "RESULT");

                    if (result.Contains("不"))
                    {
                        //工程联系单_监理单位确认 意见不合格，自动结案
                        ResultWithoutData finish = CaseFinish(ID0, caseNo, false);
                        if (finish.ResultCode > 0)
                        {
                            euip.ResultMessage = "监理不同意，已自动结案";
                            euip.ResultCode = 6000;
                            return euip;
                        }
                        else
                        {
                            euip.ResultMessage = finish.ResultMessage;
                        }

                    }
                    return euip;
                }
                euip.ResultCode = -100;
                return euip;
        }
        /// <summary>
        /// True when the NDT record table already has a row for this weld ID and test batch. A
        /// testNumber that converts to zero or less gives false without a query. Non-numeric
        /// testNumber text throws a FormatException.
        /// </summary>
        private static bool hasTest(string weldid, string testNumber)
        {
            if (!string.IsNullOrEmpty(weldid) && Convert.ToInt32(testNumber) > 0 && Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select count(*) from [CIV_RENTELIN_PROJECT_NDT_RECORD] where [WELDID]=" + SqlNumber(weldid) + " and [TESTBATCH]=" + SqlNumber(testNumber))) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts a new test round by adding one to TESTBATCH on every weld record reached through
        /// the case's NDT info and its details. A null batch counts as 0, so null becomes 1 and 2
        /// becomes 3. With no records, the round is reported as failed.
        /// </summary>
        public static ResultWithoutData TestNumberAdd(string caseno)
        {
            ResultWithoutData result = new ResultWithoutData();
            string error = "";
            try
            {
                string sql = @"update CIV_RENTELIN_PROJECT_NDT_RECORD set TESTBATCH=isnull(TESTBATCH,0)+1 where WELDID in (select ID from CIV_RENTELIN_PROJECT_NDT_DETAIL where [NDTID] in (select ID from [CIV_RENTELIN_PROJECT_NDT_INFO] where caseno='{0}'))";
                if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, SqlText(caseno)), out error) > 0)
                {
                    result.Success();
                    return result;
                }
                else {
                    result.Exception(new Exception("检测失败，请重新检测"));
                    return result; 
                }

            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }


        }

        /// <summary>
        /// Checks whether the 开工报告 survey confirmation step may be handed over: every distinct
        /// handler of that step must have a latest feedback whose RESULT is exactly 合格. Failures
        /// use separate codes. Code 100 means nobody has reported. Code 400 names the first handler
        /// without feedback, and code 300 names the first handler whose latest feedback is not 合格.
        /// </summary>
        public static ResultData<string> ProjectIsHandover(string caseno) {
            ResultData<string> result = new ResultData<string>();
            try
            {
                string error = "";
                string sql = @"select distinct 承办人ID,[承办人] from [FLOWDOINGCASE] where [案件编号]='{0}' and [流程名称]='开工报告' and [活动名称]='勘察确认'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, SqlText(caseno)), out error);
                if (dt != null)
                {
                    if (dt.Rows.Count <= 0)
                    {
                        throw new Exception("不存在该记录");
                    }
                    string sql1 = @"select ID, [RESULT],UserID from [CIV_RENTELIN_PROJECT_FEEDBACK_INFO] where [FLOWNAME]='开工报告' and [STEPNAME]='勘察确认' and [CASENO]='{0}'";
                    DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql1, SqlText(caseno)), out error);
                    if (dt1 == null)
                    {
                        throw new Exception(error);
                    }
                    if (dt1.Rows.Count <= 0)
                    {
                        result.ResultCode = 100;
                        result.ResultMessage = "无反馈记录，不允许移交";
                        return result;
                    }
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        int userid = Convert.ToInt32(dr["承办人ID"]);
                        string userName=Convert.ToString(dr["承办人"]);
                        // DataTable.Select filters this handler's feedback rows and sorts them by
                        // ID descending, so drs[0] is the newest. An older 合格 does not count if a
                        // newer report differs.
                        DataRow[] drs = dt1.Select("[UserID]=" + userid, "ID desc");
                        if (drs.Length == 0) {
                            result.ResultCode = 400;
                            result.ResultMessage = userName+"未反馈，不允许移交";
                            return result;
                        }
                        else if (Convert.ToString(drs[0]["RESULT"]) != "合格")
                        {
                            result.ResultCode = 300;
                            result.ResultMessage = userName + "反馈不合格";
                            return result;
                        }
 
 
                    }
                    result.Success();
                    return result;
                }
                result.Exception(new Exception(error));
                return result;
            }
            catch (Exception ex) { 
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// Finishes the case with the feedback count check, and only if that succeeds sets the
        /// project to 暂缓开工. The survey confirmation calls this when any handler reports 不合格.
        /// </summary>
        public static ResultWithoutData CaseFinishAndChangeStateTask(string ID0, string caseno, string projectID)
        {
            ResultWithoutData result = new ResultWithoutData();
            string error = "";
            try
            {
                result = CaseFinish(ID0, caseno, true);
                if (result.ResultCode > 0) {
                    string sql = @"update [CIV_RENTELIN_PROJECT_MAIN] set [PROJECTSTATE]='暂缓开工' where [ID] ={0}";
                    if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, SqlNumber(projectID)), out error) > 0)
                    {
                        result.Success();
                        return result;
                    }
                }
                result.Exception(new Exception(error));
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// 获取预验记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public static ResultData<string> FetchPreCheckRecord(string projectID,string caseno)
        {
            // Returns the case's pre-acceptance record rows as one JSON array string in DataList,
            // serialised by Newtonsoft.Json. projectID must parse to a positive int: "12" passes,
            // while "0" or "abc" give 工程不存在.
            ResultData<string> result = new ResultData<string>();
            try
            {
                if (string.IsNullOrEmpty(caseno)) {
                    throw new Exception("caseno不存在！");
                }
                int PID = 0;
                if (int.TryParse(projectID, out PID) && PID > 0)
                {
                    string error = "";
                    string sql = @"select ID, CHECK_FLAG+'' as flag, PREACCEPTANCE_CONTENT as content,PREACCEPTANCE_DESCRIPTION as des,PREACCEPTANCE_TIME as time,ISQUALIFIED as state
                                   ,ISNOTQUALIFIED_REASON as reason  from CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD where projectID={0} and [CASENO]='{1}'";
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, PID, SqlText(caseno)), out error);
                    if (dt != null)
                    {
                        // Serialising the DataTable gives an array of objects keyed by the aliased
                        // column names (flag, content, des, time, state, reason). An empty table
                        // becomes "[]" and still succeeds.
                        result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                        result.Success();
                        return result;
                    }
                    result.Exception(new Exception(error));
                    return result;
                }
                result.Exception(new Exception("工程不存在"));
                return result;
            }
            catch(Exception ex){
                result.Exception(ex);
                return result;
            }
             
        }

        /// <summary>
        /// Lists the codes and IDs of the case's NDT details that are not marked ISSTANDARD = 1, as
        /// a JSON string. The explicit IS NULL test is needed because &lt;&gt; 1 is not true for
        /// NULL in SQL.
        /// </summary>
        public static ResultData<string> FetchNDTTestList(string caseno) {
            ResultData<string> result = new ResultData<string>();
            try
            {
                if (string.IsNullOrEmpty(caseno))
                {
                    throw new Exception("案件不存在");
                }
                string error = "";
                // The scalar subquery with = allows at most one NDT info row per case. More rows
                // make SQL Server reject the query, and the error text is returned.
                string sql = @" select a.code as task,a.ID from [CIV_RENTELIN_PROJECT_NDT_DETAIL] a
                                where (a.[ISSTANDARD]<>1 or a.[ISSTANDARD] is NULL) and a.[NDTID]= (select ID from [CIV_RENTELIN_PROJECT_NDT_INFO] where caseno='{0}')";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql,SqlText(caseno)), out error);
                if (dt != null)
                {
                    result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                    result.Success();
                    return result;
                }
                result.Exception(new Exception(error));
                return result;
            }
            catch(Exception ex){
                result.Exception(ex);
                return result;
            }
        }

         /// <summary>
         /// Sets ISSUPERVISORARRIVE on the case's NDT info row. The flag goes through SqlNumber, so
         /// only whole-number text keeps its value. Zero updated rows returns the database error.
         /// </summary>
         public static ResultWithoutData SetIsInsite(string caseno,string inInsite) {
             ResultWithoutData result = new ResultWithoutData();
            string error="";
            try
            {
                string sql = @"update [CIV_RENTELIN_PROJECT_NDT_INFO] set [ISSUPERVISORARRIVE]={0} where [CASENO] ='{1}'";
                if (DatabaseHelper.Instance.ExecuteNonQuery(string.Format(sql, SqlNumber(inInsite), SqlText(caseno)), out error) > 0)
                {
                    result.Success();
                    return result;
                }
                else
                {
                    result.Exception(new Exception(error));
                    return result;
                }

            }
            catch (Exception ex) {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// Returns the next test batch number for the case as text: the highest TESTBATCH over its
        /// weld records plus one, or 1 when there are none. For example, batches 1 and 2 give "3".
        /// TestNumberAdd moves stored batches forward by one per call.
        /// </summary>
        public static ResultData<string> GetTestNumber(string caseno) {
            ResultData<string> result = new ResultData<string>();
            try
            {
                if (string.IsNullOrEmpty(caseno))
                {
                    throw new Exception("案件不存在");
                }
                string error="";
                string sql = @" select isnull(max(TESTBATCH),0)+1 from CIV_RENTELIN_PROJECT_NDT_RECORD where WELDID in (select ID from CIV_RENTELIN_PROJECT_NDT_DETAIL where [NDTID] in (select ID from [CIV_RENTELIN_PROJECT_NDT_INFO] where caseno='{0}'))";
                string count = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(string.Format(sql, SqlText(caseno)),ref error));
                // Success is judged by the error text from ExecuteScalar, not by the returned
                // value.
                if(string.IsNullOrEmpty(error)){
                    result.DataList.Add(count);
                    result.Success();
                    return result;
                }
                result.Exception(new Exception(error));
                return result;
            }
            catch (Exception ex){
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// 获取综验检查记录
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="caseno"></param>
        /// <returns></returns>
        public static ResultData<string> FetchCompositeCheckRecord(string projectID, string caseno) {
            // Returns the failed acceptance items of the highest PICI batch as a JSON string.
            // state defaults to 未处理, and flag becomes '1' once a supervisor has answered. Unlike
            // the other fetches, an empty result is returned as an Exception carrying whatever
            // error text the query produced.
            ResultData<string> result = new ResultData<string>();
            try
            {
                if (string.IsNullOrEmpty(caseno))
                {
                    throw new Exception("caseno不存在！");
                }
                int PID = 0;
                if (int.TryParse(projectID, out PID) && PID > 0)
                {
                    string error = "";
                    string sql = @"select ID, ACCEPTANCE_ITEM as content,ACCEPTANCEDESC as des,isnull(SUPERMAN_OPINION,'未处理') as state,case when SUPERMAN is null then '0'
                                   else '1' end as flag,[FEEDBACK_TIME] as time 
                                   from CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK where projectID={0} and [CASENO]='{1}' and PARTICIPATINGOPINION='不合格'
                                   and PICI=(select max(PICI) from CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK where projectID={0} and [CASENO]='{1}')";
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, PID, SqlText(caseno)), out error);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        result.DataList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(dt));
                        result.Success();
                        return result;
                    }
                    result.Exception(new Exception(error));
                    return result;
                }
                result.Exception(new Exception("工程不存在"));
                return result;
            }
            catch
            (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
             
        }
        /// <summary>
        /// 检查caseno步骤名称是否存在反馈信息，存在则返回反馈内容，不存在则返回空
        /// </summary>
        /// <param name="caseno">案件编号</param>
        /// <param name="nodeName">案件业务名称</param>
        /// <returns></returns>
        public static ResultData<string> GetGCXLDContent(string caseno,string nodeName) {
            // Returns the content to be confirmed at a quantity sheet step. For 监理单位确认 it is the
            // CONS_CONTENT of the quantity row; for 建设单位二次确认 it is the newest FEEDBACKOPINION
            // saved for the case. Any other node name fails with 无确认内容.
            ResultData<string> result = new ResultData<string>();
            try
            {
                string error = "未知错误";
                if (string.IsNullOrEmpty(caseno))
                {
                    throw new Exception("caseno不存在！");
                }
                if (string.IsNullOrEmpty(nodeName))
                {
                    throw new Exception("nodeName不能为空！");
                }
                if (nodeName.Equals("监理单位确认"))
                {
                    // ExecuteScalar yields null when no row exists, and the method then adds an
                    // empty string. A DBNull column value passes the null check and
                    // Convert.ToString turns it into an empty string, so both cases still succeed.
                    object o = DatabaseHelper.Instance.ExecuteScalar("select top(1) CONS_CONTENT from [CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM] where [CaseNO]='" + SqlText(caseno) + "'");
                    if (o != null)
                    {
                        result.DataList.Add(Convert.ToString(o));
                    }
                    else
                    {
                        result.DataList.Add("");
                    }
                    result.Success();
                    return result;

                }
                else if (nodeName.Equals("建设单位二次确认"))
                {
                    object o = DatabaseHelper.Instance.ExecuteScalar("select top(1) FEEDBACKOPINION from CIV_RENTELIN_PROJECT_FEEDBACK_INFO where [CaseNO]='" + SqlText(caseno) + "' order by ID desc");
                    if (o != null)
                    {
                        result.DataList.Add(Convert.ToString(o));
                    }
                    else
                    {
                        result.DataList.Add("");
                    }
                    result.Success();
                    return result;
                }
                else
                {
                    error = "无确认内容";
                    result.Exception(new Exception(error));
                    return result;
                }

               
            }
            catch (Exception ex) {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal; it's becomes
        /// it''s. Null stays null, which string.Format renders as nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the text unchanged when it parses as a long, and an empty string otherwise; "42"
        /// stays "42" and "4.2" becomes "". The default parse also accepts surrounding spaces and a
        /// sign, so " -7 " is returned with its spaces.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? value : "";
        }

        /// <summary>
        /// Brackets each dot-separated part of a table name after trimming spaces and existing
        /// brackets and doubling any inner ]; "dbo. [T]" becomes "[dbo].[T]". Null stays null.
        /// </summary>
        private static string SqlName(string value)
        {
            if (value == null)
            {
                return null;
            }
            return string.Join(".", value.Split('.').Select(p => "[" + p.Trim().Trim('[', ']').Replace("]", "]]") + "]").ToArray());
        }

    }
}
