/*
 * Defines the HTTP surface of the patrol and maintenance service as a WCF web contract. Each
 * operation matches a factory operation with the ConnMsg argument removed. The service layer's
 * counterparts read the connection from configuration, so clients send only business keys. A
 * WebGet with no UriTemplate is addressed by the method name, with its parameters in the query
 * string; operations that do carry a template fix the path and parameter names explicitly. Every
 * operation also has a CityOperationInterceptor. The area insert, update, delete and query and the
 * two POST variants ask for OutputAndExceptionLog; the other queries ask for
 * OutputButNotExceptionLog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Security.Permissions;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.PatrolMaintain
{
    /// <summary>
    /// Three queries differ from the factory in their return shape: GetMaintainEvent, GetTemFmByID
    /// and GetMaintainHistory return string here, while the factory returns a DataTable. Whatever
    /// implements this contract must turn the table into text before replying. GetTemFmByID also
    /// names its key EVENTID, while the factory names it fmid.
    /// </summary>
    [ServiceContract]
    public interface IPatrolMaintainREST
    {
        /// <summary>
        /// 录入立地信息
        /// </summary>
        /// <param name="EVENT_ID">事件ID</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaWorkType">施工方式</param>
        /// <param name="EArea_name">区域名称</param>
        /// <param name="EArea_DESC">描述</param>
        /// <param name="EAreaRange">范围坐标</param>
        /// <param name="GEOMType">面类型</param>
        /// <param name="CHECKER_ID">录入人ID</param>
        /// <param name="CHECKER_NAME">录入人名字</param>
        /// <returns>返回是否成功</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputAndExceptionLog)]
        InsertRnt InsertEspecialArea(string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType,
        string CHECKER_ID, string CHECKER_NAME);

        /// <summary>
        /// 更新立地信息
        /// </summary>
        /// <param name="EAreaID">特殊区域ID</param>  
        /// <param name="EVENT_ID">事件ID</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="AreaWorkType">施工方式</param>
        /// <param name="EArea_name">区域名称</param>
        /// <param name="EArea_DESC">描述</param>
        /// <param name="EAreaRange">范围坐标</param>
        /// <param name="GEOMType">面类型</param>
        /// <param name="CHECKER_ID">录入人ID</param>
        /// <returns>返回是否成功</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputAndExceptionLog)]
        Rnt UpdateEspecialArea(string EAreaID, string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType,
        string CHECKER_ID);

        /// <summary>
        /// 删除立地信息
        /// </summary>
        /// <param name="EAreaID">特殊区域ID</param>  
        /// <returns>返回是否成功</returns>
        [OperationContract]
        [WebGet(UriTemplate = "DelEspecialArea?EAreaID={EAreaID}")]
        [CityOperationInterceptor(InterceptionType.OutputAndExceptionLog)]
        Rnt DelEspecialArea(string EAreaID);

        /// <summary>
        /// 获取立地区域
        /// </summary>
        /// <param name="EAreaID">录入人ID</param>
        /// <param name="EAreaNAME">录入人名字</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "GetEspecialArea?EAreaID={EAreaID}&EAreaNAME={EAreaNAME}&AreaType={AreaType}&StartTime={StartTime}&EndTime={EndTime}")]
        [CityOperationInterceptor(InterceptionType.OutputAndExceptionLog)]
        EspecialArea GetEspecialArea(string EAreaID, string EAreaNAME, string AreaType, string StartTime, string EndTime);


        /// <summary>
        /// 根据多ID获取事件详细信息
        /// </summary>
        /// <param name="ID">ID</param> 
        /// <param name="TIME">时间类型 报告时间：RPT_TIME; 登记时间:ADD_TIME; 专业系统时间:ESYSTIME; 办理时间：DealTIME; 办结时间：InvalidTIME</param> 
        /// <param name="unit">单位 HOUR:小时；Day:天</param>
        /// <returns>返回pEventlist</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        pEventlist GetpEventlist(string ID, string TIME, string unit);


        /// <summary>
        /// 查询所有事件来源
        /// </summary>
        /// <returns>返回</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        EventSource GetEventSource();

        /// <summary>
        /// 根据事件来源返回对应的分类
        /// </summary>
        /// <returns>返回</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        EventType GetETypeBySource(string ESource);

        /// <summary>
        /// 根据事件来源返回事件信息
        /// </summary>
        /// <returns>返回</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        EventDescList GetEDescBySource(string ESource, string Sidlist, string STTime, string ENDTime, string ReporterID, string TableName = "", string DisplayFields = "", string DisplayName = "");


        /// <summary>
        /// 录入阀门巡检临时信息表
        /// </summary>
        /// <param name="text">Insert语句</param>
        /// <returns>返回是否成功</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        InsertRnt InsertValvetemp(string text);

        /// <summary>
        /// 根据事件ID获取事件信息（临时表）
        /// </summary>
        /// <param name="EventID">事件ID</param>
        /// <returns>返回事件信息</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        string GetValveInfoByEventID(string EventID);

        /// <summary>
        /// 查询已有的维护事件
        /// </summary>
        /// <param name="SelectInfo">查询条件</param>
        /// <returns>返回查询结果</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        string GetMaintainEvent(string SelectInfo);

        /// <summary>
        /// 查询已有的维护事件
        /// </summary>
        /// <param name="EVENTID">总阀门ID</param>
        /// <returns>返回查询结果</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        string GetTemFmByID(string EVENTID);

        /// <summary>
        /// 查询已有的维护事件
        /// </summary>
        /// <param name="EquipID">设备模型ID</param>
        /// <returns>返回查询结果</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        string GetMaintainHistory(string EquipID);


        /// <summary>
        /// 获取漏点事件
        /// </summary>
        /// <param name="stime">开始时间</param>
        /// <param name="etime">结束时间</param>
        /// <returns>返回漏点事件列表</returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        List<Dictionary<string, string>> GetLouDianEvent(string stime, string etime);

        /// <summary>
        /// The C# defaults for TableName and KeyField are filled in only by the compiler at call
        /// sites. An HTTP request that omits them is bound by the WCF dispatcher, not by those
        /// defaults.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        int InsertHotline(string KeyValue, string Position,
                string TableName = "SZ_EVENTEXPAND", string KeyField = "信息编号");

        /// <summary>
        /// operateIDs arrives as one query-string value, and this contract does not split it.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        ValveOperateResult GetValveOperateRecords(string operateIDs);

        /// <summary>
        /// Shares the InsertValvetemp path with the GET operation, and WCF tells the two apart by
        /// HTTP verb, since WebInvoke defaults to POST. The request body arrives as an unparsed
        /// Stream. Decoding that body and the meaning of f are left to the implementing class.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertValvetemp?f={f}")]
        [CityOperationInterceptor(InterceptionType.OutputAndExceptionLog)]
        InsertRnt InsertValvetempPost(string f, Stream stream);

        /// <summary>
        /// Pairs with GetMaintainEvent in the same way: same path, POST verb, body as a raw Stream,
        /// and the same string return shape as the GET form.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetMaintainEvent?f={f}")]
        [CityOperationInterceptor(InterceptionType.OutputAndExceptionLog)]
        string GetMaintainEventPost(string f, Stream stream);


        /// <summary>
        /// GetFlowInfo, GetDeptInfo and both GetUserCseInfo forms map to factory calls that take no
        /// connection text.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        GetFlowInfoResult GetFlowInfo(string FlowCode);

        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        GetDeptInfoResult GetDeptInfo(string DeptID);

        /// <summary>
        /// The one-argument form keeps the default operation name GetUserCseInfo.
        /// </summary>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        GetUserCaseInfoResult GetUserCseInfo(string FlowID);

        /// <summary>
        /// A WCF contract cannot hold two operations with the same name, so this overload needs its
        /// own Name. Without it the service would fail to load. The template gives it the separate
        /// path GetUserCseInfoV2.
        /// </summary>
        [OperationContract(Name = "GetUserCseInfoV2")]
        [WebGet(UriTemplate = "GetUserCseInfoV2?FlowID={FlowID}&ActivityID={ActivityID}&STime={STime}&ETime={ETime}")]
        [CityOperationInterceptor(InterceptionType.OutputButNotExceptionLog)]
        GetUserCaseInfoResult GetUserCseInfo(string FlowID, string ActivityID, string STime, string ETime);
    }
}
