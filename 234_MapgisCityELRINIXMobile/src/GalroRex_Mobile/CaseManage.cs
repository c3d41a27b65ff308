/*
 * Serves a repair worker's to-do list of work orders that sit in the '工单维修' workflow activity and
 * moves each order through its feedback states. The read methods join the order list, its feedback
 * row, the workflow doing-case, node and control tables, and the order-to-case link, filtered by
 * the handler ID. The write methods update 处理状态 and a time column in CIV_GD_WX_FEEDBACK.
 * ReportArrive and CaseHandOver then call Report to append a row to CIV_GD_WX_REPORT, and
 * ReportProcess only calls Report. Every SQL statement is built with string.Format, and each value
 * first passes through SqlNumber or SqlText.
 */
#region using
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using DatabaseDAL;
using CityWorkFlow.Module;
#endregion
using MapgisCity_BRITENIX_GL_Mobile;
using CaseItem = MapgisCity_BRITENIX_GL_Mobile.CaseItem;
using EventType = MapgisCity_BRITENIX_GL_Mobile.EventType;
using MsgCountItem = MapgisCity_BRITENIX_GL_Mobile.MsgCountItem;
using ReportItem = MapgisCity_ELRINIX_Mobile.ReportItem;
using EventItem = MapgisCity_ELRINIX_Mobile.EventItem;

namespace GalroRex_Mobile {
    /// <summary>
    /// 案件管理
    /// </summary>
    public class CaseManage {
        #region 待办页面
        /// <summary>
        /// Counts the user's orders whose feedback state is '未接受' and collects their CaseIDs.
        /// caseIDs is assigned before any return, so callers always get a list, which is empty when
        /// the user ID is blank or the query fails.
        /// </summary>
        public static int GetWXCaseListNum(string UserID, out List<string> caseIDs) {
            caseIDs = new List<string>();
            if (string.IsNullOrWhiteSpace(UserID))
                return 0;
            // Although feedback is left-joined, the 处理状态 = '未接受' test drops orders that have no
            // feedback row, because a NULL state never equals the literal. A user ID that is not
            // an integer becomes NULL, so '承办人ID = NULL' matches nothing and the count is 0.
            string sql = string.Format(@"
                select main.工单编号,main.CaseID, feedBack.处理状态
                    from CIV_GD_WX_CASELIST main left join CIV_GD_WX_FEEDBACK feedBack on main.CaseID = feedBack.CaseID  
                    , FLOWDOINGCASE doing
                    , FLOWNODE node
                    , FLOWCTRLTBL caseInfo
                    , CIV_GD_WX_CASE_FLOW caseJoin
                where doing.活动ID = node.活动ID
                    and doing.活动名称 = '工单维修'
                    and doing.流程ID = caseInfo.流程ID
                    and caseJoin.CaseID = main.CaseID
                    and caseJoin.CaseNO = doing.案件编号
                    and main.EXIST = 1
                    and doing.承办人ID = {0}
                    and 处理状态 = '未接受'", SqlNumber(UserID));
            string outError;
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out outError);
            // An error message or a null table gives 0 and an empty list, even if some rows were
            // read.
            if (!string.IsNullOrEmpty(outError) || dt == null)
                return 0;
            for (int i = 0; i < dt.Rows.Count; i++) {
                caseIDs.Add(dt.Rows[i]["CaseID"].ToString());
            }
            // The returned count always equals caseIDs.Count.
            return dt.Rows.Count;



        }

