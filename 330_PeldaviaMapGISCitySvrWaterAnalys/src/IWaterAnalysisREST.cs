/*
 * Declares the HTTP routes of a water-analysis web service. Each operation maps a URL under
 * {mapServerName}/WaterAnalysis to a method whose parameters are filled from that path segment and
 * from the query string. Read operations use WebGet. Several operations come in pairs: a GET form
 * that takes every field as a query value, and a POST form at the same path that takes the raw
 * request body as a Stream. Every operation carries
 * CityOperationInterceptor(InterceptionType.Socket), so each one is marked for that interception.
 * All inputs arrive as strings, so converting and checking numbers, dates and ID lists is left to
 * the implementing class.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    /// <summary>
    /// WCF matches each {name} in a UriTemplate to the method parameter of that name without regard
    /// to case, which is why parameters spelled MapServerName, geometryType or InSR still bind. A
    /// query variable left out of a request leaves its string parameter null. The Namespace set
    /// here is the XML namespace of the contract, not an address the service listens on.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface IWaterAnalysisREST
    {
        /// <summary>    
        /// 获取指定站点最新监测数据  
        /// </summary>    
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/RealtimeDataByStationName?stationName={stationName}&tag={tag}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        String GetRealtimeDataByStationName(String mapServerName, String stationName, String tag);

        /// <summary>    
        /// 获取指定站点历史监测数据  
        /// </summary>    
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/HistoryByNameAndTimespan?stationName={stationName}&start={start}&end={end}&tag={tag}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        String GetHistoryByNameAndTimespan(String mapServerName, String stationName, String start, String end, String tag);

        /// <summary>  
        /// 获取营业历史数据  
        /// </summary>  
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/BusinessHistoryByNameAndTimespan?stationName={stationName}&start={start}&end={end}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        String GetYYHistoryByNameAndTimespan(String mapServerName, String stationName, String start, String end);

        /// <summary>    
        /// 获取实时监测数据  
        /// </summary>  
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/GetRealtimeDataAll?fields={fields}&xy={xy}&tag={tag}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        String GetRealtimeDataAll(String mapServerName, String fields, String xy, String tag);

        /// <summary>    
        /// 获取历史监测数据TOP   
        /// </summary>  
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/GetHistoryTop?field={field}&top={top}&sortfield={sortfield}&stationfield={stationfield}&station={station}&tag={tag}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        String GetHistoryTop(String mapServerName, String field, String top, String sortfield, String stationfield, String station, String tag);

        /// <summary>
        /// 获取用户用水历史信息
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/GetUserWaterUseHistory?UserNo={userno}&StartDate={startdate}&EndDate={enddate}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        SingleUserWaterUseHistory GetUserWaterUseHistory(String mapServerName, String UserNo, String StartDate, String EndDate);

        /// <summary>
        /// 绑定用户设备
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/BindUserToEquip?UserIDs={UserIDs}&LayerName={LayerName}&EquipID={EquipID}&operatorID={operatorID}&operatorName={operatorName}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt BindUserToEquip(String mapServerName, String UserIDs, String LayerName, String EquipID, String operatorID, String operatorName);

        /// <summary>
        /// POST twin of BindUserToEquip at the same path; WCF tells the two apart only by HTTP
        /// method. A Stream parameter has to be the only body parameter, so mapServerName still
        /// comes from the path while the body is handed to the implementation unread, and its
        /// format is decided there.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/WaterAnalysis/BindUserToEquip")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt BindUserToEquipPost(String mapServerName, Stream stream);

        //解绑用户设备 ：[0解绑用户到设备表]-[1设施解绑-空间属性中添加用户ID]
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/UnbindUserToEquip?UserIDs={UserIDs}&operatorID={operatorID}&operatorName={operatorName}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt UnbindUserToEquip(String mapServerName, String UserIDs, String operatorID, String operatorName);


        /// <summary>
        /// Same pairing as the bind routes: this POST form drops the UserIDs, operatorID and
        /// operatorName query values of UnbindUserToEquip and gives the implementation the request
        /// body as a Stream instead.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/WaterAnalysis/UnbindUserToEquip")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt UnbindUserToEquipPost(String mapServerName, Stream stream);
       
        //获取日志
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryBindLog?startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        BindLogResult QueryBindLog(String mapServerName,String startDate,String endDate);

        //查询用户信息
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryUserInfo?IsBinded={IsBinded}&Paging={Paging}&MeterBook={MeterBook}&Address={Address}&UserName={UserName}&UserID={UserID}&MeterNum={MeterNum}&WhereStr={WhereStr}&OrderBy={OrderBy}&SortType={SortType}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryUserResult QueryUserInfo(String mapServerName, String IsBinded, String Paging, String MeterBook, String Address, String UserName, String UserID,String MeterNum,String WhereStr,String OrderBy,String SortType);

        /// <summary>
        /// In the POST form none of the ten QueryUserInfo filter values, such as WhereStr, OrderBy
        /// or Paging, is bound by WCF. The implementation must pull whatever it needs out of the
        /// Stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/WaterAnalysis/QueryUserInfo")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryUserResult QueryUserInfoPost(String mapServerName, Stream stream);

        //查询用户的UserID
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryUserIDs?IsBinded={IsBinded}&MeterBook={MeterBook}&Address={Address}&UserName={UserName}&UserID={UserID}&MeterNum={MeterNum}&Geometry={Geometry}&GeometryType={GeometryType}&inSR={inSR}&Where={Where}&LayerNames={LayerNames}&GisFields={GisFields}&MeterLocation={MeterLocation}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryUserIDResult QueryUserIDs(String MapServerName, String IsBinded, String MeterBook, String Address, String UserName, String UserID, String MeterNum,String Geometry, String geometryType, String InSR, String Where, String LayerNames, String GisFields, String MeterLocation);

        /// <summary>
        /// POST form of QueryUserIDs. The GET form takes thirteen query values besides the map
        /// server name, among them a Geometry string with its GeometryType and inSR. Here none of
        /// them is bound, and the body Stream is all the implementation receives.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/WaterAnalysis/QueryUserIDs")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryUserIDResult QueryUserIDsPost(String mapServerName, Stream stream);

        //根据USERID查询用户信息
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryUserInfoByUserIDs?UserIDs={UserIDs}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryUserResult QueryUserInfoByUserIDs(String MapServerName, String UserIDs);
        //根据USERID查询用户信息
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/ExportUserInfoByUserIDs?UserIDs={UserIDs}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryUserResult ExportUserInfoByUserIDs(String MapServerName, String UserIDs);
        /// <summary>
        /// WebInvoke without a Method defaults to POST, so this is the POST form of
        /// ExportUserInfoByUserIDs at the same path as the GET route above. It returns the same
        /// QueryUserResult type as QueryUserInfoByUserIDs.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/WaterAnalysis/ExportUserInfoByUserIDs")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryUserResult ExportUserInfoByUserIDsPost(String MapServerName, Stream stream);
        /// <summary>
        /// Returns a GetTableFieldInfoResult for the table named in the TableName query value,
        /// which reaches the implementation as the raw string from the URL.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/GetTableFieldInfo?TableName={TableName}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        GetTableFieldInfoResult GetTableFieldInfo(String mapServerName, String TableName);

        /// <summary>
        /// TopNum is declared as a string like every other query value. A request such as TopNum=10
        /// reaches the implementation as the text 10, so parsing the number, and deciding how to
        /// answer a non-numeric value, both happen there.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/GetMatching?TableName={TableName}&FieldName={FieldName}&InputValue={InputValue}&TopNum={TopNum}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        GetMatchingResult GetMatching(String mapServerName, String TableName, String FieldName, String InputValue,String TopNum);

        //查询持续用水监控量
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryWaterUseInfo?startTime={startTime}&endTime={endTime}&userId={userId}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryWaterUseResult QueryWaterUseInfo(String mapServerName,String startTime,String endTime,String userId);

        //查询多个表计总量
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryMetersTotalWaterUse?startTime={startTime}&endTime={endTime}&userIds={userIds}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryMetersTotalWaterUseResult QueryMetersTotalWaterUse(String mapServerName,String startTime,String endTime,String userIds);

        //查询scada实时监控
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryScadaRealtimeData?siteIds={siteIds}&layerNames={layerNames}&policeIsAllShow={policeIsAllShow}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryScadaRealDataResult QueryScadaRealtimeData(String mapServerName, String siteIds, String layerNames, String policeIsAllShow);

        //查询Scada实时监控,POST
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/WaterAnalysis/QueryScadaRealtimeData")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryScadaRealDataResult QueryScadaRealtimeDataPost(String mapServerName, Stream stream);

        //根据某一站点Id，查询某一属性值，在某一时刻（或者时间段）的历史数据集合在同一时刻（或者时间段）内，Scada系统的历史记录。
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryScadaHistorySingleData?siteId={siteId}&sName={sName}&startTime={startTime}&endTime={endTime}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryScadaHistorySingleDataResult QueryScadaHistorySingleData(String mapServerName, String siteId, String sName, String startTime, String endTime);

        //根据某一站点Id，查询某一属性值，在某一时刻（或者时间段）的历史数据集合
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/WaterAnalysis/QueryScadaHistorySingleData")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryScadaHistorySingleDataResult QueryScadaHistorySingleDataPost(String mapServerName, Stream stream);
        
        //获取 按月统计的总水量
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/StatisticsTotalWaterUseByMonth?userIds={userIds}&startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        StatisticsTotalWaterUseByMonthResult StatisticsTotalWaterUseByMonth(String mapServerName, String userIds,String startDate,String endDate);

        /// <summary>
        /// POST form of StatisticsTotalWaterUseByMonth. The GET form carries userIds, startDate and
        /// endDate in the URL, while this one passes the body over as a Stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/WaterAnalysis/StatisticsTotalWaterUseByMonth")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        StatisticsTotalWaterUseByMonthResult StatisticsTotalWaterUseByMonthPost(String mapServerName,Stream stream);

        //水司设置的scada系统属性 的 字段名与定义，方便后台人员获取值
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/GetScadaInfo")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        GetScadaInfoResult GetScadaInfo(String mapServerName);

        /// <summary>
        /// Filters meter projects by Name, Type, UserNum and BoxNum, with Paging passed through as
        /// text. Unlike AddMeterProject and EditMeterProject, it takes no Area or Schedule.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryMeterProject?Name={Name}&Type={Type}&UserNum={UserNum}&BoxNum={BoxNum}&Paging={Paging}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        QueryMeterProjectResult QueryMeterProject(String mapServerName,String Name,String Type,String UserNum,String BoxNum,String Paging);

        /// <summary>
        /// Takes six meter-project fields as query values of an HTTP GET and answers with an Rnt,
        /// the same return type used by the bind, unbind and state-change operations. The POST
        /// route below is its counterpart at the same path.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/AddMeterProject?Name={Name}&Type={Type}&UserNum={UserNum}&BoxNum={BoxNum}&Area={Area}&Schedule={Schedule}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt AddMeterProject(String mapServerName,String Name,String Type,String UserNum,String BoxNum,String Area,String Schedule);

        /// <summary>
        /// POST counterpart of AddMeterProject. Only the map server name is bound from the URL; the
        /// six fields that the GET form reads from the query string are not bound here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/WaterAnalysis/AddMeterProject")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt AddMeterProjectPost(String mapServerName, Stream stream);

        /// <summary>
        /// Takes the same six fields as AddMeterProject plus an ID query value, and also reports
        /// its outcome through an Rnt.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/EditMeterProject?ID={ID}&Name={Name}&Type={Type}&UserNum={UserNum}&BoxNum={BoxNum}&Area={Area}&Schedule={Schedule}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt EditMeterProject(String mapServerName, String ID, String Name, String Type, String UserNum, String BoxNum, String Area, String Schedule);

        /// <summary>
        /// POST counterpart of EditMeterProject. As with the other Stream operations, the map
        /// server name path segment is the only value bound from the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/WaterAnalysis/EditMeterProject")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt EditMeterProjectPost(String mapServerName, Stream stream);

        /// <summary>
        /// Clients reach this through the path DeleteMeterProject, singular, while the method is
        /// DeleteMeterProjects. IDs arrives as one string, and there is no POST form of this route.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/DeleteMeterProject?IDs={IDs}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt DeleteMeterProjects(String mapServerName, String IDs);
        
        /// <summary>
        /// 根据图面点击范围查询该范围内表具信息
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryMeterState?Geometry={Geometry}&GeometryType={GeometryType}&LayerName={LayerName}&InSR={InSR}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        MeterInfoListResult QueryMeterState(String mapServerName, String Geometry, string GeometryType, String LayerName, String InSR);


        //查询用户信息
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/QueryUserStateInfo?LayerName={LayerName}&MeterId={MeterId}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        UserStateInforesult QueryUserStateInfo(String mapServerName, String LayerName, String MeterId);

        //修改用户状态
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/WaterAnalysis/ModifyUserState?UserId={UserId}&Oper={Oper}")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        Rnt ModifyUserState(String mapServerName, String UserId, String Oper);

        /// <summary>
        /// ValidEquip exists only as a POST route with a Stream body, so unlike most operations
        /// here it has no GET form that takes query values.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method="POST",UriTemplate = "{mapServerName}/WaterAnalysis/ValidEquip")]
        [CityOperationInterceptor(InterceptionType.Socket)]
        ValidEquipResult ValidEquip(String mapServerName, Stream stream);
    }
}
