/*
 * Defines a WCF REST contract of three HTTP GET operations, for project statistics, project
 * arrears and project fund reports. Each operation's UriTemplate maps named query-string values
 * onto its string parameters, and each returns a Result<string>. Every operation carries
 * CityOperationInterceptor set to InterceptionType.Off. Because all parameters are strings, any
 * parsing or range checking of years, months and dates is left to the implementing class, and a
 * query value left out of the request arrives as null.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.LorlaLix.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.LorlaLix.CityServer_ProjectReport.Code.Entity;
using Peldavia.LorlaLix.Lawer.Entity;
using Peldavia.LorlaLix.Lawer;


namespace Peldavia.LorlaLix.CityServer_ProjectReport
{
    /// <summary>
    /// The Namespace value qualifies the contract's WCF message and metadata names, so changing it
    /// changes the contract that existing clients were generated against.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IReportREST
    {
        #region 项目统计报表导出

        /// <summary>
        /// 项目统计报表导出
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
       UriTemplate = "ProjectReport/?year={year}&month={month}&type={type}&status={status}&reportType={reportType}")]
        [CityOperationInterceptor(InterceptionType.Off)]
        Result<string> GetProjectReport(string year,string month,string type,string status,string reportType);
        #endregion

        #region 项目清欠报表导出

        /// <summary>
        ///  项目清欠报表导出
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
       UriTemplate = "ProjectAuditReport/?auditType={auditType}&auditDeliveringStartDate={auditDeliveringStartDate}&auditDeliveringEndDate={auditDeliveringEndDate}&auditDeliveredStartDate={auditDeliveredStartDate}&auditDeliveredEndDate={auditDeliveredEndDate}")]
        [CityOperationInterceptor(InterceptionType.Off)]
        Result<string> GetProjectAuditReport(string auditType,string auditDeliveringStartDate,string auditDeliveringEndDate,string auditDeliveredStartDate,string auditDeliveredEndDate);
        #endregion

        #region 项目资金统计报表导出

        /// <summary>
        ///  项目资金统计导出
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
       UriTemplate = "ProjectFundReport/?year={year}&month={month}")]
        [CityOperationInterceptor(InterceptionType.Off)]
        Result<string> GetProjectFundReport(string year, string month);

        
        #endregion
    }
}
