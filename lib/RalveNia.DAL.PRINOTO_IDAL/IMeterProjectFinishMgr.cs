using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 220's MeterFinishMgr (made by 224's DataAccess from RalveNia.DAL.SoldeNex.MeterProjectFinishMgr).
    /// </summary>
    public interface IMeterProjectFinishMgr
    {
        int UpdateCompletionData(CompletionData info, out string statusCode, out string errMsg);
        CompletionData GetProjectBoolInfo(int projectID, out string statusCode, out string errMsg);
    }
}
