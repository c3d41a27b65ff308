/*
 * Implements IREST as a thin layer over CaseManageOper. Each method creates a new CaseManageOper,
 * forwards its arguments, then copies the returned data and the errMsg and statusCode out values
 * into a Results envelope or a Status. Paged queries receive page size and index as strings and
 * parse them with int.TryParse. They fill currentPageIndex and totalRcdNum only when both numbers
 * are positive. No state is kept between calls, and no method here acts on statusCode; callers
 * read it from the response.
 */
using System.Linq;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using CityServer.Lawer;
namespace CityServer.Maintenance.DALRERO
{
    public class REST : IREST
    {
        //测试接口
        public string test()
        {
            string error = "";
            // Runs a one-row query against FLOW_USERS to exercise the database link.
            string re = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out error));
            // A non-empty error is returned in place of the value, so the same string carries
            // either the first 名称 or the error text.
            if (error != "") return error;
            return re;
        }
        //获取节点信息
        public Results<string> getActiveAndUserID(string flowName, string nodeName, string userName)
        {
            string errMsg = "";
            string statusCode = "";
            Results<string> results = new Results<string>();
            CaseManageOper caseOper = new CaseManageOper();
            // getMe holds whatever list CaseManageOper returns for this flow, node and user, with
            // no further checks here.
            results.getMe = caseOper.getActiveAndUserID(flowName, nodeName, userName, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }
        /// <summary>
        ///获取事件记录数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction">倒序DESC</param>
        /// <param name="flowName"></param>
        /// <param name="projectNo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<LogSuperModel> getLogSuperviseInfo(string pageSize, string pageIndex, string sortFields, string direction, string flowName, string projectNo, string dateFrom, string dateTo, string logSuper, string logInfo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<LogSuperModel> results = new Results<LogSuperModel>();
            int rowCount = 0;
            int pSize = 0;
            int pIndex = 0;
            // A value that is not a whole number parses to 0: pageIndex "abc" gives 0, which later
            // turns the paging data off.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            CaseManageOper caseOper = new CaseManageOper();
            // rowCount comes back as an out value and is exposed below only when paging applies.
            results.getMe = caseOper.getLogSuperviseInfo(pSize, pIndex, sortFields, direction, flowName, projectNo, dateFrom, dateTo, logSuper, logInfo,
                out rowCount, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            // Size 20 and index 2 report page 2 plus the total row count. A size or index of 0 or
            // less leaves both fields unset.
            if (pSize > 0 && pIndex > 0)
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = rowCount;
            }
            return results;
        }
        /// <summary>
        ///获取质量控制数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction">倒序DESC</param>
        /// <param name="flowName"></param>
        /// <param name="projectNo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<GualityControlModel> getGualityControlInfo(string pageSize, string pageIndex, string sortFields, string direction, string flowName, string projectNo, string dateFrom, string dateTo, string logInfo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<GualityControlModel> results = new Results<GualityControlModel>();
            int rowCount = 0;
            int pSize = 0;
            int pIndex = 0;
            // Takes no logSuper filter, unlike the event log query; the remaining filters are
            // forwarded in the same positions.
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            CaseManageOper caseOper = new CaseManageOper();
            results.getMe = caseOper.getGualityControlInfo(pSize, pIndex, sortFields, direction, flowName, projectNo, dateFrom, dateTo, logInfo,
                out rowCount, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            // When paging is off, the list comes back with no page index or total.
            if (pSize > 0 && pIndex > 0)
            { 
            results.currentPageIndex = pIndex;
            results.totalRcdNum = rowCount;
            }
            return results;
        }

        /// <summary>
        /// 删除质量监管
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Results<string> deleteQualityInfo(string ID)
        {
            string errMsg = "";
            string statusCode = "";
            Results<string> results = new Results<string>();
            CaseManageOper caseOper = new CaseManageOper();
            // The single string from deleteQualityInfo is added to getMe as one element rather
            // than assigned as a list.
            results.getMe.Add(caseOper.deleteQualityInfo(ID, out errMsg, out statusCode));
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 交费缴费-获取缴费信心
        /// </summary>
        /// <param name="userCode"></param>
        /// <returns></returns>
        public Results<UserInfo> getUserInfoByUserCode(string userCode)
        {
            string errMsg = "";
            string statusCode = "";
            Results<UserInfo> results = new Results<UserInfo>();
            CaseManageOper caseOper = new CaseManageOper();
            // The user code is forwarded unchanged; getMe carries the UserInfo list that
            // CaseManageOper returns.
            results.getMe = caseOper.getUserInfoByUserCode(userCode, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 更改首页公告是否失效
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public Status updateNoticeState(int id, int state)
        {
            Status results = new Status();
            string errMsg = "";
            string statusCode = "";
            CaseManageOper caseOper = new CaseManageOper();
            // Returns a bare Status with no data list. The out arguments here go statusCode first
            // and errMsg second, the reverse of the query methods.
            caseOper.updateNoticeState(id, state, out statusCode, out errMsg);
            results.statusCode = statusCode;
            results.errMsg = errMsg;
            return results;
        }
   
        /// <summary>
        /// 设施查询-用户搭表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<MeterHookModel> getMeterHookInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string ProjectType, string MeterUser, string ConnectUser, string MeterSize, string MeterInfo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<MeterHookModel> results = new Results<MeterHookModel>();
            int rowCount = 0;
            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            CaseManageOper caseOper = new CaseManageOper();
            // Eleven arguments are forwarded by position, so their order must match
            // CaseManageOper.getMeterHookInfo exactly; swapping two strings would still compile.
            results.getMe = caseOper.getMeterHookInfo(pSize, pIndex, sortFields, direction, dateFrom, dateTo, ProjectType, MeterUser, ConnectUser, MeterSize, MeterInfo,
                out rowCount, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            if (pSize > 0 && pIndex > 0)
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = rowCount;
            }
            return results;
        }
        /// <summary>
        /// 设施查询-用户设施
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userInfo"></param>
        /// <param name="isHook"></param>
        /// <returns></returns>
        public Results<MeterUserModel> getMeterHookUserInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string userInfo, string isHook)
        {
            string errMsg = "";
            string statusCode = "";
            Results<MeterUserModel> results = new Results<MeterUserModel>();
            int rowCount = 0;
            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            CaseManageOper caseOper = new CaseManageOper();
            // isHook is forwarded as text without being parsed here.
            results.getMe = caseOper.getMeterHookUserInfo(pSize, pIndex, sortFields, direction, dateFrom, dateTo, userInfo, isHook, 
                out rowCount, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            if (pSize > 0 && pIndex > 0)
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = rowCount;
            }
            return results;
        }
        /// <summary>
        /// 用户设施
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userMeterInfo"></param>
        /// <returns></returns>
        public Results<MeterUserModel> getUserMeterInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string caseNo, string userMeterInfo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<MeterUserModel> results = new Results<MeterUserModel>();
            int rowCount = 0;
            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            CaseManageOper caseOper = new CaseManageOper();
            // caseNo and userMeterInfo are passed through unchanged alongside the date and sort
            // settings.
            results.getMe = caseOper.getUserMeterInfo(pSize, pIndex, sortFields, direction, dateFrom, dateTo,caseNo, userMeterInfo,
                out rowCount, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            if (pSize > 0 && pIndex > 0)
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = rowCount;
            }
            return results;
        }
        /// <summary>
        /// 导入用户表
        /// </summary>
        /// <param name="caseno"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Results<string> ImportUserInfo(string caseno, string filePath)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            CaseManageOper caseOper = new CaseManageOper();
            // Only the order number and file path are passed, and this method does not open the
            // file itself. statusCode precedes errMsg in this call.
            results.getMe = caseOper.ImportUserInfo(caseno, filePath, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        /// <summary>
        /// 退表中的水表查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public Results<MeterUserModel> getBackUserMeterInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string caseNo, string userMeterInfo)
        {
            string errMsg = "";
            string statusCode = "";
            Results<MeterUserModel> results = new Results<MeterUserModel>();
            int rowCount = 0;
            int pSize = 0;
            int pIndex = 0;
            int.TryParse(pageSize, out pSize);
            int.TryParse(pageIndex, out pIndex);
            CaseManageOper caseOper = new CaseManageOper();
            // Takes the same arguments as getUserMeterInfo and differs only in the CaseManageOper
            // method it calls.
            results.getMe = caseOper.getBackUserMeterInfo (pSize, pIndex, sortFields, direction, dateFrom, dateTo, caseNo, userMeterInfo,
                out rowCount, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            if (pSize > 0 && pIndex > 0)
            {
                results.currentPageIndex = pIndex;
                results.totalRcdNum = rowCount;
            }
            return results;
        }
        /// <summary>
        /// 退表
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Results<string> BackUserMeter(string ID)
        {
            Results<string> results = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            CaseManageOper caseOper = new CaseManageOper();
            // ID is forwarded as the raw string; statusCode precedes errMsg in this call as well.
            results.getMe = caseOper.BackUserMeter(ID, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        } 
    }
}
