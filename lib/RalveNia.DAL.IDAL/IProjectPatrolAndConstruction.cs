/*
 * Declares the staff and mobile reporting side of projects: construction and supervision men,
 * their departments and roles, and the patrol, construction and supervision logs sent in. Every
 * write returns an Rnt. Every read returns a plain list, except GetConstructionManList, which is
 * paged with pageIndex before pageSize and returns a result object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's ProjectPatrolAndConstruction calls (made by DataAccess from the DatabaseDAL class ProjectPatrolAndConstruction).
    /// </summary>
    public interface IProjectPatrolAndConstruction
    {
        Rnt AddConstructionMan(string userId, string coding, string type);
        Rnt AddSupOrConsMan(string ouID, string name, string loginName, string loginPwd, string type);
        Rnt DelConstructionMan(string userId);
        QueryContructionManListResult GetConstructionManList(string loginName, int pageIndex, int pageSize, string sortFields, string direction);
        List<ConstructionUser> GetManagerUsers();
        List<ProjectInfo> GetNotifiedPatrolInfoProjectList(string userid);
        List<Model.Role> GetRoleList();
        List<DepartmentInfo> GetSupOrConDepartmentList(string type);
        List<ConstructionUser> GetUserList(string roleCode);
        Rnt InsertConstructionInfo(ConstructLog cl);
        Rnt InsertProjectPatrolInfo(ProjectPatrolByMobile pp);
        Rnt InsertSuperviseInfo(SuperviseLog sl);
        List<ConstructionUser> QueryConstrctionUser(string roleCode, string type);
        List<ProjectDictionary> QueryProjectNameList(string userId);
        Rnt SetContructionExist(string userId);
    }
}
