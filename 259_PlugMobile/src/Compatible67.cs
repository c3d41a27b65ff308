/*
 * Serves a mobile client for patrol and inspection work, covering workflow flow types, event
 * reporting, messages, patrol plans, check records, leak reports, login and logout, and position
 * reports. Each instance owns a PhoneDBOper helper, and some methods also query
 * DatabaseHelper.PatrolDBInstance directly. Instance builds a new object on every read, so callers
 * share only the databases, never helper state. ReportEvent must run its steps in order: create
 * the case, read its step and activity IDs, store details and pictures, finish the first step,
 * then hand over; any failure before handover deletes the new case. Most methods swallow
 * exceptions and return null, false or a message string instead.
 */
using DatabaseDAL;
using MelveTec.EgovInterface;
using MelveTec.EgovInterface.Runtime;
using MelveTec.Membership;
using MelveTec.Security;
using MelveTec.WFServices;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Peldavia_MapGISCitySvr_Mobile;


using FlowTypeModel = SyraTix.Entity.FlowTypeModel;
namespace Plug.Mobile
{
    /// <summary>
    /// 6.7手机接口兼容
    /// </summary>
    class Compatible67
    {
        /// <summary>
        /// Owned per instance, and since Instance never caches, each caller gets its own helper.
        /// </summary>
        PhoneDBOper PhoneDBHelper = new PhoneDBOper();

        /// <summary>
        /// 返回实例
        /// </summary>
        public static Compatible67 Instance
        {
            // Every access constructs a fresh object; nothing is kept between calls.
            get { return new Compatible67(); }
        }


        /// <summary>
        /// 获取用户创建的自助数据采集流程类型名
        /// </summary>
        /// <param name="userID">用户ID</param>
        public List<FlowTypeModel> GetUserCanCreateCaseFlow(int userID)
        {
            // Any exception, from the flow manager or from a per-flow query, is swallowed and
            // control falls through to return null.
            try
            {
                // The first table of the result is read positionally below, with the flow ID in
                // column 0 and the flow name in column 1.
                DataSet ds = FlowManage.GetFlowNameIDCollection(FlowManage.GetUserCanCreateCaseFlow(Convert.ToInt64(userID)));
                if (ds != null)
                {
                    // The flat table gets one row per flow and event word; a flow with no words
                    // gets one row with an empty description. Example: flow 5 with words A and B
                    // gives two rows, and flow 7 with none gives one row with "".
                    DataTable dt = new DataTable();
                    dt.TableName = "BackDs";
                    dt.Columns.Add("FLOWID");
                    dt.Columns.Add("FLOWNAME");
                    dt.Columns.Add("DESCRIPTION");
                    DataRow newRow = null;
                    //查询每种流程类型下的事件类型
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataSet ds1 = new DataSet();
                        // Runs one query per flow, so the number of database round trips grows
                        // with the number of flows the user may create.
                        string strSql = "SELECT WORDDETAIL FROM EVENTWORDS WHERE FLOWID = " + ds.Tables[0].Rows[i][0].ToString();
                        ds1 = PhoneDBHelper.GetQueryResult(strSql);
                        if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                        {
                            for (int k = 0; k < ds1.Tables[0].Rows.Count; k++)
                            {
                                newRow = dt.NewRow();
                                newRow["FLOWID"] = ds.Tables[0].Rows[i][0].ToString();
                                newRow["FLOWNAME"] = ds.Tables[0].Rows[i][1].ToString();
                                newRow["DESCRIPTION"] = ds1.Tables[0].Rows[k][0].ToString();
                                dt.Rows.Add(newRow);
                            }
                        }
                        else
                        {
                            newRow = dt.NewRow();
                            newRow["FLOWID"] = ds.Tables[0].Rows[i][0].ToString();
                            newRow["FLOWNAME"] = ds.Tables[0].Rows[i][1].ToString();
                            newRow["DESCRIPTION"] = "";
                            dt.Rows.Add(newRow);
                        }
                    }//for

                    // Regroups the flat rows by FLOWID: the first row for a key builds the model
                    // from that row, and each later row only appends its DESCRIPTION to that
                    // model's Descriptions.
                    var dic = new Dictionary<string, FlowTypeModel>();
                    foreach (DataRow row in dt.Rows)
                    {
                        var key = row["FLOWID"].ToString();

                        if (!dic.ContainsKey(key))
                        {
                            dic.Add(key, new FlowTypeModel(row));
                        }
                        else
                        {
                            dic[key].Descriptions.Add(row["DESCRIPTION"] as String);
                        }
                    }
                    return dic.Values.ToList();
                }
            }
            catch
            { }
            // Reached when the flow set is null or an exception was caught.
            return null;
        }


