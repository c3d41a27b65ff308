using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using System.IO;
using System.Web;
using CityServer.DataTypes;

namespace CityServer.FeatureServer
{
    /// <summary>
    /// 服务－资源接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {

        #region 属性更新自动审核

     
        /// <summary>
        /// 属性编辑更新后自动审核，计算之间不需一检一审，但需记录质控人员信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <param name="fieldNames"></param>
        /// <param name="oldValues"></param>
        /// <param name="newValues"></param>
        /// <param name="operName"></param>
        /// <param name="reporter"></param>
        /// <param name="auditor"></param>
        /// <param name="operAliasName"></param>
        /// <param name="reporterDepart"></param>
        /// identifier 部门简写
        /// chushen 初审人员工号
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/updateAttByAudit?objectId={objectId}&fieldNames={fieldNames}&oldValues={oldValues}&newValues={newValues}&operName={operName}&reporter={reporter}&auditor={auditor}&operAliasName={operAliasName}&reporterDepart={reporterDepart}&identifier={identifier}&chushen={chushen}&reporterStation={reporterStation}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateAttByAudit(string mapServerName, string layerId, int objectId, string fieldNames, string oldValues, string newValues, string operName, string reporter, string auditor, string operAliasName, string reporterDepart, string identifier, string chushen, string reporterStation);

        /// <summary>
        /// 属性编辑更新后自动审核，计算之间不需一检一审，但需记录质控人员信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/updateAttByAudit", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateAttByAuditPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// 获取待审核的属性更新数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="auditor"></param>
        /// <param name="reporter"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="operAliasName"></param>
        /// <param name="reporterDepart"></param>
        /// <param name="reporttime"></param>
        /// <param name="layerName"></param>
        /// <param name="chushen"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getUpdateAttForAudit?auditor={auditor}&reporter={reporter}&reporterDepart={reporterDepart}&starttime={starttime}&endtime={endtime}&operAliasName={operAliasName}&reporttime={reporttime}&layerName={layerName}&chushen={chushen}", ResponseFormat = WebMessageFormat.Json)]
        List<UpdateAttByAuditData> GetUpdateAttForAudit(string mapServerName, string auditor, string reporter, string starttime, string endtime, string operAliasName, string reporterDepart, string reporttime, string layerName, string chushen);

        /// <summary>
        /// 获取待审核的属性更新数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/getUpdateAttForAudit", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<UpdateAttByAuditData> GetUpdateAttForAuditPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 属性编辑审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <param name="id"></param>
        /// <param name="fieldNames"></param>
        /// <param name="fieldValues"></param>
        /// <param name="opinion"></param>
        /// <param name="auditState"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/auditUpdateAtt?objectId={objectId}&id={id}&fieldNames={fieldNames}&fieldValues={fieldValues}&opinion={opinion}&auditState={auditState}", ResponseFormat = WebMessageFormat.Json)]
        Message AuditUpdateAtt(string mapServerName, string layerId, string objectId, string id, string fieldNames, string fieldValues, string opinion, string auditState);

        /// <summary>
        /// 属性编辑审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/auditUpdateAtt", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AuditUpdateAttPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// 属性编辑更新，不经审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <param name="fieldNames"></param>
        /// <param name="oldValues"></param>
        /// <param name="newValues"></param>
        /// <param name="operName"></param>
        /// <param name="reporter"></param>
        /// <param name="operAliasName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/nonAuditUpdateAtt?objectId={objectId}&fieldNames={fieldNames}&oldValues={oldValues}&newValues={newValues}&operName={operName}&reporter={reporter}&operAliasName={operAliasName}", ResponseFormat = WebMessageFormat.Json)]
        Message NonAuditUpdateAtt(string mapServerName, string layerId, string objectId, string fieldNames, string oldValues, string newValues, string operName, string reporter, string operAliasName);

