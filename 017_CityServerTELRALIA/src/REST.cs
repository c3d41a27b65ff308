/*
 * Exposes the IREST service operations as a thin facade over the data-access classes, turning
 * loosely typed request strings into calls and packing the answers into the service's result
 * envelopes. Most methods follow one path: parse the paging strings with int.TryParse, create a
 * fresh operation object for that call, pass the filters through, then copy the items, record
 * count, status code and error text into a Results, Status or similar wrapper. Nothing is kept
 * between calls, so requests share no state beyond the static quoting helper. The two POST methods
 * decode a form-encoded body and hand the fields to their GET counterparts, while a few methods
 * build SQL here and run it directly through DataBaseHelper.
 */
using CityServer.TELRALIA.DAL;
using CityServer.TELRALIA.Model;
using CityServer.Lawer;
using MapGISCitySvr_Patrol_Standard.Entity;
using System;
using System.Text;
using System.Collections.Specialized;
using System.IO;
using System.Collections.Generic;
using CityServer.DMA2.Model;
using MaterialOper = CityServer.TELRALIA.DAL.MaterialOper;
using KeyValue = CityServer.TELRALIA.Model.KeyValue;
using ConstructItem = CityServer.TELRALIA.Model.ConstructItem;
using MonthlyAverageLeakageModal = CityServer.TELRALIA.Model.MonthlyAverageLeakageModal;
using System.Web;
using TelnoDex;
using System.ServiceModel.Web;
using System.Data;
using System.ServiceModel.Channels;
using Newtonsoft.Json;

