using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.TELRALIA.Model;
using Newtonsoft.Json;
using Robot;
using TelnoDex;
using CityWorkFlow.Module;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.TELRALIA
{
    /// <summary>
    /// The members of the case operations that the part calls and no file of it holds.
    /// </summary>
    public partial class CaseManageOper
    {
        /// <summary>When the case was first read at its node (by the user, when named): the history's first forward step there.</summary>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            string userName = "";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            }
            string sql = "select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = @caseNo and 节点名称 = @nodeName";
            List<SqlParameter> ps = new List<SqlParameter> { new SqlParameter("@caseNo", caseNo ?? ""), new SqlParameter("@nodeName", nodeName ?? "") };
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += " and 操作人名称 = @userName";
                ps.Add(new SqlParameter("@userName", userName));
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ps);
            if (dt == null || dt.Rows.Count == 0)
                return "";
            return DBTool.ToDateString(dt.Rows[0][0]);
        }

        /// <summary>The case box of the leak cases: the box of the repair cases (GetCaseOverviewBoxWithPagingWXZL) as CaseItemDL.</summary>
        public List<CaseItemDL> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, string type, string GJlength, out int totalNum, out string statusCode, out string errMsg)
        {
            List<CaseItem> items = GetCaseOverviewBoxWithPagingWXZL(pageSize, pageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, type, GJlength, out totalNum, out statusCode, out errMsg);
            return JsonConvert.DeserializeObject<List<CaseItemDL>>(JsonConvert.SerializeObject(items));
        }

        /// <summary>The repair event at a point: no file holds which event table and fields it reads.</summary>
        public QWXModal GetQWXEventByXY(string xy)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// A leak case's workflow from a sheet's row (as the repair case's visible leak is reported in PatrolInterface):
        /// the row's columns are the event table's fields, the case is made at the flow's first node by 李四 and handed
        /// to 张三 at the node its line leads to; answers the error, empty when made.
        /// </summary>
        private string GoToFlow(DataRow row, List<string> columns, string type)
        {
            bool visible = type == "明漏";
            string flowName = visible ? "检漏核量明漏流程" : "检漏核量暗漏流程";
            int handlerId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from flow_users where 名称 = '张三'"));
            int faqiId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from flow_users where 名称 = '李四'"));
            DataTable nodes = DataBaseHelper.ExecuteDataTable(@"select A.节点名称, C.活动ID from flownode A join flowctrltbl B on A.流程ID = B.流程ID
                join flowtemprla L on L.流程ID = A.流程ID and L.STNOD = A.节点ID join flownode C on C.流程ID = A.流程ID and C.节点ID = L.ENDNOD
                where B.流程名称 = @flowName and B.流程状态 = 1 and A.节点类型 = 1", new List<SqlParameter> { new SqlParameter("@flowName", flowName) });
            if (nodes == null || nodes.Rows.Count == 0)
                return "流程【" + flowName + "】未配置";
            FlowInfoPostParam flowParam = new FlowInfoPostParam();
            flowParam.caseInfo = new CaseInfo();
            flowParam.flowNodeMeta = new FlowNodeMeta();
            flowParam.caseInfo.BizCode = visible ? "ML" : "AL";
            flowParam.caseInfo.EventMainTable = visible ? "检漏_明漏事件表" : "检漏_暗漏事件表";
            flowParam.caseInfo.EventName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 事件名称 from 工单事件流程配置表 where 流程名称 = @flowName", new[] { new SqlParameter("@flowName", flowName) }));
            flowParam.caseInfo.FlowName = flowName;
            flowParam.caseInfo.IsCreate = 1;
            flowParam.caseInfo.NodeName = DBTool.ToString(nodes.Rows[0]["节点名称"]);
            flowParam.caseInfo.Opinion = "";
            flowParam.caseInfo.TableGroup = "";
            flowParam.caseInfo.Undertakeman = DBTool.ToString(nodes.Rows[0]["活动ID"]) + "/" + handlerId;
            flowParam.caseInfo.UserID = faqiId;
            flowParam.flowNodeMeta.Values = new List<TableValue>();
            foreach (string column in columns)
                flowParam.flowNodeMeta.Values.Add(new TableValue(column, DBTool.ToString(row[column])));
            string caseNo, errMsg;
            if (new FlowConfigOper().PostFlowNodeData(flowParam, out caseNo, out errMsg) < 1 && string.IsNullOrWhiteSpace(errMsg))
                errMsg = "流程创建失败";
            return errMsg;
        }
    }

    /// <summary>
    /// The price bureau's repair tables: 302's editable cases (TelnoDex.CaseEditableModelOper) as CaseEditableItemForMAL;
    /// their sums (GetMALSum) are held by no file.
    /// </summary>
    public class CaseEditableModelOper
    {
        public List<CaseEditableItemForMAL> GetCaseEditableOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, List<FilerParam> filerList, out int totalNum, out string statusCode, out string errMsg)
        {
            List<CaseEditableItem> items = new TelnoDex.CaseEditableModelOper().GetCaseEditableOverviewBoxWithPaging(pageSize, pageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, filerList, out totalNum, out statusCode, out errMsg);
            return JsonConvert.DeserializeObject<List<CaseEditableItemForMAL>>(JsonConvert.SerializeObject(items));
        }

        public static MALSumModal GetMALSum(string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, List<FilerParam> filerList)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public string ExportCase(CaseOverviewParam param, out string statusCode, out string errMsg)
        {
            return new TelnoDex.CaseEditableModelOper().ExportCase(param, out statusCode, out errMsg);
        }
    }
}
