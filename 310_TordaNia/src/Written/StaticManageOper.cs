/*
 * Serves the statistics and maintenance calls of the case service. All but two members throw a Not
 * Implemented web fault built by Pending. The two gate-record members share GateFields as their
 * column list: FetchGatesHistoryRecord selects those columns plus ID for one case number, in ID
 * order, and maps each row into a GatesHistoryModel. AddGatesHistoryRecord inserts one model's
 * values under the same columns. Both report through statusCode and errMsg instead of throwing:
 * they start from "0000" with an empty message and switch to a 100x code when input is missing or
 * the database call fails.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using CityServer.Lawer;
using System.ServiceModel.Web;
using TelnoDex;

namespace TordaNia
{
    /// <summary>
    /// The statistics and maintenance jobs that CaseManageREST hands to StaticManageOper, which no part holds, with the
    /// members it calls (the assessments of maintenance, drainage and facilities, the pipe transfer and partial
    /// modification statistics, the gates' history records, the code conversions of the SZGWGCGD views, the late cases'
    /// and pipe events' clean-up, the case import and the FM sync). Written: the gates' records of a case, on the gate
    /// operations' content table (闸门操作内容表, whose columns GatesHistoryModel's fields are, as the part's hooks and
    /// gate lists read it). No file of the tree shows which tables or views, columns and rules the others read or write:
    /// each answers 501 Not Implemented.
    /// </summary>
    public class StaticManageOper
    {
        /// <summary>
        /// Returns the fault rather than throwing it, so each member can write "=&gt; throw
        /// Pending()" as an expression body; the out parameters need no assignment because the
        /// throw ends the call.
        /// </summary>
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// Every member from here to GetPtialStatisticMangeExportInfo throws before reading its
        /// arguments, so a caller gets the fault and never a status code in its out parameters.
        /// </summary>
        public List<MaintainAssessModel> GetMaintainAssessMangeInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg) => throw Pending();
        public List<MaintainAssessModel> GetMaintainAssessMangeInfoAL(string dateFrom, string dateTo, string dept, string assess, string timeType, out string statusCode, out string errMsg) => throw Pending();
        public List<MaintainAssessModel> GetMaintainAssessMangeInfoJL(string dateFrom, string dateTo, string dept, string assess, string timeType, out string statusCode, out string errMsg) => throw Pending();
        public List<EventModal> GetMaintainAssessEventInfoJL(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string sort, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<string> GetMaintainDept(string flowName, string assess, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMaintenanceCaseOverviewInfo> GetPipeCaseListInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string assess, string timely, string timeType, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<MaintainAssessModel> GetGateAssessMangeInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMaintenanceCaseOverviewInfo> GetGateCaseListInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string eventType, string timely, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<MaintainAssessModel> GetAffiliateFacilitieMangeInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMaintenanceCaseOverviewInfo> GetFacilitieListInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string timely, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMangeModel> GetPipeTransforMangeInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg) => throw Pending();
        public List<PipeMaintenanceCaseOverviewInfo> GetPipeListInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station, string sort, string flowName, string timely, out int count, out string statusCode, out string errMsg) => throw Pending();
        public string CodeConvertInfo2(string startTime, string endTime, string viewName) => throw Pending();
        public string GatesCodeConvertInfo(string startTime, string endTime) => throw Pending();
        public string deleteLateCase() => throw Pending();
        public List<PtialStatisticModel> GetPtialStatisticMangeInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string constructName, string department, string modifyReason, string eventInfo, out int count, out string statusCode, out string errMsg) => throw Pending();
        public List<string> GetPtialStatisticMangeExportInfo(string dateFrom, string dateTo, string constructName, string department, string modifyReason, string eventInfo, out string statusCode, out string errMsg) => throw Pending();
        private static readonly string[] GateFields = { "闸门编号", "口径", "闸门类型", "闸门转数", "本次操作转数", "故障类别", "操作类别", "备注", "工单编号", "闸门状态", "闸门类别", "GUID" };

        /// <summary>The gates' records of a case (闸门操作内容表), in the order they were added.</summary>
        public List<GatesHistoryModel> FetchGatesHistoryRecord(string caseNo, out string statusCode, out string errMsg)
        {
            // The success defaults are set first so every return path below leaves both out
            // parameters assigned.
            statusCode = "0000";
            errMsg = "";
            // A null, empty or whitespace-only case number is refused with code 1001 and an empty
            // list, without any database call.
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "1001";
                errMsg = "工单编号不能为空";
                return new List<GatesHistoryModel>();
            }
            // The case number goes in as a bound parameter, not as text joined into the SQL; only
            // the fixed column names are concatenated. Ordering by ID returns the rows in the
            // order the table numbered them.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select ID, " + string.Join(", ", GateFields) + " from 闸门操作内容表 where 工单编号 = @caseNo order by ID", DbPara.New("caseNo", caseNo));
            // A null table counts as a failed query (code 1004). An empty table does not: it
            // yields an empty list with code 0000.
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "查询闸门记录失败";
                return new List<GatesHistoryModel>();
            }
            // Each row becomes one model through DBTool's conversions, so the list has exactly as
            // many entries as the table has rows.
            return dt.Rows.Cast<DataRow>().Select(r => new GatesHistoryModel
            {
                ID = DBTool.ToInt(r["ID"]), 闸门编号 = DBTool.ToString(r["闸门编号"]), 口径 = DBTool.ToString(r["口径"]), 闸门类型 = DBTool.ToString(r["闸门类型"]),
                闸门转数 = DBTool.ToString(r["闸门转数"]), 本次操作转数 = DBTool.ToString(r["本次操作转数"]), 故障类别 = DBTool.ToString(r["故障类别"]), 操作类别 = DBTool.ToString(r["操作类别"]),
                备注 = DBTool.ToString(r["备注"]), 工单编号 = DBTool.ToString(r["工单编号"]), 闸门状态 = DBTool.ToString(r["闸门状态"]), 闸门类别 = DBTool.ToString(r["闸门类别"]), GUID = DBTool.ToString(r["GUID"])
            }).ToList();
        }

        /// <summary>A gate's record added to its case (闸门操作内容表).</summary>
        public void AddGatesHistoryRecord(GatesHistoryModel model, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // The null model is checked first, so the property reads after the || cannot fail.
            // Only the case number and the gate number are required.
            if (model == null || string.IsNullOrWhiteSpace(model.工单编号) || string.IsNullOrWhiteSpace(model.闸门编号))
            {
                statusCode = "1001";
                errMsg = "工单编号和闸门编号不能为空";
                return;
            }
            // Kept in GateFields order: position i here is bound to @pi and so to GateFields[i].
            string[] values = { model.闸门编号, model.口径, model.闸门类型, model.闸门转数, model.本次操作转数, model.故障类别, model.操作类别, model.备注, model.工单编号, model.闸门状态, model.闸门类别, model.GUID };
            // Parameters are named p0 to p11 by index, and a null field is sent as an empty
            // string, so a missing value is stored as "" rather than as a database null. Fewer
            // than one affected row counts as failure and sets 1002; the method returns nothing
            // else, so callers learn the outcome only from statusCode.
            if (DataBaseHelper.ExecuteNonQuery("insert into 闸门操作内容表 (" + string.Join(", ", GateFields) + ") values (" + string.Join(", ", GateFields.Select((f, i) => "@p" + i)) + ")",
                values.Select((v, i) => DbPara.New("p" + i, v ?? "")).ToArray()) < 1)
            {
                statusCode = "1002";
                errMsg = "添加闸门记录失败";
            }
        }
        /// <summary>
        /// Takes errMsg before statusCode, the reverse of every other member here, so positional
        /// callers must follow this order.
        /// </summary>
        public void deletePipeEventByTime(out string errMsg, out string statusCode) => throw Pending();
        public void ImportCaseInfo(string filePath, out string statusCode, out string errMsg) => throw Pending();
        public void SyncFMInFoToOperTable(out string statusCode, out string errMsg) => throw Pending();
    }
}
