using System.Collections;
using System.Collections.Generic;
using RalveNia.DAL.CALDEMEX.Model;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.CALDEMEX.IDAL
{
    /// <summary>
    /// The data access of the BLL's FundsConfirm calls (made by DataAccess from the DatabaseDAL class FundsConfirm).
    /// </summary>
    public interface IFundsConfirm
    {
        int fundsConfirmStart(string[] prjArray, ArrayList caseNums);
        List<ProjectBaseInfo> getBaseInfos(string caseNos);
        List<projectAuditConfirm> getProjectBaseInfoList(int pageSize, int pageIndex, string sortFields, string direction, string where);
        int getProjectRecordCount(string where);
        FundsConfirmInfo getConfirmInfo(string projectNum);
        int updateConfirmInfo(string projectNum, FundsConfirmInfo info);
    }
}
