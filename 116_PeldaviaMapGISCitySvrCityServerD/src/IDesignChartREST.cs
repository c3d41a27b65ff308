/*
 * WCF service contract that maps HTTP verbs and URI templates to the design-chart operations.
 * Every path and query value reaches the implementation as a string, and the implementation
 * converts numeric values itself. Reads and paged lists use GET with paging and sort values in the
 * query string. Add, verify and output use POST with JSON bodies. Update and delete use PUT and
 * DELETE on DesignChart/{infoNum}, the same template as the GET by id, and the verb tells them
 * apart. Each operation is tagged with a CityOperationInterceptor kind: extended for reads,
 * control for workflow steps, config for update and delete.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using RalveNia.DAL.Model;
using System.ServiceModel.Activation;
namespace Peldavia.MapGISCitySvr.CityServer_DesignChart
{
    /// <summary>
    /// 设计图接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.cityservice.example/civ")]
    public interface IDesignChartREST
    {
        /// <summary>
        /// 获得设计图记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/{id}")]
        [CityOperationInterceptor(InterceptionType.ExtendedInterceptor)]
        DesignChartInfo GetProjectDesignChart(string id);
        
        /// <summary>
        /// 取得当前审核人的审核列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/{userId}/DesignChartVerify?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.ExtendedInterceptor)]
        DesignChartDoingBox GetDoingBoxListIsVerify(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);
        /// <summary>
        /// 取得当前人的归档列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/{userId}/OutPutDesignChart?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.ExtendedInterceptor)]
        DesignChartDoingBox GetDoingBoxListIsOutPutChart(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);
        /// <summary>
        /// 取得当前用户的已办结列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/{userId}/CurrentUserDoneBox?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.ExtendedInterceptor)]
        DesignChartDoingBox GetCurrentUserDoneBoxList(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);
        /// <summary>
        /// 取得项目的设计图详细信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/{userId}/DesignChartDetailInfoBox?projectName={projectName}&projectNum={projectNum}")]
        [CityOperationInterceptor(InterceptionType.ExtendedInterceptor)]
        List<DesignChartInfo> GetDesignChartDetailInfoBoxList(string userId, string projectName, string projectNum);
        /// <summary>
        /// 取得交图活动归档列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/{userId}/GatheringFile?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.ExtendedInterceptor)]
        DesignChartDoingBox GetListIsGatheringFile(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);
        /// <summary>
        /// Takes the same query parameters as the other paged lists. Any parameter missing from the
        /// query string arrives as null: pageSize and pageIndex then become 0, and sortFields and
        /// direction become empty strings in the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/{userId}/DesignPrjList?projectName={projectName}&projectNum={projectNum}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.ExtendedInterceptor)]
        DesignChartDoingBox GetDesignPrjList(string userId, string projectName, string projectNum, string pageSize, string pageIndex, string sortFields, string direction);
        /// <summary>
        /// 增加设计图记录
        /// </summary>
        /// <param name="designChartInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChart/{userId}/Appaly", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.ControlInterceptor)]
        int addDesignChartRecordAndCreateCase(string userId, DesignChartInfo designChartInfo);
        /// <summary>
        /// 取得该地形部门的交图人
        /// </summary>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/GetDesignChartOwner?projectNum={projectNum}")]
        [CityOperationInterceptor(InterceptionType.ControlInterceptor)]
        string GetDesignChartOwner(string projectNum);
        /// <summary>
        /// 改变设计图当前活动办理人
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectNum"></param>
        /// <param name="ownerId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DesignChart/{userId}/ChangeDesignChartOwner?projectNum={projectNum}&ownerId={ownerId}")]
        [CityOperationInterceptor(InterceptionType.ControlInterceptor)]
        string ChangeDesignChartOwner(string userId, string projectNum, string ownerId);
        /// <summary>
        /// 设计图审核
        /// </summary>
        /// <param name="designChartInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChart/{userId}/Verify", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.ControlInterceptor)]
        string designChartVerify(string userId, DesignChartInfo designChartInfo);
        /// <summary>
        /// 设计图出图归档
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="designChartInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DesignChart/{userId}/OutPutChart", RequestFormat = WebMessageFormat.Json)]
        [CityOperationInterceptor(InterceptionType.ControlInterceptor)]
        string designChartOutPutChart(string userId, DesignChartInfo designChartInfo);
        /// <summary>
        /// 删除设计图记录
        /// </summary>
        /// <param name="infoNum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "DesignChart/{infoNum}")]
        [CityOperationInterceptor(InterceptionType.ConfigInterceptor)]
        int DeleteProjectDesignChart(string infoNum);
        /// <summary>
        /// 修改设计图记录
        /// </summary>
        /// <param name="infoNum"></param>
        /// <param name="designchartinfo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "PUT", UriTemplate = "DesignChart/{infoNum}")]
        [CityOperationInterceptor(InterceptionType.ConfigInterceptor)]
        int UpdateProjectDesignChart(string infoNum, DesignChartInfo designchartinfo);

    }
}
