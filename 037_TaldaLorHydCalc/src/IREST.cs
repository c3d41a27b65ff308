/*
 * Declares the HTTP routes of a hydraulic-calculation web service. In each route the first URI
 * segment names the map server, and the other inputs come from query-string variables. WCF's web
 * binding matches an incoming request against these templates and binds each variable by name to
 * the parameter of the same name, converting the numeric ones. A value that cannot be converted
 * fails the request before any implementation runs. Every operation returns a raw Message, so the
 * response body is the text the implementing class builds rather than a serialized typed return
 * value.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.ServiceModel.Channels;

namespace TaldaLor.HydCalc
{
    /// <summary>
    /// Every operation except the POST variant is exposed as a GET, including the ones that edit,
    /// delete or update records. All of their arguments therefore travel in the URL, and the
    /// binding URL-decodes them before the method sees them.
    /// </summary>
    [ServiceContract]
    public interface IREST
    {
        /// <summary>
        /// 获取用水点用水量。
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetDemandInfo?nLayerID={nLayerID}&nOID={nOID}", ResponseFormat = WebMessageFormat.Json)]
        Message GetDemandInfo(string mapServerName, long nLayerID, long nOID);

        /// <summary>
        /// 编辑用水点用水量。
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/EditDemandInfo?nLayerID={nLayerID}&nOID={nOID}&strDemandInfo={strDemandInfo}", ResponseFormat = WebMessageFormat.Json)]
        Message EditDemandInfo(string mapServerName, long nLayerID, long nOID, string strDemandInfo);

        /// <summary>
        /// 获取模型配置信息
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetModelConfigInfo?nConfigType={nConfigType}", ResponseFormat = WebMessageFormat.Json)]
        Message GetModelConfigInfo(string mapServerName, long nConfigType);

        /// <summary>
        /// 管网模型检查
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ModelCheck", ResponseFormat = WebMessageFormat.Json)]
        Message ModelCheck(string mapServerName);

        /// <summary>
        /// 获取建模空间数据给百度地图显示
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetModelSpaceForBaidu", ResponseFormat = WebMessageFormat.Json)]
        Message GetModelSpaceForBaidu(string mapServerName);

        /// <summary>
        /// 爆管事故分析。
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/HydBreakAnly?layerName={layerName}&dataNo={dataNo}", ResponseFormat = WebMessageFormat.Json)]
        Message HydBreakAnly(string mapServerName, string layerName, string dataNo);

        /// <summary>
        /// 水力计算分析
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/HydCalcAnly?day={day}&hour={hour}&minute={minute}", ResponseFormat = WebMessageFormat.Json)]
        Message HydCalcAnly(string mapServerName, int day, int hour, int minute);

        /// <summary>
        /// 该项目是水质扩散分析。
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/QualitySpreadAnly?strNo={strNo}&hour={hour}", ResponseFormat = WebMessageFormat.Json)]
        Message QualitySpreadAnly(string mapServerName, string strNo, int hour);

        /// <summary>
        /// 水厂优化调度
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/OptimalScheduling", ResponseFormat = WebMessageFormat.Json)]
        Message OptimalScheduling(string mapServerName);

        /// <summary>
        /// 初始化水力计算数据库
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/InitHydDataBase", ResponseFormat = WebMessageFormat.Json)]
        Message InitHydDataBase(string mapServerName);

        /// <summary>
        /// 向计算数据库中的表添加记录
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/AddRecordToDBTab?TableName={TableName}&Field={Field}", ResponseFormat = WebMessageFormat.Json)]
        Message AddRecordToDBTab(string mapServerName, string TableName, string Field);


        /// <summary>
        /// Uses the same path as the GET AddRecordToDBTab template without its query part, and WCF
        /// tells the two apart by HTTP method. The Stream parameter is the last one and is not
        /// named in the template, so the binding gives it the raw request body. TableName and Field
        /// can then be sent in the body instead of the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/AddRecordToDBTab",Method="POST", ResponseFormat = WebMessageFormat.Json)]
        Message AddRecordToDBTabPost(string mapServerName, Stream requestStream);


        /// <summary>
        /// 获取计算数据库中的表记录
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetRecordFromDBTab?TableName={TableName}&sql={sql}", ResponseFormat = WebMessageFormat.Json)]
        Message GetRecordFromDBTab(string mapServerName, string TableName, string sql);

        /// <summary>
        /// 从计算数据库中的表删除记录
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/DeleteRecordFromDBTab?TableName={TableName}&sql={sql}", ResponseFormat = WebMessageFormat.Json)]
        Message DeleteRecordFromDBTab(string mapServerName, string TableName, string sql);

        /// <summary>
        /// 从计算数据库中的表更新记录
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/UpdateRecordFromDBTab?TableName={TableName}&SetValue={SetValue}&sql={sql}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateRecordFromDBTab(string mapServerName, string TableName, string SetValue, string sql);

    }
}
