/*
 * Declares the WCF REST contract for the hydrant scan and statistics services; each operation is
 * exposed over HTTP by its WebInvoke verb and UriTemplate and answers in JSON. Template variables
 * bind to method parameters by name. Non-string parameters such as operateType and pageSize are
 * converted from query text by WCF, so a non-numeric value fails before the operation runs. The
 * return type differs by operation (raw Message, Status, Results<T> or a plain list) and decides
 * the JSON shape clients receive. The report operation takes the request body as a raw Stream,
 * which the DAL decodes itself as URL-encoded form fields.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using CityServer.Lawer;
using TelnoDex;
using System.ServiceModel.Channels;

namespace CityServer.MelriLio
{
    /// <summary>
    /// The namespace set here becomes the contract's XML namespace in generated metadata, so
    /// changing it changes the contract identity for clients built from that metadata. Every
    /// operation carries ParameOperatorBehavior alongside OperationContract and WebInvoke, so a new
    /// operation needs all three to be exposed the same way as the others.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-platform.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 消防栓扫码获取识别码消防栓信息
        /// </summary>
        /// <param name="hydrantCode">消防栓识别码</param>
        /// <returns>返回值解释
        /// {"msg":"请求失败！数据库操作错误：什么什么错误。","state":"1001"}
        /// {"msg":"请求失败！小程序数据库操作错误：什么什么错误","state":"1002"}
        /// {"msg":"没有找到符合的结果,无法创建任务！","state":"0000"}
        /// 正确时返回
        /// "静态数据": {
        /// },
        /// "动态数据": {
        /// }
        ///参数解释
        ///FIELD_TYPE	属性类型（Int32） 5
        ///FIELD_VALUE	属性值
        ///GIS编号 GIS编号
        ///XMMC	项目名称(字符串)
        ///CurrentOperator	当前操作人
        ///ADDTIME	创建时间(datatime类型)
        ///FIELD_NUM	属性数量
        ///KEY	编号
        ///KEY_VALUE	属性类型对应值
        ///MESSAGE	信息
        ///GIS编号	GIS编号（字符串）
        ///CHECKIN	签到时间
        ///CHECKOUT	签退时间
        ///营业状态	营业状态（无“1”、正常“2”、病险“3”）
        ///核查状态	核查状态（未核查“1”、已核查“2”）
        ///是否启闭	是否启闭（是 “1” 否 “2”）
        ///修理情况
        ///修理结果	今日是否修理（未维修“0”、以维修”1”）
        ///履职情况	后续核查状态（结余“0”、成功“1”、失败“2”）
        /// </returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getHydrantInfo?hydrantCode={hydrantCode}", ResponseFormat = WebMessageFormat.Json)]
        Message getHydrantInfo(string hydrantCode);



        /// <summary>
        /// 消防栓扫码获取识别码消防栓操作记录
        /// </summary>
        /// <param name="hydrantCode">消防栓识别码</param>
        /// <param name="operateType">操作类型 “2” 为查询问题记录 “1” 为查询维修记录 “0” 为查询巡检记录</param> 
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getHydrantOperations?hydrantCode={hydrantCode}&operateType={operateType}", ResponseFormat = WebMessageFormat.Json)]
        Message getHydrantOperations(string hydrantCode, int operateType);


        /// <summary>
        /// 消防栓扫码获取当前人员操作记录
        /// </summary>
        /// <param name="pageSize">页容量</param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getHydrantOperationList?pageSize={pageSize}", ResponseFormat = WebMessageFormat.Json)]
        Message getHydrantOperationList(int pageSize);

        /// <summary>
        /// 消防栓扫码获取识别码消防栓上报
        /// </summary>
        /// <param name="requestData">以formData方式提交数据</param>
        /// <returns>{"msg":"请求成功！","state":"0000"}</returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "FireHydrantEventReport", ResponseFormat = WebMessageFormat.Json)]
        Status FireHydrantEventReport(Stream requestData);



        /// <summary>
        /// 消防栓扫码-消防栓统计
        /// </summary>
        /// <param name="dateFrom">巡检时间开始</param>
        /// <param name="dateTo">巡检时间结束</param>
        /// <returns>{"Message":"请求成功！","State":"0000","Data":[{"扫码次数":"7","问题次数":"13"}]}</returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getHydrantRecordNum?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Status getHydrantRecordNum(string dateFrom, string dateTo);

        
        /// <summary>
        /// AppScan接口
        /// </summary>
        /// <remarks>扫码获取消防栓信息</remarks>
        /// <param name="hydrantCode"></param>
        /// <param name="xy"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AppScan/GetHydrantInfo?hydrantCode={hydrantCode}&xy={xy}&tolerance={tolerance}", ResponseFormat = WebMessageFormat.Json)]
        Message AppScanGetHydrantInfo(string hydrantCode, string xy, string tolerance);

        
        /// <summary>
        /// POST operation whose three identifiers come from the query string, while tvs, the only
        /// parameter not named in the template, is read from the request body. With the default
        /// bare body style only one such body parameter is allowed, so adding another would need a
        /// wrapped body style. The parameter order differs from the template order, which works
        /// because template variables bind by name.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AppScan/UpdateHydrantInfo?hydrantCode={hydrantCode}&gisCode={gisCode}&userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        Status AppScanUpdateHydrantInfo(string userID, string hydrantCode, string gisCode, List<TableValue> tvs);

        /// <summary>
        /// Same shape and binding rules as the update operation: hydrantCode, gisCode and userID
        /// come from the query string, the TableValue list comes from the body, and the reply is a
        /// Status. Only the path segment differs, so the two templates must stay distinct for
        /// requests to reach the right operation.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AppScan/BindHydrantInfo?hydrantCode={hydrantCode}&gisCode={gisCode}&userID={userID}", ResponseFormat = WebMessageFormat.Json)]
        Status AppScanBindHydrantInfo(string userID, string hydrantCode, string gisCode, List<TableValue> tvs);

        /// <summary>
        /// Uses GET, so it cannot take a request body and both codes must come from the query
        /// string. The names inside the braces must keep matching the parameter names for binding
        /// to work, and the reply is a Status like the other two AppScan binding operations.
        /// </summary>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AppScan/UnBindHydrantInfo?hydrantCode={hydrantCode}&gisCode={gisCode}", ResponseFormat = WebMessageFormat.Json)]
        Status AppScanUnBindHydrantInfo(string hydrantCode, string gisCode);

        /// <summary>
        /// 根据时间获取消防栓故障类型分布
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFaultDistribution?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<FieldAndNumber> GetFaultDistribution(string dateFrom, string dateTo);

        /// <summary>
        /// 全部分布
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAllDistribution", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetAllDistribution();
        /// <summary>
        /// 根据时间获取消防栓故障态状数量
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFaultState?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<FieldAndNumber> GetFaultState(string dateFrom, string dateTo);

        /// <summary>
        ///  获取消防栓普查任务数量统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetCensusTaskNumber?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<CensusTaskNumber> GetCensusTaskNumber(string dateFrom, string dateTo);

        /// <summary>
        /// 获取已处理、处理中、待处理的消防栓状态图层
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHydrantWithGeom?dateFrom={dateFrom}&dateTo={dateTo}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetHydrantWithGeom(string dateFrom, string dateTo,string type);

        /// <summary>
        /// 消防栓的对比（消防栓总数和故障数量）
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getHydrantFaultAndNormalNum", ResponseFormat = WebMessageFormat.Json)]
        Results<FaultNormal> getHydrantFaultAndNormalNum();

        /// <summary>
        /// 根据时间获取消防栓状态（正常、维修、待维修）数量
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getHydrantStateNum?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        List<string> getHydrantStateNum(string dateFrom, string dateTo);

        /// <summary>
        /// 根据时间获取巡查员到位和反馈数量统计字段：到位反馈事件（全是数字）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetJZManArriveAndFeedNum?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        List<ArriveAndFeedModal> GetJZManArriveAndFeedNum(string dateFrom,string dateTo);

        /// <summary>
        /// 获取故障状态的消防栓坐标
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetFaultHydrantWithGeom", ResponseFormat = WebMessageFormat.Json)]
        List<GSXY> GetFaultHydrantWithGeom();

        /// <summary>
        /// 消防栓故障总数、未巡检数、待维修数、待巡检数、巡检数
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getVSGSSummary?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<GSSummary> getVSGSSummary(string dateFrom, string dateTo);

        /// <summary>
        /// 获取消防栓巡检统计名称
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getVSGSSummaryWithName?dateFrom={dateFrom}&dateTo={dateTo}&name={name}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> getVSGSSummaryWithName(string dateFrom,string dateTo,string name,string type);

        /// <summary>
        /// 故障扩散分布管理（重复上报最多原因的消防栓数据top5）
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getVSBDSpread", ResponseFormat = WebMessageFormat.Json)]
        Results<BDSpread> getVSBDSpread();

        /// <summary>
        /// 支持管理-主页-故障扩散分布数据来源
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetVSDistribution" , ResponseFormat = WebMessageFormat.Json)]
        Results<BDSpreadType> GetVSDistribution();

        /// <summary>
        /// 支持管理-市政消防栓统计（各个区划的故障消防栓数量和总数量）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GSStatistics?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<ArriveAndFeedModal> GSStatistics(string dateFrom, string dateTo);

        /// <summary>
        /// 获取消防栓故障维度统计数据
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getBDSummary?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<NameAndValue> getBDSummary(string dateFrom, string dateTo);

        /// <summary>
        /// 获取消防栓故障维度统计名称
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getBDSummaryWithName?dateFrom={dateFrom}&dateTo={dateTo}&name={name}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> getBDSummaryWithName(string dateFrom, string dateTo, string name);

        /// <summary>
        /// 消防栓故障状态（维度）统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getBDStatistics?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<NameAndValue> getBDStatistics(string dateFrom, string dateTo);

        /// <summary>
        /// 消防栓故障数量
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getBDDetails?dateFrom={dateFrom}&dateTo={dateTo}", ResponseFormat = WebMessageFormat.Json)]
        Results<List<string>> getBDDetails(string dateFrom, string dateTo);

        /// <summary>
        /// 故障任务管理（所有故障统计）
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getGSTaskManage", ResponseFormat = WebMessageFormat.Json)]
        Results<GSTaskManage> getGSTaskManage();

        /// <summary>
        /// 获取消防栓故障（故障和正常）数目
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getVSFaultAndNormalNum", ResponseFormat = WebMessageFormat.Json)]
        Results<FaultNormal> getVSFaultAndNormalNum();

        /// <summary>
        /// 获取消防栓故障的数据点
        /// </summary>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetVSWithGeom", ResponseFormat = WebMessageFormat.Json)]
        Results<string> GetVSWithGeom();

        /// <summary>
        /// 灰色巡检待办任务 获取消防栓信息
        /// </summary>
        /// <param name="GIScode"></param>
        /// <returns></returns>
        [ParameOperatorBehavior]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "getfaultListALMELIX?GIScode={GIScode}", ResponseFormat = WebMessageFormat.Json)]
        Message getfaultListALMELIX(string GIScode);
    }


}
