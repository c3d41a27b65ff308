/*
 * Declares the mobile side's data access: a user's doing tasks and project list, state and
 * supervision reports by project and date range, meter hook projects and their customers' sign
 * reports, a project's extent geometry, and patrol events with heat map geometry.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_Model.MobileDataModel;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 220's MobileBussinessMgr (made by 224's DataAccess from 158's RalveNia.DAL.SoldeNex.MobileBussinessMgr).
    /// </summary>
    public interface IMobileBussinessMgr
    {
        List<MeterProjectCaseInfo> GetDonigTaskInfo(string UserID, string applyNo, string acceptNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg);
        List<TaskProjectBrief> GetDonigProjectList(string UserID, out int totalNum, out string statusCode, out string errMsg);
        bool ReportProjectState(ProjectState proState, out string errMsg);
        /// <summary>
        /// The total comes back as a string here and in GetJianGuanReportList, unlike the int
        /// totalNum of the task lists.
        /// </summary>
        List<ProjectState> GetProjectStateList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex, out string total, out string errorMsg);
        List<ProjectState> GetJianGuanReportList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex, out string total, out string errorMsg);
        List<HookProjectItem> GetWaterMeterHookProjectList(string UserID, out int totalNum, out string statusCode, out string errMsg);
        List<HookUserItem> GetHookUserList(string projectID);
        /// <summary>
        /// There are two overloads: this one takes each field as a string and returns bool, and the
        /// other takes a HookUserItem and returns a string.
        /// </summary>
        bool ReportHookSign(string projectId, string cid, string barcode, string Surveyor, string MeterReading, string URL, string IsSupplyWater);
        string ReportHookSign(HookUserItem hookItem);
        string GetProjectExtend(string projectId, out string statusCode, out string errMsg);
        bool ReportProjectExtend(string projectId, string geometryStr, out string statusCode, out string errMsg);
        /// <summary>
        /// pageSize and pageIndex are strings here.
        /// </summary>
        List<PatrolEventItem> GetPatrolEventList(string pageSize, string pageIndex, string startTime, string endTime, string reporterName, out int totalNum);
        List<HeatMapItem> GetHeatMapGeometryList(string startTime, string endTime, string reporterName, out int total);
    }
}
