/*
 * WCF service contract that exposes report operations over HTTP with WebGet/WebInvoke URI
 * templates. Clients can list reports, fetch an Excel report with GET query arguments or a POST
 * body, and convert posted HTML into an Excel file. Each operation also has a
 * CityOperationInterceptor that sets its interception level.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Base.Interface;
using ReadXml;
using Peldavia.MapGISCitySvr.Lawer.Base.DataBase;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer.Base.Resolver;
using System.IO.Compression;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseProperty.Base;
using Peldavia.MapGISCitySvr.Lawer.Base.BaseProperty.Location;
using Peldavia.MapGISCitySvr.Lawer.Business.Region;
using Peldavia.MapGISCitySvr.Lawer.Base.Resource;

namespace Peldavia.MapGISCitySvr.ReportXLS
{
    /// <summary>
    /// 报表导出接口类
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/civ")]
    public interface IReportXLSREST
    {

        /// <summary>
        /// The UriTemplate binds placeholders by parameter name, so the query field "keys" fills
        /// tagName and "values" fills value. Renaming either parameter without updating the
        /// template breaks the binding.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = @"ReportXLS/getValidReportList?keys={tagName}&values={value}")]
        [CityOperationInterceptor(InterceptionType.FullIntercept)]
        /// <summary>
        /// 显示报表信息
        /// </summary>
        /// <returns>报表信息列表</returns>
        List<ReportCenterInfo> GetValidReportList(string tagName, string value);

        /// <summary>
        /// 获取Excel报表
        /// </summary>
        /// <param name="reportIndex">报表flag标记</param>
        /// <param name="keys">参数</param>
        /// <param name="values">参数</param>
        /// <param name="forceGenXls">是否强制生成一次</param>
        /// <returns>返回1表示成功，其他失败</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = @"ReportXLS/GetExcelFile?reportIndex={reportIndex}&keys={keys}&values={values}&force={forceGenXls}", Method = "GET")]
        [CityOperationInterceptor(InterceptionType.LOG)]
        ReportResult GetExcelFile(int reportIndex, string keys, string values, bool forceGenXls);


        /// <summary>
        /// This shares the path ReportXLS/GetExcelFile with GetExcelFile, and WCF routes between
        /// them by HTTP method. The body arrives as a raw Stream with no automatic deserialization.
        /// It uses FullIntercept, while the GET variant uses only LOG.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate= @"ReportXLS/GetExcelFile", Method = "POST")]
        [CityOperationInterceptor(InterceptionType.FullIntercept)]
        ReportResult BindUserToEquipPost(Stream stream);


           /// <summary>
        /// html字符转化excel
        /// </summary>
        /// <param name="str">html字符</param>
        /// <param name="name">模板名称</param>
        /// <returns>ExcelPath路径</returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "TransHTML2Excel", Method = "POST")]
        [CityOperationInterceptor(InterceptionType.FullIntercept)]
        HTML2EXCEL.ExcelPath TransHTML2Excel(Stream stream);
}
}
