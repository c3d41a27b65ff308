/*
 * Declares the WCF REST contract of the TZ city server: each operation binds an HTTP verb and a
 * URI template to a method, and WCF fills the parameters whose names match template placeholders
 * from the query string. A POST operation's other complex parameter is read from the request body,
 * for example the TableValue list for a hotline case or the CaseOverviewParam for case export. The
 * operations cover a connectivity test, hotline case handoff and day close, the material catalogue
 * (single, all, paged store, add, update, spec delete, difference lookup), repair forms,
 * department lists, and event statistics with their export. Adding, updating and deleting
 * materials are exposed as GET, so all their inputs travel in the URL and must be URL-encoded by
 * the caller. Only SaveMaterialInfo, RepairFormsInfo and ExportCase carry the
 * CityOperationInterceptor attribute with LocalUsererInterception.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Collections.Generic;
using CityServer.Lawer;
using Robot;
using TelnoDex;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.TZ
{
    /// <summary>
    /// The contract namespace qualifies the contract and its messages in service metadata and does
    /// not take part in routing. Each operation's address is its UriTemplate, resolved relative to
    /// the endpoint address. A template placeholder must match a parameter name, or the service
    /// fails to open. Methods without a ResponseFormat use the endpoint's configured default
    /// format, and the others reply in JSON.
    /// </summary>
    [ServiceContract(Namespace = "http://www.civgisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// 测试连通性
        /// </summary>
        /// <param name="testUrl">ws路径</param>
        /// <returns>成功或失败</returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test?testUrl={testUrl}", ResponseFormat = WebMessageFormat.Json)]
        string test(string testUrl);

        /// <summary>
        /// 热线案卷
        /// </summary>
        /// <param name="hotCaseNo">热线案卷编号</param>
        /// <param name="items">填报信息</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HotLine/HotLineCase2Patrol?hotCaseNo={hotCaseNo}", ResponseFormat = WebMessageFormat.Json)]
        Status HotLineAssign(string hotCaseNo, List<TableValue> items);

        /// <summary>
        /// 获取单个物料信息
        /// </summary>
        /// <param name="materialTypeNo">物料类型编码</param>
        /// <param name="materialNameNo">物料名称编码</param>
        /// <param name="materialUnitNo">物料单位编码</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaterialInfo?materialTypeNo={materialTypeNo}&materialNameNo={materialNameNo}&materialUnitNo={materialUnitNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.MaterialStore> GetMaterialInfo(string materialTypeNo, string materialNameNo, string materialUnitNo);

        /// <summary>
        /// 获取全部物料信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetAllMaterialInfo", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.MaterialItem> GetAllMaterialInfo();

        /// <summary>
        /// 物料
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="materialType"></param>
        /// <param name="materialName"></param>
        /// <param name="materialSpec"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "MaterialStoreInfos?pageSize={pageSize}&pageIndex={pageIndex}&materialType={materialType}&materialName={materialName}&materialSpec={materialSpec}&fields={fields}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.MaterialStoreInfo> MaterialStoreInfos(string pageSize, string pageIndex, string materialType, string materialName, string materialSpec, string fields);

        /// <summary>
        /// 切换到日结界面
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHotLineStatus/CloseWork", ResponseFormat = WebMessageFormat.Json)]
        Status CloseWork();

        /// <summary>
        /// Like HotLineAssign, this is a POST with no query placeholders, so the MaterialInfo is
        /// deserialized from the body using the request format set for the endpoint. It is one of
        /// three operations marked with the LocalUsererInterception interceptor. The
        /// Results&lt;int&gt; envelope carries the outcome, and its meaning is set by the
        /// implementing service.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveMaterialInfo")]
        [CityOperationInterceptor(InterceptionType.LocalUsererInterception)]
        /// <summary>
        /// 保存物料
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        Results<int> SaveMaterialInfo(Model.MaterialInfo data);

        /// <summary>
        /// Paging, dates, field list and isRepair arrive as raw strings, so parsing and validation
        /// happen in the implementation. For example, pageSize=20&amp;pageIndex=2 reaches the
        /// method as "20" and "2". The print parameter is a bool, so the WCF query string converter
        /// parses it before the call. A value such as print=yes is rejected before the method runs,
        /// and a request that leaves print out leaves it at false.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "RepairFormsInfo?pageSize={pageSize}&pageIndex={pageIndex}&dateFrom={dateFrom}&dateTo={dateTo}&fields={fields}&isRepair={isRepair}&print={print}")]
        [CityOperationInterceptor(InterceptionType.LocalUsererInterception)]
        Results<Model.RepairModel> RepairFormsInfo(string pageSize, string pageIndex, string dateFrom, string dateTo, string fields,string isRepair,bool print);


        /// <summary>
        /// 删除规格
        /// </summary>
        /// <param name="deleteMaterialSpecNo"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteMaterialSpec?deleteMaterialSpecNo={deleteMaterialSpecNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> DeleteMaterialSpec(string deleteMaterialSpecNo);

        /// <summary>
        /// 差异管理
        /// </summary>
        /// <param name="no"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetMaterialDiffInfo?no={no}&type={type}", ResponseFormat = WebMessageFormat.Json)]
        Results<Model.Value> GetMaterialDiffInfo(string no, string type);

        /// <summary>
        /// 修改物料信息
        /// </summary>
        /// <param name="wbno"></param>
        /// <param name="materialtype"></param>
        /// <param name="materialName"></param>
        /// <param name="materialSpec"></param>
        /// <param name="materialUnit"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateMaterialInfo?wbno={wbno}&materialtype={materialtype}&materialName={materialName}&materialSpec={materialSpec}&materialUnit={materialUnit}&dealPerson={dealPerson}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> UpdateMaterialInfo(string wbno, string materialtype, string materialName, string materialSpec, string materialUnit, string dealPerson);

        /// <summary>
        /// All five values are taken from the query string: free text plus type, name and unit
        /// codes and the acting user number. An absent placeholder binds as null, and a text
        /// containing '&amp;' or '=' must be percent-encoded or it will split into other
        /// parameters. The result comes back as a JSON Results&lt;string&gt;, which matches the
        /// contract of UpdateMaterialInfo and DeleteMaterialSpec.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "AddMaterialInfo?text={text}&materialtypeNo={materialtypeNo}&materialNameNo={materialNameNo}&materialUnitNo={materialUnitNo}&userNo={userNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> AddMaterialInfo(string text, string materialtypeNo, string materialNameNo, string materialUnitNo, string userNo);

        /// <summary>
        /// 获取部门信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventStatistics/GetDepartment", ResponseFormat = WebMessageFormat.Json)]
        Results<EventDep> GetDepartment();

        /// <summary>
        /// 案件统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventType"></param>
        /// <param name="department"></param>
        /// <param name="reportPerson"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventStatistics/EventDataTotal?dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&department={department}&reportPerson={reportPerson}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> EventDataTotal(string dateFrom, string dateTo, string eventType, string department, string reportPerson);

        /// <summary>
        /// 导出案件统计
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "EventStatistics/ExportEventDataTotal?dateFrom={dateFrom}&dateTo={dateTo}&eventType={eventType}&department={department}&reportPerson={reportPerson}", ResponseFormat = WebMessageFormat.Json)]
        Results<string> ExportEventDataTotal(string dateFrom, string dateTo, string eventType, string department, string reportPerson);

        /// <summary>
        /// 案件导出
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [WebInvoke(Method = "POST", UriTemplate = "CaseManage/ExportCase")]
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.LocalUsererInterception)]
        ResultsEx<string> ExportCase(CaseOverviewParam param);
    }
}
