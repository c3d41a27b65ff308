/*
 * Declares the web contract through which clients list, create, look up and transfer case-handling
 * tasks, along with the QUERY_RTYPE codes for kinds of spatial query. Every operation is an HTTP
 * GET whose arguments come only from the query string. Each UriTemplate variable is bound to the
 * method parameter of the same name, so all input travels in the URL, including geometry text and
 * comma-separated ID lists. Most calls also take a map server name, documented as the data service
 * address, which picks the data service the call works against. Every operation carries the same
 * CityOperationInterceptor setting, PERMITTED. Results come back as TaskListResult,
 * TaskRegListResult, NewTaskInfoResult, Rnt or TreeNodeSerializable, depending on the call.
 */
using System;
using System.ServiceModel;

using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Lawer.Base.Database;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.CaseManage;
using Peldavia.MapGISCitySvr.Lawer.Base.Database.SpaDB;
using Peldavia.MapGISCitySvr.Lawer.CaseManage.Base.DataEntity;
using Peldavia.MapGISCitySvr.Manage.Base;
using Peldavia.MapGISCitySvr.Manage;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowDotNet.Utility;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base.Common;
using MelveTec.EgovInterface.Entity;
using Peldavia.MapGISCitySvr.Lawer.Base.Util;
using Peldavia.MapGISCitySvr.Utility;

namespace Peldavia.MapGISCitySvr.OBVERELProjectBox
{
    /// <summary>
    /// 查询类型
    /// </summary>
    public enum QUERY_RTYPE : short
    {
        /// <summary>
        /// 库中所有
        /// </summary>
        QUERY_ALL = 0,
        /// <summary>
        /// 矩形
        /// </summary>
        QUERY_RECT = 1,
        /// <summary>
        /// 圆
        /// </summary>
        QUERY_CIRCLE = 2,
        /// <summary>
        /// 多边形
        /// </summary>
        QUERY_POLYGON = 4,
        /// <summary>
        /// 缓冲线
        /// </summary>
        QUERY_LOCLIN = 5,
        /// <summary>
        /// 点选
        /// </summary>
        QUERY_POINT = 8,
        /// <summary>
        /// 条件
        /// </summary>
        QUERY_CONTION = 16,
    };