        /// <summary>
        /// 属性编辑更新，不经审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/nonAuditUpdateAtt", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message NonAuditUpdateAttPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// 属性编辑更新并审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectId"></param>
        /// <param name="fieldNames"></param>
        /// <param name="oldValues"></param>
        /// <param name="newValues"></param>
        /// <param name="operName"></param>
        /// <param name="reporter"></param>
        /// <param name="auditor"></param>
        /// <param name="operAliasName"></param>
        /// <param name="reporterDepart"></param>
        /// <param name="chushen"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/UpdateAttAndAudit?objectId={objectId}&fieldNames={fieldNames}&oldValues={oldValues}&newValues={newValues}&operName={operName}&reporter={reporter}&auditor={auditor}&operAliasName={operAliasName}&reporterDepart={reporterDepart}&chushen={chushen}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateAttAndAudit(string mapServerName, string layerId, int objectId, string fieldNames, string oldValues, string newValues, string operName, string reporter, string auditor, string operAliasName, string reporterDepart, string chushen);

        /// <summary>
        /// 属性编辑更新并审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/UpdateAttAndAudit", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateAttAndAuditPost(string mapServerName, string layerId, Stream requestStream);


        /// <summary>
        /// 返回已审核的历史数据
        /// 添加，以备后续查询使用
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="auditor"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="auditState"></param>
        /// <param name="reporter"></param>
        /// <param name="operAliasName"></param>
        /// <param name="reporterDepart"></param>
        /// <param name="audittime"></param>
        /// <param name="auditMan"></param>
        /// <param name="layerName"></param>
        /// <param name="station"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getUpdatedAttForAuditHistory?auditor={auditor}&starttime={starttime}&endtime={endtime}&auditState={auditState}&reporter={reporter}&operAliasName={operAliasName}&reporterDepart={reporterDepart}&audittime={audittime}&auditMan={auditMan}&layerName={layerName}&station={station}&objectId={objectId}", ResponseFormat = WebMessageFormat.Json)]
        List<UpdatedAttByAuditHistoryData> GetUpdatedAttForAuditHistory(string mapServerName, string auditor, string starttime, string endtime, string auditState, string reporter, string operAliasName, string reporterDepart, string audittime, string auditMan, string layerName, string station, string objectId);


        /// <summary>
        /// POST twin of GetUpdatedAttForAuditHistory: the same filters arrive in the request body
        /// instead of the query string, so both routes must stay aligned when a filter is added.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/getUpdatedAttForAuditHistory", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        List<UpdatedAttByAuditHistoryData> GetUpdatedAttForAuditHistoryPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Lists the departments that have reported attribute edits, for filling a filter choice on
        /// the client.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetUpdatedAttReportDepartList", ResponseFormat = WebMessageFormat.Json)]
        List<string> GetUpdatedAttReportDepartList(string mapServerName);


        /// <summary>
        /// 上传几何错误  非编辑状态 直接审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="reporter"></param>
        /// <param name="auditor"></param>
        /// <param name="jhxx"></param>
        /// <param name="jhfw"></param>
        /// <param name="errorDescription"></param>
        /// <param name="operAliasName"></param>
        ///  chushen 初审人员工号
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/reportGeometryErrorByAudit?reporter={reporter}&auditor={auditor}&jhxx={jhxx}&jhfw={jhfw}&errorDescription={errorDescription}&operAliasName={operAliasName}&chushen={chushen}&reporterStation={reporterStation}", ResponseFormat = WebMessageFormat.Json)]
        Message ReportGeometryErrorByAudit(string mapServerName, string reporter, string auditor, string jhxx, string jhfw, string errorDescription, string operAliasName, string chushen, string reporterStation);

        /// <summary>
        /// The POST form of reportGeometryErrorByAudit: the same values as a form body.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/reportGeometryErrorByAudit", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ReportGeometryErrorByAuditPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// Takes the raw request body as the attachment content for the geometry error record
        /// identified by id.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/uploadGeometryErrorAttachment/{id}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UploadGeometryErrorAttachmentPost(string mapServerName, string id, Stream stream);