        /// <summary>
        /// 事件上报
        /// </summary>
        /// <param name="userID">上报人ID</param>
        /// <param name="FlowID">流程ID</param>
        /// <param name="caseName">案卷名称</param>
        /// <param name="eventDetail">事件详细信息</param>
        /// <param name="eventSituation">案件经过情况描述</param>
        public string ReportEvent(int userID, int FlowID, string caseName, EventDetail eventDetail, string eventSituation)
        {
            try
            {
                // Created up front, but used only at the handover step near the end.
                WorkFlowEngine wfEngine = new WorkFlowEngine();
                // The case number returned here keys every later step, and it is what each
                // rollback through DeleteNewCase removes.
                string caseNo = WFCaseDrivers.CreateNewCase(userID, FlowID, null, caseName, "正常", "").CaseNo;
                WFCaseDrivers wfcaseDriver = new WFCaseDrivers();
                string id0 = string.Empty, actId = string.Empty;
                // ID0 and the activity ID are both needed later, ID0 to finish the first step and
                // the activity to find the next activities; if either is empty the case is
                // dropped.
                DataSet casedt = PhoneDBHelper.GetCaseInfoByCaseNo(caseNo);
                if (casedt != null && casedt.Tables.Count > 0 && casedt.Tables[0].Rows.Count > 0)
                {
                    id0 = casedt.Tables[0].Rows[0]["ID0"].ToString();
                    actId = casedt.Tables[0].Rows[0]["活动ID"].ToString();
                    if (id0.Length <= 0 || actId.Length <= 0)
                    {
                        wfcaseDriver.DeleteNewCase(caseNo);
                        return "没有活动节点";
                    }
                }
                else
                {
                    wfcaseDriver.DeleteNewCase(caseNo);
                    return "没有查询到案件信息";
                }
                // The account name is resolved from the user ID so the event record stores both.
                string account = MemberQuery.GetUserNameByUserID(userID);
                if (!PhoneDBHelper.ReportEvent(userID, caseNo, account, eventDetail.roadname, eventDetail.eventcontent, eventDetail.position, eventDetail.pipeID0, eventDetail.tableName))
                {
                    wfcaseDriver.DeleteNewCase(caseNo);
                    return "插入事件详细信息失败";
                }

                // Builds the folder from the GetConfigDic result and the case number, so each
                // case's first pictures land in their own folder.
                string uploadPatah = new MobileService().GetConfigDic() + "/gis/UploadFiles/" + caseNo + "FirstPics/";
                byte[][] firstpics = eventDetail.firstPics;
                // With no pictures this step is skipped entirely and the report still proceeds.
                if (firstpics != null && firstpics.Length > 0)
                {
                    string message = PhoneDBHelper.AddEventMedia(firstpics, uploadPatah, caseNo, 1);
                    // A null or empty message from AddEventMedia counts as failure, and from here
                    // on rollback removes both the workflow case and the phone-side case record.
                    if (string.IsNullOrEmpty(message) == true)
                    {
                        wfcaseDriver.DeleteNewCase(caseNo);
                        PhoneDBHelper.deleteNewCase(caseNo);
                        return "添加多媒体失败";
                    }
                }

                //事件移交
                try
                {
                    HandoverInfo info = new HandoverInfo();
                    info.CurrentUserID = userID;
                    info.HandDirection = 1;
                    info.Opinion = eventSituation;
                    // Throws if id0 is not numeric; the inner catch below then reports a handover
                    // exception.
                    info.StepID0 = Convert.ToInt32(id0);
                    //首步骤完成
                    try
                    {
                        // The first step must be marked finished, using the first event code of
                        // the activity, before HandoverThisStep can move the case on.
                        long firstEventID = FlowManage.GetFirstEventCodeByActiveID(Convert.ToInt32(actId));
                        SysObjects.workflow.SetThisStepFinish(Convert.ToInt32(id0), firstEventID);
                    }
                    catch
                    {
                        wfcaseDriver.DeleteNewCase(caseNo);
                        PhoneDBHelper.deleteNewCase(caseNo);
                        return "设置首步骤完成失败";
                    }
                    //移交下一步
                    string handResult = string.Empty;
                    // Recipients start with the user's chargers, with zero entries dropped.
                    int[] arrID = MemberQuery.GetChargerByUserID(userID);
                    List<int> userArray = new List<int>();
                    for (int i = 0; i < arrID.Length; i++)
                    {
                        if (arrID[i] != 0)
                            userArray.Add(arrID[i]);
                    }

                    //从数据库里查询上配的Users
                    string result = string.Empty;
                    // DefaultHandOverTo holds a comma-separated list of user IDs configured for
                    // this patrolman.
                    string sql = "SELECT DefaultHandOverTo FROM PATROLMEN WHERE PATROLMANID=" + userID;
                    DataSet ds = PhoneDBHelper.GetQueryResult(sql);
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        result = ds.Tables[0].Rows[0][0].ToString();
                    }
                    // Parsed only when a comma appears after position 0, and the loop stops before
                    // the last element, so text after the final comma is ignored. Example:
                    // "12,15," adds 12 and 15; "12,15" adds only 12; "12" adds nothing. Duplicates
                    // of charger IDs are skipped, and a non-numeric entry throws into the handover
                    // catch.
                    if (result.IndexOf(',') > 0)
                    {
                        string[] strArray = result.Split(',');
                        for (int i = 0; i < strArray.Length - 1; i++)
                        {
                            if (!userArray.Contains(Convert.ToInt32(strArray[i])))
                            {
                                userArray.Add(Convert.ToInt32(strArray[i]));
                            }
                        }
                    }
                    //所有应该移交的人
                    int[] userArray1 = userArray.ToArray();
                    if (userArray1.Length > 0)
                    {
                        // Every recipient is paired with every next activity, filled in order by
                        // k: 2 users and 3 next nodes give 6 pairs.
                        MwFlowNode[] arrNode = FlowManage.GetNextActives(Convert.ToInt64(actId));
                        ActivityAndUserPolymer[] users = new ActivityAndUserPolymer[userArray1.Length * arrNode.Length];
                        int k = 0;
                        for (int i = 0; i < userArray1.Length; i++)
                        {
                            for (int j = 0; j < arrNode.Length; j++)
                            {
                                ActivityAndUserPolymer unp = new ActivityAndUserPolymer(Convert.ToInt32(arrNode[j].ID), userArray1[i]);
                                users[k] = unp;
                                k++;
                            }
                        }
                        handResult = wfEngine.HandoverThisStep(info, users);
                    }
                    else
                    {
                        // With no recipients the engine chooses them; a failure here returns a
                        // message but leaves the created case in place.
                        try
                        {
                            handResult = wfEngine.HandoverThisStepAuto(info);
                        }
                        catch
                        {
                            return "事件移交失败";
                        }
                    }
                    // An empty handover result means success; any other text from the engine is
                    // passed back to the caller as is.
                    if (string.IsNullOrEmpty(handResult) == true)
                    {
                        return "事件上报成功";
                    }
                    else
                    {
                        return handResult;
                    }
                }
                catch
                {
                    // Catches failures in the handover block; unlike the earlier steps, the case
                    // is not deleted here.
                    return "事件移交发生异常";
                }
            }
            catch
            {
                // Catches failures before handover, such as case creation, media upload or the
                // user-name lookup.
                return "事件移交发生异常";
            }
        }


        /// <summary>
        /// 获取短消息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataSet GetShortMessage(int userID)
        {
            try
            {
                // The select runs before the update, so the returned set holds only messages not
                // fetched before, and the update then marks every message for this user as
                // fetched.
                DataSet ds = DatabaseHelper.PatrolDBInstance.ExcuteDataSet("select MSG_DETAIL,MSG_TIME from PATROLSHORTMESSAGE where PATROLERID = " + userID + " and ISGET = 0");
                DatabaseHelper.PatrolDBInstance.ExecuteNonQuery("UPDATE PATROLSHORTMESSAGE SET ISGET = 1 WHERE PATROLERID = " + userID);
                return ds;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 获取巡检计划
        /// </summary>
        public DataSet GetPatrolPlan(int userID)
        {
            // Passes the user ID to the helper as a string.
            return PhoneDBHelper.GetPatrolPlan(userID.ToString());
        }


        /// <summary>
        /// 在巡检计划时间段内反馈巡检计划
        /// </summary>
        /// <param name="planID">巡检计划计划编号</param>
        /// <param name="userID">用户ID</param>
        /// <param name="starTime">计划开始时间</param>
        /// <param name="endTime">计划结束时间</param>
        public bool FedBackPatrolPoint(string planID, string userID, string starTime, string endTime)
        {
            // starTime and endTime are expected as "HH:mm" and are joined with today's date plus
            // ":00" seconds. Example: "08:30" and "17:00" accept feedback only from 08:30:00 to
            // 17:00:00 today, both ends included. A window whose start is later than its end never
            // matches, and a time that cannot be parsed throws here, outside the try.
            DateTime firstTime = DateTime.Today;
            DateTime firstdateTime = Convert.ToDateTime(firstTime.ToShortDateString() + " " + starTime + ":00");
            DateTime lastTime = DateTime.Today;
            DateTime lastdateTime = Convert.ToDateTime(lastTime.ToShortDateString() + " " + endTime + ":00");
            if (DateTime.Now >= firstdateTime && DateTime.Now <= lastdateTime)
            {
                try
                {
                    // Reached only inside the window; outside it the method returns false without
                    // touching the database.
                    return PhoneDBHelper.FedBackPoint(planID, userID);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 插入慢查开始、结束时间
        /// </summary>
        public string SlowCheck(string userID, string startTime, string endTime)
        {
            // SqlText doubles each single quote and turns null into an empty string before the
            // values are put inside quotes.
            string sql = "INSERT INTO SlowCheckInfo VALUES('" + SqlText(userID) + "','" + SqlText(startTime) + "','" + SqlText(endTime) + "')";

            if (PhoneDBHelper.GetOpeResult(sql) > 0)
                return "上传慢查时间段成功";
            else
                return "插入慢查记录失败";
        }


        /// <summary>
        /// 界标各类查结果添加到数据库中
        /// </summary>
        public string UploadFastSlowCheckInfo(List<FastSlowCheckInfo> infoes)
        {
            // All inserts are joined into one semicolon-separated batch sent in a single call, and
            // success means the helper reports more than zero affected rows.
            StringBuilder sb = new StringBuilder();
            foreach (var item in infoes)
            {
                // CircleNo goes in unquoted as a number, while the other three fields are
                // converted to text and quoted.
                sb.AppendFormat("INSERT INTO FastSlowRecords VALUES({0},'{1}','{2}','{3}');", item.CircleNo, SqlText(Convert.ToString(item.Axis)), SqlText(Convert.ToString(item.StartTime)), SqlText(Convert.ToString(item.Checker)));
            }
            if (PhoneDBHelper.GetOpeResult(sb.ToString()) > 0)
                return "成功";
            else
                return "失败";
        }


        /// <summary>
        /// 上传管道警示牌泄漏的站点信息
        /// </summary>
        /// <param name="info">待保存的信息</param>
        public string UploadPipeLeakInfo(string info)
        {
            // info is a raw values list; because of the short circuit, a list rejected by
            // IsSafeValueList never reaches the database.
            if (PhoneDBOper.IsSafeValueList(info) && PhoneDBHelper.GetOpeResult("INSERT INTO PipeLeak VALUES(" + info + ")") > 0)
                return "成功";
            else
                return "失败";
        }


        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="thisUserId">登录用户标识</param>
        public void UserLogin(int thisUserId)
        {
            // The login is recorded before FinishError runs.
            PhoneDBHelper.LogIn(thisUserId);
            //01 - 手机登录错误
            PhoneDBHelper.FinishError(thisUserId.ToString());
        }


        /// <summary>
        /// 保存实时位置
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="position"></param>
        public ErrorMsg ReportPosition(int userID, string position)
        {
            try
            {
                short result = 0;
                // The using block disposes the connection even when the inner catch swallows an
                // error; in that case result stays 0 and TwoError is returned.
                using (SqlConnection conn = DatabaseHelper.PatrolDBInstance.DefaultConnection as SqlConnection)
                {
                    try
                    {
                        conn.Open();
                        SqlCommand insertQCommand = new SqlCommand("PATROL_PHONE_REPORTPOSITION", conn);
                        insertQCommand.CommandType = CommandType.StoredProcedure;

                        SqlParameter updateUserInfo = new SqlParameter("@USERID", SqlDbType.Int);
                        updateUserInfo.Value = userID;
                        insertQCommand.Parameters.Add(updateUserInfo);

                        // Declared as varchar(50) for the stored procedure.
                        SqlParameter pswOld = new SqlParameter("@POSITION", SqlDbType.VarChar, 50);
                        pswOld.Value = position;
                        insertQCommand.Parameters.Add(pswOld);

                        // The affected-row count is cast to short; a count of 0 or -1 leads to
                        // TwoError.
                        result = (short)insertQCommand.ExecuteNonQuery();
                        conn.Close();
                    }
                    catch
                    { }
                }
                if (result > 0)
                    return ErrorMsg.OneError;
                else
                    return ErrorMsg.TwoError;
            }
            catch
            {
                // Reached only for failures outside the inner try, such as getting the connection.
                return ErrorMsg.ThreeError;
            }
        }


        /// <summary>
        /// 用户登出
        /// </summary>
        /// <param name="userID">登出用户标识</param>
        public void UserLogOut(int userID)
        {
            try
            {
                // Runtime logout runs first, then the phone-side record, then StartError; an
                // exception stops the remaining steps without any report.
                MemberRuntime.UserLogOut(userID, null);
                PhoneDBHelper.LogOut(userID);
                //启动登录判断
                PhoneDBHelper.StartError(userID.ToString());
            }
            catch
            { }
        }


        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Example: O'Brien becomes O''Brien, and null becomes an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }
    }
}
