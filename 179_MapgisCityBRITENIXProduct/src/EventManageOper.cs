/*
 * Serves the patrol events stored in CIV_GD_PATROLEVENT and the repair work orders in
 * CIV_GD_WX_CASELIST: filtered and paged listing, Excel export, state edits, soft deletion, read
 * flags, and lookups of reporting departments and reporters. Every statement is built as a SQL
 * string. Text values pass through SqlText, id values through SqlNumber, and the sort column
 * through SqlName before they are spliced in. Most methods report their outcome through a pair of
 * out parameters, statusCode and errMsg, where "0000" marks success. Dispatch runs
 * GiveBackToWorker, then LaunchWXFlow, then SaveCaseInfo(caseID), then SaveCaseInfo(item, true).
 * Along that path an existing work order row is copied, a workflow case is created, and the flow
 * link, feedback, work order and event rows are written in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.CaseDataOpr;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using TelnoDex;
using EventItem = GalroRex.EventItem;
using CaseInfo = GalroRex.CaseInfo;
using PatrolEventItem = RalveNia.DAL.PRINOTO_Model.MobileDataModel.PatrolEventItem;
using CityWorkFlow.Module;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// Declares no fields. Each method makes its own calls on DatabaseHelper.Instance and keeps
    /// nothing between calls, so an instance carries no state.
    /// </summary>
    public class EventManageOper
    {
        /// <summary>
        /// 获取事件列表（带分页和排序）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortField"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItem> GetEventBoxWithPaging(int pageSize, int pageNum, string sortField, string direction,
            string eventState, string eventType, string eventInfo, string eventDepart, string dateFrom, string dateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Assigned first so that the out parameter is still set when the method returns early
            // at the check below.
            totalNum = 0;
            // Only eventInfo, the free-text search term, is passed to DBTool.ProcessSqlStr, and
            // this happens before escaping. A false result returns null with status 4001, and
            // totalNum stays 0.
            if (!DBTool.ProcessSqlStr(eventInfo))
            {
                statusCode = "4001";
                errMsg = "EX4001:用户请求存在SQL注入风险，不予受理。";
                return null;
            }
            // SqlText doubles single quotes so each value can sit inside a quoted literal. dateTo
            // is left as it is here because it is only used after being parsed into a DateTime
            // further down.
            eventState = SqlText(eventState);
            eventType = SqlText(eventType);
            eventInfo = SqlText(eventInfo);
            eventDepart = SqlText(eventDepart);
            dateFrom = SqlText(dateFrom);
            // Keeps only letters, digits, underscore and dot. For example, "REPORTTIME;x" becomes
            // "REPORTTIMEx", and a value with no such characters becomes an empty string, which
            // turns paging off at the check below.
            sortField = SqlName(sortField);
            // The base query shows rows whose EXIST is 1 or null. Rows set to 0 by
            // DeleteEventInTab are hidden from the list and from the count.
            string sql = @"select eventTb.*
                                    from CIV_GD_PATROLEVENT eventTb 
                                    where (EXIST=1 or EXIST is null) ";
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // eventState is a comma list. Each piece is wrapped in quotes and followed by a
                // comma, so "未处理,已分派" becomes "'未处理','已分派',". Pieces are not trimmed, so a space
                // after a comma stays inside the literal.
                string[] sArray2 = eventState.Split(',');  //分割成字符串数组 
                string sArrayWithComma2 = "";
                foreach (string srcStr in sArray2)
                {
                    sArrayWithComma2 += string.Format("'{0}',", srcStr);
                }
                sArrayWithComma2.TrimEnd(',');

                // The TrimEnd here drops the trailing comma left by the loop, which yields a valid
                // IN list.
                sql += string.Format(" and EVENTSTATE in ({0})", sArrayWithComma2.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                // The trimmed value must match EVENTTYPE exactly.
                sql += " and EVENTTYPE= '" + eventType.Trim() + "'";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The same term is matched as a substring against four columns, so a row is kept
                // if any one of them contains it.
                sql += string.Format(" and (ADDRESS like '%{0}%' or DESCRIPTION like '%{0}%' or REPORTERNAME like '%{0}%' or EVENTCLASS like '%{0}%')", eventInfo.Trim());
            }
            if (!string.IsNullOrWhiteSpace(eventDepart))
            {
                sql += string.Format("and REPORTERGROUP='{0}'", eventDepart);
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // The lower bound is exclusive and uses the escaped text exactly as the caller
                // sent it, compared against REPORTTIME by the database.
                sql += string.Format(" and REPORTTIME > '{0}'", dateFrom);
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                try
                {
                    // One day is added and only the date part is kept, so every time on the end
                    // day is included. An end date of the 10th produces REPORTTIME < the 11th.
                    DateTime to = Convert.ToDateTime(dateTo);
                    to = to.AddDays(1);
                    sql += string.Format(" and REPORTTIME < '{0}'", to.ToString("yyyy-MM-dd"));
                }
                catch (Exception) { }
            }
            // The count runs on the filtered but unpaged query, so totalNum covers all matches,
            // not just one page. It must run before the SQL is wrapped for paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging is applied only when pageSize and pageNum are both positive and a sort column
            // survives SqlName. Otherwise every matching row is returned in database order.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortField))
            {
                // Gives 1-based bounds. With pageSize 10 and pageNum 3, startRecord is 21 and
                // endRecord is 31.
                int startRecord = pageSize * (pageNum - 1) + 1;
                int endRecord = pageSize * pageNum + 1;
                // The descending flag is true only for the exact lowercase string "desc". Any
                // other value, including "DESC", passes false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortField, startRecord, endRecord, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any non-empty errMsg counts as failure, even when a table came back.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<EventItem> itemList = new List<EventItem>();
            bool bBackMan = false;
            // BACKMAN is an optional column. It is checked once per table so that databases
            // without it can still be mapped row by row.
            bBackMan = dt.Columns.Contains("BACKMAN");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                // Convert.ToInt32 throws on a DBNull ID, whereas the string fields below turn null
                // into an empty string.
                item.ID = Convert.ToInt32(dt.Rows[i]["ID"]);
                item.EventSource = dt.Rows[i]["EventSource"].ToString();
                item.DistrictName = Convert.ToString(dt.Rows[i]["DistrictName"]);
                item.Address = Convert.ToString(dt.Rows[i]["Address"]);
                item.UserCode = Convert.ToString(dt.Rows[i]["UserCode"]);
                item.UserTel = Convert.ToString(dt.Rows[i]["UserTel"]);
                item.UserName = Convert.ToString(dt.Rows[i]["UserName"]);
                item.Audios = Convert.ToString(dt.Rows[i]["Audios"]);
                item.Description = Convert.ToString(dt.Rows[i]["Description"]);
                item.EventClass = Convert.ToString(dt.Rows[i]["EventClass"]);
                item.EventState = Convert.ToString(dt.Rows[i]["EventState"]);
                item.EventType = Convert.ToString(dt.Rows[i]["EventType"]); //事件类型
                item.Images = Convert.ToString(dt.Rows[i]["Images"]);
                item.Position = Convert.ToString(dt.Rows[i]["Position"]);
                int id = 0;
                // TryParse turns an empty or non-numeric ReporterID into 0 instead of throwing.
                int.TryParse(dt.Rows[i]["ReporterID"].ToString(), out id);
                item.ReporterID = id;
                item.ReporterName = Convert.ToString(dt.Rows[i]["ReporterName"]);
                item.ReporterGroup = Convert.ToString(dt.Rows[i]["ReporterGroup"]);
                DateTime reportTime = new DateTime();
                // An unparsable ReportTime leaves DateTime's default value, so the item shows
                // "0001-01-01 00:00:00".
                DateTime.TryParse(dt.Rows[i]["ReportTime"].ToString(), out reportTime);
                item.ReportTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", reportTime);
                item.Reason = Convert.ToString(dt.Rows[i]["Reason"]);
                if (bBackMan)
                {
                    item.Backman = Convert.ToString(dt.Rows[i]["BACKMAN"]);
                }
                itemList.Add(item);
            }
            // Success overwrites whatever errMsg text the helper calls produced.
            statusCode = "0000";
            errMsg = "";
            return itemList;
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="eventState"></param>
        /// <param name="eventType"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventDepart"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportEventTable(string eventState, string eventType, string eventInfo, string eventDepart,
            string dateFrom, string dateTo,
            out string statusCode, out string errMsg)
        {
            // dateFrom and dateTo are not escaped because they are used below only after
            // DateTime.TryParse and re-formatting.
            eventState = SqlText(eventState);
            eventType = SqlText(eventType);
            eventInfo = SqlText(eventInfo);
            eventDepart = SqlText(eventDepart);
            // The aliases become the DataTable column names that are handed to
            // ExportOper.Export2Excel. The WHERE clause keeps the same visibility rule as the
            // listing method.
            string sql = @"select eventTb.ID
                                    ,eventTb.EVENTSOURCE as 事件来源
                                    ,eventTb.EVENTSTATE as 事件状态
                                    ,eventTb.EVENTTYPE as 事件类型
                                    ,eventTb.EVENTCLASS as 事件内容
                                    ,eventTb.POSITION as 坐标
                                    ,eventTb.ADDRESS as 地址
                                    ,eventTb.DESCRIPTION as 事件描述
                                    ,eventTb.REPORTERNAME as 上报人
                                    ,eventTb.REPORTERGROUP as 上报部门
                                    ,eventTb.REPORTTIME as 上报时间
                                    ,eventTb.REASON as 备注
                                    from CIV_GD_PATROLEVENT eventTb 
                                    where (EXIST=1 or EXIST is null) ";

            // Builds the same quoted IN list as in GetEventBoxWithPaging: "a,b" becomes 'a','b'.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] sArray2 = eventState.Split(',');  //分割成字符串数组 
                string sArrayWithComma2 = "";
                foreach (string srcStr in sArray2)
                {
                    sArrayWithComma2 += string.Format("'{0}',", srcStr);
                }
                sArrayWithComma2.TrimEnd(',');

                sql += string.Format(" and EVENTSTATE in ({0})", sArrayWithComma2.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += " and EVENTTYPE= '" + eventType.Trim() + "'";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql += string.Format(" and (ADDRESS like '%{0}%' or DESCRIPTION like '%{0}%' or REPORTERNAME like '%{0}%' or EVENTCLASS like '%{0}%')", eventInfo.Trim());
            }
            if (!string.IsNullOrWhiteSpace(eventDepart))
            {
                sql += string.Format("and REPORTERGROUP='{0}'", eventDepart);
            }
            // The date range is applied only when both ends are given. A single bound on its own
            // is ignored here, unlike in the listing method.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                // If either value fails to parse, it stays at DateTime.MinValue. The end bound
                // still gets one day added, so the whole end day is included.
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                // Both bounds are formatted with DateTime.ToString(), so their text follows the
                // server's current culture.
                sql += string.Format("and REPORTTIME > '{0}' and REPORTTIME < '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            // Newest first and unpaged: every matching row goes into the export.
            sql += " order by REPORTTIME desc";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return "";
            }
            statusCode = "0000";
            errMsg = "";
            string excelTitle = "事件列表";
            // The success values set just above are replaced by the out values from Export2Excel,
            // and its return string is passed back to the caller.
            return ExportOper.Export2Excel(dt, excelTitle, out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 修改事件状态
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventStatus"></param>
        /// <param name="opinion"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int EditEventState(int eventID, string eventStatus, string opinion, out string statusCode, out string errMsg)
        {
            int iRtn = 0;
            if (eventID < 0)
            {
                statusCode = "3001";
                errMsg = "EX3001:事件信息不存在，请核查";
            }
            string sql = @"update CIV_GD_PATROLEVENT set EVENTSTATE='{0}'
                                    , REASON='{1}' where ID = {2}";
            // eventID is an int, so it goes in without quotes. State and opinion have their quotes
            // doubled.
            sql = string.Format(sql, SqlText(eventStatus), SqlText(opinion), eventID);
            iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // Success requires at least one changed row. An ID that matches nothing returns 0 with
            // status 2001.
            if (iRtn > 0)
            {
                statusCode = "0000";
                return iRtn;
            }
            else
            {
                statusCode = "2001";
                errMsg = "EX2001:数据库操作失败，请联系DBA";
                return iRtn;
            }
        }

        /// <summary>
        /// 修改事件状态并记录处理人
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="eventStatus"></param>
        /// <param name="opinion"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int EditEventStateForQZ(int eventID, string eventStatus, string opinion, string name, string depart,out string statusCode, out string errMsg)
        {
            int iRtn = 0;
            if (eventID < 0)
            {
                statusCode = "3001";
                errMsg = "EX3001:事件信息不存在，请核查";
            }
            // The handling time comes from the server's local clock in yyyy-MM-dd HH:mm:ss form,
            // not from the caller.
            string dealTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string sql = @"update CIV_GD_PATROLEVENT set EVENTSTATE='{0}'
                                    , REASON='{1}',DEALERNAME='{2}',DEALERGROUP='{3}',DEALTIME='{4}' where ID = {5}";
            // Besides state and reason, this records the handler's name and group. All four text
            // values are escaped, and the int eventID is inserted as is.
            sql = string.Format(sql,SqlText(eventStatus),SqlText(opinion),SqlText(name),SqlText(depart),dealTime,eventID);
            iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // As in EditEventState, zero affected rows counts as a failure with status 2001.
            if (iRtn > 0)
            {
                statusCode = "0000";
                return iRtn;
            }
            else
            {
                statusCode = "2001";
                errMsg = "EX2001:数据库操作失败，请联系DBA";
                return iRtn;
            }
        }

        /// <summary>
        /// 从表GD_CIV_WX_CASELIST获取工单信息
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItem> GetCaseInfoByEventID(int eventID, out string statusCode, out string errMsg)
        {
            // Returns every work order row linked to the event, including copies made with bCopy,
            // in database order.
            string sql = string.Format("select * from CIV_GD_WX_CASELIST where EVENTID = {0}", eventID);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件信息失败，请联系DBA";
                return null;
            }
            List<CaseItem> list = new List<CaseItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                CaseItem item = new CaseItem();
                // Column names mix English and Chinese. The DataRow indexer throws
                // ArgumentException if any named column is missing from the table.
                item.CaseID = Convert.ToString(dt.Rows[i]["CaseID"]);
                // 工单编号 is filled by SaveCaseInfo only after the insert, so it is empty if that
                // follow-up update failed.
                item.BillCode = Convert.ToString(dt.Rows[i]["工单编号"]);
                item.EventSource = Convert.ToString(dt.Rows[i]["EventSource"]);
                item.EventID = Convert.ToString(dt.Rows[i]["EventID"]);
                item.CaseNO = Convert.ToString(dt.Rows[i]["CaseNO"]);
                item.Code = Convert.ToString(dt.Rows[i]["信息编号"]);
                item.Receivetime = Convert.ToString(dt.Rows[i]["接报时间"]);
                item.Level = Convert.ToString(dt.Rows[i]["处理级别"]);
                item.ReportMan = Convert.ToString(dt.Rows[i]["反映人"]);
                item.ContactTel = Convert.ToString(dt.Rows[i]["联系电话"]);
                item.MobilePhone = Convert.ToString(dt.Rows[i]["手机"]);
                item.CID = Convert.ToString(dt.Rows[i]["客户号"]);
                item.Email = Convert.ToString(dt.Rows[i]["Email"]);
                item.UserCode = Convert.ToString(dt.Rows[i]["用户编号"]);
                item.UserTel = Convert.ToString(dt.Rows[i]["用户电话"]);
                item.UserTrueName = Convert.ToString(dt.Rows[i]["用户姓名"]);
                item.ReportDepartment = Convert.ToString(dt.Rows[i]["反映单位"]);
                item.ReportType = Convert.ToString(dt.Rows[i]["反映类别"]);
                item.ReportContent = Convert.ToString(dt.Rows[i]["反映内容"]);
                item.ReportSource = Convert.ToString(dt.Rows[i]["反映来源"]);
                item.ReportForm = Convert.ToString(dt.Rows[i]["反映形式"]);
                item.ReportST = Convert.ToString(dt.Rows[i]["反映区域"]);
                item.MeterState = Convert.ToString(dt.Rows[i]["表位状态"]);
                item.OccurTime = Convert.ToString(dt.Rows[i]["发生时间"]);
                item.AppointmentTime = Convert.ToString(dt.Rows[i]["预约时间"]);
                item.AcceptDepartment = Convert.ToString(dt.Rows[i]["受理单位"]);
                item.Address = Convert.ToString(dt.Rows[i]["发生地址"]);
                item.Remark = Convert.ToString(dt.Rows[i]["受理备注"]);  
                item.Description = Convert.ToString(dt.Rows[i]["事件描述"]);
                item.LoginMan = Convert.ToString(dt.Rows[i]["登录员"]);
                item.LoginST2 = Convert.ToString(dt.Rows[i]["登录站点"]);
                item.Position = Convert.ToString(dt.Rows[i]["坐标"]);
                item.Picture = Convert.ToString(dt.Rows[i]["图片"]);
                item.Recording = Convert.ToString(dt.Rows[i]["录音"]);
                list.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }
        /// <summary>
        /// 根据工单ID复制工单信息
        /// </summary>
        /// <param name="caseID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public CaseItem SaveCaseInfo(string caseID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // An empty caseID returns null and leaves both status values empty.
            if (string.IsNullOrEmpty(caseID)) { return null; }
            // The lookup uses the table's ID column. SaveCaseInfo(item) sets CaseID equal to ID,
            // so both identify the same row.
            string sql = "select * from CIV_GD_WX_CASELIST where ID = " + SqlNumber(caseID);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt != null && dt.Rows.Count > 0)
            {
                CaseItem caseItem = new CaseItem();
                // Only these fields are copied. The overload below calls Trim on every field it
                // reads, so this path relies on CaseItem giving non-null values to the fields left
                // unset here, such as CaseNO, Code and ContactTel.
                caseItem.EventSource = Convert.ToString(dt.Rows[0]["EventSource"]);
                caseItem.EventID = Convert.ToString(dt.Rows[0]["EventID"]);
                caseItem.Level = Convert.ToString(dt.Rows[0]["处理级别"]);
                caseItem.ReportMan = Convert.ToString(dt.Rows[0]["反映人"]);
                caseItem.ReportGroup = Convert.ToString(dt.Rows[0]["反映人部门"]);
                caseItem.ReportType = Convert.ToString(dt.Rows[0]["反映类别"]);
                caseItem.ReportContent = Convert.ToString(dt.Rows[0]["反映内容"]);
                DateTime occurTime = new DateTime();
                // The occurrence time is normalised to yyyy-MM-dd HH:mm:ss. An unparsable value
                // becomes 0001-01-01 00:00:00.
                DateTime.TryParse(dt.Rows[0]["发生时间"].ToString(), out occurTime);
                caseItem.OccurTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", occurTime);
                caseItem.AppointmentTime = Convert.ToString(dt.Rows[0]["预约时间"]);
                caseItem.Address = Convert.ToString(dt.Rows[0]["发生地址"]);
                caseItem.Remark = Convert.ToString(dt.Rows[0]["受理备注"]);
                caseItem.Description = Convert.ToString(dt.Rows[0]["事件描述"]);
                caseItem.Position = Convert.ToString(dt.Rows[0]["坐标"]);
                caseItem.Picture = Convert.ToString(dt.Rows[0]["图片"]);
                caseItem.Recording = Convert.ToString(dt.Rows[0]["录音"]);
                caseItem.UserCode = Convert.ToString(dt.Rows[0]["用户编号"]);
                caseItem.UserTel = Convert.ToString(dt.Rows[0]["用户电话"]);
                caseItem.UserTrueName = Convert.ToString(dt.Rows[0]["用户姓名"]);
                caseItem.Remark = Convert.ToString(dt.Rows[0]["受理备注"]);
                // Passing bCopy true forces a new insert even though the event already has a row,
                // so each call makes a fresh copy with its own ID.
                List <CaseItem> rtnList = SaveCaseInfo(caseItem,true, out statusCode, out errMsg);
                // The overload re-reads rows by the new CaseID. The first of them is the copy, and
                // null is returned when nothing is found.
                if (rtnList != null && rtnList.Count > 0)
                {
                    return rtnList[0];
                }
            }
            return null;
        }

        /// <summary>
        /// 根据事件信息保存工单信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="bCopy"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItem> SaveCaseInfo(CaseItem item, bool bCopy, out string statusCode, out string errMsg)
        {
            //新增工单
            string sql = string.Format("select * from CIV_GD_WX_CASELIST where EventID = {0}", SqlNumber(item.EventID));
            // A new row is inserted when the event has no work order yet, or when a copy is
            // requested. Otherwise the earliest existing row is reused and nothing is written.
            if (DatabaseHelper.Instance.GetRecordCount(sql, out errMsg) < 1 || bCopy)  //区县需求-案号可复制方便修改
            {
                // The order here must match both the column list and the numbered placeholders of
                // the INSERT below. Index 1 is EVENTID, the only value written without quotes.
                string[] datas = {
                    item.EventSource.Trim(),
                    item.EventID.Trim(),
                    item.CaseNO.Trim(),
                    item.Code.Trim(),
                    item.Receivetime.Trim(),
                    item.Level.Trim(),
                    item.ReportMan.Trim(),
                    item.ContactTel.Trim(),
                    item.MobilePhone.Trim(),
                    item.CID.Trim(),
                    item.Email.Trim(),
                    item.ReportDepartment.Trim(),
                    item.ReportType.Trim(),
                    item.ReportContent.Trim(),
                    item.ReportSource.Trim(),
                    item.ReportForm.Trim(),
                    item.ReportST.Trim(),
                    item.MeterState.Trim(),
                    item.OccurTime.Trim(),
                    item.AppointmentTime.Trim(),
                    item.AcceptDepartment.Trim(),
                    item.Address.Trim(),
                    item.Description.Trim(),
                    item.LoginMan.Trim(),
                    item.LoginST2.Trim(),
                    item.Position.Trim(),
                    item.Picture.Trim(),
                    item.Recording.Trim(),
                    item.UserCode.Trim(),
                    item.UserTel.Trim(),
                    item.UserTrueName.Trim(),
                    item.ReportGroup.Trim(),
                    item.Remark.Trim()};
                for (int j = 0; j < datas.Length; j++)
                {
                    // Index 1, the event id, keeps only digits and commas so it can stand
                    // unquoted. Every other value has its single quotes doubled.
                    datas[j] = j == 1 ? SqlNumber(datas[j]) : SqlText(datas[j]);
                }
                // New rows are written with EXIST = 1. The trailing SELECT @@IDENTITY returns the
                // identity generated by the insert as the scalar result.
                sql = @"insert into 
                                        CIV_GD_WX_CASELIST 
                                        (EVENTSOURCE,EVENTID,CASENO
                                        ,信息编号,接报时间,处理级别
                                        ,反映人,联系电话,手机
                                        ,客户号,Email,反映单位
                                        ,反映类别,反映内容,反映来源
                                        ,反映形式,反映区域,表位状态
                                        ,发生时间,预约时间,受理单位
                                        ,发生地址,事件描述,登录员
                                        ,登录站点,坐标,图片,录音
                                        ,用户编号,用户电话,用户姓名,反映人部门,受理备注
                                        ,EXIST)
                                        values
                                        ('{0}',{1},'{2}'
                                        ,'{3}','{4}','{5}'
                                        ,'{6}','{7}','{8}'
                                        ,'{9}','{10}','{11}'
                                        ,'{12}','{13}','{14}'
                                        ,'{15}','{16}','{17}'
                                        ,'{18}','{19}','{20}'
                                        ,'{21}','{22}','{23}'
                                        ,'{24}','{25}','{26}','{27}'
                                        ,'{28}','{29}','{30}','{31}','{32}'
                                        ,1);SELECT @@IDENTITY";
                sql = string.Format(sql, datas);
                object obj = DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg);
                // The identity becomes both the return key and item.CaseID. A non-empty errMsg
                // aborts with status 1003 before any numbering is done.
                int iRtn = Convert.ToInt32(obj);
                item.CaseID = Convert.ToString(obj);
                if (iRtn < 0 || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX1003:保存事件基础信息失败";
                    return null;
                }
                string CaseNO = "";
                // Builds the bill number: the identity padded to seven digits, prefixed by the
                // last two digits of the current year. An identity of 42 gives 0000042 after that
                // prefix.
                CaseNO = string.Format("{0:0000000}",iRtn);
                CaseNO = DateTime.Now.Year.ToString().Substring(2, 2) + CaseNO;
                // Sets 工单编号 and copies the identity into CaseID. The re-read below and the later
                // edit, feedback and flow statements all find the row through CaseID.
                sql = "update CIV_GD_WX_CASELIST set 工单编号 = '"+CaseNO+"', CaseID = "+iRtn.ToString()+" where EXIST = 1 and EventID=" + SqlNumber(item.EventID) + " and ID="+iRtn;
                // If this update fails, status 1003 is set but the method still goes on to re-read
                // and return the row.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg) < 0 || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX51003:更新事件工单编号失败";
                }
                else
                {
                    statusCode = "0000";
                    errMsg = "";
                }
                item.CaseID = iRtn.ToString();
            }
            else
            {
                // When reusing existing rows, ordering by ID picks the oldest work order of the
                // event.
                sql = sql + " order by ID";
                DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                item.CaseID = dtTemp.Rows[0]["ID"].ToString();
                statusCode = "0000";
                errMsg = "";
            }
            // The row is re-read by CaseID so that the returned item carries the values stored in
            // the database, including the new bill number.
            sql = string.Format("select * from CIV_GD_WX_CASELIST where CaseID = {0} and (CASENO is not null or CASENO != '')", item.CaseID);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件信息失败，请联系DBA";
                return null;
            }
            // Only some columns are mapped back. For example, 登录员 and 坐标 are read, but the
            // dispatcher columns written by LaunchWXFlow are not.
            List<CaseItem> list = new List<CaseItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                CaseItem caseItem = new CaseItem();
                caseItem.CaseID = Convert.ToString(dt.Rows[i]["CaseID"]);
                caseItem.BillCode = Convert.ToString(dt.Rows[i]["工单编号"]);
                caseItem.EventSource = Convert.ToString(dt.Rows[i]["EventSource"]);
                caseItem.EventID = Convert.ToString(dt.Rows[i]["EventID"]);
                caseItem.CaseNO = Convert.ToString(dt.Rows[i]["CaseNO"]);
                caseItem.Code = Convert.ToString(dt.Rows[i]["工单编号"]);
                caseItem.Receivetime = Convert.ToString(dt.Rows[i]["接报时间"]);
                caseItem.Level = Convert.ToString(dt.Rows[i]["处理级别"]);
                caseItem.ReportMan = Convert.ToString(dt.Rows[i]["反映人"]);
                caseItem.ReportGroup = Convert.ToString(dt.Rows[i]["反映人部门"]);
                caseItem.ContactTel = Convert.ToString(dt.Rows[i]["联系电话"]);
                caseItem.MobilePhone = Convert.ToString(dt.Rows[i]["手机"]);
                caseItem.CID = Convert.ToString(dt.Rows[i]["客户号"]);
                caseItem.Email = Convert.ToString(dt.Rows[i]["Email"]);
                caseItem.ReportDepartment = Convert.ToString(dt.Rows[i]["反映单位"]);
                caseItem.ReportType = Convert.ToString(dt.Rows[i]["反映类别"]);
                caseItem.ReportContent = Convert.ToString(dt.Rows[i]["反映内容"]);
                caseItem.ReportSource = Convert.ToString(dt.Rows[i]["反映来源"]);
                caseItem.ReportForm = Convert.ToString(dt.Rows[i]["反映形式"]);
                caseItem.ReportST = Convert.ToString(dt.Rows[i]["反映区域"]);
                caseItem.MeterState = Convert.ToString(dt.Rows[i]["表位状态"]);
                DateTime occurTime = new DateTime();
                DateTime.TryParse(dt.Rows[i]["发生时间"].ToString(), out occurTime);
                caseItem.OccurTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", occurTime);
                caseItem.AppointmentTime = Convert.ToString(dt.Rows[i]["预约时间"]);
                caseItem.AcceptDepartment = Convert.ToString(dt.Rows[i]["受理单位"]);
                caseItem.Address = Convert.ToString(dt.Rows[i]["发生地址"]);
                caseItem.Remark = Convert.ToString(dt.Rows[i]["受理备注"]);
                caseItem.Description = Convert.ToString(dt.Rows[i]["事件描述"]);
                caseItem.LoginMan = Convert.ToString(dt.Rows[i]["登录员"]);
                caseItem.LoginST2 = Convert.ToString(dt.Rows[i]["登录站点"]);
                caseItem.Position = Convert.ToString(dt.Rows[i]["坐标"]);
                caseItem.Picture = Convert.ToString(dt.Rows[i]["图片"]);
                caseItem.Recording = Convert.ToString(dt.Rows[i]["录音"]);
                caseItem.UserCode = Convert.ToString(dt.Rows[i]["用户编号"]);
                caseItem.UserTel = Convert.ToString(dt.Rows[i]["用户电话"]);
                caseItem.UserTrueName = Convert.ToString(dt.Rows[i]["用户姓名"]);
                list.Add(caseItem);
            }
            return list;
        }

        /// <summary>
        /// 修改工单信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int EditCaseInfo(CaseItem item, out string statusCode, out string errMsg)
        {
            int iRtn = 0;
            // Only Description and Remark go through DBTool.ProcessSqlStr. A rejection returns -1
            // with status 4003 before any update.
            if (!DBTool.ProcessSqlStr(item.Description) || !DBTool.ProcessSqlStr(item.Remark))
            {
                statusCode = "4003";
                errMsg = "EX4001:用户请求存在SQL注入风险，无法保存。";
                return -1;
            }
            // Only level, address, description and remark can be edited. The target is chosen by
            // CaseID, which keeps only digits and commas.
            string sql = string.Format(@"update CIV_GD_WX_CASELIST set 
                                             处理级别='{0}'
                                            ,发生地址='{1}'
                                            ,事件描述='{2}'
                                            ,受理备注='{3}'
                                            where CaseID={4}", SqlText(item.Level), SqlText(item.Address), SqlText(item.Description), SqlText(item.Remark), SqlNumber(item.CaseID));
            iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // A negative count or any error text fails with -1. Zero matched rows still reports
            // "0000" and returns 0.
            if (iRtn < 0 || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX51003:工单信息保存失败，请联系DBA";
                return -1;
            }
            statusCode = "0000";
            return iRtn;
        }

        /// <summary>
        /// 退回上一级
        /// </summary>
        /// <param name="dispatchMan"></param>
        /// <param name="dispatchManID"></param>
        /// <param name="flowName"></param>
        /// <param name="eventID"></param>
        /// <param name="opinion"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GiveBackToWorker(string dispatchMan, string dispatchManID, string flowName, string eventID, string opinion, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // Finds the repair staff IDs that gave feedback on this event's work orders that have
            // no flow case number yet, and that do not appear on any of the event's work orders
            // that already have one.
            string sql = string.Format(@"
	                SELECT distinct t2.维修人员ID  
                    FROM CIV_GD_WX_CASELIST t1 JOIN CIV_GD_WX_FEEDBACK t2 ON t1.CaseID = t2.CaseID
                    WHERE
	                t1.EVENTID = '{0}'
	                AND (t1.CASENO = '' OR t1.CASENO IS NULL)
                    AND t2.维修人员ID NOT IN
                    (
	                    SELECT t2.维修人员ID 
		                FROM CIV_GD_WX_CASELIST t1 JOIN CIV_GD_WX_FEEDBACK t2 ON t1.CaseID = t2.CaseID
	                    WHERE
		                t1.EVENTID = '{0}'    
	                    AND (t1.CASENO IS NOT NULL AND t1.CASENO != '')
	                )", SqlText(eventID));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // If no such staff member exists, 0 is returned with empty status and message, and
            // nothing is dispatched.
            if(dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return 0;
            }
            string underTakeMan = "";
            // The IDs are joined with commas. For example, rows 12 and 15 give "12,15" once the
            // trailing comma is trimmed.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                underTakeMan += dt.Rows[i]["维修人员ID"].ToString();
                underTakeMan += ",";
            }
            underTakeMan = underTakeMan.Trim(',');
            // The oldest work order of the event serves as the template that LaunchWXFlow copies.
            sql = string.Format("select CaseID from CIV_GD_WX_CASELIST where EventID = {0} order by ID", SqlNumber(eventID));
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt1 == null || dt1.Rows == null || dt1.Rows.Count < 1)
            {
                return 0;
            }
            string caseID = dt1.Rows[0]["CaseID"].ToString();
            // Only the first ID in underTakeMan is dispatched, because LaunchWXFlow stops after
            // its first loop pass.
            return LaunchWXFlow(dispatchMan, dispatchManID, flowName, underTakeMan, caseID, eventID, opinion, out statusCode, out errMsg);
        }
        /// <summary>
        /// 发起维修派单流程
        /// </summary>
        /// <returns></returns>
        public int LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan, string caseID, string eventID, string opinion, out string statusCode, out string errMsg)
        {
            // Every step runs inside one try block. Any exception ends the method with status
            // 1001, the exception message and a return of 0. Writes that already succeeded are not
            // undone in this method.
            try
            {
                string flownum = "";//只会用一个工作流流程
                //1.完善统一工作流公共表
                int dispatchManId = 0;
                // Convert.ToInt32 throws on a non-numeric dispatcher ID. That exception is caught
                // below and reported as 1001.
                dispatchManId = Convert.ToInt32(dispatchManID);
                string[] underTakeManList = underTakeMan.Split(',');
                for (int i = 0; i < underTakeManList.Length; i++)
                {
                    // Only the first assignee is handled, so the loop runs at most once.
                    if (i > 0) { break; }//仅进行第一次派发操作
                    // The template row is copied first. Every later statement uses the copy's new
                    // CaseID, so the original work order is left unchanged.
                    caseID = SaveCaseInfo(caseID, out statusCode, out errMsg).CaseID;
                    if (string.IsNullOrEmpty(caseID)) { throw new Exception("工单复制异常"); }
                    string uid = underTakeManList[i];
                    string underTakeManId = "";
                    // An entry of the form "x/y" creates the workflow case with the whole
                    // underTakeMan string and takes the part after the slash as the user ID. A
                    // plain entry is used as the ID directly.
                    if (uid.Split('/').Length > 1)
                    {
                        flownum = WorkFlowSupport.WFCreateNewCase(flowName, underTakeMan, dispatchManId, "", opinion);//创建流程
                        underTakeManId = uid.Split('/')[1];
                    }
                    else
                    {
                        flownum = WorkFlowSupport.WFCreateNewCase(flowName, dispatchManId, uid, "", opinion);//创建流程
                        underTakeManId = uid;
                    }
                    // An empty flow number means the workflow case was not created. The method
                    // aborts before any link or feedback rows are written.
                    if (flownum == "") 
                    { 
                        throw new Exception("工作流案卷创建失败"); 
                    }
                    string sql = "";
                    int iRtn = 0;
                    // Records which workflow case belongs to which work order, stamped with the
                    // server's local time.
                    sql = string.Format("Insert into CIV_GD_WX_CASE_FLOW(CaseNO, CaseID, CreateTime) values('{0}','{1}','{2}');", SqlText(flownum), caseID, DateTime.Now.ToString());
                    iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                    if (errMsg != "" || iRtn < 0) 
                    {
                        throw new Exception(errMsg);
                    }
                    //反馈信息 
                    string underTakeName = WorkFlowSupport.GetUserNameByID(Convert.ToInt32(underTakeManId));
                    string orgName = "";
                    try
                    {
                        // The department lookup is optional. Any failure, including an empty
                        // result, leaves orgName empty instead of aborting.
                        orgName = WorkFlowSupport.GetDepartmentByUserID2(Convert.ToInt32(underTakeManId))[0];
                    }
                    catch (Exception) { }
                    // The feedback row starts in state 未接受. Its 维修人员ID is what GiveBackToWorker
                    // later reads to find staff to send work back to.
                    sql = "insert into CIV_GD_WX_FEEDBACK (CaseID,处理状态,维修人员,维修人员部门,维修人员ID) values ('{0}','未接受','{1}','{2}',{3})";
                    sql = string.Format(sql, caseID, SqlText(underTakeName), SqlText(orgName), underTakeManId);
                    iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                    if (errMsg != "") 
                    {
                        throw new Exception(errMsg);
                    }
                    // Writing the flow number into CASENO marks this copy as dispatched.
                    // GiveBackToWorker depends on this when it separates work orders that have a
                    // case number from those that do not.
                    sql = "update CIV_GD_WX_CASELIST set CASENO='{0}',派单员ID={1},派单员='{2}' where CaseID = {3}";
                    sql = string.Format(sql, SqlText(flownum), SqlNumber(dispatchManID), SqlText(dispatchMan), caseID);
                    iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                    if (errMsg != "" || iRtn < 0)
                    {
                        throw new Exception(errMsg);
                    }
                    // Reads the SQL Server catalog to see whether CIV_GD_PATROLEVENT has a BACKMAN
                    // column, the same optional column that GetEventBoxWithPaging maps.
                    string judgeBackman = @"select * from sys.syscolumns where id = 
                            (select object_id from sys.objects where name='CIV_GD_PATROLEVENT') 
                            and name='BACKMAN'";
                    if (DatabaseHelper.Instance.GetRecordCount(judgeBackman, out errMsg) > 0)
                    {
                        sql = "update CIV_GD_PATROLEVENT set EVENTSTATE='{0}', BACKMAN = '{1}', REASON='{2}' where ID = {3}";
                        // The event moves to 已分派, and BACKMAN and REASON are cleared.
                        // DeleteEventInTab will not soft-delete rows in this state.
                        sql = string.Format(sql, "已分派", "", "", SqlNumber(eventID));
                        iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                        if (errMsg != "" || iRtn < 0) { throw new Exception(errMsg); }
                    }
                    else
                    {
                        sql = "update CIV_GD_PATROLEVENT set EVENTSTATE='{0}', REASON='{1}' where ID = {2}";
                        // The same state change for schemas without BACKMAN, clearing only REASON.
                        sql = string.Format(sql, "已分派", "", SqlNumber(eventID));
                        iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                        if (errMsg != "" || iRtn < 0) { throw new Exception(errMsg); }
                    }
                }
            }
            catch (Exception exp)
            {
                errMsg = exp.Message;
                statusCode = "1001";
                return 0;
            }
            // Success returns 1 with status "0000".
            statusCode = "0000";
            errMsg = "";
            return 1;
        }

        /// <summary>
        /// 获取事件列表
        /// </summary>
        /// <param name="pageSize">每页事件数量</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="reporterName">上报人名称</param>
        /// <param name="total">返回条数</param>
        /// <returns></returns>
        public List<PatrolEventItem> GetPatrolEventList(string pageSize, string pageIndex, string startTime, string endTime, string reporterName, string departName, out int total)
        {
            // int.Parse throws on empty or non-numeric paging values. This method has no status
            // outputs for reporting that.
            int pzNum = int.Parse(pageSize);
            int pageIndexNum = int.Parse(pageIndex);
            string errMsg = "";
            // Time bounds and names have their quotes doubled. The time strings go into a BETWEEN,
            // so both ends are inclusive.
            startTime = SqlText(startTime);
            endTime = SqlText(endTime);
            reporterName = SqlText(reporterName);
            departName = SqlText(departName);
            // 先select top (每页数量) * from 表 where 条件 order by 字段 desc
            // 再select  topX * from （1）表 order by 字段 asc

            // 最后把每页数量和pageSize 比较， 小于的话用每页数量当作每页的数量
            int pageSizeTemp = pzNum;

            //先查询根据条件查询数量
            string sql1 = "";
            // Three query shapes: no name filters; department only; or reporter name. A reporter
            // name takes precedence even when a department is also given.
            if (string.IsNullOrEmpty(reporterName) && string.IsNullOrEmpty(departName))
            {
                sql1 = " select count(*) from CIV_GD_PATROLEVENT  where REPORTTIME between '" + startTime + "' and '" + endTime + "'";
            }
            else if (string.IsNullOrEmpty(reporterName) && !string.IsNullOrEmpty(departName))
            {
                sql1 = " select count(*) from CIV_GD_PATROLEVENT  where REPORTTIME between '" + startTime + "' and '" + endTime + "'";
                // The department filter keeps reporters whose names belong to users linked through
                // FLOW_USER_ROLE to a FLOW_GROUPS group with that name.
                sql1 += " and REPORTERNAME in (\r\n" +
                        @"                                    SELECT FLOW_USERS.名称
                                        FROM FLOW_USER_ROLE, FLOW_USERS, FLOW_GROUPS
                                     where FLOW_USERS.用户ID=[FLOW_USER_ROLE].用户ID and [FLOW_USER_ROLE].机构ID = [FLOW_GROUPS].机构ID
                                        and [FLOW_GROUPS].名称='" + departName + "' )";
            }
            else
            {
                sql1 = " select count(*) from CIV_GD_PATROLEVENT  where REPORTTIME between '" + startTime + "' and '" + endTime + "'";
                sql1 += " and REPORTERNAME='" + reporterName + "'";
            }
            
            // The count is read from the first cell of the first table. Neither this count nor the
            // page query below filters on EXIST.
            DataTable dtCount = DatabaseHelper.Instance.ExecuteDataSet(sql1, ref errMsg).Tables[0];
            int dataCount = int.Parse(dtCount.Rows[0][0].ToString());
            total = dataCount;
            // A page that starts past the last row returns an empty list, with total still set.
            // With size 10 and 25 rows, page 4 starts at 31, which is more than 25, so it is
            // empty.
            if ((pageIndexNum - 1) * pzNum + 1 > dataCount)//请求页为空
            {
                return new List<PatrolEventItem>();
            }
            else
            {
                // For the last, partial page, the size shrinks to the remaining rows. With size
                // 10, page 3 and 25 rows, 30 > 25 and 20 < 25, so pageSizeTemp becomes 5.
                if (pageIndexNum * pzNum > dataCount && (pageIndexNum - 1) * pzNum < dataCount)//属于最后一页，且有数据
                {
                    pageSizeTemp = dataCount - (pageIndexNum - 1) * pzNum;
                }
            }
            
            string sql = "";
            if (string.IsNullOrEmpty(reporterName) && string.IsNullOrEmpty(departName))
            {
                // Pages with nested TOP queries. The inner query takes the newest size×page rows,
                // the middle one takes the oldest pageSizeTemp of those, and the outer one
                // restores newest-first order. Without the shrunk size, page 3 of 25 rows would
                // return rows 16–25.
                sql = @"select * from 
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GD_PATROLEVENT] where
                                [REPORTTIME] between '" + startTime + "' and '" + endTime + "' order by [REPORTTIME] desc) t1" +
                            @" order by [REPORTTIME] asc) t2
                            order by [REPORTTIME] desc";
            }
            else if (string.IsNullOrEmpty(reporterName) && !string.IsNullOrEmpty(departName))
            {
                sql = @"select * from 
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GD_PATROLEVENT] where REPORTERNAME in
                                (
                                    SELECT FLOW_USERS.名称
                                        FROM FLOW_USER_ROLE, FLOW_USERS, FLOW_GROUPS
                                     where FLOW_USERS.用户ID=[FLOW_USER_ROLE].用户ID and [FLOW_USER_ROLE].机构ID = [FLOW_GROUPS].机构ID
                                        and [FLOW_GROUPS].名称='" + departName + "' ) and" +
                                @"[REPORTTIME] between '" + startTime + "' and '" + endTime + "' order by [REPORTTIME] desc) t1" +
                            @"
                            order by [REPORTTIME] asc) t2
                            order by [REPORTTIME] desc";
            }
            else
            {
                sql = @"select * from 
                            (select top({0}) * from 
                            (select top({1})* from [CIV_GD_PATROLEVENT] where REPORTERNAME='" + reporterName + @"' and " +
                                @"[REPORTTIME] between '" + startTime + "' and '" + endTime + "' order by [REPORTTIME] desc) t1" +
                            @"
                            order by [REPORTTIME] asc) t2
                            order by [REPORTTIME] desc";
            }
            
            // {0} receives the page size, reduced on the last page, and {1} receives the inner TOP
            // count, page size × page index. With size 10 and page 3 these are 5 or 10, and 30.
            string[] cmdSGDeal = new string[] { pageSizeTemp + "", (pzNum * pageIndexNum) + "" };

            sql = String.Format(sql, cmdSGDeal);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On failure the error text stays in a local variable, so the caller sees only null,
            // with total already set.
            if (dt == null || errMsg != "")
            {
                errMsg = "EX31004:获取指定工程上报的工程状态,可能需要更新数据库,请联系DBA";
                return null;
            }
            List<PatrolEventItem> itemList = new List<PatrolEventItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                PatrolEventItem item = new PatrolEventItem();
                item.EventSource = dt.Rows[i]["EVENTSOURCE"].ToString();
                item.EventState = dt.Rows[i]["EVENTSTATE"].ToString();
                item.EventType = dt.Rows[i]["EventType"].ToString();
                item.EventClass = dt.Rows[i]["EVENTCLASS"].ToString();
                item.Position = dt.Rows[i]["POSITION"].ToString();
                item.Address = dt.Rows[i]["ADDRESS"].ToString();
                item.Description = dt.Rows[i]["DESCRIPTION"].ToString();
                item.Images = dt.Rows[i]["IMAGES"].ToString();
                item.Audios = dt.Rows[i]["AUDIOS"].ToString();
                item.ReporterId = dt.Rows[i]["REPORTERID"].ToString();
                item.ReporterName = dt.Rows[i]["REPORTERNAME"].ToString();
                // ReportTime is the raw ToString of the column, so its format follows the current
                // culture. GetEventBoxWithPaging formats it explicitly.
                item.ReportTime = dt.Rows[i]["REPORTTIME"].ToString();
                itemList.Add(item);
            }
            return itemList;
        }

        /// <summary>
        /// 删除巡检事件
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int DeleteEventInTab(string ID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            int iRtn = -1;
            // A blank ID returns -1 with status EX31001 and makes no database call.
            if (string.IsNullOrWhiteSpace(ID))
            {
                statusCode = "EX31001";
                errMsg = "请输入正确的查询条件";
                return iRtn;
            }
            // ID may be a comma list. SqlNumber keeps digits and commas, so "3, 7,9" becomes
            // "3,7,9". Rows are soft-deleted by setting EXIST to 0, and rows in state 已分派 are
            // skipped.
            string sql = string.Format("update CIV_GD_PATROLEVENT set EXIST=0 where ID in ({0}) and EVENTSTATE != '已分派';", SqlNumber(ID));
            iRtn = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // A negative count or an error fails with EX31002. Zero affected rows, for example
            // only dispatched IDs, returns 0 with empty status.
            if (iRtn < 0 || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "操作数据库失败," + errMsg;
            }
            return iRtn;
        }
        /// <summary>
        /// 获取查询条件-上报部门名录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetReportDepartsList(string UserID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> departList = new List<string>();
            // Lists the distinct, non-empty reporting groups of visible events, excluding events
            // whose type is 管网普查.
            string sql = string.Format(@"select REPORTERGROUP from CIV_GD_PATROLEVENT 
            where 
            REPORTERGROUP is not null and REPORTERGROUP <> '' 
            and (EXIST=1 or EXIST is null) 
            and EventType <> '管网普查'
            group by REPORTERGROUP");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On failure an empty list is returned rather than null, so callers must check
            // statusCode to tell an error from "no departments".
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX31002";
                errMsg = "操作数据库失败,原因是" + errMsg;
                return departList;
            }
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string depart = dt.Rows[i]["REPORTERGROUP"].ToString();
                    departList.Add(depart);
                }
            }
            return departList;
        }
        /// <summary>
        /// Returns the distinct reporter names among visible, non-管网普查 events with a non-empty
        /// group, limited to one group when depart is given. The same status convention applies:
        /// empty on success, EX31002 on failure.
        /// </summary>
        public List<string> GetReportDepartUserList(string depart, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            List<string> userList = new List<string>();
            string sql = @"select REPORTERNAME from CIV_GD_PATROLEVENT 
            where 
            REPORTERGROUP is not null and REPORTERGROUP <> '' 
            and (EXIST=1 or EXIST is null) 
            and EventType <> '管网普查'";
            if (!string.IsNullOrWhiteSpace(depart))
            {
                // The {0} placeholder is added only when a department is given. Otherwise
                // string.Format below finds no placeholder and ignores its argument.
                sql += " and REPORTERGROUP = '{0}' ";
            }
            sql += " group by REPORTERNAME";
            // Any literal brace in the SQL built above would break this Format call, because the
            // whole statement is treated as a format string.
            sql = string.Format(sql, SqlText(depart));

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX31002";
                errMsg = "操作数据库失败,原因是" + errMsg;
                return userList;
            }
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string depart2 = dt.Rows[i]["REPORTERNAME"].ToString();
                    userList.Add(depart2);
                }
            }
            return userList;
        }
        /// <summary>
        /// 添加事件的查看状态
        /// </summary>
        /// <param name="EventID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string AddEventReadState(string EventID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Marks one event as read. The ID keeps only digits and commas, so a list such as
            // "4,5" also fits the equality only as its digits allow.
            string sql = string.Format("update CIV_GD_PATROLEVENT set ISREAD = 1 where ID = {0}", SqlNumber(EventID));
            // Fewer than one affected row returns "error" with status 1004. Success returns an
            // empty string with "0000".
            if (DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg) < 1)
            {
                statusCode = "1004";
                return "error";
            }
            return "";
        }

        /// <summary>
        /// 获得未查看的事件数量
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string GetEventUnreadNum(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Counts visible events still in state 未处理 whose ISREAD is null. Each successful
            // AddEventReadState call takes one event out of this count.
            string sql = string.Format("select * from CIV_GD_PATROLEVENT where EVENTSTATE = '未处理' and (Exist = 1 or Exist is null) and ISREAD is null");
            int unReadNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // The count is returned as a string. Any error text from the helper yields "error"
            // with status 1004.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return "error";
            }
            return unReadNum.ToString();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can be placed between quotes: O'Neil becomes
            // O''Neil. Null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 仅保留数字与逗号，用于拼接ID
        /// </summary>
        private static string SqlNumber(string value)
        {
            // Keeps digits and commas for unquoted id values: "12, 3a" becomes "12,3". A value
            // with no digits becomes empty. Null passes through.
            return value == null ? null : new string(value.Where(c => char.IsDigit(c) || c == ',').ToArray());
        }

        /// <summary>
        /// 仅保留字段名允许的字符
        /// </summary>
        private static string SqlName(string value)
        {
            // Keeps letters, digits, underscore and dot for column names: "t.ID desc" becomes
            // "t.IDdesc". Null passes through.
            return value == null ? null : new string(value.Where(c => char.IsLetterOrDigit(c) || c == '_' || c == '.').ToArray());
        }
    }
}
