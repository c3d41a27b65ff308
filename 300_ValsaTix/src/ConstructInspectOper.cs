/*
 * Validates, stores and starts a construction supervisor's inspection tasks, and reads them back
 * by workflow case number. Insert and update first call JudgePlanTime, which checks the planned
 * acceptance time against a lead-time rule, a late-submission rule and the supervisor's other
 * tasks planned close in time; any message it returns stops the write. StartConstructInspect then
 * opens a workflow case, writes the case number onto an inspection row already stored under pb.ID,
 * and records the case in the case-flow table. The two getters load that row again by case number.
 * All SQL is built with string.Format, with text going through SqlText and integers through
 * SqlNumber, and errors come back through the statusCode and errMsg out values rather than as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using ValsaTix.Model;
using System.Data;
using System.Globalization;
using Robot;
using CityWorkFlow;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;

namespace ValsaTix
{
    /// <summary>
    /// Apart from the private default fields below, which no shown code reassigns, the class holds
    /// no state. Each public method catches its own exceptions.
    /// </summary>
    public class ConstructInspectOper
    {
        /// <summary>
        /// 发起任务时间合理性判断
        /// 在施工的工程监理上报验任务有以下约束：
        /// 1、发起时间的23点以前发起任务至少要提前4个小时。上报验的时候校验当前时间和填报时间的差值是否大于4个小时  【施工报验时限控制】节点数据约定
        /// 2、发起时间某天晚上23点之后任务的发起截止23点发起第二天的计划完成时间必须注意9点之后
        /// 3、一个监理在一天时间活动范围一般在5公里内，某报验任务的计划完成时间前后一个小时内活动范围必须在5公里内，如果该监理超过5公里活动范围，则会提醒用户。距离及时间阈值可调整，远距离提醒
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="planAcceptanceTime"></param>
        /// <returns></returns>

        public string JudgePlanTime(string projectID, string planAcceptanceTime)
        {
            // An empty result means every check passed. Any text is the reason for rejection,
            // including an exception message caught at the end, so callers treat a parse failure
            // the same way as a failed rule.
            string rmsg = "";
            try
            {
                // Convert.ToDateTime uses the current culture. An unparsable value throws, and its
                // message becomes the returned text.
                DateTime planAcceptanceTime1 = Convert.ToDateTime(planAcceptanceTime);
                float interval = minInterval;
                // Each threshold starts from its field default and is replaced by the data
                // dictionary value in the 施工报验时限控制 group when that node exists. float.Parse throws
                // on non-numeric text, which also rejects the task.
                DataDict node = WorkFlowSupport.getNodeFromDataDic("发起完成时间间隔", "施工报验时限控制");
                if (node != null)
                {
                    interval = float.Parse(node.NODEVALUE);
                }


                // This is the lead-time rule. For example, at 10:00 with a 4 hour interval the
                // earliest allowed plan is 14:00, so a plan of 13:30 compares below zero and is
                // rejected, while exactly 14:00 passes.
                if (DateTime.Compare(planAcceptanceTime1, DateTime.Now.AddHours(interval)) < 0)
                {
                    rmsg = "发起任务时间没有比计划完成时间提前" + interval+"小时";
                    return rmsg;
                }

                
                string latestTime1 = latestTime;
                 node = WorkFlowSupport.getNodeFromDataDic("发起时间点界限", "施工报验时限控制");
                if (node != null)
                {
                    latestTime1 = node.NODEVALUE;
                }

                string planLimitTime1 = planLimitTime;
                node = WorkFlowSupport.getNodeFromDataDic("隔天计划完成时间点界限", "施工报验时限控制");
                if (node != null)
                {
                    planLimitTime1 = node.NODEVALUE;
                }
        
                // Today's cutoff is the current date joined to the configured clock text, so that
                // text must be something Convert.ToDateTime can read, such as "17:00".
                string tmpTime = DateTime.Now.ToString("yyyy-MM-dd")+" "+latestTime1;
                // This is the late-submission rule. With the defaults, a call at 18:30 is past
                // 17:00, so the plan must be no earlier than 9:00 the next day. A plan of 8:30
                // then is rejected, and exactly 9:00 passes because only a strictly earlier plan
                // fails.
                if (DateTime.Compare(DateTime.Now, Convert.ToDateTime(tmpTime)) > 0)
                {
                    string tmpTime1 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")+" "+planLimitTime1;
                    if (DateTime.Compare(Convert.ToDateTime(tmpTime1), planAcceptanceTime1) > 0)
                    {
                        rmsg = "发起任务时间在" + latestTime1 + "之后，计划完成时间早于第二天的" + planLimitTime1;
                        return rmsg;
                    }
                }

                // interval1 is in hours and sets the window either side of the planned time for
                // the distance check. interval2 is the distance limit it is measured against.
                float interval1 = planInterval;
                node = WorkFlowSupport.getNodeFromDataDic("任务计划完成时间间隔", "施工报验时限控制");
                if (node != null)
                {
                    interval1 = float.Parse(node.NODEVALUE);
                }

                float interval2 = distanceLimit;
                node = WorkFlowSupport.getNodeFromDataDic("任务距离限制", "施工报验时限控制");
                if (node != null)
                {
                    interval2 = float.Parse(node.NODEVALUE);
                }

                // This subquery selects the open workflow cases whose handler is a crew member of
                // this project with UNIT 监理单位, meaning the supervisor's other in-progress tasks.
                // It links to inspection rows only through the CASENO that StartConstructInspect
                // writes, so tasks never started are not considered.
                string caseSql = @"select x.案件编号 from FLOWDOINGCASE x,CIV_RENTELIN_PROJECT_CREW y where x.承办人ID=
                                        y.USERID and y.PROJECTID={0} and y.UNIT='{1}'";

                caseSql = string.Format(caseSql, SqlNumber(projectID), "监理单位");
                // DATEDIFF(MI, a, b) gives b minus a in minutes. Both bounds are strict, so with
                // interval1 = 1 the window is -60 to 60 minutes exclusive, and a task exactly one
                // hour away is not included.
                string sql = @"select a.*,b.XMIN,b.YMIN,b.XMAX,b.YMAX from CIV_RENTELIN_PROJECT_INSPECTION_INFO a,CIV_RENTELIN_PROJECT_GEOM b where a.PROJECTID=
                                        b.PROJECTID and a.CASENO in ({0}) and (DATEDIFF(MI,a.PLANACCEPTANCETIME,'{1}')<{2} and 
                                        DATEDIFF(MI,a.PLANACCEPTANCETIME,'{1}')>{3})";
                // The hour interval is turned into minutes for the DATEDIFF bounds. For example,
                // 1.5 hours gives the bounds 90 and -90.
                sql = string.Format(sql,caseSql,SqlText(planAcceptanceTime),interval1*60,interval1*-60);
                DataTable dtOther= DatabaseHelper.Instance.ExecuteDataTable(sql);
                // When no task of the supervisor falls inside the time window, the distance check
                // is skipped and the time passes.
                if (dtOther != null && dtOther.Rows.Count > 0)
                {
                    // This loads this project's bounding box. Only the first returned row is used.
                    // If the project has no geometry row, no distance check is made.
                    sql = string.Format("select * from CIV_RENTELIN_PROJECT_GEOM where PROJECTID ={0}", SqlNumber(projectID));
                    DataTable dtShigong=DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if(dtShigong!=null&&dtShigong.Rows.Count>0)
                    {
                        double xmin = Convert.ToDouble(dtShigong.Rows[0]["XMIN"].ToString());
                        double ymin = Convert.ToDouble(dtShigong.Rows[0]["YMIN"].ToString());
                        double xmax = Convert.ToDouble(dtShigong.Rows[0]["XMAX"].ToString());
                        double ymax = Convert.ToDouble(dtShigong.Rows[0]["YMAX"].ToString());
                        // The project's position is taken as the centre of its box. For example,
                        // XMIN 100 and XMAX 300 give x1 = 200.
                        double x1 = (xmax + xmin) / 2;
                        double y1 = (ymax + ymin) / 2;
                        for(int i=0;i<dtOther.Rows.Count;i++)
                        {
                            // Rows of the same project never count. This also keeps the row being
                            // updated, which belongs to this project, from rejecting itself.
                            if (dtOther.Rows[i]["PROJECTID"].ToString() == projectID)
                                continue;
                            xmin = Convert.ToDouble(dtOther.Rows[i]["XMIN"].ToString());
                            ymin = Convert.ToDouble(dtOther.Rows[i]["YMIN"].ToString());
                            xmax = Convert.ToDouble(dtOther.Rows[i]["XMAX"].ToString());
                            ymax = Convert.ToDouble(dtOther.Rows[i]["YMAX"].ToString());
                            double x2 = (xmax + xmin) / 2;
                            double y2 = (ymax + ymin) / 2;
                            // This is the straight-line distance between box centres, in the
                            // geometry table's own coordinate units. For example, centres (0,0)
                            // and (3000,4000) are 5000 apart, which is not above the default 5000,
                            // so that pair passes. The first row beyond the limit ends the check.
                            if(Math.Sqrt((x2-x1)* (x2 - x1)+(y2 - y1)* (y2 - y1))>interval2)
                            {
                                rmsg = "该工程监理人员有其他报验任务与本次发起任务对应工程距离较远且计划完成时间间隔在" + interval1 + "小时之内";
                                return rmsg;                         
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Parse failures, database errors and missing columns all end up here, and the
                // message is returned as a rejection.
                rmsg = err.Message;
            }
            return rmsg;

        }

        /// <summary>
        /// StartConstructInspect passes this name both to look up the flow ID and to create the
        /// case.
        /// </summary>
        private string flowName = "施工报验";//工作流名称
        /// <summary>
        /// This value is in hours. It is the default lead time between now and the planned
        /// acceptance time, used when the dictionary has no node.
        /// </summary>
        private float minInterval = 4;//允许发起任务与计划完成时间的最小间隔
        /// <summary>
        /// This clock text is appended to today's date to form the cutoff after which the
        /// next-morning rule applies.
        /// </summary>
        private string latestTime = "17:00";//允许当天发起任务的最晚时间
        private string planLimitTime = "9:00";//次日计划完成时间界限
        /// <summary>
        /// This value is in hours either side of the planned time. Other supervisor tasks inside
        /// this window are checked for distance.
        /// </summary>
        private float planInterval = 1;//时间间隔小于本间隔后还有定位离本项目工程距离较远
        /// <summary>
        /// This is compared with the distance between box centres, in the geometry table's
        /// coordinate units.
        /// </summary>
        private float distanceLimit = 5000;//距离阈值

        /// <summary>
        /// The result is meant to go inside single quotes in SQL text. Doubling each quote keeps
        /// the value as one literal, so a'b becomes a''b. A null value becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// The value is trimmed, then parsed as a whole number with an optional sign in the
        /// invariant culture, and its canonical digits are returned, so " +007 " becomes "7".
        /// Empty, null, decimal or grouped input such as "1,000" throws FormatException, which each
        /// caller's catch turns into an error code.
        /// </summary>
        private static string SqlNumber(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            return long.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// 项目新增监理业务信息
        /// </summary>
        public int InsertConstructInspect(string userID, ConstructInspectInfo pb, out string statusCode, out string errMsg)
        {
            // On success the result is the new row ID. It is -1 on failure, or 0 when the identity
            // value is missing or not an integer.
            int result = 0;
            statusCode = "";
            errMsg = "";

            try
            {
                // The plan-time rules run before anything is written, so a rejected time leaves
                // the table unchanged.
                string msg=JudgePlanTime(pb.ProjectID, pb.PlanAcceptanceTime);
                if(!string.IsNullOrWhiteSpace(msg))
                {
                    statusCode = "EX21001";
                    errMsg = msg;
                    result = -1;
                    return result;
                }
                string strSql = @"insert into CIV_RENTELIN_PROJECT_INSPECTION_INFO (PROJECTID,
                                            LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,PROCESS,INSPECTLEVEL,
                                            CONTENTINFO,PLANACCEPTANCETIME,ATTACHMENT,LAUNCHUNITID,LAUNCHSOURCE,ADDRESS) values ({0},'{1}','{2}',{3},'{4}','{5}','{6}','{7}','{8}','{9}',{10},'{11}','{12}')";
                // LAUNCHUNITID is written only when present. A blank value would make SqlNumber
                // throw, so the second statement leaves that column out.
                if (!string.IsNullOrWhiteSpace(pb.LaunchUnitID))
                {
                    strSql = string.Format(strSql, SqlNumber(pb.ProjectID), SqlText(pb.LaunchUnit), SqlText(pb.LaunchMan), SqlNumber(pb.LaunchManID),
                      DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(pb.Process), SqlText(pb.InspectLevel), SqlText(pb.ContentInfo),
                      SqlText(pb.PlanAcceptanceTime), SqlText(pb.Attachment),SqlNumber(pb.LaunchUnitID),SqlText(pb.LaunchSource),SqlText(pb.Address));
                }
                else
                {
                    strSql = @"insert into CIV_RENTELIN_PROJECT_INSPECTION_INFO (PROJECTID,
                                            LAUNCHUNIT,LAUNCHMAN,LAUNCHMANID,LAUNCHTIME,PROCESS,INSPECTLEVEL,
                                            CONTENTINFO,PLANACCEPTANCETIME,ATTACHMENT,LAUNCHSOURCE,ADDRESS) values ({0},'{1}','{2}',{3},'{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}')";
                    strSql = string.Format(strSql, SqlNumber(pb.ProjectID), SqlText(pb.LaunchUnit), SqlText(pb.LaunchMan), SqlNumber(pb.LaunchManID),
                      DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(pb.Process), SqlText(pb.InspectLevel), SqlText(pb.ContentInfo),
                      SqlText(pb.PlanAcceptanceTime), SqlText(pb.Attachment),  SqlText(pb.LaunchSource), SqlText(pb.Address));
                }

                // The insert and the read of its new ID run as one batch, so the ID belongs to this insert.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql + ";\r\nselect isnull(SCOPE_IDENTITY(),0) as mid", out errMsg);
                if (dt == null || dt.Rows.Count == 0 || !string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX21000";
                    errMsg = "业务信息写入失败," + errMsg;
                    result = -1;
                    return result;
                }
                // TryParse leaves result at 0 when mid is not an integer. The isnull in the batch
                // also yields 0 when no identity was produced.
                int.TryParse(dt.Rows[0]["mid"].ToString(), out result);
            }
            catch (Exception ee)
            {
                result = -1;
                statusCode = "-EX100";
                errMsg = ee.Message;
            }
            return result;
        }

        /// <summary>
        /// 项目修改监理业务信息
        /// </summary>
        public int UpdateConstructInspect(string userID, ConstructInspectInfo pb, out string statusCode, out string errMsg)
        {
            // The result stays 1 unless validation, the update or an exception sets it to -1.
            int result = 1;
            statusCode = "";
            errMsg = "";

            try
            {
                // The same time rules as for an insert apply. Rows of this project, including this
                // row's old version, are skipped by the distance check.
                string msg = JudgePlanTime(pb.ProjectID, pb.PlanAcceptanceTime);
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    statusCode = "EX21001";
                    errMsg = msg;
                    result = -1;
                    return result;
                }

                // PROJECTID and LAUNCHUNIT are not in the SET list, so an update keeps them.
                // LAUNCHTIME is reset to the moment of the update.
                string strSql = @"update CIV_RENTELIN_PROJECT_INSPECTION_INFO set LAUNCHMAN='{0}',
                                LAUNCHMANID={1},LAUNCHTIME = '{2}',PROCESS = '{3}',INSPECTLEVEL = '{4}',CONTENTINFO='{5}',
                                PLANACCEPTANCETIME='{6}',ATTACHMENT='{7}',LAUNCHSOURCE='{8}',ADDRESS='{9}' where ID = {10}";
                strSql = string.Format(strSql,SqlText(pb.LaunchMan),SqlNumber(pb.LaunchManID),
                  DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(pb.Process), SqlText(pb.InspectLevel), SqlText(pb.ContentInfo),
                  SqlText(pb.PlanAcceptanceTime),SqlText(pb.Attachment),SqlText(pb.LaunchSource),SqlText(pb.Address),SqlNumber(pb.ID));
                
                // An ID matching no row affects 0 rows, which is not below zero, so such a call
                // still returns 1.
                if (DatabaseHelper.Instance.ExecuteNonQuery(strSql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                {
                    result = -1;
                    statusCode = "EX21000";
                    errMsg = "业务信息写入失败,错误:" + errMsg;
                    return result;
                }
            }
            catch (Exception ee)
            {
                result = -1;
                statusCode = "-EX100";
                errMsg = ee.Message;
            }
            return result;
        }

        /// <summary>
        /// 启动施工报验工作流
        /// </summary>
        /// <param name="userID">发办人ID</param>
        /// <param name="pb">报验通知标识</param>
        /// <param name="statusCode">异常代码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>案件编号</returns>
        public string StartConstructInspect(string userID, ConstructInspectInfo pb, out string statusCode,
            out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            string caseNo = "";

            try
            {
                // The checks run in this order, and each returns an empty case number with its own
                // status code before any workflow case is created.
                if (string.IsNullOrEmpty(userID))
                {
                    statusCode = "EX21001";
                    errMsg = "用户未登录或已退出";
                    return "";
                }

                if (string.IsNullOrWhiteSpace(pb.NextUserID))
                {
                    statusCode = "EX21003";
                    errMsg = "没有选择移交承办人";
                    return "";
                }

                var flowID = WorkFlowSupport.GetFlowIDByName(flowName);
                if (flowID < 1)
                {
                    statusCode = "EX21002";
                    errMsg = "错误的流程ID";
                    return "";
                }


                int userID1 = 0;
                // A non-numeric userID leaves userID1 at 0, and the case is still created under
                // that value.
                int.TryParse(userID,out userID1);
                //创建案卷
                caseNo = WorkFlowSupport.WFCreateNewCase(flowName, userID1, pb.NextUserID, "施工报验", pb.Option);


                if (string.IsNullOrEmpty(caseNo))
                {
                    statusCode = "EX21002";
                    errMsg = "创建工程开工工作流案卷失败";
                    return "";
                }
             
                //写入案件编号

                string strSql = @"update CIV_RENTELIN_PROJECT_INSPECTION_INFO set CASENO = '{0}' where ID = '{1}'";
                // pb.ID must be the ID of a row already written by InsertConstructInspect. Only
                // after this update can JudgePlanTime's case subquery see the task.
                strSql = string.Format(strSql, SqlText(caseNo), SqlNumber(pb.ID));

                // If this update or the case-flow insert below fails, an empty string is returned.
                // Nothing in this method removes the case that WFCreateNewCase already created.
                if (DatabaseHelper.Instance.ExecuteNonQuery(strSql, out errMsg) < 0 || !string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "EX21000";
                    errMsg = "业务信息写入失败," + errMsg;
                    return "";
                }

                string strSql1 = @"insert into CIV_RENTELIN_PROJECT_CASEFLOW (ProjectID,CaseNO,CreateTime,FinishFlag,EXIST) values (
                                                     {0},'{1}','{2}',{3},{4})";
                // This records the new case for the project with FinishFlag 0 and EXIST 1.
                strSql1 = string.Format(strSql1, SqlNumber(pb.ProjectID), SqlText(caseNo), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), 0, 1);
                if (DatabaseHelper.Instance.ExecuteNonQuery(strSql1, out errMsg) < 0 || errMsg != "")
                {
                    statusCode = "EX21006";
                    errMsg = "插入工作流辅助表失败" + errMsg;
                    return "";
                }

               //发送消息通知
                try
                {
                    // The caller's message objects are stamped with the new case number before
                    // sending, so they are changed in place.
                    if (pb.FlowMessages != null && pb.FlowMessages.Count > 0)
                    {
                       
                        ProjectMessageOper bll = new ProjectMessageOper();
                        List < ProjectMessageInfo > _MassageCollof = new List <ProjectMessageInfo >();
                        foreach (ProjectMessageInfo _msgInfo in pb.FlowMessages)
                        {
                            _msgInfo.CASENO = caseNo;
            
                            _MassageCollof.Add(_msgInfo);

                        }

                        // SendMultiMessage writes its own statusCode and errMsg. A message failure
                        // can therefore leave those set while the case number is still returned.
                        // Callers should judge success by a non-empty return.
                        bll.SendMultiMessage(_MassageCollof, out statusCode, out errMsg);
                     
                    }
                 
                }
                catch
                {
                }
            }
            catch (Exception e)
            {
                statusCode = "EX21007";
                errMsg = e.Message;
                return "";
            }

            return caseNo;
        }
        public ConstructInspectInfo GetReportConstructInspect(string CaseNO, out string statusCode, out string errMsg)
        {
            // The model is never null. On any failure it comes back with default fields, and
            // statusCode tells the caller why.
            ConstructInspectInfo model = new ConstructInspectInfo();
            statusCode = "";
            errMsg = "";

            try
            {
                string strSql = string.Format(@"select a.*,b.PROJECTNAME,b.EASCODE from CIV_RENTELIN_PROJECT_INSPECTION_INFO a,CIV_RENTELIN_PROJECT_MAIN b where a.PROJECTID=b.ID and a. CASENO='{0}'", SqlText(CaseNO));

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
                // An empty result with no error passes this check. Rows[0] then throws, and the
                // catch reports -EX100.
                if (dt == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return model;
                }
                // Only the first row is read if several inspection rows share the case number.
                // Convert.ToInt32 throws on a null ID.
                model.ID = Convert.ToInt32(dt.Rows[0]["ID"].ToString());
                model.ProjectName = dt.Rows[0]["PROJECTNAME"].ToString();
                model.EasCode = dt.Rows[0]["EASCODE"].ToString();
                model.ProjectID = dt.Rows[0]["PROJECTID"].ToString();
                 model.Process = dt.Rows[0]["PROCESS"].ToString();
                model.InspectLevel = dt.Rows[0]["INSPECTLEVEL"].ToString();
                model.ContentInfo = dt.Rows[0]["CONTENTINFO"].ToString();
                model.PlanAcceptanceTime = dt.Rows[0]["PLANACCEPTANCETIME"].ToString();
                model.Attachment = dt.Rows[0]["ATTACHMENT"].ToString();
                model.Address = dt.Rows[0]["ADDRESS"].ToString();
            }
            catch (Exception ee)
            {
                statusCode = "-EX100";
                errMsg = ee.Message;
            }
            return model;
        }
        /// <summary>
        /// 获取施工报验所有信息
        /// </summary>
        /// <param name="CaseNO">案件编号</param>
        /// <param name="statusCode">错误编码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public ConstructInspectDetailInfo GetConstructInspectDetail(string CaseNO, out string statusCode, out string errMsg)
        {
            // The same lookup as GetReportConstructInspect, plus launch details, arrival and pass
            // flags, and the feedback list.
            ConstructInspectDetailInfo model = new ConstructInspectDetailInfo();
            statusCode = "";
            errMsg = "";

            try
            {
                string strSql = string.Format(@"select a.*,b.PROJECTNAME,b.EASCODE from CIV_RENTELIN_PROJECT_INSPECTION_INFO a,CIV_RENTELIN_PROJECT_MAIN b where a.PROJECTID=b.ID and a. CASENO='{0}'", SqlText(CaseNO));

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);

                if (dt == null || errMsg != "")
                {
                    statusCode = "EX310002";
                    errMsg = "查询数据失败:" + errMsg;
                    return model;
                }
                model.ID = Convert.ToInt32(dt.Rows[0]["ID"].ToString());
                model.ProjectName = dt.Rows[0]["PROJECTNAME"].ToString();
                model.EasCode = dt.Rows[0]["EASCODE"].ToString();
                model.ProjectID = dt.Rows[0]["PROJECTID"].ToString();
                model.Process = dt.Rows[0]["PROCESS"].ToString();
                model.InspectLevel = dt.Rows[0]["INSPECTLEVEL"].ToString();
                model.ContentInfo = dt.Rows[0]["CONTENTINFO"].ToString();
                model.PlanAcceptanceTime = dt.Rows[0]["PLANACCEPTANCETIME"].ToString();
                model.Attachment = dt.Rows[0]["ATTACHMENT"].ToString();
                model.LaunchUnit = dt.Rows[0]["LAUNCHUNIT"].ToString();
                model.LaunchMan=dt.Rows[0]["LAUNCHMAN"].ToString();
                model.LaunchTime=dt.Rows[0]["LAUNCHTIME"].ToString();
                model.IsSupervisorArrive=dt.Rows[0]["ISSUPERVISORARRIVE"].ToString();
                model.IsLeaderArrive=dt.Rows[0]["ISLEADERARRIVE"].ToString();
                model.IsQualified=dt.Rows[0]["ISQUALIFIED"].ToString();
                model.Address = dt.Rows[0]["ADDRESS"].ToString();
                //获取回馈信息
                strSql = string.Format(@"select * from CIV_RENTELIN_PROJECT_FEEDBACK_INFO where EXIST=1 and CASENO='{0}' order by FEEDBACKTIME", SqlText(CaseNO));
                // Only feedback rows with EXIST = 1 are read, oldest FEEDBACKTIME first. If this
                // query fails, the list stays empty and statusCode stays empty, while any text the
                // helper placed in errMsg is returned with the model.
                dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        ProjectFeedBackInfo _model = new ProjectFeedBackInfo();
                        _model.UserName = dt.Rows[j]["UserName"].ToString();
                        _model.FEEDBACKTIME = dt.Rows[j]["FEEDBACKTIME"].ToString();
                        _model.IMAGE = dt.Rows[j]["IMAGE"].ToString();
                        _model.RECORD = dt.Rows[j]["RECORD"].ToString();
                        _model.DESCRIPTION = dt.Rows[j]["DESCRIPTION"].ToString();
                        _model.RESULT = dt.Rows[j]["RESULT"].ToString();
                        _model.FEEDBACKOPINION = dt.Rows[j]["FEEDBACKOPINION"].ToString();
                        _model.POSITION = dt.Rows[j]["POSITION"].ToString();

                        // Entries are appended in query order, so the list keeps the time order
                        // set by the ORDER BY.
                        model.FeedBackList.Add(_model);
                    }


                }


            }
            catch (Exception ee)
            {
                // Any exception, including one from the first Rows[0] read on an empty result,
                // returns the model as far as it was filled, with -EX100.
                statusCode = "-EX100";
                errMsg = ee.Message;
            }
            return model;
        }
    }

}
