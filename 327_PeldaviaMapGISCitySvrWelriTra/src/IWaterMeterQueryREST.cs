/*
 * Declares the WCF REST contract for a water-meter query service: each operation maps a URL route
 * to a method, and most come in query and export pairs covering meter groups, group auxiliary
 * information, single meters and sub-meters. The GET operations bind query-string variables in
 * their UriTemplate to method parameters by name. ExportAuxDataSX is the one POST operation; it
 * takes the raw request body as a Stream, which its doc comment describes as the user's XML export
 * configuration. Every operation also carries CityOperationInterceptor with ResultAndParameter, so
 * the interception it configures applies to each call's parameters and result. The contract
 * declares no shared state and no required call order; query and export operations are separate
 * calls that each take the same identifier.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.WelriTra
{
    /// <summary>
    /// The Namespace here becomes the XML namespace of the contract and its messages, so changing
    /// it changes the contract's identity to clients and to generated metadata, even if no
    /// operation changes.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IWaterMeterQueryREST
    {
        #region 大表相关

        /// <summary>
        /// 查询全部
        /// </summary>
        /// <param name="waterMeterGroupName">水表名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "Query?waterMeterGroupName={waterMeterGroupName}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        QueryAllResult QueryAll(string waterMeterGroupName);

        /// <summary>
        /// 导出WebMap查询结果
        /// </summary>
        /// <param name="waterMeterGroupName">水表名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "Export?waterMeterGroupName={waterMeterGroupName}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        ExportResult ExportAll(string waterMeterGroupName);

        #endregion

        #region 组辅助信息相关

        /// <summary>
        /// 查询组辅助信息
        /// </summary>
        /// <param name="groupName">组名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryAux?groupName={groupName}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        QueryAuxUserResult QueryAux(string groupName);

        /// <summary>
        /// 导出组辅助信息查询结果
        /// </summary>
        /// <param name="groupName">组名称</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ExportAux?groupName={groupName}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        ExportResult ExportAux(string groupName);

        #endregion

        #region 水表相关查询

        /// <summary>
        /// 查询水表信息
        /// </summary>
        /// <param name="meterId">水表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryMeter?meterId={meterId}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        QueryMeterResult QueryMeter(string meterId);

        /// <summary>
        /// 导出水表查询结果
        /// </summary>
        /// <param name="meterId">水表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ExportMeter?meterId={meterId}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        ExportResult ExportMeter(string meterId);

        #endregion
        #region

        /// <summary>
        /// 查询子表信息
        /// </summary>
        /// <param name="meterId">子表表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QuerySubMeter?meterId={meterId}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        QueryMeterResult QuerySubMeter(string meterId);
        #endregion

        #region 获取表格居民用水分户账单
        /// <summary>
        /// The route adds pageIndex and pageSize to the meter ID, and WCF converts those two
        /// query-string values to int before the method runs. A non-numeric value such as
        /// pageSize=abc fails that conversion, so the request errors before any service code is
        /// reached. The contract itself puts no range on either value, so any checks on negative or
        /// zero page values must happen in the implementation. The region heading describes this as
        /// the per-household residential water bill table.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QuerySubMeter1?meterId={meterId}&pageIndex={pageIndex}&pageSize={pageSize}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        QueryMeterResult QuerySubMeter1(string meterId,int pageIndex,int pageSize);
        #endregion

        #region 获取所有子表位置
        /// <summary>
        /// Unlike the other sub-meter queries, this one returns MeterCoordinateResult rather than
        /// QueryMeterResult; its region heading says it gets the positions of all sub-meters for
        /// the given meter ID. Clients call it by the UriTemplate path, not the method name, so
        /// renaming the method keeps the URL but changing the template breaks existing callers.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "QuerySubMeter2?meterId={meterId}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        MeterCoordinateResult QuerySubMeter2(string meterId);
        #endregion
        #region
        /// <summary>
        /// 导出子表查询结果
        /// </summary>
        /// <param name="meterId">子表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ExportSubMeter?meterId={meterId}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        ExportResult ExportSubMeter(string meterId);
        #endregion

        #region

        /// <summary>
        /// 导出辅助数据
        /// </summary>
        /// <param name="stream">导出用户xml配置</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ExportAuxDataSX")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        AuxDataResult ExportAuxDataSX(Stream stream);
        #endregion

        #region 根据ID查询水表
        /// <summary>
        /// 根据ID查询水表
        /// </summary>
        /// <param name="meterId">水表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QueryMeter2?meterId={meterId}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        QueryMeterResult QueryMeter2(string meterId);
        #endregion

        #region 根据ID查询子表
        /// <summary>
        /// 查询子表信息1
        /// </summary>
        /// <param name="meterId">子表表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "QuerySubMeter3?meterId={meterId}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        QueryMeterResult QuerySubMeter3(string meterId);
        #endregion


        #region 导出子表查询结果
        /// <summary>
        /// 导出子表查询结果
        /// </summary>
        /// <param name="meterId">子表ID</param>
        /// <returns></returns>
        [OperationContract]
        [WebGet(UriTemplate = "ExportSubMeter2?meterId={meterId}")]
        [CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ResultAndParameter)]
        ExportResult ExportSubMeter2(string meterId);
        #endregion
    }
}
