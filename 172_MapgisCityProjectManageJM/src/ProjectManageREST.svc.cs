/*
 * Exposes the project-management REST operations: a ping, two paged event-box queries and a soft
 * delete of an event. The two queries parse their string paging arguments, hand every filter to a
 * new ProjectManageOper, and copy the returned rows, total count, page index and status into a
 * Results envelope. The delete runs one SQL update through DatabaseHelper.Instance and reports
 * "0000" on success or "1001" on failure. No state is shared between calls, since each method
 * builds its own objects.
 */
using System;
using Robot;
using Peldavia.MapGISCitySvr.CaseManage;
using Peldavia.MapGISCitySvr.Application;
using Peldavia.MapGISCitySvr.EngineBLL;
using MelveTec.WorkFlowModel.WorkflowHost;
using MelveTec.WorkFlowModel.Entity;
using Peldavia.MapGISCitySvr.CityOldYear;
using MelveTec.WorkFlowModel.Entity.Log;
using MelveTec.Work;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.SysInterface;
using Peldavia.AM4.Service;
using MapgisCity_EpidemicSituationReport;
using System.Starksoft.Net.Ftp;
using Peldavia.MapGISCitySvr.Common;
using Peldavia.Data;
using System.Data.SqlClient;
using MelveTec.Holiday;
using Peldavia.MapGISCitySvr.SqlServerEngine;
using Peldavia.MapGISCitySvr.SqlSEOper;
using Robot.General2000;
using Peldavia.MapGISCitySvr.Lawer;

namespace MapgisCity_ProjectManage_JM
{
    public class ProjectManageREST : IProjectManageREST
    {
        #region  服务测试

        /// <summary>
        /// 服务测试函数
        /// </summary>
        public string test()
        {
            // Returns a constant so a caller can check that the service answers without touching
            // the database.
            return "success";
        }
        #endregion

        #region 井盖需求

        #region 进行中事件箱
        /// <summary>
        /// Builds the in-progress event box for one user; userID and the other filters are passed
        /// through unchanged to ProjectManageOper.
        /// </summary>
        public CityServer.Lawer.Results<ProCaseItem> StardEventDoingBoxForJM(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string sysType, string businessType, string operType, string eventState,
            string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded)
        {
            CityServer.Lawer.Results<ProCaseItem> result = new CityServer.Lawer.Results<ProCaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int PageSize = 0;
            int PageIndex = 0;
            int RecordCount = 0;
            // TryParse leaves 0 when the text is null or not a number, so "abc" becomes page 0 and
            // is still passed on.
            int.TryParse(pageIndex, out PageIndex);
            int.TryParse(pageSize, out PageSize);
            ProjectManageOper manageOper = new ProjectManageOper();
            // The out arguments replace the "0000" and empty defaults, so the reported status is
            // always the one returned by the operation.
            result.getMe = manageOper.StardEventDoingBoxForJM(userID, PageSize, PageIndex, sortFields,
                 direction, sysType, businessType, operType, eventState, flowName, flowNodeName, eventInfo, dateFrom,
                dateTo, isReaded, out RecordCount, out statusCode, out errMsg);
            result.totalRcdNum = RecordCount;
            // Echoes the parsed page index back to the client, not a value returned by the
            // operation.
            result.currentPageIndex = PageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        #endregion

        #region 完成事件箱
        /// <summary>
        /// Serves the completed-event box the same way, but with event type and station filters and
        /// without a user.
        /// </summary>
        public CityServer.Lawer.Results<ProCaseItem> GetCaseOverviewBoxWithPagingForJM(string pageSize, string pageIndex, string sortFields, string direction, string sysType,
            string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo,
        string flowName, string flowNodeName)
        {
            CityServer.Lawer.Results<ProCaseItem> result = new CityServer.Lawer.Results<ProCaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int PageSize = 0;
            int PageIndex = 0;
            int RecordCount = 0;
            int.TryParse(pageIndex, out PageIndex);
            int.TryParse(pageSize, out PageSize);
            ProjectManageOper manageOper = new ProjectManageOper();
            result.getMe = manageOper.GetCaseOverviewBoxWithPagingForJM(PageSize, PageIndex, sortFields, direction, sysType, eventType, businessType,
               operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,
              out RecordCount, out statusCode, out errMsg);
            result.totalRcdNum = RecordCount;
            result.currentPageIndex = PageIndex;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion

        #region 删除事件，将标志位设置为true

        /// <param name="eventCode">事件编码 必填</param>
        public CityServer.Lawer.Status DeleteProjectItem(string eventCode, string caseNo)
        {
            string statusCode = "0000";
            string errMsg = "";
            string sql = "";
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            // Single quotes are doubled so the code stays inside the literal, turning O'Neil into
            // O''Neil; a null code becomes an empty string.
            sql = string.Format("update 工程信息管理事件表 set 是否删除 = 1 where 事件编号 = '{0}'", (eventCode ?? "").Replace("'", "''"));

            // The update runs before errMsg is read, so the check sees any error it set. An
            // unknown code updates zero rows and yields "1001" with "EX1001：" alone.
            if ((DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg) == 0)
                   || (!string.IsNullOrWhiteSpace(errMsg)))
            {
                result.statusCode = "1001";
                result.errMsg = "EX1001：" + errMsg;
                return result;
            }

            // Reached only when at least one row changed and errMsg is blank, so success reports
            // "0000".
            result.statusCode = statusCode;
            result.errMsg = errMsg;
            return result;
        }

        #endregion

        #endregion

    }
}
