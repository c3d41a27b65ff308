using System;
using System.Collections.Generic;
using System.ServiceModel;
using RalveNia.DAL.Model;
using System.IO;
using System.ServiceModel.Web;
namespace Peldavia.MapGISCitySvr.CityServer_ProjectPatrolAndConstruction
{
    /// <summary>
    /// 极简风格服务接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IProjectPatrolAndConstructionREST
    {

        #region 移动端接口

        /// <summary>
        /// 从项目字典表中查找所有的项目工程信息
        /// </summary>
        /// <param name="userId">用户id</param>  
        /// <returns>项目工程名称列表</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "QueryProjectNameList?userId={userId}")]
        List<ProjectDictionary> QueryProjectNameList(string userId);

        /// <summary>
        /// 上传文件（图片或视频）
        /// </summary>
        /// <param name="fileName">文件名称(由时间编码+用户名称组成)</param>
        /// <param name="tableName">表名(目前有projectNum与constructNum)</param>
        /// <param name="infoNo">上报类型(目前有conIns与conRec)</param>
        /// <param name="file">文件</param>
        /// <returns>操作结果</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ParameterCheck)]
        [OperationContract]
        [ WebInvoke(UriTemplate = "UploadFile?fileName={fileName}&tableName={tableName}&infoNo={infoNo}")]
        string UploadFile(string fileName, Stream file, string tableName, string infoNo);

        /// <summary>
        /// 获取施工负责人与监理信息
        /// </summary>
        /// <returns>角色列表</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRoleList")]
        List<Role> GetRoleList();

        /// <summary>
        /// 获取施工负责人与监理列表
        /// </summary>
        /// <param name="roleCode">角色编码(施工负责人传2197,监理传2190)</param>
        /// <returns>施工负责人与监理的列表</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetUserList?roleCode={roleCode}")]
        List<ConstructionUser> GetUserList(string roleCode);

        /// <summary>
        /// 绑定施工负责人表与人员表
        /// </summary>
        /// <param name="userId">用户编码</param>
        /// <param name="coding">工程编码</param>
        /// <param name="type">施工类型（施工负责人为:负责;监理为:监理）</param>
        /// <returns>返回结果</returns>
         [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
         [OperationContract]
         [WebInvoke(Method = "GET", UriTemplate = "AddConstructionMan?userId={userId}&coding={coding}&type={type}")]
         Rnt AddConstructionMan(string userId, string coding, string type);
       
         /// <summary>
         /// 添加施工人员
         /// </summary>
         /// <param name="ouID">施工单位或监理部门编码</param>
         /// <param name="name">施工人员姓名</param>
         /// <param name="loginName">施工人员登录名(唯一)</param>
         /// <param name="loginPwd">施工人员登录密码</param>
         /// <param name="type">施工类型（施工负责人、施工、监理）</param>
         /// <returns>返回结果</returns>
         [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
         [OperationContract]
         [WebInvoke(Method = "GET", UriTemplate = "AddSupOrConsMan?ouID={ouID}&name={name}&loginName={loginName}&loginPwd={loginPwd}&type={type}")]
        Rnt AddSupOrConsMan(string ouID, string name, string loginName, string loginPwd, string type);
        /// <summary>
        /// 删除施工负责人
        /// </summary>
        /// <param name="userId">用户编码</param>
        /// <returns>返回结果</returns>
         [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
         [OperationContract]
         [WebInvoke(Method = "GET", UriTemplate = "DelConstructionMan?userId={userId}")]
        Rnt DelConstructionMan(string userId);

        /// <summary>
        /// 控制施工人员、监理、施工负责人人员的分页
        /// </summary>
        /// <param name="loginName">登录名</param>  
        /// <param name="pageIndex">当前页码</param> 
        /// <param name="pageSize">页面大小</param> 
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <returns>查询施工负责人表里面重复人员个数、查询施工负责人信息列表表里的总个数以及分页后的施工负责人等的信息</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetConstructionManList?loginName={loginName}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        QueryContructionManListResult GetConstructionManList(string loginName,
            int pageIndex, int pageSize, string sortFields, string direction);


        /// <summary>
        /// 施工人表excise=1
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>返回结果</returns>
         [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
         [OperationContract]
         [WebInvoke(Method = "GET", UriTemplate = "SetContructionExist?userId={userId}")]
        Rnt SetContructionExist(string userId);
        /// <summary>
        /// 获取移动端施工部门人员列表
        /// </summary>
        /// <param name="type">施工类型</param>
        /// <returns>施工部门人员列表</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ParameterCheck)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ConstructionUsers?type={type}")]
        List<ConstructionUsers> GetConstructionUsers(string type);

        /// <summary>
        /// 获取移动端管理部门人员列表
        /// </summary>
        /// <returns>管理部门人员列表</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ParameterCheck)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ManagerUsers")]
        List<ConstructionUser> GetManagerUsers();
        /// <summary>
        /// 根据用户编码获取通知巡视过的项目列表
        /// </summary>
        /// <param name="userid">用户编码</param>
        /// <returns>巡视过的项目列表</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ParameterCheck)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetNotifiedPatrolInfoProjectList?userid={userid}")]
        List<ProjectInfo> GetNotifiedPatrolInfoProjectList(string userid);
        /// <summary>
        /// 获取施工或监理部门列表
        /// </summary>
        /// <param name="type">施工类型</param>
        /// <returns>施工或监理部门列表</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ParameterCheck)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetSupOrConDepartmentList?type={type}")]
        List<DepartmentInfo> GetSupOrConDepartmentList(string type);
        /// <summary>
        /// 插入巡视信息
        /// </summary>
        /// <param name="pp">巡视信息</param>
        /// <returns>操作结果</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "InsertProjectPatrolInfo")]
        Rnt InsertProjectPatrolInfo(ProjectPatrolByMobile pp);

        /// <summary>
        /// 插入施工信息
        /// </summary>
        /// <param name="cl">施工信息</param>
        /// <returns>操作结果</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "InsertConstructionInfo")]
        Rnt InsertConstructionInfo(ConstructLog cl);
        /// <summary>
        /// 插入监理信息
        /// </summary>
        /// <param name="sl">监理信息</param>
        /// <returns>操作结果</returns>
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.AccessAuthorization)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "InsertSuperviseInfo")]
        Rnt InsertSuperviseInfo(SuperviseLog sl);
        #endregion
    }
}
