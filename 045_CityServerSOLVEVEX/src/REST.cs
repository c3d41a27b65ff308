/*
 * Exposes the sync and coordinate jobs as WCF GET endpoints that return JSON. REST does no work of
 * its own: each operation either runs one query or creates a fresh GisManageOper or DmaDataOper
 * and passes the query-string values straight through. The operations are independent, and no
 * state is shared between calls.
 */
using System;
using System.Linq;
using CityServer.Lawer;
using System.Runtime.Remoting.Services;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.SOLVEVEX.DAL;

namespace CityServer.SOLVEVEX
{
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {

       /// <summary>
       /// A connectivity check: it reads one 名称 value from FLOW_USERS with the default connection
       /// and returns either that value or the database error text.
       /// </summary>
       [OperationContract]
       [WebInvoke(UriTemplate = "test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        String test();

       /// <summary>
       /// Query-string values bind to the parameters by name; a value left out arrives as null, and
       /// the data-layer method replaces a blank one with a default date.
       /// </summary>
       [OperationContract]
       [WebInvoke(UriTemplate = "ThirdParty/SyncUserData?date={date}&preMonth={preMonth}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
       Status SyncUserData(string date,string preMonth);

       [OperationContract]
       [WebInvoke(UriTemplate = "UpdateUserXYByWaterNo?layerName={layerName}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
       string UpdateUserXYByWaterNo(string layerName);

       [OperationContract]
       [WebInvoke(UriTemplate = "UpdateLSData?startTime={startTime}&endTime={endTime}", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
       string UpdateLSData(string startTime, string endTime);
    }

    public class REST : IREST
    {
        public String test()
        {
            string errMsg = "";
            // An errMsg that is not empty takes the place of the result, so the caller sees the
            // error text in its place.
            string result = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS",out errMsg));
            if (errMsg != "")
            {
                return errMsg;
            }
            return result;
        }

        public Status SyncUserData(string date, string preMonth)
        {
            string statusCode = "0000", errMsg = "";
            Status status = new Status();
            GisManageOper gisManageOper = new GisManageOper();
            // The returned window text and the two out values are folded into a single Status
            // object.
            string backStr=gisManageOper.SyncUserData(date, preMonth, out statusCode, out errMsg);
            status.statusCode = statusCode;
            // errMsg and the window text are joined by a colon, so a successful call gives ":"
            // followed by the start and end bounds.
            status.errMsg = errMsg+":"+backStr;
            return status;
        }

        /// <summary>
        /// 根据水表号通过名称查询图上点位置坐标
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public string UpdateUserXYByWaterNo(string layerName)
        {
            DmaDataOper dataOper = new DmaDataOper();
            // A new instance is created for every request; the message string is returned
            // unchanged, empty on success.
            return dataOper.UpdateUserXYByWaterNo(layerName);
        }

        /// <summary>
        /// 获取营收某时间段内抄表周期数据并赋值到本地水表信息表中
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public string UpdateLSData(string startTime, string endTime)
        {
            DmaDataOper dataOper = new DmaDataOper();
            return dataOper.UpdateLSData(startTime, endTime);
        }
    }
}
