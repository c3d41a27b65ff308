/*
 * Declares project data access: base info, its stages (early, start, first and last acceptance),
 * change records, geometry, supervisor month reports and electronic attendance. Paged reads come
 * in two styles. Some pair with a separate count method: getBaseInfosWithPagging with
 * getBaseInfosNum, GetProjectChangeInfo with GetProjectChangeCount, GetSupervisorMonthReportInfos
 * with GetSupervisorMonthReportInfoNum, and GetAllProjects with GetQueryProjectsCount. Others
 * return the total through an out totalNum in the same call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's Project calls (made by DataAccess from the DatabaseDAL class Project).
    /// </summary>
    public interface IProject
    {
        int addProjectAttachment(ProjectAttachment info);
        int BaseInfoCount(ProjectBaseInfo info, string filterFields, string filterValues);
        int DeleteBaseInfo(string id);
        /// <summary>
        /// DeleteOneProject goes by case number, while DeleteProjectRecords packs several ids into
        /// one string rather than taking a list.
        /// </summary>
        int DeleteOneProject(string caseNum);
        int DeleteProjectRecords(string idArray);
        int DeleteSupervisorMonthReportInfo(int id);
        Rnt ElectronicAttendanceDelete(int id);
        /// <summary>
        /// totalNum is an out parameter, so an implementation must assign it on every return path,
        /// and a caller gets one page plus the full count from a single call.
        /// </summary>
        List<ElectronicAttendance> ElectronicAttendanceQuery(string projectNum, string projectName, string userEA, string startDate, string endDate, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum);
        List<ProjectBaseAllQuery> GetAllProjects(string activename, string projectnum, string projectname, string year, string month, string date, int pageSize, int pageIndex, string sortFields, string direction);
        List<ProjectBaseAllQuery> GetAllProjectsNew(string activeName, string projectNum, string projectName, string sponsorTime, string projectState, string projectType, string isinbag, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum);
        /// <summary>
        /// The two-argument overload also takes oldProjectNum; a call with one string binds to the
        /// first overload.
        /// </summary>
        ProjectBaseInfo getBaseInfoByProjectNum(string projectNum);
        ProjectBaseInfo getBaseInfoByProjectNum(string projectNum, string oldProjectNum);
        /// <summary>
        /// Default values on interface members are bound where a call is compiled against the
        /// interface type. A caller using IProject therefore gets these defaults whatever the
        /// implementing class declares, and changing them here changes every such call site once it
        /// is recompiled.
        /// </summary>
        int getBaseInfosNum(string where = "");
        /// <summary>
        /// Every text argument defaults to an empty string and flag defaults to 0; where is passed
        /// as text that the caller builds.
        /// </summary>
        List<ProjectBaseInfo> getBaseInfosWithPagging(int pageSize, int pageIndex, string orderFields = "", string direction = "", string where = "", int flag = 0);
        List<ProjectBaseInfo> getFlowDoneProjectWithPaggingNew(string userid, int pageSize, int pageIndex, string sortFields, string direction, string projectName, string projectNum, out int totalNum);
        List<MobileProjectGeometry> GetMobileProjectGeometry(string userid, string type);
        List<ProjectConstructInfo> GetPatrolProjectDoingBox(string type, string userid, string projectName, string projectNum);
        List<ProjectBaseInfo> getProjectBaseInfoForPaginator(int pageSize, int pageIndex, string sortFields, string direction, string where);
        int GetProjectChangeCount(string projectNum);
        List<ProjectChangeInfo> GetProjectChangeInfo(string projectNum, int pageSize, int pageIndex, string sortFields, string direction, string where = "");
        ProjectEarlyInfo getProjectEarlyInfo(string projectNum);
        ProjectFirstAcceptanceInfo getProjectFirstAcceptanceInfo(string projectNum);
        List<CaseFlowInfo> getProjectFlowInfo(string caseNum);
        List<ProjectGeometry> getProjectGeometry(string ids);
        List<ProjectInfo> getProjectInfoForPaginator(int pageSize, int pageIndex, string sortFields, string direction, string where);
        ProjectLastAcceptanceInfo getProjectLastAcceptanceInfo(string projectNum);
        ProjectStartInfo getProjectStartInfo(string projectNum);
        int GetQueryProjectsCount(string activename, string projectnum, string projectname, string year, string month, string date);
        int GetSupervisorMonthReportInfoNum(string where);
        List<SupervisorMonthReportInfo> GetSupervisorMonthReportInfos(int pageSize, int pageIndex, string sortFields, string direction, string where);
        /// <summary>
        /// The result is a bare float array, so its length and the meaning of each slot are fixed
        /// only between the implementation and its callers.
        /// </summary>
        float[] getTotalChange(string projectNum);
        string GetUnderTakeNodesByUserID(string caseNum, string userid);
        List<String> GetUserListEA();
        /// <summary>
        /// filterFields defaults to "id", the only non-empty default in this interface.
        /// </summary>
        int InsertBaseInfo(ProjectBaseInfo projectBaseinfo, string filterFields = "id");
        Rnt InsertElectronicAttendance(ElectronicAttendance info);
        int InsertProjectChangeInfo(ProjectChangeInfo info);
        int insertProjectConsInfo(ProjectConsInfo info);
        int InsertProjectEarlyInfo(ProjectEarlyInfo info);
        int insertProjectFirstAcceptanceInfo(ProjectFirstAcceptanceInfo info);
        int insertProjectGeometry(ProjectGeometry info);
        int insertProjectLastAcceptanceInfo(ProjectLastAcceptanceInfo info);
        int insertProjectStartInfo(ProjectStartInfo info);
        int InsertSupervisorMonthReportInfo(SupervisorMonthReportInfo info);
        int UpdateBaseInfo(string id, ProjectBaseInfo info);
        int UpdateProjectEarlyInfo(ProjectEarlyInfo info);
        int UpdateProjectStartInfo(ProjectStartInfo info);
        int UpdateSupervisorMonthReportInfo(SupervisorMonthReportInfo info);
        int SetProjectState(string state, string caseNum);
        int DeleteChangeInfo(string id);
        List<ConstructionUser> getDesignChartOwners();
        int insertProjectFirstAcceptanceReportInfo(ProjectFirstAcceptanceReportInfo info);
        ProjectFirstAcceptanceReportInfo getProjectFirstAcceptanceReportInfo(string projectNum);
        int updatetProjectGeometry(ProjectGeometry info);
        List<ProjectGeometryEx> getProjectGeometryEx(string ids);
        List<ProjectAndEAInfo> GetEAProjectDoingBox(string type, string userid);
        List<ProjectBaseAllQuery> GetAllProjectInfoQuery(string activeName, string projectNum, string projectName, string projectState, string projectType, string fromDate, string toDate, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum);
    }
}