        /// <summary>
        /// Returns every order of the user in the repair activity, newest 承办时间 first, whatever its
        /// feedback state. A blank user ID returns ResultCode 0 with a message and a null
        /// resultContent.
        /// </summary>
        public static Result<CaseItem> GetWXCaseList(string UserID) {
            Result<CaseItem> result = new Result<CaseItem>();

            if (string.IsNullOrWhiteSpace(UserID)) {
                result.ResultMessage = "未传入用户ID";
                return result;
            }

            // LANDFLOWGLOB is joined to itself through PRESTEP, so 承办意见 comes from the step before
            // the current one. The left join keeps orders that have no previous step, and their
            // Opinion is then empty.
            string sql = string.Format(@"
                select 
                    main.工单编号,main.CaseID, main.EVENTSOURCE, main.EVENTID, main.CASENO, main.信息编号, main.接报时间, main.处理级别
                    , main.反映人, main.联系电话, main.手机, main.客户号, main.Email, main.反映单位, main.反映类别, main.反映内容, main.反映来源
                    , main.反映形式, main.反映区域, main.表位状态, main.发生时间, main.预约时间, main.受理单位, main.发生地址, main.受理备注
                    , main.登录员, main.登录站点, main.坐标, main.图片, main.录音
                    , feedBack.处理状态, feedBack.阅单时间
                    , doing.ID0, doing.案件编号, doing.案件名称, doing.流程名称, doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人
                    , doing.承办人ID, landPre.承办意见, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID
                from CIV_GD_WX_CASELIST main left join CIV_GD_WX_FEEDBACK feedBack on main.CaseID = feedBack.CaseID            
                    , FLOWDOINGCASE doing
                    , FLOWNODE node
                    , FLOWCTRLTBL caseInfo
                    , LANDFLOWGLOB landNow left join LANDFLOWGLOB landPre on landNow.PRESTEP = landPre.ID0
                    , CIV_GD_WX_CASE_FLOW caseJoin
                where landNow.ID0 = doing.ID0
                    and doing.活动ID = node.活动ID
                    and doing.活动名称 = '工单维修'
                    and doing.流程ID = caseInfo.流程ID
                    and caseJoin.CaseID = main.CaseID
                    and caseJoin.CaseNO = doing.案件编号
                    and main.EXIST = 1
                    and doing.承办人ID = {0}
                order by doing.承办时间 desc", SqlNumber(UserID));

            string errMsg;
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errMsg);
            // On a query error, ResultCode stays at the constructor's 0, not -1. A null errMsg
            // also counts as an error here, because it is compared with "" directly.
            if (dt == null || errMsg != "") {
                result.ResultMessage = errMsg;
                return result;
            }

            // 数据转换
            List<CaseItem> items = new List<CaseItem>();
            for (int i = 0; i < dt.Rows.Count; i++) {
                CaseItem item = new CaseItem();
                // 工作流基本信息
                item.ID0 = dt.Rows[i]["ID0"].ToString();
                // CaseNO is read from the order list's CASENO column and not from the workflow's
                // 案件编号, although the join makes the two equal.
                item.CaseNO = dt.Rows[i]["CASENO"].ToString();
                item.UserID = dt.Rows[i]["承办人ID"].ToString();
                item.UserName = dt.Rows[i]["承办人"].ToString();

                // 上一步的信息
                item.ActiveID = dt.Rows[i]["活动ID"].ToString();
                item.ActiveName = dt.Rows[i]["活动名称"].ToString();
                item.Opinion = dt.Rows[i]["承办意见"].ToString();
                item.Direction = dt.Rows[i]["移交方向"].ToString();

                // 工单信息
                item.CaseCode = dt.Rows[i]["工单编号"].ToString();
                item.CaseID = dt.Rows[i]["CaseID"].ToString();
                item.CID = dt.Rows[i]["客户号"].ToString();
                item.EventSource = dt.Rows[i]["EVENTSOURCE"].ToString();
                item.EventID = dt.Rows[i]["EVENTID"].ToString();
                // State and CaseState (below) both hold 处理状态; for orders with no feedback row it
                // becomes an empty string.
                item.State = dt.Rows[i]["处理状态"].ToString();
                item.ReadGDTime = dt.Rows[i]["阅单时间"].ToString();
                item.MessageCode = dt.Rows[i]["信息编号"].ToString();
                // Receivetime is when the current workflow step was handed to the user, not when
                // the order was received.
                item.Receivetime = dt.Rows[i]["承办时间"].ToString();
                item.Level = dt.Rows[i]["处理级别"].ToString();
                item.ReportMan = dt.Rows[i]["反映人"].ToString();
                item.ContactTel = dt.Rows[i]["联系电话"].ToString();
                item.MobilePhone = dt.Rows[i]["手机"].ToString();
                item.Email = dt.Rows[i]["Email"].ToString();
                item.ReportDepartment = dt.Rows[i]["反映单位"].ToString();
                item.ReportType = dt.Rows[i]["反映类别"].ToString();
                item.ReportContent = dt.Rows[i]["反映内容"].ToString();
                item.ReportSource = dt.Rows[i]["反映来源"].ToString();
                item.ReportForm = dt.Rows[i]["反映形式"].ToString();
                item.ReportST = dt.Rows[i]["反映区域"].ToString();
                item.MeterState = dt.Rows[i]["表位状态"].ToString();
                item.OccurTime = dt.Rows[i]["发生时间"].ToString();
                item.AppointmentTime = dt.Rows[i]["预约时间"].ToString();
                item.AcceptDepartment = dt.Rows[i]["受理单位"].ToString();
                item.Address = dt.Rows[i]["发生地址"].ToString();
                item.Remark = dt.Rows[i]["受理备注"].ToString();
                item.LoginMan = dt.Rows[i]["登录员"].ToString();
                item.LoginST2 = dt.Rows[i]["登录站点"].ToString();
                item.Position = dt.Rows[i]["坐标"].ToString();
                item.Picture = dt.Rows[i]["图片"].ToString();
                item.Recording = dt.Rows[i]["录音"].ToString();
                item.CaseState = dt.Rows[i]["处理状态"].ToString();

                items.Add(item);
            }
            // ResultCode keeps the constructor's 0 on success, so success shows as a non-null
            // resultContent, which is an empty array when no rows match.
            result.resultContent = items.ToArray();
            return result;
        }

