using System.Collections.Generic;
using RalveNia.DAL.Model;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.DALFactory;

namespace RalveNia.BLL.ConstructionManage
{
    /// <summary>
    /// Every method forwards its arguments unchanged to the shared data layer and returns its
    /// result; this layer adds no validation, so null or empty arguments reach the data layer as
    /// given.
    /// </summary>
    public class Construction
    {
        /// <summary>
        /// One data-layer instance is created once, when the class is first used, and shared by all
        /// instances and threads, so its implementation must tolerate concurrent calls.
        /// </summary>
        private static readonly IProjectConstruction dal = DataAccess.CreateConstruction();

        /// <summary>
        /// 获取填报的进度数据 来源:工作月报
        /// </summary>
        /// <param name="projectnum"> 工程编码</param>
        /// <returns> 按时间顺序返回的工程数据</returns>
        public List<MonthConstruction> GetConstructionsByND(string projectnum)
        {
            return dal.GetConstructionsByND(projectnum);
        }
        /// <summary>
        /// 填报工程上月和本月施工进度数据 来源:工作月报
        /// </summary>
        /// <param name="mc">绑定的实体</param>
        /// <returns>被添加的行的ID</returns>
        public int InsertMonthConstruction(WorkAmountMonth mc)
        {
            // Returns whatever the data layer returns; the summary describes it as the new row's
            // ID.
            return dal.InsertMonthConstruction(mc);
        }
        /// <summary>
        /// 修改申报工程上月和本月进度数据 来源:工作月报
        /// </summary>
        /// <param name="mc">绑定的实体</param>
        public int EditMonthConstruction(WorkAmountMonth mc)
        {
            // The int result is passed back from the data layer unchanged.
            return dal.EditMonthConstruction(mc);
        }
        /// <summary>
        /// 获取指定月工程到计划日期时的完成的量
        /// </summary>
        /// <param name="projectnum">工程编码</param>
        /// <returns> 工程的月进度列表</returns>
        public List<MonthDesign> GetMonthDesigns(string projectnum)
        {
            return dal.GetMonthDesigns(projectnum);
        }

        /// <summary>
        /// 获取建委某个工程的巡判记录
        /// </summary>
        /// <param name="projectnum">工程编码</param>
        /// <param name="ismonth">是否查询本月日志 大于0的时候为本月</param>
        /// <param name="fromDate"> 开始时间</param>
        /// <param name="endDate"> 结束时间</param>
        /// <returns> 某工程的巡判记录</returns>
        public List<ProjectPatrol> GetProjectPatrols(string projectnum, int ismonth, string fromDate, string endDate)
        {
            // ismonth, fromDate and endDate go on as given; how the month flag and the date
            // strings combine is decided by the data layer.
            return dal.GetProjectPatrols(projectnum, ismonth, fromDate, endDate);
        }

        /// <summary>
        /// 获取某个工程的监理记录
        /// </summary>
        /// <param name="projectnum">工程编码</param>
        /// <param name="ismonth">是否查询本月日志 大于0的时候为本月</param>
        /// <param name="fromDate"> 开始时间</param>
        /// <param name="endDate"> 结束时间</param>
        /// <returns> 某工程的监理记录</returns>
        public List<ProjectSupervise> GetProjectSupervises(string projectnum, int ismonth, string fromDate, string endDate)
        {
            // Takes the same month flag and date range as the patrol query and forwards them
            // unchanged.
            return dal.GetProjectSupervises(projectnum, ismonth, fromDate, endDate);
        }
        /// <summary>
        /// 获取建委各工程被巡判情况列表
        /// </summary>
        /// <param name="projectName">工程名(模糊查询)</param>
        /// <param name="projectNum">工程编码</param>
        /// <param name="projectState">状态</param>
        /// <param name="projectType">工程类别</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序 or 降序</param>
        /// <param name="totalNum">总记录数</param>
        /// <returns>工程记录表</returns>
        public List<PatrolledProject> GetPatrolledProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            // Paging, filtering, sorting and the total count are all done by the data layer;
            // totalNum is whatever it assigns, and sortFields and direction are passed through
            // without checks.
            return dal.GetPatrolledProjects(projectName, projectNum, projectState, projectType, pageSize, pageIndex, sortFields, direction, out totalNum);
        }

