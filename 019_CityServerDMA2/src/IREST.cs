/*
 * Declares the HTTP and JSON contract of a WCF service for district metered areas: area trees,
 * sensor and customer mounting, water balance, leakage evaluation, alarms, cycle settings and
 * summary reports. Each operation is bound to a URL route by UriTemplate, and every response is
 * serialized as JSON. GET routes take their inputs from query-string variables whose names must
 * match the method's parameter names. The routes whose method names end in Post use WebInvoke with
 * no Method, which WCF treats as POST, and they receive the request body as a raw Stream that the
 * implementing class must read and parse itself. Results come back wrapped in Results, Result,
 * Result2, Result3 or Status, or as plain dictionaries, lists, settings objects or raw Message
 * values.
 */
using CityServer.DMA.SupportClasses;
using CityServer.DMA2.Model;
using CityServer.DMA2.SupportClasses;
using DMABalance = CityServer.DMA2.SupportClasses.DMABalance;
using DayTimeRange = CityServer.DMA2.SupportClasses.DayTimeRange;
using MnfTimeRange = CityServer.DMA2.SupportClasses.MnfTimeRange;
using MonthSupplyCycle = CityServer.DMA2.SupportClasses.MonthSupplyCycle;
using MonthSaleCycle = CityServer.DMA2.SupportClasses.MonthSaleCycle;
using LeakEvalParam = CityServer.DMA2.SupportClasses.LeakEvalParam;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.DMA2
{
    /// <summary>
    /// The Namespace set here becomes the contract's XML namespace in the service metadata.
    /// Changing it changes the identity of the contract that clients bind to, even though the web
    /// routes and JSON bodies stay the same.
    /// </summary>
    [ServiceContract(Namespace = "http://services.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// WebInvoke with Method "GET" behaves the same as WebGet. The route takes no parameters,
        /// and the returned string is written as a JSON string value, so it can be called to check
        /// that the service answers.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        UriTemplate = "CaseManage/test",

        ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// 获取某区域进水表月供水量数据 
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetDMA2WaterBalance?dmaid={dmaid}&queryMonth={queryMonth}&type={type}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<DMABalance> GetDMA2WaterBalance(string dmaid, string queryMonth, string type);

        /// <summary>
        /// WebInvoke with no Method makes this a POST route. The template has no variables, so the
        /// whole request body reaches the method as one Stream, and WCF allows a Stream only as the
        /// sole body parameter. The contract does not define the body's format; it is whatever the
        /// implementation reads from the stream. Unlike the other create and edit routes, this one
        /// carries no ParameOperatorBehavior attribute.
        /// </summary>
        [OperationContract]
        [WebInvoke(
        UriTemplate = "SaveDMA2Balance",
        ResponseFormat = WebMessageFormat.Json)]
        Status SaveDMA2BalancePost(Stream stream);

        /// <summary>
        /// 删除DMA
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "DeleteDMA2?dmaid={dmaid}",
        ResponseFormat = WebMessageFormat.Json)]
        Status DeleteDMA2(string dmaid);


        /// <summary>
        /// This is a POST route that takes its data from the raw body Stream rather than from query
        /// variables, so the template lists none. Both AddDMA2 and EditDMA2 follow this shape and
        /// both return a Status. The caller tells the two apart only by the route, not by the shape
        /// of the body.
        /// </summary>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebInvoke(
        UriTemplate = "AddDMA2",
        ResponseFormat = WebMessageFormat.Json)]
        Status AddDMA2Post(Stream stream);

        /// <summary>
        /// 修改DMA，POST
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebInvoke(
        UriTemplate = "EditDMA2",
        ResponseFormat = WebMessageFormat.Json)]
        Status EditDMA2Post(Stream stream);

        /// <summary>
        /// 挂接传感器
        /// </summary>
        /// <param name="areaID">当前子区域的Id</param>
        /// <param name="stationID">传感器的Id</param>
        /// <param name="manID">挂接的DMA名称</param>
        /// <param name="stationType">传感器类型</param>
        /// <param name="meterPosition">位置</param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "MountSensor?areaID={areaID}&stationID={stationID}&man={man}&manID={manID}&stationType={stationType}&meterPosition={meterPosition}&sensorID={sensorID}&sensorType={sensorType}",
        ResponseFormat = WebMessageFormat.Json)]
        Status MountSensor(string areaID, string stationID, string man, string manID, string stationType, string meterPosition, string sensorID, string sensorType);

        /// <summary>
        /// 解除对传感器的挂接
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="stationID"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "UnMountSensor?areaID={areaID}&stationID={stationID}",
        ResponseFormat = WebMessageFormat.Json)]
        Status UnMountSensor(string areaID, string stationID);

        /// <summary>
        /// 挂接用户
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="userNo"></param>
        /// <param name="manID"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "MountUser?areaID={areaID}&userNo={userNo}&man={man}&manID={manID}&LinkId={LinkId}&info={info}&isAll={isAll}",
        ResponseFormat = WebMessageFormat.Json)]
        Status MountUser(string areaID, string userNo, string man, string manID, string LinkId, string info, bool isAll);

        /// <summary>
        /// 解除用户挂接
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="userNo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "UnMountUser?areaID={areaID}&userNo={userNo}&LinkId={LinkId}&info={info}&isAll={isAll}",
        ResponseFormat = WebMessageFormat.Json)]
        Status UnMountUser(string areaID, string userNo, string LinkId, string info, bool isAll);

        /// <summary>
        /// All three query values are bound as strings, so converting target and max into numbers
        /// is left to the implementation. If a query variable is missing from the URL, WCF binds
        /// the matching string parameter as null rather than rejecting the request. Where a
        /// parameter is typed bool or int, as in MountUser or GetStationTree, WCF instead converts
        /// the text before the call and fails the request if the value cannot be parsed.
        /// </summary>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "SiteMNF?areaID={areaID}&target={target}&max={max}",
        ResponseFormat = WebMessageFormat.Json)]
        Status SiteMNF(string areaID, string target, string max);

        /// <summary>
        /// 拖拽DMA树成功后，修改该节点的位置
        /// </summary>
        /// <param name="dmaid">要移动的节点</param>
        /// <param name="newParentID">目的地</param>
        /// <param name="dropIds">移动到目的地中以后，目的地下子节点，包括移动后的节点</param>
        /// <param name="newLevel">要移动的子节点level</param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "DragDmaTree?dmaid={dmaid}&newParentID={newParentID}&dropIds={dropIds}&newLevel={newLevel}",
        ResponseFormat = WebMessageFormat.Json)]
        Status DragDmaTree(string dmaid, string newParentID, string dropIds, string newLevel);

        /// <summary>
        /// 2015.5.4新增。
        /// 获取DMA郊区树
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetDMA2AreasTree?roles={roles}&noDMA={noDMA}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<DMAreaItem> GetDMA2AreasTree(string roles, bool noDMA);

        /// <summary>
        /// 获取站点类型列表
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetStationType",
        ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetStationType();

        /// <summary>
        /// 获取传感器树
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="diff"></param>
        /// <param name="stationType"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetStationTree?areaID={areaID}&diff={diff}&stationType={stationType}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<StationData> GetStationTree(string areaID, int diff, string stationType);

        /// <summary>
        /// 获取传感器挂接状态
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetStationMount?areaID={areaID}&stationType={stationType}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<SensorDataMount> GetStationMount(string areaID, string stationType);

        /// <summary>
        /// 获取所有传感器实时值
        /// 测压点、压力传感器
        /// </summary>
        /// <param name="sensorID"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetSensorRealTimeValue?sensorID={sensorID}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetSensorRealTimeValue(string sensorID);

        /// <param name="areaID"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetUsersTree?areaID={areaID}&pageIndex={pageIndex}&pageSize={pageSize}&info={info}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<UserData> GetUsersTree(string areaID, string pageIndex, string pageSize, string info);

        /// <summary>
        /// 客户树
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetUsersMount?areaID={areaID}&pageIndex={pageIndex}&pageSize={pageSize}&info={info}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<UserData> GetUsersMount(string areaID, string pageIndex, string pageSize, string info);

        /// <summary>
        /// 2015.5.4 dma重写
        /// 根据dmaid得到指定的DMA数据
        /// </summary>
        /// <param name="dmaid"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaData?dmaid={dmaid}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<DMAreaItem> GetAreaData(string dmaid);

        /// <summary>
        /// 2015.5.4 dma重写
        /// 根据当前子区域的level和上级父节点parentid获取下一级节点
        /// </summary>
        /// <param name="level"></param>
        /// <param name="parentid"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaDataOnLevel?level={level}&parentid={parentid}&roles={roles}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<DMAreaItem> GetAreaDataOnLevel(string level, string parentid, string roles);

        /// <summary>
        /// This returns the same Results&lt;DMAreaItem&gt; shape as GetDMA2AreasTree, GetAreaData
        /// and GetAreaDataOnLevel. The only input is the roles string, so a client can render all
        /// four answers with one item model. Which areas count for this call is decided by the
        /// implementation from roles alone.
        /// </summary>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetISDMAAreaData?roles={roles}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<DMAreaItem> GetISDMAAreaData(string roles);

        /// <summary>
        /// 同时查询流量计和压力计的最新一条数据
        /// </summary>
        /// <param name="IDs">传感器ID列表</param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "QueryDMAMonitorPoint?IDs={IDs}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<StationDataMount> QueryDMAMonitorPoint(string IDs);

        /// <summary>
        /// 获取dma区域树最大节点数
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaMaxLevel",
        ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetAreaMaxLevel();

        /// <summary>
        /// 获取DMA网络供水量变化趋势，返回字典，key值为时间，value集合中key为日期，value为供水量
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="dayFrom"></param>
        /// <param name="dayTo"></param>
        /// <param name="SensorId"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaFlowData?areaID={areaID}&dayFrom={dayFrom}&dayTo={dayTo}&SensorId={SensorId}&index={index}&showDate={showDate}",
        ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, Dictionary<string, double>> GetAreaFlowData(string areaID, string dayFrom, string dayTo, string SensorId, string index, string showDate);

        /// <summary>
        /// 01-10-31-05.根据管网ID，查询叠加后的管网长度。
        /// </summary>
        /// <param name="stream">格式：[{"areaID":"jiangan.4","gdbName":"街道"},{"areaID":"jiangan.4.2","gdbName":"片区"},{"areaID":"jiangan.4.2.2","gdbName":"分区"}]</param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAreaLineLen",
        ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, double> GetAreaLineLen(Stream stream);

        /// <summary>
        /// 获取实时供水量，返回字典，key值为子区域id，value集合中key为real为实时值，sensor为实时值对应的传感器ID
        /// </summary>
        /// <param name="areas">用逗号分隔的ID</param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetAreaNowFlow?areas={areas}",
        ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, Dictionary<string, double>> GetAreaNowFlow(string areas);

        /// <summary>
        /// 查询挂接传感器列表
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetSensorList?ID={ID}&areaID={areaID}",
        ResponseFormat = WebMessageFormat.Json)]
        Results<StationData> GetSensorList(string ID, string areaID);

        /// <summary>
        /// 所有dma区域的日均用水量，flow1是根据dma总表计算的，flow2是根据户表计算的
        /// </summary>
        /// <param name="dayFrom"></param>
        /// <param name="dayTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "GetAllAreaDailyUseFlow?dayFrom={dayFrom}&dayTo={dayTo}&type={type}",
        ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, double> GetAllAreaDailyUseFlow(string dayFrom, string dayTo, string type);


        /// <summary>
        /// 更新区域基础数据，名字等，同服务平台数据 UpdateAreaBaseInfo
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateAreaBaseInfo?mapName={mapName}&layerNames={layerNames}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateAreaBaseInfo(string mapName, string layerNames);
        /// <summary>
        /// 根据气象数据
        /// 更新观察小区的用水量数据
        /// （水量平衡中的售水量和单相思供水量）。
        /// </summary>
        /// <param name="month">月供水量月份</param>
        /// <param name="areaName">主供区名称</param>
        /// <param name="updateSell">更新售水部分数据</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateWaterBalanceInfo?month={month}&areaName={areaName}&updateSell={updateSell}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateWaterBalanceInfo(string month, string areaName, bool updateSell);
        /// <summary>
        /// 计算最小夜间流量定义值  CalAreaMNFLimit
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(
        UriTemplate = "DmaOper/CalAreaMNFLimit",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status CalAreaMNFLimit();
        /// <summary>
        /// 计算主供区的夜间流量核定值
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateSTOCKLEAKAGEWithDay?day={day}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateSTOCKLEAKAGEWithDay(string day);

        /// <summary>
        /// 计算主供区的漏损数据入库
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateAreaLeakageInfo",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateAreaLeakageInfo();

        /// <summary>
        /// 计算出最小流量和最小流量定义值
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateMinFlowAlarmInfo?day={day}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateMinFlowAlarmInfo(string day);

        /// <summary>
        /// 更新历史表中数据 UpdateDayHIS
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateDayHIS?startTime={startTime}&endTime={endTime}&isAll={isAll}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateDayHIS(string startTime, string endTime, bool isAll);

        /// <summary>
        /// 1.压力传感器 T_SENSORDATAHIS
        /// 计算日平均压力  AVGPRESSURE
        /// 2.流量传感器 T_SENSORDATAHIS
        /// 自动计算日均流量（根据parameter3标记解析成几个时间段相加）FLOW
        /// MINFLOW 全天最小流量 
        /// 3.T_LZFWSENSORDATAHIS
        /// 自动计算日均流量（根据parameter3标记解析成几个时间段相加）FLOW
        /// MINFLOW 全天最小流量
        /// 4.T_GUIYANGSENSORDATAHIS
        /// 自动计算日均流量（根据parameter3标记解析成几个时间段相加）FLOW
        /// MINFLOW 全天最小流量
        /// 5.测流压点每日一条记录
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/InsertDayHIS?day={day}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status InsertDayHIS(string day);

        /// <summary>
        /// 更新客户到其所属区域中 UpdateUserToArea
        /// </summary>
        /// <param name="areaName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateUserToArea?areaName={areaName}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateUserToArea(string areaName);

        /// <summary>
        /// 更新用户实际位置 UpdateUserPosition
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateUserPosition?mapName={mapName}&layerNames={layerNames}&forceUpdatePos={forceUpdatePos}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateUserPosition(string mapName, string layerNames, string forceUpdatePos);

        /// <summary>
        /// 根据报警表中数据更新流量传感器中监测值 UpdateAlarmInfo
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateAlarmInfo",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateAlarmInfo();
        /// <summary>
        /// 更新客户的gisnumber字段情况 UpdateUserPositionForGisNumberChange
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateUserPositionForGisNumberChange?mapName={mapName}&layerNames={layerNames}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateUserPositionForGisNumberChange(string mapName, string layerNames);

        /// <summary>
        /// 更新传感器的绑定情况
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateBindStationInfo",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateBindStationInfo();

        /// <summary>
        /// 2016-08-31 11:24:26
        /// 更新DMA评价暨考核报表数据
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateNrwFormsData?year={year}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateNrwFormsData(string year);

        /// <summary>
        /// 01-10-31-16.进行配置信息历史表刷表。
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateSysConfigHIS",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateSysConfigHIS();
        /// <summary>
        /// 更新年度供水量数据
        /// </summary>
        /// <param name="year"></param>
        /// <param name="areaName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "DmaOper/UpdateWaterBalanceInfoOfYear?year={year}&areaName={areaName}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateWaterBalanceInfoOfYear(string year, string areaName);
        /// <summary>
        /// 01-01-查询漏损量列表--主页
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="areaName">区域名称，多个
        /// ,隔开</param>
        /// <param name="isDMA">1：直接查绑定DMA的站点的数据</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetLeakageList?startTime={startTime}&endTime={endTime}&areaName={areaName}&isDMA={isDMA}&onlyHasSon={onlyHasSon}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<LeakageModal> GetLeakageList(string startTime, string endTime, string areaName, string isDMA, string onlyHasSon);
        /// <summary>
        /// 01-02-查询月均漏损量数据--主页
        /// </summary>
        /// <param name="areaName">区域名称
        /// ,隔开</param>
        /// <param name="onlyOneMonth">只有一个月数据:1</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetMonthlyAverageLeakagList?areaName={areaName}&onlyOneMonth={onlyOneMonth}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<MonthlyAverageLeakageModal> GetMonthlyAverageLeakagList(string areaName, string onlyOneMonth);
        /// <summary>
        /// 01-03-查询居民、商业客户用水占比--主页
        /// </summary>
        /// <param name="areaName">区域名称 **营造区|...,隔开</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetUserProportionList?areaName={areaName}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<UserProportionModal> GetUserProportionList(string areaName);
        /// <summary>
        /// 01-04-查询建设情况及供水系统概况--主页
        /// </summary>
        /// <param name="areaName">区域名称 **营造区|...,隔开</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetBuildStatusList?areaName={areaName}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<BuildStatusModal> GetBuildStatusList(string areaName);
        /// <summary>
        /// 01-05-查询区域基本信息--主页
        /// </summary>
        /// <param name="areaName">区域名称 **营造区|...,隔开</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetAreaBaseInfoList?areaName={areaName}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result3<AreaBaseInfoModal> GetAreaBaseInfoList(string areaName);
        /// <summary>
        /// 01-06-获取统计对象的各指标--主页
        /// </summary>
        /// <param name="areaName">区域名称 **营造区|...,隔开</param>
        /// <param name="level">等级：管理分区|...,隔开
        /// ,隔开
        ///  </param>
        /// <param name="date">月份</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetIndexStatisticsList?areaName={areaName}&level={level}&date={date}",
         Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<IndexStatisticsModal> GetIndexStatisticsList(string areaName, string level, string date);
        /// <summary>
        /// 01-07-进度提示中---主页
        /// </summary>
        /// <param name="areaName">区域名称 **营造区|...,隔开</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetSensorGJNum?areaName={areaName}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result2<SensorCountModal> GetSensorGJNum(string areaName);
        /// <summary>
        ///  01-08-得到历史数据--漏损率折线图--主页
        /// </summary>
        /// <param name="areaName">石门路1区供水区 或 **营造区|...,隔开</param>
        /// <param name="startTime">开始时间 如：2015-11</param>
        /// <param name="endTime">结束时间 如：2015-12</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "HomeOper/GetLDAndLSL?areaName={areaName}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<LDAndLLModal> GetLDAndLSL(string areaName, string startTime, string endTime);

        /// <summary>
        /// 02-01-查询供水区数据---漏损评价
        /// </summary>
        /// <param name="level">等级: 分水厂|管理小区|DMA区|监测点</param>
        /// <param name="isDMA">0非dma，1dma</param>
        /// <param name="userId">运维账号</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetAreaList?level={level}&isDMA={isDMA}&userId={userId}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<AreaAndStationModal> GetAreaList(string level, bool isDMA, string userId);
        /// <summary>
        /// 02-04-根据分区或DMA查询区域内保有量漏损---漏损评价
        /// </summary>
        /// <param name="areaName">111|222或石门路1区供水区</param>
        /// <param name="startTime">2016-02-26 00:00:00</param>
        /// <param name="endTime">2016-05-26 00:00:00</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetStockLeakageList?areaName={areaName}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<StockLeakageModal> GetStockLeakageList(string areaName, string startTime, string endTime);
        /// <summary>
        /// 02-05-查询供水和售水---漏损评价
        /// </summary>
        /// <param name="areaName">分水厂|街道供水区|石门路1区供水区</param>
        /// <param name="startTime">2016-01</param>
        /// <param name="endTime">2016-04</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetWaterSupplyAndSaleList?areaName={areaName}&startTime={startTime}&endTime={endTime}",
         Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<WaterSupplyAndSaleModal> GetWaterSupplyAndSaleList(string areaName, string startTime, string endTime);
        /// <summary>
        ///  02-07-由流量传感器查询流量表格数据
        /// </summary>
        /// <param name="areaName">分区名
        /// 例如：111|222或dma111|hh222</param>
        /// <param name="startTime">2016-01-20</param>
        /// <param name="endTime">2016-04-20</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetFlowDataList?areaName={areaName}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<FlowDataModal> GetFlowDataList(string areaName, string startTime, string endTime);
        /// <summary>
        /// 02-07-根据分区查询供水和售水
        /// </summary>
        /// <param name="areaName">
        ///  222|333或石门路1区供水区|谭家墩供水区</param>
        /// <param name="startTime">2016-01-20</param>
        /// <param name="endTime">2016-04-20</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetWaterSupplyAndSaleByAreaList?areaName={areaName}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result2<WaterSupplyAndSaleModal2> GetWaterSupplyAndSaleByAreaList(string areaName, string startTime, string endTime);
        /// <summary>
        /// 02-08-根据分区查询流量报警
        /// </summary>
        /// <param name="areaName">111|222或石门路1区</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetAlarmDataByArea?areaName={areaName}&startTime={startTime}&endTime={endTime}",
         Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result2<AlarmDataModal> GetAlarmDataByArea(string areaName, string startTime, string endTime);
        /// <summary>
        /// 02-10-根据事件库获取漏损记录处理状态
        /// </summary>
        /// <param name="station">区域</param>
        /// <param name="type">1：未处理,        2：已处理
        ///  3：未修复,          4：已修复,                  5：全部</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetleakageTable?station={station}&type={type}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<LeakRecord> GetleakageTable(string station, string type, string startTime, string endTime);
        /// <summary>
        /// 02-11-根据事件库获取抢修记录
        /// </summary>
        /// <param name="station">区域</param>
        /// <param name="type">1:未处理,            2:已处理                 3:未修复,      4:已修复</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetRepairTable?station={station}&type={type}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<RepairRecord> GetRepairTable(string station, string type, string startTime, string endTime);
        /// <summary>
        /// 02-12-根据事件库获取巡检记录
        /// </summary>
        /// <param name="station">区域</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetPartolTable?station={station}&table={table}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<PartolRecord> GetPartolTable(string station, string table, string startTime, string endTime);
        /// <summary>
        /// The query template and parameters are the same as those of HomeOper/GetLeakageList, and
        /// the return type is the same too. The EvaluationOper prefix keeps the two routes
        /// distinct, because WCF rejects two operations whose method and template match. The
        /// separate method name is needed because C# cannot declare two interface members with the
        /// same name and signature.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "EvaluationOper/GetLeakageList?startTime={startTime}&endTime={endTime}&areaName={areaName}&isDMA={isDMA}&onlyHasSon={onlyHasSon}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<LeakageModal> GetLeakageListNew(string startTime, string endTime, string areaName, string isDMA, string onlyHasSon);

        /// <summary>
        /// 获取日抄表时间段
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "QueryDayTimeRange",
        ResponseFormat = WebMessageFormat.Json)]
        DayTimeRange QueryDayTimeRange();

        /// <summary>
        /// 获取最小夜间时间段
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryMnfTimeRange",
        ResponseFormat = WebMessageFormat.Json)]
        MnfTimeRange QueryMnfTimeRange();

        /// <summary>
        /// 获取供水月周期
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryMonthSupplyCycle",
        ResponseFormat = WebMessageFormat.Json)]
        MonthSupplyCycle QueryMonthSupplyCycle();

        /// <summary>
        /// 获取售水月周期
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryMonthSaleCycle",
        ResponseFormat = WebMessageFormat.Json)]
        MonthSaleCycle QueryMonthSaleCycle();

        /// <summary>
        /// 获取漏损评估参数
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryLeakEvalParam?year={year}",
        ResponseFormat = WebMessageFormat.Json)]
        LeakEvalParam QueryLeakEvalParam(string year);

        /// <summary>
        /// 设置日抄表时间段
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(
        UriTemplate = "DayTimeRangeSet",
        ResponseFormat = WebMessageFormat.Json)]
        Status DayTimeRangeSetPost(Stream stream);

        /// <summary>
        /// 设置最小夜间时间段
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(
        UriTemplate = "MnfTimeRangeSet",
        ResponseFormat = WebMessageFormat.Json)]
        Status MnfTimeRangeSetPost(Stream stream);

        /// <summary>
        /// 设置供水月周期
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(
        UriTemplate = "MonthSupplyCycleSet",
        ResponseFormat = WebMessageFormat.Json)]
        Status MonthSupplyCycleSetPost(Stream stream);

        /// <summary>
        /// 设置售水月周期
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(
        UriTemplate = "MonthSaleCycleSet",
        ResponseFormat = WebMessageFormat.Json)]
        Status MonthSaleCycleSetPost(Stream stream);

        /// <summary>
        /// 设置漏损评估参数
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(
        UriTemplate = "LeakEvalParamSet",
        ResponseFormat = WebMessageFormat.Json)]
        Status LeakEvalParamSetPost(Stream stream);

        /// <summary>
        ///  计算供水范围管线长度（系统管理模块）
        /// </summary>
        /// <param name="mapName">地图名字（文件夹名字）</param>
        /// <param name="layerNames">所需的图层名字，有些不需要可以弄成“无”</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "SystemOper/GetPipLength?mapName={mapName}&layerNames={layerNames}",
        ResponseFormat = WebMessageFormat.Json)]
        Result2<Double> GetPipLength(string mapName, string layerNames);



        /// <summary>
        /// 2016-08-23 12:47:01 监测报警
        /// 1-01-进入界面-漏损
        /// </summary>
        /// <param name="type"></param>
        /// <param name="areaId"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorAlarm/GetStockleakage?type={type}&areaId={areaId}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<Stockleakage> GetStockleakage(int type, string areaId, string startTime, string endTime);
        /// <summary>
        /// 1-02-进入界面-最小流量
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorAlarm/GetMinFlow?areaId={areaId}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<MinFlow> GetMinFlow(string areaId, string startTime, string endTime);
        /// <summary>
        /// 1-03全部报警
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorAlarm/GetEquipment?areaId={areaId}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<EquipmentInfo> GetEquipment(string areaId, string startTime, string endTime);
        /// <summary>
        /// 1-04-关闭报警
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorAlarm/CloseAlarm?type={type}&ID={ID}&startTime={startTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status CloseAlarm(int type, string ID, string startTime);
        /// <summary>
        /// 1-05实时报警情况
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "monitorAlarm/GetRealTimeEquipment?areaId={areaId}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Result<EquipmentInfo> GetRealTimeEquipment(string areaId);


        /// <summary>
        /// DMA2
        /// 获取挂接传感器列表-在传感器挂接中
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetStationList",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<StationData> GetStationList();

        /// <summary>
        /// 绑定设备信息到站点上
        /// </summary>
        /// <param name="gisNum"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "BindDeviceToStation?stationID={stationID}&gisNum={gisNum}&layerName={layerName}&OID={OID}&X={X}&Y={Y}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status BindDeviceToStation(string stationID, string gisNum, string layerName, string OID, string X, string Y);
        /// <summary>
        /// 解绑设备
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UnbindDeviceToStation?stationID={stationID}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UnbindDeviceToStation(string stationID);

        /// <summary>
        /// 获取某个区域内未挂接的站点
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="diff"></param>
        /// <param name="stationType"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUnbindStationInArea?areaID={areaID}&stationType={stationType}&diff={diff}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetUnbindStationInArea(string areaID, string stationType, int diff);

        /// <summary>
        /// 挂接监测设备
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="stationID"></param>
        /// <param name="man"></param>
        /// <param name="manID"></param>
        /// <param name="stationType"></param>
        /// <param name="meterPosition"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "BindSensorData?areaID={areaID}&stationID={stationID}&man={man}&manID={manID}&stationType={stationType}&meterPosition={meterPosition}&sensorID={sensorID}&sensorType={sensorType}&DMASensorType={DMASensorType}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status BindSensorData(string areaID, string stationID, string man, string manID, string stationType, string meterPosition, string sensorID, string sensorType, string DMASensorType);
        /// <summary>
        /// This is the POST form of BindSensorData. Instead of reading nine query variables, it
        /// gets its input from the raw request body Stream, so the request is not limited by URL
        /// length or query escaping. The contract does not require the body to hold the same fields
        /// as the GET route's query; the implementation decides how to parse it.
        /// </summary>
        [OperationContract]
        [WebInvoke(
        UriTemplate = "BindSensorDataPost",
        ResponseFormat = WebMessageFormat.Json)]
        Status BindSensorDataPost(Stream stream);

        /// <summary>
        /// 获取某个区域内未挂接的客户
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetUserNoInArea?areaID={areaID}&diff={diff}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetUserNoInArea(string areaID, int diff);

        /// <summary>
        /// 手动更新传感器的绑定情况
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncStationBindInfo?dbName={dbName}&layerName={layerName}&gisNumField={gisNumField}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncStationBindInfo(string dbName, string layerName, string gisNumField);

        /// <summary>
        /// 获取供(售)水量报表信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSaleFormsInfo?name={name}&year={year}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetSaleFormsInfo(string name, string year);

        /// <summary>
        /// 获取水量平衡报表中的分区列表
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFisrtLevelAreaName",
         Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetFisrtLevelAreaName();

        /// <summary>
        /// 获取供售水月报表信息
        /// </summary>
        /// <param name="name">分区名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSaleDepartment?name={name}&year={year}",
         Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<saleDepartModal> GetSaleDepartment(string name, string year);


        /// <summary>
        /// 获取供售水月报表信息
        /// </summary>
        /// <param name="name">分区名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSaleDepartmentOfJingZhou?name={name}&year={year}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<saleDepartModal> GetSaleDepartmentOfJingZhou(string name, string year);

        /// <summary>
        /// 报警记录表：出现三个报警均列入
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAlarmFormsInfo?areaID={areaID}&dateFrom={dateFrom}&dateTo={dateTo}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<AlarmForm> GetAlarmFormsInfo(string areaID, string dateFrom, string dateTo);
        /// <summary>
        /// 漏损监控中获取DMA方案表单
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPlanForms?name={name}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<PlanFormModal> GetPlanForms(string name);

        /// <summary>
        /// 获取供水量来源统计信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetWaterFlows?dayFrom={dayFrom}&dayTo={dayTo}&areaID={areaID}&index={index}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Dictionary<string, Dictionary<string, double>> GetWaterFlows(string areaID, string dayFrom, string dayTo, string index);
        /// <summary>
        /// 01-12-建设情况统计表
        /// </summary>
        /// <param name="level">等级到</param>
        /// <param name="buildStatus">1:符合标准</param>
        /// <param name="searchValue">true</param>
        /// <param name="userOption">>（大于）</param>
        /// <param name="userNum">0</param>
        /// <param name="pipeOption">>=（大于等于）</param>
        /// <param name="pipeLength">0</param>
        /// <param name="filterOffice">石门路|余家头</param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebGet(UriTemplate = "QueryConstructReport?level={level}&buildStatus={buildStatus}&searchValue={searchValue}&userOption={userOption}&userNum={userNum}&pipeOption={pipeOption}&pipeLength={pipeLength}&filterOffice={filterOffice}",
        ResponseFormat = WebMessageFormat.Json)]
        List<ConstructItem> QueryConstructReport(string level, string buildStatus, string searchValue, string userOption, string userNum, string pipeOption, string pipeLength, string filterOffice);
        /// <summary>
        /// 更新分区统计数据（每日定时任务中使用）
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncAreaTotalData?areaID={areaID}",
         Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncAreaTotalData(string areaID);

        /// <summary>
        /// 获取漏损评估报表
        /// </summary>
        /// <param name="areaName">区域名称</param>
        /// <param name="type">月报或年报</param>
        /// <param name="time">月或年</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAreaWaterAnalysisForms?areaName={areaName}&type={type}&time={time}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<AreaWaterAnalysisForm> GetAreaWaterAnalysisForms(string areaName, string type, string time);
        /// <summary>
        /// 根据区域的挂接情况修改DMA传感器管理处的挂接信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "SyncAreaToSensor", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status SyncAreaToSensor();

        /// <summary>
        /// 3-01-管网运行
        /// 【前六个月漏损率分区、月、年】查询线形图(区域)
        /// </summary>
        /// <param name="areaID">分区：111|222</param>
        /// <param name="startTime">月：2015-01-20</param>
        /// <param name="endTime">月：2015-03-20</param>
        /// <param name="type">标识：area|month|year</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAreaLeakageRate?areaID={areaID}&startTime={startTime}&endTime={endTime}&type={type}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetAreaLeakageRate(string areaID, string startTime, string endTime, string type);

        /// <summary>
        ///  3-02-管网运行
        /// 平均综合压力、供水量、注册户数、最不利点掌握程度、进加压站供水量、DN75及以下管段比例（表格数据）
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="time"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetAreaLeakageRateAndParameter?areaID={areaID}&time={time}&type={type}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetAreaLeakageRateAndParameter(string areaID, string time, string type);
        /// <summary>
        ///     3-03-管网运行
        /// 导入页面：平均综合压力、供水量、注册户数、最不利点掌握程度、进加压站供水量、DN75及以下管段比例
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="time"></param>
        /// <param name="type"></param>
        /// <param name="avgPress">平均综合压力</param>
        /// <param name="supply">供水量</param>
        /// <param name="register">注册户数</param>
        /// <param name="maxDepth">最不利点掌握程度</param>
        /// <param name="jmSupply">进加压站供水量</param>
        /// <param name="DN75">DN75及以下管段比例</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateAreaLeakageRateAndParameter?areaID={areaID}&time={time}&type={type}&avgPress={avgPress}&supply={supply}&register={register}&maxDepth={maxDepth}&jmSupply={jmSupply}&DN75={DN75}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Status UpdateAreaLeakageRateAndParameter(string areaID, string time, string type, string avgPress, string supply, string register, string maxDepth, string jmSupply, string DN75);

        /// <summary>
        /// 3-04测流压点分析
        /// 获取测流压点曲线（两条）
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSensorValueCurve?IDs={IDs}&startTime={startTime}&endTime={endTime}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetSensorValueCurve(string IDs, string startTime, string endTime);
        /// <summary>
        /// 3-05分区分析
        /// 获取当前分区中挂接流量传感器和压力传感器
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSensorListOfStationID?IDs={IDs}&sensorTypes={sensorTypes}&DMASensorTypes={DMASensorTypes}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Results<StationData> GetSensorListOfStationID(string IDs, string sensorTypes, string DMASensorTypes);
        /// <summary>
        /// 3-06分区分析
        /// 获取某个分区中的流量和压力的趋势图
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="type">标识：area|month|year</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetSensorValueCurveOfTrend?IDs={IDs}&startTime={startTime}&endTime={endTime}&type={type}",
        Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        Message GetSensorValueCurveOfTrend(string IDs, string startTime, string endTime, string type);

        /// <summary>
        /// 查询24小时供水日报统计表
        /// </summary>
        /// <param name="level">分区等级类型；如：管理小区 | 管理分区</param>
        /// <param name="queryDate">查询日期；</param>
        /// <param name="buildStatus">达标状态筛选条件；False为不筛选，True为只筛选达标的</param>
        /// <param name="filterOffice">分区筛选条件；如：城南管网；多个以竖线分割；</param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "QuerySummaryDailyReport?level={level}&queryDate={queryDate}&buildStatus={buildStatus}&filterOffice={filterOffice}",
        ResponseFormat = WebMessageFormat.Json)]
        List<DailySupplyWaterStaData> QuerySummaryDailyReport(string level, string queryDate, string buildStatus, string filterOffice);

        /// <summary>
        /// 查询供水售水月统计表
        /// </summary>
        /// <param name="level">分区等级类型；如：管理小区 | 管理分区</param>
        /// <param name="queryMonth">查询月份；</param>
        /// <param name="buildStatus">达标状态筛选条件；False为不筛选，True为只筛选达标的</param>
        /// <param name="filterOffice">分区筛选条件；如：城南管网；多个以竖线分割；</param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "QuerySummaryMonthReport?level={level}&queryMonth={queryMonth}&buildStatus={buildStatus}&filterOffice={filterOffice}",
        ResponseFormat = WebMessageFormat.Json)]
        List<SupplyAnalysisStaData> QuerySummaryMonthReport(string level, string queryMonth, string buildStatus, string filterOffice);

        /// <summary>
        /// 查询供水售水月统计表
        /// </summary>
        /// <param name="level">分区等级类型；如：管理小区 | 管理分区</param>
        /// <param name="fromMonth">查询开始月份</param>
        /// <param name="toMonth">查询结束月份</param>
        /// <param name="buildStatus">达标状态筛选条件；False为不筛选，True为只筛选达标的</param>
        /// <param name="filterOffice">分区筛选条件；如：城南管网；多个以竖线分割；</param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "QuerySummaryMultiMonthReport?level={level}&fromMonth={fromMonth}&toMonth={toMonth}&buildStatus={buildStatus}&filterOffice={filterOffice}",
        ResponseFormat = WebMessageFormat.Json)]
        List<SupplyAnalysisStaData> QuerySummaryMultiMonthReport(string level, string fromMonth, string toMonth, string buildStatus, string filterOffice);

        /// <summary>
        /// 查询供水售水年统计表
        /// </summary>
        /// <param name="level">分区等级类型；如：管理小区 | 管理分区</param>
        /// <param name="queryYear">查询年份；</param>
        /// <param name="buildStatus">达标状态筛选条件；False为不筛选，True为只筛选达标的</param>
        /// <param name="filterOffice">分区筛选条件；如：城南管网；多个以竖线分割；</param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebGet(UriTemplate = "QuerySummaryYearReport?level={level}&queryYear={queryYear}&buildStatus={buildStatus}&filterOffice={filterOffice}",
        ResponseFormat = WebMessageFormat.Json)]
        List<SupplyAnalysisStaData> QuerySummaryYearReport(string level, string queryYear, string buildStatus, string filterOffice);

        /// <summary>
        /// 批量保存校表信息
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        [ParameOperatorBehavior] //指定WFC过滤器，使其能够支持Query参数
        [OperationContract]
        [WebInvoke(
        UriTemplate = "SaveDMA2SensorOffsetValue",
        ResponseFormat = WebMessageFormat.Json)]
        Status SaveDMA2SensorOffsetValuePost(Stream stream);
    }
}
