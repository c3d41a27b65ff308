/*
 * Turns stored event reports and workflow records into lists ready for display. GetEventInfo picks
 * one of four report tables by name, reads the first row matching an event code, and turns it into
 * an ordered list of field name and value pairs headed by a fixed source label. The doing-box
 * overloads list a user's pending work items. The caller-facing overload only reorders its
 * arguments. The main overload takes its base SQL from GetGHDoingBoxSqlByNodeName, then may add a
 * read or unread filter and a time-limit count, counts the rows, pages them and runs the query. It
 * builds one CaseItemNew per row and fills in delay, overtime, next-node, summary and read-time
 * data. Failures come back through the statusCode and errMsg out parameters, not as exceptions,
 * and every caller-supplied value placed in a quoted SQL literal goes through SqlEscape.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using Robot;
using TelnoDex;
using MelveTec.EgovInterface;
using CityWorkFlow.Module;
using MapGISCitySvr_Patrol_Standard;
using NPOI.SS.Formula.Functions;

namespace CityServer.DorleLix.DAL.EventManage
{
    partial class EventManageOper_GH
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Null becomes an empty string, and each single quote is doubled so it stays part of
            // the literal's text inside '...'. For example a'b becomes a''b, and null yields ''
            // once wrapped in quotes by the caller.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 查询单个事件节点内容
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<enentTableInfo> GetEventInfo(string tableName, string eventCode, out string statusCode, out string errMsg)
        {
            // These defaults are what a caller sees when tableName matches none of the four
            // branches: an empty list with status 0000.
            statusCode = "0000";
            errMsg = "";
            List<enentTableInfo> eventTableInfoList = new List<enentTableInfo>();
            // The match is an exact string comparison against the table name. Each branch queries
            // only its own table with a column list fixed in the code, so the four branches must
            // be kept in step by hand.
            if (tableName == "热线事件上报表")
            {
                //查询事件信息
                DataTable dtreportRecord = DataBaseHelper.ExecuteDataTable("select 处理站点,上报人名称,上报人电话,接报时间,接报人,事件地址,事件描述,备注,坐标位置,现场图片,现场录音 from 热线事件上报表 where 事件编号 = '" + SqlEscape(eventCode) + "'", out errMsg);
                // Query failure is detected only through a non-empty errMsg. Returning null here,
                // rather than the empty list, lets callers tell a database failure (null, status
                // 1001) apart from an unknown event code (empty list, status 0000).
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }
                // No row for this event code means an empty list with status 0000, not an error.
                if (dtreportRecord.Rows.Count == 0)
                {
                    return eventTableInfoList;
                }
                //事件来源
                enentTableInfo eventTable = new enentTableInfo();
                // The first entry is a constant label for the branch, not a database value.
                // Callers can therefore tell the source table from the list alone.
                eventTable.FieldName = "事件来源";
                eventTable.FieldValue = "热线事件";
                eventTableInfoList.Add(eventTable);
                //处理站点
                enentTableInfo stationFieldValue = new enentTableInfo();
                stationFieldValue.FieldName = "处理站点";
                // Only Rows[0] is read. If several rows share the same event code, the others are
                // ignored, and which one comes first depends on the database's row order.
                stationFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["处理站点"]);
                eventTableInfoList.Add(stationFieldValue);
                //上报人名称
                enentTableInfo reporterNameFieldValue = new enentTableInfo();
                reporterNameFieldValue.FieldName = "上报人名称";
                reporterNameFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报人名称"]);
                eventTableInfoList.Add(reporterNameFieldValue);
                //上报人电话
                enentTableInfo reporterPhoneFieldValue = new enentTableInfo();
                reporterPhoneFieldValue.FieldName = "上报人电话";
                reporterPhoneFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报人电话"]);
                eventTableInfoList.Add(reporterPhoneFieldValue);
                //接报时间
                enentTableInfo receiveTimeFieldValue = new enentTableInfo();
                receiveTimeFieldValue.FieldName = "接报时间";
                receiveTimeFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["接报时间"]);
                eventTableInfoList.Add(receiveTimeFieldValue);
                //接报人
                enentTableInfo receiverFieldValue = new enentTableInfo();
                receiverFieldValue.FieldName = "接报人";
                receiverFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["接报人"]);
                eventTableInfoList.Add(receiverFieldValue);
                //事件地址
                enentTableInfo eventAddressFieldValue = new enentTableInfo();
                eventAddressFieldValue.FieldName = "事件地址";
                eventAddressFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件地址"]);
                eventTableInfoList.Add(eventAddressFieldValue);
                //事件描述
                enentTableInfo eventContentFieldValue = new enentTableInfo();
                eventContentFieldValue.FieldName = "事件描述";
                eventContentFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件描述"]);
                eventTableInfoList.Add(eventContentFieldValue);
                //备注
                enentTableInfo remarkFieldValue = new enentTableInfo();
                remarkFieldValue.FieldName = "备注";
                remarkFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["备注"]);
                eventTableInfoList.Add(remarkFieldValue);
                //坐标位置
                enentTableInfo locationFieldValue = new enentTableInfo();
                locationFieldValue.FieldName = "坐标位置";
                locationFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["坐标位置"]);
                eventTableInfoList.Add(locationFieldValue);
                //现场图片
                enentTableInfo eventPicFieldValue = new enentTableInfo();
                eventPicFieldValue.FieldName = "现场图片";
                eventPicFieldValue.FieldValue =DBTool.ToString(dtreportRecord.Rows[0]["现场图片"]);
                eventTableInfoList.Add(eventPicFieldValue);
                //现场录音
                enentTableInfo eventAudioFieldValue = new enentTableInfo();
                eventAudioFieldValue.FieldName = "现场录音";
                eventAudioFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["现场录音"]);
                eventTableInfoList.Add(eventAudioFieldValue);
            }
            else if (tableName == "检漏事件上报表")
            {
                //查询事件信息
                DataTable dtreportRecord = DataBaseHelper.ExecuteDataTable("select 处理站点,上报人名称,上报人电话,上报时间,事件地址,事件类型,事件描述,备注,坐标位置,现场图片,现场录音 from 检漏事件上报表 where 事件编号 = '" + SqlEscape(eventCode) + "'", out errMsg);
                // Same failure rule as the hotline branch: null and status 1001 when the query
                // reports an error.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }
                // Empty list and status 0000 when the event code has no row in this table.
                if (dtreportRecord.Rows.Count == 0)
                {
                    return eventTableInfoList;
                }
                //事件来源
                enentTableInfo eventTable = new enentTableInfo();
                // The order here differs from the hotline branch. It has 上报时间 in place of 接报时间 and
                // 接报人, adds 事件类型, and moves 上报人电话 after 备注, so consumers must match entries by
                // FieldName, not by position.
                eventTable.FieldName = "事件来源";
                eventTable.FieldValue = "检漏事件";
                eventTableInfoList.Add(eventTable);
                //处理站点
                enentTableInfo stationFieldValue = new enentTableInfo();
                stationFieldValue.FieldName = "处理站点";
                stationFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["处理站点"]);
                eventTableInfoList.Add(stationFieldValue);
                //上报人名称
                enentTableInfo reporterNameFieldValue = new enentTableInfo();
                reporterNameFieldValue.FieldName = "上报人名称";
                reporterNameFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报人名称"]);
                eventTableInfoList.Add(reporterNameFieldValue);
                //上报时间
                enentTableInfo receiveTimeFieldValue = new enentTableInfo();
                // For this table the time field is listed under the name 上报时间, matching the column
                // read.
                receiveTimeFieldValue.FieldName = "上报时间";
                receiveTimeFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报时间"]);
                eventTableInfoList.Add(receiveTimeFieldValue);
                //事件地址
                enentTableInfo eventAddressFieldValue = new enentTableInfo();
                eventAddressFieldValue.FieldName = "事件地址";
                eventAddressFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件地址"]);
                eventTableInfoList.Add(eventAddressFieldValue);
                //事件类型
                enentTableInfo receiverFieldValue = new enentTableInfo();
                // The entry created here carries 事件类型, the column this branch adds.
                receiverFieldValue.FieldName = "事件类型";
                receiverFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件类型"]);
                eventTableInfoList.Add(receiverFieldValue);
                //事件描述
                enentTableInfo eventContentFieldValue = new enentTableInfo();
                eventContentFieldValue.FieldName = "事件描述";
                eventContentFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件描述"]);
                eventTableInfoList.Add(eventContentFieldValue);
                //备注
                enentTableInfo remarkFieldValue = new enentTableInfo();
                remarkFieldValue.FieldName = "备注";
                remarkFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["备注"]);
                eventTableInfoList.Add(remarkFieldValue);
                //上报人电话
                enentTableInfo reporterPhoneFieldValue = new enentTableInfo();
                reporterPhoneFieldValue.FieldName = "上报人电话";
                reporterPhoneFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报人电话"]);
                eventTableInfoList.Add(reporterPhoneFieldValue);
                //坐标位置
                enentTableInfo locationFieldValue = new enentTableInfo();
                locationFieldValue.FieldName = "坐标位置";
                locationFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["坐标位置"]);
                eventTableInfoList.Add(locationFieldValue);
                //现场图片
                enentTableInfo eventPicFieldValue = new enentTableInfo();
                eventPicFieldValue.FieldName = "现场图片";
                eventPicFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["现场图片"]);
                eventTableInfoList.Add(eventPicFieldValue);
                //现场录音
                enentTableInfo eventAudioFieldValue = new enentTableInfo();
                eventAudioFieldValue.FieldName = "现场录音";
                eventAudioFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["现场录音"]);
                eventTableInfoList.Add(eventAudioFieldValue);
            }
            else if (tableName == "临时事件上报表")
            {
                //查询事件信息
                DataTable dtreportRecord = DataBaseHelper.ExecuteDataTable("select 处理站点,上报人名称,上报人电话,上报时间,事件地址,事件类型,事件描述,备注,坐标位置,现场图片,现场录音 from 临时事件上报表 where 事件编号 = '" + SqlEscape(eventCode) + "'", out errMsg);
                // Database errors give null with status 1001, like the other branches.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }
                // An unknown event code gives an empty list with status 0000.
                if (dtreportRecord.Rows.Count == 0)
                {
                    return eventTableInfoList;
                }
                //事件来源
                enentTableInfo eventTable = new enentTableInfo();
                eventTable.FieldName = "事件来源";
                // The source label for this table. The column set and order that follow are the
                // same as in the leak-detection branch.
                eventTable.FieldValue = "临时事件";
                eventTableInfoList.Add(eventTable);
                //处理站点
                enentTableInfo stationFieldValue = new enentTableInfo();
                stationFieldValue.FieldName = "处理站点";
                stationFieldValue.FieldValue =DBTool.ToString(dtreportRecord.Rows[0]["处理站点"]);
                eventTableInfoList.Add(stationFieldValue);
                //上报人名称
                enentTableInfo reporterNameFieldValue = new enentTableInfo();
                reporterNameFieldValue.FieldName = "上报人名称";
                reporterNameFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报人名称"]);
                eventTableInfoList.Add(reporterNameFieldValue);
                //上报时间
                enentTableInfo receiveTimeFieldValue = new enentTableInfo();
                receiveTimeFieldValue.FieldName = "上报时间";
                receiveTimeFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报时间"]);
                eventTableInfoList.Add(receiveTimeFieldValue);
                //事件地址
                enentTableInfo eventAddressFieldValue = new enentTableInfo();
                eventAddressFieldValue.FieldName = "事件地址";
                eventAddressFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件地址"]);
                eventTableInfoList.Add(eventAddressFieldValue);
                //事件类型
                enentTableInfo receiverFieldValue = new enentTableInfo();
                receiverFieldValue.FieldName = "事件类型";
                receiverFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件类型"]);
                eventTableInfoList.Add(receiverFieldValue);
                //事件描述
                enentTableInfo eventContentFieldValue = new enentTableInfo();
                eventContentFieldValue.FieldName = "事件描述";
                eventContentFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件描述"]);
                eventTableInfoList.Add(eventContentFieldValue);
                //备注
                enentTableInfo remarkFieldValue = new enentTableInfo();
                remarkFieldValue.FieldName = "备注";
                remarkFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["备注"]);
                eventTableInfoList.Add(remarkFieldValue);
                //上报人电话
                enentTableInfo reporterPhoneFieldValue = new enentTableInfo();
                reporterPhoneFieldValue.FieldName = "上报人电话";
                reporterPhoneFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报人电话"]);
                eventTableInfoList.Add(reporterPhoneFieldValue);
                //坐标位置
                enentTableInfo locationFieldValue = new enentTableInfo();
                locationFieldValue.FieldName = "坐标位置";
                locationFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["坐标位置"]);
                eventTableInfoList.Add(locationFieldValue);
                //现场图片
                enentTableInfo eventPicFieldValue = new enentTableInfo();
                eventPicFieldValue.FieldName = "现场图片";
                eventPicFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["现场图片"]);
                eventTableInfoList.Add(eventPicFieldValue);
                //现场录音
                enentTableInfo eventAudioFieldValue = new enentTableInfo();
                eventAudioFieldValue.FieldName = "现场录音";
                eventAudioFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["现场录音"]);
                eventTableInfoList.Add(eventAudioFieldValue);
            }
            else if (tableName == "巡线事件上报表")
            {
                //查询事件信息
                DataTable dtreportRecord = DataBaseHelper.ExecuteDataTable("select 处理站点,上报人名称,上报人电话,上报时间,事件地址,事件类型,事件描述,备注,坐标位置,现场图片,现场录音 from 巡线事件上报表 where 事件编号 = '" + SqlEscape(eventCode) + "'", out errMsg);
                // Database errors give null with status 1001, like the other branches.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    statusCode = "1001";
                    return null;
                }
                // An unknown event code gives an empty list with status 0000.
                if (dtreportRecord.Rows.Count == 0)
                {
                    return eventTableInfoList;
                }
                //事件来源
                enentTableInfo eventTable = new enentTableInfo();
                eventTable.FieldName = "事件来源";
                // The source label for this table. The column set and order again match the
                // leak-detection and temporary branches.
                eventTable.FieldValue = "巡线事件";
                eventTableInfoList.Add(eventTable);
                //处理站点
                enentTableInfo stationFieldValue = new enentTableInfo();
                stationFieldValue.FieldName = "处理站点";
                stationFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["处理站点"]);
                eventTableInfoList.Add(stationFieldValue);
                //上报人名称
                enentTableInfo reporterNameFieldValue = new enentTableInfo();
                reporterNameFieldValue.FieldName = "上报人名称";
                reporterNameFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报人名称"]);
                eventTableInfoList.Add(reporterNameFieldValue);
                //上报时间
                enentTableInfo receiveTimeFieldValue = new enentTableInfo();
                receiveTimeFieldValue.FieldName = "上报时间";
                receiveTimeFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报时间"]);
                eventTableInfoList.Add(receiveTimeFieldValue);
                //事件地址
                enentTableInfo eventAddressFieldValue = new enentTableInfo();
                eventAddressFieldValue.FieldName = "事件地址";
                eventAddressFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件地址"]);
                eventTableInfoList.Add(eventAddressFieldValue);
                //事件类型
                enentTableInfo receiverFieldValue = new enentTableInfo();
                receiverFieldValue.FieldName = "事件类型";
                receiverFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件类型"]);
                eventTableInfoList.Add(receiverFieldValue);
                //事件描述
                enentTableInfo eventContentFieldValue = new enentTableInfo();
                eventContentFieldValue.FieldName = "事件描述";
                eventContentFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["事件描述"]);
                eventTableInfoList.Add(eventContentFieldValue);
                //备注
                enentTableInfo remarkFieldValue = new enentTableInfo();
                remarkFieldValue.FieldName = "备注";
                remarkFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["备注"]);
                eventTableInfoList.Add(remarkFieldValue);
                //上报人电话
                enentTableInfo reporterPhoneFieldValue = new enentTableInfo();
                reporterPhoneFieldValue.FieldName = "上报人电话";
                reporterPhoneFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["上报人电话"]);
                eventTableInfoList.Add(reporterPhoneFieldValue);
                //坐标位置
                enentTableInfo locationFieldValue = new enentTableInfo();
                locationFieldValue.FieldName = "坐标位置";
                locationFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["坐标位置"]);
                eventTableInfoList.Add(locationFieldValue);
                //现场图片
                enentTableInfo eventPicFieldValue = new enentTableInfo();
                eventPicFieldValue.FieldName = "现场图片";
                eventPicFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["现场图片"]);
                eventTableInfoList.Add(eventPicFieldValue);
                //现场录音
                enentTableInfo eventAudioFieldValue = new enentTableInfo();
                eventAudioFieldValue.FieldName = "现场录音";
                eventAudioFieldValue.FieldValue = DBTool.ToString(dtreportRecord.Rows[0]["现场录音"]);
                eventTableInfoList.Add(eventAudioFieldValue);
            }
            // Reached either after a branch has filled the list or when tableName matched nothing,
            // in which case the list is still empty.
            return eventTableInfoList;
        }

        /// <summary>
        /// 获取工单箱内任务 固化
        /// </summary>
        /// <param name="userID">用户编号</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">事件来源</param>
        /// <param name="eventState">任务状态</param>
        /// <param name="flowName">流程类别</param>
        /// <param name="eventInfo">事件标题</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">截止时间</param>
        /// <param name="isReaded">工单是否已读，(1表示已读，0表示未读，不传就是所有)</param>
        /// <param name="totalNum">总计</param>
        /// <param name="statusCode">错误码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<CaseItemNew> GetGHCurrentUserDoingBox(string userID, int pageSize, int pageIndex,
            string sortFields, string direction, string sysType, string businessType,
            string operType, string eventState, string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // This overload only moves arguments: nodeName goes to the first position and sysType
            // to the trailing optional parameter. All filtering is done by the overload it calls.
            return GetGHCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isReaded, isFav, out totalNum, out statusCode, out errMsg, sysType);
        }

        /// <summary>
        /// 获取工单箱内任务 固化
        /// </summary>
        /// <param name="nodeName">活动节点名称，多个节点名称用逗号分隔，不传就表示所有节点内容</param>
        /// <param name="userID">用户编号</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">事件来源</param>
        /// <param name="eventState">好差评状态</param>
        /// <param name="flowName">流程类别</param>
        /// <param name="eventInfo">事件标题</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">截止时间</param>
        /// <param name="isReaded">工单是否已读，(1表示已读，0表示未读，不传就是所有)</param>
        /// <param name="totalNum">总计</param>
        /// <param name="statusCode">错误码</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public List<CaseItemNew> GetGHCurrentUserDoingBox(string nodeName, string userID, int pageSize, int pageIndex,
            string sortFields, string direction, string businessType,
            string operType, string eventState, string flowName,
            string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav,
            out int totalNum, out string statusCode, out string errMsg, string sysType = "")
        {
            // These defaults are returned unchanged when the base SQL turns out to be empty.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItemNew> caseItemList = new List<CaseItemNew>();
          
            // The base query carries every filter except read state. nodeName and isFav are passed
            // last, to match that method's parameter order.
            string sql = GetGHDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo
                , nodeName,isFav);
            // An empty query string yields an empty list, totalNum 0 and status 0000, without
            // touching the database.
            if (string.IsNullOrEmpty(sql))
            {
                return caseItemList;
            }
            // The read filter is applied only when isReaded is non-empty. It wraps the base query
            // in a join against the operation history of the current user.
            if (!string.IsNullOrEmpty(isReaded))
            {
                // The history table stores operator names, not IDs, so the user ID is turned into
                // a name before matching.
                var userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                // The GROUP BY gives at most one history row per work order and node pair, so the
                // left join cannot multiply work items. An item counts as read when this user has
                // a record with 移交方向=0 for the same case number and activity name.
                sql = "SELECT T.* FROM (" + sql + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + SqlEscape(userName) + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                // Value 1 keeps only matched items. Value 0 keeps only unmatched ones. Any other
                // non-empty value keeps the join but adds no WHERE, so every row is returned.
                if (isReaded == "1")
                {
                    sql += " WHERE H.工单编号 IS NOT NULL";
                }
                else if (isReaded == "0")
                {
                    sql += " WHERE H.工单编号 IS NULL";
                }
            }

            // Each row gains 时限记录, the number of time-limit records for its case number. Later
            // this count decides whether the overtime lookup runs for the row. distinct * is taken
            // over all columns, including that count.
            sql = string.Format(@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sql);
            // The total is counted on the full filtered query before paging, so totalNum covers
            // every match and not just the current page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging needs a positive size, a positive page index and a sort field. If any is
            // missing, every matching row is fetched and turned into items.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The bounds are 1-based row numbers. For example, pageSize 20 and pageIndex 3
                // give lowerSerialNo 41 and higherSerialNo 61, so the upper value is one more than
                // pageSize times pageIndex.
                int lowerSerialNo = pageSize * (pageIndex - 1) + 1;
                int higherSerialNo = pageSize * pageIndex + 1;                
                // Only the exact lowercase string desc passes true for the sort direction. DESC or
                // any other value passes false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, lowerSerialNo, higherSerialNo, direction=="desc");
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Both a null table and any errMsg other than an empty string count as failure here.
            // This call's errMsg replaces whatever the count query left in it.
            if (dt == null || errMsg != "")
            {
                // On failure the caller gets null, status 1004, and the database message prefixed
                // with a fixed text.
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Delay requests for every case number in the result are fetched in one call. Each
            // item then takes its own share at the end of the loop, which avoids one lookup per
            // row.
            List<DelayInfo> delayInfo = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("案件编号")).ToList());

            // Summary header lists are cached per event name for the length of this call. Each
            // distinct event name then triggers only one GetSummaryFieldName lookup, however many
            // rows share it.
            Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow casenode = dt.Rows[i];

                CaseItemNew item = new CaseItemNew();
                item.CaseNo = DBTool.ToString(casenode["案件编号"]);
                item.EventCode = DBTool.ToString(casenode["事件编号"]);
                item.EventName = DBTool.ToString(casenode["事件名称"]);
                item.EventState = DBTool.ToString(casenode["事件状态"]);
                item.Station = DBTool.ToString(casenode["处理站点"]);
                item.ReportTime = DBTool.ToDateString(casenode["上报时间"]);
                item.ReporterName = DBTool.ToString(casenode["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(casenode["上报人部门"]);
                item.StepID = DBTool.ToString(casenode["ID0"]);
                item.FlowName = DBTool.ToString(casenode["流程名称"]);
                item.FlowID = DBTool.ToString(casenode["流程ID"]);
                item.ActiveID = DBTool.ToString(casenode["活动ID"]);
                item.XY = DBTool.ToString(casenode["坐标位置"]);
                // Convert.ToString turns a DBNull column into an empty string, so missing path or
                // area data becomes "" rather than failing.
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // The arrival flag is read here but only interpreted after the flow-specific
                // fields are filled.
                string val = Convert.ToString(dt.Rows[i]["是否已到位"]);
                // The valve columns exist only when GetGHDoingBoxSqlByNodeName was given flowName
                // 配合开关阀门, because that is when it joins the valve feedback table. Rows with this
                // flow name rely on that join being present.
                if (item.FlowName == "配合开关阀门")
                {
                    item.FMBH = Convert.ToString(dt.Rows[i]["阀门编号"]);
                    item.WZ = Convert.ToString(dt.Rows[i]["阀门位置"]);
                    item.SGDW = Convert.ToString(dt.Rows[i]["施工单位"]);
                    item.GZRQ = Convert.ToString(dt.Rows[i]["工作日期"]);
                }
                // The regulator columns likewise come from the join added when flowName is
                // 配合开关调压器.
                if (item.FlowName == "配合开关调压器")
                {
                    item.TYQMC = Convert.ToString(dt.Rows[i]["调压器名称"]);
                    item.TYQBH = Convert.ToString(dt.Rows[i]["调压器编号"]);
                    item.SGDW = Convert.ToString(dt.Rows[i]["施工单位"]);
                    item.GZRQ = Convert.ToString(dt.Rows[i]["工作日期"]);
                }
                // An empty arrival value is treated as 0, not arrived.
                if (string.IsNullOrEmpty(val))
                {
                    val = "0";
                }
                // -1 leaves IsArrive at its default. 1 gives 1, and any other value gives 0; for
                // example "2" yields 0.
                if (val != "-1")
                {
                    item.IsArrive = val == "1" ? 1 : 0;
                }
                // The feedback flag follows the same rule as the arrival flag. 工单是否反馈 may still
                // raise it to 1 further down.
                val = Convert.ToString(dt.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(val))
                {
                    val = "0";
                }
                if (val != "-1")
                {
                    item.IsFeedback = val == "1" ? 1 : 0;
                }


                // The activity ID is converted with Convert.ToInt64, so the column has to hold a
                // number. The workflow engine is asked for the nodes that follow this activity.
                MelveTec.WorkFlowModel.Entity.MwFlowNode[] Nodess=MelveTec.EgovInterface.FlowManage.GetNextActives(Convert.ToInt64( item.ActiveID));
                // Only the first following node's ID is kept. A null result from the engine is
                // reported as "0".
                item.NextNodeID = Nodess == null ? "0" : Nodess[0].ID.ToString();

                item.ActiveName = DBTool.ToString(casenode["活动名称"]);
                item.UnderTakeTime = DBTool.ToDateString(casenode["承办时间"]);
                item.UnderTakeManID = DBTool.ToString(casenode["承办人ID"]);
                item.UnderTakeMan = DBTool.ToString(casenode["承办人"]);
                item.PreUnderTakeMan = DBTool.ToString(casenode["前承办人"]);
                item.Direction = DBTool.ToString(casenode["移交方向"]);
                item.Opinion = DBTool.ToString(casenode["承办意见"]);
                item.BusinessType = DBTool.ToString(casenode["业务类型"]);
                item.IsFav = DBTool.ToInt(casenode["关注"]);
                // A positive 工单是否反馈 forces IsFeedback to 1, whatever 是否已反馈 gave earlier.
                if (DBTool.ToInt(casenode["工单是否反馈"]) > 0)
                {
                    item.IsFeedback = 1;
                }
                // The node type is looked up from the flow name and activity name pair, not from
                // the activity ID.
                item.NodeType =DBTool.ToString( FlowMethod.GetFlowNodeType(item.FlowName, item.ActiveName));

                //摘要
                List<string> headerlist = new List<string>();
                // The cache key is the event name alone. The first row seen for a given name
                // decides the headers for all later rows with that name, even if their business
                // type differs.
                if (!headers.ContainsKey(item.EventName))
                {
                    // For these three flows the summary fields are looked up under a fixed report
                    // name tied to the flow, not under the row's own event name.
                    if (item.FlowName== "调压器开通"|| item.FlowName == "配合开关调压器" || item.FlowName== "配合开关阀门")
                    {
                        string evname = "";
                        switch (item.FlowName)
                        {
                            case "调压器开通":
                                evname = "新调压器开通上报";
                                break;
                            case "配合开关调压器":
                                evname = "配合开关调压器上报";
                                break;
                            case "配合开关阀门":
                                evname = "配合开关阀门上报";
                                break;
                            default:
                                evname = item.EventName;
                                break;
                        }
                        // Headers for the three special flows are fetched with the mapped report
                        // name and the row's business type.
                        headerlist = EventMethod.GetSummaryFieldName(item.BusinessType, evname);
                    }
                    else
                    {
                        // Every other flow fetches its headers with the row's own event name and
                        // business type.
                        headerlist = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                    }
                   
                    // The header list is stored so that later rows with the same event name skip
                    // the lookup.
                    headers.Add(item.EventName, headerlist);
                }
                else
                {
                    headerlist = headers[item.EventName];
                }


                // Only the first element of the header list is used, read as comma-separated
                // display names. For example "地址,描述" gives two names, at index 0 and 1.
                string[] sumheaders = headerlist[0].Split(',');
                for (int z = 0; z < sumheaders.Length; z++)
                {
                    // The three special flows read each summary value from a column named after
                    // the header itself, and blank values are still appended. Other flows read
                    // positional columns 摘要0, 摘要1 and so on, and skip blanks. For example, headers
                    // "地址,描述" with 摘要0 = X and 摘要1 blank give Summary "X — " and SummaryDetail
                    // "地址：X&emsp;".
                    if (item.FlowName == "调压器开通" || item.FlowName == "配合开关调压器" || item.FlowName == "配合开关阀门")
                    {
                        item.Summary += dt.Rows[i][sumheaders[z]].ToString() + " — ";
                        item.SummaryDetail += sumheaders[z] + "：" + dt.Rows[i][sumheaders[z]].ToString() + "&emsp;";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + z].ToString()))
                        {
                            item.Summary += dt.Rows[i]["摘要" + z].ToString() + " — ";
                            item.SummaryDetail += sumheaders[z] + "：" + dt.Rows[i]["摘要" + z].ToString() + "&emsp;";
                        }
                    }                  
                }          

                // This removes the trailing &emsp; separator. It looks for the last & in the
                // trimmed text, and a tail of exactly six characters is the separator itself. So
                // "地址：X&emsp;" becomes "地址：X", while text whose last & is followed by anything
                // else is left untouched.
                int sumdetailindex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (sumdetailindex >= 0 && item.SummaryDetail.Trim().Substring(sumdetailindex).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(sumdetailindex).Trim();
                }

                // This removes the trailing dash separator in the same way. Trimming drops the
                // final space, so a lone final — has a tail of length 1. For example "X — Y — "
                // becomes "X — Y".
                int sumindex = item.Summary.Trim().LastIndexOf('—');
                if (sumindex >= 0 && item.Summary.Trim().Substring(sumindex).Length == 1)
                {
                    item.Summary = item.Summary.Remove(sumindex).Trim();
                }


                item.DoingPage = DBTool.ToString(casenode["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(casenode["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(casenode["关闭事件"]);
                item.OperType = DBTool.ToString(casenode["操作类型"]);
                //属性设置
                if (DBTool.ToInt(casenode["时限记录"]) > 0)
                {
                    // Runs only for cases that have time-limit records. The returned list is read
                    // by position: index 0 is the overtime flag, 1 the info, 2 the ID and 3 the
                    // seconds. Items without records keep their default overtime fields.
                    List<string> overtimelist = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                    item.IsOverTime = overtimelist[0];
                    item.OverTimeInfo = overtimelist[1];
                    item.OverTimeID = overtimelist[2];
                    item.OverTimeSec = overtimelist[3];
                }

                // Takes this case's entries from the batch fetched before the loop. IsApplyDelay
                // is "1" when at least one delay entry exists and "0" otherwise.
                item.delayInfo = delayInfo.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = (item.delayInfo.Count>0?"1":"0");
            


                item.BusinessCode = DBTool.ToString(casenode["业务编码"]);
                item.EventMainTable = DBTool.ToString(casenode["事件主表"]);
                item.FieldGroup = DBTool.ToString(casenode["字段集"]);
                item.SummaryField = DBTool.ToString(casenode["摘要字段"]);
                item.EventPurview = DBTool.ToString(casenode["事件权限"]);
                item.IsCreate = DBTool.ToString(casenode["是否发起"]);
                item.IsReport = DBTool.ToString(casenode["是否上报"]);
                item.InterfaceConfig = DBTool.ToString(casenode["接口配置"]);

                // The read time is looked up separately for each row, keyed by case number,
                // activity name and the requesting user.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, userID);
                item.CaseNoExtend = DBTool.ToString(casenode["客服工单编号"]);

                caseItemList.Add(item);
            }
            // Items keep the row order of the executed query, sorted and paged if paging was
            // applied.
            return caseItemList;
        }


        #region 工单箱内任务查询用到的方法
        /// <summary>
        /// 灵活指定活动节点的查询内容
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static string GetGHDoingBoxSqlByNodeName(string userID, string sysType = "", string businessType = "", string operType = "", string eventState = "", string flowName = "",
                                              string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string isFav = "")
        {
            // The base query applies every filter except nodeName. An empty result is passed
            // straight back, so the caller can return an empty list.
            string sql = GetGHDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isFav);
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            if (!string.IsNullOrWhiteSpace(nodeName))
            {       
                // Comma-separated node names become a quoted IN list. For example "A,B" appends "
                // and 活动名称 in ('A','B')". Spaces are kept, so "A, B" yields ' B'. The clause
                // starts with and, so it relies on the base query ending in a condition list.
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            // For this flow the query is wrapped in a left join on the valve feedback table. Work
            // items without feedback are kept, and an order with several feedback rows appears
            // once per row.
            if (flowName == "配合开关阀门")
            {
                sql = "select t.*,t1.阀门编号,t1.阀门位置,t1.施工单位,t1.工作日期,t1.配合施工工程名称,t1.GIS编号 from (" + sql + ") t left join (select * from 阀门碰通反馈表) t1 on t.案件编号 = t1.工单编号";
            }
            if (flowName == "配合开关调压器")
            {
                // The same wrapping for the regulator flow joins the old regulator feedback table.
                // It supplies the columns the item builder reads when the flow name matches.
                sql = "select t.*,t1.调压器名称,t1.调压器编号,t1.施工单位,t1.工作日期,t1.配合施工工程名称 from (" + sql + ") t left join (select * from 老调压器碰通反馈表) t1 on t.案件编号 = t1.工单编号";
            }

            // The query is returned unpaged and unsorted. The caller adds counting, paging and
            // ordering.
            return sql;
        }
        #endregion
    }
}
