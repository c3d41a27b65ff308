/*
 * Declares the WCF service contract under the given XML namespace. It has two GET operations
 * mapped by UriTemplate, and each is wrapped by CityOperationInterceptor with Redirect
 * interception.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_Maintenance_GM
{
    /// <summary>
    /// The query-string names in the satisfaction UriTemplate must match the method's parameter
    /// names for WCF to bind them. Any of the four may be blank, and GetQueryTimeCondition then
    /// picks year, month or explicit-date filtering.
    /// </summary>
    [ServiceContract(Namespace = "http://www.mapgis.com.cn/civ")]//命名空间
    public interface ICaseManageREST
    {
        /// <summary>
        /// 测试
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "CaseManage/test")]
        [CityOperationInterceptor(InterceptionType.Redirect)]

        string test();

        /// <summary>
        /// 回访统计
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <returns>满意度统计列表</returns>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistics/GetUserSatisfactionInfo?year={year}&month={month}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptor(InterceptionType.Redirect)]

        Results<UserSatisfactionInfo> GetUserSatisfactionInfo( string year, string month, string dateFrom, string dateTo);


    }
}
