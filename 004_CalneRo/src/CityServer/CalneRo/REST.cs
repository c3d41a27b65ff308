/*
 * Exposes the IREST service operations by building a fresh OnePictureOper, EventManage or
 * DataConnection for every call and returning its result, so no state is kept between requests.
 * Operations that return Lawer.Results copy the helper's status code and error text into say and
 * its payload into getMe. The two Post operations read a form-encoded request body, pick its
 * fields by name and forward them to their query-string counterparts, so both routes share one
 * code path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;

using CityServer.CalneRo.DAL;
using TelnoDex;

namespace CityServer.CalneRo
{
    // 注意: 如果更改此处的类名“REST”，也必须更新 Web.config 中对 "REST" 的引用。
    public class REST : IREST
    {
        /// <summary>
        /// Runs a single-row scalar query against FLOW_USERS; when the out text comes back
        /// non-empty it is returned instead of the name.
        /// </summary>
        public string test()
        {
            string str = "";
            string name = Lawer.DBTool.ToString(Lawer.DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out str));
            if (str != "")
            {
                return str;
            }
            return name;
        }

        public Message GetOnlineUser()
        {
            OnePictureOper o = new DAL.OnePictureOper();
            return o.GetOnlineUser();
        }

        public Message GetEventYHSumByType(string type, string startTime, string endTime)
        {
            OnePictureOper o = new DAL.OnePictureOper();
            return o.GetEventYHSumByType(type,startTime,endTime);
        }

        public List<Model.YHEventList> GetYHEventSum(string type, string startTime, string endTime,string station)
        {
            OnePictureOper o = new DAL.OnePictureOper();
            return o.GetYHEventSum(type, startTime, endTime,station);
        }

        public Message GetArriveSumAll(string startTime, string endTime)
        {
            OnePictureOper o = new DAL.OnePictureOper();
            return o.GetArriveSumAll( startTime, endTime);
        }

        public Model.ArriveModal GetArriveSum(string startTime, string endTime,string station)
        {
            OnePictureOper o = new DAL.OnePictureOper();
            return o.GetArriveSum(startTime, endTime,station);
        }

        public Message GetToken(string userName, string company)
        {
            OnePictureOper o = new DAL.OnePictureOper();
            return o.GetToken(userName, company);
        }

        /// <summary>
        /// Only the list is filled; say keeps whatever Lawer.Results sets by default, since no
        /// status code or error text is copied here.
        /// </summary>
        public Lawer.Results<string> GetEventDef(string eventType)
        {
            Lawer.Results<string> results = new Lawer.Results<string>();
            EventManage em = new EventManage();
            List<string> li = em.GetEventDef(eventType);
            results.getMe = li;
            return results;
        }

        /// <summary>
        /// The paging inputs arrive as text and are parsed here, while every filter goes to
        /// EventManage unchanged.
        /// </summary>
        public Lawer.Results<EventItem> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string eventDef,
            string reportDepart, string reporter, string dateFrom, string dateTo,string sameStation,string sysType)
        {
            Lawer.Results<EventItem> result = new Lawer.Results<EventItem>();
            string statusCode = "";
            string errMsg = "";
            int pageSizeR = 0;
            int totalRcdNumR = 0;
            int pageIndexR = 0;
            // A missing or non-numeric pageSize or pageIndex leaves the value at 0, which still
            // reaches EventManage and also blocks the paging fields set below.
            Int32.TryParse(pageSize, out pageSizeR);
            Int32.TryParse(pageIndex, out pageIndexR);
            EventManage em = new EventManage();
            List<EventItem> li = em.GetEventOverviewWithPaging(pageSizeR, pageIndexR, sortFields, direction, userID, 
                station, businessType, eventState, eventName, eventInfo, eventDef, reportDepart, reporter, 
                dateFrom, dateTo,sameStation,sysType, out totalRcdNumR, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = li;
            // Page index and total count are reported only for a paged, sorted request: with
            // pageSize "20", pageIndex "3" and sortFields "id" they become 3 and the total, but
            // with pageIndex "0" or blank sortFields they keep their defaults even though getMe
            // may hold records.
            if (pageSizeR > 0 && pageIndexR > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pageIndexR;
                result.totalRcdNum = totalRcdNumR;
            }
            return result;
        }

        /// <summary>
        /// Serves the same query from a POST body such as pageSize=20&amp;pageIndex=1, so keys
        /// absent from the body arrive as null and the numeric ones then parse to 0.
        /// </summary>
        public Lawer.Results<TelnoDex.EventItem> GetEventOverviewWithPagingPost(System.IO.Stream requestStream)
        {
            // Raw body bytes are decoded with Encoding.Default, the system ANSI code page on .NET
            // Framework, and ParseQueryString then decodes percent escapes as UTF-8; disposing the
            // reader also closes requestStream.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                return GetEventOverviewWithPaging(nvc["pageSize"],nvc["pageIndex"],nvc["sortFields"],nvc["direction"],nvc["userID"],
                    nvc["station"],nvc["businessType"],nvc["eventState"],nvc["eventName"],nvc["eventInfo"],nvc["eventDef"],
                    nvc["reportDepart"],nvc["reporter"],nvc["dateFrom"],nvc["dateTo"],nvc["sameStation"],nvc["sysType"]);
            }
        }

        public Lawer.Results<TelnoDex.EventItemState> GetEventOverviewStateNum(string userID, string station,
            string businessType, string eventState, string eventName, string eventInfo, string eventDef, string reportDepart,
            string reporter, string dateFrom, string dateTo, string sysType, string sameStation)
        {
            Lawer.Results<EventItemState> result = new Lawer.Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            EventManage em = new EventManage();
            // The helper takes sysType second, right after userID, unlike this method's own
            // parameter order, so arguments must stay mapped by meaning, not by position.
            List<EventItemState> li = em.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState,
                eventName, eventInfo, eventDef, reportDepart, reporter, dateFrom, dateTo, sameStation, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe = li;
            return result;
        }

        public Lawer.Results<EventItemState> GetEventOverviewStateNumPost(Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
                // Keys are matched by name, and the argument order follows this class's
                // GetEventOverviewStateNum signature, ending in sysType and then sameStation.
                return GetEventOverviewStateNum(nvc["userID"], nvc["station"], nvc["businessType"],
                    nvc["eventState"], nvc["eventName"], nvc["eventInfo"],nvc["eventDef"], nvc["reportDepart"],
                    nvc["reporter"], nvc["dateFrom"], nvc["dateTo"], nvc["sysType"], nvc["sameStation"]);
            }
        }

        /// <summary>
        /// Takes no paging inputs; the helper's result goes straight into getMe along with its
        /// status code and error text.
        /// </summary>
        public Lawer.Results<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType,
            string businessType, string eventState, string eventName, string eventInfo, string eventDef, string station,
            string reportDepart, string reporter, string dateFrom, string dateTo, string exludeStates,string area,string timeType)
        {
            Lawer.Results<string> result = new Lawer.Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventManage em = new EventManage();
            result.getMe = em.ExportEventBoxInfoByType(sortFields, direction, userID, sysType, businessType, 
                eventState, eventName, eventInfo, eventDef, station, reportDepart, reporter, dateFrom, dateTo, 
                exludeStates, area, timeType,out statusCode,out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Returns the DataConnection status unchanged, with isEncryption and both dates passed
        /// through as text.
        /// </summary>
        public Lawer.Status DataConnectionOfPatrol(string isEncryption, string dateFrom, string dateTo)
        {
            DataConnection dc = new DataConnection();
            return dc.DataConnectionOfPatrol(isEncryption, dateFrom, dateTo);
        }

        /// <summary>
        /// tableName is forwarded exactly as given, with no check at this layer.
        /// </summary>
        public Lawer.Status InsertCacheDataToHistroyData(string tableName)
        {
            EventManage em = new EventManage();
            return em.InsertCacheDataToHistroyData(tableName);
        }
    }
}
