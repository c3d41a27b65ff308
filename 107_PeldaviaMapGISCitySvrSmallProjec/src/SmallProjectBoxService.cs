using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.SmallProjectBox
{
    #region 接口定义
    /// <summary>
    /// 水务工程微服务工厂接口
    /// </summary>
    public interface ISmallProjectBoxFactory : IServiceFactory, ICloneable
    {

        /// <summary>
        /// 根据地块位置信息，查询所在地块名称及用户信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometry"></param>
        /// <param name="geometryType"></param>
        /// <param name="inSR"></param>
        /// <param name="where"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        QueryBiotopeResult QueryBiotope(string mapServerName,  string geometry, string geometryType, string inSR, string where,string layerName);



        /// <summary>
        /// 根据输入的户名id或者楼栋id获取对应图层中的字段。
        /// </summary>
        /// <param name="bookCode"></param>
        /// <param name="buildingCode"></param>
        /// <returns></returns>
        GetUserInfoResult GetUserInfo(string mapServerName, string bookCode,string buildingCode);


        

        /// <summary>
        /// 获取用水信息
        /// </summary>
        /// <param name="userCode"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        GetUserInfoResult GetWaterInfo(string mapServerName,string userCode,string startDate,string endDate);

        /// <summary>
        /// 换表信息查询
        /// </summary>
        /// <param name="Paging"></param>
        /// <param name="userId"></param>
        /// <param name="waterId"></param>
        /// <param name="changeDate"></param>
        /// <param name="changeReason"></param>
        /// <returns></returns>
        MeterChangeHistoryInfoResult GetMeterChangeHistory(string Paging, string userId, string waterId, string changeDate, string changeReason,string order);
    }


    /// <summary>
    /// 用户关系树服务 (SmallProjectBox) 开放的REST 接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface ISmallProjectBoxREST
    {
        #region 微服务方法

        /// <summary>
        /// 根据地块位置信息，查询所在地块名称及用户信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometry"></param>
        /// <param name="geometryType"></param>
        /// <param name="inSR"></param>
        /// <param name="where"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/SmallProjectBox/QueryBiotope?geometry={geometry}&geometryType={geometryType}&inSR={inSR}&where={where}&layerName={layerName}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        QueryBiotopeResult QueryBiotope(string mapServerName, string geometry, string geometryType, string inSR, string where,string layerName);



        /// <summary>
        /// 根据输入的户名id或者楼栋id获取对应图层中的字段。
        /// </summary>
        /// <param name="bookCode"></param>
        /// <param name="buildingCode"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/SmallProjectBox/GetUserInfo?bookCode={bookCode}&buildingCode={buildingCode}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        GetUserInfoResult GetUserInfo(string mapServerName, string bookCode,string buildingCode);
        


        /// <summary>
        /// 获取用水信息
        /// </summary>
        /// <param name="userCode"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/SmallProjectBox/GetWaterInfo?userCode={userCode}&startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        GetUserInfoResult GetWaterInfo(string mapServerName, string userCode, string startDate, string endDate);
        /// <summary>
        /// 换表信息查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="Paging"></param>
        /// <param name="userId"></param>
        /// <param name="waterId"></param>
        /// <param name="changeDate"></param>
        /// <param name="changeReason"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/SmallProjectBox/GetMeterChangeHistory?Paging={Paging}&userId={userId}&waterId={waterId}&changeDate={changeDate}&changeReason={changeReason}&order={order}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        MeterChangeHistoryInfoResult GetMeterChangeHistory(string mapServerName, string Paging, string userId, string waterId, string changeDate, string changeReason, string order);


		/// <summary>
        /// 根据输入的用户Id来获取用户详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getUserById/{id}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        User getUserById(String id);

				
				
        /// <summary>
        /// 根据输入的用户名称来获取用户详情
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getUserByUsername/{username}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        User getUserByUsername(String username);

				
				
        /// <summary>
        /// 列出所有用户
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "getUserList")]
        [CityOperationInterceptor(InterceptionType.Both)]
        List<User> getUserList();

				
				
        /// <summary>
        /// 添加用户
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "insert")]
        [CityOperationInterceptor(InterceptionType.Request)]
        void insert(System.IO.Stream stream);  //注：此处包含如何按照User对象交换数据

				
				
        /// <summary>
        /// 更新用户
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "update")]
        [CityOperationInterceptor(InterceptionType.Request)]
        void update(System.IO.Stream stream);

				
				
        /// <summary>
        /// 根据输入的用户Id删除该用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "deleteUserById/{id}")]
        [CityOperationInterceptor(InterceptionType.Both)]
        void deleteUserById(string id);
        #endregion
    }
    #endregion
}
