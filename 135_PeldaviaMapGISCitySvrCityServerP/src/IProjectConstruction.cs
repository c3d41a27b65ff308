using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using RalveNia.DAL.Model;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectConstruction
{
    /// <summary>
    /// 施工管理
    /// </summary>
    [ServiceContract(Namespace = "http://www.civservice.example/civ")]
    public interface IProjectConstruction
    {

        #region 2.0
        /// <summary>
        /// 根据工程编号获取工程设计开竣工信息
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetDesignKJ?projectnum={projectnum}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        List<MonthDesign> GetDesignKJ(string projectnum);

        /// <summary>
        /// 根据工程编号获取施工单月情况列表
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetConstructions?projectnum={projectnum}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        List<MonthConstruction> GetConstructionsByND(string projectnum);

        /// <summary>
        /// 维护单月施工情况，插入记录
        /// </summary>
        /// <param name="mc"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectConstruction/InsertMonthConstruction")]
        [CityOperationInterceptor(InterceptionType.ManageWorkFlow)]
        int InsertMonthConstruction(WorkAmountMonth mc);

        /// <summary>
        /// 维护单月施工情况，修改记录
        /// </summary>
        /// <param name="mc"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectConstruction/EditMonthConstruction")]
        [CityOperationInterceptor(InterceptionType.ManageWorkFlow)]
        int EditMonthConstruction(WorkAmountMonth mc);

        /// <summary>
        /// 根据工程编号获取工程计划开工竣工信息
        /// </summary>
        /// <param name="projectnum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetMonthDesigns?projectnum={projectnum}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        List<MonthDesign> GetMonthDesigns(string projectnum);

        /// <summary>
        /// 获取工程巡查列表
        /// </summary>
        /// <param name="projectnum">iparam>
        /// <param name="ismonth">iparam>
        /// <param name="fromDate">iparam>
        /// <param name="endDate">iparam>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetProjectPatrols/?projectnum={projectnum}&ismonth={ismonth}&fromDate={fromDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        List<ProjectPatrol> GetProjectPatrols(string projectnum, int ismonth, string fromDate, string endDate);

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
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetPatrolledProjects?projectName={projectName}&projectNum={projectNum}&projectState={projectState}&projectType={projectType}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        PatrolledProjectBox GetPatrolledProjects(string projectName,
            string projectNum,
             string projectState,
             string projectType,
            string pageSize,
            string pageIndex,
            string sortFields,
            string direction);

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
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetSupervisedProjects?projectName={projectName}&projectNum={projectNum}&projectState={projectState}&projectType={projectType}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        SupervisedProjectBox GetSupervisedProjects(string projectName,
           string projectNum,
            string projectState,
            string projectType,
           string pageSize,
           string pageIndex,
           string sortFields,
           string direction);

        /// <summary>
        /// 获取项目监理情况
        /// </summary>
        /// <param name="projectnum">icondition>
        /// <param name="ismonth">icondition>
        /// <param name="fromDate">icondition>
        /// <param name="endDate">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetProjectSupervises/?projectnum={projectnum}&ismonth={ismonth}&fromDate={fromDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        List<ProjectSupervise> GetProjectSupervises(string projectnum, int ismonth,
            string fromDate, string endDate);

        /// <summary>
        /// 获取月汇报工程列表
        /// </summary>
        /// <param name="projectnum">icondition>
        /// <param name="ismonth">icondition>
        /// <param name="fromDate">icondition>
        /// <param name="endDate">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetProjectLogs/?projectnum={projectnum}&ismonth={ismonth}&fromDate={fromDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        List<ProjectLog> GetProjectLogs(string projectnum, int ismonth, string fromDate,
            string endDate);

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
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetLoggedProjects?projectName={projectName}&projectNum={projectNum}&projectState={projectState}&projectType={projectType}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Query)]
        LoggedProjectBox GetLoggedProjects(string projectName,
        string projectNum,
        string projectState,
        string projectType,
        string pageSize,
        string pageIndex,
        string sortFields,
        string direction);

        /// <summary>
        /// 获取工作进度信息列表
        /// 给界面复合表头用的
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/GetProjectProgresses")]
        [CityOperationInterceptor(InterceptionType.Query)]
        List<ProjectProgress> GetProjectProgresses();
        #endregion


        #region 3.0
        /// <summary>
        /// 插入一条工程计划开、竣工的节点的信息
        /// </summary>
        /// <param name="mdesign">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectConstruction/ProjectAmount")]
        [CityOperationInterceptor(InterceptionType.Modify)]
        int InsertProjectAmountItem(MonthDesign mdesign);

        /// <summary>
        /// 获得工程计划开、竣工的节点的信息
        /// </summary>
        /// <param name="projectNum">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/ProjectAmount?projectNum={projectNum}")]
        [CityOperationInterceptor(InterceptionType.Modify)]
        List<MonthDesign> GetProjectConstructionAmount(string projectNum);

        /// <summary>
        /// 更新一条工程计划开、竣工的节点的信息
        /// </summary>
        /// <param name="mdesign">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "ProjectConstruction/ProjectAmount")]
        [CityOperationInterceptor(InterceptionType.Modify)]
        int UpdateProjectAmountItem(MonthDesign mdesign);

        /// <summary>
        /// 删除一条工程计划开、竣工的节点的信息
        /// </summary>
        /// <param name="id">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "ProjectConstruction/ProjectAmount/{id}")]
        [CityOperationInterceptor(InterceptionType.Modify)]
        int DeleteProjectAmountItem(string id);

        /// <summary>
        /// 插入一条工程计划开、竣工的预算工程量的信息
        /// </summary>
        /// <param name="mothDesignBudget">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectConstruction/ProjectAmountBudget")]
        [CityOperationInterceptor(InterceptionType.Modify)]
        int InsertProjectAmountBudget(MonthDesignBudget mothDesignBudget);

        /// <summary>
        /// 更新一条工程计划开、竣工的预算工程量的信息
        /// </summary>
        /// <param name="mothDesignBudget">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectConstruction/UpdateProjectAmountBudget")]
        [CityOperationInterceptor(InterceptionType.Modify)]
        int UpdateProjectAmountBudget(MonthDesignBudget mothDesignBudget);

        /// <summary>
        /// 获得工程计划开、竣工的预算工程量的信息
        /// </summary>
        /// <param name="projectNum">icondition>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectConstruction/ProjectAmountBudget?projectNum={projectNum}")]
        [CityOperationInterceptor(InterceptionType.Modify)]
        MonthDesignBudget GetProjectAmountBudget(string projectNum);
        #endregion
    }
}
