/*
 * Declares the WCF REST contract for the service. Each operation is an HTTP GET: query-string
 * values are bound by name from its UriTemplate into the method parameters, and the return value
 * is serialized as JSON. The monitorAlarm operations take the same inputs as the matching
 * MonitorAlarm methods, minus the out parameters, and return a Model.Result wrapper, while the
 * sync operations return Status. Only GetStockleakage declares a non-string parameter, type, which
 * the framework converts from the query string to int.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using static CityServer.BRAVIRO.DAL.DMAOper;
namespace CityServer.BRAVIRO
{
    /// <summary>
    /// The contract namespace qualifies the service's messages and metadata; it is not part of any
    /// request path.
    /// </summary>
    [ServiceContract(Namespace = "http://civ.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// A parameterless operation at the path "test" that returns a plain string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 同步第三方数据库数据
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "ThirdParty/SyncUserData?date={date}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncUserData(string date);

        /// <summary>
        /// Paging values arrive here as strings, and the results use the Results&lt;UserData&gt;
        /// wrapper rather than the Model.Result used by the monitorAlarm operations.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DMAOper/GetUsersTree?areaID={areaID}&pageIndex={pageIndex}&pageSize={pageSize}&info={info}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UserData> GetUsersTree(string areaID, string pageIndex, string pageSize, string info);

        /// <summary>
        /// Takes the same four query values as GetUsersTree, under a different path.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DMAOper/GetUsersMount?areaID={areaID}&pageIndex={pageIndex}&pageSize={pageSize}&info={info}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<UserData> GetUsersMount(string areaID, string pageIndex, string pageSize, string info);

        /// <summary>
        /// 获取漏损情况
        /// </summary>
        /// <param name="type">类型 1:夜间最小流量/日平均流量 其他:单位管长夜间净流量</param>
        /// <param name="areaId">小区</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorAlarm/GetStockleakage?type={type}&areaId={areaId}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Model.Result<Model.Stockleakage> GetStockleakage(int type, string areaId, string startTime, string endTime);

        /// <summary>
        /// 获取最小流量
        /// </summary>
        /// <param name="areaId">小区</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorAlarm/GetMinFlow?areaId={areaId}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Model.Result<Model.MinFlow> GetMinFlow(string areaId, string startTime, string endTime);

        /// <summary>
        /// 查看设备
        /// </summary>
        /// <param name="areaId">小区</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorAlarm/GetEquipment?areaId={areaId}&startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Model.Result<Model.EquipmentInfo> GetEquipment(string areaId, string startTime, string endTime);
        /// <summary>
        /// 同步缺失的历史数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncMissingHisData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncMissingHisData(string startTime, string endTime);

        /// <summary>
        /// 同步基表客户数据
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncCacheData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncCacheData(string startTime, string endTime);
    }
}
