using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Config;
using Peldavia.MapGISCitySvr.Lawer.Util;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.DMA
{
    /// <summary>
    /// 区域分析操作
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IDMAREST
    {
        /// <summary>
        /// 绑定抄表点到分区
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <param name="areaNo">分区编号</param>
        /// <param name="areaLayerName">分区名</param>
        /// <param name="areaLevel">分区级别</param>
        /// <param name="meterLayerNames">抄表点名列表</param>
        /// <param name="meterNos">抄表点编号列表（逗号为分隔符）</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/BindMeterToArea?areaNo={areaNo}&areaLayerName={areaLayerName}&areaLevel={areaLevel}&meterLayerNames={meterLayerNames}&meterNos={meterNos}")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        Rnt BindMeterToArea(string mapServerName, string areaNo, string areaLayerName, string areaLevel, string meterLayerNames, string meterNos);

        /// <summary>
        /// 获取区域分析的配置
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/GetMDAConf")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        GetMDAConfResult GetMDAConf(string mapServerName);

        /// <summary>
        /// 获取DMA区域绑定的抄表点
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="areaLayerName">指定分区图层</param>
        /// <param name="areaNo">指定的着色分区的编号,为0表示全部分区</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/QueryAreaMeters?areaLayerName={areaLayerName}&areaNo={areaNo}")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        QuerySingleAreaBindedMetersResult QueryBindedMeters(string mapServerName, string areaLayerName, string areaNo);

        /// <summary>
        /// 对指定的分区解绑一个指定的抄表点
        /// </summary>
        /// <param name="areaLayerName">分区图层名称</param>
        /// <param name="areaNo">分区编号</param>
        /// <param name="meterLayerName">抄表点图层名称</param>
        /// <param name="meterNo">抄表点编号</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/UnBindAreaMeter?areaLayerName={areaLayerName}&areaNo={areaNo}&meterLayerName={meterLayerName}&meterNo={meterNo}")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        UnBindAreaMeterResult UnBindedMeter(string mapServerName, string areaLayerName, string areaNo, string meterLayerName, string meterNo);

        /// <summary>
        /// 过滤掉多选图层类型为抄表点但是未绑定的空间对象
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="meterLayerName">抄表点图层名称</param>
        /// <param name="meterNos">要进行过滤的空间对象的编号拼接字符串 例如 :121,1232,123,132,12,31,232，逗号分割</param>
        /// <returns>FilterUnBindedMeterResult</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/FilterUnBindedMeter?meterLayerName={meterLayerName}&meterNos={meterNos}")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        FilterUnBindedMeterResult FilterUnBindedMeter(string mapServerName, string meterLayerName, string meterNos);

        /// <summary>
        /// 过滤掉多选图层类型为抄表点但是未绑定的空间对象
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="stream">请求体:｛"meterLayerName":"","meterNos":”"｝</param>
        /// <returns>FilterUnBindedMeterResult</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/DMA/FilterUnBindedMeter")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        FilterUnBindedMeterResult FilterUnBindedMeterPost(string mapServerName, Stream stream);

        /// <summary>
        /// 为分区保存分析规则
        /// </summary>
        /// <param name="mapServerName">服务名(程序中用供标识，无关紧要)</param>
        /// <param name="areaNo">分区编号</param>
        /// <param name="areaLayerName">分区层名</param>
        /// <param name="ruleContent">规则内容</param>
        /// <returns>Rnt</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/SaveAreaRules?areaNo={areaNo}&areaLayerName={areaLayerName}&ruleContent={ruleContent}")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        Rnt SaveAreaRules(string mapServerName, string areaNo, string areaLayerName, string ruleContent);

        /// <summary>
        /// 为分区保存分析规则
        /// </summary>
        /// <param name="mapServerName">服务名(程序中用供标识，无关紧要)</param>
        /// <param name="stream">请求体:｛“areaNo”:"","areaLayerName":"",“ruleContent”:”"｝</param>
        /// <returns>Rnt</returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/DMA/SaveAreaRules")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        Rnt SaveAreaRulesPost(string mapServerName, Stream stream);

        /// <summary>
        /// 用户信息查询
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="geometry">几何查询条件</param>
        /// <param name="geometryType">几何查询条件的类型</param>
        /// <param name="inSR">查询几何的参考系</param>
        /// <param name="where">空间要素属性过滤条件</param>
        /// <param name="layerName">查询的图层名称</param>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/QueryUserInfo?geometry={geometry}&geometryType={geometryType}&inSR={inSR}&where={where}&layerName={layerName}")]
        [CityOperationInterceptor(InterceptionType.No)]
        QueryUserResult QueryUserInfo(string mapServerName, string geometry, string geometryType, string inSR, string where, string layerName);

        /// <summary>
        /// QueryAreasAndTheirRules
        /// </summary>
        /// <param name="mapServerName">mapServerName</param>
        /// <returns>QueryAreasAndTheirRulesResult</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/QueryAreasAndTheirRules")]
        [CityOperationInterceptor(InterceptionType.No)]
        QueryAreasAndTheirRulesResult QueryAreasAndTheirRules(string mapServerName);

        /// <summary>
        /// 泄漏分析
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="areaInfoList">分区名称列表</param>
        /// <param name="handleValueInfo">平均夜间流量</param>
        /// <param name="ruleType">分析类型</param>
        /// <param name="startDate">查看自a时刻以来漏损情况</param>
        /// <param name="endDate">至b时刻以来漏损情况</param>
        /// <param name="useHistoryResult">是否使用U指标</param>
        /// <returns>AnalysisLeakageResults</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/AnalysisLeakage?areaInfoList={areaInfoList}&handleValueInfo={handleValueInfo}&ruleType={ruleType}&startDate={startDate}&endDate={endDate}&useHistoryResult={useHistoryResult}")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        AnalysisLeakageResults AnalysisLeakage(string mapServerName, string areaInfoList, string handleValueInfo, string ruleType, string startDate, string endDate, bool useHistoryResult);

        /// <summary>
        /// 泄漏分析Post
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="stream">请求体</param>
        /// <returns>AnalysisLeakageResults </returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/DMA/AnalysisLeakage")]
        [CityOperationInterceptor(InterceptionType.ServiceMethod)]
        AnalysisLeakageResults AnalysisLeakagePost(string mapServerName, Stream stream);

        /// <summary>
        /// 单一DMA分区分析
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="areaLayerFlag">分区图层</param>
        /// <param name="areaFlag">分区级别</param>
        /// <param name="geometry">几何查询条件</param>
        /// <param name="geometryType">几何查询条件的类型</param>
        /// <param name="inSR">查询几何的参考系</param>
        /// <param name="returnHistoryRsult">是否返回历史数据进行比照</param>
        /// <param name="level">分区级别</param>
        /// <param name="startDate">起始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="tempDMA">临时DMA</param>
        /// <returns>DmaSingleAreaAnalisisResult </returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/DmaSingleAreaAnalisis?areaLayerFlag={areaLayerFlag}&areaFlag={areaFlag}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&returnHistoryRsult={returnHistoryRsult}&level={level}&startDate={startDate}&endDate={endDate}&tempDMA={tempDMA}")]
        [CityOperationInterceptor(InterceptionType.No)]
        DmaSingleAreaAnalisisResult DmaSingleAreaAnalisis(string mapServerName, string areaLayerFlag, string areaFlag, string geometry, string geometryType, string inSR, string returnHistoryRsult, string level, string startDate, string endDate, string tempDMA);

        /// <summary>
        /// 查询一级DMA分区的流量和用水量
        /// </summary>
        /// <param name="mapServerName">mapServerName</param>
        /// <param name="startYear">起始年份</param>
        /// <param name="startMonth">起始月份</param>
        /// <param name="endYear">结束年份</param>
        /// <param name="endMonth">结束月份</param>
        /// <returns>AnalysisLeakageResults </returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/QueryOneLevelDMA?startYear={startYear}&startMonth={startMonth}&endYear={endYear}&endMonth={endMonth}")]
        [CityOperationInterceptor(InterceptionType.No)]
        AnalysisLeakageResults QueryOneLevelDMA(string mapServerName, string startYear, string startMonth, string endYear, string endMonth);

        /// <summary>
        /// 查询二级DMA分区的流量和用水量
        /// </summary>
        /// <param name="mapServerName">mapServerName</param>
        /// <param name="layerName">layerName</param>
        /// <param name="layerID">layerID</param>
        /// <param name="geometry">geometry</param>
        /// <param name="geometryType">geometryType</param>
        /// <param name="InSR">InSR</param>
        /// <param name="startYear">起始年份</param>
        /// <param name="startMonth">起始月份</param>
        /// <param name="endYear">结束年份</param>
        /// <param name="endMonth">结束月份</param>
        /// <returns>AnalysisLeakageResults</returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DMA/QueryTwoLevelDMA?layerName={layerName}&layerID={layerID}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&startYear={startYear}&startMonth={startMonth}&endYear={endYear}&endMonth={endMonth}")]
        [CityOperationInterceptor(InterceptionType.No)]
        AnalysisLeakageResults QueryTwoLevelDMA(string mapServerName, string layerName, string layerID, string geometry, string geometryType, string InSR, string startYear, string startMonth, string endYear, string endMonth);
    }

    /// <summary>
    /// 查询类型
    /// </summary>
    public enum QUERY_RTYPE : short
    {
        /// <summary>
        /// 无条件过滤，查询全部（缺省）
        /// </summary>
        QUERY_ALL = 0,

        /// <summary>
        /// 矩形框，指定左上角X、Y和右下角X、Y
        /// </summary>
        QUERY_RECT = 1,

        /// <summary>
        /// 圆形，指定圆心X、Y和半径
        /// </summary>
        QUERY_CIRCLE = 2,

        /// <summary>
        /// 多边形，指定多边形起点和终点XY
        /// </summary>
        QUERY_POLYGON = 4,

        /// <summary>
        /// 线，指定线起点和终点XY及缓冲区半径
        /// </summary>
        QUERY_LOCLIN = 5,

        /// <summary>
        /// 点，指定点XY
        /// </summary>
        QUERY_POINT = 8,

        /// <summary>
        /// 过滤条件
        /// </summary>
        QUERY_CONTION = 16
    }

    /// <summary>
    /// 查询过程控制类
    /// </summary>
    public enum QUERY_FLG : int
    {
        /// <summary>
        /// 启动新的查询（缺省）
        /// </summary>
        QUERY_FIRST = 0,

        /// <summary>
        /// 在上次查询结果上继续查询
        /// </summary>
        QUERY_NEXT = 1
    }
}
