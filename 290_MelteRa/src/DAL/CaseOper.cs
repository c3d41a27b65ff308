/*
 * Serves JSON web responses for listing and inspecting events and work-order cases, and for taking
 * in and withdrawing events reported by a third party. Each public method that returns Message
 * checks its string parameters, then reads data through EventManageOper, FlowConfigOper,
 * WorkFlowSupport or direct SQL via DataBaseHelper. It wraps the result as an object with success,
 * message and data, sent through WebOperationContext.Current, so these methods must run inside a
 * WCF web operation. Third-party reports are first stored in a per-event staging table, and a
 * later EventReportForThirdPartyToIIS call forwards rows whose isSend is NULL. Forwarding sets
 * isSend to '1', and WithDrawCaseByThirdPartyCode sets it to '2' or soft-deletes an event that
 * already exists.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using TelnoDex;
using Peldavia_MapGISCitySvr_NewPatrol;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelteRa.Model;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using PatrolInterface;
using CityWorkFlow.Module;

namespace MelteRa.DAL
{
    /// <summary>
    /// 案件管理操作方法
    /// </summary>
    public class CaseOper
    {
        /// <summary>
        /// 获取事件列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="station"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Message GetEventList(string pageSize, string pageIndex, string sortFields,
             string direction, string station, string eventState, string eventName,
           string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string eventNameEmpty,string type)
        {
            JObject resObj = new JObject();
            // eventNameEmpty is only tested here and is never passed to the query. A non-blank
            // eventNameEmpty lets a request through even when eventName is blank, and the blank
            // eventName is then used as the filter.
            if (string.IsNullOrWhiteSpace(eventNameEmpty) && string.IsNullOrWhiteSpace(eventName))
            {
                resObj["success"] = false;
                resObj["message"] = "事件名称不能为空，若要获取所有事件的列表，请将所有事件名称传入！";
                resObj["data"] = "";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            // With no sort field given, the list is sorted by "更新时间". The direction is passed
            // through exactly as received.
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                sortFields = "更新时间";
            }
            if (string.IsNullOrWhiteSpace(type))
            {
                // type only selects the form of the gps output below: "gaode", "baidu", or
                // anything else, including this default, which keeps the back-transformed lat/lon
                // unchanged.
                type = "wgs";
            }
            string errMsg = "";
            string errorCode = "";
            int totalNum = 0;
            int limit=0;
            int offset=0;
            // A missing or non-numeric pageSize or pageIndex fails TryParse and leaves the value
            // 0, and that 0 is what the paging query receives.
            int.TryParse(pageSize, out limit);
            int.TryParse(pageIndex, out offset);
            // Arguments are positional: empty strings fill the filters this endpoint does not
            // expose, and "业务系统" is passed as a fixed value. GetEventInfoData uses the same method
            // with a different set of slots filled.
            List<EventItem> itemInfos = new EventManageOper().GetEventOverviewWithPaging(limit, offset, sortFields, direction, "",
                 station, "", eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo,
                 "", "业务系统", out totalNum, out errMsg, out errorCode);
            // Failure is decided only by a non-blank errorCode. errMsg is never looked at, and the
            // error code is appended to the message sent back.
            if (!string.IsNullOrWhiteSpace(errorCode))
            {
                resObj["success"] = false;
                resObj["message"] = "获取事件列表失败！" + errorCode;
                resObj["data"] = "";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            JArray jsonArray = new JArray();
            // Each EventItem is copied field by field into a JSON object, so the response property
            // names come from these literals rather than from the class.
            for (int i = 0; i < itemInfos.Count; i++)
            {
                JObject jsonObj = new JObject();
                double x = 0;
                double y = 0;
                double gaoDeLat = 0;
                double gaoDeLon = 0;
                jsonObj["EventCode"] = itemInfos[i].EventCode;
                jsonObj["EventState"] = itemInfos[i].EventState;
                jsonObj["EventName"] = itemInfos[i].EventName;
                jsonObj["FinishTime"] = itemInfos[i].FinishTime;
                jsonObj["ID"] = itemInfos[i].ID;
                jsonObj["ReportStation"] = itemInfos[i].ReportStation;
                jsonObj["ReportTime"] = itemInfos[i].ReportTime;
                jsonObj["ReporterDepart"] = itemInfos[i].ReporterDepart;
                jsonObj["ReporterName"] = itemInfos[i].ReporterName;
                jsonObj["SummaryDetail"] = itemInfos[i].SummaryDetail;
                jsonObj["DealInfo"] = itemInfos[i].DealInfo;
                jsonObj["DealStation"] = itemInfos[i].DealStation;
                jsonObj["UpdateState"] = itemInfos[i].UpdateState;
                jsonObj["UpdateTime"] = itemInfos[i].UpdateTime;
                // XY is read as "x,y": the text before the first comma becomes x and the text
                // after it becomes y. For example, "500123.4,3012345.6" gives x = 500123.4 and y =
                // 3012345.6.
                if (itemInfos[i].XY != "")
                {
                    JObject position = new JObject();
                    JObject gps = new JObject();
                    x = DBTool.ToDouble(itemInfos[i].XY.Split(',')[0]);
                    y = DBTool.ToDouble(itemInfos[i].XY.Split(',')[1]);
                    double lat = 0;
                    double lon = 0;
                    // The planar pair is passed as (y, x), in that order, and the call writes back
                    // lat and lon, which feed the switch below.
                    CoorTrans.CoorTransBackward(y, x, out lat, out lon);
                    // "gaode" converts through WGS84Convert.ToGCJ02 and "baidu" through
                    // WGS84Convert.ToBaidu09, both taking (lon, lat). Any other type copies
                    // lat/lon unchanged into the gaoDe variables, which are then output for all
                    // three cases.
                    switch (type)
                    {
                        case "gaode":
                            WGS84Convert.ToGCJ02(lon, lat, out gaoDeLon, out gaoDeLat);
                            break;
                        case "baidu":
                            WGS84Convert.ToBaidu09(lon, lat, out gaoDeLon, out gaoDeLat);
                            break;
                        default:
                            gaoDeLat = lat;
                            gaoDeLon = lon;
                            break;
                    }
                    // Planar values are rounded to 3 decimals and angles to 6. For example, x =
                    // 500123.45678 is output as 500123.457, and a latitude of 30.12345678 as
                    // 30.123457.
                    position["x"] = Math.Round(x, 3);
                    position["y"] = Math.Round(y, 3);
                    gps["lat"] = Math.Round(gaoDeLat, 6);
                    gps["lon"] = Math.Round(gaoDeLon, 6);
                    jsonObj["position"] = position;
                    jsonObj["gps"] = gps;
                }
                else
                {
                    // Items without coordinates still get position and gps objects, with
                    // empty-string members, so every list entry has the same shape.
                    JObject position = new JObject();
                    JObject gps = new JObject();
                    position["x"] = "";
                    position["y"] = "";
                    gps["lat"] = "";
                    gps["lon"] = "";
                    jsonObj["position"] = position;
                    jsonObj["gps"] = gps;
                }
                jsonArray.Add(jsonObj);
            }
            // The success payload nests data.list, the items, and data.total, the total count
            // reported by the paging query rather than the length of this page.
            JObject json = new JObject();
            json["list"] = jsonArray;
            json["total"] = totalNum;
            resObj["success"] = true;
            resObj["message"] = "";
            resObj["data"] = json;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取工单列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="busnessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Message GetCaseList(string pageSize, string pageIndex, string sortFields,
             string direction, string sysType, string eventType, string businessType, string operType,
             string station, string eventState,
           string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName,
           string flowNodeName, string caseState, string userId, string type)
        {
            JObject resObj = new JObject();
            if (string.IsNullOrWhiteSpace(type))
            {
                type = "wgs";
            }
            string errMsg = "";
            string errorCode = "";
            int totalNum = 0;
            int limit = 0;
            int offset = 0;
            int.TryParse(pageSize, out limit);
            int.TryParse(pageIndex, out offset);
            List<CaseItem> itemInfos = new List<CaseItem>();
            // The report date range is passed after userId, which is a different order from this
            // method's own signature, so keep the two in step when changing either one.
            itemInfos = new EventManageOper().GetCaseOverviewBoxWithPaging(limit, offset, sortFields, direction, sysType, eventType,
                businessType, operType, station, eventState, eventInfo, dateFrom, dateTo,
                flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, out totalNum, out errMsg, out errorCode);
            // The response is built with success true whatever errMsg or errorCode come back from
            // the query.
            JArray jsonArray = new JArray();
            for (int i = 0; i < itemInfos.Count; i++)
            {
                JObject jsonObj = new JObject();
                jsonObj["CaseNo"] = itemInfos[i].CaseNo;
                jsonObj["EventCode"] = itemInfos[i].EventCode;
                jsonObj["FlowName"] = itemInfos[i].FlowName;
                jsonObj["ActiveName"] = itemInfos[i].ActiveName;
                jsonObj["Station"] = itemInfos[i].Station;
                jsonObj["ReporterDepart"] = itemInfos[i].ReporterDepart;
                jsonObj["ReporterName"] = itemInfos[i].ReporterName;
                jsonObj["ReportTime"] = itemInfos[i].ReportTime;
                jsonObj["ReadCaseTime"] = itemInfos[i].ReadCaseTime;
                jsonObj["UnderTakeTime"] = itemInfos[i].UnderTakeTime;
                jsonObj["UnderTakeMan"] = itemInfos[i].UnderTakeMan;
                // IsOver "0", "1" and "2" map to the three state labels. Any other value leaves
                // CaseState unset, so that item's JSON has no CaseState property.
                string isOver = itemInfos[i].IsOver;
                if (isOver == "0")
                {
                    jsonObj["CaseState"] = "进行中";
                }
                else if (isOver == "1")
                {
                    jsonObj["CaseState"] = "正常结束";
                }
                else if (isOver == "2")
                {
                    jsonObj["CaseState"] = "回退结束";
                }
                jsonObj["SummaryDetail"] = itemInfos[i].SummaryDetail;
                jsonArray.Add(jsonObj);
            }
            JObject json = new JObject();
            json["list"] = jsonArray;
            json["total"] = totalNum;
            resObj["success"] = true;
            resObj["message"] = "";
            resObj["data"] = json;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                   "application/json; charset=utf-8");

        }

        /// <summary>
        /// 获取所有上报部门
        /// </summary>
        /// <returns></returns>
        public Message GetDepartList()
        {
            string errorCode = "";
            string errMsg = "";
            JObject resObj = new JObject();
            // The department list comes back as plain strings, and a non-blank errorCode turns the
            // reply into a failure.
            List<string> deptInfos = new EventManageOper().GetReportDeptList(out errMsg, out errorCode);
            if (!string.IsNullOrWhiteSpace(errorCode))
            {
                resObj["success"] = false;
                resObj["message"] = "获取部门列表失败！" + errorCode;
                resObj["data"] = "";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            // The success body is built by string concatenation, with the serialized list inserted
            // as data. The result is {"success":true,"message":"","data":[...]}.
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true,\"message\":\"\",\"data\":" +
                JsonConvert.SerializeObject(deptInfos) + "}",
                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取所有站点
        /// </summary>
        /// <returns></returns>
        public Message GetStationList()
        {
            List<string> stationInfos = new List<string>();
            try
            {
                // GetStation is called with "", "1", "" and its getMe list is used. Any exception
                // thrown is turned into a failure reply that carries the exception message.
                stationInfos = WorkFlowManageOper.GetStation("","1","").getMe;
            }
            catch(Exception ex)
            {
                JObject resObj = new JObject();
                resObj["success"] = false;
                resObj["message"] = "获取站点列表失败！" + ex.Message;
                resObj["data"] = "";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true,\"message\":\"\",\"data\":" +
                JsonConvert.SerializeObject(stationInfos) + "}",
                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// 通过事件名称和事件编号，获取事件的天填内容，流程信息，关联操作等
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public Message GetEventInfo(string eventName, string eventCode)
        {
            JObject resObj = new JObject();
            // Both the event name and the event code are required. If either is blank, the reply
            // is a failure without any lookup.
            if ((string.IsNullOrWhiteSpace(eventName) || string.IsNullOrWhiteSpace(eventCode)))
            {
                resObj["success"] = false;
                resObj["message"] = "请检查参数是否传递准确！";
                resObj["data"] = resObj;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            // GetEventInfoData returns null when no matching event is found, and that is the only
            // case reported here as not found.
            EventInfoDetail jsonObj = GetEventInfoData(eventName, eventCode);
            if (jsonObj == null)
            {
                resObj["success"] = false;
                resObj["message"] = "未找到对应事件！";
                resObj["data"] = "";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }

            // The success body is concatenated in the order data, message, success. Clients
            // parsing it as JSON are not affected by the order.
            return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(jsonObj)
                  + ",\"message\":\""
                  + "" + "\",\"success\":true}",
                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// Builds the detail view of one event. It looks the event up with the paging query,
        /// passing eventCode in the slot that GetEventList fills with eventInfo, reads the event's
        /// form metadata, turns the assist modules and field groups into output models, and adds
        /// the event's flow log. Only the first item returned is used.
        /// </summary>
        public EventInfoDetail GetEventInfoData(string eventName, string eventCode)
        {
            int totalNum = 0;
            string errMsg = "";
            string errorCode = "";
            //事件详情 
            EventManageOper eventOper = new EventManageOper();
            List<EventItem> items = eventOper.GetEventOverviewWithPaging(0, 0, "更新时间", "desc", "",
                "", "", "", eventName, eventCode, "", "", "", "", "", "业务系统", out totalNum, out errMsg,
               out errorCode);
            if (items == null || items.Count == 0)
            {
                return null;
            }
            // GetEventMetaData is called with "0", and only element [0] of its result is used;
            // errMsg and errorCode from this call are not checked.
            DealFlowInfo deallowInfo = new FlowConfigOper().GetEventMetaData(items[0], "0", out errMsg, out errorCode)[0];
            EventInfoDetail infoDetails = new EventInfoDetail();
            infoDetails.feedConfigInfo = new List<FeedConfigModal>();
            infoDetails.eventFieldInfo = new List<FieldGroup>();
            infoDetails.flowInfo = new List<EventFlowInfo>();
            infoDetails.eventState = items[0].EventState;
            for (int i = 0; i < deallowInfo.AssistModules.Count; i++)
            {
                FeedConfigModal modal = new FeedConfigModal();
                // "scan" and "edit" are removed anywhere in ViewParam, and then commas are trimmed
                // from the ends only. For example, "scan,edit,photo" becomes "photo", while
                // "photo,scan,map" becomes "photo,,map".
                modal.param = deallowInfo.AssistModules[i].ViewParam.Replace("scan", "").Replace("edit", "").Trim(',');
                modal.label = deallowInfo.AssistModules[i].ViewLabel;
                infoDetails.feedConfigInfo.Add(modal);
            }
            for (int i = 0; i < deallowInfo.EventInfo.Groups.Count; i++)
            {
                FieldGroup group = new FieldGroup();
                group.groupName = deallowInfo.EventInfo.Groups[i].GroupName;
                // Every group looks up its field values in the same event-wide Values list, so a
                // field name found in two groups shows the same value in both.
                group.fieldInfo = GetFieldInfoByGroup(deallowInfo.EventInfo.Groups[i].Schema, deallowInfo.EventInfo.Values);
                infoDetails.eventFieldInfo.Add(group);
            }
            //事件流程日志
            List<EventFlowItem> eventFlows = eventOper.GetEventFlowLog(eventCode, out errMsg, out errorCode);
            // Each flow log entry is copied into an EventFlowInfo in the order GetEventFlowLog
            // returns them. An empty log leaves flowInfo as an empty list.
            for (int i = 0; i < eventFlows.Count; i++)
            {
                EventFlowInfo info = new EventFlowInfo();
                info.CaseNo = eventFlows[i].CaseNo;
                info.CreateDepart = eventFlows[i].CreateDepart;
                info.CreateName = eventFlows[i].CreateName;
                info.CreateTime = eventFlows[i].CreateTime;
                info.EventCode = eventFlows[i].EventCode;
                info.FlowName = eventFlows[i].FlowName;
                info.IsOver = eventFlows[i].IsOver;
                info.Opinion = eventFlows[i].Opinion;
                info.UpdateTime = eventFlows[i].UpdateTime;
                infoDetails.flowInfo.Add(info);
            }
            return infoDetails;
        }

        /// <summary>
        /// Builds one FieldModal per schema field, in schema order. Each field's value is taken
        /// from data by matching FieldName.
        /// </summary>
        public List<FieldModal> GetFieldInfoByGroup(List<FieldSchema> list, List<TableValue> data)
        {
            List<FieldModal> fieldModals = new List<FieldModal>();
            // Only these shapes are passed through to the client. Every other shape is reported as
            // "文本", so a client only needs special handling for the listed kinds.
            string[] shapeArr = new string[] { "附件", "坐标控件", "区域控件", "图片", "可预览图片", "录音", "可预览附件" };//需要进行值判断的形态
            for (int i = 0; i < list.Count; i++)
            {
                FieldModal modal = new FieldModal();
                modal.fieldName = list[i].FieldName;
                modal.alias = list[i].Alias;
                if (shapeArr.Contains(list[i].Shape))
                {
                    modal.shape = list[i].Shape;
                }
                else
                {
                    modal.shape = "文本";
                }
                // List.Find returns the first match, so if two entries share a FieldName the first
                // one's value is used. A field with no entry gets "".
                modal.fieldValue = data.Find(item => item.FieldName == list[i].FieldName) == null ? "" : data.Find(item => item.FieldName == list[i].FieldName).FieldValue;
                fieldModals.Add(modal);
            }
            return fieldModals;
        }
        /// <summary>
        /// 获取反馈数据
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="eventCode"></param>
        /// <param name="caseNo"></param>
        /// <param name="projectNo"></param>
        /// <returns></returns>
        public Message GetFeedBackInfo(string bizName, string eventCode, string caseNo, string projectNo)
        {
            string errMsg = "";
            string errCode = "";
            JObject resObj = new JObject();
            // The feedback tables are looked up by business name, case number, project number and
            // event code, and a non-empty errCode makes the reply a failure.
            List<FlowNodeMeta> flowNodeMetas = new FlowConfigOper().GetFeedbackTableListDetail(bizName,
                caseNo, projectNo, eventCode, out errMsg, out errCode);
            if (errCode != "")
            {
                resObj["success"] = false;
                resObj["message"] = "获取反馈数据失败！" + errCode;
                resObj["data"] = resObj;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }

            // The result is a list with one entry per flow node, each entry being that node's
            // field groups. Every node's groups are resolved against that node's own Values.
            List<List<FieldGroup>> feedBackInfo = new List<List<FieldGroup>>();
            for (int i = 0; i < flowNodeMetas.Count; i++)
            {
                List<FieldGroup> fieldGroup = new List<FieldGroup>();
                for (int j = 0; j < flowNodeMetas[i].Groups.Count; j++)
                {
                    FieldGroup group = new FieldGroup();
                    group.groupName = flowNodeMetas[i].Groups[j].GroupName;
                    group.fieldInfo = GetFieldInfoByGroup(flowNodeMetas[i].Groups[j].Schema, flowNodeMetas[i].Values);
                    fieldGroup.Add(group);
                }
                feedBackInfo.Add(fieldGroup);
            }
            return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(feedBackInfo)
                  + ",\"message\":\""
                  + "" + "\",\"success\":true}",
                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取案件的天填内容，流程信息，关联操作等
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Message GetCaseInfo(string eventCode, string caseNo)
        {
            string errMsg = "";
            string errCode = "";
            JObject resObj = new JObject();
            // Both eventCode and caseNo are required before any lookup is made.
            if ((string.IsNullOrWhiteSpace(eventCode) || string.IsNullOrWhiteSpace(caseNo)))
            {
                resObj["success"] = false;
                resObj["message"] = "请确认参数是否传递正确！";
                resObj["data"] = resObj;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                       "application/json; charset=utf-8");
            }
            // An error code, a null result or an empty list are all reported through the same
            // failure message.
            List<CaseItem> caseItems = new EventManageOper().GetCurCaseDetailInfo("", eventCode, caseNo, out errMsg, out errCode);
            if (errCode != "" || caseItems == null || caseItems.Count == 0)
            {
                resObj["success"] = false;
                resObj["message"] = "获取反馈数据失败！" + errCode;
                resObj["data"] = resObj;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            // Only the first case item's flow name and current step name are used to pick the flow
            // table information.
            string flowName = caseItems[0].FlowName;
            string aName = caseItems[0].ActiveName;
            // The table information depends on the flow and the current step, so the field set
            // returned follows where the case is now.
            List<FlowTableInfo> flowTableInfos = new FlowConfigOper().GetFlowTableInfo(eventCode, caseNo,
                flowName, aName, out errMsg, out errCode);

            if (errCode != "")
            {
                resObj["success"] = false;
                resObj["message"] = "获取反馈数据失败！" + errCode;
                resObj["data"] = resObj;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            // Only the first FlowTableInfo is turned into the reply.
            CaseInfoDetail caseInfo = GetCaseInfoData(flowTableInfos[0]);

            return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(caseInfo)
                  + ",\"message\":\""
                  + "" + "\",\"success\":true}",
                   "application/json; charset=utf-8");
        }

        /// <summary>
        /// Turns one FlowTableInfo into the case detail: the assist modules become feedConfigInfo,
        /// cleaned the same way as in GetEventInfoData, and the field groups of the table named by
        /// the first FlowInfoConfig entry become caseFieldInfo.
        /// </summary>
        public CaseInfoDetail GetCaseInfoData(FlowTableInfo flowTableInfo)
        {
            CaseInfoDetail infoDetails = new CaseInfoDetail();
            infoDetails.feedConfigInfo = new List<FeedConfigModal>();
            infoDetails.caseFieldInfo = new List<FieldGroup>();
            for (int i = 0; i < flowTableInfo.AssistModules.Count; i++)
            {
                FeedConfigModal modal = new FeedConfigModal();
                modal.label = flowTableInfo.AssistModules[i].ViewLabel;
                modal.param = flowTableInfo.AssistModules[i].ViewParam.Replace("scan", "").Replace("edit", "").Trim(',');
                infoDetails.feedConfigInfo.Add(modal);
            }
            // This starts as a new FlowNodeMeta and is replaced only if some metadata entry
            // matches the configured table name.
            FlowNodeMeta flowNodeMeta = new FlowNodeMeta();
            for (int i = 0; i < flowTableInfo.TableMetaDatas.Count; i++)
            {
                // The first entry whose TableName equals FlowInfoConfig[0].TableName is chosen,
                // and the loop stops there.
                if (flowTableInfo.TableMetaDatas[i].TableName == flowTableInfo.FlowInfoConfig[0].TableName)
                {
                    flowNodeMeta = flowTableInfo.TableMetaDatas[i].FlowNodeMeta;
                    break;
                }
            }
            // The groups are resolved against the chosen node's Values through
            // GetFieldInfoByGroup.
            for (int i = 0; i < flowNodeMeta.Groups.Count; i++)
            {
                FieldGroup group = new FieldGroup();
                group.groupName = flowNodeMeta.Groups[i].GroupName;
                group.fieldInfo = GetFieldInfoByGroup(flowNodeMeta.Groups[i].Schema, flowNodeMeta.Values);
                infoDetails.caseFieldInfo.Add(group);
            }
            return infoDetails;
        }

        /// <summary>
        /// 获取工单的办理流程信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Message GetCaseFlowLog(string caseNo)
        {
            JObject resObj = new JObject();
            // A blank case number is rejected before the workflow table is fetched.
            if ( string.IsNullOrWhiteSpace(caseNo))
            {
                resObj["success"] = false;
                resObj["message"] = "请确认参数是否传递正确！";
                resObj["data"] = resObj;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                       "application/json; charset=utf-8");
            }
            // The procedure table's columns are read by their Chinese names. Each row becomes a
            // CaseFlowInfo in the order the table returns them.
            DataTable dt = WorkFlowSupport.WFFetchCaseProcedureTBNew(caseNo);
            List<CaseFlowInfo> flows = new List<CaseFlowInfo>();
            int index = 1;
            foreach (DataRow row in dt.Rows)
            {
                CaseFlowInfo info = new CaseFlowInfo();
                info.nodaName= DBTool.ToString(row["步骤名称"]);
                info.finishTime = DBTool.ToString(row["办完时间"]);
                info.stayTime= DBTool.ToString(row["处理时长"]);
                info.underTakeMan = DBTool.ToString(row["承办人"]);
                info.underTakePartment= DBTool.ToString(row["承办部门"]);
                info.status= DBTool.ToString(row["办理状态"]);
                info.underTakeTime= DBTool.ToString(row["承办时间"]);
                info.opinion = DBTool.ToString(row["承办意见"]);
                // index counts from 1 in row order, so a case with three steps gets the indexes 1,
                // 2 and 3.
                info.index = index;
                flows.Add(info);
                index++;
            }
            return WebOperationContext.Current.CreateTextResponse("{\"data\":" + JsonConvert.SerializeObject(flows)
             + ",\"message\":\""
             + "" + "\",\"success\":true}",
              "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取某个人正在办理的工单
        /// </summary>
        /// <param name="userNames"></param>
        /// <param name="eventNames"></param>
        /// <returns></returns>
        public Message GetDoingCaseInfoByUserName(string userNames, string eventNames)
        {
            JObject resObj = new JObject();
            // Both the user names and the event names are required.
            if (string.IsNullOrWhiteSpace(userNames) || string.IsNullOrWhiteSpace(eventNames))
            {
                resObj["success"] = false;
                resObj["message"] = "请确认参数是否传递正确！";
                resObj["data"] = resObj;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                       "application/json; charset=utf-8");
            }
            List<string> userIds = new List<string>();
            // A single name is matched exactly. The value is escaped by SqlText before it is put
            // into the query.
            string sql = "select 用户ID from Flow_users where 名称 = '" + SqlText(userNames) + "'";
            // A comma-separated list becomes OR clauses. For example, "A,B" gives where ( 名称 = 'A'
            // or 名称 = 'B'). Names are not trimmed, so "A, B" looks for " B".
            if (userNames.Contains(","))
            {
                sql = "";
                List<string> userNameWhere = new List<string>();
                for (int i = 0; i < userNames.Split(',').Length; i++)
                {
                    userNameWhere.Add(" 名称 = '" + SqlText(userNames.Split(',')[i]) + "'");
                }
                sql = "select 用户ID from Flow_users where (" + string.Join(" or ", userNameWhere.ToArray()) + ")";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                userIds.Add(DBTool.ToString(row["用户ID"]));
            }
            // The matched IDs are joined with commas. If no name matched, the string is empty and
            // GetDoingCaseInfoByUserId replies with its parameter error.
            string userIdString = string.Join(",", userIds.ToArray());
            return GetDoingCaseInfoByUserId(userIdString, eventNames);
        }

        public Message GetDoingCaseInfoByUserId(string userIds, string eventNames)
        {
            JObject resObj = new JObject();
            // success starts as true and is changed to false only by the parameter check or by an
            // exception.
            resObj["success"] = true;
            resObj["message"] = "";
            if (string.IsNullOrWhiteSpace(userIds) || string.IsNullOrWhiteSpace(eventNames))
            {
                resObj["success"] = false;
                resObj["message"] = "请确认参数是否传递正确！";
                resObj["data"] = resObj;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                       "application/json; charset=utf-8");
            }
            try
            {
                JArray userJsonArray = new JArray();
                // Each comma-separated ID is handled in turn and produces one entry in the output
                // array, even when that user has no matching cases.
                for (int i = 0; i < userIds.Split(',').Length; i++)
                {
                    JObject user = new JObject();
                    string userId = userIds.Split(',')[i];
                    // The join keeps cases in the status table whose number appears in
                    // flowdoingcase with this user as handler.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(@"select A.事件编号,A.工单编号,A.事件名称,A.流程名称 from 工单流程状态表 A join flowdoingcase B 
                            on A.工单编号 = B.案件编号 where B.承办人ID = '" + SqlText(userId) + "'");
                    JArray jsonArr = new JArray();
                    foreach (DataRow row in dt.Rows)
                    {
                        string eventName = DBTool.ToString(row["事件名称"]);
                        // The event name filter runs in memory and needs an exact, case-sensitive
                        // match against one of the comma-separated names.
                        if (eventNames.Split(',').Contains(eventName))
                        {
                            string caseNo = DBTool.ToString(row["工单编号"]);
                            //查询基础信息
                            string eventCode = DBTool.ToString(row["事件编号"]);
                            string flowName = DBTool.ToString(row["流程名称"]);
                            // Each case carries two field arrays: one from the event's main table
                            // and one from every table configured for its flow.
                            JArray baseInfo = GetBaseEventInfo(eventName, eventCode);
                            JArray dealInfo = GetDealCaseInfo(flowName, caseNo);
                            JObject json = new JObject();
                            json["baseInfo"] = baseInfo;
                            json["dealInfo"] = dealInfo;

                            jsonArr.Add(json);
                        }

                    }
                    user["userId"] = userId;
                    // The display name is looked up with a separate query for each user ID.
                    user["userName"] = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + SqlText(userId) + "'"));
                    user["data"] = jsonArr;
                    userJsonArray.Add(user);
                }
                resObj["data"] = userJsonArray;
            }
            catch (Exception ex)
            {
                resObj["success"] = false;
                resObj["message"] = "异常，" + ex.Message;
                resObj["data"] = resObj;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                       "application/json; charset=utf-8");
        }

        //根据事件名称，获取事件的信息
        public JArray GetBaseEventInfo(string eventName, string eventNo)
        {
            // Returns a flat array of field objects (fieldName, fieldValue, alias, shape) for one
            // event, read from the event's configured main table.
            JArray jsonArr = new JArray();
            // The main table comes from 工单事件配置表. When no table is configured, the method returns
            // an empty array without further queries.
            string table = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件主表 from 工单事件配置表 where 事件名称 = '" + SqlText(eventName) + "'"));
            if (string.IsNullOrWhiteSpace(table))
            {
                return jsonArr;
            }
            string fields = GetFieldStr(table);
            // This is a substring test on the comma-joined list. When 事件编号 is not configured, a
            // text entry holding the event number is added first, so the number always appears.
            if (!fields.Contains("事件编号"))
            {
                JObject json = new JObject();
                json["fieldName"] = "事件编号";
                json["fieldValue"] = eventNo;
                json["alias"] = "";
                json["shape"] = "文本";
                jsonArr.Add(json);
            }
            // Rows whose 是否删除 is '1' are excluded. This is the same flag
            // WithDrawCaseByThirdPartyCode sets, so withdrawn events return no field rows.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select " + fields + " from " + table + " where 事件编号 = '" + SqlText(eventNo) + "' and (是否删除 is NULL or 是否删除 <> '1')");
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Each configured field of each row costs two more queries, for alias and
                    // shape. For example, 3 fields and 1 row add 3 entries and 6 lookups.
                    for (int i = 0; i < fields.Split(',').Length; i++)
                    {
                        //name = 值，别名，形态
                        string name = fields.Split(',')[i];
                        JObject json = new JObject();
                        json["fieldName"] = name;
                        json["fieldValue"] = DBTool.ToString(row[name]);
                        json["alias"] = GetFieldConfig(name, table, "别名");
                        json["shape"] = GetFieldConfig(name, table, "形态");
                        jsonArr.Add(json);
                    }
                }
            }
            return jsonArr;
        }

        /// <summary>
        /// Returns the case number followed by every configured field of every table used by the
        /// flow, in the same field-object form as GetBaseEventInfo.
        /// </summary>
        public JArray GetDealCaseInfo(string flowName, string caseNo)
        {
            JArray jsonArr = new JArray();

            // distinct keeps each table from being queried twice when several nodes of the flow
            // share it.
            DataTable dta = DataBaseHelper.ExecuteDataTable("select distinct 表名 from 工单流程节点配置表 where 流程名称 = '" + SqlText(flowName) + "'");

            // The case-number entry is always added first, even when the flow has no tables or no
            // rows.
            JObject json = new JObject();
            json["fieldName"] = "工单编号";
            json["fieldValue"] = caseNo;
            json["alias"] = "";
            json["shape"] = "文本";
            jsonArr.Add(json);
            foreach (DataRow rows in dta.Rows)
            {
                string table = DBTool.ToString(rows["表名"]);
                string fields = GetFieldStr(table);
                // Rows are matched by 工单编号 in each table. A table without a row for this case adds
                // nothing.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select " + fields + " from " + table + " where 工单编号 = '" + SqlText(caseNo) + "'");
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        for (int i = 0; i < fields.Split(',').Length; i++)
                        {
                            //name = 值，别名，形态
                            string name = fields.Split(',')[i];
                            json = new JObject();
                            json["fieldName"] = name;
                            json["fieldValue"] = DBTool.ToString(row[name]);
                            json["alias"] = GetFieldConfig(name, table, "别名");
                            json["shape"] = GetFieldConfig(name, table, "形态");
                            jsonArr.Add(json);
                        }
                    }
                }
            }
            return jsonArr;
        }

        /// <summary>
        /// 获取表的所有字段
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public string GetFieldStr(string table)
        {
            // Returns the configured field names of a table joined with commas, in the order the
            // query returns them, or an empty string when none are configured.
            DataTable fdt = DataBaseHelper.ExecuteDataTable("select 字段名 from 工单表字段配置表 where 表名 = '" + SqlText(table) + "'");
            List<string> fieldArr = new List<string>();
            foreach (DataRow row in fdt.Rows)
            {
                fieldArr.Add(DBTool.ToString(row["字段名"]));
            }
            return string.Join(",", fieldArr.ToArray());
        }
        /// <summary>
        /// 获取字段的配置信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="table"></param>
        /// <param name="configName"></param>
        /// <returns></returns>
        public string GetFieldConfig(string name, string table, string configName)
        {
            // configName is placed in the query as the column to read. The callers in this class
            // pass only "别名" or "形态".
            return DBTool.ToString(DataBaseHelper.ExecuteScalar("select " + configName + " from 工单表字段配置表 where 表名 = '" + SqlText(table) + "' and 字段名 = '" + SqlText(name) + "'"));
        }

        /// <summary>
        /// 事件上报接口初版，不能通过该接口上报图片啊，附件等信息
        /// </summary>
        /// <param name="jobNo">上报人工号</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="thirdPartyCode">第三方编码</param>
        /// <param name="acceptManNo">受理人工号</param>
        /// <param name="acceptRoles">受理角色</param>
        /// <param name="data">事件数据信息</param>
        /// <returns></returns>
        public Message EventReportForThirdParty(string jobNo, string eventName, string flowName, string thirdPartyCode,
            string acceptManNo, string acceptRoles, List<T_TableValue> data)
        {
            JObject resObj = new JObject();
            resObj["success"] = true;
            resObj["message"] = "";
            try
            {
                // Event name, flow name and third-party code are required. jobNo, acceptManNo and
                // acceptRoles may be blank.
                if (string.IsNullOrWhiteSpace(eventName) || string.IsNullOrWhiteSpace(flowName) || string.IsNullOrWhiteSpace(thirdPartyCode))
                {
                    //缺失必传参数
                    resObj["success"] = false;
                    resObj["message"] = "事件名称，流程名称，第三方编码为必传字段";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
                }
                // At least one field value must be supplied.
                if (data == null || data.Count<1)
                {
                    resObj["success"] = false;
                    resObj["message"] = "事件信息为必传信息";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
                }
                // The values are stored as JSON text in eventInfo. EventReportForThirdPartyToIIS
                // deserializes the same text back into a List<T_TableValue>.
                string eventInfo = JsonConvert.SerializeObject(data);
                // Each event name has its own staging table, named by appending a fixed suffix to
                // the event name.
                string thirdPartyEventTable = eventName + "对接第三方数据表";
                // Without jobNo, the reporter is the fixed text "热线上报人". With jobNo, the reporter
                // is whatever name flow_users holds for that job number.
                string reporter = "热线上报人";
                if (!string.IsNullOrWhiteSpace(jobNo))
                {
                    reporter = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 工号 = '" + SqlText(jobNo) + "'"));
                }
                // The staging table is created on first use. isSend is left out of the insert
                // below, so new rows start as NULL, which is the state the forwarder picks up.
                if (!DataBaseHelper.ExistTable(thirdPartyEventTable))
                {
                    DataBaseHelper.ExecuteNonQuery(@"CREATE TABLE [dbo]." + QuoteName(thirdPartyEventTable) + @"(
	                                        [ID] [int] IDENTITY(1,1) NOT NULL,
	                                        [reporter] [varchar](50) NULL,
	                                        [eventName] [varchar](50) NULL,
	                                        [flowName] [varchar](50) NULL,
	                                        [thirdPartyCode] [varchar](50) NULL,
	                                        [acceptManNo] [varchar](50) NULL,
	                                        [acceptRoles] [varchar](50) NULL,
	                                        [eventInfo] [text] NULL,
	                                        [isSend] [varchar](10) NULL)");
                }
                string errMsg;
                // The report fails if no row was inserted or if errMsg comes back non-blank. The
                // message passes errMsg on to the caller.
                if (DataBaseHelper.ExecuteNonQuery(@"insert into " + QuoteName(thirdPartyEventTable) + @"([reporter]
                                      ,[eventName]
                                      ,[flowName]
                                      ,[thirdPartyCode]
                                      ,[acceptManNo]
                                      ,[acceptRoles]
                                      ,[eventInfo])  values('" + SqlText(reporter) + "','" + SqlText(eventName) + "','" + SqlText(flowName) + "','" + SqlText(thirdPartyCode) + "','"
                    + SqlText(acceptManNo) + "','" + SqlText(acceptRoles) + "','" + SqlText(eventInfo) + "')", out errMsg) < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    resObj["success"] = false;
                    resObj["message"] = "上报事件失败,请联系系统管理员。errMsg:" + errMsg;
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
                }
            }
            catch (System.Exception ex)
            {
                // Any exception turns the reply into a failure carrying only the exception
                // message.
                resObj["success"] = false;
                resObj["message"] = ex.Message;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                       "application/json; charset=utf-8");
        }

        /// <summary>
        /// Forwards the pending staged reports of one event to HotlineOper.EventReport. Returns ""
        /// on normal completion, or the exception text when an exception stops the run.
        /// </summary>
        public string EventReportForThirdPartyToIIS(string eventName)
        {
            string errMsg = "";
            try
            {
                string thirdPartyEventTable = eventName + "对接第三方数据表";
                // Only rows with isSend NULL are taken. Rows already forwarded ('1') or withdrawn
                // ('2') are skipped.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from " + QuoteName(thirdPartyEventTable) + " where isSend is NULL");
                foreach (DataRow row in dt.Rows)
                {
                    string id = DBTool.ToString(row["ID"]);
                    string reporter = DBTool.ToString(row["reporter"]);
                    string eName = DBTool.ToString(row["eventName"]);
                    string flowName = DBTool.ToString(row["flowName"]);
                    string thirdPartyCode = DBTool.ToString(row["thirdPartyCode"]);
                    string acceptManNo = DBTool.ToString(row["acceptManNo"]);
                    string acceptRoles = DBTool.ToString(row["acceptRoles"]);
                    List<T_TableValue> eventData = Newtonsoft.Json.JsonConvert.DeserializeObject<List<T_TableValue>>(DBTool.ToString(row["eventInfo"]));
                    PatrolInterface.DAL.HotlineOper oper = new PatrolInterface.DAL.HotlineOper();
                    // A row is marked '1' only when EventReport returns an empty errMsg. Failed
                    // rows stay NULL and are tried again on the next call.
                    if (string.IsNullOrWhiteSpace(oper.EventReport(reporter, eventName, flowName, thirdPartyCode, acceptManNo, acceptRoles, eventData).errMsg))
                    {
                        DataBaseHelper.ExecuteNonQuery("update " + QuoteName(thirdPartyEventTable) + " set isSend = '1' where ID  = '" + SqlText(id) + "'");
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops processing, so later rows in the table stay unsent until the
                // next call.
                errMsg = "异常:" + ex.Message;
            }
            return errMsg;
        }

        /// <summary>
        /// 获取GIS中对应事件和流程的编码
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="thirdPartyCode"></param>
        /// <returns></returns>
        public Message GetGisFlowcodeByThirdPartyCode(string eventName, string thirdPartyCode)
        {
            // This endpoint reports errors under errMsg rather than message. Its data object
            // always holds eventCode and caseNo, both empty unless both are found.
            JObject resObj = new JObject();
            resObj["success"] = true;
            resObj["errMsg"] = "";
            JObject data = new JObject();
            data["eventCode"] = "";
            data["caseNo"] = "";
            if (string.IsNullOrWhiteSpace(eventName) || string.IsNullOrWhiteSpace(thirdPartyCode))
            {
                //缺失必传参数
                resObj["success"] = false;
                resObj["errMsg"] = "事件名称和编号为必传参数";
                resObj["data"] = data;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                    "application/json; charset=utf-8");
            }
            //判断事件是否已经报入
            string table = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件主表 from 工单事件配置表 where 事件名称 = '" + SqlText(eventName) + "'"));
            // The event is found in its configured main table through 热线工单编号, the third-party code
            // saved when the event was created.
            string eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件编号 from " + table + " where 热线工单编号 = '" + SqlText(thirdPartyCode) + "'"));
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                resObj["success"] = false;
                resObj["errMsg"] = "还未生成事件";
                resObj["data"] = data;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            // A case number exists only after the event has entered a flow, so the two failure
            // messages tell "no event yet" apart from "no flow yet".
            string caseCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 工单编号 from 工单流程状态表 where 事件编号 = '" + SqlText(eventCode) + "'"));
            if (string.IsNullOrWhiteSpace(caseCode))
            {
                resObj["success"] = false;
                resObj["errMsg"] = "还未生成流程";
                resObj["data"] = data;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                        "application/json; charset=utf-8");
            }
            // Both codes are filled in only when both lookups returned a non-blank value.
            data["eventCode"] = eventCode;
            data["caseNo"] = caseCode;
            resObj["data"] = data;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                       "application/json; charset=utf-8");
        }

        /// <summary>
        /// 撤销案件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="thirdPartyCode"></param>
        /// <returns></returns>
        public Message WithDrawCaseByThirdPartyCode(string eventName, string thirdPartyCode)
        {
            JObject resObj = new JObject();
            resObj["success"] = true;
            resObj["message"] = "";
            if (string.IsNullOrWhiteSpace(eventName) || string.IsNullOrWhiteSpace(thirdPartyCode))
            {
                resObj["success"] = false;
                resObj["message"] = "事件名称和编号为必传参数";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                    "application/json; charset=utf-8");
            }
            // The same main-table lookup as GetGisFlowcodeByThirdPartyCode decides which of the
            // two withdrawal paths is taken.
            string table = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件主表 from 工单事件配置表 where 事件名称 = '" + SqlText(eventName) + "'"));
            string eventCode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 事件编号 from " + table + " where 热线工单编号 = '" + SqlText(thirdPartyCode) + "'"));
            //如果还未生成事件，将对接表里的标志位置为2
            string sql = "";
            // With no event created yet, the staging rows for this code are marked '2', so the
            // forwarder, which takes only NULL, never sends them.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                sql = "update " + QuoteName(eventName + "对接第三方数据表") + " set isSend = '2' where thirdPartyCode = '" + SqlText(thirdPartyCode) + "'";
            }
            else
            {
                // When the event exists, it is soft-deleted by setting 是否删除 to '1', which
                // GetBaseEventInfo's row filter then excludes.
                sql = "update " + table + " set 是否删除 = '1' where 事件编号 = '" + SqlText(eventCode) + "'";
            }
            // The number of rows changed is not checked, so after the parameter check the reply is
            // always success true.
            DataBaseHelper.ExecuteNonQuery(sql);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj),
                       "application/json; charset=utf-8");
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal. For
            // example, it's becomes it''s, and null becomes "".
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 将表名用方括号括起
        /// </summary>
        private static string QuoteName(string name)
        {
            // Wraps a name in square brackets and doubles any closing bracket inside it. For
            // example, a]b becomes [a]]b], and null becomes [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }
    }

}
