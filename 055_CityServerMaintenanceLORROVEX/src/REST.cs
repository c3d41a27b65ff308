/*
 * Exposes a web service (IREST, ASP.NET compatibility allowed) whose methods mostly adapt request
 * strings to the case-management, statistics and water-meter helper classes. The usual path is the
 * same each time: parse paging text with int.TryParse, create a fresh CaseManageOper,
 * StatisticOper or WaterMeterOper, call it with out arguments, and copy the returned status code
 * and error text into Results.say or a Status. Nothing is shared between calls, because every
 * method builds its own helpers. A few methods run hand-built SQL through DataBaseHelper and
 * escape quoted values with SqlText. GLProject_SynUserInfo is the largest piece: it pulls OA staff
 * over a linked server and creates the missing accounts through the OMS service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using RalveNia.DAL.PRINOTO_Model.MobileDataModel;
using RalveNia.DAL.PRINOTO_Model.SH3H;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using CityServer.Lawer;
using TelnoDex;
using CityServer.Maintenance.LORROVEX.Model;
using CityServer.Maintenance.LORROVEX.Model.HBSGFormModal;
//using CityServer.Maintenance.LORROVEX.Model.Contract;

using CityServer.Maintenance.LORROVEX.DAL;
using RalveNia.DAL.PRINOTO_Model;
using Peldavia.MapGISCitySvr.Lawer;
//using RalveNia.DAL.SoldeNex.Interface_3H;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.IO;
using SH3HBZInterfaceClient = RalveNia.DAL.SoldeNex.SH3HWebServiceInterface.SH3HBZInterfaceClient;
using GISInterface_LORROVEX;
using Robot;
//using TelnoDex.SH3HBZ;
using MapGisCity_PRINOTO_Statistic.Code;
using System.Collections.Specialized;
using System.Web;
//using RalveNia.DAL.PRINOTO_Model.HuBiao.Myanalysis;
//using CityServer.Maintenance.LORROVEX.Model.HuBiaoProject;
//using CityServer.Maintenance.LORROVEX.Model.SeaProject;
//using CityServer.Maintenance.LORROVEX.Model.LiveReport;
//using CityServer.Maintenance.LORROVEX.Model.LiveReport.Request;
//using CityServer.Maintenance.LORROVEX.Model.LiveReport.Response;
//using CityServer.Maintenance.LORROVEX.Model.Pay;
using Newtonsoft.Json;
//using CityServer.Maintenance.LORROVEX.Model.StatisticModel;
using System.IO;
using CityServer.LORROVEX.WeiXin;
using CitySupport;
//using ZaldeDex.DAL;
//using ZaldeDex.Model;
//using CityServer.Maintenance.LORROVEX.Model.StepChart;
//using CityServer.Maintenance.LORROVEX.Model.FlowDataModel;
//using RalveNia.DAL.PRINOTO_Model.HuShuFeeControl;
using CityServer.FileDownload;
using System.Data.SqlClient;
using MelveTec.Security;
//using RalveNia.DAL.PRINOTO_Model.FlowModel;
using CityServer.OMS;
//using CityServer.Maintenance.LORROVEX.Model.UserViewModel;
//using CityServer.Maintenance.LORROVEX.Model.ReceiptRecord;
//using CityServer.Maintenance.LORROVEX.Model.QueryWordOrder;
namespace CityServer.Maintenance.LORROVEX
{
    using CityServer.Lawer;

    /// <summary>
    /// 维护信息接口服务
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST : IREST
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted T-SQL literal: a'b
            // becomes a''b. A null comes back as null, and concatenating or formatting it into a
            // query adds nothing. Every hand-built query in this class passes caller-supplied
            // values through this before placing them between quotes.
            return value == null ? value : value.Replace("'", "''");
        }

        #region PMS项目接口
        #region 同步用户信息
        /// <summary>
        /// 同步用户信息
        /// </summary>
        /// <returns></returns>
        public Status GLProject_SynUserInfo()
        {
            // Status keeps its own defaults unless a path below overwrites them. Only the two
            // early failure returns and the catch set statusCode. A failure to create one user
            // only appends to errMsg, so a partial failure comes back with errMsg filled but the
            // default status code.
            Status result = new Status();

            try
            {
                // 默认操作机构
                string errorMsg = "";
                string sql = "";
                string strOUID = "";
                // One OMS service instance handles both the department creation and every account
                // creation below.
                CityServer.OMS.REST oms = new CityServer.OMS.REST();

                // 查询默认的临时部门
                sql = "select top 1 机构ID from FLOW_GROUPS where 名称='临时部门' and 类型=1";
                // Looks up the department that new accounts are placed in. The scalar is reused
                // only when it converts to a positive number. Any other result leads to creating
                // the department, so creation normally happens on the first run and later runs
                // find the row.
                object objOUID = DataBaseHelper.ExecuteScalar(sql);
                if (DBTool.ToInt(objOUID) > 0)
                {
                    strOUID = DBTool.ToString(objOUID);
                }
                else
                {
                    //没有则创建机构
                    AddOUResult res = oms.AddOU__Internal("-1", "临时部门", "临时部门", "");
                    if (res.success)
                    {
                        strOUID = res.OUID.ToString();
                    }
                    else
                    {
                        // No account can be created without a department, so the method stops
                        // before reading any OA data and reports -1002.
                        result.errMsg = "添加临时部门机构失败";
                        result.statusCode = "-1002";
                        return result;
                    }
                }

                // 获取OA的用户数据
                sql = "SELECT * FROM OPENQUERY(OAORCL,'SELECT * FROM JALDARIA.WV_hrmresource where loginid is not null order by dsporder');";
                DataTable dtb = DataBaseHelper.ExecuteDataTable(sql, out errorMsg);
                // Non-empty error text is turned into an exception so that the catch below reports
                // it as -1003. No user row has been touched yet at this point.
                if (!string.IsNullOrWhiteSpace(errorMsg))
                {
                    throw new Exception(errorMsg);
                }
                foreach (DataRow row in dtb.Rows)
                {
                    // 登录名，如果不存在就不创建
                    string LOGINID = DBTool.ToString(row["LOGINID"]);
                    // Rows without a login id are skipped completely, including the work-number
                    // backfill at the end of the loop body.
                    if (string.IsNullOrWhiteSpace(LOGINID))
                    {
                        continue;
                    }

                    // 电话号码格式校验，没有格式要求，太长就设为空
                    string MOBILE = DBTool.ToString(row["MOBILE"]);
                    // A value longer than 15 characters is dropped, not trimmed. For example, an
                    // 18-character value is stored as an empty mobile, while an 11-digit number
                    // passes unchanged.
                    if (MOBILE.Length > 15)
                    {
                        MOBILE = "";
                    }

                    // 员工状态：0在职，1试用期，2临时，3试用延期，4离职，5退休，6无效，7解聘
                    // GIS默认全都为正常，当处于ABCD状态，且不存在账户时则添加用户(增量维护)
                    string STATUS = DBTool.ToString(row["STATUS"]);
                    // Accounts are created only for status codes 0, 1, 2, 3 and 6. Rows with 4, 5,
                    // 7 or any other value skip creation but still reach the work-number backfill
                    // below.
                    if (STATUS == "0" || STATUS == "1" || STATUS == "2" || STATUS == "3" || STATUS == "6")
                    {
                        // Matches on OA登录名, the column written at the end of this branch. This
                        // makes repeated runs incremental: an account created on an earlier run is
                        // found here and skipped.
                        sql = string.Format("select top 1 用户ID from FLOW_USERS where OA登录名='{0}'", SqlText(LOGINID));
                        DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, out errorMsg);
                        if (!string.IsNullOrWhiteSpace(errorMsg))
                        {
                            throw new Exception(errorMsg);
                        }
                        // 存在该用户则跳过
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            // An existing account ends processing of this row, so the backfill
                            // block below is not reached for it either.
                            continue;
                        }
                        // 不存在则创建新用户
                        AddUserResult userRes = oms.U_AddUser_Internal(strOUID, LOGINID, LOGINID + "1234", DBTool.ToString(row["LASTNAME"]), MOBILE, DBTool.ToString(row["EMAIL"]), "", "", "", "");
                        if (!userRes.success)
                        {
                            // A failed creation does not stop the loop. The login id, the name and
                            // the OMS message are appended to errMsg, each entry ending with '；',
                            // and the next row is processed.
                            result.errMsg += "登录ID：" + LOGINID + ",名称：" + DBTool.ToString(row["LASTNAME"]) + "," + userRes.message + "；";
                        }
                        else
                        {
                            // Stamps the OA login on the new account so the lookup above
                            // recognises it on the next run. If this update fails, the exception
                            // ends the run with -1003, but rows processed earlier stay written.
                            sql = string.Format("update FLOW_USERS set OA登录名='{0}' where 用户ID={1}", SqlText(LOGINID), userRes.userID);
                            DataBaseHelper.ExecuteNonQuery(sql, out errorMsg);
                            if (!string.IsNullOrWhiteSpace(errorMsg))
                            {
                                throw new Exception(errorMsg);
                            }
                        }
                    }
                    #region 按工号补填OA登录名
                    // Reached by new accounts, failed creations and non-creating statuses. It
                    // looks for existing users whose 工号 equals the OA login id and whose OA登录名 is
                    // still null or empty.
                    string matchSql = "select * from FLOW_USERS where 工号 = '" + SqlText(LOGINID) + "' and (OA登录名 is NULL or OA登录名 = '')";
                    DataTable dt = DataBaseHelper.ExecuteDataTable(matchSql);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // The update is keyed only on 工号. Once any matching user lacks an OA登录名,
                        // every user with that 工号 gets it set, including users that already had a
                        // value.
                        DataBaseHelper.ExecuteNonQuery("update FLOW_USERS set OA登录名 = '" + SqlText(LOGINID) + "' where 工号 = '" + SqlText(LOGINID) + "'");
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Each statement above runs on its own. Rows processed before the exception stay
                // created or updated; only the returned code and message reflect the failure.
                result.statusCode = "-1003";
                result.errMsg = ex.Message;
            }

            return result;
        }
        #endregion
        #endregion
        /// <summary>
        /// Bound to GET Maintenance/test and answers in JSON.
        /// </summary>
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "Maintenance/test")]
        public string test()
        {
            string errMsg = "";
            string sql = "select top 1 名称 from FLOW_USERS";
            string name = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            // Reads one user name as a database round trip. The error text is returned instead of
            // the name whenever it is not exactly empty, so both outcomes arrive as a plain
            // string.
            return errMsg != "" ? errMsg : name;
        }
        /// <summary>
        /// 管道测量工单录入页面事件, 已用计量器具信息列表
        /// </summary>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="nodeName">流程节点名称</param>
        /// <returns></returns>
        public Results<UsedMeterModel> GetUsedMeterInfoList(string pageSize, string pageIndex,
            string sortFields, string direction, string caseNo, string nodeName)
        {
            string errMsg = "";
            // This initial value never reaches the caller. statCode is passed as an out argument,
            // which the callee must assign before it returns. The same holds for every
            // out-initialised code variable in this class.
            string statCode = "0000";

            Results<UsedMeterModel> result = new Results<UsedMeterModel>();
            int rowsCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            // int.TryParse leaves 0 when the text is null or not a number. So "abc" or an omitted
            // value becomes 0 and is still passed to the helper.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            CaseManageOper oCaseManage = new CaseManageOper();
            // Sorting, paging, and the case and node filters are all applied inside
            // CaseManageOper, which also reports the total row count through rowsCount.
            result.getMe = oCaseManage.GetUsedMeterInfoList(iPageSize, iPageIndex,
                            sortFields, direction, caseNo, nodeName, out rowsCount, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            // Paging metadata is filled only when both values are positive. With pageSize "20" and
            // pageIndex "3", currentPageIndex becomes 3 and totalRcdNum takes the reported count.
            // A zero in either value leaves both fields at their defaults.
            if (iPageSize > 0 && iPageIndex > 0)
            {
                result.currentPageIndex = iPageIndex;
                result.totalRcdNum = rowsCount;
            }
            return result;
        }

        /// <summary>
        /// 管道测量工单录入页面事件, 缴费认缴详情列表
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <param name="nodeName">流程节点名称</param>
        /// <param name="flowName">流程名称</param>
        /// <returns></returns>
        public Results<PayRecordInfo> GetPayRecordInfoList(string caseNo, string nodeName, string flowName)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<PayRecordInfo> result = new Results<PayRecordInfo>();

            CaseManageOper oCaseManage = new CaseManageOper();
            // Returns every matching record at once; this list has no paging.
            result.getMe = oCaseManage.GetPayRecordInfoList(caseNo, nodeName, flowName, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }

        /// <summary>
        /// 添加缴费认缴记录
        /// </summary>
        /// <param name="info"></param>
        /// <param name="nodeName"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public Status AddPayRecordInfo(PaymentDetail info, string nodeName, string flowName)
        {
            string errMsg = "";
            string statCode = "0000";

            Status status = new Status();
            CaseManageOper oCaseManage = new CaseManageOper();
            // Only the codes from the helper are reported back. Whatever it returns is not used.
            oCaseManage.AddPayRecordInfo(info, nodeName, flowName, out errMsg, out statCode);

            status.errMsg = errMsg;
            status.statusCode = statCode;
            return status;
        }

        /// <summary>
        /// 从数据库视图(表)中导出数据
        /// </summary>
        /// <param name="exportFields">导出字段</param>
        /// <param name="tableName">导出数据的视图(表)名称</param>
        /// <param name="fileName">导出文件的名称</param>
        /// <param name="caseNo">案件流水号</param>
        /// <returns></returns>
        public Results<string> ExportRecordsFromTable(string exportFields,
            string tableName, string fileName, string caseNo, string sortFields, string sort, string type)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";

            CaseManageOper oCaseManage = new CaseManageOper();
            // This helper takes statusCode before errMsg, the reverse of most CaseManageOper calls
            // here. Check the positional order of the out arguments for each method before
            // swapping calls.
            string filePath = oCaseManage.ExportRecordsFromTable(exportFields, tableName, fileName, caseNo, sortFields, sort, type, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // The returned path is added even when the export reports an error. getMe therefore
            // always holds exactly one entry, whatever the helper returned.
            results.getMe.Add(filePath);
            return results;
        }

        /// <summary>
        /// 将文件数据导入数据库表
        /// </summary>
        /// <param name="filePath">导入文件路径</param>
        /// <param name="tableName">导入数据的表名称</param>
        /// <param name="caseNo">案件流水号</param>
        /// <param name="operUid">操作人ID</param>
        /// <returns></returns>
        public Results<string> ImportRecordsToTable(string filePath, string tableName,
            string caseNo, string operUid)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";

            CaseManageOper oCaseManage = new CaseManageOper();
            // The helper's list replaces getMe as a whole, and the codes come back in
            // statusCode-first order.
            results.getMe = oCaseManage.ImportRecordsToTable(filePath, tableName, caseNo, operUid, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取客户表详情表详情预算列表
        /// </summary>
        /// <returns></returns>
        public Results<CustomerWatermeterDetailInfo> GetProjectDetailBudgetInfoList(string caseNo)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<CustomerWatermeterDetailInfo> result = new Results<CustomerWatermeterDetailInfo>();

            CaseManageOper oCaseManage = new CaseManageOper();
            // caseNo is the only filter. The full budget list for that case is returned unpaged.
            result.getMe = oCaseManage.GetProjectDetailBudgetInfoList(caseNo, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }

        /// <summary>
        /// 获取计量器具信息
        /// </summary>
        /// <returns></returns>
        public Results<UsedMeterModel> GetMeterBudgetInfo(string caseNo, string name, string nodeName)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<UsedMeterModel> result = new Results<UsedMeterModel>();
            CaseManageOper oCaseManage = new CaseManageOper();
            // name and nodeName are passed through as text; any check on them happens in the
            // helper.
            result.getMe = oCaseManage.GetMeterBudgetInfo(caseNo, name, nodeName, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }

        /// <summary>
        /// count and totalPrice arrive as strings and are forwarded unparsed, so any number-format
        /// checking happens inside CaseManageOper.
        /// </summary>
        public Results<UsedMeterModel> UpdateMeterInfo(string ID, string caseNo, string count, string totalPrice)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<UsedMeterModel> result = new Results<UsedMeterModel>();
            CaseManageOper oCaseManage = new CaseManageOper();
            result.getMe = oCaseManage.UpdateMeterInfo(ID, caseNo, count, totalPrice, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }

        public Results<UsedMeterModel> BackMeterInfo(string ID, string count, string name)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<UsedMeterModel> result = new Results<UsedMeterModel>();
            CaseManageOper oCaseManage = new CaseManageOper();
            // Forwards the record ID, count and name unchanged. The helper's resulting list
            // becomes getMe.
            result.getMe = oCaseManage.BackMeterInfo(ID, count, name, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }

        public Results<UsedMeterModel> InsertMeterInfo(string ID, string count, string caseNo, string name)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<UsedMeterModel> result = new Results<UsedMeterModel>();
            CaseManageOper oCaseManage = new CaseManageOper();
            // Same pass-through shape as BackMeterInfo, with caseNo added to the arguments.
            result.getMe = oCaseManage.InsertMeterInfo(ID, count, caseNo, name, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }

        public Results<string> QueryMeterTypeList()
        {
            string errMsg = "";
            string statCode = "0000";
            Results<string> result = new Results<string>();
            CaseManageOper oCaseManage = new CaseManageOper();
            // Takes no filter. The helper's list of strings is returned as it is.
            result.getMe = oCaseManage.QueryMeterTypeList(out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }

        public Results<UsedMeterModel> QueryMeterInfo(string time, string materialName)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<UsedMeterModel> result = new Results<UsedMeterModel>();
            CaseManageOper oCaseManage = new CaseManageOper();
            // time is forwarded as text; this layer does no date parsing.
            result.getMe = oCaseManage.QueryMeterInfo(time, materialName, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }

        public Status EditProjectDetailBudgetInfoList(CustomerWatermeterDetailInfo info)
        {
            string errMsg = "";
            string statCode = "0000";

            Status status = new Status();
            CaseManageOper oCaseManage = new CaseManageOper();
            // Unlike most Status wrappers here, this one keeps the helper's return value and
            // exposes it in status.info.
            status.info = oCaseManage.EditProjectDetailBudgetInfoList(info, out errMsg, out statCode);
            status.errMsg = errMsg;
            status.statusCode = statCode;
            return status;
        }

        public Results<string> GetRecordsFromTable(string showFields, string tableName, string key, string value, string sortFields)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";

            CaseManageOper oCaseManage = new CaseManageOper();
            // All five inputs, including the table name and the field list, go to the helper as
            // raw text. The out order is statusCode, then errMsg.
            results.getMe = oCaseManage.GetRecordsFromTable(showFields, tableName, key, value, sortFields, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<CustomerWatermeterDetailInfo> GetWaterMeterHookInfoList(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string isHook)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<CustomerWatermeterDetailInfo> result = new Results<CustomerWatermeterDetailInfo>();
            int rowsCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            // Same paging contract as GetUsedMeterInfoList: unparseable text becomes 0, and page
            // metadata is set only when both values are positive.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            CaseManageOper oCaseManage = new CaseManageOper();
            result.getMe = oCaseManage.GetWaterMeterHookInfoList(iPageSize, iPageIndex,
                            sortFields, direction, caseNo, isHook, out rowsCount, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            if (iPageSize > 0 && iPageIndex > 0)
            {
                result.currentPageIndex = iPageIndex;
                result.totalRcdNum = rowsCount;
            }
            return result;
        }

        public Results<string> ExportWaterMeterHookInfoList(string caseNo, string isHook)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<string> results = new Results<string>();

            CaseManageOper oCaseManage = new CaseManageOper();
            // Only caseNo and isHook narrow the export. The resulting path is added as the single
            // getMe entry, regardless of errMsg.
            string filePath = oCaseManage.ExportWaterMeterHookInfoList(caseNo, isHook, out errMsg, out statCode);
            results.getMe.Add(filePath);
            results.say.errMsg = errMsg;
            results.say.statusCode = statCode;
            return results;
        }

        public Results<CustomerWatermeterDetailInfo> GetPartialAcceptInfoList(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string isHook)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<CustomerWatermeterDetailInfo> result = new Results<CustomerWatermeterDetailInfo>();
            int rowsCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            CaseManageOper oCaseManage = new CaseManageOper();
            // Same parse-and-forward paging as the hook list, with the same filters passed to the
            // partial-acceptance query.
            result.getMe = oCaseManage.GetPartialAcceptInfoList(iPageSize, iPageIndex,
                            sortFields, direction, caseNo, isHook, out rowsCount, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            if (iPageSize > 0 && iPageIndex > 0)
            {
                result.currentPageIndex = iPageIndex;
                result.totalRcdNum = rowsCount;
            }
            return result;
        }

        public Status ReportPartialAcceptInfo(string caseNo, string userID, string undertakeman)
        {
            string errMsg = "";
            string statCode = "0000";

            Status status = new Status();
            CaseManageOper oCaseManage = new CaseManageOper();
            // The helper's return value is surfaced through status.info, alongside the codes.
            status.info = oCaseManage.ReportPartialAcceptInfo(caseNo, userID, undertakeman, out errMsg, out statCode);
            status.errMsg = errMsg;
            status.statusCode = statCode;
            return status;
        }

        public Results<HookProjectItem> GetWaterMeterHookProjectList(string UserID, string sortFields, string direction)
        {
            Results<HookProjectItem> result = new Results<HookProjectItem>();

            string errMsg;
            string statCode;
            CaseManageOper oCaseManage = new CaseManageOper();

            // errMsg and statCode need no initial value because both are out arguments; in this
            // helper statCode comes first.
            result.getMe = oCaseManage.GetWaterMeterHookProjectList(UserID, sortFields, direction, out statCode, out errMsg);
            result.say.statusCode = statCode;
            result.say.errMsg = errMsg;
            return result;
        }

        public Results<HookUserItem> GetHookUserList(string caseNo, string sortFields, string direction)
        {
            Results<HookUserItem> result = new Results<HookUserItem>();
            string errMsg;
            string statCode;
            CaseManageOper oCaseManage = new CaseManageOper();

            // Returns the hook users of one case, sorted by the given field and direction, with no
            // paging.
            result.getMe = oCaseManage.GetHookUserList(caseNo, sortFields, direction, out statCode, out errMsg);
            result.say.statusCode = statCode;
            result.say.errMsg = errMsg;

            return result;
        }

        public Status ReportHook(HookUserItem hookUserItem)
        {
            Status result = new Status();
            string errMsg;
            string statCode;

            CaseManageOper oCaseManage = new CaseManageOper();
            // The hook item is forwarded exactly as received, and only the codes come back.
            oCaseManage.ReportHook(hookUserItem, out statCode, out errMsg);
            result.statusCode = statCode;
            result.errMsg = errMsg;

            return result;
        }

        public Results<PipeMeasureModel> GetPipeMeasureApplyInfo(string id)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<PipeMeasureModel> result = new Results<PipeMeasureModel>();

            CaseManageOper oCaseManage = new CaseManageOper();
            // Looks up the pipe-measurement application by id; the list and codes are copied
            // unchanged.
            result.getMe = oCaseManage.GetPipeMeasureApplyInfo(id, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            return result;
        }
        /// <summary>
        /// 消息统计中心调用
        /// </summary>
        /// <param name="system"></param>
        /// <param name="userName"></param>
        /// <param name="msgNum"></param>
        /// <returns></returns>

        public ResultWithoutData PushMsgNum(string system, string userName, int msgNum)
        {
            // None of the arguments is read. Every call returns ResultCode 200 with the fixed
            // acknowledgement text, and nothing is stored.
            ResultWithoutData result = new ResultWithoutData();
            result.ResultCode = 200;
            result.ResultMessage = "消息接收成功";

            return result;
        }

        public Results<string> GetDepositManList()
        {
            Results<string> results = new Results<string>();

            string errMsg;
            string statCode;
            CaseManageOper oCaseManage = new CaseManageOper();
            // The helper fills statCode, then errMsg.
            results.getMe = oCaseManage.GetDepositManList(out statCode, out errMsg);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<ProjectItem> GetCaseDepositBoxWithPagingForGL(string pageSize, string pageIndex, string sortFields,
      string direction, string businessType, string station,
      string projectState, string depositMan, string eventInfo, string dateFrom, string dateTo)
        {
            Results<ProjectItem> results = new Results<ProjectItem>();
            string statCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int iPageIndex = 0;
            int iPageSize = 0;

            int.TryParse(pageIndex, out iPageIndex);
            int.TryParse(pageSize, out iPageSize);
            CaseManageOper oCaseManage = new CaseManageOper();
            results.getMe = oCaseManage.GetCaseDepositBoxWithPagingForGL(iPageSize, iPageIndex,
                  sortFields, direction, businessType, station,
              projectState, depositMan, eventInfo, dateFrom, dateTo
                , out recordCount, out statCode, out errMsg);

            // The paging fields are set unconditionally here. A non-numeric pageIndex therefore
            // reports currentPageIndex 0, unlike the list methods that check for positive values
            // first.
            results.totalRcdNum = recordCount;
            results.currentPageIndex = iPageIndex;
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;

        }

        public FuncBackInfo AcceptProjectInterface(AcceptProjectDetail acceptProjectDetail)
        {
            // A null request body throws here, and a null acceptedInfo throws at the time
            // assignments below. This method catches neither exception.
            AcceptedInfo acceptedInfo = acceptProjectDetail.acceptedInfo;
            List<MaterialInfo> listMaterialInfo = acceptProjectDetail.listMaterialInfo;
            string optTime = acceptProjectDetail.operTime;
            DateTime operTime = new DateTime();
            // If optTime does not parse, operTime stays at DateTime.MinValue and is still passed
            // to AcceptProject.
            DateTime.TryParse(optTime, out operTime);
            FuncBackInfo fnBack = new FuncBackInfo();
            GLInterfaceFor3H_New oInterface3H = new GLInterfaceFor3H_New();
            //为了兼容测试，时间因为修改为当前时间
            acceptedInfo.ApplyTime = DateTime.Now;
            acceptedInfo.ExploreOrderTime = DateTime.Now;
            // The FuncBackInfo from GLInterfaceFor3H_New is returned unchanged; this layer adds no
            // codes.
            fnBack = oInterface3H.AcceptProject(acceptedInfo, listMaterialInfo, operTime);
            return fnBack;
        }

        public FuncBackInfo PayCostInterface(PayCostInterfaceDetail payCostInterfaceDetail)
        {
            string applyNo = payCostInterfaceDetail.ApplyNo;
            string oper = payCostInterfaceDetail.Operator;
            List<int> listPayIndex = payCostInterfaceDetail.listPayIndex;
            string remark = payCostInterfaceDetail.Remark;
            string optTime = payCostInterfaceDetail.OperTime;
            DateTime operTime = new DateTime();
            // Uses the same parsing rule as AcceptProjectInterface: an unparseable OperTime
            // becomes DateTime.MinValue, not an error.
            DateTime.TryParse(optTime, out operTime);

            FuncBackInfo fnBack = new FuncBackInfo();
            GLInterfaceFor3H_New oInterface3H = new GLInterfaceFor3H_New();
            // The payment index list is forwarded as received, so an empty or null list is left
            // for PayCost to handle.
            fnBack = oInterface3H.PayCost(applyNo, oper, listPayIndex, remark, operTime);

            return fnBack;
        }

        public FuncBackInfo AllowBuildingInterface(AllowBuildingDetail allowBuildingDetail)
        {
            string applyNo = allowBuildingDetail.ApplyNo;
            List<CustRelationInfo> listCustRelnfo = allowBuildingDetail.listCustRelnfo;
            string optTime = allowBuildingDetail.OperTime;
            DateTime operTime = new DateTime();
            DateTime.TryParse(optTime, out operTime);

            FuncBackInfo fnBack = new FuncBackInfo();
            GLInterfaceFor3H_New oInterface3H = new GLInterfaceFor3H_New();
            // The apply number and customer relations are forwarded unchanged, and the 3H result
            // is returned as it is.
            fnBack = oInterface3H.AllowBuilding(applyNo, listCustRelnfo, operTime);
            return fnBack;
        }
        public void TestFtpFile()
        {
            GLInterfaceFor3H_New oInterface3H = new GLInterfaceFor3H_New();
            string strWritePath = "ftp://203.0.113.10/2019/5/201905221755224002448IMG_20190505_102919.jpg";
            // Two paths are joined into one comma-separated string, the single-argument form that
            // DownFtpFile receives.
            strWritePath += ",";
            strWritePath += "1/1111/111.jpg";
            oInterface3H.DownFtpFile(strWritePath);
        }
        /// <summary>
        /// 设计变更后主动3H中的方案确认功能
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public string DesignConfirm(string eventCode)
        {
            string msg = "";
            try
            {
                // Maps the event code to its case number first, because the confirmation call
                // needs both.
                string sql = "select [工单编号] from [户表报装事件表] where 事件编号='" + SqlText(eventCode) + "'";
                string caseNo = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));

                FlowInfoPostParam arg = new FlowInfoPostParam();
                arg.caseInfo = new CaseInfo();
                arg.caseInfo.EventCode = eventCode;
                arg.caseInfo.CaseNo = caseNo;
                // The request is always made as user ID 1, whoever the caller is.
                arg.caseInfo.UserID = 1;
                SH3HBZInterfaceClient oInterface3H = new SH3HBZInterfaceClient();
                // msg is filled through the out parameter and is the method's normal return value.
                new ConfirmDesignOper().ConfirmDesignInterface(oInterface3H, arg, out msg);
            }
            catch (Exception ex)
            {
                // An exception is returned as its message text. Callers get a plain string on both
                // success and failure and can tell them apart only by content.
                return ex.Message;
            }
            return msg;
        }
        #region 装表到户
        public Results<string> ConfirmInstalledInfo(string caseNo, string applyNo, string userId)
        {
            Results<string> result = new Results<string>();

            string errMsg;
            string statCode;
            WaterMeterOper oWaterMeter = new WaterMeterOper();

            // Both the case number and the apply number are required here. ConfirmInstalledInfo2
            // below reads applyNo from the case row itself before calling the same helper.
            result.getMe = oWaterMeter.ConfirmInstalledInfo(caseNo, applyNo, userId, out statCode, out errMsg);
            result.say.statusCode = statCode;
            result.say.errMsg = errMsg;
            return result;
        }
        #endregion

        #region 热线数据处理
        public Results<string> FixConfirmInstalledInfo(string caseNo)
        {
            Results<string> result = new Results<string>();

            string errMsg;
            string statCode;
            WaterMeterOper oWaterMeter = new WaterMeterOper();

            // Only the case number is passed. The helper returns its result strings with the codes
            // in statCode-first order.
            result.getMe = oWaterMeter.FixConfirmInstalledInfo(caseNo, out statCode, out errMsg);
            result.say.statusCode = statCode;
            result.say.errMsg = errMsg;
            return result;
        }


        #endregion
        // 修改工单操作表
        public Status UpdCaseOperateTable(string CaseNo, string FlowName, string NodeName, string userName, string userDept)
        {
            string errMsg = "";
            string statCode = "0000";

            Status status = new Status();

            CaseManageOper oCaseManage = new CaseManageOper();
            // Only the codes are returned to the caller; the helper's integer result is not part
            // of the response.
            int i = oCaseManage.UpdCaseOperateTable(CaseNo, FlowName, NodeName, userName, userDept, out statCode, out errMsg);
            status.errMsg = errMsg;
            status.statusCode = statCode;
            return status;
        }

        # region 工单查询
        public Results<Model.ProjectModel.ProjectModel> GetProjectQueryviewBoxWithPaging(string pageSize, string pageIndex, string sortFields,
    string direction, string sysType, string eventType, string businessType, string operType, string station,
    string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState,
    string userId, string projectinfo, string designer, string natures, string branchCore, string waterMeterInfo, string constructionTeam, 
    string userInfo, string applydateFrom, string applydateTo, string enddateFrom, string enddateTo)
        {
            Results<Model.ProjectModel.ProjectModel> results = new Results<Model.ProjectModel.ProjectModel>();
            string statCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int iPageIndex = 0;
            int iPageSize = 0;

            int.TryParse(pageIndex, out iPageIndex);
            int.TryParse(pageSize, out iPageSize);
            CaseManageOper oCaseManage = new CaseManageOper();
            // All filter strings are forwarded by position in the same order as this signature.
            // Adding or moving a filter means changing both lists together.
            results.getMe = oCaseManage.GetProjectQueryviewBoxWithPaging(iPageSize, iPageIndex, sortFields, direction,
                sysType, eventType, businessType, operType, station,
            eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId,
            projectinfo, designer, natures, branchCore, waterMeterInfo, constructionTeam, 
            userInfo, applydateFrom, applydateTo, enddateFrom, enddateTo,
            out recordCount, out statCode, out errMsg);

            // As in the deposit-box query, page metadata is set unconditionally, so unparsed
            // paging text shows up as 0.
            results.totalRcdNum = recordCount;
            results.currentPageIndex = iPageIndex;
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion 工单查询
        #region 抄表到户开户，业务工单回填用水户号
        /// <summary>
        /// 工单抄表到户开户，业务工单回填
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="flowName">流程名称</param>
        /// <returns></returns>
        public Status UpdateBook(string caseNo, string flowName)
        {
            string errMsg = "";
            string statCode = "0000";

            Status status = new Status();
            CaseManageOper oCaseManage = new CaseManageOper();
            // The helper reports through out arguments in errMsg-first order; its return value is
            // not used.
            oCaseManage.UpdateBook(caseNo, flowName, out errMsg, out statCode);
            status.errMsg = errMsg;
            status.statusCode = statCode;
            return status;
        }
        #endregion

        public Results<int> UpdateTotalPayedInfo(string id)
        {
            Results<int> results = new Results<int>();
            string errMsg = "";
            string statCode = "0000";
            CaseManageOper oCaseManage = new CaseManageOper();
            // The helper's integer result is wrapped as the single element of getMe.
            int back = oCaseManage.UpdateTotalPayed(id, out statCode, out errMsg);
            results.getMe.Add(back);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }

        #region 向热线自动发送表单
        public string GetHFInfo()
        {
            // Both hotline methods call static HotLineOper members and return their text
            // unchanged.
            return HotLineOper.GetHFInfo();
        }

        public string Report2HotLine()
        {
            return HotLineOper.ReportAll2HotLine();
        }

        #endregion

        #region 工程预算报表
        public Results<MaterialDetailInfo> GetMaterialBudgetInfoList(string pageSize, string pageIndex, string sortFields, string direction, string applyNo)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<MaterialDetailInfo> result = new Results<MaterialDetailInfo>();
            int rowsCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            CaseManageOper oCaseManage = new CaseManageOper();
            // The budget report here and the settlement report below share one paging contract:
            // metadata is filled only when both parsed values are positive.
            result.getMe = oCaseManage.GetMaterialBudgetInfoList(iPageSize, iPageIndex,
                            sortFields, direction, applyNo, out rowsCount, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            if (iPageSize > 0 && iPageIndex > 0)
            {
                result.currentPageIndex = iPageIndex;
                result.totalRcdNum = rowsCount;
            }
            return result;
        }
        #endregion

        #region 工程结算报表
        public Results<MaterialDetailInfo> GetMaterialUsedInfoList(string pageSize, string pageIndex, string sortFields, string direction, string applyNo)
        {
            string errMsg = "";
            string statCode = "0000";

            Results<MaterialDetailInfo> result = new Results<MaterialDetailInfo>();
            int rowsCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            CaseManageOper oCaseManage = new CaseManageOper();
            result.getMe = oCaseManage.GetMaterialUsedInfoList(iPageSize, iPageIndex,
                            sortFields, direction, applyNo, out rowsCount, out errMsg, out statCode);
            result.say.errMsg = errMsg;
            result.say.statusCode = statCode;
            if (iPageSize > 0 && iPageIndex > 0)
            {
                result.currentPageIndex = iPageIndex;
                result.totalRcdNum = rowsCount;
            }
            return result;
        }
        #endregion

        public ResultWithoutData SyncUser3H(string caseNo, string operUid)
        {
            // Both sync methods delegate to static DesignChangeOper members and return the
            // ResultWithoutData they build.
            return DesignChangeOper.SyncUser3H(caseNo, operUid);
        }

        public ResultWithoutData FixSyncUser3H(string caseNo)
        {
            return DesignChangeOper.FixSyncUser3H(caseNo);
        }

        #region 工单统一查询
        public Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string eventType, string businessType, string operType, string station,
            string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState,
            string userId, string subCenter)
        {
            Results<CaseItem> results = new Results<CaseItem>();
            string statCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int iPageIndex = 0;
            int iPageSize = 0;

            int.TryParse(pageIndex, out iPageIndex);
            int.TryParse(pageSize, out iPageSize);
            CaseManageOper oCaseManage = new CaseManageOper();
            // subCenter is the last filter before the out arguments; everything else matches the
            // signature order.
            results.getMe = oCaseManage.GetCaseOverviewBoxWithPaging(iPageSize, iPageIndex, sortFields, direction, sysType, 
                eventType, businessType, operType, station,
                eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, subCenter, 
                out recordCount, out statCode, out errMsg);

            results.totalRcdNum = recordCount;
            results.currentPageIndex = iPageIndex;
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion 工单统一查询

        #region 是否可行装表
        public Status AbleLinkMeter(string caseNo)
        {
            // ConstructionOper builds the whole Status or Results itself; this layer adds nothing.
            return ConstructionOper.AbleLinkMeter(caseNo);
        }

        public Results<string> IsAdbleLinkWaterMeter(string caseNo)
        {
            return ConstructionOper.IsAdbleLinkWaterMeter(caseNo);
        }
        #endregion


        #region 业务工单审批节点信息获取
        //获取用户列表(根据部门输入框的值获取用户)
        public Results<string> GetDeptUser(string CaseNo, string value)
        {
            string statusCode = "0000";
            string errMsg = "";

            Results<string> results = new Results<string>();
            CaseManageOper oNextNode = new CaseManageOper();
            // value is the text from the department input box; the helper does the matching of
            // users against it.
            results.getMe = oNextNode.GetDeptUser(CaseNo, value, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        //获取用户列表(根据当前流程名称获取用户)
        public Results<string> GetFlowNodeUser(string CaseNo, string node)
        {
            string statusCode = "0000";
            string errMsg = "";

            Results<string> results = new Results<string>();
            CaseManageOper oNextNode = new CaseManageOper();
            results.getMe = oNextNode.GetFlowNodeUser(CaseNo, node, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;

            return results;
        }
        #endregion


        public Results<PaymentDetailInfo> GetPaymentDetailInfoList(string pageSize, string pageIndex, string sortFields, string direction,
        string subCenter, string station, string acceptNo, string suggestType, string payIndex,
        string payStatus, string dateFrom, string dateTo, string dateFrom1, string dateTo1,
        string operMan, string singerName, string type)
        {
            Results<PaymentDetailInfo> results = new Results<PaymentDetailInfo>();
            string statCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int iPageIndex = 0;
            int iPageSize = 0;

            int.TryParse(pageIndex, out iPageIndex);
            int.TryParse(pageSize, out iPageSize);
            // This list comes from StatisticOper, not CaseManageOper. The two date ranges,
            // dateFrom/dateTo and dateFrom1/dateTo1, are forwarded in that order.
            StatisticOper oCaseManage = new StatisticOper();
            results.getMe = oCaseManage.GetPaymentDetailInfoList(iPageSize, iPageIndex, sortFields, direction,
             subCenter, station, acceptNo, suggestType, payIndex,
         payStatus, dateFrom, dateTo, dateFrom1, dateTo1, operMan, singerName, type,
         out recordCount, out statCode, out errMsg);

            results.totalRcdNum = recordCount;
            results.currentPageIndex = iPageIndex;
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public Results<Model.ProjectModel.HBProjectInfo> QueryHBProjectInfo(string startTime, string endTime)
        {
            Results<Model.ProjectModel.HBProjectInfo> results = new Results<Model.ProjectModel.HBProjectInfo>();
            string statCode = "0000";
            string errMsg = "";

            CaseManageOper oCaseManage = new CaseManageOper();
            // startTime and endTime pass through as text, and errMsg precedes statCode in this
            // helper's out order.
            results.getMe = oCaseManage.QueryHBProjectInfo(startTime, endTime, out errMsg, out statCode);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public Results<GCSBStatisticModel> GCSBStatistic(string userid, string areaID, string stationID, string ClStartDate, string ClEndDate,
            string acceptNo, string builder, string ClName, string ClSpec, int pageIndex, int pageSize, string sortFields, string direction)
        {
            Results<GCSBStatisticModel> results = new Results<GCSBStatisticModel>();
            string statCode = "";
            string errMsg = "";
            string info = "";
            int recordCount = 0;

            WaterMeterOper wateroper = new WaterMeterOper();
            // The paging arguments are already ints here and are echoed back directly. info is an
            // extra out value copied to say.info.
            List<GCSBStatisticModel> gcsbList = wateroper.GCSBStatistic(userid, areaID, stationID, ClStartDate, ClEndDate,
                acceptNo, builder, ClName, ClSpec, pageIndex, pageSize, sortFields, direction,
                out recordCount, out statCode, out errMsg, out info);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            results.say.info = info;
            results.getMe = gcsbList;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = recordCount;

            return results;
        }

        public Results<string> KCSJWorksStatistic(string area, string station, string startDate, string endDate)
        {
            Results<string> results = new Results<string>();
            string statCode = "0000";
            string errMsg = "";

            StatisticOper oStatistic = new StatisticOper();
            // The four filters go through as text, and the helper's string list becomes getMe.
            results.getMe = oStatistic.KCSJWorksStatistic(area, station, startDate, endDate, out errMsg, out statCode);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public MapGisCity_PRINOTO_Statistic.Code.Results<TZJFStatisticModel> SGDWWorksStatistic(string userid, string type, string area, string station, string startDate, string endDate,string builder)
        {
            MapGisCity_PRINOTO_Statistic.Code.Results<TZJFStatisticModel> results = new MapGisCity_PRINOTO_Statistic.Code.Results<TZJFStatisticModel>();
            StatisticOper oStatistic = new StatisticOper();
            // The data is returned as text in jsonOrSql, with type fixed to "json". This method
            // sets no status code or error text.
            results.jsonOrSql = oStatistic.SGDWWorksStatistic(userid, type, area, station, startDate, endDate, builder);
            results.type = "json";
            return results;
        }

        public MapGisCity_PRINOTO_Statistic.Code.Results<Model.SsslStaticModel.SSSLStatisticModel> GCSSSLStatistic(string userid, string areaID, string stationID, string projectTypeID,
            string acceptNo, string settlementerID, string builder, string SlstartDate, string SlendDate, int pageIndex, int pageSize, string sortFields, string direction)
        {
            MapGisCity_PRINOTO_Statistic.Code.Results<Model.SsslStaticModel.SSSLStatisticModel> results = new MapGisCity_PRINOTO_Statistic.Code.Results<Model.SsslStaticModel.SSSLStatisticModel>();
            // The initial "10000" is replaced by the helper's out value. The helper also decides
            // type and jsonOrSql, and both are copied into the result with the list.
            string statCode = "10000";
            string errMsg = "";
            int recordCount = 0;
            string type = "";
            string sqlOrJson = "";

            StatisticOper wateroper = new StatisticOper();
            List<Model.SsslStaticModel.SSSLStatisticModel> sslList = wateroper.GCSSSLStatisticList(userid, areaID, stationID, projectTypeID,
                acceptNo, settlementerID, builder, SlstartDate, SlendDate, pageIndex, pageSize, sortFields, direction,
                out recordCount, out statCode, out errMsg, out type, out sqlOrJson);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            results.getMe = sslList;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = recordCount;
            results.type = type;
            results.jsonOrSql = sqlOrJson;
            return results;
        }

        // 获取接人结算信息
        public MapGisCity_PRINOTO_Statistic.Code.Results<Model.JsstatisticModel.JSStatisticModel> JSStatistic(string userid, string areaID, string stationID, string JsStartDate, string JsEndDate, string projectTypeID, string acceptNo,
            string settlementerID, string builder, string jsdCode, int pageIndex, int pageSize, string sortFields, string direction)
        {
            MapGisCity_PRINOTO_Statistic.Code.Results<Model.JsstatisticModel.JSStatisticModel> results = new MapGisCity_PRINOTO_Statistic.Code.Results<Model.JsstatisticModel.JSStatisticModel>();
            string statCode = "10000";
            string errMsg = "";
            int recordCount = 0;
            string type = "";
            string sqlOrJson = "";
            StatisticOper wateroper = new StatisticOper();
            // Same result shape as GCSSSLStatistic: the helper supplies the list, the count, the
            // codes, type and jsonOrSql, and the page index is echoed back.
            List<Model.JsstatisticModel.JSStatisticModel> jsList = wateroper.GSJSStatisticList(userid, areaID, stationID, JsStartDate, JsEndDate, projectTypeID,
                acceptNo, settlementerID, builder, jsdCode, pageIndex, pageSize, sortFields, direction,
                out recordCount, out statCode, out errMsg, out type, out sqlOrJson);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            results.getMe = jsList;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = recordCount;

            results.type = type;
            results.jsonOrSql = sqlOrJson;

            return results;
        }

        public List<Model.Myuser.MyUserData> GetUsersByRole(string userid, string userrole1, string userrole2)
        {
            List<Model.Myuser.MyUserData> list = new List<Model.Myuser.MyUserData>();
            // Finds users belonging to a group named userrole1 or userrole2. The filter on
            // groups.名称 drops the rows the left join would keep without a group, so only users
            // with a matching group remain. A user with several matching memberships appears once
            // per membership.
            string sql = string.Format(@"
                    select users.名称,role1.用户id from FLOW_USERS users , (select role.用户ID from FLOW_USER_ROLE role left join 
FLOW_GROUPS groups on role.机构ID = groups.机构ID where groups.名称 in ('{0}','{1}')) role1
                    where users.[用户ID] = role1.用户ID", SqlText(userrole1), SqlText(userrole2));
            // Any failure, including a query error, returns the users read so far (usually none)
            // without reporting an error.
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                int count = dt.Rows.Count;
                for (int i = 0; i < count; i++)
                {
                    DataRow row = dt.Rows[i];
                    Model.Myuser.MyUserData data = new Model.Myuser.MyUserData();
                    data.usename = row["名称"].ToString();
                    data.userid = row["用户id"].ToString();
                    list.Add(data);
                }
            }
            catch { }
            return list;
        }

        public Results<ContractModel> GetContractToExamineWorkload(string taskType, string projectStation, string pageSize, string pageIndex,
        string sortFields, string direction, string caseInfo)
        {
            Results<ContractModel> results = new Results<ContractModel>();
            int Count = 0;
            int iPageSize = 0;
            int ipageIndex = 0;
            string statCode = "0000";
            string errMsg = "";
            int.TryParse(pageIndex, out ipageIndex);
            int.TryParse(pageSize, out iPageSize);
            StatisticOper oStatistic = new StatisticOper();
            // This helper takes pageIndex before pageSize, the reverse of the CaseManageOper list
            // calls, and reports the count as its last out argument.
            results.getMe = oStatistic.GetContractToExamineWorkload(taskType, projectStation, ipageIndex, iPageSize,
                  sortFields, direction, caseInfo,
                out statCode, out errMsg, out Count);
            results.say.statusCode = statCode;
            results.totalRcdNum = Count;
            results.currentPageIndex = ipageIndex;
            results.say.errMsg = errMsg;
            return results;
        }

        public ResultsEx<string> ExportContractToExamineWorkload(string taskType, string projectStation, string pageSize, string pageIndex, string sortFields,
        string direction, string caseInfo)
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string statCode = "";
            string errMsg = "";
            StatisticOper oCaseManage = new StatisticOper();
            // pageSize and pageIndex are forwarded as unparsed strings. The path the helper
            // returns is added as the single getMe entry.
            string filePath = oCaseManage.ExportContractToExamineWorkload(taskType, projectStation, pageSize, pageIndex, sortFields, direction,
         caseInfo, out statCode, out errMsg);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(filePath); ;
            return results;
        }

        /// <summary>
        /// 工程验收统计
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="areaID"></param>
        /// <param name="stationID"></param>
        /// <param name="builderID"></param>
        /// <param name="YsStartDate"></param>
        /// <param name="YsEndDate"></param>
        /// <param name="projectTypeID"></param>
        /// <param name="acceptNo"></param>
        /// <param name="designerID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public MapGisCity_PRINOTO_Statistic.Code.Results<GCYSStatisticModel> GCYSStatistic(string userid, string areaID, string stationID, string builderID, string YsStartDate, string YsEndDate,
            string projectTypeID, string acceptNo, string designerID, int pageIndex, int pageSize, string sortFields, string direction)
        {
            MapGisCity_PRINOTO_Statistic.Code.Results<GCYSStatisticModel> results = new MapGisCity_PRINOTO_Statistic.Code.Results<GCYSStatisticModel>();
            string statCode = "";
            string errMsg = "";
            string jsonOrSql = "";
            string type = "";
            int recordCount = 0;
            StatisticOper wateroper = new StatisticOper();
            // The helper supplies the list, the row count, the codes, type and jsonOrSql; the
            // method copies them and echoes pageIndex.
            List<GCYSStatisticModel> ysList = wateroper.GCYSStatistic(userid, areaID, stationID, builderID, YsStartDate, YsEndDate, projectTypeID,
                acceptNo, designerID, pageIndex, pageSize, sortFields, direction,
                out recordCount, out statCode, out errMsg, out type, out jsonOrSql);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            results.getMe = ysList;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = recordCount;
            results.type = type;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        /// <summary>
        /// 签发验核
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="areaID"></param>
        /// <param name="stationID"></param>
        /// <param name="projectTypeID"></param>
        /// <param name="acceptNo"></param>
        /// <param name="projectStatus"></param>
        /// <param name="SlstartDate"></param>
        /// <param name="SlendDate"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="workState"></param>
        /// <returns></returns>
        public MapGisCity_PRINOTO_Statistic.Code.Results<GCQFYHStatisticModel> GCQFYHStatistic(string userid, string areaID, string stationID, string projectTypeID,
            string acceptNo, string projectStatus, string SlstartDate, string SlendDate, int pageIndex, int pageSize, string sortFields, string direction,
            string workState, string sendStartDate, string sendEndDate)
        {
            MapGisCity_PRINOTO_Statistic.Code.Results<GCQFYHStatisticModel> results = new MapGisCity_PRINOTO_Statistic.Code.Results<GCQFYHStatisticModel>();
            string statCode = "";
            string errMsg = "";

            string type = "";
            string jsonOrSql = "";
            int recordCount = 0;

            StatisticOper wateroper = new StatisticOper();
            // workState and the send date range follow the paging and sort arguments, matching the
            // helper's parameter order.
            List<GCQFYHStatisticModel> sslList = wateroper.GCQFYHStatistic(userid, areaID, stationID, projectTypeID,
                acceptNo, projectStatus, SlstartDate, SlendDate, pageIndex, pageSize, sortFields, direction, workState, sendStartDate, sendEndDate,
                out recordCount, out statCode, out errMsg, out type, out jsonOrSql);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            results.getMe = sslList;
            results.currentPageIndex = pageIndex;
            results.totalRcdNum = recordCount;
            results.type = type;
            results.jsonOrSql = jsonOrSql;
            return results;
        }

        public Results<CheckModel> GetCheckStatisticsInfo(string dateFrom, string dateTo, string form, string manufactor, string examinePer, string checkPer,
        string pageSize, string pageIndex, string sortFields, string direction, string caseInfo)
        {
            Results<CheckModel> results = new Results<CheckModel>();
            int Count = 0;
            int iPageSize = 0;
            int ipageIndex = 0;
            string statCode = "0000";
            string errMsg = "";
            int.TryParse(pageIndex, out ipageIndex);
            int.TryParse(pageSize, out iPageSize);
            StatisticOper oStatistic = new StatisticOper();
            // dateFrom through checkPer are filters. The parsed page index precedes the page size
            // in this call.
            results.getMe = oStatistic.GetCheckStatisticsInfo(dateFrom, dateTo, form, manufactor, examinePer, checkPer, ipageIndex, iPageSize,
                  sortFields, direction, caseInfo,
                out statCode, out errMsg, out Count);
            results.say.statusCode = statCode;
            results.totalRcdNum = Count;
            results.currentPageIndex = ipageIndex;
            results.say.errMsg = errMsg;
            return results;
        }

       

        public ResultsEx<string> ExporCheckStatistics(string dateFrom, string dateTo, string form, string manufactor, string examinePer, string checkPer,
        string pageSize, string pageIndex, string sortFields, string direction, string caseInfo)
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string statCode = "";
            string errMsg = "";
            StatisticOper oCaseManage = new StatisticOper();
            // The helper receives pageIndex before pageSize, as strings, the opposite of this
            // method's own parameter order.
            string filePath = oCaseManage.ExporCheckStatistics(dateFrom, dateTo, form, manufactor, examinePer, checkPer,
         pageIndex, pageSize, sortFields, direction, caseInfo,
         out statCode, out errMsg);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(filePath);
            return results;
        }
        #region 工单统计-付款一览表
        /// <summary>
        /// 确认后付款处理
        /// </summary>
        /// <returns></returns>
        public Status PaySumMoney()
        {
            string errMsg = "";
            string statCode = "0000";

            Status status = new Status();
            CaseManageOper oCaseManage = new CaseManageOper();
            // Runs the payment step with no input and reports only the resulting codes.
            oCaseManage.PaySumMoney(out errMsg, out statCode);
            status.statusCode = statCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion

        public Results<Model.ProjectModel.CaseItem_GL> GetStardEventDoingBox_GL(string userID, string pageSize, string pageIndex, string sortFields,
      string direction, string sysType, string businessType, string operType,
    string eventState, string caseStatus, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo,
    string isReaded, string isFav)
        {
            Results<Model.ProjectModel.CaseItem_GL> results = new Results<Model.ProjectModel.CaseItem_GL>();
            string statCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int iPageIndex = 0;
            int iPageSize = 0;

            int.TryParse(pageIndex, out iPageIndex);
            int.TryParse(pageSize, out iPageSize);
            CaseManageOper oCaseManage = new CaseManageOper();
            // The method called is GetCurrentUserDoingBox_GL. caseStatus is passed after the out
            // arguments, at the end of the helper's parameter list.
            results.getMe = oCaseManage.GetCurrentUserDoingBox_GL(userID
                , iPageSize, iPageIndex, sortFields, direction, sysType, businessType, operType,
          eventState, flowName, flowNodeName, eventInfo, dateFrom, dateTo, isReaded, isFav,
          out recordCount, out statCode, out errMsg, caseStatus);

            results.totalRcdNum = recordCount;
            results.currentPageIndex = iPageIndex;
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public Results<OverTimeCaseModel> GetOverTimeCaseData(string role, string group, string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statCode = "";
            Results<OverTimeCaseModel> results = new Results<OverTimeCaseModel>();

            CaseManageOper oCaseManage = new CaseManageOper();
            // The literal "workflow" is passed as the helper's first argument, ahead of the role,
            // group and date filters.
            results.getMe = oCaseManage.GetOverTimeCaseData("workflow", role, group, dateFrom, dateTo, out statCode, out errMsg);

            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public Results<DeptOverTimeCase> GetDeptOverTimeCaseData(string group, string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statCode = "";
            Results<DeptOverTimeCase> results = new Results<DeptOverTimeCase>();

            CaseManageOper oCaseManage = new CaseManageOper();
            results.getMe = oCaseManage.GetDeptOverTimeCaseData(group, dateFrom, dateTo, out statCode, out errMsg);

            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public Status LogicalDeleteTableData(string tableName, string id, string userId)
        {
            Status status = new Status();
            string statCode = "";
            string errMsg = "";

            CaseManageOper oCaseManage = new CaseManageOper();
            // The table name, id and user id are forwarded as received; only the codes reach the
            // caller.
            int i = oCaseManage.LogicalDeleteTableData(tableName, id, userId, out statCode, out errMsg);

            status.statusCode = statCode;
            status.errMsg = errMsg;

            return status;
        }

        public Results<ThreeHErrorModel> GET3HErrorMessageList(string pageIndex, string pageSize, string dateFrom, string dateTo, string fields)
        {
            Results<ThreeHErrorModel> results = new Results<ThreeHErrorModel>();
            string statCode = "0000";
            string errMsg = "";
            int recordCount = 0;
            int iPageIndex = 0;
            int iPageSize = 0;

            int.TryParse(pageIndex, out iPageIndex);
            int.TryParse(pageSize, out iPageSize);
            CaseManageOper oCaseManage = new CaseManageOper();
            // The REST signature lists pageIndex first, but the helper receives the parsed page
            // size first.
            results.getMe = oCaseManage.GET3HErrorMessageList(iPageSize, iPageIndex, dateFrom, dateTo, fields, out recordCount, out statCode, out errMsg);

            results.totalRcdNum = recordCount;
            results.currentPageIndex = iPageIndex;
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }

        public Status ChangeDealStatus(int id)
        {
            string statCode = "0000";
            string errMsg = "";
            Status status = new Status();
            CaseManageOper oCaseManage = new CaseManageOper();
            // The id goes to the helper unchanged, and the status reflects only its codes.
            oCaseManage.ChangeDealStatus(id, out statCode, out errMsg);
            status.statusCode = statCode;
            status.errMsg = errMsg;
            return status;
        }

        public Results<ProcessDetialData> GETProcessDetail(string subcenter, string property, string dateFrom, string dateTo, string dateFromEnd, string dateToEnd)
        {
            string statCode = "0000";
            string errMsg = "";
            Results<ProcessDetialData> results = new Results<ProcessDetialData>();
            CaseManageOper oCaseManage = new CaseManageOper();
            // Two date ranges are forwarded: dateFrom/dateTo and dateFromEnd/dateToEnd.
            results.getMe = oCaseManage.GETProcessDetail(subcenter, property, dateFrom, dateTo, dateFromEnd, dateToEnd, out statCode, out errMsg);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }



        public Results<FlowDataList> NEW_GETProcessNumDetail(System.IO.Stream request)
        {
            string statCode = "0000";
            string errMsg = "";
            Results<FlowDataList> results = new Results<FlowDataList>();
            CaseManageOper oCaseManage = new CaseManageOper();
            // The raw request stream is handed to the helper unread, so parsing the body is
            // entirely its job.
            results.getMe = oCaseManage.NEW_GETProcessNumDetail(request, out statCode, out errMsg);
            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;
            return results;
        }

        public Results<string> GetFeedbackTableList(string bizName, string caseNo, string projectNo, string type, string eventCode, string orderField, string direction)
        {
            Results<string> results = new Results<string>();

            string statCode = "";
            string errMsg = "";
                       
            CaseManageOper oCaseManage = new CaseManageOper();
            // The helper receives eventCode before type, the reverse of this method's parameter
            // order.
            results.getMe = oCaseManage.GetFeedbackTableList(bizName, caseNo, projectNo, eventCode, type, orderField, direction, out statCode, out errMsg);

            results.say.statusCode = statCode;
            results.say.errMsg = errMsg;

            return results;
        }
        
        public bool AllowEditUserInfo(string caseNo)
        {
            string errMsg = "";
            // Counts partial-acceptance cases linked to this case through 局验工单编号 whose 事件状态 is
            // '已处理'.
            string sql = @"select B.* from [dbo].[户表_用户信息整合表] A 
                  join [dbo].[户表局部验收事件工单表] B on A.局验工单编号 = B.工单编号 where B.事件状态 = '已处理'
                  and A.工单编号 = '" + SqlText(caseNo) + "'";
            int i = DataBaseHelper.GetRecordCount(sql, out errMsg);
            // Any count above zero returns false; anything else returns true. errMsg from the
            // count is not examined.
            if (i > 0)
            {
                return false;
            }
            else return true;
        }

        public Results<HBSGFormModal> GetHBSGForm(string sTimeSL, string eTimeSL, string sTimePG, string eTimePG, string state, string info, string onTime)
        {
            Results<HBSGFormModal> results = new Results<HBSGFormModal>();
            // Selects the 施工-node records of the 户表报装 flow whose 办结时间 is not empty, meaning
            // finished construction steps. This text is embedded twice in the query below.
            string all_flowSql = @"select 案件编号,承办时间,办结时间,land.活动ID,land.流程ID from LANDFLOWGLOB land
                    join (select node.流程ID,node.活动ID from FLOWCTRLTBL flow join FLOWNODE node on flow.流程ID = node.流程ID 
                    where flow.流程名称 = '户表报装' and node.节点名称 = '施工') F on land.流程ID = F.流程ID and land.活动ID = F.活动ID 
                    where land.办结时间 <> '' ";

            // T unions two sets: the latest unfinished 施工 record of each case (highest ID0 with a
            // null 办结时间) and the finished records carrying that case's latest 办结时间. A case can
            // therefore give one open row and one finished row. 实际工期 counts days from 承办时间 to
            // 办结时间, or up to today while open: a step started 10 days ago gives 10.
            string sql = @"select G.*,event.受理时间 from (select B.事件编号,A.工单编号,A.申请号,A.受理号,A.工程名称,A.工程地址,A.分中心,A.建议性质 as 工程性质,
                (case when B.是否结束 = 0 THEN '进行中'
                    WHEN B.是否结束 =1 THEN '已完成'
                    WHEN B.是否结束 =3 THEN '挂起'
                    WHEN B.是否结束 =4 THEN '注销'
                     ELSE '其它'
                END) as 工程状态,A.合同工期 as 原计划工期,
                (case when (A.是否按合同工期完成 = '否') then '是' else '否' end) as 工期是否调整,A.调整后的合同工期 as 修改后工期,
                (case when( A.合同工期相关资料上传 is null or A.合同工期相关资料上传 ='')then '否' else '是' end) as 是否上传附件,A.备注详情,
                T.承办时间 as 施工开始时间,T.办结时间 as 施工结束时间,
                (case when T.办结时间 IS NOT NULL THEN datediff(DAY,T.承办时间,T.办结时间)
                else datediff(DAY,T.承办时间,GETDATE())
                END) as 实际工期
                from 户表报装工单表 A join 工单流程状态表 B on A.工单编号 = B.工单编号 join
                (select 案件编号,承办时间,办结时间,活动ID,流程ID from LANDFLOWGLOB land where ID0 = (
                    select max(C.ID0) from
                    LANDFLOWGLOB C join (select node.流程ID,node.活动ID from FLOWCTRLTBL flow join
                    FLOWNODE node on flow.流程ID = node.流程ID where flow.流程名称 = '户表报装' and node.节点名称 = '施工'
                ) F on C.流程ID = F.流程ID and C.活动ID = F.活动ID where C.案件编号 = land.案件编号 and C.办结时间 is NULL)
                union all  select * from  (" + all_flowSql + @") M where  M.办结时间 = (select max(办结时间) from
                (" + all_flowSql + ")K where 案件编号 = M.案件编号)) T on B.工单编号 = T.案件编号 " +
           @"where (A.合同工期 is not null or A.合同工期 <> '')) G join 户表报装事件表 
                event on G.事件编号 = event.事件编号 and (event.是否删除 is NULL or event.是否删除 <> '1')";
            // The construction-start filter applies only when both bounds are given. The bounds
            // are exclusive, so a start exactly on either bound is left out.
            if (!string.IsNullOrWhiteSpace(sTimePG) && !string.IsNullOrWhiteSpace(eTimePG))
            {
                sql += " and G.施工开始时间 < '" + SqlText(eTimePG) + "' and G.施工开始时间 > '" + SqlText(sTimePG) + "'";
            }
            // The acceptance-time filter follows the same rule: both bounds are required, and both
            // are exclusive.
            if (!string.IsNullOrWhiteSpace(eTimeSL) && !string.IsNullOrWhiteSpace(sTimeSL))
            {
                sql += " and event.受理时间 > '" + SqlText(sTimeSL) + "' and event.受理时间 < '" + SqlText(eTimeSL) + "'";
            }
            if (!string.IsNullOrWhiteSpace(state))
            {
                sql += " and G.工程状态 = '" + SqlText(state) + "'";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // info is matched as a substring anywhere in 分中心.
                sql += " and G.分中心 like '%" + SqlText(info) + "%'";
            }
            // '是' keeps rows whose actual duration is strictly shorter than planned; any other
            // non-empty value keeps strictly longer ones. Equal durations, such as 30 against 30,
            // are dropped either way.
            if (!string.IsNullOrWhiteSpace(onTime))
            {
                if (onTime == "是")
                {
                    sql += " and G.实际工期 < G.原计划工期";
                }
                else
                {
                    sql += " and G.实际工期 > G.原计划工期";
                }
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            List<HBSGFormModal> list = new List<HBSGFormModal>();
            foreach (DataRow row in dt.Rows)
            {
                string caseNo = DBTool.ToString(row["工单编号"]);
                string endTime = DBTool.ToString(row["施工结束时间"]);

                // Counts the rows for the same case. When a case appears more than once, rows with
                // a non-empty end time are skipped, so the open record represents the case. A case
                // with a single row is always kept.
                int count = dt.Select("工单编号 = '" + caseNo + "'").Length;
                if (count > 1 && !string.IsNullOrWhiteSpace(endTime))
                {
                    continue;
                }
                HBSGFormModal data = new HBSGFormModal();
                data.endTime = endTime;
                data.startTime = DBTool.ToString(row["施工开始时间"]);
                data.address = DBTool.ToString(row["工程地址"]);
                data.projectState = DBTool.ToString(row["工程状态"]);
                data.slNo = DBTool.ToString(row["受理号"]);
                data.fzx = DBTool.ToString(row["分中心"]);
                data.applyNo = DBTool.ToString(row["申请号"]);
                data.projectName = DBTool.ToString(row["工程名称"]);
                data.projectXZ = DBTool.ToString(row["工程性质"]);
                data.sjgq = DBTool.ToString(row["实际工期"]);
                data.yjhgq = DBTool.ToString(row["原计划工期"]);
                data.gqsftz = DBTool.ToString(row["工期是否调整"]);
                data.xghgq = DBTool.ToString(row["修改后工期"]);
                data.fileupload = DBTool.ToString(row["是否上传附件"]);
                data.remark = DBTool.ToString(row["备注详情"]);
                // Marked 超时 only when actual exceeds planned. For example, 35 against 30 gives 超时,
                // while 30 against 30 gives 未超时.
                data.isOnTime = DBTool.ToInt(data.sjgq) - DBTool.ToInt(data.yjhgq) > 0 ? "超时" : "未超时";
                list.Add(data);
            }
            results.getMe = list;
            // totalRcdNum counts the list after the skipped rows are removed. No paging is
            // applied, and say stays at its defaults.
            results.totalRcdNum = list.Count;
            return results;
        }

        /// <summary>
        /// 向合同平台提交合同
        /// </summary>
        /// <returns></returns>
        public string SendContractFile(string caseNo, string type)
        {
            SendFileOper oper = new SendFileOper();
            //获取到文件信息
            string sql = @"select 施工合同初稿 from 户表报装工单表 where 工单编号 = '"+SqlText(caseNo)+"'";
            string hthtFile = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            // An empty file field returns a prompt text instead of calling the contract platform.
            if (hthtFile == "")
            {
                return "未找到施工合同文件，请上传！";
            }
            // The column can hold several comma-separated entries; only the first is sent.
            string file = hthtFile.Split(',')[0];
            return oper.SendHTFile(file,caseNo,type);
        }
        /// <summary>
        /// 提供给合同平台的回调接口，合同处理完成后，回写工单流程信息和合同信息。
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Status BackFillForContract(Stream request)
        {
            SendFileOper oper = new SendFileOper();
            // The body is read as form-encoded text in the system default encoding. A key missing
            // from it yields null, which is still passed on.
            StreamReader reader = new StreamReader(request, Encoding.Default);
            NameValueCollection collection = HttpUtility.ParseQueryString(reader.ReadToEnd());
            string workSn = collection["sn"];
            string contractId = collection["contractId"];
            string status = collection["status"];
            return oper.BackFillForContract(workSn,contractId,status);
        }
        /// <summary>
        /// 施工新，装表确认接口
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <returns></returns>
        public Status ConfirmInstalledInfo2(string caseNo,string userId,string userName)
        {
            Status result = new Status();

            string errMsg;
            string statCode ="0000";

            string sql = string.Format("select * from 户表报装工单表 where 工单编号='{0}'",SqlText(caseNo));
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            // The caller does not supply the apply number, so it is read from the case row first.
            // A missing case returns 1000 without calling the helper.
            if (dt == null || dt.Rows.Count == 0)
            {
                result.statusCode = "1000";
                result.errMsg = "获取工单信息失败！";
                return result;
            }
            DataRow row = dt.Rows[0];
            string applyNo = DBTool.ToString(row["申请号"]);
            WaterMeterOper oWaterMeter = new WaterMeterOper();
            // The helper's returned list is not used; only the codes are reported.
            var info = oWaterMeter.ConfirmInstalledInfo(caseNo, applyNo, userId, out statCode, out errMsg);


            // Success is judged by an empty errMsg, not by statCode. A log entry with the case
            // number, operator name and time is written either way, with the reason added on
            // failure.
            if (string.IsNullOrWhiteSpace(errMsg))
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "ConfirmInstalledInfo", "", 1, "装表确认操作成功", "工单编号:" + caseNo + "，操作人:" + userName + ",操作时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), DBTool.GetClientIP());
            }
            else
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "ConfirmInstalledInfo", "", 1, "装表确认操作失败", "工单编号:" + caseNo + "，操作人:" + userName + ",操作时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ",失败原因:" + errMsg, DBTool.GetClientIP());

            }

            result.statusCode = statCode;
            result.errMsg = errMsg;
            return result;
        }

        #region 资料集
        public Results<Model.ProjectModel.CaseInfoOfTeam> GetCaseInfoOfTeam(string dateFrom, string dateTo, string department, int pageIndex, int pageSize, string info)
        {
            CaseManageOper oCaseManage = new CaseManageOper();
            // Both team methods return the helper's result object unchanged, including its own
            // paging and codes.
            return oCaseManage.GetCaseInfoOfTeam(dateFrom, dateTo, department,pageIndex,pageSize,info);
        }
        public Results<string> ExportCaseInfoOfTeam(string dateFrom, string dateTo, string department, string info)
        {
            CaseManageOper oCaseManage = new CaseManageOper();
            return oCaseManage.ExportCaseInfoOfTeam(dateFrom, dateTo, department, info);
        }
        #endregion
    }
}