        /// <summary>
        /// 点击阅单，修改状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Result<string> ReadGD(ReportItem item) {
            // ResultCode is set to 1 first and overwritten only on failure.
            Result<string> result = new Result<string>();
            result.ResultCode = 1;
            // The time is written as text in the server's current culture format.
            string nowTime = DateTime.Now.ToString();
            string strSql = "update CIV_GD_WX_FEEDBACK set 处理状态='{0}',阅单时间 = '{1}' where CaseID = {2} and 维修人员ID = {3}";
            string errMsg, sqlstatement;
            int rows;
            sqlstatement = string.Format(strSql
                , "已阅读"
                , nowTime
                , SqlNumber(item.CaseID)
                , SqlNumber(item.ReportManID)
                );
            rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlstatement, out errMsg);
            // The update must change at least one row. A CaseID and worker ID pair with no
            // feedback row, or a non-numeric ID that turns into NULL, fails with -1. The failure
            // message carries the SQL statement.
            if (rows < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg + "\n" + sqlstatement;
                return result;
            }
            result.ResultMessage = "阅单成功";
            return result;
        }

        /// <summary>
        /// 点击接单，修改状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Result<string> Accept(ReportItem item) {
            Result<string> result = new Result<string>();
            result.ResultCode = 1;
            string nowTime = DateTime.Now.ToString();
            // Sets '待处理' and the accept time. No check is made on the current 处理状态, so the client
            // decides the order of the steps.
            string strSql = "update CIV_GD_WX_FEEDBACK set 处理状态='{0}',接单时间 = '{1}' where CaseID = {2} and 维修人员ID = {3}";
            string errMsg, sqlstatement;
            int rows;
            sqlstatement = string.Format(strSql
                , "待处理"
                , nowTime
                , SqlNumber(item.CaseID)
                , SqlNumber(item.ReportManID)
                );
            rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlstatement, out errMsg);
            if (rows < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg + "\n" + sqlstatement;
                return result;
            }
            result.ResultMessage = "接单成功";
            return result;
        }

        /// <summary>
        /// 案件回退，是否是到岗后驳回
        /// </summary>
        /// <param name="CaseID"></param>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static Result<string> CaseHandBack(int CaseID, long ID0, string option) {
            // Undoes an assignment in this order: delete the workflow case, then delete the
            // feedback and report rows and the case link, clear CASENO, and mark the patrol event
            // '退单'. Each step runs on its own, so a failure returns -1 with the earlier steps
            // already applied.
            Result<string> result = new Result<string>();
            result.ResultCode = 1;
            string errMsg;
            string sql;
            int rows;
            // 删除流程
            errMsg = WorkFlowSupport.WFDeleteOneCase(ID0);
            // The workflow call returns an error string, and any text aborts the method before
            // local tables are touched.
            if (!string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }

            // 修改本地库
            sql = string.Format(@"delete from CIV_GD_WX_FEEDBACK where CaseID = {0}", CaseID);
            rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errMsg);
            // Zero deleted rows is accepted for feedback and reports, so a case that never had
            // them still goes back.
            if (rows < 0 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            // 全部删除和增加都用服务器端，避免本地库和服务器库ID不一致
            sql = string.Format("delete from CIV_GD_WX_REPORT where CaseID = {0}", CaseID);
            rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errMsg);
            if (rows < 0 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            sql = string.Format("delete from CIV_GD_WX_CASE_FLOW where CaseID = {0}", CaseID);
            rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errMsg);
            // The case link must exist, because at least one deleted row is required.
            if (rows < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }

            // 防止第二次再导入时再次生成和服务器端重复的案件编号，导致孤立记录的产生
            sql = string.Format("update CIV_GD_WX_CASELIST set CASENO=''  where CaseID = {0}", CaseID);
            // The order row is kept, with CASENO emptied, so the EVENTID lookup below still finds
            // it.
            rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errMsg);
            if (rows < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            // 修改巡检事件表状态
            sql = string.Format("select EVENTSOURCE,EVENTID from CIV_GD_WX_CASELIST where CaseID = {0}", CaseID);

            DataTable dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out errMsg);
            // A missing order row fails with -1, and the message may be empty.
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            string eventId = dt.Rows[0]["EVENTID"].ToString();
            // Only orders carrying an EVENTID update the patrol event. The option text is stored
            // as REASON with its single quotes doubled.
            if (!string.IsNullOrWhiteSpace(eventId)) {
            sql = string.Format("update CIV_GD_PATROLEVENT set EVENTSTATE = '退单',REASON = '{0}'  where ID = {1}", SqlText(option), eventId);
            rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out errMsg);
            if (rows < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            }

            result.ResultMessage = "退单成功";
            return result;
        }

        /// <summary>
        /// 点击到场，修改状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Result<string> ReportArrive(ReportItem item) {
            // Marks the order '处理中' with the arrival time, then writes an '到场' report row with the
            // same timestamp. This changes the caller's item. If the insert fails, the status
            // stays '处理中' and -1 is returned.
            Result<string> result = new Result<string>();
            result.ResultCode = 1;
            string nowTime = DateTime.Now.ToString();
            string strSql = "update CIV_GD_WX_FEEDBACK set 处理状态='{0}', 到场时间 = '{1}' where CaseID = {2} and 维修人员ID = {3}";
            string errMsg, sqlstatement;
            int rows;
            sqlstatement = string.Format(strSql
                , "处理中"
                , nowTime
                , SqlNumber(item.CaseID)
                , SqlNumber(item.ReportManID)
                );
            rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlstatement, out errMsg);
            if (rows < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            item.ReportType = "到场";
            item.ReportTime = nowTime;
            return Report(item);
        }

        /// <summary>
        /// 点击处理，插入上报信息
        /// </summary>
        /// <returns></returns>
        public static Result<string> ReportProcess(ReportItem item) {
            // Only adds a '处理' report row and leaves the feedback state alone, so each call adds
            // one more row.
            item.ReportType = "处理";
            item.ReportTime = DateTime.Now.ToString();
            return Report(item);
        }

        /// <summary>
        /// 案件移交，修改状态，传入ID0
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public static Result<string> CaseHandOver(long ID0, ReportItem item) {
            // The workflow hand-over runs first. Its error string aborts the method before the
            // feedback state changes.
            Result<string> result = new Result<string>();
            result.ResultCode = 1;

            string errMsg = WorkFlowSupport.WFCaseHandOver(ID0, 0L, null, 1, "");
            if (!string.IsNullOrEmpty(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }

            // 修改 状态为 已完成
            string nowTime = DateTime.Now.ToString();
            // After the workflow moves on, the order is marked '已完成' with the repair time, and a
            // '完工' report row follows with the same time.
            string strSql = "update CIV_GD_WX_FEEDBACK set 处理状态='{0}', 修复时间 = '{1}' where CaseID = {2} and 维修人员ID = {3}";
            string sqlstatement = string.Format(strSql
                , "已完成"
                , nowTime
                , SqlNumber(item.CaseID)
                , SqlNumber(item.ReportManID)
                );
            int rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlstatement, out errMsg);
            if (rows < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            item.ReportType = "完工";
            item.ReportTime = nowTime;
            return Report(item);
        }

        /// <summary>
        /// 点击到场、处理、完工，插入上报信息
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Result<string> Report(ReportItem item) {
            // Inserts one report row. Non-numeric CaseID or ReportManID values become NULL
            // columns, and null text fields become empty strings through Convert.ToString. On
            // success ResultMessage stays "".
            Result<string> result = new Result<string>();
            result.ResultCode = 1;
            string errMsg;
            string sql = @"Insert into CIV_GD_WX_REPORT (CaseID,类型名,上报人ID,上报人,上报时间,录音,照片,描述) 
            values ({0},'{1}',{2},'{3}','{4}','{5}','{6}','{7}')";
            string sqlstatement = string.Format(sql, SqlNumber(item.CaseID), SqlText(item.ReportType), SqlNumber(item.ReportManID), SqlText(item.ReportMan), SqlText(item.ReportTime), SqlText(item.Recording), SqlText(item.Picture), SqlText(item.Description));
            int rows = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlstatement, out errMsg);
            if (rows < 1 || !string.IsNullOrWhiteSpace(errMsg)) {
                result.ResultCode = -1;
                result.ResultMessage = errMsg;
                return result;
            }
            return result;
        }


        #endregion

        /// <summary>
        /// 文本值中的单引号转义
        /// </summary>
        private static string SqlText(object value) {
            // Doubles every single quote so the value stays inside its quoted SQL literal, for
            // example it's → it''s. A null value gives "".
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 只接受整数，否则为 NULL
        /// </summary>
        private static string SqlNumber(object value) {
            long number;
            // Returns the value as an unquoted integer literal, or NULL when it does not parse.
            // For example "42" and " 42 " give "42", while "4.2", "" or null give "NULL", and a
            // NULL literal matches no rows in an equality test.
            return long.TryParse(Convert.ToString(value), out number) ? number.ToString() : "NULL";
        }
    }
}
