/*
 * Reads and writes patrol events and the case (work-order) rows tied to them, sending SQL text to
 * DatabaseHelper.PatrolDBInstance. Caller values reach the SQL only through SqlText, which doubles
 * single quotes, or SqlNumber, which lets only integer text through. Events can be filtered,
 * counted and paged, and their state can be changed. Cases can be read, created once per event, or
 * edited. LaunchWXFlow opens a workflow case, links it to the case row, marks the event dispatched
 * and adds a feedback row. It relies on the CaseID that SaveCaseInfo produces. Every public method
 * reports through statusCode and errMsg, with "0000" meaning success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using DatabaseDAL;
using GalroRex;
using CaseItem = MapgisCity_BRITENIX_Product.CaseItem;

namespace MapgisCity_ELRINIX
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls. All state lives in the
    /// database behind DatabaseHelper.PatrolDBInstance.
    /// </summary>
    public class EventManageOper
    {
        /// <summary>
        /// 获取事件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortField"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItem> GetEventBoxWithPaging(int pageSize, int pageNum, string sortField, string direction,
                                                     string eventState, string eventType, string eventInfo,
                                                     out int totalNum, out string statusCode, out string errMsg)
        {
            // The out parameters must be set on every path. totalNum starts at 0 so that it has a
            // value before the count query runs.
            totalNum = 0;
            //从表[CIV_GD_PATROLEVENT]，获取全部数据列表
            string sqlStr = @"select eventTb.ID
                                    ,eventTb.EVENTSOURCE
                                    ,eventTb.EVENTSTATE
                                    ,eventTb.EVENTTYPE
                                    ,eventTb.EVENTCLASS
                                    ,eventTb.POSITION
                                    ,eventTb.DISTRICTNAME
                                    ,eventTb.USERCODE
                                    ,eventTb.USERTEL
                                    ,eventTb.USERNAME
                                    ,eventTb.ADDRESS
                                    ,eventTb.DESCRIPTION
                                    ,eventTb.IMAGES
                                    ,eventTb.AUDIOS
                                    ,eventTb.REPORTERID
                                    ,eventTb.REPORTERNAME
                                    ,eventTb.REPORTERGROUP
                                    ,eventTb.REPORTTIME
                                    ,eventTb.REASON
                                    from CIV_GD_PATROLEVENT eventTb 
                                    where 1=1 ";
            //根据上报状态过滤表数据
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // eventState is a comma-separated list. For example, "a,b" becomes EVENTSTATE in
                // ('a','b'). The items are not trimmed, so "a, b" matches the value " b" with its
                // leading space.
                string[] eSts = eventState.Split(',');
                // Gathers one quoted, escaped literal per item, each followed by a comma. The
                // trailing comma is removed when the clause is appended below.
                string strSearch = "";
                foreach (string item in eSts)
                {
                    strSearch += string.Format("'{0}',", SqlText(item));
                }
                strSearch.TrimEnd(',');
                sqlStr = sqlStr + string.Format(" and EVENTSTATE in ({0})", strSearch.TrimEnd(','));
            }
            //根据事件类型过滤表数据
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                // The event type must match exactly after trimming. An empty or whitespace value
                // adds no condition, so every type is returned.
                sqlStr = sqlStr + " and EVENTTYPE= '" + SqlText(eventType.Trim()) + "'";
            }
            //根据事件描述过滤表数据
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // A single keyword is matched as a substring in four columns, and a row is kept if
                // any one of them contains it. The same escaped text fills all four {0} slots.
                sqlStr += string.Format(" and (ADDRESS like '%{0}%' or DESCRIPTION like '%{0}%' or REPORTERNAME like '%{0}%' or EVENTCLASS like '%{0}%')", SqlText(eventInfo.Trim()));
            }
            //获取查询的记录总数
            totalNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(sqlStr, out errMsg);
            //如果进行分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortField))
            {
                //计算要获取多少行
                int _intStartRowNum = pageSize * (pageNum - 1) + 1;
                // Both bounds come from pageSize and pageNum. For pageSize 10 and pageNum 3, start
                // is 21 and end is 31. How GetPagedQuerySql2 treats the end value is decided
                // inside that helper.
                int _intEndRowNum = pageSize * (pageNum) + 1;

                // The sort column passes through EventSortField, so only a listed column, or ID,
                // reaches the ORDER BY. Sorting is descending only when direction is exactly
                // "desc" in lower case; any other value sorts ascending.
                sqlStr = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(sqlStr, EventSortField(sortField), _intStartRowNum, _intEndRowNum, direction == "desc");
            }
            //获取数据表
            DataTable _dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlStr, out errMsg);

            // The database helper must leave errMsg as "" on success. A null errMsg also counts as
            // a failure here, because null != "" is true.
            if (_dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            // An empty result gives an empty list with status "0000", not null. Null is returned
            // only on a read failure.
            List<EventItem> _list = new List<EventItem>();
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                var _item = new EventItem();
                // ID is converted strictly. A DBNull or non-numeric ID throws here, and the
                // exception is not caught in this method.
                _item.ID = Convert.ToInt32(_dt.Rows[i]["ID"]);
                _item.EventSource = _dt.Rows[i]["EventSource"].ToString();
                _item.DistrictName = Convert.ToString(_dt.Rows[i]["DistrictName"]);
                _item.Address = Convert.ToString(_dt.Rows[i]["Address"]);
                _item.UserCode = Convert.ToString(_dt.Rows[i]["UserCode"]);
                _item.UserTel = Convert.ToString(_dt.Rows[i]["UserTel"]);
                _item.UserName = Convert.ToString(_dt.Rows[i]["UserName"]);
                _item.Audios = Convert.ToString(_dt.Rows[i]["Audios"]);
                _item.Description = Convert.ToString(_dt.Rows[i]["Description"]);
                _item.EventClass = Convert.ToString(_dt.Rows[i]["EventClass"]);
                _item.EventState = Convert.ToString(_dt.Rows[i]["EventState"]);
                _item.EventType = Convert.ToString(_dt.Rows[i]["EventType"]);
                _item.Images = Convert.ToString(_dt.Rows[i]["Images"]);
                _item.Position = Convert.ToString(_dt.Rows[i]["Position"]);

                int tempID = 0;
                // ReporterID is read leniently. A DBNull, empty or non-numeric value leaves tempID
                // at 0 instead of throwing.
                int.TryParse(_dt.Rows[i]["ReporterID"].ToString(), out tempID);
                _item.ReporterID = tempID;

                _item.ReporterName = Convert.ToString(_dt.Rows[i]["ReporterName"]);
                _item.ReporterGroup = Convert.ToString(_dt.Rows[i]["ReporterGroup"]);
                _item.ReportTime = Convert.ToString(_dt.Rows[i]["ReportTime"]);
                _item.Reason = Convert.ToString(_dt.Rows[i]["Reason"]);

                _list.Add(_item);
            }
            statusCode = "0000";
            errMsg = "";
            return _list;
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
            // num holds the number of rows the UPDATE changed. That count alone decides which
            // status is returned.
            int num = 0;
            if (eventID < 0)
            {
                statusCode = "3001";
                errMsg = "EX3001:事件信息不存在，请核查";
            }

            // Sets the state and the reason together. An empty opinion still overwrites REASON
            // with an empty string.
            string editStr = @"update CIV_GD_PATROLEVENT set EVENTSTATE='{0}'
                                    , REASON='{1}' where ID = {2}";

            // A null eventStatus or opinion passes through SqlText as null. string.Format renders
            // null as empty, so the column is set to ''.
            editStr = string.Format(editStr, SqlText(eventStatus), SqlText(opinion), eventID);

            num = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(editStr, out errMsg);

            // One matching row gives 1. An ID that matches no row gives 0 and takes the "2001"
            // path, just as a failed statement would.
            if (num > 0)
            {
                statusCode = "0000";
                return num;
            }
            else
            {
                statusCode = "2001";
                errMsg = "EX2001:数据库操作失败，请联系DBA";
                return num;
            }
        }

        /// <summary>
        /// 获取案卷信息
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="statusCode">返回状态码；成功为“0000”</param>
        /// <param name="errMsg">失败信息</param>
        /// <returns></returns>
        public List<CaseItem> GetCaseInfoByEventID(int eventID, out string statusCode, out string errMsg)
        {
            // eventID is an int, so it is formatted straight into the SQL without SqlNumber. One
            // event can have several case rows, and each one becomes a list entry.
            string sqlSearch = string.Format(@"select * from CIV_GD_WX_CASELIST where EVENTID = {0}", eventID);
            DataTable _dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(sqlSearch, out errMsg);
            if (_dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件信息失败，请联系DBA";
                return null;
            }
            List<CaseItem> _list = new List<CaseItem>();
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                var _item = new CaseItem();
                // The column names must exist in the result. DataRow's indexer throws
                // ArgumentException for a missing column, and that exception leaves this method.
                _item.CaseID = Convert.ToString(_dt.Rows[i]["CaseID"]);
                // BillCode comes from the 工单编号 column, which SaveCaseInfo fills after the insert.
                // Code comes from 信息编号.
                _item.BillCode = Convert.ToString(_dt.Rows[i]["工单编号"]);
                _item.EventSource = Convert.ToString(_dt.Rows[i]["EventSource"]);
                _item.EventID = Convert.ToString(_dt.Rows[i]["EventID"]);
                _item.CaseNO = Convert.ToString(_dt.Rows[i]["CaseNO"]);
                _item.Code = Convert.ToString(_dt.Rows[i]["信息编号"]);
                _item.Receivetime = Convert.ToString(_dt.Rows[i]["接报时间"]);
                _item.Level = Convert.ToString(_dt.Rows[i]["处理级别"]);
                _item.ReportMan = Convert.ToString(_dt.Rows[i]["反映人"]);
                _item.ContactTel = Convert.ToString(_dt.Rows[i]["联系电话"]);
                _item.MobilePhone = Convert.ToString(_dt.Rows[i]["手机"]);
                _item.CID = Convert.ToString(_dt.Rows[i]["客户号"]);
                _item.Email = Convert.ToString(_dt.Rows[i]["Email"]);
                _item.UserCode = Convert.ToString(_dt.Rows[i]["用户编号"]);
                _item.UserTel = Convert.ToString(_dt.Rows[i]["用户电话"]);
                _item.UserTrueName = Convert.ToString(_dt.Rows[i]["用户姓名"]);
                _item.ReportDepartment = Convert.ToString(_dt.Rows[i]["反映单位"]);
                _item.ReportType = Convert.ToString(_dt.Rows[i]["反映类别"]);
                _item.ReportContent = Convert.ToString(_dt.Rows[i]["反映内容"]);
                _item.ReportSource = Convert.ToString(_dt.Rows[i]["反映来源"]);
                _item.ReportForm = Convert.ToString(_dt.Rows[i]["反映形式"]);
                _item.ReportST = Convert.ToString(_dt.Rows[i]["反映区域"]);
                _item.MeterState = Convert.ToString(_dt.Rows[i]["表位状态"]);
                _item.OccurTime = Convert.ToString(_dt.Rows[i]["发生时间"]);
                _item.AppointmentTime = Convert.ToString(_dt.Rows[i]["预约时间"]);
                _item.AcceptDepartment = Convert.ToString(_dt.Rows[i]["受理单位"]);
                _item.Address = Convert.ToString(_dt.Rows[i]["发生地址"]);
                _item.Remark = Convert.ToString(_dt.Rows[i]["受理备注"]);
                _item.Description = Convert.ToString(_dt.Rows[i]["事件描述"]);
                _item.LoginMan = Convert.ToString(_dt.Rows[i]["登录员"]);
                _item.LoginST2 = Convert.ToString(_dt.Rows[i]["登录站点"]);
                _item.Position = Convert.ToString(_dt.Rows[i]["坐标"]);
                _item.Picture = Convert.ToString(_dt.Rows[i]["图片"]);
                _item.Recording = Convert.ToString(_dt.Rows[i]["录音"]);
                _list.Add(_item);
            }
            statusCode = "0000";
            errMsg = "";
            return _list;
        }

        /// <summary>
        /// 保存案卷信息
        /// </summary>
        /// <param name="item">客户化对象</param>
        /// <param name="statusCode">返回状态码；成功为“0000”</param>
        /// <param name="errMsg">失败信息</param>
        /// <returns></returns>
        public List<CaseItem> SaveCaseInfo(CaseItem item, out string statusCode, out string errMsg)
        {
            // res holds the row count from the UPDATE that stamps the work-order number.
            int res = 0;
            // The existence check and the read at the end both use SqlNumber(item.EventID). A
            // non-numeric EventID becomes EventID = NULL, and under standard SQL null rules that
            // matches no row.
            string strSearch = string.Format(@"select * from CIV_GD_WX_CASELIST where EventID = {0}", SqlNumber(item.EventID));

            //获取立案记录
            int resNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(strSearch, out errMsg);

            // A case row is inserted only when none exists for the event yet. If one exists, the
            // existing rows are returned unchanged and item is ignored.
            if (resNum < 1)
            {
                // The order of this array must match the column list in the INSERT: 32 values for
                // placeholders {0} to {31}. Every listed property must be non-null, because
                // .Trim() is called on each one.
                string[] _values ={  item.EventSource.Trim(), item.EventID.Trim(), item.CaseNO.Trim(),
                                    item.Code.Trim(),item.Receivetime.Trim(), item.Level.Trim(), item.ReportMan.Trim(), 
                                    item.ContactTel.Trim(),item.MobilePhone.Trim(), item.CID.Trim(),item.Email.Trim(),
                                    item.ReportDepartment.Trim(), item.ReportType.Trim(),item.ReportContent.Trim(),
                                    item.ReportSource.Trim(), item.ReportForm.Trim(),item.ReportST.Trim(), item.MeterState.Trim(),
                                    item.OccurTime.Trim(), item.AppointmentTime.Trim(),item.AcceptDepartment.Trim(), 
                                    item.Address.Trim(), item.Description.Trim(),item.LoginMan.Trim(), item.LoginST2.Trim(), 
                                    item.Position.Trim(),item.Picture.Trim(), item.Recording.Trim(),
                                    item.UserCode.Trim(), item.UserTel.Trim(),item.UserTrueName.Trim(),item.ReportGroup.Trim()};
                for (int k = 0; k < _values.Length; k++)
                {
                    // Index 1 is EventID. Its placeholder is unquoted in the template, so it goes
                    // through SqlNumber. All other values are quoted text and go through SqlText.
                    // Reordering the array would break this index rule.
                    _values[k] = k == 1 ? SqlNumber(_values[k]) : SqlText(_values[k]);
                }
                // EXIST is always written as 1. The stamping UPDATE below filters on EXIST = 1, so
                // it can find the new row. SELECT @@IDENTITY returns the identity value created by
                // the INSERT.
                strSearch = string.Format(@"insert into 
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
                                        ,用户编号,用户电话,用户姓名,反映人部门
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
                                        ,'{28}','{29}','{30}','{31}'
                                        ,1);SELECT @@IDENTITY", _values);
                // ExecuteScalar returns the first column of the first row, which is the identity
                // value from SELECT @@IDENTITY.
                object obj = DatabaseHelper.PatrolDBInstance.ExecuteScalar(strSearch, out errMsg);
                // A null or DBNull result maps to -1, which the next check treats as a failed
                // insert.
                int lastInsertID = (obj == null || obj is DBNull) ? -1 : Convert.ToInt32(obj);//获取最新的RecordID用来产生工单号
                // The caller's item is changed in place. Its CaseID becomes the new identity as
                // text, for example "42". This happens even if the check below then fails.
                item.CaseID = Convert.ToString(obj);
                if (lastInsertID < 0 || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX1003:保存事件基础信息失败";
                    return null;
                }
                //产生工单编号：年份后两位+7位CaseID
                string recordCode = "";
                // The ID is padded with leading zeros to seven digits, so 42 becomes "0000042". An
                // ID with more than seven digits keeps all its digits, and the code grows longer.
                recordCode = string.Format("{0:0000000}", lastInsertID);
                // Two year digits are placed in front. For ID 42 the work-order number is those
                // two digits followed by "0000042", nine characters in all.
                recordCode = DateTime.Now.Year.ToString().Substring(2, 2) + recordCode;
                // CaseID is set equal to the row's identity ID. This is the value that
                // EditCaseInfo and LaunchWXFlow later use to address the row.
                strSearch = "update CIV_GD_WX_CASELIST set 工单编号 = '" + recordCode + "', " + "CaseID = " + lastInsertID + " where EXIST = 1 and EventID=" + SqlNumber(item.EventID) + " and ID=" + lastInsertID;
                // If this update fails, the code still goes on to re-read the event's rows below.
                // A failed update is only recorded in statusCode.
                res = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSearch, out errMsg);
                if (res < 0 || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX51003:更新事件工单编号失败";
                }
                else
                {
                    statusCode = "0000";
                    errMsg = "";
                }
            }
            else
            {
                statusCode = "0000";
                errMsg = "";
            }
            // Both branches end here, so the caller always gets the event's current rows, whether
            // they were just inserted or already existed.
            strSearch = string.Format(@"select * from CIV_GD_WX_CASELIST where EVENTID = {0}", SqlNumber(item.EventID));
            DataTable _dt = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(strSearch, out errMsg);
            if (_dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX31004:获取事件信息失败，请联系DBA";
                return null;
            }
            // Unlike GetCaseInfoByEventID, this mapping also fills ReportGroup from 反映人部门.
            List<CaseItem> _list = new List<CaseItem>();
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                var _item = new CaseItem();
                _item.CaseID = Convert.ToString(_dt.Rows[i]["CaseID"]);
                _item.BillCode = Convert.ToString(_dt.Rows[i]["工单编号"]);
                _item.EventSource = Convert.ToString(_dt.Rows[i]["EventSource"]);
                _item.EventID = Convert.ToString(_dt.Rows[i]["EventID"]);
                _item.CaseNO = Convert.ToString(_dt.Rows[i]["CaseNO"]);
                // Here Code is read from 工单编号, the same column as BillCode, not from 信息编号.
                _item.Code = Convert.ToString(_dt.Rows[i]["工单编号"]);
                _item.Receivetime = Convert.ToString(_dt.Rows[i]["接报时间"]);
                _item.Level = Convert.ToString(_dt.Rows[i]["处理级别"]);
                _item.ReportMan = Convert.ToString(_dt.Rows[i]["反映人"]);
                _item.ReportGroup = Convert.ToString(_dt.Rows[i]["反映人部门"]);
                _item.ContactTel = Convert.ToString(_dt.Rows[i]["联系电话"]);
                _item.MobilePhone = Convert.ToString(_dt.Rows[i]["手机"]);
                _item.CID = Convert.ToString(_dt.Rows[i]["客户号"]);
                _item.Email = Convert.ToString(_dt.Rows[i]["Email"]);
                _item.ReportDepartment = Convert.ToString(_dt.Rows[i]["反映单位"]);
                _item.ReportType = Convert.ToString(_dt.Rows[i]["反映类别"]);
                _item.ReportContent = Convert.ToString(_dt.Rows[i]["反映内容"]);
                _item.ReportSource = Convert.ToString(_dt.Rows[i]["反映来源"]);
                _item.ReportForm = Convert.ToString(_dt.Rows[i]["反映形式"]);
                _item.ReportST = Convert.ToString(_dt.Rows[i]["反映区域"]);
                _item.MeterState = Convert.ToString(_dt.Rows[i]["表位状态"]);
                _item.OccurTime = Convert.ToString(_dt.Rows[i]["发生时间"]);
                _item.AppointmentTime = Convert.ToString(_dt.Rows[i]["预约时间"]);
                _item.AcceptDepartment = Convert.ToString(_dt.Rows[i]["受理单位"]);
                _item.Address = Convert.ToString(_dt.Rows[i]["发生地址"]);
                _item.Remark = Convert.ToString(_dt.Rows[i]["受理备注"]);
                _item.Description = Convert.ToString(_dt.Rows[i]["事件描述"]);
                _item.LoginMan = Convert.ToString(_dt.Rows[i]["登录员"]);
                _item.LoginST2 = Convert.ToString(_dt.Rows[i]["登录站点"]);
                _item.Position = Convert.ToString(_dt.Rows[i]["坐标"]);
                _item.Picture = Convert.ToString(_dt.Rows[i]["图片"]);
                _item.Recording = Convert.ToString(_dt.Rows[i]["录音"]);
                _item.UserCode = Convert.ToString(_dt.Rows[i]["用户编号"]);
                _item.UserTel = Convert.ToString(_dt.Rows[i]["用户电话"]);
                _item.UserTrueName = Convert.ToString(_dt.Rows[i]["用户姓名"]);
                _list.Add(_item);
            }
            // statusCode is not reset here. It keeps the value set by the insert branch or the
            // existing-row branch above.
            return _list;
        }

        /// <summary>
        /// 编辑案卷信息
        /// </summary>
        /// <param name="item">客户化对象</param>
        /// <param name="statusCode">返回状态码；成功为“0000”</param>
        /// <param name="errMsg">失败信息</param>
        /// <returns></returns>
        public int EditCaseInfo(CaseItem item, out string statusCode, out string errMsg)
        {
            // num is the number of rows the UPDATE changed, or -1 when the update fails.
            int num = 0;
            // Only four columns can be edited. The row is matched by CaseID, the value stamped by
            // SaveCaseInfo, not by the table's own ID.
            string strSearch = @"update CIV_GD_WX_CASELIST set 
                                             处理级别='{0}'
                                            ,发生地址='{1}'
                                            ,事件描述='{2}'
                                            ,受理备注='{3}'
                                            where CaseID={4}";
            // A non-numeric CaseID becomes CaseID = NULL and updates nothing.
            string editStr = string.Format(strSearch, SqlText(item.Level), SqlText(item.Address), SqlText(item.Description), SqlText(item.Remark), SqlNumber(item.CaseID));
            num = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(editStr, out errMsg);
            // Only a negative count or an error message counts as failure. An update that matches
            // no row returns 0 with status "0000".
            if (num < 0 || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX51003:工单信息保存失败，请联系DBA";
                return -1;
            }
            statusCode = "0000";
            return num;
        }

        /// <summary>
        /// 启动派单流程
        /// </summary>
        /// <param name="dispatchMan">派单员</param>
        /// <param name="dispatchManID">派单员ID</param>
        /// <param name="underTakeMan">承办人</param>
        /// <param name="caseID">案件ID</param>
        /// <param name="eventID">上报事件ID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int LaunchWXFlow(string dispatchMan, string dispatchManID, string flowName, string underTakeMan,
                                string caseID, string eventID, string opinion, out string statusCode, out string errMsg)
        {
            // Every failure inside this block is caught below. It then surfaces as status "1001"
            // with the exception's message, and the method returns 0.
            try
            {
                string caseNO = "";
                int intDispachManID = 0;
                // Convert.ToInt32 throws on null or non-numeric text. That exception is caught
                // below and reported as "1001".
                intDispachManID = Convert.ToInt32(dispatchManID);

                #region 工作流处理
                // When underTakeMan contains a '/', it is passed as a string in the second
                // argument. Otherwise the integer dispatcher ID goes second and underTakeMan
                // third, which picks a different WFCreateNewCase overload.
                if (underTakeMan.Split('/').Length > 1)//传入用户ID和部门ID
                {
                    //流程名称(电子工作底稿名称)、发起人、承办人ID、
                    //派单员ID(发起人ID)、操作意见、
                    caseNO = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, underTakeMan, intDispachManID, "", opinion);
                }
                else
                {
                    //流程名称(电子工作底稿名称)、承办人ID、发起人、
                    //派单员ID(发起人ID)、操作意见、
                    caseNO = CityWorkFlow.Module.WorkFlowSupport.WFCreateNewCase(flowName, intDispachManID, underTakeMan, "", opinion);
                }
                // An empty case number from the workflow stops the method before any table is
                // written.
                if (caseNO == "")
                {
                    throw new Exception("工作流案卷创建失败");
                }
                #endregion

                string strSearch = "";
                int num = 0;
                //存储与工作流一致的案件编号
                strSearch = string.Format("Insert into CIV_GD_WX_CASE_FLOW(CaseNO, CaseID, CreateTime) values('{0}','{1}','{2}');"
                                           , SqlText(caseNO), SqlText(caseID), DateTime.Now.ToString());
                num = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSearch, out errMsg);
                if (errMsg != "" || num < 0)
                {
                    throw new Exception(errMsg);
                }
                //修改上报的事件状态
                strSearch = @"update CIV_GD_PATROLEVENT set EVENTSTATE='{0}', REASON='{1}' where ID = {2}";

                // The event's state is set to the fixed value "已分派", and REASON is cleared. A
                // non-numeric eventID gives ID = NULL and changes no row without raising an error.
                strSearch = string.Format(strSearch, "已分派", "", SqlNumber(eventID));

                num = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSearch, out errMsg);

                if (errMsg != "" || num < 0)
                {
                    throw new Exception(errMsg);
                }
                //添加新工单及其处理过程
                string underTakeRecordCode = underTakeMan.Split('/').Length > 1 ? underTakeMan.Split('/')[1] : underTakeMan;
                // The user ID must be an integer. Convert.ToInt32 throws otherwise, and the outer
                // catch reports it.
                string userName = CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(Convert.ToInt32(underTakeRecordCode));
                string departName = "";
                // A failed department lookup is ignored on purpose, and departName stays "". The
                // feedback row is still written.
                try
                {
                    departName = CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID2(Convert.ToInt32(underTakeRecordCode))[0];
                }
                catch (Exception ex) { };
                // Each dispatch adds a new feedback row in state "未接受". Nothing here checks for an
                // existing row for the same CaseID.
                strSearch = @"insert into CIV_GD_WX_FEEDBACK (CaseID,处理状态,维修人员,维修人员部门,维修人员ID) values ('{0}','未接受','{1}','{2}',{3})";
                strSearch = string.Format(strSearch, SqlText(caseID), SqlText(userName), SqlText(departName), SqlNumber(underTakeRecordCode));
                num = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSearch, out errMsg);
                // Only errMsg is checked here. A zero or negative row count alone does not stop
                // the method.
                if (errMsg != "")
                {
                    throw new Exception(errMsg);
                }
                //更改工单表
                strSearch = @"update CIV_GD_WX_CASELIST set CASENO='{0}',派单员ID={1},派单员='{2}' where CaseID = {3}";
                strSearch = string.Format(strSearch, SqlText(caseNO), SqlNumber(dispatchManID), SqlText(dispatchMan), SqlNumber(caseID));
                num = DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSearch, out errMsg);
                if (errMsg != "" || num < 0)
                {
                    throw new Exception(errMsg);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                statusCode = "1001";
                return 0;
            }

            statusCode = "0000";
            errMsg = "";
            return 1;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Only single quotes are changed: "it's" becomes "it''s". Null stays null, and
            // string.Format turns it into an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 事件列表排序字段，仅限查询列；其他值按ID排序
        /// </summary>
        private static string EventSortField(string value)
        {
            // These are the columns the event query selects. Only they may be sorted on.
            string[] columns = { "ID", "EVENTSOURCE", "EVENTSTATE", "EVENTTYPE", "EVENTCLASS", "POSITION",
                                 "DISTRICTNAME", "USERCODE", "USERTEL", "USERNAME", "ADDRESS", "DESCRIPTION",
                                 "IMAGES", "AUDIOS", "REPORTERID", "REPORTERNAME", "REPORTERGROUP", "REPORTTIME", "REASON" };
            string trimmed = value == null ? "" : value.Trim();
            // An optional "eventTb." prefix, in any letter case, is removed before the lookup.
            // That lets both "REPORTTIME" and "eventTb.ReportTime" match.
            string name = trimmed.StartsWith("eventTb.", StringComparison.OrdinalIgnoreCase) ? trimmed.Substring(8) : trimmed;
            foreach (string column in columns)
            {
                if (string.Equals(column, name, StringComparison.OrdinalIgnoreCase))
                {
                    // The trimmed input is returned with its prefix and original case. For
                    // example, "eventTb.reporttime" comes back as given.
                    return trimmed;
                }
            }
            // Null, blank or unknown names all fall back to sorting by ID.
            return "ID";
        }

        /// <summary>
        /// 仅允许数字写入SQL，非数字返回NULL
        /// </summary>
        private static string SqlNumber(string value)
        {
            // The text is trimmed before parsing, and the trimmed form is what gets returned.
            long number;
            string trimmed = value == null ? null : value.Trim();
            // long.TryParse accepts an optional sign, so "-3" passes and "12a" becomes "NULL".
            // Null input fails to parse and gives "NULL", which callers place unquoted in the SQL.
            return long.TryParse(trimmed, out number) ? trimmed : "NULL";
        }
    }
}
