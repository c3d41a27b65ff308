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
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    public partial class FlowConfigOper
    {
        public List<FlowNodeTableInfo> GetFlowNodeTableInfo(string userId, string eventCode, string caseNo, string flowName, string nodeName, out string statusCode, out string errMsg) => throw Pending.Of("FlowConfigOper.GetFlowNodeTableInfo");
        public List<FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName, out string statusCode, out string errMsg) => throw Pending.Of("FlowConfigOper.GetFlowTableInfo");
        public List<FeedbackInfo> GetFeedbackInfo(string fbBiz, out string statusCode, out string errMsg) => throw Pending.Of("FlowConfigOper.GetFeedbackInfo");
        public List<FlowTableInfo> CaseOverviewGetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName, out string statusCode, out string errMsg) => throw Pending.Of("FlowConfigOper.CaseOverviewGetFlowTableInfo");
        public static string GetFeedbackUpdateSql(List<FieldSchema> lstSyncToFY, string iD, string accountTable, FlowNodeMeta node) => throw Pending.Of("FlowConfigOper.GetFeedbackUpdateSql");
        public static string GetFeedbackUpdateSql(List<FieldSchema> lstSyncToBT, string key, string taskNO, string taskTable, FlowNodeMeta node) => throw Pending.Of("FlowConfigOper.GetFeedbackUpdateSql");
        public static string GetInsertIntoSqlAndParams(List<FieldSchema> schemaList, string tableName, FlowInfoPostParam dataParam, out List<SqlParameter> eventParams) => throw Pending.Of("FlowConfigOper.GetInsertIntoSqlAndParams");
        public static string GetInsertIntoSql(List<FieldSchema> schemaList, string tableName, FlowInfoPostParam dataParam) => throw Pending.Of("FlowConfigOper.GetInsertIntoSql");
        public static string GetInsertIntoSql(string table, FlowInfoPostParam data) => throw Pending.Of("FlowConfigOper.GetInsertIntoSql");
        public static string GetMergeIntoSql(string tableName, FlowInfoPostParam dataParam) => throw Pending.Of("FlowConfigOper.GetMergeIntoSql");
        public static string GetMergeIntoSql(List<FieldSchema> schemaListSync, string caseTabble, FlowInfoPostParam param) => throw Pending.Of("FlowConfigOper.GetMergeIntoSql");
        public static string GetMergeIntoSqlAndParams(List<FieldSchema> schemaList, string tableName, FlowInfoPostParam param, out List<DbPara> dbParaList) => throw Pending.Of("FlowConfigOper.GetMergeIntoSqlAndParams");
        public static string GetMergeIntoSqlEvent(List<FieldSchema> schemaListSync, string eventMainTable, FlowInfoPostParam param) => throw Pending.Of("FlowConfigOper.GetMergeIntoSqlEvent");
        public static string GetMergeIntoSqlEventAndParams(List<FieldSchema> schemaListSync, string eventMainTable, FlowInfoPostParam param, out List<DbPara> dbParas) => throw Pending.Of("FlowConfigOper.GetMergeIntoSqlEventAndParams");
        public string GetFeedbackInsertSqlToParameter(List<FieldSchema> schemaList, string tableName, FlowNodeMeta flowNodeMeta, out List<SqlParameter> sqlParameters) => throw Pending.Of("FlowConfigOper.GetFeedbackInsertSqlToParameter");
        public string GetFeedbackInsertSql(List<FieldSchema> lstFieldSchema, string tableName, FlowNodeMeta data) => throw Pending.Of("FlowConfigOper.GetFeedbackInsertSql");
    }
}
