/*
 * Exposes service operations for sensor sync, leak statistics, valve open/close records and repair
 * statistics. Each operation builds a fresh ScadaOper, telroLor or CaseOper and forwards its
 * arguments, so nothing is shared between requests. The valve lookups copy the status code and
 * message returned through out parameters into the result's say block before returning.
 */
using CityServer.GeneralPorject.DAL.nortetec;
using CityServer.GeneralPorject.DAL.诸暨;
using CityServer.GeneralPorject.Model;
using CityServer.Lawer;
using CityServer.LogManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using System.Xml.Serialization;


namespace CityServer.GeneralPorject
{
    public partial class REST : IREST
    {
        //诸暨同步水量到数据库
        public CityServer.Lawer.Status SyncSensor()
        {
            // A new ScadaOper is built per call, so nothing is kept between sync requests.
            ScadaOper oper=new ScadaOper();
            return oper.SyncSensor();
        }

        //同步水量到数据
        public CityServer.Lawer.Status SyncSensorRealTime()
        {
            ScadaOper oper = new ScadaOper();
            return oper.SyncSensorRealTime();
        }

        //统计漏点信息
        public Results<SquibInfo> StatisticsSquibData(string mapServerName,
            string dateFrom, string dateTo, string frequency, string type,
            string pageIndex, string pageSize)
        {
            // Dates, frequency and paging values stay strings here; this method does no parsing or
            // range checking.
            telroLor oper = new telroLor();
            return oper.StatisticsSquibData(mapServerName, dateFrom,
            dateTo,  frequency,  type,
                 pageIndex,  pageSize
                );
        }



        //附带事件添加阀门关闭记录
        public CityServer.Lawer.Status AddValveOrderInfo(string eventid, List<ValveModel> items)
        {
            telroLor oper = new telroLor();
            // The event table name is fixed here, while AddValveInfo takes it from the caller;
            // eventid and items are forwarded without any checks.
            return oper.AddValveWithEvent("阀门启闭申请事件表", eventid, items);
        }

        //添加阀门启闭记录
        public CityServer.Lawer.Status AddValveInfo(string eventId,string eventTable,
            List<ValveSwitchModel> items)
        {
            // Blank ids or table names, or a null or empty list, return code 1001 before any
            // conversion or database work, so Convert never runs on a null list.
            if (string.IsNullOrWhiteSpace(eventId) || string.IsNullOrWhiteSpace(eventTable)
                || items == null || items.Count == 0)
                return new Status("1001","参数为空");
            // Converting each ValveSwitchModel to a ValveModel lets both add paths share
            // AddValveWithEvent.
            List<ValveModel> valves = items.Select(item => item.Convert()).ToList();
            telroLor oper = new telroLor();
            return oper.AddValveWithEvent(eventTable, eventId, valves);
        }


        //获取阀门信息
        public Results<ValveSwitchModel> GetValveInfo (string eventCode,string caseNo)
        {
            Results<ValveSwitchModel> results = new Results<ValveSwitchModel>();
            string sylcode = "", msg = "";
            // telroLor reports success or failure only through the out arguments, which become the
            // response's statusCode and errMsg.
            results.getMe = new telroLor().GetValveInfo(eventCode, caseNo,out sylcode, out msg);
            results.say.statusCode = sylcode;
            results.say.errMsg = msg;
            return results;

        }

        //获取阀门启闭订单信息
        public Results<ValveModel> GetValveOrderInfo (string eventCode)
        {
            string statusCode="", msg="";
            Results<ValveModel> values = new Results<ValveModel>();
            telroLor oper = new telroLor();
            // Same pattern: the list and the out status are placed into one Results wrapper.
            List<ValveModel> modelss =  oper.GetValveOrderInfo(eventCode, out statusCode,out msg);
            values.say.statusCode = statusCode;
            values.say.errMsg = msg;
            values.getMe = modelss;
            return values;
        }


        //诸暨统计计划检修
        public Results<string> GetRepairOrderStatisticOfGalreMex(string startTime, string endTime, string state)
        {
            CaseOper oper = new CaseOper();
            return oper.GetRepairOrderStatisticOfGalreMex(startTime, endTime, state);
        }
        public Results<string> GetRepairTypeOfGalreMex(string startTime, string endTime, string state, string source)
        {
            CaseOper oper = new CaseOper();
            return oper.GetRepairTypeOfGalreMex(startTime, endTime, state,source);
        }
        /// <summary>
        /// Returns a bare string rather than a Results wrapper, with table and field names passed
        /// straight through.
        /// </summary>
        public string GetRepairSourceOfGalreMex(string tableName,string fieldName)
        {
            CaseOper oper = new CaseOper();
            return oper.GetRepairSourceOfGalreMex(tableName, fieldName);
        }
       
    }
}
