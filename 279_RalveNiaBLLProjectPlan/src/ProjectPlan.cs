/*
 * Static business-layer front for project plans. Queries and the project-category lookup go
 * straight to the data layer. Create and edit requests are routed by the plan's Handle string. The
 * single dal instance is built once, when the class is first used, and every method shares it.
 * CreateCaseNo first opens a workflow case, then saves its number through the data layer, and
 * reports success only when both steps succeed.
 */
using System.Collections.Generic;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using CityWorkFlowDLL = RalveNia.BLL.CityWorkFlowDLL;

namespace RalveNia.BLL.ProjectPlan
{
    /// <summary>
    /// 工程计划制定基本操作，有增改查
    /// </summary>
    public static class ProjectPlan
    {
        /// <summary>
        /// Built by the factory in the static initializer, so all callers share one data-access
        /// object.
        /// </summary>
        private static readonly IProjectPlan dal = RalveNia.DAL.DALFactory.DataAccess.CreateProjectPlan();

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="PlanName"></param>
        /// <param name="PlanYear"></param>
        /// <param name="PlanAddress"></param>
        /// <param name="MoveLog"></param>
        /// <param name="PlanDetail"></param>
        /// <param name="BigType"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static QueryProjectPlanResult GetProjectPlan(string PlanName,string PlanYear ,string PlanAddress, string MoveLog, string PlanDetail, string BigType,int pageIndex, int pageSize, string sortFields, string direction)
        {
            return dal.GetProjectPlan(PlanName, PlanYear, PlanAddress, MoveLog, PlanDetail, BigType, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// 工程计划创建与编辑
        /// </summary>
        /// <returns></returns>
        public static Rnt HandleProjectPlan(RalveNia.DAL.Model.ProjectPlan pp)
        {
            // Handle is matched exactly and case-sensitively; any other value, including null,
            // reaches the fallback result below.
            if (pp.Handle == "create")
                return dal.CreateProjectPlan(pp);
            else if (pp.Handle == "edit")
                return dal.EditProjectPlan(pp);
            return new Rnt("不知名的服务");//如果不是创建和编辑操作就是瞎操作
        }

        /// <summary>
        /// 取工程字典中的工程大类
        /// </summary>
        /// <returns></returns>
        public static List<ProjectDictionary> GetBigType()
        {
            return dal.GetBigType();
        }

        /// <summary>
        /// 创建技术项目的时候顺便创建一个案卷
        /// </summary>
        /// <param name="pp"></param>
        /// <returns></returns>
        public static Rnt CreateCaseNo(RalveNia.DAL.Model.ProjectPlan pp)
        {
            CityWorkFlowDLL.FlowCaseBaseOpera caseopera = new CityWorkFlowDLL.FlowCaseBaseOpera(pp.UserID);
            string flowcode = CityWorkFlowDLL.WorkFlowSupport.GetFlowCodeByName("工程管理");
            // A null or empty case number from the workflow is treated as failure by the check
            // below.
            string CASENO = caseopera.createCase(pp.PLANNAME, flowcode);
            if (!string.IsNullOrEmpty(CASENO))
            {
                Rnt rnt = dal.CreateCaseNo(pp, CASENO);
                // If saving fails, the workflow case opened above is left in place and the generic
                // failure is returned.
                if (rnt.success)
                {
                    // On success msg carries the new case number, not a text message.
                    return new Rnt() { success = true, msg = CASENO };
                }
            }
            return new Rnt("创建案卷失败");
        }
    }
}
