/*
 * Answers the service's REST calls by handing each to a worker class. The map query and statistics
 * calls, including their POST forms, go to a new CityServer.MapServer.REST instance per call.
 * Valve, map mark and message calls go to their Oper classes, whose out values are copied into the
 * reply's status. The POST forms handled here first turn the URL-encoded body into fields with
 * ReadForm, then call the matching GET method. No fields are kept, so concurrent calls share no
 * state.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.Lawer;
using CityServer.GalneBex.Model;

namespace CityServer.GalneBex
{
    /// <summary>
    /// rest/services/galnebex.svc. The map service jobs (IMSServer) are the map server's (059's
    /// CityServer.MapServer.REST) on the same map services; the map marks are MapMarkOper's, the
    /// messages SendMessageOper's, the valve records ValveSwitchOper's. The POST forms take the
    /// same fields as the GET forms, URL-encoded in the body.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST : IREST
    {
        /// <summary>
        /// Reads the whole body as UTF-8 and parses it as a query string. For example,
        /// "gonghao=12&amp;markName=a%20b" gives form["markName"] == "a b", and a field that is
        /// absent reads as null. Disposing the reader also closes the request stream.
        /// </summary>
        private static NameValueCollection ReadForm(Stream requestStream)
        {
            using (var reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        #region 案件管理

        public string test()
        {
            // Returns a fixed non-empty string whatever the service's state.
            return "测试成功";
        }

        #endregion

        #region IMSServer

        public Message Query(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption)
        {
            // Every query argument is passed on in order. The map server's Query takes two more
            // trailing arguments, which are given null here.
            return new CityServer.MapServer.REST().Query(mapServerName, layerId, f, text, geometry, geometryType, inSR, spatialRel, relationParam, where, objectIds, time, outFields, returnGeometry, maxAllowableOffset, geometryPrecision, outSR, returnIdsOnly, returnCountOnly, orderByFields, outStatistics, groupByFieldsForStatistics, subsectionFieldsForStatistics, returnZ, returnM, gdbVersion, returnDistinctValues, encryption, null, null);
        }

        public Message QueryPost(string mapServerName, string layerId, Stream requestStream)
        {
            // The POST body is handed on unread. The map server parses it itself, unlike the local
            // POST forms, which go through ReadForm.
            return new CityServer.MapServer.REST().QueryPost(mapServerName, layerId, requestStream);
        }

        public Message QueryBy1LikeCondition(string mapServerName, string layerId, string geometry, string geometryType, string fieldName, string text, string exmatch)
        {
            return new CityServer.MapServer.REST().QueryBy1LikeCondition(mapServerName, layerId, geometry, geometryType, fieldName, text, exmatch);
        }

        public Message QueryBy1LikeConditionPost(string mapServerName, string layerId, Stream requestStream)
        {
            return new CityServer.MapServer.REST().QueryBy1LikeConditionPost(mapServerName, layerId, requestStream);
        }

        public Message SimpleStatistics(string mapServerName, string layerId, string statisticField, string statisticType, string groupField, string geometry, string geometryType, string where)
        {
            return new CityServer.MapServer.REST().SimpleStatistics(mapServerName, layerId, statisticField, statisticType, groupField, geometry, geometryType, where);
        }

        public Message SimpleStatisticsPost(string mapServerName, string layerId, Stream requestStream)
        {
            return new CityServer.MapServer.REST().SimpleStatisticsPost(mapServerName, layerId, requestStream);
        }

        public Message EquipmentCollect(string mapServerName, string layerId, string geometryType, string geometry)
        {
            return new CityServer.MapServer.REST().EquipmentCollect(mapServerName, layerId, geometryType, geometry);
        }

        public Message EquipmentCollectPost(string mapServerName, string layerId, Stream requestStream)
        {
            return new CityServer.MapServer.REST().EquipmentCollectPost(mapServerName, layerId, requestStream);
        }

        #endregion

        #region 阀门启闭

        public Results<ValveSwitch> GetValveSwitchRecord(string valveNoSearchKeyword, string userName, string station)
        {
            string statusCode, errMsg;
            var result = new Results<ValveSwitch>();
            // getMe is replaced by the helper's list, and Count is read from it, so the helper
            // must return a list.
            result.getMe = new ValveSwitchOper().GetValveSwitchRecord(valveNoSearchKeyword, userName, station, out statusCode, out errMsg);
            result.totalRcdNum = result.getMe.Count;
            // The code and message are copied as the helper set them, with no remapping.
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        #endregion

        #region 二张图_图上标记（不纵向走权限)

        public Message AddMapMark2(string gonghao, string markName, string geometry, string geometryType, string symbol, string permission)
        {
            // The helper builds the whole Message reply, so its format is decided there.
            return new MapMarkOper().AddMapMark2(gonghao, markName, geometry, geometryType, symbol, permission);
        }

        public Message AddMapMark2Post(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // Each field is read by name from the form; a missing field is passed on as null.
            return AddMapMark2(form["gonghao"], form["markName"], form["geometry"], form["geometryType"], form["symbol"], form["permission"]);
        }

        public Message GetMapMarkList2(string userName, string gonghao, string keyWords, string geometry, string geometryType)
        {
            return new MapMarkOper().GetMapMarkList2(userName, gonghao, keyWords, geometry, geometryType);
        }

        public Message GetMapMarkList2Post(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // Same form handling as AddMapMark2Post, with the list's five fields.
            return GetMapMarkList2(form["userName"], form["gonghao"], form["keyWords"], form["geometry"], form["geometryType"]);
        }

        public Status SendOutMessage(string phones, string message)
        {
            var status = new Status();
            string statusCode, errMsg;
            try
            {
                // If the call returns normally, its out values are the reply's status as they
                // stand.
                new SendMessageOper().SendOutMessage(phones, message, out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                // The catch assigns both values, so they are always set before use. Any exception
                // becomes code EX1001, with the exception's message appended to the fixed prefix.
                statusCode = "EX1001";
                errMsg = "短信发送失败：" + ex.Message;
            }
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        public Status SendMessage(string userInfos, string content)
        {
            var status = new Status();
            string statusCode, errMsg;
            try
            {
                // Same handling as SendOutMessage, keyed by user information rather than phone
                // numbers.
                new SendMessageOper().SendMessage(userInfos, content, out statusCode, out errMsg);
            }
            catch (Exception ex)
            {
                statusCode = "EX1001";
                errMsg = "短信发送失败：" + ex.Message;
            }
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        public Status SendMessagePost(Stream requestStream)
        {
            NameValueCollection form = ReadForm(requestStream);
            // Reads userInfos and content from the body and runs the same path as the GET form,
            // including its exception handling.
            return SendMessage(form["userInfos"], form["content"]);
        }

        public Status MapMarkMove()
        {
            var status = new Status();
            string statusCode, errMsg;
            // Unlike the message operations this call has no try, so an exception from MapMarkMove
            // reaches WCF instead of a Status.
            new MapMarkOper().MapMarkMove(out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        #endregion
    }
}
