/*
 * Declares the WCF REST contract for project plans, and each of its four operations is marked with
 * a Permission-type CityOperationInterceptor. GET routes read the paged, filtered and sorted plan
 * list from query-string values and the big-type dictionary from a fixed path. POST routes take a
 * ProjectPlan as the request body. CreateCaseNo binds ID from the ProjectPlan/{ID} path segment as
 * well. ProjectPlanREST implements this contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Web;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using RalveNia.DAL.Model; 

namespace Peldavia.MapGISCitySvr.CityServer_ProjectPlan
{
    /// <summary>
    /// The contract namespace sets the XML namespace of the service's messages and metadata, so
    /// changing it changes the contract clients see.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IProjectPlanREST
    {
        #region 查询
        /// <summary>
        /// 获取项目规划列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectPlan/?PlanName={PlanName}&PlanYear={PlanYear}&PlanAddress={PlanAddress}&MoveLog={MoveLog}&PlanDetail={PlanDetail}&BigType={BigType}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Permission)]
        QueryProjectPlanResult GetProjectPlan(string PlanName, string PlanYear, string PlanAddress, string MoveLog, string PlanDetail, string BigType, int pageIndex, int pageSize, string sortFields, string direction);

        /// <summary>
        /// Posts a whole ProjectPlan and returns an Rnt. Unlike the other routes, it sits outside
        /// the ProjectPlan/ prefix.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HandleProjectPlan")]
        [CityOperationInterceptor(InterceptionType.Permission)]
        Rnt HandleProjectPlan(ProjectPlan pp);

        /// <summary>
        /// 获取项目规划大类列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectPlan/GetBigType")]
        [CityOperationInterceptor(InterceptionType.Permission)]
        List<ProjectDictionary> GetBigType();

        /// <summary>
        /// 生成编号
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ProjectPlan/{ID}")]
        [CityOperationInterceptor(InterceptionType.Permission)]
        Rnt CreateCaseNo(string ID, ProjectPlan pp);
        #endregion
    }
}
