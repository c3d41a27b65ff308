/*
 * Declares the project bag data access: bags, their marks and contracts, the projects linked to
 * each, and bag materials. Creates, updates and deletes of bags, marks and contracts report
 * through Rnt, while DeleteProjectBagInfo and the material insert and delete return int. The paged
 * lists put pageIndex before pageSize, the reverse of IFundManage and IProject. Both are int, so a
 * swap compiles silently.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's ProjectBagBaseInfo calls (made by DataAccess from the DatabaseDAL class ProjectBagBaseInfo).
    /// </summary>
    public interface IProjectBagBaseInfo
    {
        Rnt CreateContract(ContractInfo ci);
        Rnt CreateMark(ProjectMark pm);
        Rnt CreateProjectBag(Model.ProjectBagBaseInfo pbbi);
        Rnt DelContract(string id);
        /// <summary>
        /// idArray packs several bag ids into one string rather than a list.
        /// </summary>
        int DeleteProjectBagInfo(string idArray);
        int DeleteProjectBagMaterial(int itemid);
        Rnt DelMark(string id);
        QueryContractResult GetContractList(string ProjectBagId, string ContractName, int pageIndex, int pageSize , string sortFields, string direction,string ContractType);
        QueryProjectBagBaseInfoResult GetProjectBagList(int ItemID, string ProjectBagName, int pageIndex, int pageSize , string sortFields, string direction);
        QueryProjectBagInfoMngResult GetProjectBagMngList(string ProjectBagName, int pageIndex, int pageSize , string sortFields, string direction);
        /// <summary>
        /// QueryObject is a plain string passed with the bag id; the other two project lookups take
        /// only their one id.
        /// </summary>
        List<ProjectBaseInfo> GetProjectInBagList(string ProjectBagId,string QueryObject);
        List<ProjectBaseInfo> GetProjectInContractList(string ContractId);
        List<ProjectBaseInfo> GetProjectInMarkList(string MarkId);
        List<ProjectBaseInfo> GetProjectList();
        QueryMarkResult GetProjectMarkList(string ProjectBagId, string MarkName, int pageIndex, int pageSize , string sortFields, string direction);
        int InsertProjectBagMaterial(ProjectBagMaterial bm);
        List<ProjectBagLibMaterial> ProjectBagLibMaterial(string itemID, string materialType, string materialSubType, string spec);
        Rnt UpdateContract(ContractInfo ci);
        Rnt UpdateMark(ProjectMark pm);
        Rnt UpdateMaterialUsed(string itemID, string materialID, string supplier);
        Rnt UpdateProjectBag(Model.ProjectBagBaseInfo pbbi);
    }
}
