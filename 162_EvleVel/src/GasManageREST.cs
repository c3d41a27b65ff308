/*
 * Exposes gas-management operations through the IGasManageREST contract. Most methods follow one
 * pattern: parse any paging strings to integers, create a fresh GasManageOper, call the operation
 * of the same purpose, and copy its error code and message into a Status or into the say part of a
 * Results<T> wrapper. List results go into getMe, and paged queries also fill currentPageIndex and
 * totalRcdNum. The class has no fields, so no state is shared between calls and the methods can be
 * called in any order. The vehicle methods use CarOper instead, and the sync and real-time methods
 * return the operation object's own result unchanged.
 */
using System.Collections.Generic;

// using CityServer.bllTypes; (no part declares it)
using Robot;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.NewPatrol;
using CityServer.DataTypes;
namespace EvleVel
{
    /// <summary>
    /// Has no constructor logic or fields, so every request works only on the objects it creates
    /// itself.
    /// </summary>
    public class GasManageREST : IGasManageREST
    {
        /// <summary>
        /// Returns a fixed string and calls no operation class, so a reply depends only on the
        /// service being reachable.
        /// </summary>
        public string test()
        {

            return "success";
        }

        /// <summary>
        /// 获取巡检仪上报信息列表
        /// </summary>
        public Results<GasInfoModel> GetGasReportListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userName, string userId, string department, string dateFrom, string dateTo)
        {
            // The same wrapper-building sequence repeats in most methods below: create the
            // wrapper, call GasManageOper with out parameters for the error code and message, then
            // copy those into say.
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            // The empty initial values are always replaced, because C# requires the called method
            // to assign every out argument before it returns normally. If the call throws, the
            // exception leaves this method and no wrapper is returned.
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            // int.TryParse writes 0 when parsing fails, so a null, empty, non-numeric or too-large
            // value such as "abc" or "99999999999" becomes page size 0 rather than raising an
            // error.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            GasManageOper oper = new GasManageOper();
            // The parsed integers, not the raw strings, go to the operation layer. totalCount
            // comes back as an out value and is used only inside the paging check below.
            List<GasInfoModel> items = oper.GetGasReportListWithPaging(iPageSize, iPageIndex, sortFields, direction, userName, userId, department, dateFrom, dateTo, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            // Page metadata is set only when both numbers are positive. For pageSize "20" and
            // pageIndex "3", currentPageIndex becomes 3 and totalRcdNum becomes totalCount. For
            // pageIndex "0" or "x", both fields keep whatever value the new Results object already
            // had.
            if (iPageSize > 0 && iPageIndex > 0)
            {
                resultInfos.currentPageIndex = iPageIndex;
                resultInfos.totalRcdNum = totalCount;
            }
            return resultInfos;

        }
        /// <summary>
        /// Returns volume report rows for a date range and department in one unpaged list, with no
        /// record total.
        /// </summary>
        public Results<GasVolumeModel> GetGasVolumeReportList( string dateFrom, string dateTo,string depart)
        {
            Results<GasVolumeModel> resultInfos = new Results<GasVolumeModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            // The operation's list goes straight into getMe without a local variable. The error
            // fields are copied afterwards, which is possible because the out arguments are
            // already assigned by the time the call returns.
            resultInfos.getMe = oper.GetGasVolumeReportListInfo( dateFrom, dateTo,depart, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            return resultInfos;

        }
        /// <summary>
        /// 获取巡检仪上报信息列表
        /// </summary>
        public Results<GasInfoModel> GetGasReportListNoPaging(string userName, string department, string dateFrom, string dateTo)
        {
            // The unpaged counterpart of GetGasReportListWithPaging. It takes only the name,
            // department and date filters, with no sort order or user id.
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;          
            GasManageOper oper = new GasManageOper();
            List<GasInfoModel> items = oper.GetGasReportListNoPaging(userName,department, dateFrom, dateTo, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;          
            // Without paging there is no positivity check, so the total reported by the operation
            // is copied on every call.
            resultInfos.totalRcdNum = totalCount;         
            return resultInfos;
        }
        /// <summary>
        /// Has the same shape as GetGasReportListNoPaging, but calls the day-level query of
        /// GasManageOper. The total is likewise copied without a condition.
        /// </summary>
        public Results<GasInfoModel> GetDayGasReportListWithNoPaging(string userName, string department, string dateFrom, string dateTo)
        {
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;          
            GasManageOper oper = new GasManageOper();
            List<GasInfoModel> items = oper.GetDayGasReportListWithNoPaging(userName, department, dateFrom, dateTo, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            resultInfos.totalRcdNum = totalCount;
            return resultInfos;
        }

        /// <summary>
        /// 巡检上报
        /// </summary>
        public Status ReportGasInfo(GasInfoModel item)
        {
            // Sends one inspection record to the operation layer as received. The caller learns
            // the outcome only through the code and message placed in the returned Status.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            // The integer result of the operation is not copied into the Status. Only errCode and
            // errMsg reach the caller.
            int ret = oper.ReportGasInfo(item,out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 上传燃气核减信息
        /// </summary>
        public Status ReportChangeGasInfo(string id,string changeGas,string Remark)
        {
            // The id and the change amount stay strings here. Any conversion or validation of
            // changeGas is left to GasManageOper.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.ReportChangeGasInfo(id, changeGas,Remark, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 巡检上报
        /// </summary>
        public Status ReportVerifyGasInfo(string id, string verifyGas, string verifyMan, string department, GasInfoModel model)
        {
            // Passes the verification values together with the full model to a single operation
            // call. Status is filled the same way as in ReportGasInfo.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.ReportVerifyGasInfo(id, verifyGas, verifyMan, department,model, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }




        /// <summary>
        /// 获取预测记录列表（带分页）
        /// </summary>
        public Results<GasInfoModel> GetGasPredictListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userName, string department, string dateFrom, string dateTo, string verifyState)
        {
            // Follows the same paging pattern as GetGasReportListWithPaging, with verifyState as
            // an extra filter passed through as a string.
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            GasManageOper oper = new GasManageOper();
            List<GasInfoModel> items = oper.GetGasPredictListWithPaging(iPageSize, iPageIndex, sortFields, direction, userName, department, dateFrom, dateTo, verifyState, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            // The same positivity rule as the report list applies. With a page size of 0
            // (unparsable or omitted), the page index and total are not written.
            if (iPageSize > 0 && iPageIndex > 0)
            {
                resultInfos.currentPageIndex = iPageIndex;
                resultInfos.totalRcdNum = totalCount;
            }
            return resultInfos;

        }

        /// <summary>
        /// 获取预测记录列表（不带分页）
        /// </summary>
        public Results<GasInfoModel> GetGasPredictListNoPaging(string userName, string department, string dateFrom, string dateTo, string verifyState)
        {
            // The unpaged prediction query takes the same filters as the paged version, apart from
            // paging and sort order.
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;  
            GasManageOper oper = new GasManageOper();
            List<GasInfoModel> items = oper.GetGasPredictListNoPaging(userName, department, dateFrom, dateTo,verifyState, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            // totalCount is received from the operation, but, unlike GetGasReportListNoPaging, it
            // is not copied into totalRcdNum. Callers get only the list and the error fields.
            resultInfos.getMe = items;
            return resultInfos;
        }

        /// <summary>
        /// 按日期筛选查询选择的预测信息
        /// </summary>
        public Results<GasInfoModel> GetWeekOrMonthPredictGasInfoNoPaging(string period, string userName, string department)
        {
            // period is forwarded as a string. How it selects a week or a month is decided inside
            // GasManageOper.
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            List<GasInfoModel> items = oper.GetWeekOrMonthPredictGasInfoNoPaging(period, userName, department, out errCode, out errMsg);
            // This method assigns getMe before the error fields. The order makes no difference,
            // because the call has already finished and both out values are set.
            resultInfos.getMe = items;
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            return resultInfos;
        }

        /// <summary>
        /// 按周预测方量
        /// </summary>
        public Status WeekPredictGasInfo(List<GasInfoModel> infos)
        {
            // The whole list of weekly predictions is handed over in one call. Whether the records
            // are stored together or one by one is up to GasManageOper.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.WeekPredictGasInfo(infos, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 按月预测方量
        /// </summary>
        public Status MonthPredictGasInfo(List<GasInfoModel> infos)
        {
            // Mirrors WeekPredictGasInfo, but calls the monthly prediction operation.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.MonthPredictGasInfo(infos, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;

        }

       /// <summary>
       /// 按日期筛选查询天预测的信息
       /// </summary>
        public Results<GasInfoModel> GetPredictGasInfoByDateSpan(string department,string dateFrom,string dateTo)
        {
            // Queries daily predictions by department and date range only, without user or
            // verification filters and without a record total.
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            List<GasInfoModel> items = oper.GetPredictGasInfoByDateSpan( department, dateFrom, dateTo, out errCode, out errMsg);
            resultInfos.getMe = items;
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;        
            return resultInfos;
        }


        /// <summary>
        /// Sends a batch of prediction records for verification. The Status carries the operation's
        /// error code and message.
        /// </summary>
        public Status VerifyPredictGasInfo(List<GasInfoModel> infos)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.VerifyPredictGasInfo(infos, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }



        /// <summary>
        /// 获取查询记录列表
        /// </summary>
        public Results<GasInfoModel> GetGasQueryListNoPaging(string department, string dateFrom, string dateTo)
        {
            // Department and date range go to the operation. The list and error fields are
            // returned, and no paging metadata is set.
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;
           
            GasManageOper oper = new GasManageOper();
            List<GasInfoModel> items = oper.GetGasQueryListNoPaging(department, dateFrom, dateTo, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            return resultInfos;
        }

        /// <summary>
        /// 获取查询记录列表
        /// </summary>
        public Results<GasInfoModel> GetTTGasQueryListNoPaging(string department, string dateFrom, string dateTo)
        {
            // Has the same structure and filters as GetGasQueryListNoPaging, but calls the
            // separate TT query operation.
            Results<GasInfoModel> resultInfos = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            List<GasInfoModel> items = oper.GetTTGasQueryListNoPaging(department, dateFrom, dateTo, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            return resultInfos;
        }

        /// <summary>
        /// 修改备注状态
        /// </summary>
        public Status EditRemark(string id,string remark)
        {
            // Forwards the record id and new remark text as strings, and reports the outcome
            // through Status.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.EditRemark(id, remark, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }


        #region 燃气安全检查通告
        /// <summary>
        /// 获取通告处置列表
        /// </summary>
        public Results<PublicMessageInfoModel> GetPublicMessageListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string department, string reporter, string info, string dateFrom, string dateTo, string departName)
        {
            // Uses the shared paging pattern for notice records, filtered by department, reporter,
            // info text and date range.
            Results<PublicMessageInfoModel> resultInfos = new Results<PublicMessageInfoModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            GasManageOper oper = new GasManageOper();
            // The filters are forwarded in the order the operation expects: department, reporter,
            // info, dateFrom, dateTo. Swapping any of them would filter on the wrong column
            // without a compile error, because all of them are strings.
            List<PublicMessageInfoModel> items = oper.GetPublicMessageListWithPaging(iPageSize, iPageIndex, sortFields, direction, department,reporter,info,dateFrom,dateTo, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            // The page index and total are set only for a positive size and index, as in the other
            // paged lists.
            if (iPageSize > 0 && iPageIndex > 0)
            {
                resultInfos.currentPageIndex = iPageIndex;
                resultInfos.totalRcdNum = totalCount;
            }
            return resultInfos;

        }

        /// <summary>
        /// 上报检查通知
        /// </summary>
        public Status ReportPublicMessage(PublicMessageInfoModel info)
        {
            // Forwards one notice model unchanged and wraps the operation's error code and message
            // in a Status.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.ReportPublicMessage(info, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        #endregion


        #region 燃气加气站月上报

        /// <summary>
        /// 获取加气站信息列表（带分页）
        /// </summary>
        public Results<GasStationModel> GetGasStationListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string company)
        {
            // Uses the shared paging pattern for gas station records, with company as the only
            // filter.
            Results<GasStationModel> resultInfos = new Results<GasStationModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            GasManageOper oper = new GasManageOper();
            // Sorting is expressed by the sortFields and direction strings, which are passed
            // through without any checking here.
            List<GasStationModel> items = oper.GetGasStationListWithPaging(iPageSize, iPageIndex, sortFields, direction, company, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            if (iPageSize > 0 && iPageIndex > 0)
            {
                resultInfos.currentPageIndex = iPageIndex;
                resultInfos.totalRcdNum = totalCount;
            }
            return resultInfos;

        }

        /// <summary>
        /// 添加加气站基本信息
        /// </summary>
        public Status AddGasStationInfo(GasStationModel Info)
        {
            // Adds a station record by handing the model to GasManageOper. Only the error fields
            // come back to the caller.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.AddGasStationInfo(Info, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 修改加气站基本信息
        /// </summary>
        public Status UpdateGasStationInfo(GasStationModel Info)
        {
            // Update counterpart of AddGasStationInfo, with the same Status handling.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.UpdateGasStationInfo(Info, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 根据ID删除一个指定的加气站基本信息
        /// </summary>
        public int DeleteGasStationInfo(int ID)
        {
            // Unlike the other write methods, this returns the operation's integer directly and
            // builds no Status. Callers must read the meaning of that integer from GasManageOper.
            GasManageOper oper = new GasManageOper();
            return oper.DeleteGasStationInfo(ID);
        }
        /// <summary>
        /// 导出加气站填报数据
        /// </summary>
        public Results<ExportGasModel> ExportGasStation(string dateFrom, string dateTo, string depart)
        {
            // Export rows come back typed as ExportGasModel in getMe, filtered by date range and
            // department.
            Results<ExportGasModel> resultInfos = new Results<ExportGasModel>();

            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            resultInfos.getMe = oper.ExportGasStation(dateFrom, dateTo,depart,out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            return resultInfos;
        }

        /// <summary>
        /// 查询方量
        /// </summary>
        public Results<GasVolumeModel> GetGasVolumeList(string dateFrom, string dateTo, string depart)
        {
            // Fills getMe directly from GetGasVolumeListInfo, filtered by date range and
            // department, with the usual error fields.
            Results<GasVolumeModel> resultInfos = new Results<GasVolumeModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            resultInfos.getMe = oper.GetGasVolumeListInfo(dateFrom, dateTo, depart, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            return resultInfos;
        }


        /// <summary>
        /// 导出方量分析
        /// </summary>
        public Results<string> ExportGasVolumeReportList(string dateFrom, string dateTo, string depart)
        {
            // The export result is a list of strings, and its content is produced entirely by
            // GasManageOper.ExportGasVolumeReportList.
            Results<string> resultInfos = new Results<string>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            resultInfos.getMe = oper.ExportGasVolumeReportList(dateFrom, dateTo, depart, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            return resultInfos;
        }

        #endregion

        #region 总量统计分析模块
        /// <summary>
        /// Returns the total-volume export for a date range and department as string results, with
        /// the operation's error code and message.
        /// </summary>
        public Results<string> ExportTotalGasVolume(string dateFrom, string dateTo, string depart)
        {
            Results<string> retMain = new Results<string>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            retMain.getMe = oper.ExportTotalGasVolume(dateFrom, dateTo, depart, out errCode, out errMsg);
            retMain.say.statusCode = errCode;
            retMain.say.errMsg = errMsg;
            return retMain;
        }
        /// <summary>
        /// Has the same shape as ExportTotalGasVolume, but calls ExportTGasVolume.
        /// </summary>
        public Results<string> ExportTGasVolume(string dateFrom, string dateTo, string depart)
        {
            Results<string> retMain = new Results<string>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            retMain.getMe = oper.ExportTGasVolume(dateFrom, dateTo, depart, out errCode, out errMsg);
            retMain.say.statusCode = errCode;
            retMain.say.errMsg = errMsg;
            return retMain;
        }
        #endregion

        #region 采气量录入修正

        /// <summary>
        /// 采气量修正列表
        /// </summary>
        public Results<GasCorrectModel> GetGasCorrectListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo)
        {
            // Uses the shared paging pattern for correction records, filtered only by date range.
            Results<GasCorrectModel> resultInfos = new Results<GasCorrectModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            GasManageOper oper = new GasManageOper();
            // totalCount comes back from the operation and is shown to callers only when both
            // paging values are positive.
            List<GasCorrectModel> items = oper.GetGasCorrectListWithPaging(iPageSize, iPageIndex, sortFields, direction, dateFrom, dateTo, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            if (iPageSize > 0 && iPageIndex > 0)
            {
                resultInfos.currentPageIndex = iPageIndex;
                resultInfos.totalRcdNum = totalCount;
            }
            return resultInfos;

        }


        /// <summary>
        /// Calls a static GasManageOper method, so no operation instance is created. The returned
        /// Status is new and its fields are not set here.
        /// </summary>
        public Status FixGasVal(string dateFrom, string dateTo)
        {
            Status status = new Status();
            // Nothing from the static call is captured. If it throws, the exception leaves this
            // method before the Status is returned.
            GasManageOper.FixGasVal(dateFrom, dateTo);
            return status;
        }

        /// <summary>
        /// 修改燃气量数据信息
        /// </summary>
        public Status CorrectGasValueInfo(GasCorrectModel Info)
        {
            // Hands one correction model to the operation layer and copies the error code and
            // message into Status.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.CorrectGasValueInfo(Info, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }
        #endregion

        #region 预测方量比较
        /// <summary>
        /// Fills getMe from GetGasPridictExamInfo, using department and date range as filters.
        /// </summary>
        public Results<GasInfoModel> GetGasPridictExam(string department, string dateFrom, string dateTo)
        {
            Results<GasInfoModel> retMain = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            retMain.getMe = oper.GetGasPridictExamInfo(department, dateFrom, dateTo, out errCode, out errMsg);
            retMain.say.statusCode = errCode;
            retMain.say.errMsg = errMsg;
            return retMain;
        }

        /// <summary>
        /// 按周来录入预测
        /// </summary>
        public Status WeekPredictGasExamInfo(List<GasInfoModel> infos)
        {
            // Sends a batch of weekly exam predictions in one call, as WeekPredictGasInfo does for
            // ordinary predictions.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.WeekPredictGasExamInfo(infos, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Lists exam prediction records for a department and date range, through
        /// GetGasPridictExamListInfo.
        /// </summary>
        public Results<GasInfoModel> GetGasPridictExamList(string department, string dateFrom, string dateTo)
        {
            Results<GasInfoModel> retMain = new Results<GasInfoModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            retMain.getMe = oper.GetGasPridictExamListInfo(department,dateFrom,dateTo,out errCode, out errMsg);
            retMain.say.statusCode = errCode;
            retMain.say.errMsg = errMsg;
            return retMain;

        }

        /// <summary>
        /// 按月来录入预测
        /// </summary>
        public Status MonthPredictGasExamInfo(List<GasInfoModel> infos)
        {
            // Monthly counterpart of WeekPredictGasExamInfo.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.MonthPredictGasExamInfo(infos, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion


        #region 燃气周报报送

        /// <summary>
        /// 获取燃气周报信息列表（带分页）
        /// </summary>
        public Results<WeekGasReportModel> GetWeekGasReportListWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string department, string dateFrom, string dateTo, string state)
        {
            // Uses the shared paging pattern for weekly reports. state is an extra string filter
            // alongside department and date range.
            Results<WeekGasReportModel> resultInfos = new Results<WeekGasReportModel>();
            string errCode = "";
            string errMsg = "";
            int totalCount = 0;

            int iPageSize = 0;
            int iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            GasManageOper oper = new GasManageOper();
            // As in the notice list, several adjacent string filters are forwarded by position, so
            // their order must match the operation's signature.
            List<WeekGasReportModel> items = oper.GetWeekGasReportListWithPaging(iPageSize, iPageIndex, sortFields, direction, department,dateFrom,dateTo,state, out totalCount, out errCode, out errMsg);
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            resultInfos.getMe = items;
            if (iPageSize > 0 && iPageIndex > 0)
            {
                resultInfos.currentPageIndex = iPageIndex;
                resultInfos.totalRcdNum = totalCount;
            }
            return resultInfos;

        }


        /// <summary>
        /// Deletes a weekly report by its string id and reports the outcome through Status.
        /// </summary>
        public Status DeleteWeekGasReport(string id)
        {
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.DeleteWeekGasReport(id, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 上报燃气周报数据信息
        /// </summary>
        public Status ReportWeekGasData(string department,string dateFrom,string dateTo,string userId, List<WeekGasReportDataModel> items)
        {
            // Sends the report header values (department, date range, user id) together with the
            // data rows in one call. Splitting them into separate records is left to
            // GasManageOper.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.ReportWeekGasData(department, dateFrom, dateTo, userId,items,out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

         /// <summary>
        ///编辑燃气周报数据信息
        /// </summary>
        public Status EditWeekGasData(List<WeekGasReportDataModel> items)
        {
            // Sends only the edited rows. There is no report id here, so any link to the parent
            // report must be carried inside each WeekGasReportDataModel.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.EditWeekGasData( items, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 根据id查询燃气周报表,以及预测方量用于生成修改页面
        /// </summary>
        public Results<WeekGasReportDetailModel> QueryWeekGasData(string id)
        {
            // The operation returns a single detail object, which is wrapped in a one-element list
            // to fit the Results<T> shape.
            Results<WeekGasReportDetailModel> resultInfos = new Results<WeekGasReportDetailModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            WeekGasReportDetailModel detailInfos = oper.QueryWeekGasData(id, out errCode, out errMsg);
            List<WeekGasReportDetailModel> items = new List<WeekGasReportDetailModel>();
            // List.Add accepts null, so if the operation returns null, the caller still receives a
            // list of length one whose only item is null.
            items.Add(detailInfos);
            resultInfos.getMe =  items;
            resultInfos.say.statusCode = errCode;
            resultInfos.say.errMsg = errMsg;
            return resultInfos;
        }

        /// <summary>
        /// 编辑燃气周报状态
        /// </summary>
        public Status EditWeekGasState(string id,string state,string userID)
        {
            // Changes a weekly report's state and records the user id, passing all three values as
            // strings.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.EditWeekGasState(id, state, userID,out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }


        /// <summary>
        /// The export operation takes only the id and has no out parameters.
        /// </summary>
        public Results<string> ExportWeekReport(string id)
        {
            Results<string> retMain = new Results<string>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            // Because nothing assigns errCode or errMsg, the returned say fields always carry the
            // empty strings set above, whatever the export produced.
            retMain.getMe = oper.ExportWeekReport(id);
            retMain.say.statusCode = errCode;
            retMain.say.errMsg = errMsg;
            return retMain;
        }

        #endregion



        #region 燃气月报检查单报送
        /// <summary>
        /// 查询月检查单表
        /// </summary>
        public Results<WeekGasCheckBillModel> GetCheckBill(string id, string depart)
        {
            // Gets one monthly check bill identified by id and department, then wraps it in a list
            // for the Results<T> shape.
            Results<WeekGasCheckBillModel> retMain = new Results<WeekGasCheckBillModel>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            WeekGasCheckBillModel item = oper.GetCheckBill(id, depart, out errCode, out errMsg);
            List<WeekGasCheckBillModel> items = new List<WeekGasCheckBillModel>();
            // As in QueryWeekGasData, a null result from the operation still produces a
            // one-element list.
            items.Add(item);
            retMain.getMe = items;
            retMain.say.statusCode = errCode;
            retMain.say.errMsg = errMsg;
            return retMain;
        }

        /// <summary>
        /// 添加月检查单表
        /// </summary>
        public Status AddCheckBill(string id, string depart, WeekGasCheckBillModel items)
        {
            // Creates a check bill for the given id and department from the supplied model,
            // returning the error fields as Status.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.AddCheckBill(id, depart, items, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }


        /// <summary>
        /// 删除月检查单表
        /// </summary>
        public Status DelCheckBill(string id, string depart)
        {
            // Deletes the check bill that matches both id and department.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.DelCheckBill(id, depart,out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 更新月检查单表状态
        /// </summary>
        public Status UpdateCheckBillState(string id, string depart,string state)
        {
            // Updates only the state of the bill matched by id and department. The state value is
            // passed through as a string.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.UpdateCheckBillState(id,depart,state, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 更新月检查单表
        /// </summary>
        public Status UpdateCheckBill(string id, string depart, WeekGasCheckBillModel item)
        {
            // Replaces the bill's content for the given id and department with the supplied model.
            Status status = new Status();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            int ret = oper.UpdateCheckBill(id, depart, item, out errCode, out errMsg);
            status.statusCode = errCode;
            status.errMsg = errMsg;

            return status;
        }

        /// <summary>
        /// 工作单导出
        /// </summary>
        public Results<string> ExportCheckBill(string id,string depart)
        {
            // Like ExportWeekReport, this calls an operation with no out parameters, so the say
            // fields always stay empty strings.
            Results<string> retMain = new Results<string>();
            string errCode = "";
            string errMsg = "";
            GasManageOper oper = new GasManageOper();
            retMain.getMe = oper.ExportCheckBill(id,depart);
            retMain.say.statusCode = errCode;
            retMain.say.errMsg = errMsg;
            return retMain;
        }
        #endregion



        #region 加油站对接

        /// <summary>
        /// 带文档库区信息
        /// </summary>
        public Status SyncStationInfo()
        {
            // Returns the Status built by GasManageOper.SyncStationInfo as it is. This method adds
            // no error fields of its own.
            GasManageOper oper = new GasManageOper();
            return oper.SyncStationInfo();
        }

        /// <summary>
        /// 带文档流量计信息
        /// </summary>
        public Status SyncSensorInfo()
        {
            // Passes through the Status from the sensor information sync without changing it.
            GasManageOper oper = new GasManageOper();
            return oper.SyncSensorInfo();
        }

        /// <summary>
        /// 重时间读流量计
        /// </summary>
        public Status SyncSensorRealTime()
        {
            // Passes through the Status from the real-time sensor sync without changing it.
            GasManageOper oper = new GasManageOper();
            return oper.SyncSensorRealTime();
        }

        /// <summary>
        /// 取巡检车辆信息
        /// </summary>
        public CarInfoResult GetAllPatrolCarInfo()
        {
            // Uses CarOper rather than GasManageOper, and returns its CarInfoResult unchanged.
            EvleVel.Code.DAL.CarOper oper = new EvleVel.Code.DAL.CarOper();
            return oper.GetAllPatrolCarInfo();
        }

        /// <summary>
        /// 取巡检车辆历史轨迹
        /// </summary>
        public CarHistoryResult GetSingleCarTrace(string code, string startTime, string endTime)
        {
            // Forwards the vehicle code and the time bounds as strings. Parsing and checking the
            // time range is left to CarOper.
            EvleVel.Code.DAL.CarOper oper = new EvleVel.Code.DAL.CarOper();
            return oper.GetSingleCarTrace(code, startTime, endTime);
        }


        /// <summary>
        /// Returns the operation's Results&lt;string&gt; directly, so the error fields are whatever
        /// GasManageOper put there.
        /// </summary>
        public Results<string> GetSensorRealTimeData()
        {
            GasManageOper oper = new GasManageOper();
            return oper.GetSensorRealTimeData();
        }

        /// <summary>
        /// Passes through the station data result unchanged.
        /// </summary>
        public Results<string> GetStationDatas()
        {
            GasManageOper oper = new GasManageOper();
            return oper.GetStationDatas();
        }

        /// <summary>
        /// 获取每个站点实时数据,用于调用单位 连调接口
        /// </summary>
        /// <param name="stationID">站点编码，站点的唯一标识符(如果单站点查询选择，多站点以,分隔),目前只能一个站点查询</param>
        /// <param name="sensorIDs">
        ///     查询内容,如果是空，则查询全部，否则以以,分隔，
        ///     1：日时间
        ///     2：日气量
        ///     3：日热量
        ///     4：日气压
        ///     5：日温度
        /// </param>
        public RealTimeScadaData GetRealTimeScadaAllForCompany(string stationID, string sensorIDs)
        {
            // Forwards stationID and sensorIDs unchanged. The parsing of the comma-separated lists
            // described above happens in GasManageOper.
            GasManageOper oper = new GasManageOper();
            return oper.GetRealTimeScadaAllForCompany(stationID, sensorIDs);
        }

        /// <summary>
        /// 实时获取站点信息用于单位连调
        /// </summary>
        public Results<string> GetStationDataOfCompany()
        {
            // Passes through the company-facing station data result from the operation layer
            // unchanged.
            GasManageOper oper = new GasManageOper();
            return oper.GetStationDataOfCompany();
        }

        #endregion

        #region 养老中心需求

        /// <summary>
        /// 让缓存内数据重取,不会存数据库,只会创建缓存
        /// </summary>
        /// <param name="day">null为当天,{StationID:onlyDB}</param>
        public Status SyncQLDayTotalCache(string day)
        {
            // Forwards the day argument as received, including null, and returns the operation's
            // Status unchanged.
            GasManageOper oper = new GasManageOper();
            return oper.SyncQLDayTotalCache(day);
        }

        /// <summary>
        /// 将天内数据重新读一遍存起来
        /// </summary>
        public Status SyncQLDayCache(string day)
        {
            // Has the same pass-through shape as SyncQLDayTotalCache, but calls the per-day reload
            // operation.
            GasManageOper oper = new GasManageOper();
            return oper.SyncQLDayCache(day);
        }

        #endregion
    }
}
