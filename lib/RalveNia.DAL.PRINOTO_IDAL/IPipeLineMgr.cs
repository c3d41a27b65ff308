/*
 * Declares pipeline project data access: record an approval for a user, create a project number
 * for a project type, and list a user's doing and done pipeline cases by name and number. The
 * lists are paged with pageSize before pageIndex, and the total, status and message come back
 * through out parameters.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_Model.PipeLine;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 157's PipeLineMgr (made by 224's DataAccess from RalveNia.DAL.SoldeNex.PipeLineMgr).
    /// </summary>
    public interface IPipeLineMgr
    {
        int InsertPipeProjectApprovalInfo(PipeProjectApproval ppa, string userID, out string statusCode, out string errMsg);
        string CreatePipeLineProjectNumber(string projectType, out string statusCode, out string errMsg);
        List<PipeLineProjectCaseInfo> GetDonigPipeLineCaseInfo(string userID, string projectName, string projectNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg);
        List<PipeLineProjectCaseInfo> GetDonePipeLineCaseInfo(string userID, string projectName, string projectNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg);
    }
}
