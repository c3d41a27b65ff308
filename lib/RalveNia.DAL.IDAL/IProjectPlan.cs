using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's ProjectPlan calls (made by DataAccess from the DatabaseDAL class ProjectPlan).
    /// </summary>
    public interface IProjectPlan
    {
        Rnt CreateCaseNo(Model.ProjectPlan pp, string caseNum);
        Rnt CreateProjectPlan(Model.ProjectPlan pp);
        Rnt EditProjectPlan(Model.ProjectPlan pp);
        List<ProjectDictionary> GetBigType();
        QueryProjectPlanResult GetProjectPlan(string PlanName, string PlanYear, string PlanAddress, string MoveLog, string PlanDetail, string BigType, int pageIndex, int pageSize, string sortFields, string direction);
    }
}
