/*
 * Exposes a WCF web HTTP contract whose GET operations each pass their query-string values
 * unchanged to the CaseManageOper method of the same name. Each result list is wrapped in a
 * Results object together with that method's status code and error message. Every request builds
 * its own CaseManageOper and Results, so calls share no state. The test operation returns a fixed
 * string and reads no data.
 */
using System;
using System.Collections.Generic;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Runtime.Serialization.Json;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.ZaldeNex
{
    /// <summary>
    /// UriTemplate placeholders bind to method parameters by name, so a renamed query key needs the
    /// matching parameter renamed too. A key left out of the URL reaches the method as null, and
    /// the query methods treat null or blank values as no filter.
    /// </summary>
    [ServiceContract(Namespace = "http://www.civ-service.example/civ")]
    public interface IREST
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

        /// <summary>
        /// A blank or missing station returns counts for every station group the query matches.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetOnlineManStaticInfo?station={station}")]
        [CityOperationInterceptorAttribute(InterceptionType.Post)]
        Results<OnlineManStaticInfo> GetOnlineManStaticInfo(string station);

        /// <summary>
        /// The date filter applies only when both dates are given; if either is blank, all mileage
        /// rows are summed.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetRangeStaticInfo?dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Post)]
        Results<RanageStaticInfo> GetRangeStaticInfo(string dateFrom, string dateTo);

        /// <summary>
        /// Station narrows the grouped result to one station; the two dates select tasks whose time
        /// span overlaps the range.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetArriveStaticInfo?station={station}&dateFrom={dateFrom}&dateTo={dateTo}")]
        [CityOperationInterceptorAttribute(InterceptionType.Post)]
        Results<RanageStaticInfo> GetArriveStaticInfo(string station ,string dateFrom, string dateTo);

        /// <summary>
        /// Year filters by the calendar year of the online date, and station, when given, limits
        /// the sum to that group.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetStationRangeStaticInfo?station={station}&year={year}")]
        [CityOperationInterceptorAttribute(InterceptionType.Post)]
        Results<RanageStaticInfo> GetStationRangeStaticInfo(string station, string year);
    }

    public class REST : IREST
    {
        public string test()
        {
            return "测试成功";
        }

        /// <summary>
        /// The out values are copied onto res.say unchanged, so a failed query yields statusCode
        /// 1001, its fixed message and an empty, non-null getMe list.
        /// </summary>
        public Results<OnlineManStaticInfo> GetOnlineManStaticInfo(string station)
        {
            Results<OnlineManStaticInfo> res = new Results<OnlineManStaticInfo>();
            string statusCode;
            string errMsg;
            CaseManageOper opr = new CaseManageOper();
            List<OnlineManStaticInfo> list = opr.GetOnlineManStaticInfo(station,out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            return res;
        }

        /// <summary>
        /// Uses the same wrapping as GetOnlineManStaticInfo; only the delegated query differs.
        /// </summary>
        public Results<RanageStaticInfo> GetRangeStaticInfo(string dateFrom, string dateTo)
        {
            Results<RanageStaticInfo> res = new Results<RanageStaticInfo>();
            string statusCode;
            string errMsg;
            CaseManageOper opr = new CaseManageOper();
            List<RanageStaticInfo> list = opr.GetRangeStaticInfo(dateFrom,dateTo, out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            return res;
        }

        /// <summary>
        /// Station comes first in this signature and is passed to CaseManageOper in that same
        /// position.
        /// </summary>
        public Results<RanageStaticInfo> GetArriveStaticInfo( string station,string dateFrom, string dateTo)
        {
            Results<RanageStaticInfo> res = new Results<RanageStaticInfo>();
            string statusCode;
            string errMsg;
            CaseManageOper opr = new CaseManageOper();
            List<RanageStaticInfo> list = opr.GetArriveStaticInfo(station,dateFrom, dateTo, out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            return res;
        }

        /// <summary>
        /// Uses the same wrapping; year is passed on as a string and filtered in SQL.
        /// </summary>
        public Results<RanageStaticInfo> GetStationRangeStaticInfo(string station, string year)
        {
            Results<RanageStaticInfo> res = new Results<RanageStaticInfo>();
            string statusCode;
            string errMsg;
            CaseManageOper opr = new CaseManageOper();
            List<RanageStaticInfo> list = opr.GetStationRangeStaticInfo(station, year, out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.getMe = list;
            return res;
        }
    }
}
