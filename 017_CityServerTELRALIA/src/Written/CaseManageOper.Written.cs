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

        /// <summary>A leak case's workflow from a sheet's row: no file holds the flow or the fields it starts with.</summary>
        private string GoToFlow(DataRow row, List<string> columns, string type)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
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
