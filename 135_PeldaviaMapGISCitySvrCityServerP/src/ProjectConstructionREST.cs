/*
 * Implements the construction-management REST contract mostly by handing each call to the
 * business-layer Construction class and returning its result unchanged. GetDesignKJ is different:
 * it reads the PROJECTAMOUNT table directly through the business database helper and maps each row
 * into a MonthDesign. The three paged project queries are also different: they parse page size and
 * index from query-string text, call the business layer with an out total, and pack the page, the
 * index and the total into a box object for serialization. The older operations share the Cons
 * field, while the paged, plan-node and budget operations build a new Construction on every call.
 * Configuration paths and fault handling come from the ProjectService base class.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel.Activation;
using System.ServiceModel;
using RalveNia.DAL.DBUtility;
using RalveNia.BLL;
using System.ServiceModel.Web;
using RalveNia.DAL.Model;
using RalveNia.DAL;
using System;
using RalveNia.BLL.ConstructionManage;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectConstruction
{
    /// <summary>
    /// 施工管理
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProjectConstructionREST : ProjectService, IProjectConstruction
    {
        /// <summary>
        /// One business object, created with the service instance and reused by
        /// GetConstructionsByND, the month-construction insert and edit, GetMonthDesigns, the
        /// patrol, supervise and log lists, and GetProjectProgresses.
        /// </summary>
        Construction Cons = new Construction();

        #region IProjectConstruction 成员
        /// <summary>
        /// 根据工程编号获取工程设计开竣工信息
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        public List<MonthDesign> GetDesignKJ(string projectnum)
        {
            // The project number is placed into the SQL text, so each single quote is doubled to
            // keep the value inside the string literal; for example O'Neil becomes O''Neil. A null
            // project number is turned into an empty string first, which gives the condition
            // projectnum = '' instead of a NullReferenceException from Replace.
            string sql = string.Format("select * from PROJECTAMOUNT where projectnum = '{0}'", (projectnum ?? string.Empty).Replace("'", "''"));
            // Runs the query against the business database and returns every column of each
            // matching row.
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<MonthDesign> monthDesigns = new List<MonthDesign>();
            foreach (DataRow dd in dt.Rows)
            {
                // Each DataRow is mapped into a MonthDesign by Mapper.ToEnity, in the order the
                // database returns the rows; when no row matches, the result is an empty list.
                monthDesigns.Add(Mapper.ToEnity(dd, typeof(MonthDesign)) as MonthDesign);
            }
            return monthDesigns;
        }

        /// <summary>
        /// 根据工程编号获取施工单月情况列表
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        public List<MonthConstruction> GetConstructionsByND(string projectnum)
        {
            // Plain pass-through: the result, and any exception, come straight from the shared
            // Construction object.
            return Cons.GetConstructionsByND(projectnum);
        }

        /// <summary>
        /// 维护单月施工情况，插入记录
        /// </summary>
        /// <param name="mc"></param>
        /// <returns></returns>
        public int InsertMonthConstruction(WorkAmountMonth mc)
        {
            // mc is passed on with no check here, and the business layer's integer result goes
            // back to the client as is.
            return Cons.InsertMonthConstruction(mc);
        }

        /// <summary>
        /// 维护单月施工情况，修改记录
        /// </summary>
        /// <param name="mc"></param>
        /// <returns></returns>
        public int EditMonthConstruction(WorkAmountMonth mc)
        {
            return Cons.EditMonthConstruction(mc);
        }

        /// <summary>
        /// 根据工程编号获取工程计划开工竣工信息
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        public List<MonthDesign> GetMonthDesigns(string projectnum)
        {
            return Cons.GetMonthDesigns(projectnum);
        }

        /// <summary>
        /// 获取工程巡查列表
        /// </summary>
        /// <param name="projectnum"></param>
        /// <param name="ismonth"></param>
        /// <param name="fromDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<ProjectPatrol> GetProjectPatrols(string projectnum, int ismonth, string fromDate, string endDate)
        {
            // ismonth and the two date strings are forwarded untouched; the business layer decides
            // how they filter the patrol list.
            return Cons.GetProjectPatrols(projectnum, ismonth, fromDate, endDate);
        }

        /// <summary>
        /// 获取巡查工程信息
        /// </summary>
        /// <param name="projectName">iparam>
        /// <param name="projectNum">iparam>
        /// <param name="projectState">iparam>
        /// <param name="projectType">iparam>
        /// <param name="pageSize">iparam>
        /// <param name="pageIndex">iparam>
        /// <param name="sortFields">iparam>
        /// <param name="direction">iparam>
        /// <returns></returns>
        public PatrolledProjectBox GetPatrolledProjects(string projectName,
            string projectNum,
             string projectState,
             string projectType,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction)
        {
            // A new box starts with an empty list, which the business call below then replaces.
            PatrolledProjectBox projectBox = new PatrolledProjectBox();
            int totalNum = 0;
            int size = 0;
            int index = 0;
            // int.TryParse leaves 0 in its out variable when the text is null, empty or not a
            // number. So pageSize "abc" gives size 0 and pageIndex "3" gives index 3, and the
            // business layer receives these values with no further checks.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            // A new Construction is created for this call instead of using the shared Cons field.
            RalveNia.BLL.ConstructionManage.Construction a = new RalveNia.BLL.ConstructionManage.Construction();
            // The business layer returns one page of projects and writes the count of all matches
            // into totalNum through the out parameter, so totalNum holds a real value only after
            // this call returns.
            projectBox.PatrolledProjects = a.GetPatrolledProjects(projectName,
                 projectNum,
                  projectState,
                  projectType,
                 size,
                 index,
                 sortFields,
                 direction,
                 out totalNum);
            // The echoed page index is the parsed number, not the raw query text, so an
            // unparseable pageIndex comes back as 0.
            projectBox.currentPageIndex = index;
            // The total covers all pages, so the client can work out the page count; for example,
            // 45 matches with size 20 make 3 pages.
            projectBox.PatrolledProjectBoxTotalNum = totalNum;
            return projectBox;
        }

        /// <summary>
        /// 监管工程查询
        /// </summary>
        /// <param name="projectName">iparam>
        /// <param name="projectNum">iparam>
        /// <param name="projectState">iparam>
        /// <param name="projectType">iparam>
        /// <param name="pageSize">iparam>
        /// <param name="pageIndex">iparam>
        /// <param name="sortFields">iparam>
        /// <param name="direction">iparam>
        /// <returns></returns>
        public SupervisedProjectBox GetSupervisedProjects(string projectName,
            string projectNum,
             string projectState,
             string projectType,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction)
        {
            // Follows the same parse, query and pack sequence as GetPatrolledProjects, but fills
            // the supervised-project box.
            SupervisedProjectBox projectBox = new SupervisedProjectBox();
            int totalNum = 0;
            int size = 0;
            int index = 0;
            // Unparseable text again yields 0 for size or index.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            RalveNia.BLL.ConstructionManage.Construction a = new RalveNia.BLL.ConstructionManage.Construction();
            projectBox.SupervisedProjects = a.GetSupervisedProjects(projectName,
                 projectNum,
                  projectState,
                  projectType,
                 size,
                 index,
                 sortFields,
                 direction,
                 out totalNum);
            // Echoes the parsed index, so the client sees the page number that was actually used.
            projectBox.currentPageIndex = index;
            projectBox.SupervisedProjectBoxTotalNum = totalNum;
            return projectBox;
        }

        /// <summary>
        /// 获取项目监理情况
        /// </summary>
        /// <param name="projectnum">icondition>
        /// <param name="ismonth">icondition>
        /// <param name="fromDate">icondition>
        /// <param name="endDate">icondition>
        /// <returns></returns>
        public List<ProjectSupervise> GetProjectSupervises(string projectnum, int ismonth, string fromDate, string endDate)
        {
            return Cons.GetProjectSupervises(projectnum, ismonth, fromDate, endDate);
        }

        /// <summary>
        /// 获取月汇报工程列表
        /// </summary>
        /// <param name="projectnum">icondition>
        /// <param name="isMonth">icondition>
        /// <param name="fromDate">icondition>
        /// <param name="endDate">icondition>
        /// <returns></returns>
        public List<ProjectLog> GetProjectLogs(string projectnum, int isMonth, string fromDate, string endDate)
        {
            return Cons.GetProjectLogs(projectnum, isMonth, fromDate, endDate);
        }

        /// <summary>
        /// 进度管理-工程进度填报-月汇报工程列表
        /// </summary>
        /// <param name="projectName">iparam>
        /// <param name="projectNum">iparam>
        /// <param name="projectState">iparam>
        /// <param name="projectType">iparam>
        /// <param name="pageSize">iparam>
        /// <param name="pageIndex">iparam>
        /// <param name="sortFields">iparam>
        /// <param name="direction">iparam>
        /// <returns></returns>
        public LoggedProjectBox GetLoggedProjects(string projectName,
            string projectNum,
            string projectState,
            string projectType,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction)
        {
            // Uses the same pattern a third time, for projects that have monthly reports.
            LoggedProjectBox loggedProjectBox = new LoggedProjectBox();
            int totalNum = 0;
            int size = 0;
            int index = 0;
            // As in the other paged queries, invalid or missing page text becomes 0.
            int.TryParse(pageSize, out size);
            int.TryParse(pageIndex, out index);
            RalveNia.BLL.ConstructionManage.Construction a = new RalveNia.BLL.ConstructionManage.Construction();
            loggedProjectBox.LoggedProjects = a.GetLoggedProjects(projectName,
                 projectNum,
                  projectState,
                  projectType,
                 size,
                 index,
                 sortFields,
                 direction,
                 out totalNum);
            // The index and total are set after the call because totalNum is filled only by the
            // out parameter.
            loggedProjectBox.currentPageIndex = index;
            loggedProjectBox.LoggedProjectBoxTotalNum = totalNum;
            return loggedProjectBox;
        }

        /// <summary>
        /// 获取工作进度信息列表
        /// 给界面复合表头用的
        /// </summary>
        /// <returns></returns>
        public List<ProjectProgress> GetProjectProgresses()
        {
            return Cons.GetProjectProgresses();
        }

        /// <summary>
        /// 获得工程计划开、竣工的节点的信息
        /// </summary>
        /// <param name="projectNum">icondition>
        /// <returns></returns>
        public List<MonthDesign> GetProjectConstructionAmount(string projectNum)
        {
            // From here on, each operation builds its own Construction, forwards its single
            // argument and returns the business layer's result.
            Construction construction = new Construction();
            return construction.GetProjectConstructionAmount(projectNum);
        }

        /// <summary>
        /// 插入一条工程计划开、竣工的节点的信息
        /// </summary>
        /// <param name="mdesign">icondition>
        /// <returns></returns>
        public int InsertProjectAmountItem(MonthDesign mdesign)
        {
            // Maps to the business method InsertDesignMoutnAmount; insert, update and delete of a
            // plan node all go through that DesignMoutnAmount group of methods.
            Construction construction = new Construction();
            return construction.InsertDesignMoutnAmount(mdesign);
        }

        /// <summary>
        /// 更新一条工程计划开、竣工的节点的信息
        /// </summary>
        /// <param name="mdesign">icondition>
        /// <returns></returns>
        public int UpdateProjectAmountItem(MonthDesign mdesign)
        {
            Construction construction = new Construction();
            return construction.UpdateDesignMoutnAmount(mdesign);
        }

        /// <summary>
        /// 删除一条工程计划开、竣工的节点的信息
        /// </summary>
        /// <param name="id">icondition>
        /// <returns></returns>
        public int DeleteProjectAmountItem(string id)
        {
            // The id arrives as the last URI segment of the DELETE request and is passed on as a
            // string without conversion.
            Construction construction = new Construction();
            return construction.DeleteDesignMoutnAmount(id);
        }

        /// <summary>
        /// 插入一条工程计划开、竣工的预算工程量的信息
        /// </summary>
        /// <param name="mothDesignBudget">icondition>
        /// <returns></returns>
        public int InsertProjectAmountBudget(MonthDesignBudget mothDesignBudget)
        {
            // Budget insert and update both pass the whole MonthDesignBudget object to the
            // business layer and return its integer result.
            Construction construction = new Construction();
            return construction.InsertProjectAmountBudget(mothDesignBudget);
        }

        /// <summary>
        /// 更新一条工程计划开、竣工的预算工程量的信息
        /// </summary>
        /// <param name="mothDesignBudget">icondition>
        /// <returns></returns>
        public int UpdateProjectAmountBudget(MonthDesignBudget mothDesignBudget)
        {
            Construction construction = new Construction();
            return construction.UpdateProjectAmountBudget(mothDesignBudget);
        }

        /// <summary>
        /// 获得工程计划开、竣工的预算工程量的信息
        /// </summary>
        /// <param name="projectNum">icondition>
        /// <returns></returns>
        public MonthDesignBudget GetProjectAmountBudget(string projectNum)
        {
            // Returns a single budget object for the project, not a list as
            // GetProjectConstructionAmount does.
            Construction construction = new Construction();
            return construction.GetProjectAmountBudget(projectNum);
        }
        #endregion
    }
}