        /// <summary>
        /// Returns the attachments stored for one geometry error record; a file from it is then
        /// fetched by getAttachmentDetail with the same id.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getGeometryErrorAttachmentList?id={id}", ResponseFormat = WebMessageFormat.Json)]
        Message GetGeometryErrorAttachmentList(string mapServerName, string id);


        /// <summary>
        /// 获取附件流
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getAttachmentDetail/{id}/{fileName}", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAttachmentDetail(string mapServerName, string id, string fileName);

        /// <summary>
        /// 查询统计信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getReportStat?starttime={starttime}&endtime={endtime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetReportStat(string mapServerName, string starttime, string endtime);

        /// <summary>
        /// 导出统计表
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/getReportStatXls?starttime={starttime}&endtime={endtime}", ResponseFormat = WebMessageFormat.Json)]
        Message GetReportStatXls(string mapServerName, string starttime, string endtime);


        /// <summary>
        /// 将几何错误状态改为已审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <param name="opinion"></param>
        /// <param name="auditState"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/auditUpdateGeometry?id={id}&opinion={opinion}&auditState={auditState}", ResponseFormat = WebMessageFormat.Json)]
        Message AuditUpdateGeometry(string mapServerName, string id, string opinion, string auditState);

        /// <summary>
        /// 将几何错误状态改为已审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/auditUpdateGeometry", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AuditUpdateGeometryPost(string mapServerName, Stream requestStream);


        #endregion


        #region 数据服务

       

        /// <summary>
        /// 获取图层详细信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CivTableData/{mapServerName}", ResponseFormat = WebMessageFormat.Json)]
        LayerDetails GetLayerDetails(string mapServerName);

        /// <summary>
        /// 获取图层详细信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CivTableData/{mapServerName}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        LayerDetails GetLayerDetailsPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="text"></param>
        /// <param name="geometry"></param>
        /// <param name="geometryType"></param>
        /// <param name="inSR"></param>
        /// <param name="spatialRel"></param>
        /// <param name="relationParam"></param>
        /// <param name="where"></param>
        /// <param name="objectIds"></param>
        /// <param name="time"></param>
        /// <param name="outFields"></param>
        /// <param name="returnGeometry"></param>
        /// <param name="returnGeometryOnly"></param>
        /// <param name="maxAllowableOffset"></param>
        /// <param name="geometryPrecision"></param>
        /// <param name="outSR"></param>
        /// <param name="returnIdsOnly"></param>
        /// <param name="returnCountOnly"></param>
        /// <param name="orderByFields"></param>
        /// <param name="outStatistics"></param>
        /// <param name="groupByFieldsForStatistics"></param>
        /// <param name="subsectionFieldsForStatistics"></param>
        /// <param name="returnZ"></param>
        /// <param name="returnM"></param>
        /// <param name="gdbVersion"></param>
        /// <param name="returnDistinctValues"></param>
        /// <param name="encryption"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CivTableData/{mapServerName}/query?text={text}&geometry={geometry}&geometryType={geometryType}&inSR={inSR}&spatialRel={spatialRel}&relationParam={relationParam}&where={where}&objectIds={objectIds}&time={time}&outFields={outFields}&returnGeometry={returnGeometry}&returnGeometryOnly={returnGeometryOnly}&maxAllowableOffset={maxAllowableOffset}&geometryPrecision={geometryPrecision}&outSR={outSR}&returnIdsOnly={returnIdsOnly}&returnCountOnly={returnCountOnly}&orderByFields={orderByFields}&outStatistics={outStatistics}&groupByFieldsForStatistics={groupByFieldsForStatistics}&subsectionFieldsForStatistics={subsectionFieldsForStatistics}&returnZ={returnZ}&returnM={returnM}&gdbVersion={gdbVersion}&returnDistinctValues={returnDistinctValues}&encryption={encryption}", ResponseFormat = WebMessageFormat.Json)]
        Message Query(string mapServerName, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string returnGeometryOnly, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption);

