/*
 * Declares a WCF REST contract whose operations are reached over HTTP, most of them as GET calls
 * where WebGet binds query-string values to method parameters through each UriTemplate. Five
 * operations also have a POST twin on the same path, minus the query part, that receives the raw
 * request body as a Stream, so the implementing class must read and parse that body itself. Every
 * operation carries the same OperationContract and CityOperationInterceptor pair, so a new
 * operation should repeat both attributes to behave like the rest.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.RENTELINProjectBox
{
    /// <summary>
    /// The Namespace set here qualifies the contract name in the service metadata. Changing it
    /// changes the contract identity that configured endpoints and generated clients refer to, even
    /// if no operation changes.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-platform.example/civ")]
    public interface IHFRQProjectBoxREST
    {
        /// <summary>
        /// UriTemplate variables bind to parameters by name, not by position, so the template order
        /// (isBinded, cbcNum, cbcAddress, yqAddress, paging, whereStr) can differ from the
        /// parameter order below. The match ignores case, which is how GetProjectData's {paging},
        /// {type} and {where} reach Paging, Type and Where. If a query variable is missing from the
        /// request, its string parameter arrives as null, so the implementation has to handle null
        /// for each of these six filters. The interceptor argument combines three InterceptionType
        /// flags into one value with a bitwise OR.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate="QueryUserInfo?isBinded={isBinded}&cbcNum={cbcNum}&cbcAddress={cbcAddress}&yqAddress={yqAddress}&paging={paging}&whereStr={whereStr}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        QueryUserResult QueryUserInfo(string isBinded, string paging,string cbcNum,string cbcAddress, string yqAddress,string whereStr);

        //解绑住户信息
        [OperationContract]
        [WebGet(UriTemplate = "UnbindUserToEquip?UserIDs={UserIDs}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt UnbindUserToEquip(string UserIDs);
        /// <summary>
        /// POST twin of the UnbindUserToEquip GET above. Both share the path UnbindUserToEquip, and
        /// WCF picks one or the other by HTTP method. Because the parameter is a Stream, WCF does
        /// not deserialize the body. The UserIDs that the GET form binds from the query string must
        /// instead be read from the raw body by the implementation, so client and server have to
        /// agree on that body format.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "UnbindUserToEquip")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt UnbindUserToEquipPost(Stream stream);

        //绑定住户信息
        [OperationContract]
        [WebGet(UriTemplate="BindUserToEquip?UserIDs={UserIDs}&EquipID={EquipID}&loginName={loginName}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt BindUserToEquip(string UserIDs, string EquipID, string loginName);

        //一键绑定
        [OperationContract]
        [WebGet(UriTemplate="BindAllUserToEquip?EquipID={EquipID}&loginName={loginName}&cbcNum={cbcNum}&cbcAddress={cbcAddress}&yqAddress={yqAddress}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt BindAllUserToEquip(string EquipID, string loginName, string cbcNum, string cbcAddress, string yqAddress);

        //获取所有表字段信息
        [OperationContract]
        [WebGet(UriTemplate="GetTableFieldInfo?tableName={tableName}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        GetTableFieldInfoResult GetTableFieldInfo(string tableName);

        //获取工程信息
        [OperationContract]
        [WebGet(UriTemplate="GetProjectData?paging={paging}&type={type}&where={where}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        GetProjectResult GetProjectData(string Paging, string Type, string Where);

        //工程操作
        [OperationContract]
        [WebGet(UriTemplate="ProjectOperation?type={type}&AssignmentID={AssignmentID}&AssignmentContent={AssignmentContent}&ProjectName={ProjectName}&AssBeginTime={AssBeginTime}&Construction={Construction}&ProjectManager={ProjectManager}&Linkman={Linkman}&LinkmanNum={LinkmanNum}&AssignmentPrjMan={AssignmentPrjMan}&ProjectContent={ProjectContent}&Remark={Remark}&mapServerName={mapServerName}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt ProjectOperation(string Type, string AssignmentID, string AssignmentContent, string ProjectName, string AssBeginTime, string Construction, string ProjectManager, string Linkman, string LinkmanNum, string AssignmentPrjMan, string ProjectContent, string Remark, string mapServerName);

        //通过站点获取用户ID
        [OperationContract]
        [WebGet(UriTemplate="QueryEffectUserIds?StandpipeNos={StandpipeNos}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt QueryEffectUserIds(string StandpipeNos);
        /// <summary>
        /// POST twin of QueryEffectUserIds, dispatched by HTTP method on the same path. The request
        /// data arrives as an unparsed body Stream instead of a query string. This avoids the URL
        /// length limits that a long StandpipeNos value in the GET form can run into.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "QueryEffectUserIds")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt QueryEffectUserIdsPost(Stream stream);

        //获取可影响用户信息
        [OperationContract]
        [WebGet(UriTemplate = "QueryEffectUserInfo?startRcd={startRcd}&endRcd={endRcd}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        QueryUserResult QueryEffectUserInfo(int StartRcd, int EndRcd);

        //创建邮件附件
        [OperationContract]
        [WebGet(UriTemplate = "CreatMailFile?Mail={Mail}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt CreatMailFile(string Mail);

        //获取作业情况列表
        [OperationContract]
        [WebGet(UriTemplate = "GetJobList?StartTime={StartTime}&endTime={EndTime}&Parolman={Parolman}&Type={Type}&Paging={Paging}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        JobListResult GetJobList(string StartTime, string EndTime, string Parolman, string Type, string Paging);

        //导出作业情况列表到excel文件
        [OperationContract]
        [WebGet(UriTemplate = "ExportToXls?StartTime={StartTime}&endTime={EndTime}&Parolman={Parolman}&Type={Type}&Paging={Paging}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt ExportToXls(string StartTime, string EndTime, string Parolman, string Type, string Paging);

        //作业情况操作
        [OperationContract]
        [WebGet(UriTemplate = "JobOperation?ID={ID}&StartTime={StartTime}&endTime={EndTime}&Parolman={Parolman}&Type={Type}&Remark={Remark}&OperType={OperType}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt JobOperation(int ID, string StartTime, string EndTime, string Parolman, string Type, string Remark, string OperType);

        //获取服务站点列表
        [OperationContract]
        [WebGet(UriTemplate = "GetServicePlaceInfos")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        ServicePlaceInfoResult GetServicePlaceInfos();

        //服务站点操作
        [OperationContract]
        [WebGet(UriTemplate = "ServicePlaceOper?ID={ID}&Name={Name}&Geometry={Geometry}&State={State}&oper={oper}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt ServicePlaceOper(int ID, string Name, string Geometry, string State, string oper);
        /// <summary>
        /// In the GET form above, ID is an int converted from the query string, so a non-numeric ID
        /// fails conversion before the method runs, and a missing ID arrives as 0. This POST form
        /// gets the body as a Stream with no such conversion. Parsing and checking ID, Name,
        /// Geometry, State and oper is therefore left to the implementation. A Geometry value sent
        /// in the body also stays out of the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",UriTemplate = "ServicePlaceOper")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        Rnt ServicePlaceOperPost(Stream stream);

        //按照服务站点统计设备数
        [OperationContract]
        [WebGet(UriTemplate = "CollectionEquipmentByServicePlace?ID={ID}&Geometry={Geometry}&LayerIds={LayerIds}&MapServerName={MapServerName}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        CollectionResult CollectionEquipmentByServicePlace(int ID, string Geometry, string LayerIds, string MapServerName);
        /// <summary>
        /// POST twin of CollectionEquipmentByServicePlace, sharing its path and chosen by HTTP
        /// method, with the body passed unparsed as a Stream. The GET form takes a plural LayerIds
        /// plus a Geometry string, which can grow long in a query string. The body carries that
        /// data instead, and the implementation must parse it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",UriTemplate = "CollectionEquipmentByServicePlace")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        CollectionResult CollectionEquipmentByServicePlacePost(Stream stream);

        //按照服务站点统计用户数
        [OperationContract]
        [WebGet(UriTemplate = "CollectionUserNumByServicePlace?ID={ID}&Geometry={Geometry}&LayerId={LayerId}&Field={Field}&MapServerName={MapServerName}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        CollectionResult CollectionUserNumByServicePlace(int ID, string Geometry, string LayerId, string Field, string MapServerName);
        /// <summary>
        /// POST twin of CollectionUserNumByServicePlace, again sharing the path and dispatched by
        /// HTTP method with an unparsed body Stream. Unlike the equipment count above, this GET
        /// form takes a single LayerId plus a Field rather than LayerIds. Code that reads this body
        /// cannot reuse the equipment variant's parameter layout unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",UriTemplate = "CollectionUserNumByServicePlace")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        CollectionResult CollectionUserNumByServicePlacePost(Stream stream);

        //查询台账
        [OperationContract]
        [WebGet(UriTemplate = "QueryList?MeterBook={MeterBook}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        ListResult QueryList(string MeterBook);

        //创建探测记录
        [OperationContract]
        [WebGet(UriTemplate = "OperateMeterBook?type={type}&bookNumber={bookNumber}&reporter={reporter}&centerPoint={centerPoint}&geometry={geometry}&area={area}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        MeterBookOperResult OperateMeterBook(string type, string bookNumber, string reporter, string centerPoint, string geometry, string area);

        //统计工作量
        [OperationContract]
        [WebGet(UriTemplate = "StatWorkload?ClassName={ClassName}&startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        WorkloadResult StatWorkload(string ClassName, string startDate, string endDate);

        //统计服务站点数量
        [OperationContract]
        [WebGet(UriTemplate = "StatOrderPosition?startTime={startTime}&endTime={endTime}&servicePlace={servicePlace}&type={type}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        StatOrderResult StatOrderPosition(string startTime, string endTime, string servicePlace, string type);

        //查询所有班别名
        [OperationContract]
        [WebGet(UriTemplate = "QueryClassName")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        ClassInfoResult QueryClassName();

        //首页概览界面(模块1)
        [OperationContract]
        [WebGet(UriTemplate = "QueryOverviewInfo")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        OverviewInfoResult QueryOverviewInfo();

        //查询用户详细信息
        [OperationContract]
        [WebGet(UriTemplate = "QueryDetailInfo?IDs={IDs}")]
        [CityOperationInterceptor(InterceptionType.Request | InterceptionType.Response | InterceptionType.Exception)]
        DetailInfoResult QueryDetailInfo(string IDs);
    }
}
