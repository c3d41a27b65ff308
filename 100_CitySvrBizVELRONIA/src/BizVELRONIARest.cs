/*
 * Exposes the pipe-network business calls of the IBizVELRONIARest service: event-box listing and
 * counts, event state changes, hidden-danger arrival and feedback records, inspection
 * rectification cases, repair GIS reports and booster fault statistics. Most methods turn string
 * paging arguments into integers, create a fresh EventManageOper, CaseManageOper, StatisticsOper
 * or FlowConfigOper, and copy its out statusCode and errMsg into the returned Results or Status.
 * GetAllDoingCaseCoor and ReportInFence build SQL themselves and run it through
 * DatabaseHelper.Instance. InsertAttr chains three services in order: MobileREST reports an event,
 * AuditREST stores one audit row per reviewer with that event ID, and CaseManageREST posts a flow
 * case. The class keeps no fields, so calls share no state beyond what the operators and the
 * database hold.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using Status = CityServer.Lawer.Status;
using Peldavia.MapGISCitySvr.CoorTrans;
using CitySvr_Biz_VELRONIA.Entity;
using CitySvr_Biz_VELRONIA.CommonFunc;
using TelnoDex;
using Peldavia_MapGISCitySvr_Mobile;
using MelveTec.Security;

namespace CitySvr_Biz_VELRONIA
{
    /// <summary>
    /// 管网业务处理
    /// </summary>
    public class BizVELRONIARest : IBizVELRONIARest
    {
        /// <summary>
        /// 获取事件箱数据(按用户分页过滤方式)
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序顺寻,取值“ASC”、“DESC”</param>
        /// <param name="userID">选中用户人员</param>
        /// <param name="businessType">事件业务类型，取值“井盖案件”、“权属单位处理案件”、“抢修案件”、“巡查案件”、“其他”</param>
        /// <param name="eventState">事件状态，取值“已交办(草稿)”、“已办结”、“已回退”、“待上报”、“在办”、“草稿”</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息描述</param>
        /// <param name="reportDateFrom">上报时间开始时间</param>
        /// <param name="reportDateTo">上报时间截止时间</param>
        /// <param name="updateDateFrom">受理时间开始时间</param>
        /// <param name="updateDateTo">受理时间截止时间</param>
        /// <param name="finishDateFrom">办结时间开始时间</param>
        /// <param name="finishDateTo">办结时间截止时间</param>
        public Results<EventItem> GetEventBoxWithPaging(string pageSize, string pageIndex,
                                                        string sortFields, string direction, string userID, string businessType,
                                                        string eventState, string eventType, string eventName, string eventInfo,
                                                        string reportDateFrom, string reportDateTo, string updateDateFrom,
                                                        string updateDateTo, string finishDateFrom, string finishDateTo)
        {
            // The list, status code and error text all come from the operator's return value and
            // out parameters; this wrapper adds no checks of its own.
            Results<EventItem> results = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int iTotalRcdNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            // int.TryParse leaves 0 when the text is empty or not a whole number, so "20" gives 20
            // but "abc" or "" gives 0, and 0 switches off the paging details set below.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            EventManageOper eventManage = new EventManageOper();
            // The operator receives the parsed page size and index together with every filter
            // string unchanged, and it reports the total record count, status code and error
            // message through out parameters.
            List<EventItem> list = eventManage.GetEventBoxWithPaging(iPageSize, iPageIndex, sortFields, direction, userID,
                                                 businessType, eventState, eventType,
                                                 eventName, eventInfo,
                                                 reportDateFrom, reportDateTo, updateDateFrom, updateDateTo,
                                                 finishDateFrom, finishDateTo, out iTotalRcdNum, out statusCode,
                                                 out errMsg);

            // The status is copied as received, so on failure the caller still gets whatever list
            // the operator returned beside the error text.
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // Page index and total count are filled only when size and index are both positive and
            // a sort field is given; for example pageSize "20", pageIndex "3" and an empty
            // sortFields still query with 20 and 3, but both fields keep their default values.
            if (iPageSize > 0 && iPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = iPageIndex;
                results.totalRcdNum = iTotalRcdNum;
            }
            return results;
        }


        /// <summary>
        /// 获取事件箱数据(按用户分页过滤方式),地图专用
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序顺寻,取值“ASC”、“DESC”</param>
        /// <param name="userID">选中用户人员</param>
        /// <param name="businessType">事件业务类型，取值“井盖案件”、“权属单位处理案件”、“抢修案件”、“巡查案件”、“其他”</param>
        /// <param name="eventState">事件状态，取值“已交办(草稿)”、“已办结”、“已回退”、“待上报”、“在办”、“草稿”</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息描述</param>
        /// <param name="reportDateFrom">上报时间开始时间</param>
        /// <param name="reportDateTo">上报时间截止时间</param>
        /// <param name="updateDateFrom">受理时间开始时间</param>
        /// <param name="updateDateTo">受理时间截止时间</param>
        /// <param name="finishDateFrom">办结时间开始时间</param>
        /// <param name="finishDateTo">办结时间截止时间</param>
        /// <param name="station">场站名称</param>
        /// <param name="hiddenTroubleLevel">隐患等级</param>
        /// <param name="constructStatus">施工状态</param>
        public Results<EventItem> GetEventBoxWithPagingByMap(string pageSize, string pageIndex,
                                                        string sortFields, string direction, string userID, string businessType,
                                                        string eventState, string eventType, string eventName, string eventInfo,
                                                        string reportDateFrom, string reportDateTo, string updateDateFrom,
                                                        string updateDateTo, string finishDateFrom, string finishDateTo, string station, string hiddenTroubleLevel, string constructStatus)
        {
            // Follows the same steps as GetEventBoxWithPaging, with station, hidden-danger level
            // and construction status passed on as extra filters.
            Results<EventItem> results = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int iTotalRcdNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            // Unparsable or empty paging text becomes 0 here, which keeps the paging details below
            // from being set.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            EventManageOper eventManage = new EventManageOper();
            // Calls the operator's map variant, which takes the three extra filters just before
            // the out parameters.
            List<EventItem> list = eventManage.GetEventBoxWithPagingByMap(iPageSize, iPageIndex, sortFields, direction, userID,
                                                 businessType, eventState, eventType,
                                                 eventName, eventInfo,
                                                 reportDateFrom, reportDateTo, updateDateFrom, updateDateTo,
                                                 finishDateFrom, finishDateTo, station, hiddenTroubleLevel, constructStatus, out iTotalRcdNum, out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // Uses the same rule as the plain event box: paging details appear only for positive
            // size and index and a non-blank sort field.
            if (iPageSize > 0 && iPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = iPageIndex;
                results.totalRcdNum = iTotalRcdNum;
            }
            return results;
        }


        /// <summary>
        /// 获取事件箱案件导出搜索信息
        /// </summary>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序顺寻,取值“ASC”、“DESC”</param>
        /// <param name="userID">选中用户人员</param>
        /// <param name="businessType">事件业务类型，取值“井盖案件”、“权属单位处理案件”、“抢修案件”、“巡查案件”、“其他”</param>
        /// <param name="eventState">事件状态，取值“已交办(草稿)”、“已办结”、“已回退”、“待上报”、“在办”、“草稿”</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息描述</param>
        /// <param name="reportDateFrom">上报时间开始时间</param>
        /// <param name="reportDateTo">上报时间截止时间</param>
        /// <param name="updateDateFrom">受理时间开始时间</param>
        /// <param name="updateDateTo">受理时间截止时间</param>
        /// <param name="finishDateFrom">办结时间开始时间</param>
        /// <param name="finishDateTo">办结时间截止时间</param>
        public Results<string> ExportEventBoxInfoV1(string sortFields, string direction, string userID,
                                                        string businessType, string eventState, string eventType, string eventName, string eventInfo,
                                                        string reportDateFrom, string reportDateTo, string updateDateFrom,
                                                        string updateDateTo, string finishDateFrom, string finishDateTo)
        {
            // Export takes no paging arguments; the operator returns one string holding the export
            // result.
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventManage = new EventManageOper();
            // Only the status out parameters are filled here, since the export needs no total
            // count.
            string ids = eventManage.ExportEventBoxInfo(sortFields, direction, userID, businessType,
                                                 eventState,
                                                 eventType, eventName, eventInfo,
                                                 reportDateFrom, reportDateTo, updateDateFrom, updateDateTo,
                                                 finishDateFrom, finishDateTo, out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The single returned string becomes the only element of getMe, so callers read the
            // export result from the first list entry.
            results.getMe.Add(ids);
            return results;
        }


        /// <summary>
        /// 获取事件在当前登录人事件状态统计
        /// </summary>
        /// <param name="userID">选中用户人员</param>
        /// <param name="businessType">事件业务类型，取值“井盖案件”、“权属单位处理案件”、“抢修案件”、“巡查案件”、“其他”</param>
        /// <param name="eventState">事件状态，取值“已交办(草稿)”、“已办结”、“已回退”、“待上报”、“在办”、“草稿”</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息描述</param>
        /// <param name="reportDateFrom">上报时间开始时间</param>
        /// <param name="reportDateTo">上报时间截止时间</param>
        /// <param name="updateDateFrom">受理时间开始时间</param>
        /// <param name="updateDateTo">受理时间截止时间</param>
        /// <param name="finishDateFrom">办结时间开始时间</param>
        /// <param name="finishDateTo">办结时间截止时间</param>
        public Results<EventItemState> GetEventStateNum(string userID, string businessType,
                                                                string eventState, string eventType, string eventName,
                                                                string eventInfo,
                                                                string reportDateFrom, string reportDateTo, string updateDateFrom,
                                                                string updateDateTo, string finishDateFrom, string finishDateTo)
        {
            // Returns per-state counts for the same filter set as the event box, without paging or
            // sorting arguments.
            Results<EventItemState> results = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventManage = new EventManageOper();
            // The eventState filter is passed on as well, so the counts cover only the states it
            // allows.
            List<EventItemState> list = eventManage.GetEventStateNum(userID, businessType,
                                                 eventState,
                                                 eventType, eventName, eventInfo,
                                                 reportDateFrom, reportDateTo, updateDateFrom, updateDateTo,
                                                 finishDateFrom, finishDateTo, out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }


        /// <summary>
        /// 获取事件流程过程数据
        /// </summary>
        /// <param name="userID">选中用户人员</param>
        /// <param name="item">事件</param>
        public Results<DealFlowInfo> GetEventMetaData(EventItem item, string userID)
        {
            // Flow history comes from FlowConfigOper rather than EventManageOper, and the whole
            // event item is handed over unchanged together with the user.
            Results<DealFlowInfo> results = new Results<DealFlowInfo>();
            string statusCode = "";
            string errMsg = "";
            FlowConfigOper flowConfig = new FlowConfigOper();
            // getMe is assigned directly from the call; the out status values are written into say
            // afterwards.
            results.getMe = flowConfig.GetEventMetaData(item, userID, out statusCode,
                                                 out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }


        /// <summary>
        /// 修改事件状态
        /// </summary>
        /// <param name="eventMainTable">事件表</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="eventStatus">事件需要修改的状态</param>
        public Status EditEventState(string eventMainTable, string eventCode, string eventStatus, string opinion)
        {
            // Returns a bare Status rather than Results, so the operator's status code and message
            // are set on it directly.
            Status results = new Status();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventManage = new EventManageOper();
            // The opinion text travels with the new state; this method does not check the state
            // against the listed values.
            eventManage.EditEventState(eventMainTable, eventCode, eventStatus, opinion, out statusCode,
                                                 out errMsg);

            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;
        }


        /// <summary>
        /// 获取事件箱案件类型信息
        /// </summary>
        public Results<string> GetEventBoxType()
        {
            // Takes no filters; the operator supplies the list of case type names and its status.
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            EventManageOper eventManage = new EventManageOper();
            List<string> list = eventManage.GetEventBoxType(out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }


        /// <summary>
        /// 获取隐患到位信息
        /// </summary>
        /// <param name="id">侧边栏进入隐患到位界面 id为空"";其他为隐患到位编号 </param>
        /// <param name="eventCode"></param>
        public Results<HiddenArrive> GetHiddenDangerArriveInfo(string id, string eventCode)
        {
            // Both keys go to the operator unchanged, and its list and status are passed back as
            // they are.
            string statusCode = "";
            string errMsg = "";
            Results<HiddenArrive> results = new Results<HiddenArrive>();
            EventManageOper eventManage = new EventManageOper();
            List<HiddenArrive> list =
                eventManage.GetHiddenDangerArriveInfo(id, eventCode, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }


        /// <summary>
        /// 获取隐患反馈记录
        /// </summary>
        public Results<HiddenMessage> GetHiddenMessageInfo(string id, string eventCode)
        {
            // Wraps the operator's feedback query for the given id and event code in a Results
            // envelope.
            string statusCode = "";
            string errMsg = "";
            Results<HiddenMessage> results = new Results<HiddenMessage>();
            EventManageOper eventManage = new EventManageOper();
            List<HiddenMessage> list =
                eventManage.GetHiddenMessageInfo(id, eventCode, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }


        /// <summary>
        /// 获取隐患留言反馈信息
        /// </summary>
        public Results<HiddenMessageFeedback> GetHiddenMessageandFeedbackInfo(string eventCode)
        {
            // Looks up messages and feedback by event code alone.
            string statusCode = "";
            string errMsg = "";
            Results<HiddenMessageFeedback> results = new Results<HiddenMessageFeedback>();
            EventManageOper eventManage = new EventManageOper();
            List<HiddenMessageFeedback> list =
                eventManage.GetHiddenMessageandFeedbackInfo(eventCode, out statusCode, out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }


        /// <summary>
        /// 修改到位状态和施工状态
        /// </summary>
        public Status UpdateArriveStatus(string id, string arriveStatus)
        {
            // The static update has no out parameters, so the returned Status is freshly
            // constructed and carries nothing about the update; any exception it throws is not
            // caught here.
            Status results = new Status();

            EventManageOper.UpdateArriveStatus(id, arriveStatus);

            return results;
        }


        /// <summary>
        /// 修改到位反馈状态.1已反馈 0未反馈
        /// </summary>
        public Status UpdateArriveFeedState()
        {
            // Parameterless trigger for a batch routine; the caller receives a default Status
            // whatever the routine did.
            Status results = new Status();

            EventManageOper.UpdateArriveFeedState();

            return results;
        }


        /// <summary>
        /// 阀室孔盖隐患逾期未处理上报事件
        /// </summary>
        public Status SyncHiddenDangerEvent()
        {
            // Runs the static sync of overdue valve-room cover hidden dangers; there is no try
            // block, so an exception from it reaches the service caller.
            Status results = new Status();

            EventManageOper.SyncHiddenDangerEvent();

            return results;
        }


        /// <summary>
        /// 阀室孔盖隐患、巡检问题上报整改案件
        /// </summary>
        public Status AutoCreateReformEvent()
        {
            // Starts the static rectification-case creation and returns an untouched Status.
            Status results = new Status();

            EventManageOper.AutoCreateReformEvent();
            return results;
        }


        /// <summary>
        /// 阀室孔盖隐患、巡检问题上报整改案件后短信和钉钉提醒
        /// </summary>
        public Status AutoSendRtxAndMessage()
        {
            // Triggers the static reminder routine for the cases created by AutoCreateReformEvent;
            // its outcome is not reported back.
            Status results = new Status();

            EventManageOper.AutoSendRtxAndMessage();

            return results;
        }


        /// <summary>
        /// 单点查看事件
        /// </summary>
        /// <param name="userID">操作人员</param>
        /// <param name="eventCode">事件编号</param>
        public Results<EventItem> GetSinglePointLocate(string userID, string eventCode)
        {
            // Fetches the single event for point viewing, with the user and event code passed
            // through unchanged.
            Results<EventItem> results = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            EventManageOper eventManage = new EventManageOper();
            List<EventItem> list = eventManage.GetSinglePointLocate(userID, eventCode, out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }

        /// <summary>
        ///  抢修系统查询当前人所有在办工单的坐标位置
        /// </summary>
        /// <param name="userID">用户id</param>
        public ResultData<CaseCoordinate> GetAllDoingCaseCoor(string userID)
        {
            // This endpoint reports through ResultData with a numeric ResultCode; a blank userID
            // returns -400 before any database work.
            ResultData<CaseCoordinate> result = new ResultData<CaseCoordinate>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                result.ResultCode = -400;
                result.ResultMessage = "Ex:参数userID不能为空";
                return result;
            }
            try
            {
                // Starts from the user's rows in FLOWDOINGCASE and left-joins the work order, flow
                // state and event tables to reach each event's coordinate and area; DISTINCT
                // applies to all three selected columns, so a case tied to events with different
                // positions yields several rows, and a case with no match still appears with empty
                // position columns.
                string sql = @"SELECT DISTINCT(t0.[案件编号]) AS 工单编号,t3.[坐标位置],t3.[区域位置] 
	                FROM FLOWDOINGCASE t0 
		                LEFT OUTER JOIN 绍兴隐患工单表 t1 ON t0.案件编号 = t1.工单编号
		                LEFT OUTER JOIN 工单流程状态表 t2 ON t1.工单编号 = t2.工单编号
		                LEFT OUTER JOIN 绍兴隐患事件表 t3 ON t3.事件编号 = t2.事件编号 
	                WHERE t0.承办人ID={0}";
                long handlerID;
                // The trimmed ID must parse as a long, so " 1024 " becomes 1024 while "12a" throws
                // and is turned into the error result by the catch below.
                if (!long.TryParse(userID.Trim(), out handlerID))
                {
                    throw new Exception("Ex:参数userID有误");
                }
                // The parsed long is formatted into the {0} placeholder, so the SQL text receives
                // digits only, for example 承办人ID=1024.
                sql = string.Format(sql, handlerID);
                string errMsg = "";
                // The helper reports errors through the ref errMsg argument; a null table or any
                // non-blank message counts as failure, and the message is preferred over the
                // generic text.
                var tb = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (tb == null || !string.IsNullOrWhiteSpace(errMsg))
                {
                    throw new Exception(!string.IsNullOrWhiteSpace(errMsg) ? errMsg : "Ex:获取在办列表失败");
                }
                CaseCoordinate item;
                foreach (DataRow row in tb.Rows)
                {
                    // One CaseCoordinate is added per row, mapping 工单编号, 坐标位置 and 区域位置 through
                    // DBTool.ToString.
                    item = new CaseCoordinate();
                    item.CaseNo = DBTool.ToString(row["工单编号"]);
                    item.XY = DBTool.ToString(row["坐标位置"]);
                    item.Area = DBTool.ToString(row["区域位置"]);
                    result.DataList.Add(item);
                }
                // 200 is set only after every row has been mapped; any exception thrown above,
                // including the parse and query failures, goes to result.Exception instead.
                result.ResultCode = 200;
                result.ResultMessage = "获取在办工单列表成功";
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        ///  上报到位记录
        /// </summary>
        /// <param name="data">到位记录</param>
        public ResultWithoutData ReportInFence(ArriveInRecord data)
        {
            // Success values are preset and stay in place unless a step throws, in which case
            // result.Exception replaces them; a null data argument throws on the first field
            // access and is handled the same way.
            ResultWithoutData result = new ResultWithoutData();
            result.ResultCode = 200;
            result.ResultMessage = "插入到位记录成功";
            try
            {
                // Only the case number is required; every other field is written as supplied.
                if (string.IsNullOrWhiteSpace(data.CaseNo))
                {
                    throw new Exception("Ex:参数有误");
                }

                //插入到位表
                string xz = string.Format(@"INSERT INTO 绍兴隐患到位表
                        (工单编号, 坐标位置, 区域位置, UserID, 到位人, 到位时间, 到位坐标,到位状态)
                    VALUES ('{0}', '{1}', '{2}', {3}, '{4}', '{5}', '{6}','已到位')", SqlText(data.CaseNo), SqlText(data.XY),
                                         SqlText(data.Area), data.UserID, SqlText(data.UserName),
                                         SqlText(data.ArriveTime), SqlText(data.ArriveXY));
                // The insert puts every text value through SqlText and writes UserID unquoted as a
                // number, with 到位状态 fixed to 已到位; a zero row count counts as failure.
                if (DatabaseHelper.Instance.ExecuteNonQuery(xz) == 0)
                {
                    throw new Exception("Ex:插入到位记录失败");
                }

                // Runs only after the insert succeeds and sets 是否已到位=1 on every event that the
                // flow state table links to this work order number.
                xz = @"UPDATE 绍兴隐患事件表 SET 是否已到位=1 FROM 绍兴隐患事件表 E,工单流程状态表 S WHERE E.事件编号=S.事件编号 AND S.工单编号='" +
                     SqlText(data.CaseNo) + "'";
                // The two statements are separate calls, so a zero-row update reports failure even
                // though the arrival row has already been written.
                if (DatabaseHelper.Instance.ExecuteNonQuery(xz) == 0)
                {
                    throw new Exception("Ex:更新事件表失败");
                }
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        ///  上报属性编辑事件
        /// </summary>
        /// <param name="info">属性编辑信息</param>
        public ResultWithoutData InsertAttr(AttEditInfo info)
        {
            // Three stages run in order, each able to abort the rest: report a mobile event to get
            // a numeric event ID, add one audit row per reviewer carrying that ID, then post a
            // flow case built from the configured 属性编辑事件 node; any exception becomes ResultCode
            // -200.
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                #region 上报属性编辑事件
                // Road name, position, equipment flag and map flag are copied through
                // Convert.ToString, and the event content is left empty.
                EventDetail eventDetail = new EventDetail();
                eventDetail.roadname = Convert.ToString(info.RoadName);
                eventDetail.eventcontent = "";
                eventDetail.position = Convert.ToString(info.Position);
                eventDetail.pipeID0 = Convert.ToString(info.EquipFlag);
                eventDetail.tableName = Convert.ToString(info.MapFlag);
                var images = Convert.ToString(info.Images);
                // Images is a comma-separated list of file names under
                // BufFilePath\OutFiles\UpLoadFiles\; each one is joined to that folder and
                // checked, so "a.jpg" passes while "..\x.jpg" resolves outside the folder and
                // aborts the report.
                if (!string.IsNullOrEmpty(images))
                {
                    var ss = new List<string>();
                    foreach (var item in images.Split(','))
                    {
                        var uploadDir = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath + @"\OutFiles\UpLoadFiles\";
                        var path = uploadDir + item;
                        if (!IsInsideFolder(uploadDir, path))
                        {
                            throw new Exception("Ex:参数有误");
                        }
                        ss.Add(path);
                    }
                    // All checked files are zipped into one archive, and that single result
                    // becomes the only element of firstPics.
                    var img = ZipOper.ZipFiles(ss);
                    eventDetail.firstPics = new[] { img };
                }
                else
                {
                    // With no images the event is reported with firstPics set to null.
                    eventDetail.firstPics = null;
                }
                MobileREST rest = new MobileREST();
                //1、属性编辑审核表中上报事件ID
                Int32 iGetValue = -1;
                // The report must return text that parses as an Int32 event ID; an empty or
                // non-numeric reply aborts before any audit row is written.
                string strGetMes = rest._ReportEvent(info.UserID, 0, "0", eventDetail, "", info.Time, "属性审核");
                if (string.IsNullOrEmpty(strGetMes) || !Int32.TryParse(strGetMes, out iGetValue))
                    throw new Exception("事件上报失败");
                // The ID is stored on info so each audit insert below receives it as text.
                info.EventID = iGetValue;
                //2、插入对应审核表
                Peldavia.MapGISCitySvr.Audit.AuditREST auditRest = new Peldavia.MapGISCitySvr.Audit.AuditREST();
                Peldavia.MapGISCitySvr.Audit.InsertRnt insertRnt = null;
                // AuditUser is split on commas and one audit row is inserted per entry; an empty
                // AuditUser still yields one entry, the empty string, and a failed insert stops
                // the loop while earlier rows remain.
                string[] users = info.AuditUser.Split(',');
                foreach (var item in users)
                {
                    insertRnt = auditRest.InsertAttr(info.MapFlag, info.EquipFlag, info.Oper, info.AttrField,
                                                     info.OldValue, info.NewValue, info.Reporter, item,
                                                     Convert.ToString(info.EventID));
                    if (insertRnt == null || !insertRnt.IsSuccess)
                    {
                        throw new Exception("插入属性审核表失败");
                    }
                }

                #endregion

                #region 上报审核事件

                CaseManageREST rest2 = new CaseManageREST();
                // The flow definition is taken from the mobile flow-center list for this user,
                // matched by the event name 属性编辑事件; if it is absent the whole call fails.
                var flowConfig =
                        rest2.GetFlowCenterData(info.UserID.ToString(), "mobile", "业务系统", 0)
                            .getMe.FirstOrDefault(cd => cd.EventName == "属性编辑事件");
                if (flowConfig == null)
                {
                    throw new Exception("没有配置【属性编辑事件】");
                }
                // Only the first metadata node is used; its fields are filled by name below, and
                // fields with other names keep the values the metadata already held.
                var nodeMeta = rest2.GetBizMetaData(flowConfig).getMe[0];
                foreach (TableValue tv in nodeMeta.Values)
                {
                    string fName = tv.FieldName;
                    switch (fName)
                    {
                        case "坐标位置":
                            tv.FieldValue = info.Position;
                            break;
                        case "变更内容":
                            // Builds the change text by pairing the i-th attribute, old value and
                            // new value, so "管径,材质", "100,PE" and "150,钢" give
                            // "管径:100->150,材质:PE->钢".
                            StringBuilder sb = new StringBuilder();
                            var attrs = info.AttrField.Split(',');
                            var oldvalues = info.OldValue.Split(',');
                            var newValues = info.NewValue.Split(',');
                            // The loop follows the attribute count, so OldValue and NewValue need
                            // at least as many comma-separated entries, otherwise indexing throws
                            // and the catch reports it.
                            for (int i = 0; i < attrs.Length; i++)
                            {
                                sb.Append(attrs[i] + ":" + oldvalues[i] + "->" + newValues[i] + ",");
                            }
                            tv.FieldValue = sb.ToString().TrimEnd(',');
                            break;
                        case "现场图片":
                            tv.FieldValue = info.Images;
                            break;
                        case "GIS图层":
                            tv.FieldValue = info.MapFlag;
                            break;
                        case "GIS编号":
                            tv.FieldValue = info.EquipFlag;
                            break;
                        case "上报时间":
                            tv.FieldValue = info.Time;
                            break;
                        default:
                            break;
                    }
                }
                // The post parameter is filled from the flow configuration together with the node
                // metadata completed above; TableGroup is always empty and UserID comes from the
                // request.
                EventInfoPostParam paramObj = new EventInfoPostParam();
                paramObj.BizCode = flowConfig.BizCode;
                paramObj.EventName = flowConfig.EventName;
                paramObj.TableName = flowConfig.TableName;
                paramObj.DataParam = new FlowInfoPostParam();
                paramObj.DataParam.flowNodeMeta = nodeMeta;
                var caseInfo = new CaseInfo();
                caseInfo.FlowName = flowConfig.FlowName;
                caseInfo.NodeName = flowConfig.NodeName;
                caseInfo.IsCreate = flowConfig.IsCreate;
                caseInfo.EventName = flowConfig.EventName;
                caseInfo.FieldGroup = flowConfig.FieldGroup;
                caseInfo.BizCode = flowConfig.BizCode;
                caseInfo.EventMainTable = flowConfig.TableName;
                caseInfo.TableGroup = "";
                caseInfo.UserID = info.UserID;
                paramObj.DataParam.caseInfo = caseInfo;


                // The status code is read as an integer and any value of zero or below counts as
                // failure, carrying the service's errMsg; a non-numeric code makes Convert.ToInt32
                // throw, and that is caught as well.
                Status status = rest2.PostEventData(paramObj);
                if (Convert.ToInt32(status.statusCode) <= 0)
                {
                    throw new Exception(status.errMsg);
                }
                result.ResultCode = 200;
                result.ResultMessage = "属性编辑上报成功";
                #endregion
            }
            catch (Exception ex)
            {
                // Every failure in the three stages ends here; an empty exception message falls
                // back to the generic failure text.
                result.ResultCode = -200;
                result.ResultMessage = string.IsNullOrEmpty(ex.Message) ? "属性编辑上报失败" : ex.Message;
            }
            return result;
        }


        /// <summary>
        /// 获取巡检整改案件信息
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序顺寻,取值“ASC”、“DESC”</param>
        /// <param name="userId">用户id</param>
        /// <param name="station">场站编号</param>
        /// <param name="eventInfo">事件信息描述模糊搜素</param>
        /// <param name="dateFrom">上报时间开始时间</param>
        /// <param name="dateTo">上报时间截止时间</param>
        public Results<CaseRectificationModel> GetRectificationInfoList(string pageSize, string pageIndex,
                                                                        string sortFields, string direction, string userId,
                                                                        string station,
                                                                        string eventInfo, string dateFrom, string dateTo)
        {
            // Rectification cases come from CaseManageOper, with the same string-to-int paging
            // conversion, where bad text becomes 0.
            Results<CaseRectificationModel> results = new Results<CaseRectificationModel>();
            string statusCode = "";
            string errMsg = "";
            int iTotalRcdNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            CaseManageOper caseManage = new CaseManageOper();
            // Station, description text and the report date range are forwarded as they were
            // received.
            List<CaseRectificationModel> list = caseManage.GetRectificationInfoList(iPageSize, iPageIndex, sortFields, direction,
                                                 userId, station, eventInfo, dateFrom, dateTo,
                                                 out iTotalRcdNum, out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // Page details are returned only for positive size and index with a sort field,
            // matching the event-box methods.
            if (iPageSize > 0 && iPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = iPageIndex;
                results.totalRcdNum = iTotalRcdNum;
            }
            return results;
        }


        /// <summary>
        /// 导出巡检整改案件
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="station">场站编号</param>
        /// <param name="eventInfo">事件信息描述模糊搜素</param>
        /// <param name="dateFrom">上报时间开始时间</param>
        /// <param name="dateTo">上报时间截止时间</param>
        public Results<string> ExportCaseBoxInfo(string userId,
                                                 string station,
                                                 string eventInfo, string dateFrom, string dateTo)
        {
            // Export variant of the rectification list with the same filters and no paging; the
            // operator returns one string.
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";

            CaseManageOper caseManage = new CaseManageOper();
            string ids = caseManage.ExportCaseBoxInfo(userId, station,
                                                 eventInfo, dateFrom, dateTo,
                                                 out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The export result is returned as the single element of getMe.
            results.getMe.Add(ids);
            return results;
        }


        /// <summary>
        /// 按阀室轨迹判断测漏隐患处理时是否上到位
        /// </summary>
        /// <param name="day">天数</param>
        public ResultData<string> CheckByTraceForLeak(string day)
        {
            // The day count is handed on as raw text; parsing and the trace check are done
            // entirely by LeakTaskArriveChecker.
            return new LeakTaskArriveChecker().CheckByTrace(day);
        }


        /// <summary>
        /// 获取相关管线坐标
        /// </summary>
        /// <param name="eventid">案件编号</param>
        public ResultData<RepairGis> GetRepairGis(string eventid)
        {
            // Returns the static operator's ResultData as it is, so its codes and messages reach
            // the caller unchanged.
            return EventManageOper.GetRepairGis(eventid);
        }


        /// <summary>
        /// 获取事故报表信息
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序顺寻,取值“ASC”、“DESC”</param>
        /// <param name="dateFrom">上报时间开始时间</param>
        /// <param name="dateTo">上报时间截止时间</param>
        public Results<string> GetRepairGisStatisticsInfo(string pageSize,
                                                                string pageIndex,
                                                                string sortFields,
                                                                string direction,
                                                                string dateFrom,
                                                                string dateTo)
        {
            // Unlike the EventManageOper calls, StatisticsOper takes errMsg before statusCode in
            // its out parameters, so new calls must keep that order.
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            int iTotalRcdNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            StatisticsOper statisticsOper = new StatisticsOper();
            // The report comes back as a single string rather than a list, along with the total
            // record count.
            string ids = statisticsOper.GetRepairGisStatisticsInfo(iPageSize, iPageIndex,
                                                   sortFields, direction,
                                                   dateFrom, dateTo,
                                                   out iTotalRcdNum, out errMsg,
                                                   out statusCode);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The report string is the only getMe element; the paging details below follow the
            // usual positive-size, positive-index and sort-field rule.
            results.getMe.Add(ids);
            if (iPageSize > 0 && iPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = iPageIndex;
                results.totalRcdNum = iTotalRcdNum;
            }
            return results;
        }


        /// <summary>
        /// 导出事故报表
        /// </summary>
        /// <param name="dateFrom">上报时间开始时间</param>
        /// <param name="dateTo">上报时间截止时间</param>
        public Results<string> ExportRepairGisStatisticsInfo(string dateFrom,
                                                                       string dateTo)
        {

            // Exports the accident report for a date range, with the same errMsg-then-statusCode
            // out order as the paged version.
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            StatisticsOper statisticsOper = new StatisticsOper();
            string ids = statisticsOper.ExportRepairGisStatisticsInfo(dateFrom, dateTo
                                                  ,
                                                   out errMsg,
                                                   out statusCode);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(ids);
            return results;
        }


        /// <summary>
        /// 根据案件编号获取巡检工单内容
        /// </summary>
        /// <param name="eventCode">案件编号</param>
        /// <param name="info">客户端调用此接口的模块</param>
        public Results<ValveModel> GetValveOrderInfo(string eventCode, string info)
        {
            // The info argument names the calling client module and is passed through for the
            // operator to use.
            string statusCode = "";
            string errMsg = "";
            Results<ValveModel> results = new Results<ValveModel>();
            EventManageOper eventManage = new EventManageOper();
            List<ValveModel> list = eventManage.GetValveOrderInfo(eventCode, info, out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            return results;
        }


        /// <summary>
        /// 获取巡检工单内容
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序顺寻,取值“ASC”、“DESC”</param>
        /// <param name="eventCode">案件编号</param>
        /// <param name="info">模糊搜索信息 区域、单元名称、设施名称、组 ，可为空</param>
        /// <param name="dateFrom">上报时间开始时间</param>
        /// <param name="dateTo">上报时间截止时间</param>
        public Results<ValveModel> GetValveOrderInfoWithPaging(string pageSize, string pageIndex, string sortFields,
                                                          string direction,
                                                          string eventCode, string info, string dateFrom, string dateTo)
        {
            // Paged inspection work-order contents; info is a free-text filter over area, unit,
            // facility and group, and can be empty.
            Results<ValveModel> results = new Results<ValveModel>();
            string statusCode = "";
            string errMsg = "";
            int iTotalRcdNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            EventManageOper eventManage = new EventManageOper();
            List<ValveModel> list = eventManage.GetValveOrderInfoWithPaging(iPageSize, iPageIndex, sortFields, direction, eventCode
                , info, dateFrom, dateTo, out iTotalRcdNum, out statusCode,
                                                 out errMsg);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // currentPageIndex and totalRcdNum stay at their defaults unless paging and sorting
            // are all supplied.
            if (iPageSize > 0 && iPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                results.currentPageIndex = iPageIndex;
                results.totalRcdNum = iTotalRcdNum;
            }
            return results;
        }


        /// <summary>
        /// 巡检抢修上报存储巡检KKS信息
        /// </summary>
        /// <param name="eventid">案件编号</param>
        /// <param name="items">viewmodel数据</param>
        public Status AddValveOrderInfo(string eventid, List<ValveModel> items)
        {
            // Stores the supplied KKS rows against the case number and returns only the operator's
            // status code and message.
            string statusCode = "";
            string errMsg = "";
            Status results = new Status();
            EventManageOper eventManage = new EventManageOper();
            eventManage.AddValveOrderInfo(eventid, items, out statusCode,
                                                 out errMsg);

            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;
        }


        /// <summary>
        /// 案件办结后县公司推送数据到原系统
        /// </summary>
        /// <param name="eventCode">案件编号</param>
        public string SyncData2OldSys(string eventCode)
        {
            // Returns the static sync result string as it is, with no Status wrapper.
            var x = EventManageOper.SyncData2OldSys(eventCode);
            return x;
        }

        #region 基桩故障统计

        /// <summary>
        /// 获取基桩故障信息
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="area">区域</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public Results<Booster> GetBoosterTroubleInfoWithPaging(string pageSize, string pageIndex,
                                                             string eventType,
                                                             string area,
                                                             string startTime, string endTime)
        {
            //进行初始化
            string statusCode = "";
            // Paging text is parsed as in the other methods, and unparsable values become 0.
            string errMsg = "";
            Results<Booster> results = new Results<Booster>();
            int iTotalRcdNum = 0;
            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            //调用获取方法
            StatisticsOper boosterTrouble = new StatisticsOper();
            // Area and the time range are passed to StatisticsOper, which takes errMsg before
            // statusCode.
            List<Booster> list = boosterTrouble.GetBoosterTroubleInfoWithPaging(iPageSize, iPageIndex, area, startTime, endTime
                , out iTotalRcdNum, out errMsg, out statusCode);
            //返回状态及信息
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = list;
            // Unlike the other paged methods, no sort field is needed here, so positive size and
            // index alone are enough to report the page details.
            if (iPageSize > 0 && iPageIndex > 0)
            {
                results.currentPageIndex = iPageIndex;
                results.totalRcdNum = iTotalRcdNum;
            }
            return results;
        }

        /// <summary>
        /// 导出基桩故障信息
        /// </summary>
        public Results<string> ExportBoosterTroubleInfo(string area,
                                                          string startTime, string endTime)
        {
            // Exports booster faults for an area and time range as one string, with errMsg
            // returned before statusCode.
            string statusCode = "";
            string errMsg = "";
            Results<string> results = new Results<string>();
            StatisticsOper boosterTrouble = new StatisticsOper();
            string ids = boosterTrouble.ExportBoosterTroubleInfo(area, startTime, endTime
                                                   , out errMsg,out statusCode);

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The export string is placed as the only element of getMe.
            results.getMe.Add(ids);
            return results;
        }

        #endregion

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Convert.ToString turns a null into an empty string, then each single quote is
            // doubled so that it stays inside the quoted SQL literal, for example it's becomes
            // it''s.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 判断文件路径是否位于指定目录之内
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            // GetFullPath resolves ".." segments before comparing; a trailing separator is added
            // so that a folder C:\Up does not match C:\Upload\x.jpg.
            string baseDir = System.IO.Path.GetFullPath(folder);
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += System.IO.Path.DirectorySeparatorChar;
            }
            string fullPath = System.IO.Path.GetFullPath(filePath);
            // The comparison ignores case, and the length check rejects a path equal to the folder
            // itself, so only entries below the folder pass.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && fullPath.Length > baseDir.Length;
        }
    }
}