        /// <summary>
        /// 查询,post方式
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CivTableData/{mapServerName}/query", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message QueryPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 查询字段值
        /// 
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CivTableData/{mapServerName}/queryFieldValues?fieldName={fieldName}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryFieldValues(string mapServerName, string fieldName);//字段域值

        /// <summary>
        /// 根据几何图形跟图层名查找要素
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometry"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CivTableData/{mapServerName}/queryGeometry?geometry={geometry}&where={where}", ResponseFormat = WebMessageFormat.Json)]
        Message QueryGeometry(string mapServerName, string geometry, string where);

        /// <summary>
        /// 根据几何图形跟图层名查找要素
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CivTableData/{mapServerName}/queryGeometry", ResponseFormat = WebMessageFormat.Json)]
        Message QueryGeometryPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 根据objectid查询该属性下的图片目录
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CivTableData/{mapServerName}/GetMediaFileList?objectId={objectId}", ResponseFormat = WebMessageFormat.Json)]
        Message GetMediaFileList(string mapServerName, string objectId);

        /// <summary>
        /// 根据objectid查询该属性下的图片目录
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CivTableData/{mapServerName}/GetMediaFileList", ResponseFormat = WebMessageFormat.Json)]
        Message GetMediaFileListPost(string mapServerName, Stream requestStream);

        #endregion

        #region 审核

        /// <summary>
        /// 批量更新属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="geometry"></param>
        /// <param name="fieldNames"></param>
        /// <param name="newValues"></param>
        /// <param name="operName"></param>
        /// <param name="reporter"></param>
        /// <param name="auditor"></param>
        /// <param name="operAliasName"></param>
        /// <param name="reporterDepart"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/UpdateAttByAuditBatch?geometry={geometry}&fieldNames={fieldNames}&newValues={newValues}&operName={operName}&reporter={reporter}&auditor={auditor}&operAliasName={operAliasName}&reporterDepart={reporterDepart}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateAttByAuditBatch(string mapServerName, string layerId, string geometry, string fieldNames, string newValues, string operName, string reporter, string auditor, string operAliasName, string reporterDepart);

        /// <summary>
        /// 批量更新属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/UpdateAttByAuditBatch", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateAttByAuditBatchPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// 属性编辑审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="id"></param>
        /// <param name="opinion"></param>
        /// <param name="auditState"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/AuditUpdateAttBatch?id={id}&opinion={opinion}&auditState={auditState}", ResponseFormat = WebMessageFormat.Json)]
        Message AuditUpdateAttBatch(string mapServerName, string layerId, string id, string opinion, string auditState);//id数据编辑表里的主键



        /// <summary>
        /// 属性编辑审核
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/{layerId}/AuditUpdateAttBatch", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AuditUpdateAttBatchPost(string mapServerName, string layerId, Stream requestStream);

        /// <summary>
        /// 预处理
        /// </summary>
        /// <param name="id"></param>
        /// <param name="opinion"></param>
        /// <param name="auditor"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "AuditPreUpdate?id={id}&opinion={opinion}&auditor={auditor}", ResponseFormat = WebMessageFormat.Json)]
        Message AuditPreUpdate(string id, string opinion, string auditor);


        /// <summary>
        /// 预处理
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "AuditPreUpdate", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message AuditPreUpdatePost(Stream requestStream);

        #endregion

        #region 单位服务
        /// <summary>
        /// 批量更新属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="geometry"></param>
        /// <param name="fields"></param>
        /// <param name="fieldValues"></param>
        /// <param name="con"></param>
        /// <param name="Log"></param>
        /// <param name="encryption"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/UpdateAttBatch?layerId={layerId}&geometry={geometry}&fields={fields}&fieldValues={fieldValues}&con={con}&Log={Log}&encryption={encryption}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateAttBatch(string mapServerName, string layerId, string geometry, string fields, string fieldValues, string con, string Log, string encryption);

        /// <summary>
        /// 批量更新属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/UpdateAttBatch", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateAttBatchPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 自定义参数更新
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="oId"></param>
        /// <param name="geometry"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/UpdateParamBatch?layerId={layerId}&oId={oId}&geometry={geometry}&log={log}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateParamBatch(string mapServerName, string layerId, string oId, string geometry, string log);//oId对象的ID

        /// <summary>
        /// POST twin of UpdateParamBatch; layerId, oId, geometry and log travel in the body because
        /// the geometry can be too long for a URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "{mapServerName}/UpdateParamBatch", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateParamBatchPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 根据id导出属性表
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="objectIds"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CivTableData/{mapServerName}/ExportTableDataByIds?objectIds={objectIds}", ResponseFormat = WebMessageFormat.Json)]
        Message ExportTableDataByIds(string mapServerName, string objectIds);

        /// <summary>
        /// 执行导出
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "CivTableData/{mapServerName}/ExportTableDataByIds", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message ExportTableDataByIdsPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 统计
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="objectIds"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "CivTableData/{mapServerName}/GetStatisInfoByIds?objectIds={objectIds}", ResponseFormat = WebMessageFormat.Json)]
        Message GetStatisInfoByIds(string mapServerName, string objectIds);

        /// <summary>
        /// POST twin of GetStatisInfoByIds, for id lists too long to fit in a query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CivTableData/{mapServerName}/GetStatisInfoByIds", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GetStatisInfoByIdsPost(string mapServerName, Stream requestStream);

        /// <summary>
        /// 更改任务单的管线属性
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CivTableData/{mapServerName}/UpdateTaskProperty?objectId={objectId}&newProperty={newProperty}", ResponseFormat = WebMessageFormat.Json)]
        Message UpdateTaskProperty(string mapServerName, string objectId, string newProperty);

        /// <summary>
        /// 将投影点归并到线上
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="nodeLayerId"></param>
        /// <param name="nodeOID"></param>
        /// <param name="lineLayerID"></param>
        /// <param name="lineOID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ExtendPointToLine?nodeLayerId={nodeLayerID}&nodeOID={nodeOID}&lineLayerID={lineLayerID}&lineOID={lineOID}", ResponseFormat = WebMessageFormat.Json)]
        Message ExtendPointToLine(string mapServerName, string nodeLayerId, string nodeOID, string lineLayerID, string lineOID);

        /// <summary>
        /// 合并重合点
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="comDotLayerID0"></param>
        /// <param name="comDotOID0"></param>
        /// <param name="comDotLayerID1"></param>
        /// <param name="comDotOID1"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/MergePoint?comDotLayerID0={comDotLayerID0}&comDotOID0={comDotOID0}&comDotLayerID1={comDotLayerID1}&comDotOID1={comDotOID1}", ResponseFormat = WebMessageFormat.Json)]
        Message MergePoint(string mapServerName, string comDotLayerID0, string comDotOID0, string comDotLayerID1, string comDotOID1);


        /// <summary>
        /// 判断重合点是否相近
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="nLayerID0"></param>
        /// <param name="nOID0"></param>
        /// <param name="nLayerID1"></param>
        /// <param name="nOID1"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetEmentIsNear?nLayerID0={nLayerID0}&nOID0={nOID0}&nLayerID1={nLayerID1}&nOID1={nOID1}", ResponseFormat = WebMessageFormat.Json)]
        Message GetEmentIsNear(string mapServerName, string nLayerID0, string nOID0, string nLayerID1, string nOID1);

        /// <summary>
        /// 裁剪废弃网
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="nLayerID"></param>
        /// <param name="nOIDs"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/CatchDiscardNet?nLayerID={nLayerID}&nOIDs={nOIDs}", ResponseFormat = WebMessageFormat.Json)]
        Message CatchDiscardNet(string mapServerName, string nLayerID, string nOIDs);

        /// <summary>
        /// 取消废弃
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="nLayerID"></param>
        /// <param name="strOIDs"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/CancelDiscarded?nLayerID={nLayerID}&strOIDs={strOIDs}", ResponseFormat = WebMessageFormat.Json)]
        Message CancelDiscarded(string mapServerName, string nLayerID, string strOIDs);


        /// <summary>
        /// 批量刪除几點
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="nLayerID">管線图层ID</param>
        /// <param name="strNodOIDs">管線节点拿</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/BatchDeletePnt?nLayerID={nLayerID}&strNodOIDs={strNodOIDs}", ResponseFormat = WebMessageFormat.Json)]
        Message BatchDeletePnt(string mapServerName, string nLayerID, string strNodOIDs);


        /// <summary>
        /// 管线新建获取属性默认属性
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="layerid">图层id</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/GetLayerAttDefault?layerid={layerid}", ResponseFormat = WebMessageFormat.Json)]
        Message GetLayerAttDefault(string mapServerName, string layerid);

        /// <summary>
        /// 管径材质检查
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="queryGeometry"></param>
        /// <param name="layerIDList"></param>
        /// <param name="check"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/CaliberMaterialQuery?queryGeometry={queryGeometry}&layerIDList={layerIDList}&check={check}", ResponseFormat = WebMessageFormat.Json)]
        Message CaliberMaterialQuery(string mapServerName, string queryGeometry, string layerIDList, string check);


        /// <summary>
        /// 三通查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="queryGeometry"></param>
        /// <param name="layerID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ThreeLinksCheck?queryGeometry={queryGeometry}&layerID={layerID}", ResponseFormat = WebMessageFormat.Json)]
        Message ThreeLinksCheck(string mapServerName, string queryGeometry, string layerID);//queryGeometry查询几何体



        /// <summary>
        /// 上点错误检查
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="queryGeometry"></param>
        /// <param name="layerID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ToPoErrorCheck?queryGeometry={queryGeometry}&layerID={layerID}", ResponseFormat = WebMessageFormat.Json)]
        Message ToPoErrorCheck(string mapServerName, string queryGeometry, string layerID);//queryGeometry查询几何体


        /// <summary>
        /// 阀门口径检查
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="queryGeometry"></param>
        /// <param name="layerID"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ValveDiameterCheck?queryGeometry={queryGeometry}&layerID={layerID}", ResponseFormat = WebMessageFormat.Json)]
        Message CheckCaliberDot(string mapServerName, string queryGeometry, string layerID);//queryGeometry查询几何体


       

        /// <summary>
        /// （压线）线线关系检查
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="queryGeometry"></param>
        /// <param name="layerID"></param>
        /// <param name="strLinkLevelList"></param>
        /// <param name="strAttCon"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/ToPoLinkCheck?queryGeometry={queryGeometry}&layerID={layerID}&strLinkLevelList={strLinkLevelList}&strAttCon={strAttCon}", ResponseFormat = WebMessageFormat.Json)]
        Message ToPoLinkCheck(string mapServerName, string queryGeometry, string layerID, string strLinkLevelList, string strAttCon);

        /// <summary>
        /// 批量更新管线属性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="pipName"></param>
        /// <param name="stateFld"></param>
        /// <param name="influential"></param>
        /// <param name="noInfluence"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/BatchUpdatePipeAttr?pipName={pipName}&stateFld={stateFld}&influential={influential}&noInfluence={noInfluence}", ResponseFormat = WebMessageFormat.Json)]
        Message BatchUpdatePipeAttr(string mapServerName, string pipName, string stateFld, string influential, string noInfluence);
        #endregion

    }
}