namespace CityServer.TELRALIA
{
    /// <summary>
    /// REST 的摘要说明
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal without ending
        /// it early. For example, O'Neil becomes O''Neil, which the database reads back as O'Neil.
        /// Every hand-built SQL string in this class passes its caller-supplied text through here
        /// before concatenating it.
        /// </summary>
        private static string SqlEscape(string value)
        {
            // A null input returns null, and C# string concatenation treats null as empty, so a
            // null argument ends up as '' in the built SQL.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 测试接口
        public string test()
        {
            string error;
            // Reads a single value from FLOW_USERS to show that the database connection and query
            // path work end to end.
            string str = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out error));
            // The out error text decides the reply: any non-empty message is returned in place of
            // the value, so callers can't tell a data value from an error by type alone.
            if (error != "")
            {
                return error;
            }
            return str;
        }
        #endregion

        #region GIS数据采集模块

        #region 获取GIS任务列表及数量
        /// <summary>
        /// Paged GIS gathering-task list: the paging strings are parsed here and all filters go
        /// unchanged to GISGatherOper.GetGISInfoList, which also supplies the total row count.
        /// </summary>
        public Results<GisInfoModel> GetGISInfoList(string pageSize, string pageIndex, string sortFields, string direction, string layerName, string updateState, string info, string operation, string dateFrom, string dateTo, string userID, string checkState)
        { 
            Results<GisInfoModel> rs = new Results<GisInfoModel>();
            string statusCode = "";
            string errMsg = "";

            int recordCount = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            // TryParse leaves 0 when the text is missing or not a number, so "abc" or null becomes
            // page size 0 instead of throwing.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            GISGatherOper operInstance = new GISGatherOper();
            List<GisInfoModel> ret = operInstance.GetGISInfoList(intPageSize, intPageIndex, sortFields, direction, layerName, updateState, info, operation, dateFrom, dateTo, userID, checkState,out recordCount, out statusCode, out errMsg);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            rs.getMe = ret;
            // The paging fields are filled only when a real page was asked for. With pageSize
            // "20", pageIndex "2" and sortFields "名称", the envelope gets page 2 and the count;
            // with sortFields blank or either number at 0, currentPageIndex and totalRcdNum keep
            // their defaults even though the list is still returned.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                rs.currentPageIndex = intPageIndex;
                rs.totalRcdNum = recordCount;
            }
            return rs;
        }

        #endregion

        #region 获取GIS任务处理状态及数量
        /// <summary>
        /// Gives the per-state counts for the same GIS task filters, without paging; editType is
        /// passed on here but not to the list method above.
        /// </summary>
        public Results<EventItemState> GetGISInfoListNum(string updateState, string info, string operation, string dateFrom, string dateTo, string userID, string editType, string checkState)
        {
            Results<EventItemState> rs = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            GISGatherOper operInstance = new GISGatherOper();

            List<EventItemState> ret = operInstance.GetGISInfoListNum(updateState, info, operation, dateFrom, dateTo, userID, editType, checkState, out statusCode, out errMsg);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            rs.getMe = ret;
            return rs;
        }
        #endregion

        #region 审核数据（通过审核，不通过质检完毕）
        /// <summary>
        /// 通过则适应当前用户的质检情况进行推送GIS处理流程
        /// </summary>
        public string CheckProject(string userId, string state, string checkInfo, string caseNo)
        {
            // The audit time is the server's local clock, formatted as text so it fits straight
            // into the SQL literal below.
            string checkDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Writes the reviewer, state, comment and time onto every CIV_PATROL_ATT_REPORT row
            // whose 工单编号 matches; each caller value is passed through SqlEscape first.
            string updateSql = "update CIV_PATROL_ATT_REPORT set 审核人 = '"+SqlEscape(userId)+"',审核状态 = '"+SqlEscape(state)+"',审核意见 = '"+SqlEscape(checkInfo)+"',审核时间 = '"+checkDate+"'" +
                 " where 工单编号 = '"+SqlEscape(caseNo)+"'";
            // A blank or whitespace case number stops here with a message, before the update runs,
            // so no rows are touched.
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                return "工程编号不能为空！";
            }
            // Any database exception is caught and its message returned as the result, so the
            // reply is an error text instead of a fault.
            try
            {
                DataBaseHelper.ExecuteNonQuery(updateSql);
            }
            catch (Exception ex)
            {

                return ex.Message;
            }

            // An empty string means the update ran; it is also returned when no row matched, since
            // the affected-row count is not read.
            return "";
        }
        #endregion

        #region 根据工程编号获取GIS属性数补录数据
        /// <summary>
        /// Wraps the single supplementary-attribute record for a case number into a list-shaped
        /// envelope.
        /// </summary>
        public Results<GisPropertyDL> GetGisPropertyUpdateData(string caseNo)
        {
            Results<GisPropertyDL> rs = new Results<GisPropertyDL>();
            string statusCode = "";
            string errMsg = "";

            GISGatherOper operInstance = new GISGatherOper();

            GisPropertyDL value = operInstance.GetGisPropertyUpdateData(caseNo, out statusCode, out errMsg);

            // The returned object is added as is, so the list always holds exactly one entry, even
            // when the lookup reported an error through errMsg.
            rs.getMe.Add(value);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;

            return rs;
        }
        #endregion

        #endregion

        #region 市政部件工程中的物料功能

        #region 获取全部的物料列表
        /// <summary>
        /// Returns the whole material catalogue, with no paging or filtering, straight from
        /// MaterialOper.
        /// </summary>
        public Results<MaterialItem> GetAllMaterialInfo()
        {
            Results<MaterialItem> rs = new Results<MaterialItem>();
            string statusCode = "";
            string errMsg = "";

            MaterialOper operInstance = new MaterialOper();
            rs.getMe = operInstance.GetAllMaterialInfo(out statusCode, out errMsg);

            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;

            return rs;
        }
        #endregion

        #region 获取工程中的物料列表
        /// <summary>
        /// Lists the materials used by one case, paged and sorted by MaterialOper.
        /// </summary>
        public Results<MaterialInfo> GetMaterialInfoList(string pageSize, string pageIndex, string sortFields, string direction, string caseNo)
        {
            Results<MaterialInfo> rs = new Results<MaterialInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            // Unparsable paging text becomes 0 and is passed to MaterialOper as 0.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            MaterialOper operInstance = new MaterialOper();
            rs.getMe = operInstance.GetMaterialInfoList(sortFields, direction, caseNo,intPageSize,intPageIndex,out recordCount, out statusCode, out errMsg);

            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            // Unlike the GIS list, the total count is always copied and currentPageIndex is never
            // set here.
            rs.totalRcdNum = recordCount;

            return rs;
        }
        #endregion

        #region 保存物料信息
        /// <summary>
        /// Saves one material record and returns only the status code and message that MaterialOper
        /// reports.
        /// </summary>
        public Status SaveMaterialInfo(MaterialInfo param)
        {
            Status rs = new Status();
            string statusCode = "";
            string errMsg = "";
            MaterialOper operInstance = new MaterialOper();
            operInstance.SaveMaterialInfo(param,  out statusCode, out errMsg);
            rs.errMsg = errMsg;
            rs.statusCode = statusCode;
            return rs;
        }
        #endregion

        #region 更新物料信息
        /// <summary>
        /// Both id and num stay as text; any conversion or validation happens inside
        /// MaterialOper.updateMateiralNum.
        /// </summary>
        public Status updateMateiralNum(string id, string num)
        {
            Status rs = new Status();
            string statusCode = "";
            string errMsg = "";
            MaterialOper operInstance = new MaterialOper();
            operInstance.updateMateiralNum(id, num, out statusCode, out errMsg);
            rs.errMsg = errMsg;
            rs.statusCode = statusCode;
            return rs;
        }
        #endregion

        #endregion

        #region 案件管理模块


        #region 导出案件详细信息

     
        /// <summary>
        /// 案件管理-导出案件详细信息
        /// </summary>
        /// <param name="param">查询条件</param>
        /// <returns>导出结果</returns>
        public Results<string> ExportCase(CaseOverviewParam param)
        { 
            Results<string> rs = new Results<string>();
            string statusCode = "";
            string errMsg = "";

            // ExportCase uses the same filter object as the overview methods, and the export
            // result comes back as one string.
            CaseEditableModelOper operInstance = new CaseEditableModelOper();
            string value = operInstance.ExportCase(param, out statusCode, out errMsg);

            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            // The single export string becomes the only list item, so clients read getMe[0].
            rs.getMe.Add(value);

            return rs;
        }

        #endregion

        #region 物价局报表
        /// <summary>
        /// Paged price-bureau report: every filter is taken from the CaseOverviewParam object, so a
        /// null param throws a NullReferenceException when its fields are read.
        /// </summary>
        public Results<CaseEditableItemForMAL> GetCaseEditableOverviewBoxWithPaging(CaseOverviewParam param)
        {
            Results<CaseEditableItemForMAL> rs = new Results<CaseEditableItemForMAL>();
            string statusCode = "0000";
            string errMsg = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int recordCount = 0;
            // The page index and size come from param as strings and become 0 when missing or
            // invalid.
            int.TryParse(param.pageIndex, out intPageIndex);
            int.TryParse(param.pageSize, out intPageSize);
            CaseEditableModelOper operInstance = new CaseEditableModelOper();
            rs.getMe = operInstance.GetCaseEditableOverviewBoxWithPaging(intPageSize, intPageIndex, param.sortFields, param.direction,
                param.sysType, param.eventType, param.businessType, param.operType, param.station, param.eventState, param.eventInfo, param.dateFrom,
                param.dateTo, param.flowName, param.flowNodeName, param.caseState, param.userId, param.reporDateFrom, param.reporDateTo,param.filerList,out recordCount, out statusCode, out errMsg);
            // Count and page index are always copied, whatever the paging values were, unlike the
            // conditional copy in the GIS and event lists.
            rs.totalRcdNum = recordCount;
            rs.currentPageIndex = intPageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }
        //物价局报表抢维修明细
        public Results<ALMLModal> ALFormList(string company, string year, string flowName)
        {
            Results<ALMLModal> rs = new Results<ALMLModal>();
            string statusCode = "0000";
            string errMsg = "";
            // Detail rows for the price-bureau repair report, filtered by company, year and flow
            // name; statusCode starts at "0000" but the out call overwrites it.
            CaseManageOper operInstance = new CaseManageOper();
            rs.getMe = operInstance.ALFormList(company, year, flowName, out statusCode, out errMsg);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }
        //物价局报表明年爆管 
        public Results<MLMonthModal> MLCompanyByMonth(string startDate, string endDate)
        {
            Results<MLMonthModal> rs = new Results<MLMonthModal>();
            string statusCode = "0000";
            string errMsg = "";
            // Monthly figures between the two date strings, passed unchanged to
            // CaseManageOper.MLCompanyByMonth.
            CaseManageOper operInstance = new CaseManageOper();
            rs.getMe = operInstance.MLCompanyByMonth(startDate, endDate, out statusCode, out errMsg);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }
        //物价局报表漏损   
        public Results<ALYearModal> ALLeakByYear(string startDate, string endDate, string lastStartDate, string lastEndDate)
        {
            Results<ALYearModal> rs = new Results<ALYearModal>();
            string statusCode = "0000";
            string errMsg = "";
            // Passes two date ranges, the current one and the comparison one, so CaseManageOper
            // can build the year-over-year leakage rows.
            CaseManageOper operInstance = new CaseManageOper();
            rs.getMe = operInstance.ALLeakByYear(startDate, endDate, lastStartDate, lastEndDate, out statusCode, out errMsg);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }
        //物价局报表漏损全年数据  
        public Results<LeakData> GetAllLeakage(string flowName, string year)
        {
            Results<LeakData> rs = new Results<LeakData>();
            string statusCode = "0000";
            string errMsg = "";
            // Full-year leakage rows for one flow and year.
            CaseManageOper operInstance = new CaseManageOper();
            rs.getMe = operInstance.GetAllLeakage(flowName, year, out statusCode, out errMsg);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }


        public Results<string> GetLeakageByCompany(string year, string flowName)
        {
            Results<string> rs = new Results<string>();
            string statusCode = "0000";
            string errMsg = "";
            CaseManageOper operInstance = new CaseManageOper();
            // Shares CaseManageOper.GetLeakageByCompany with GetLeakageByLeak; the only difference
            // is the grouping literal passed as the third argument, here "分公司".
            string value = operInstance.GetLeakageByCompany(year, flowName, "分公司", out statusCode, out errMsg);
            rs.getMe.Add(value);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;


            return rs;
        }
        /// <summary>
        /// Calls the same data method as GetLeakageByCompany with the literal "检漏公司", so a change
        /// to that method's contract affects both endpoints.
        /// </summary>
        public Results<string> GetLeakageByLeak(string year, string flowName)
        {
            Results<string> rs = new Results<string>();
            string statusCode = "0000";
            string errMsg = "";
            CaseManageOper operInstance = new CaseManageOper();
            string value = operInstance.GetLeakageByCompany(year, flowName, "检漏公司", out statusCode, out errMsg);
            rs.getMe.Add(value);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;


            return rs;
        }
        public Results<string> GetLeakageByProps(string year, string flowName)
        {
            Results<string> rs = new Results<string>();
            string statusCode = "0000";
            string errMsg = "";
            CaseManageOper operInstance = new CaseManageOper();
            // The leakage summary by property comes back as one string and is placed as the only
            // list item.
            string value = operInstance.GetLeakageByProps(year, flowName, out statusCode, out errMsg);
            rs.getMe.Add(value);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;


            return rs;
        }
        public Results<string> GetLeakageBydate(string year, string flowName)
        {
            Results<string> rs = new Results<string>();
            string statusCode = "0000";
            string errMsg = "";
            CaseManageOper operInstance = new CaseManageOper();

            // Same single-string pattern, grouped by date for the given year and flow.
            string value = operInstance.GetLeakageBydate(year, flowName, out statusCode, out errMsg);
            rs.getMe.Add(value);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;


            return rs;
        }
        #endregion

        #region 更新事件编表中的DMA编号
        public Status UpdateEventTableDMAInfo()
        {
            // Starts the update of the DMA number column in the event table; all work and the
            // returned status come from OnTimeRequestOper.
            OnTimeRequestOper operInstance = new OnTimeRequestOper();
            return operInstance.UpdateEventTableDMAInfo();
        }
        #endregion

        #region 导入基础数据
        public Status ImportHistoryDataByExcel(string filePath,string type)
        {

            // Imports base data from a file path on the server, where type selects the import kind
            // inside CaseManageOper.ImportHistoryDataByExcel.
            CaseManageOper operInstance = new CaseManageOper();
            return operInstance.ImportHistoryDataByExcel(filePath,type);
        }
        #endregion

        #region 导入压力数据
        public string ImportExcelYSData(string filePath, string startTime, string endTime)
        {
            // Pressure-data import for the given time window; the reply is the plain string
            // returned by DmaDataOper.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.ImportExcelYSData(filePath, startTime, endTime);

        }
        #endregion

        #region 根据页面配置获取案件总览数据（分页）(欧东线路口)
        /// <summary>
        /// Case overview for the route-crossing view, built from twenty-one string parameters; its
        /// POST counterpart below must pass them in the same order.
        /// </summary>
        public Results<CaseItemDL> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
           string sysType, string eventType, string businessType, string operType, string station, string eventState,
           string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName,
           string flowNodeName, string caseState, string userId,string type,string GJlength)
        {
            Results<CaseItemDL> rs = new Results<CaseItemDL>();
            string statusCode = "0000";
            string errMsg = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int recordCount = 0;
            // Both paging strings default to 0 when invalid; the parsed values go to the data
            // layer as they are.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            EventManageOper operInstanceQ = new EventManageOper();
            CaseManageOper operInstance = new CaseManageOper();

            // The argument order differs from this method's own parameter list: the report-date
            // range comes after userId and before type and GJlength, as CaseManageOper expects.
            rs.getMe = operInstance.GetCaseOverviewBoxWithPaging(intPageSize, intPageIndex, sortFields, direction,
                sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,
                dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, type, GJlength,
                out recordCount, out statusCode, out errMsg);

            rs.totalRcdNum = recordCount;
            rs.currentPageIndex = intPageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }

        /// <summary>
        /// POST form of the overview: the body carries the same fields as a URL-encoded form, so
        /// long filter sets don't have to fit in a query string.
        /// </summary>
        public Results<CaseItemDL> GetCaseOverviewBoxWithPagingPOST(System.IO.Stream stream)
        {
            // Encoding.Default is the platform's default code page, so non-ASCII text in the body
            // decodes correctly only if the client used a matching encoding. Disposing the reader
            // also closes the request stream.
            using (var reader = new StreamReader(stream, System.Text.Encoding.Default))
            {
                // ParseQueryString URL-decodes each key and value; a missing key reads as null,
                // and a repeated key gives its values joined by commas.
                NameValueCollection param = HttpUtility.ParseQueryString(reader.ReadToEnd());

                // Forwards by field name to the GET version, so paging parsing and envelope
                // filling happen in one place.
                return GetCaseOverviewBoxWithPaging(param["pageSize"], param["pageIndex"], param["sortFields"], param["direction"],
             param["sysType"], param["eventType"], param["businessType"], param["operType"], param["station"], param["eventState"],
             param["eventInfo"], param["dateFrom"], param["dateTo"], param["reporDateFrom"], param["reporDateTo"], param["flowName"],
             param["flowNodeName"], param["caseState"], param["userId"], param["type"], param["GJlength"]);
            }
        }
        #endregion

        #region 更新用户表中的经纬度

        public string UpdateUserXYByWaterNo(string layerName)
        {
            // Fills in user coordinates for the named layer by matching water numbers, and returns
            // the data layer's text result.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.UpdateUserXYByWaterNo(layerName);

        }

        #endregion

        #region 根据坐标判断事件类型为QWX事件的
        /// <summary>
        /// Looks up the repair event at a coordinate string; the format of xy is defined by
        /// CaseManageOper.GetQWXEventByXY.
        /// </summary>
        public QWXModal GetQWXEventByXY(string xy)
        {
            CaseManageOper operInstance = new CaseManageOper();
            return operInstance.GetQWXEventByXY(xy);
        }
        #endregion

        #region 根据页面配置获取事件总览数据（分页）
        //案件首页的方法
        public Results<EventItem> GetEventOverviewWithPaging(string companys, string engineering, string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType,string zdDepartment)
        {
            Results<EventItem> rs = new Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int recordCount = 0;
            // The parsed paging values go down, and the same values later decide whether the
            // paging fields are reported.
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            CaseManageOper  operInstance = new CaseManageOper();

            // zdDepartment is passed after the out parameters, matching CaseManageOper's signature
            // and not the order of this method's own parameters.
            rs.getMe = operInstance.GetEventOverviewWithPaging(companys,engineering,intPageSize, intPageIndex, sortFields, direction, userID, station,
                businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType,
                out recordCount, out statusCode, out errMsg,zdDepartment);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            // Same rule as the GIS list: the page number and total are reported only for a
            // positive size and index with a non-blank sort field.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                rs.currentPageIndex = intPageIndex;
                rs.totalRcdNum = recordCount;
            }
            return rs;
        }
        #endregion

        #region 修改工程节点至工程挂接
        //（反审核）
        public Status UpdateProcessNode(string pojNo)
        {
            // Moves the project back to the hook-up node in the workflow; the Status comes
            // straight from CaseManageOper.
            CaseManageOper operInstance = new CaseManageOper();
            return operInstance.UpdateProcessNode(pojNo);

        }
        #endregion

        #region  记录移灾审查的信息到一个表中方便查看
        /// <summary>
        /// Stores the review record for a project together with the export parameters used, so the
        /// review can be looked up later.
        /// </summary>
        public Status AddProjectReviewData(string pojNo, string userId, string exportParams)
        {
            CaseManageOper operInstance = new CaseManageOper();
            return operInstance.AddProjectReviewData(pojNo, userId, exportParams);
        }
        #endregion
        #region 根据页面配置获取案件总览数据（分页）(项目挂接)
        /// <summary>
        /// Project hook-up overview, paged like the other overviews but with the belongBusiness
        /// filter added.
        /// </summary>
        public  Results<CaseItemProjcet> GetCaseOverviewBoxWithPagingForProject(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string belongBusiness)
        {
            Results<CaseItemProjcet> rs = new Results<CaseItemProjcet>();
            string statusCode = "0000";
            string errMsg = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int recordCount = 0;
            // Invalid paging text becomes 0; count and index are copied into the envelope without
            // any condition.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);

            CaseManageOper operInstance = new CaseManageOper();

            // belongBusiness sits between userId and the report-date range in the call, which
            // follows CaseManageOper's parameter order.
            rs.getMe = operInstance.GetCaseOverviewBoxWithPagingForProject(intPageSize, intPageIndex, sortFields, direction,
                sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,
                dateTo, flowName, flowNodeName, caseState, userId, belongBusiness, reporDateFrom, reporDateTo,
                out recordCount, out statusCode, out errMsg);

            rs.totalRcdNum = recordCount;
            rs.currentPageIndex = intPageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }

        #endregion
        #region 物价局报表抢维修汇总表
        public MALSumModal GetMALSum(CaseOverviewParam param)
        {
            // A static summary over the same filter fields as the paged report, but without page
            // size or index, so it covers every matching case.
            return CaseEditableModelOper.GetMALSum(param.sortFields, param.direction, param.sysType, param.eventType, param.businessType, param.operType, param.station, param.eventState, param.eventInfo, param.dateFrom,
                param.dateTo, param.flowName, param.flowNodeName, param.caseState, param.userId, param.reporDateFrom, param.reporDateTo, param.filerList);
        }
        #endregion

        #region 提交工程至GIS数字化
        public Status CommitProject(string userId, string pojNo)
        {
            // Submits a project for GIS digitising in the user's name and returns CaseManageOper's
            // Status unchanged.
            CaseManageOper operInstance = new CaseManageOper();
            return operInstance.CommitProject(userId, pojNo);
        }
        #endregion

        #region 工程回退
        public Status GoBackNode(string pojNo)
        {
            // Sends the project back one workflow step.
            CaseManageOper operInstance = new CaseManageOper();
            return operInstance.GoBackNode(pojNo);
        }
        #endregion

        #region 修改工程节点至工程入库
        public Status WareHousingUpdateProcessNode(string pojNo)
        {
            // Moves the project to the warehousing node.
            CaseManageOper operInstance = new CaseManageOper();
            return operInstance.WareHousingUpdateProcessNode(pojNo);

        }
        #endregion

        #region 工程数据汇总
        public Results<ProjecStatis> ProjecStatis(string userId, string station, string gisGatherMan, string gisProjectStatus, string dateFrom, string dateTo)
        {
           // Project statistics come fully formed from the static ProjectStatisOper call, with no
           // repackaging here.
           return ProjectStatisOper.ProjecStatis(userId, station, gisGatherMan, gisProjectStatus, dateFrom, dateTo);
        }
        #endregion

        #region 根据页面配置获取案件总览数据（分页）(组长)
        /// <summary>
        /// Group-leader overview, the same shape as the other paged overviews with the
        /// belongbesiness filter added.
        /// </summary>
        public Results<CaseItemZL> GetCaseOverviewBoxWithPagingZL(string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName,
            string flowNodeName, string caseState, string userId, string belongbesiness)
        {
            Results<CaseItemZL> rs = new Results<CaseItemZL>();
            string statusCode = "0000";
            string errMsg = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int recordCount = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper operInstance = new CaseManageOper();

            // belongbesiness goes in after userId and before the report dates, as
            // CaseManageOper.GetCaseOverviewBoxWithPagingZL expects.
            rs.getMe = operInstance.GetCaseOverviewBoxWithPagingZL(intPageSize, intPageIndex, sortFields, direction,
                sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,
                dateTo, flowName, flowNodeName, caseState, userId, belongbesiness, reporDateFrom, reporDateTo,
                out recordCount, out statusCode, out errMsg);

            rs.totalRcdNum = recordCount;
            rs.currentPageIndex = intPageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }
        #endregion

        #region 保养统计分析数据
        /// <summary>
        /// Maintenance statistics use the simpler Model.Result envelope, which has data, errMsg and
        /// totalNum but no status code.
        /// </summary>
        public Model.Result<WXlist> GetMaintenanceList(string dateFrom, string dateTo, string companyName, string station)
        {
            Model.Result<WXlist> rs = new Model.Result<WXlist>();
            CaseManageOper operInstance = new CaseManageOper();
            string errMsg = "";
            int totalNum = 0;
            // The out order here is errMsg first and then the total, unlike the statusCode, errMsg
            // order in most other data calls.
            rs.data = operInstance.GetMaintenanceList(dateFrom, dateTo, companyName, station, out errMsg, out totalNum);
            rs.errMsg = errMsg;
            rs.totalNum = totalNum;
            return rs;
        }
        #endregion

        #region 事件上报总览（热力图）

        //导出方法
        public  List<string> GetEventOverviewWithPagingForHeat(string condition, string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation,
            string sysType, string type, string gjlength)
        {
            // Heat-map export: the paging strings go through unparsed and the result is a bare
            // list of strings with no status envelope.
            CaseManageOper operInstance = new CaseManageOper();

            return operInstance.GetEventOverviewWithPagingForHeat(condition,pageSize, pageIndex, sortFields, direction, userID, station,
                businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation,
                sysType, type, gjlength);
        }

        #endregion

        #region 同步直管用户数据
        /// <summary>
        /// Runs the user-data sync for one date and merges any exception and the sync's own text
        /// result into a single Status.
        /// </summary>
        public Status SyncZSUserData(string date)
        {
            string statusCode = "0000";
            string errMsg = "";
            Status rs = new Status();
            GISGatherOper operInstance = new GISGatherOper();

            // temp stays empty when the sync throws, which makes the combined message end with a
            // bare colon.
            string temp = "";
            try
            {
                // The out arguments are written through references, so anything the callee
                // assigned before a throw is kept, and statusCode otherwise keeps its preset
                // "0000".
                temp = operInstance.SyncZSUserData(date, out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                // The exception text is appended, not put in place of errMsg, so any message
                // already set through the out argument stays first.
                errMsg += ex.Message;
            }

            rs.statusCode = statusCode;
            // The message is always errMsg, a colon, then the sync result. With errMsg empty and
            // temp "12", the client sees ":12"; after an exception "timeout", it sees "timeout:".
            rs.errMsg = errMsg + ":" + temp;
            return rs;

        }
        #endregion

        #region 获取事件列表总览-1的里面的东西
        //和事件总览的接口一样
        public Results<DLEventItem> GetEventOverview(string condition, string pageSize, string pageIndex, string sortFields,
            string direction, string userID, string station, string businessType, string eventState, string eventName,
            string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation,
            string sysType, string type, string gjlength)
        {
            // Event overview, list 1: takes the same inputs as the heat-map export but returns
            // typed items with paging information.
            Results<DLEventItem> rs = new Results<DLEventItem>();
            string statusCode = "";
            string errMsg = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int recordCount = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            CaseManageOper operInstance = new CaseManageOper();

            rs.getMe = operInstance.GetEventOverview(condition, intPageSize, intPageIndex, sortFields, direction, userID, station,
                businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, type, gjlength,
                out recordCount, out statusCode, out errMsg);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            // The page index and count are reported only when size and index are positive and a
            // sort field is given; otherwise the list is returned alone.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                rs.currentPageIndex = intPageIndex;
                rs.totalRcdNum = recordCount;
            }
            return rs;
        }
        #endregion

        #region 废弃GIS任务
        /// <summary>
        /// Marks the GIS task for the project as no longer needed; the Status comes from
        /// GISGatherOper.
        /// </summary>
        public Status UpdateGISTaskToUnwanted(string pojNo) 
        {
            GISGatherOper operInstance = new GISGatherOper();
            return operInstance.UpdateGISTaskToUnwanted(pojNo);
        }
        #endregion

        #region 理票反馈列表
        /// <summary>
        /// The page size and index are ints here, so the WCF layer converts them before this method
        /// runs and nothing is parsed in the method.
        /// </summary>
        public Robot.ResultsEx<PatrolAndKeyPointFeedbackInfo> GetDeviceFeedbackInfoByPage(int pageSize, int pageIndex, string sortFields, string direction,
            string feedbackinfo, string gisName, string station, string reporter, string dateFrom, string dateTo)
        {
            // Uses the Robot.ResultsEx envelope, which has the same say, getMe, count and page
            // fields as Results.
            Robot.ResultsEx<PatrolAndKeyPointFeedbackInfo> rs = new Robot.ResultsEx<PatrolAndKeyPointFeedbackInfo>();
            string statusCode = "";
            string errMsg = "";
            int recordCount = 0;
            ReportOper operInstance = new ReportOper();
            List<PatrolAndKeyPointFeedbackInfo> routePatrolPointList = operInstance.GetDeviceFeedbackInfoListByPage(pageSize, pageIndex, sortFields, direction,
                feedbackinfo, gisName, station, reporter, dateFrom, dateTo, out recordCount, out statusCode,out errMsg);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            rs.totalRcdNum = recordCount;
            rs.getMe = routePatrolPointList;
            // The requested page index is echoed back as given, with no check against the returned
            // count.
            rs.currentPageIndex = pageIndex;
            return rs;

        }
        /// <summary>
        /// 理票反馈导出
        /// </summary>
        /// <param name="feedbackinfo"></param>
        /// <param name="layerName"></param>
        /// <param name="station"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Robot.ResultsEx<string> ExportDeviceFeedbackInfoByPage(string feedbackinfo, string layerName, string station, string reporter, string dateFrom, string dateTo)
        {
            // Feedback export: the data method returns one string, which becomes the only list
            // entry.
            Robot.ResultsEx<string> rs = new Robot.ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            ReportOper operInstance = new ReportOper();
            // The out parameters sit in the middle of this call, between layerName and station,
            // following ReportOper's signature.
            string value = operInstance.DeviceFeedbackInfoListByPageExportUrl(feedbackinfo, layerName, out statusCode, out errMsg, station, reporter, dateFrom, dateTo);
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            rs.getMe.Add(value);
            return rs;
        }
        #endregion

        #region 同步媒体站数据

        /// <summary>
        /// Runs the station-information sync and returns its Status directly.
        /// </summary>
        public Status SyncStationInfo()
        {
            OnTimeRequestOper operInstance = new OnTimeRequestOper();
            return operInstance.SyncStationInfo();

        }
        #endregion

        #region 同步设备实时数据
        /// <summary>
        /// Runs the real-time device-data sync and returns its Status directly.
        /// </summary>
        public Status SyncSensorData()
        {
            OnTimeRequestOper operInstance = new OnTimeRequestOper();
            return operInstance.SyncSensorData();

        }
        #endregion

        #region 获取收费数据导入对象名

        public Results<string> GetRevenueDataImporter()
        {


            // The importer list already comes in a Results<string> envelope, so it is returned
            // without change.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.GetRevenueDataImporter();

        }
        /// <summary>
        /// 获取收费数据导入历史
        /// </summary>
        /// <param name="man">操作人</param>
        /// <param name="startTime">操作开始时间（所有该时间范围内的导入记录）</param>
        /// <param name="endTime">操作结束时间（.......）</param>
        /// <returns></returns>
        public Results<string> GetRevenueDataImportHistroy(string man, string startTime, string endTime)
        {
            // The time range filters on when imports were recorded, not on the data period they
            // cover.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.GetRevenueDataImportHistroy(man, startTime, endTime);
        }
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="userID">操作者</param>
        /// <param name="fileName">文件名</param>
        /// <param name="startTime">数据时间开始</param>
        /// <param name="endTime">数据时间结束</param>
        /// <param name="notes">备注</param>
        /// <returns></returns>
        public Status AddImportRecord(string userID, string fileName, string startTime, string endTime, string notes)
        {
            // Records one import with its data period and notes; the Status comes from
            // DmaDataOper.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.AddImportRecord(userID, fileName, startTime, endTime, notes);

        }

        #endregion

        #region 获取供回水站点树或列表
        /// <summary>
        /// 获取供回水站点树
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public Results<CityServer.DMA2.SupportClasses.StationData> GetStationTree(string areaID, int diff, string stationType)
        {

            // diff and stationType arrive as typed values and go to DmaDataOper.GetStationTree
            // unchanged.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.GetStationTree(areaID, diff, stationType);


        }
        /// <summary>
        /// 获取供回水站点列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Results<CityServer.DMA2.SupportClasses.StationData> GetStationList(string pageSize, string pageIndex, string sortFields, string direction)
        {
            // Invalid paging text falls back to 0 before the station list query.
            int intPageSize = 0;
            int intPageIndex = 0;

            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);


            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.GetStationList(intPageSize, intPageIndex, sortFields, direction);
        }
        #endregion

        #region 获取两个片区实时流量
        /// <summary>
        /// areas is passed as one string; the outer dictionary key and inner names and values come
        /// from DmaDataOper.
        /// </summary>
        public Dictionary<string, Dictionary<string, double>> GetAreaNowFlow(string areas)
        {
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.GetAreaNowFlow(areas);
        }
        #endregion

        #region 总台声光报警统计
        public Results<AlarmForm> GetAlarmFormsInfo(string areaID, string dateFrom, string dateTo)
        {
            // Alarm statistics for an area between two dates, returned in the data layer's own
            // envelope.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.GetAlarmFormsInfo(areaID, dateFrom, dateTo);
        }
        #endregion

        #region 从工程库项目管理中获取已建项目并根据条件分组
        //获取严重级别   维修类型  施工状态   用户类型

        //获取施工项目
        public   List<ConstructItem> QueryConstructReport(string level, string buildStatus, string searchValue,
            string userOption, string userNum, string pipeOption, string pipeLength, string filterOffice)
        {
            // Construction-report query: every filter is passed as text and the list comes back
            // without a status envelope.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.QueryConstructReport(level, buildStatus, searchValue, userOption,
              userNum, pipeOption, pipeLength, filterOffice);
        }
        #endregion

        #region 日监测数据报表管理
        // 日监测数据报表管理--供气量查询
        public CityServer.DMA2.Model.Result<FlowDataModal> GetFlowDataList(string areaName, string startTime, string endTime)
        {
            // The DMA2 Result envelope uses list where Model.Result uses data, so the field name
            // depends on which envelope a method returns.
            DmaDataOper operInstance = new DmaDataOper();
            CityServer.DMA2.Model.Result<FlowDataModal> rs = new CityServer.DMA2.Model.Result<FlowDataModal>();
            string errMsg = "";
            int totalNum = 0;
            // Supply figures for the area and time range; errMsg and the count arrive through out
            // arguments in that order.
            rs.list = operInstance.GetFlowDataList(areaName, startTime, endTime, out errMsg, out totalNum);
            rs.errMsg = errMsg;
            rs.totalNum = totalNum;
            return rs;
        }
        //日监测数据报表管理--库存漏损查询
        public CityServer.DMA2.Model.Result<StockLeakageModal> GetStockLeakageList(string areaName, string startTime, string endTime)
        {
            // Stock-leakage rows for the area and range, packed the same way as the supply query.
            DmaDataOper operInstance = new DmaDataOper();
            CityServer.DMA2.Model.Result<StockLeakageModal> rs = new CityServer.DMA2.Model.Result<StockLeakageModal>();
            string errMsg = "";
            int totalNum = 0;
            rs.list = operInstance.GetStockLeakageList(areaName, startTime, endTime, out errMsg, out totalNum);
            rs.errMsg = errMsg;
            rs.totalNum = totalNum;
            return rs;
        }
        //日监测数据报表管理--漏损量查询
        public CityServer.DMA2.Model.Result<LDAndLLModal> GetLDAndLSL(string areaName, string startTime, string endTime)
        {
            // Leakage-volume rows, same packing as the supply query.
            DmaDataOper operInstance = new DmaDataOper();
            CityServer.DMA2.Model.Result<LDAndLLModal> rs = new CityServer.DMA2.Model.Result<LDAndLLModal>();
            string errMsg = "";
            int totalNum = 0;
            rs.list = operInstance.GetLDAndLSL(areaName, startTime, endTime, out errMsg, out totalNum);
            rs.errMsg = errMsg;
            rs.totalNum = totalNum;
            return rs;
        }
        //月平均漏损统计报表 
        public CityServer.DMA2.Model.Result<MonthlyAverageLeakageModal> GetMonthlyAverageLeakagList(string areaName, string onlyOneMonth)
        {
            DmaDataOper operInstance = new DmaDataOper();
            CityServer.DMA2.Model.Result<MonthlyAverageLeakageModal> rs = new CityServer.DMA2.Model.Result<MonthlyAverageLeakageModal>();
            string errMsg = "";
            // Left unassigned on purpose: the out argument must be set by
            // GetMonthlyAverageLeakagList before the value is read.
            int totalNum;
            rs.list = operInstance.GetMonthlyAverageLeakagList(areaName, onlyOneMonth, out errMsg, out totalNum);
            rs.errMsg = errMsg;
            rs.totalNum = totalNum;
            return rs;
        }
        //日监测数据报表管理--报警数据查询
        public Result2<AlarmDataModal> GetAlarmDataByArea(string areaName, string startTime, string endTime)
        {
            // Result2 carries alarm rows in data, unlike the DMA2 Result, which uses list.
            DmaDataOper operInstance = new DmaDataOper();
            Result2<AlarmDataModal> rs = new Result2<AlarmDataModal>();
            string errMsg = "";
            int totalNum = 0;
            // Alarm rows for the area and time range, with the message and count from the out
            // arguments.
            rs.data = operInstance.GetAlarmDataByArea(areaName, startTime, endTime, out errMsg, out totalNum);
            rs.errMsg = errMsg;
            rs.totalNum = totalNum;
            return rs;
        }
        #endregion

        #region 根据页面配置获取案件总览数据（分页）(维修中心)
        /// <summary>
        /// Repair-center overview, with the same parameters and argument order as the
        /// route-crossing overview but returning CaseItem rows.
        /// </summary>
        public Results<CaseItem> GetCaseOverviewBoxWithPagingWXZL(string pageSize, string pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName,
            string flowNodeName, string caseState, string userId, string type, string GJlength)
        {
            Results<CaseItem> rs = new Results<CaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int recordCount = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper operInstance = new CaseManageOper();

            // The report dates come after userId here too, matching
            // CaseManageOper.GetCaseOverviewBoxWithPagingWXZL.
            rs.getMe = operInstance.GetCaseOverviewBoxWithPagingWXZL(intPageSize, intPageIndex, sortFields, direction,
                sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,
                dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, type, GJlength,
                out recordCount, out statusCode, out errMsg);

            rs.totalRcdNum = recordCount;
            rs.currentPageIndex = intPageIndex;
            rs.say.statusCode = statusCode;
            rs.say.errMsg = errMsg;
            return rs;
        }

        /// <summary>
        /// POST form of the repair-center overview, decoding the body exactly as
        /// GetCaseOverviewBoxWithPagingPOST does.
        /// </summary>
        public Results<CaseItem> GetCaseOverviewBoxWithPagingWXZLPOST(System.IO.Stream stream)
        {
            using (var reader = new StreamReader(stream, System.Text.Encoding.Default))
            {
                NameValueCollection param = HttpUtility.ParseQueryString(reader.ReadToEnd());

                // Forwards by field name, so a field missing from the form reaches the GET method
                // as null.
                return GetCaseOverviewBoxWithPagingWXZL(param["pageSize"], param["pageIndex"], param["sortFields"], param["direction"],
             param["sysType"], param["eventType"], param["businessType"], param["operType"], param["station"], param["eventState"],
             param["eventInfo"], param["dateFrom"], param["dateTo"], param["reporDateFrom"], param["reporDateTo"], param["flowName"],
             param["flowNodeName"], param["caseState"], param["userId"], param["type"], param["GJlength"]);
            }
        }



       
        #endregion

        /// <summary>
        /// Reposts a fixed range of repair events to the workflow's 上报 node, one call per event,
        /// and flags each event whose post returns no error.
        /// </summary>
        public string UpdateErrorEvent()
        {

            // Loads every column of every event in the fixed number range; the query does not
            // filter on 是否删除, so rows flagged in an earlier run are loaded again.
            string sql = "select * FROM [维修_抢维修事件工单表] where 事件编号 >= 'QWX230029857' and 事件编号 <= 'QWX230029873'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            string str_errMsg = "";
            string str_Result = "";
            foreach (DataRow row in dt.Rows)
            {


                string pojNo = DBTool.ToString(row["工单编号"]);

                // Finds the handlers recorded for this case under activity 117 in LANDFLOWGLOB.
                DataTable dt_user = DataBaseHelper.ExecuteDataTable("select 承办人ID from LANDFLOWGLOB where 案件编号 = '" + SqlEscape(pojNo) + "'  and 活动ID= '117'");

                string str_user = "";
                foreach (DataRow r in dt_user.Rows)
                {
                    // Each handler becomes "117/" plus its id and a comma. Handlers 5 and 8 give
                    // "117/5,117/8,".
                    str_user += "117/" + DBTool.ToString(r["承办人ID"]) + ",";
                }
                // Removes the trailing comma, so "117/5,117/8," becomes "117/5,117/8"; with no
                // handlers the string stays empty.
                str_user = str_user.Trim(new char[] { ',' });
                FlowInfoPostParam param;
                List<TableValue> item;
                param = new FlowInfoPostParam();
                param.caseInfo = new CaseInfo();
                param.flowNodeMeta = new FlowNodeMeta();
                // The case header is fixed for every row: business code QWX, the repair work-order
                // table, and the 抢维修处理流程 flow at its 上报 node.
                param.caseInfo.BizCode = "QWX";
                param.caseInfo.EventMainTable = "维修_抢维修事件工单表";
                param.caseInfo.EventName = "抢维修处理";
                param.caseInfo.FlowName = "抢维修处理流程";
                param.caseInfo.IsCreate = 2;
                param.caseInfo.NodeName = "上报";
                param.caseInfo.Opinion = "";
                param.caseInfo.TableGroup = "";
                param.caseInfo.Undertakeman = str_user;
                // The reporting user is matched by display name in flow_users, so the name on the
                // event must equal a 名称 there for an id to be found.
                param.caseInfo.UserID = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 用户ID from flow_users where 名称 = '" + SqlEscape(DBTool.ToString(row["上报人名称"]))  + "'"));


                // Copies twelve named columns from the event row as field/value pairs for the
                // node's form data; each column must exist in the result set or the row indexer
                // throws.
                item = new List<TableValue>();
                item.Add(new TableValue("上报人名称", DBTool.ToString(row["上报人名称"])));
                item.Add(new TableValue("上报人部门", DBTool.ToString(row["上报人部门"])));
                item.Add(new TableValue("上报时间", DBTool.ToString(row["上报时间"])));
                item.Add(new TableValue("维修类型", DBTool.ToString(row["维修类型"])));
                item.Add(new TableValue("示范区", DBTool.ToString(row["示范区"])));
                item.Add(new TableValue("用户名称", DBTool.ToString(row["用户名称"])));
                item.Add(new TableValue("用户电话", DBTool.ToString(row["用户电话"])));
                item.Add(new TableValue("详细地址", DBTool.ToString(row["详细地址"])));
                item.Add(new TableValue("登记情况", DBTool.ToString(row["登记情况"])));
                item.Add(new TableValue("施工票图片", DBTool.ToString(row["施工票图片"])));
                item.Add(new TableValue("上报录音", DBTool.ToString(row["上报录音"])));
                item.Add(new TableValue("备注", DBTool.ToString(row["备注"])));

                param.flowNodeMeta.Values = item;
                FlowConfigOper flowConfigOper = new FlowConfigOper();
                // The out arguments are overwritten on every call, so an error from one row never
                // carries over to the next.
                flowConfigOper.PostFlowNodeData(param, out str_Result, out str_errMsg);


                // A blank error message counts as success; on failure the row is left unflagged
                // and the loop moves to the next event.
                if (string.IsNullOrWhiteSpace(str_errMsg))
                {

                    // Marks the original event as deleted by its event number once it has been
                    // reposted.
                    DataBaseHelper.ExecuteNonQuery("update 维修_抢维修事件工单表 set 是否删除 = '1' where 事件编号 = '" + SqlEscape(DBTool.ToString(row["事件编号"])) + "'");

                }

              
            }



            // Always returns an empty string; the outcome of each row shows only in the 是否删除
            // flags.
            return "";
        }

        #region 按照用户类型获取该建筑所属范围的用水量
        /// <summary>
        /// Sums this year's water use by customer type and groups it into residential and
        /// non-residential totals.
        /// </summary>
        public List<KeyValue> GetWaterUseByUserType()
        {
            List<KeyValue> list = new List<KeyValue>();



            // The query runs on the "usercharge" connection, not on the default one used elsewhere
            // in this class.
            string connStr = ConnectionStringManager.GetConnString("usercharge");

            // The usage table is chosen by the server's current year, so year Y reads
            // WaterUseInfoY, and a year without that table yields no rows.
            string tableName = "WaterUseInfo" + DateTime.Now.ToString("yyyy");
            string errMsg;
            // The left join keeps usage rows that have no matching meter, so their 用户类型 is null;
            // the grouped sums are then merged again in C#.
            DataTable dt =  DataBaseHelper.ExecuteDataTable(@"select sum(watervolume) 用水量,用户类型 from (select A.watervolume,B.用户类型 from 
            "+tableName+@" A left join WaterMeterInfo B on A.UserNo = B.用户号) T group by 用户类型",connStr,out errMsg);

            Dictionary<string, int> dic = new Dictionary<string,int>();
            foreach (DataRow row in dt.Rows)
            {
                // Any type other than exactly 居民 is folded into 非居民. Rows 居民 100, 商业 30 and 工业 20
                // give 居民 100 and 非居民 50.
                string type = DBTool.ToString(row["用户类型"]) == "居民" ? "居民" : "非居民";
                int temp = DBTool.ToInt(row["用水量"]);
                // The first amount for a bucket creates the key, and later amounts add to it,
                // because += on a missing key would throw.
                if (!dic.ContainsKey(type))
                {
                    dic[type]=temp;
                }
                else
                {
                    dic[type] += temp;
                }
            }

            // The result has at most two entries, and none when the query returned no rows; their
            // order follows dictionary enumeration, not a sort.
            foreach (var item in dic)
            {
                KeyValue temp = new KeyValue();
                temp.name = item.Key;
                temp.value = item.Value;
                list.Add(temp);
                
            }
            // The list holds only the combined buckets, never the raw per-type sums from the
            // query.
            return list;
        }
        #endregion


        #region 获取漏损数据
        /// <summary>
        /// Leakage rows for a time range and area; isDMA and onlyHasSon stay as text for
        /// DmaDataOper to interpret.
        /// </summary>
        public CityServer.DMA2.Model.Result<LeakageModal> GetLeakageList(string startTime, string endTime, string areaName, string isDMA, string onlyHasSon)
        {
            DmaDataOper operInstance = new DmaDataOper();
            CityServer.DMA2.Model.Result<LeakageModal> rs = new CityServer.DMA2.Model.Result<LeakageModal>();
            string errMsg = "";
            // Not set here; the out argument must be assigned by GetLeakageList before it is
            // copied.
            int totalNum;
            rs.list = operInstance.GetLeakageList(startTime, endTime, areaName, isDMA, onlyHasSon, out errMsg, out totalNum);
            rs.errMsg = errMsg;
            rs.totalNum = totalNum;
            return rs;
        }
        #endregion
       
        #region 年平均产销差
        /// <summary>
        /// Yearly average of the non-revenue difference, returned in DmaDataOper's own envelope.
        /// </summary>
        public Results<double> GetYearAveNrw(string area, string time)
        {
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.GetYearAveNrw(area, time);
        }
        #endregion

        #region 更新阀门开关状态
        /// <summary>
        /// Valve open/closed sync over a time window, with the Status taken straight from
        /// OnTimeRequestOper.
        /// </summary>
        public Status SyncUpdateValveState(string startTime, string endTime)
        {
            OnTimeRequestOper operInstance = new OnTimeRequestOper();
            return operInstance.SyncUpdateValveState(startTime, endTime);

        }
        #endregion

        #region 供销差产销差
        /// <summary>
        /// ResultWs uses list and totalNum like the DMA2 Result; the supply and sales rows and
        /// count come from DmaDataOper.
        /// </summary>
        public ResultWs<WaterSupplyAndSaleModal> GetWaterSupplyAndSaleList(string areaName, string startTime, string endTime)
        {
            DmaDataOper operInstance = new DmaDataOper();
            ResultWs<WaterSupplyAndSaleModal> rs = new  ResultWs<WaterSupplyAndSaleModal>();
            string errMsg = "";
            int totalNum = 0;
            rs.list = operInstance.GetWaterSupplyAndSaleList(areaName, startTime, endTime, out errMsg, out totalNum);
            rs.errMsg = errMsg;
            rs.totalNum = totalNum;
            return rs;
        }
        #endregion
        #region 同步报警历史数据
        public Status SyncSensorAlertHistory()
        {
            // Runs the sensor alert history sync and returns its Status directly.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.SyncSensorAlertHistory();
        }
        #endregion

        #region 爬取并插入声音和灯光报警数据
        /// <summary>
        /// Returns a raw Message, not a typed result, so the reply body is whatever Json.NET
        /// produces for the returned object.
        /// </summary>
        public Message SyncAlarmHisData(string day)
        {
            DmaDataOper operInstance = new DmaDataOper();
            object temp =  operInstance.SyncAlarmHisData(day);
            // Needs an active WCF web request, because WebOperationContext.Current is null outside
            // one and this line would then throw.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(temp), "application/json; charset=utf-8");
        }
        #endregion

        #region PC图《供销差》,和 '报警'界面 自动同步数据
        public Status UpdateDayHIS(string startTime, string endTime, bool isAll)
        {
            // isAll decides inside DmaDataOper whether the whole range or only part of it is
            // refreshed.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.UpdateDayHIS(startTime, endTime, isAll);

        }
        #endregion


        #region 按天刷新《日报》数据
        public Status InsertDayHIS(string day)
        {
            // Rebuilds the daily-report data for one day, given as a string, and returns
            // DmaDataOper's Status.
            DmaDataOper operInstance = new DmaDataOper();
            return operInstance.InsertDayHIS(day);
        }
        #endregion
        #endregion
    }

}