        /// <summary>
        /// 获取建委各工程被监理情况列表
        /// </summary>
        /// <param name="projectName">工程名(模糊查询)</param>
        /// <param name="projectNum">工程编码</param>
        /// <param name="projectState">状态</param>
        /// <param name="projectType">工程类别</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序 or 降序</param>
        /// <param name="totalNum">总记录数</param>
        /// <returns>工程记录表</returns>
        public List<SupervisedProject> GetSupervisedProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            // Same pass-through as the patrolled list: no checks on page size, page index, sort
            // field or direction are made here.
            return dal.GetSupervisedProjects(projectName, projectNum, projectState, projectType, pageSize, pageIndex, sortFields, direction, out totalNum);
        }

        /// <summary>
        /// 获取某个工程的登录日志
        /// </summary>
        /// <param name="projectnum">工程编码</param>
        /// <param name="ismonth">是否查询本月日志 大于0的时候为本月</param>
        /// <param name="fromDate"> 开始时间</param>
        /// <param name="endDate"> 结束时间</param>
        /// <returns>返回纪录表</returns>
        public List<ProjectLog> GetProjectLogs(string projectnum, int ismonth, string fromDate, string endDate)
        {
            // Takes the same month flag and date range as the patrol and supervision queries.
            return dal.GetProjectLogs(projectnum, ismonth, fromDate, endDate);
        }

        /// <summary>
        /// 获取建委各工程登录情况列表
        /// </summary>
        /// <param name="projectName">工程名(模糊查询)</param>
        /// <param name="projectNum">工程编码</param>
        /// <param name="projectState">状态</param>
        /// <param name="projectType">工程类别</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">升序 or 降序</param>
        /// <param name="totalNum">总记录数</param>
        /// <returns>带登录次数的工程记录表</returns>
        public List<LoggedProject> GetLoggedProjects(string projectName, string projectNum, string projectState, string projectType, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            // Same pass-through as the other paged lists; the login counts come from the data
            // layer.
            return dal.GetLoggedProjects(projectName, projectNum, projectState, projectType, pageSize, pageIndex, sortFields, direction, out totalNum);
        }

        /// <summary>
        /// 新增工程工作量安排进度
        /// </summary>
        public int InsertDesignMoutnAmount(MonthDesign mdesign)
        {
            // The public name differs from the data-layer method it calls; callers find it by this
            // name.
            return dal.InsertProjectConstructionAmount(mdesign);
        }
        /// <summary>
        /// 更新工程工作量安排进度
        /// </summary>
        public int UpdateDesignMoutnAmount(MonthDesign mdesign)
        {
            // Forwards to the data layer's update of planned construction amounts under a
            // different name.
            return dal.UpdateProjectConstructionAmount(mdesign);
        }
        /// <summary>
        ///  删除工程工作量安排进度
        /// </summary>
        public int DeleteDesignMoutnAmount(string id)
        {
            // The id is passed as a string with no parsing or format check here.
            return dal.DeleteProjectConstructionAmount(id);
        }
        /// <summary>
        /// 新增投资完成情况
        /// </summary>
        public int InsertProjectAmountBudget(MonthDesignBudget mothDesignBudget)
        {
            return dal.InsertProjectAmountBudget(mothDesignBudget);
        }
        /// <summary>
        /// 更新投资完成情况
        /// </summary>
        public int UpdateProjectAmountBudget(MonthDesignBudget mothDesignBudget)
        {
            return dal.UpdateProjectAmountBudget(mothDesignBudget);
        }

        /// <summary>
        /// 获取到计划日期时的完成的量
        /// </summary>
        /// <param name="projectNum">工程编码</param>
        public List<MonthDesign> GetProjectConstructionAmount(string projectNum)
        {
            return dal.GetProjectConstructionAmount(projectNum);
        }


        /// <summary>
        /// 通过工程编码获取工程投资情况
        /// </summary>
        public MonthDesignBudget GetProjectAmountBudget(string projectNum)
        {
            // A single budget object per project code is returned; what comes back when none
            // exists is up to the data layer.
            return dal.GetProjectAmountBudget(projectNum);
        }
        /// <summary>
        /// 获取工程设计阶段
        /// </summary>
        public List<ProjectProgress> GetProjectProgresses()
        {
            // Takes no filter, so the whole list of design stages comes from the data layer.
            return dal.GetProjectProgresses();
        }
    }
}
