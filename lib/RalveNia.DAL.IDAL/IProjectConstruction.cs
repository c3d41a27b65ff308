/*
 * Declares the construction side of a project: monthly work amounts, budgets, design amounts, and
 * the project logs, patrols and supervision records. The logged, patrolled and supervised project
 * lists take identical filters and return their total through out totalNum. Records tied to one
 * project are looked up by project number as a string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's ProjectConstruction calls (made by DataAccess from the DatabaseDAL class ProjectConstruction).
    /// </summary>
    public interface IProjectConstruction
    {
        int DeleteProjectConstructionAmount(string id);
        int EditMonthConstruction(WorkAmountMonth mc);
        List<MonthConstruction> GetConstructionsByND(string projectnum);
        List<LoggedProject> GetLoggedProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize, int pageIndex, string sortFields, string direction,out int totalNum);
        List<MonthDesign> GetMonthDesigns(string projectnum);
        List<PatrolledProject> GetPatrolledProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum);
        MonthDesignBudget GetProjectAmountBudget(string projectNum);
        List<MonthDesign> GetProjectConstructionAmount(string projectNum);
        /// <summary>
        /// isMonth is an int switch and the dates come as strings, so their format is not checked
        /// by this contract. GetProjectPatrols and GetProjectSupervises take the same four
        /// arguments.
        /// </summary>
        List<ProjectLog> GetProjectLogs(string projectnum, int isMonth, string fromDate, string endDate);
        List<ProjectPatrol> GetProjectPatrols(string projectnum, int isMonth, string fromDate, string endDate);
        List<ProjectProgress> GetProjectProgresses();
        List<ProjectSupervise> GetProjectSupervises(string projectnum, int isMonth, string fromDate, string endDate);
        List<SupervisedProject> GetSupervisedProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum);
        int InsertMonthConstruction(WorkAmountMonth mc);
        int InsertProjectAmountBudget(MonthDesignBudget mothDesignBudget);
        int InsertProjectConstructionAmount(MonthDesign mdesign);
        int UpdateProjectAmountBudget(MonthDesignBudget mothDesignBudget);
        int UpdateProjectConstructionAmount(MonthDesign mdesign);
    }
}
