/*
 * Declares the WCF contract for the pump-station web service, which covers station and unit lists,
 * live and historical readings, alarms, files, video equipment, and water and electricity
 * statistics. The operations come in two styles. Methods that return Message build the whole reply
 * body in the implementation. Methods that return Results<T> leave the JSON serialization to WCF
 * and take POST bodies as PumpInfo, PumpJZInfo or PumpFile. Most operations carry no UriTemplate,
 * so WCF's default mapping applies: the method name becomes the path and each parameter is read
 * from a query-string key of the same name. Only operations with an explicit UriTemplate declare
 * their own route.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using System.ServiceModel.Channels;
using CityServer.PumpServer.supportClasses;

namespace CityServer.PumpServer
{
    /// <summary>
    /// The implementing service class realizes this interface, and the contract namespace set here
    /// qualifies its metadata. For the many [WebGet] operations without a UriTemplate, renaming a
    /// method or a parameter changes the URL or query key that clients must send. Int parameters
    /// such as pageIndex and pageSize must parse from the query string as integers, or the request
    /// fails before any implementation code runs. Within each #region, the order of members has no
    /// effect on routing.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 取泵站列表
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBasePumpList?userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        Message GetBasePumpList(string userID);


        /// <summary>
        /// 取最新的泵站实时数据
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetMapRealData?userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMapRealData(string userID);


        /// <summary>
        /// 取泵站运行日志
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpRunLogData(string userId, string pumpID, string jzName, int pageIndex, int pageSize, string startDate, string endDate);


        /// <summary>
        /// 取泵站列表
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPagePumpRunListRealData(string userID, string pumpName, string pumpType, int pageIndex, int pageSize);


        /// <summary>
        /// 取泵站列表
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpRunListRealDataByID(string userID, string pumpIds);


        /// <summary>
        /// 泵站详细监控数据
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpJZDetail(string pumpID, string pumpJZID);


        /// <summary>
        /// 取泵站数量统计
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpNumStatic(string userId);


        /// <summary>
        /// 取泵站文件列表
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpFile(string pumpID, string pumpJZID);


        /// <summary>
        /// 今日压力统计
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetTodayPressStatisByJZID(string pumpJZID);

        /// <summary>
        /// 今日流量统计
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetTodayFlowStatisByJZID(string pumpJZID);


        /// <summary>
        /// 显示全部视频
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpVQListResult(string userID, string keyWord);


        /// <summary>
        /// 报警次数统计
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpAlarmNumberStatis(string userID, string pumpID, string from, string to);


        /// <summary>
        /// 取电耗曲线
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpEleUseStatis(string userID, string from, string to);


        /// <summary>
        /// 取水量曲线
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpWaterUseStatis(string userID, string from, string to);

        /// <summary>
        /// 取实时图形数据
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetPumpRealTimeData(string pumpID, string pumpJZID);



        #region 
        /// <summary>
        /// 取泵站函数库
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetPumpLibs",
        Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpProLib> GetPumpLibs();


        /// <summary>
        /// 取空闲的DTU
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetFreeDTUs?pumpID={pumpID}",
        Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<DTUInfo> GetFreeDTUs(string pumpID);


        /// <summary>
        /// 取泵站
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpInfo> GetPumps(string keyWord, string isOnlyFocusMonitor, int pageIndex, int pageSize);


        /// <summary>
        /// 增加泵站
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPump",
        Method = "POST",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpInfo> AddPump(PumpInfo pump);

        /// <summary>
        /// 修改泵站
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePump", Method = "POST",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpInfo> UpdatePump(PumpInfo pump);

        /// <summary>
        /// 删除泵站
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<string> DeletePump(string pumpIDS);

        /// <summary>
        /// 取泵站下机组列表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpJZInfo> GetPumpJZs(int pumpID, int pageIndex, int pageSize);


        /// <summary>
        /// 增加泵站机组
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPumpJZ", Method = "POST",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpJZInfo> AddPumpJZ(PumpJZInfo jzInfo);

        /// <summary>
        /// 修改泵站机组
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdatePumpJZ", Method = "POST",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpJZInfo> UpdatePumpJZ(PumpJZInfo jzInfo);

        /// <summary>
        /// 删除泵站机组
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DeletePumpJZ?pumpJZID={pumpJZID}",
        Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<string> DeletePumpJZ(string pumpJZID);


        /// <summary>
        /// 读取文件列表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpFile> GetPumpFiles(string pumpID, int pageIndex, int pageSize);



        /// <summary>
        /// 读取视频设备列表
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpVQ> GetPumpVideoQuipments(string pumpID, int pageIndex, int pageSize);

        /// <summary>
        /// 删除文件
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
        ResponseFormat = WebMessageFormat.Json)]
        Results<int> DeletePumpFile(string fileID);


        /// <summary>
        /// 增加文件
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddPumpFile", Method = "POST",
        ResponseFormat = WebMessageFormat.Json)]
        Results<PumpFile> AddPumpFile(PumpFile file);

    

        /// <summary>
        /// 报警即时提醒
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetAlarmTimely(string userID);


        /// <summary>
        /// 取各井电耗水量统计数据
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetSinglePumpEleAndWaterStatis(string pumpID, string from, string to);


        /// <summary>
        /// 取历史报警记录
        /// </summary>
        [OperationContract]
        [WebGet]
        Message GetHisAlarm(string key, string from, string to, string status,string isOnlyFocusMonitor);

        /// <summary>
        /// 报警已处理
        /// </summary>
        [OperationContract]
        [WebGet]
        Message MarkAlarmDeal(string alarmIds);

        /// <summary>
        /// 耗水量分析-左上按日统计图
        /// </summary>      
        [OperationContract]
        [WebGet]
        Message GetDailyWaterUseStatis(string pumpID, string from, string to);
        

        /// <summary>
        /// 耗水量分析-右上按时统计图
        /// </summary>    
        [OperationContract]
        [WebGet]
        Message GetHourlyWaterUseStatis(string pumpID, string from, string to);


        /// <summary>
        /// 耗水量分析-左下环比日累计同比分析图 
        /// </summary>    
        [OperationContract]
        [WebGet]
        Message GetDailyWaterAddUpUseStatis(string pumpID, string from, string to);

        /// <summary>
        /// 耗水量分析-右下各时段趋势分析图 
        /// </summary>    
        [OperationContract]
        [WebGet]
        Message GetTimeIntervalWaterUseStatis(string pumpID, string from, string to, string interval);


        #region 耗电量分析
        /// <summary>
        /// 耗电量分析-左上按日统计图
        /// </summary>      
        [OperationContract]
        [WebGet]
        Message GetDailyEleUseStatis(string pumpID, string from, string to);


        /// <summary>
        /// 耗电量分析-右上按时统计图
        /// </summary>    
        [OperationContract]
        [WebGet]
        Message GetHourlyEleUseStatis(string pumpID, string from, string to);


        /// <summary>
        /// 耗电量分析-左下环比日累计同比分析图 
        /// </summary>    
        [OperationContract]
        [WebGet]
        Message GetDailyEleAddUpUseStatis(string pumpID, string from, string to);

        /// <summary>
        /// 耗电量分析-右下各时段趋势分析图 
        /// </summary>    
        [OperationContract]
        [WebGet]
        Message GetTimeIntervalEleUseStatis(string pumpID, string from, string to, string interval);
        #endregion


        #endregion
    }
}
