using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;


namespace TelnoDex
{
    public partial class EventManageOper
    {
        public List<CaseItem> GetUnCheckCaseList(string userId, string flowName, string flowNodeName, string searchKeywords, string dateFrom, string dateTo, int nPageSize, int nPageIndex, string sortFields, string direction, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.GetUnCheckCaseList");
        public FlowCheckConfig GetCaseCheckConfig(string flowName, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.GetCaseCheckConfig");
        public List<FlowMapData> GetFlowMapDataForCaseNoWithBranch(string caseNo, string userId, string isAll, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.GetFlowMapDataForCaseNoWithBranch");
        public List<Node> GetCaseFlowMap(string caseNo, string userId, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.GetCaseFlowMap");
        public List<EventItem> GetAllEventInfoList(string bizType, string eventName, out string statusCode, out string msg) => throw Pending.Of("EventManageOper.GetAllEventInfoList");
        public List<FlowNodeMeta> GetEventDetailInfo(string tableName, string eventName, string eventCode, string fieldGroup, out string statusCode, out string msg) => throw Pending.Of("EventManageOper.GetEventDetailInfo");
        public List<EventItem> GetEventHistoryByUserID(string type, string userID, string dateFrom, string dateTo, out string statusCode, out string msg) => throw Pending.Of("EventManageOper.GetEventHistoryByUserID");
        public List<FlowNodeMeta> GetEventDetailInfoFromCase(string caseNo, out string statusCode, out string msg) => throw Pending.Of("EventManageOper.GetEventDetailInfoFromCase");
        public List<string> GetPatrolPersonDepartmentList(string roleName, out string statusCode, out string msg) => throw Pending.Of("EventManageOper.GetPatrolPersonDepartmentList");
        public List<string> GetLeakEventTypeList(string tableName, string typeField, out string statusCode, out string msg) => throw Pending.Of("EventManageOper.GetLeakEventTypeList");
        public List<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.ExportEventBoxInfoByType");
        public List<string> ExportEventBoxInfoByTypeNoFlow(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates, string area, string timeType, out string statusCode, out string errMsg) => throw Pending.Of("EventManageOper.ExportEventBoxInfoByTypeNoFlow");
        public List<string> EventBoxEventType(DataTable dt) => throw Pending.Of("EventManageOper.EventBoxEventType");
        public List<string> EventBoxSummaryField(DataTable dt, string eventTypeName) => throw Pending.Of("EventManageOper.EventBoxSummaryField");
        public DataTable EventBoxTableByType(DataTable dt, string eventTypeName) => throw Pending.Of("EventManageOper.EventBoxTableByType");
    }
}
