/*
 * Declares pay-detail access for a meter project: save one detail or a list of them, delete one by
 * its pay index, list a project's details and read its fee info, each returning a status code and
 * message through out parameters.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.DAL.PRINOTO_IDAL
{
    /// <summary>
    /// The data access of 220's MeterPayManager (made by 224's DataAccess from RalveNia.DAL.SoldeNex.MeterPayMgr).
    /// </summary>
    public interface IMeterPayMgr
    {
        int UpdatePayDetail(MeterPayDetail detail, out string statusCode, out string errMsg);
        int UpdatePayDetail(List<MeterPayDetail> details, out string statusCode, out string errMsg);
        int DeletePayDetail(string pay_Index, out string statusCode, out string errMsg);
        List<MeterPayDetail> GetPayDetail(int projectID, out string statusCode, out string errMsg);
        MeterPayDetail GetFeeInfo(int projectId, out string statusCode, out string errMsg);
    }
}
