using System.Collections.Generic;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's ProjectComptroller calls (made by DataAccess from the DatabaseDAL class ProjectComptrollerBaseInfo).
    /// </summary>
    public interface IProjectComptroller
    {
        Rnt CreateOrUpdateProjectComptroller(ProjectComptrollerBaseInfo pcbi);
        ProjectComptrollerBaseInfo QueryProjectComptroller(string ItemId, string ContractId);
        List<ProjectComptrollerLog> GetProjectComptrollerLogList(string id);
        List<ProjectRelatedState> GetProjectStateList(string contractID);
        int GetContractUndoneProjectNum(string contractID);
    }
}
