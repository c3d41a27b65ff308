/*
 * Serves the mobile repair work-order steps: listing a user's orders, moving each one through
 * read, accept, arrive, process and complete-and-hand-over, or handing it back, plus a paged
 * patrol-event query. Every step is a static method that builds SQL text, runs it through a
 * database helper and wraps the outcome in a Result. The feedback row's 处理状态 carries an order's
 * state between calls: 未接受 is counted as new, ReadGD sets 已阅读, Accept sets 待处理, ReportArrive sets
 * 处理中 and CaseHandOver sets 已完成. Accept, ReportArrive, ReportProcess and CaseHandOver also log a
 * step row through Report, and CaseHandOver requires an earlier 处理 row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data;
using DatabaseDAL;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using DbPara = Robot.DbPara;
using CityWorkFlow.Module;
using Newtonsoft.Json.Serialization;
using Peldavia.MapGISCitySvr.CoorTrans;

namespace MapgisCity_BRITENIX_GL_Mobile
{
    public class CaseManage
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. A null input stays null, and String.Format then inserts nothing
        /// in its place.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Renders a value as a bare SQL integer: "42" gives 42, while null, "" or "abc" give NULL.
        /// A comparison such as CaseID = NULL matches no row, so a non-numeric ID makes an update
        /// touch nothing and a query return nothing rather than raise an error.
        /// </summary>
        private static string SqlNumber(object value)
        {
            long number;
            return long.TryParse(Convert.ToString(value), out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// Counts the user's work orders at the 工单维修 activity whose feedback state is still 未接受,
        /// and returns their CaseIDs through caseIDs. A blank user ID, a database message or a null
        /// table all give 0 with an empty list.
        /// </summary>
        public static int GetWXCaseListNum(string UserID, out List<string> caseIDs)
        {
            caseIDs = new List<string>();
            if (string.IsNullOrWhiteSpace(UserID))
            {
                return 0;
            }
            // The state filter is on the left-joined feedback table, so a case with no feedback
            // row has a null state and is not counted.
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
                    and 处理状态 = '未接受'",SqlNumber(UserID));
            string msg = "";
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out msg);
            if (!string.IsNullOrEmpty(msg) || dt == null)
            {
                return 0;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                caseIDs.Add(dt.Rows[i]["CaseID"].ToString());
            }
            return dt.Rows.Count;
        }

        /// <summary>
        /// 获取工单列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public static Result<CaseItem> GetWXCaseList(string UserID,string NodeName)
        {
            // Lists every order the user currently holds at the NodeName activity, newest
            // hand-over first, one CaseItem per row. On a blank user ID or a query error the
            // result carries only a message and no content.
            Result<CaseItem> result = new Result<CaseItem>();
            if (string.IsNullOrWhiteSpace(UserID))
            {
                result.ResultMessage = "未传入用户ID";
                return result;
            }
            // An empty node name falls back to '工单维修', the same activity that GetWXCaseListNum
            // counts.
            if(string.IsNullOrWhiteSpace(NodeName))
            {
                NodeName = "工单维修";
               
            }
           
          
            // landNow is the workflow record of the current step, matched on doing.ID0, and
            // landPre, joined through PRESTEP, is the step before it. 承办意见 is read from landPre,
            // so Opinion holds the previous step's opinion and is empty when there is no earlier
            // step.
            string sql =string.Format(@"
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
                    and doing.活动名称 = '{0}'
                    and doing.流程ID = caseInfo.流程ID
                    and caseJoin.CaseID = main.CaseID
                    and caseJoin.CaseNO = doing.案件编号
                    and main.EXIST = 1
                    and doing.承办人ID = {1}
                order by doing.承办时间 desc", SqlText(NodeName),SqlNumber(UserID));
            string msg = "";
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out msg);
            // Any non-empty message counts as failure, even when a table came back.
            if (dt == null || msg != "")
            {
                result.ResultMessage = msg;
                return result;
            }
            List<CaseItem> Items = new List<CaseItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                CaseItem item = new CaseItem();

                item.ID0 = dt.Rows[i]["ID0"].ToString();
                item.CaseNO = dt.Rows[i]["CASENO"].ToString();
                item.UserID = dt.Rows[i]["承办人ID"].ToString();
                item.UserName = dt.Rows[i]["承办人"].ToString();
                item.ActiveID = dt.Rows[i]["活动ID"].ToString();
                item.ActiveName = dt.Rows[i]["活动名称"].ToString();
                item.Opinion = dt.Rows[i]["承办意见"].ToString();
                item.Direction = dt.Rows[i]["移交方向"].ToString();
                item.CaseCode = dt.Rows[i]["工单编号"].ToString();
                item.CaseID = dt.Rows[i]["CaseID"].ToString();
                item.CID = dt.Rows[i]["客户号"].ToString();
                item.EventSource = dt.Rows[i]["EVENTSOURCE"].ToString();
                item.EventID = dt.Rows[i]["EVENTID"].ToString();
                // State and CaseState both read 处理状态, and Receivetime below takes 承办时间 of the
                // current step, not 接报时间.
                item.State = dt.Rows[i]["处理状态"].ToString();
                item.ReadGDTime = dt.Rows[i]["阅单时间"].ToString();

                item.MessageCode = dt.Rows[i]["信息编号"].ToString();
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
 
                item.FlowName = dt.Rows[i]["流程名称"].ToString();
                Items.Add(item);
            }

            // An empty table still yields an empty array with no message.
            result.resultContent = Items.ToArray();

            return result;
        }

        /// <summary>
        /// Marks the order as read by setting 已阅读 and stamping 阅单时间 with the server's local time in
        /// the current culture's format. If no feedback row matches, the result is Failed and its
        /// message includes the SQL text.
        /// </summary>
        public static Result<string> ReadGD(ReportItem item)
        {
            Result<string> result = new Result<string>();
            result.ResultCode =(int)ResultCode.Sucessful;
         
            string curTime = DateTime.Now.ToString();
            string msg;
            string sql = string.Format("update CIV_GD_WX_FEEDBACK set 处理状态='{0}',阅单时间 = '{1}' where CaseID = {2}", "已阅读", curTime, SqlNumber(item.CaseID));
            int rowCount = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg);
            if (rowCount < 1 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg + "\n" + sql;
                return result;
            }
           
            result.ResultMessage = "阅单成功";
            return result;
        }

     
        /// <summary>
        /// Accepts the order by setting 待处理 with 接单时间, then logs a 接单 step row. Only the update
        /// decides the result: a failed lookup, a failed log or an exception there still returns
        /// 接单成功.
        /// </summary>
        public static Result<string> Accept(ReportItem item)
        {
            Result<string> result = new Result<string>();
            result.ResultCode = (int)ResultCode.Sucessful;
          
            string curTime = DateTime.Now.ToString();
            string msg;
            string sql = string.Format("update CIV_GD_WX_FEEDBACK set 处理状态='{0}',接单时间 = '{1}' where CaseID = {2}", "待处理",curTime, SqlNumber(item.CaseID));
            int rowCount = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg);
            if (rowCount < 1 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg + "\n" + sql;
                return result;
            }
            try
            {
                sql = string.Format("select 维修人员,维修人员ID from CIV_GD_WX_FEEDBACK where CaseID = {0}", SqlNumber(item.CaseID));
                DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out msg);
                if (string.IsNullOrEmpty(msg) && dt != null && dt.Rows.Count > 0)
                {
                    // These overwrite the caller's ReportItem, so the step row names the repair
                    // person stored on the feedback row, not whoever sent the request.
                    item.ReportMan = dt.Rows[0]["维修人员"].ToString();
                    item.ReportManID = dt.Rows[0]["维修人员ID"].ToString();
                    item.ReportType = "接单";
                    item.ReportTime = curTime;
                    Report(item);
                }
            }
            catch (Exception)
            { }
            result.ResultMessage = "接单成功";
            return result;
        }

        /// <summary>
        /// 退单
        /// </summary>
        /// <param name="CaseID"></param>
        /// <param name="ID0"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static Result<string> CaseHandBack(int CaseID, long ID0, string option)
        {
            // Hands the order back: deletes the workflow case for ID0, then the order's feedback
            // and step rows and its case-flow link, blanks CASENO, and finally marks the source
            // patrol event 退单 with option as REASON. Each statement runs on its own, so a failure
            // stops the sequence and leaves earlier deletions in place.
            Result<string> result = new Result<string>();
            result.ResultCode = (int)ResultCode.Sucessful;
            string msg = WorkFlowSupport.WFDeleteOneCase(ID0);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg;
                return result;
            }

            string sql = string.Format("delete from CIV_GD_WX_FEEDBACK where CaseID = {0}",CaseID);
            int rowCount = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg);
            // rowCount < 0 lets a delete of zero rows pass here and for the step rows, while the
            // case-flow delete and the case-list update below require at least one row.
            if (rowCount < 0 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg;
                return result;
            }

            sql = string.Format("delete from CIV_GD_WX_REPORT where CaseID = {0}", CaseID);
            rowCount = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg);
            if (rowCount < 0 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg;
                return result;
            }

            sql = string.Format("delete from CIV_GD_WX_CASE_FLOW where CaseID = {0}", CaseID);
            rowCount = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg);
            if (rowCount < 1 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg;
                return result;
            }

            // The case-list row itself is kept; only its CASENO is blanked.
            sql = string.Format("update CIV_GD_WX_CASELIST set CASENO=''  where CaseID = {0}",  CaseID);
            rowCount = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg);
            if (rowCount < 1 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg;
                return result;
            }

            //更改案卷状态为退单
            sql = string.Format("select EVENTSOURCE,EVENTID from CIV_GD_WX_CASELIST where CaseID = {0}", CaseID);
            DataTable dt = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sql, out msg);
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg;
                return result;
            }

            string id = dt.Rows[0]["EVENTID"].ToString();
            // An order with no EVENTID has no patrol event to mark, and the hand-back then
            // succeeds without that update.
            if (!string.IsNullOrWhiteSpace(id))
            {
            sql = string.Format("update CIV_GD_PATROLEVENT set EVENTSTATE = '退单',REASON = '{0}'  where ID = {1}", SqlText(option), id);


            rowCount = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg);
            if (rowCount < 1 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg;
                return result;
            }
            }
            result.ResultMessage = "退单成功";
            return result;
        }

        /// <summary>
        /// 到场上报
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Result<string> ReportArrive(ReportItem item)
        {
            // Records arrival by setting 处理中 with 到场时间, then logs a 到场 step row and returns that
            // log's result. If the update matches no row, no step row is written.
            Result<string> result = new Result<string>();
            result.ResultCode = (int)ResultCode.Sucessful;
      
            string curTime = DateTime.Now.ToString();
            string msg;
            string sql = string.Format("update CIV_GD_WX_FEEDBACK set 处理状态='{0}', 到场时间 = '{1}' where CaseID = {2}", "处理中", curTime, SqlNumber(item.CaseID));
            int rowCount = DatabaseDAL.DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sql, out msg);
            if (rowCount < 1 || !string.IsNullOrWhiteSpace(msg))
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = msg;
                return result;
            }
            item.ReportType = "到场";
            item.ReportTime = curTime;
            return Report(item);
        }

        /// <summary>
        /// 处理上报
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Result<string> ReportProcess(ReportItem item)
        {
            // Logs a 处理 step row without changing the state; CaseHandOver refuses completion until
            // at least one such row exists.
            item.ReportType = "处理";
            item.ReportTime = DateTime.Now.ToString();
            return Report(item);
        }

        /// <summary>
        /// 工单移交下一个节点
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Result<string> CaseHandOver(long ID0, ReportItem item)
        {
            // Completes the order and moves its workflow on: checks for a 处理 row, logs a 完工 row,
            // sets 已完成 with 修复时间, then calls WFCaseHandOver for ID0. Any failing step throws into
            // the catch, which turns the message into a Failed result; steps already run are not
            // undone, so a failed hand-over leaves the 完工 row and the 已完成 state in place.
            Result<string> result = new Result<string>();
            try
             {
                 // Uses Robot.DatabaseHelper rather than the PatrolDBInstance used by the other
                 // steps. A count of "0" means the order was never processed, and completion is
                 // refused.
                 string sql = "SELECT COUNT(*) FROM CIV_GD_WX_REPORT WHERE CaseID=" + SqlNumber(item.CaseID) + " AND 类型名='处理'";
                 string msg = "";
                 string countString = Convert.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(sql, ref msg));
                 if (countString == "0")
                 {
                     throw new Exception("完工之前必须先处理工单");
                 }
                string curTime = DateTime.Now.ToString();
                item.ReportType = "完工";
                item.ReportTime = curTime;
                Result<string> r = Report(item);
                // Report signals failure through ResultCode rather than an exception, so this
                // throws to stop before the state update.
                if(r.ResultCode< 0)
                {
                    throw new Exception(r.ResultMessage);
                }
                sql = string.Format("update CIV_GD_WX_FEEDBACK set 处理状态='{0}', 修复时间 = '{1}' where CaseID = {2}", "已完成", curTime, SqlNumber(item.CaseID));
                int rowCount = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, ref msg);
                if (rowCount < 1 || !string.IsNullOrWhiteSpace(msg))
                {
                    throw new Exception(msg);
                }

                // A non-empty return from WFCaseHandOver is treated as an error message.
                msg = WorkFlowSupport.WFCaseHandOver(ID0, 0L, null, 1, "");
                if(!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                result.ResultCode =(int)ResultCode.Sucessful;
                result.ResultMessage = "完工并移交下一步成功";
            }
            catch (Exception err)
            {
                result.ResultCode = (int)ResultCode.Failed;
                // An exception with an empty message falls back to the generic failure text.
                result.ResultMessage = string.IsNullOrEmpty(err.Message) ? "完工并移交下一步失败" : err.Message;
            }
            return result;
        }

        /// <summary>
        /// 写入上报记录
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Result<string> Report(ReportItem item)
        {
            // Inserts one step row into CIV_GD_WX_REPORT from the item's fields, passed as named
            // parameters instead of being spliced into SQL text. Fewer than one inserted row, or
            // any exception, becomes a Failed result carrying the message; callers decide whether
            // to act on it.
            Result<string> result = new Result<string>();
            try
            {
                DbPara[] paras = 
                {
                     DbPara.New("CaseID",item.CaseID),
                     DbPara.New("类型名",item.ReportType),
                     DbPara.New("上报人ID",item.ReportManID),
                     DbPara.New("上报人",item.ReportMan),
                     DbPara.New("上报时间",item.ReportTime),
                     DbPara.New("录音",item.Recording),
                     DbPara.New("照片",item.Picture),
                     DbPara.New("描述",item.Description)
                };
                int state = Robot.DatabaseHelper.Instance.Insert("CIV_GD_WX_REPORT", paras);
                if (state < 1)
                {
                    throw new Exception("更新上报记录表失败");
                }
                result.ResultCode = (int)ResultCode.Sucessful;
                result.ResultMessage = "更新上报记录表成功";
            }
            catch (Exception err)
            {
                result.ResultCode = (int)ResultCode.Failed;
                result.ResultMessage = err.Message;
            }
            return result;
        }

        public static ResultData<string> FetchPatrolList2(string uid, string type, string startTime, string endTime, int startIndex, int endIndex)
        {
            // Returns one page of patrol events, newest report first, as a single JSON string in
            // DataList. Optional filters narrow by event source, reporter and report-time range,
            // and a time given as the text "null" is ignored like an empty one.
            ResultData<string> result = new ResultData<string>();
            string error = "";
            try
            {

                string othercondition = "";
                // rank0 starts at 1 and BETWEEN is inclusive, so startIndex 1 and endIndex 10
                // return the ten newest rows, and 11 to 20 the next ten.
                string rankcondition = " rank0 between " + startIndex + " and " + endIndex;
                if (!string.IsNullOrEmpty(type))
                {
                    othercondition += " and [EVENTSOURCE]= '" + SqlText(type) + "' ";
                }
                if (!string.IsNullOrEmpty(uid))
                {
                    // A non-numeric uid becomes = NULL, and the page comes back empty.
                    othercondition += " and [REPORTERID]= " + SqlNumber(uid) + " ";
                }

                if (!string.IsNullOrEmpty(startTime) && startTime != "null")
                {
                    othercondition += " and [REPORTTIME]>= '" + SqlText(startTime) + "' ";
                }
                if (!string.IsNullOrEmpty(endTime) && endTime != "null")
                {
                    othercondition += " and [REPORTTIME]<= '" + SqlText(endTime) + "' ";
                }


                // {0} to {3} are filled below with either a real column or an empty-string alias;
                // each fragment ends in a comma, so the select list stays valid before ROW_NUMBER.
                string sql = @"select * from
                             (select EventState,ReportTime,{0} EventType,EventClass,Address,Description, [IMAGES] as ImageUrl,[AUDIOS] as AudiosUrl, [REPORTERID] as ReportID,[REPORTERNAME] as ReportName,Position,{1} {2} {3} ROW_NUMBER() OVER (ORDER BY [REPORTTIME] desc) as rank0 
                             from [CIV_GD_PATROLEVENT] where 1=1 " + othercondition + ") as temp where " + rankcondition;

                //需要兼容以前的老数据库，所以在新的系统中添加的标记字段数据库端可能还没有添加
                //所以需要检测，如果存在则添加，反之则不添加了

                string sqlCheck = @"select name from syscolumns where id=(select max(id) from sysobjects where xtype='u' and name='CIV_GD_PATROLEVENT')";
                // These defaults select empty strings under the same aliases, so every row has
                // these four keys whether or not the table has the columns.
                string eventCode = " '' as eventCode, ";
                string layerName = " '' as LayerName, ";
                string fieldName = " '' as FieldName, ";
                string fieldValue = " '' as FieldValue, ";
                // Lists the column names of the user table CIV_GD_PATROLEVENT from the SQL Server
                // system tables; the match is case-insensitive, so EVENTCODE also counts as
                // eventcode.
                DataTable dtCheck = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlCheck);
                if (dtCheck != null)
                {
                    for (int i = 0; i < dtCheck.Rows.Count; i++)
                    {
                        DataRow row = dtCheck.Rows[i];
                        if (Convert.ToString(row[0]).ToLower().Equals("eventcode")) { eventCode = " eventCode, "; }
                        if (Convert.ToString(row[0]).ToLower().Equals("layername")) { layerName = " LayerName, "; }
                        if (Convert.ToString(row[0]).ToLower().Equals("fieldname")) { fieldName = " FieldName, "; }
                        if (Convert.ToString(row[0]).ToLower().Equals("fieldvalue")) { fieldValue = " FieldValue, "; }
                    }
                }
 
 

                string resultSql = string.Format(sql, new object[] { eventCode, layerName, fieldName, fieldValue });
                // A null table means failure, and the helper's error text becomes the exception
                // message.
                DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(resultSql, out error);
                if (dt != null)
                {
                    result.Success();
                    // Json.NET serializes the whole table as one string, an array of row objects
                    // keyed by column name.
                    result.DataList.Add(JsonConvert.SerializeObject(dt));
                    return result;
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
    }
}