    /// <summary>
    /// The namespace qualifies the contract name that clients see, so changing it changes the
    /// contract's identity for existing callers. Because every method uses WebGet, its route and
    /// argument names are fixed by the UriTemplate strings, and renaming a parameter without also
    /// renaming its template variable breaks the binding. Values are parsed out of the query
    /// string, so callers must URL-escape text such as Geometry, Remark or a comma-separated
    /// UserIDs list. The numeric loginUserID and LoginUserID values are converted to Int64, and a
    /// non-numeric value fails before the method body is reached.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IHZGSProjectBoxREST
    {
        #region 办件

        /// <summary>
        /// 获取当前登录用户所有Task
        /// </summary>
        /// <param name="LoginName"></param>
        /// <param name="mapServerName">数据服务地址</param>
        /// <returns></returns>
        [OperationContract]        
         [WebGet(UriTemplate = "GetTaskList?LoginName={LoginName}&mapServerName={mapServerName}")]
        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        TaskListResult GetTaskList(string LoginName, string mapServerName);

        /// <summary>
        /// Returns the same TaskListResult as GetTaskList, but it identifies the user by numeric ID
        /// rather than by login name. The creation calls make the same split: CreatNewTask takes a
        /// LoginName string, while CreatNewTaskByFile takes a numeric LoginUserID. A caller must
        /// therefore pick the overload that matches the identity it holds. Both list calls also
        /// pass mapServerName to choose the data service.
        /// </summary>
        [OperationContract]
       
       [WebGet(UriTemplate = "GetTaskListByLoginUserID?loginUserID={loginUserID}&mapServerName={mapServerName}")]
        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        TaskListResult GetTaskListByLoginUserID(Int64 loginUserID, string mapServerName);

        /// <summary>
        /// 获取所有的任务 备案登记
        /// </summary>
        /// <param name="mapServerName">数据服务地址</param>
        /// <returns></returns>
        [OperationContract]        
         [WebGet(UriTemplate = "GetAllTaskRegInfo?mapServerName={mapServerName}")]
        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        TaskRegListResult GetAllTaskRegInfo(string mapServerName);       

        /// <summary>
        /// 获取进行任务的相关信息
        /// </summary>
        /// <param name="LoginName"></param>
        /// <param name="mapServerName">数据服务地址</param>
        /// <returns></returns>
        [OperationContract]        
         [WebGet(UriTemplate = "GetNewTaskInfo?LoginName={LoginName}&mapServerName={mapServerName}")]
        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        NewTaskInfoResult GetNewTaskInfo(string LoginName, string mapServerName);
        
        /// <summary>
        /// 创建一个新的任务
        /// </summary>
        /// <param name="LayerIds"></param>
        /// <param name="GeometryType"></param>
        /// <param name="Geometry"></param>
        /// <param name="TaskName"></param>
        /// <param name="State"></param>
        /// <param name="NodeName"></param>
        /// <param name="Remark"></param>
        /// <param name="LoginName"></param>
        /// <param name="MapServerName"></param>
        /// <returns></returns>
        [OperationContract]        
         [WebGet(UriTemplate = "CreatNewTask?LayerIds={LayerIds}&GeometryType={GeometryType}&Geometry={Geometry}&TaskName={TaskName}&State={State}&NodeName={NodeName}&Remark={Remark}&LoginName={LoginName}&MapServerName={MapServerName}")]
        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        Rnt CreatNewTask(string LayerIds, string GeometryType, string Geometry, string TaskName, string State, string NodeName,string Remark,
            string LoginName, string MapServerName
            );

        /// <summary>
        /// 创建一个新的任务_ByFile
        /// </summary>
        /// <param name="GeometryType"></param>
        /// <param name="Geometry"></param>
        /// <param name="TaskName"></param>
        /// <param name="State"></param>
        /// <param name="NodeName"></param>
        /// <param name="Remark"></param>
        /// <param name="LoginUserID"></param>
        /// <param name="MapServerName"></param>
        /// <param name="fileUrl"></param>
        /// <param name="underUserIDs"></param>
        /// <returns></returns>
        [OperationContract]                
        [WebGet(UriTemplate = "CreatNewTaskByFile?GeometryType={GeometryType}&Geometry={Geometry}&TaskName={TaskName}&State={State}&NodeName={NodeName}&Remark={Remark}&LoginUserID={LoginUserID}&MapServerName={MapServerName}&fileUrl={fileUrl}&underUserIDs={underUserIDs}")]

        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        Rnt CreatNewTaskByFile(string GeometryType, string Geometry, string TaskName, string State, string NodeName, string Remark,long LoginUserID,string MapServerName
            ,string fileUrl,string underUserIDs);

        /// <summary>
        /// 查询某业务的人员信息
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetStaffInfo?ActiveID={ActiveID}&CaseNo={CaseNo}&FlowID={FlowID}")]
        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        TreeNodeSerializable GetStaffInfo(string ActiveID, String CaseNo,string FlowID);
             
        #endregion

        #region 管理中心办件

        /// <summary>
        /// 获取下一个阶段
        /// </summary>
        /// <param name="LoginName">管理员</param>
        /// <param name="LastNodeName"></param>
        /// <param name="MapServerName"></param>
        /// <returns></returns>
        [OperationContract]        
         [WebGet(UriTemplate = "GetNextStage?LoginName={LoginName}&LastNodeName={LastNodeName}&MapServerName={MapServerName}")]
        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        Rnt GetNextStage(String LoginName, String LastNodeName, string MapServerName);

        /// <summary>
        /// 业务转办
        /// </summary>
        /// <param name="LoginName"></param>
        /// <returns></returns>
        [OperationContract]        
         [WebGet(UriTemplate = "TransferOneTask?CaseID={CaseID}&UserIDs={UserIDs}&NodeName={NodeName}&Remark={Remark}&MapServerName={MapServerName}&LoginName={LoginName}")]
        [CityOperationInterceptor(InterceptionType.PERMITTED)]
        Rnt TransferOneTask(string CaseID, string UserIDs, string NodeName,
            string Remark,string MapServerName, string LoginName);

        #endregion

    }

}
