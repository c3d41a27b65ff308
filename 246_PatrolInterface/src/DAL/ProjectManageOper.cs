/*
 * Builds monthly patrol statistics (road mileage, case counts, arrival rate, timely-closure rate)
 * and patroller position lists for the REST layer. Each statistics method follows the same path:
 * turn null inputs into empty strings, choose either the current calendar month or one window per
 * month from timeStart through the month of timeEnd, query the backend once per window, and return
 * one labelled entry per window. The location methods fetch raw position data from NewPatrolREST,
 * parse it, and convert coordinates based on coordinateType. All methods report through the out
 * pair statusCode ("1" success, "0" rejected input) and errMsg, and return null when they reject
 * input.
 */
using CityServer.Lawer;
using CityServer.galtara.DAL;
using CityServer.galtara.Model;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using MapGISCitySvr_Patrol_StandardProxy.HYDMSrv;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.NewPatrol;
using TelnoDex;

namespace PatrolInterface.DAL
{
    /// <summary>
    /// Holds no fields, so calls share no state; each method creates the helpers it needs on every
    /// call.
    /// </summary>
    public class ProjectManageOper
    {
        #region 巡视数据
        /// <summary>
        /// 巡视里程数
        /// </summary>
        public List<Model.MileageData> getMileageDatas(string timeStart, string timeEnd, out string statusCode, out string errMsg)
        {
            // Success is the default; only the validation branches below set "0", and those also
            // return null instead of a list.
            statusCode = "1";
            errMsg = "";
            List<Model.MileageData> mileageDatas = new List<Model.MileageData>();
            // Missing query parameters arrive as null, so they are turned into "" and the empty
            // check below handles both cases the same way.
            if (timeStart == null)
            {
                timeStart = "";
            }
            if (timeEnd == null)
            {
                timeEnd = "";
            }
            ///1.没输入时间的话，默认输出当月总和
            if (timeStart == "" || timeEnd == "")
            {
                // The year and month are read back from a yyyy-MM-dd string to build the first day
                // of the current month. The time of day is dropped.
                string currntTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                string[] timeArray = currntTime.Split('-');
                int year = int.Parse(timeArray[0]);
                int month = int.Parse(timeArray[1]);
                ///累计总数
                Model.MileageData mileageData = new Model.MileageData();               
                DateTime dateTimeS = Convert.ToDateTime(year + "-" + month + "-01");
                // Last day of the month: the first of February plus one month is the first of
                // March, and minus one day gives the 28th or 29th of February.
                DateTime nextMonthDay = dateTimeS.AddMonths(1).AddDays(-1);
                // The window spans whole days, from midnight on the first day to 23:59:59 on the
                // last day.
                string timeS = CityServer.Lawer.DBTool.ToDateString(dateTimeS) + " " + "00:00:00";
                string timeE = CityServer.Lawer.DBTool.ToDateString(nextMonthDay) + " " + "23:59:59";
                // The label returned to the caller is the start and end dates joined by one space.
                string dateString = CityServer.Lawer.DBTool.ToDateString(dateTimeS) + " " + CityServer.Lawer.DBTool.ToDateString(nextMonthDay);
                // All filters are empty except the time window, so the report covers every station
                // and person.
                ResultsEx<PersonnelWorkSumInfo> ret = MyPlan.PersonnelWorkReportByStation("", timeS, timeE, "", "", "", "", "", "", "");
                mileageData.date = dateString;
                // Only the first entry of getMe is read. Its road total is turned into a string by
                // concatenation.
                mileageData.mileage = ret.getMe[0].onLineRoadSumTotal + "";
                mileageDatas.Add(mileageData);
            }
            ///2.输入的话，则查找各个月度总和
            else
            {
                // A reversed range is rejected with statusCode "0" and a null list. Equal start
                // and end are allowed.
                if (Convert.ToDateTime(timeStart) > Convert.ToDateTime(timeEnd))
                {
                    errMsg = "开始时间timeStart要小于结束时间timeEnd！";
                    statusCode = "0";
                    return null;
                }
                DateTime dateTimeS = Convert.ToDateTime(timeStart);
                DateTime dateTimeE = Convert.ToDateTime(timeEnd);
                int years = dateTimeE.Year - dateTimeS.Year;
                
                // Counts whole calendar months between the two dates and ignores their days. For
                // example, January to July gives 6 and produces 7 windows, and January to August
                // gives 7.
                int monthNum = ((dateTimeE.Year - dateTimeS.Year) * 12) + (dateTimeE.Month - dateTimeS.Month); 
                // monthNum 6 already means seven windows because the loop runs from 0 to monthNum
                // inclusive, which matches the seven-month message.
                if ((monthNum ) > 6)
                {
                    errMsg = "查询时间最大跨度7个月！";
                    statusCode = "0";
                    return null;
                }
                ///首先连续月份汇总
                for (int i = 0; i <= monthNum; i++)
                {
                    ///统计每个月总数
                    Model.MileageData mileageData = new Model.MileageData();
                    // Each window starts on the day of timeStart, not on the first of the month. A
                    // start on the 15th gives windows from the 15th to the 14th of the following
                    // month. The day part of timeEnd plays no part.
                    DateTime dateTime = dateTimeS.AddMonths(i);
                    DateTime nextMonthDay = dateTime.AddMonths(1).AddDays(-1);
                    string timeS = CityServer.Lawer.DBTool.ToDateString(dateTime) + " " + "00:00:00";
                    string timeE = CityServer.Lawer.DBTool.ToDateString(nextMonthDay) + " " + "23:59:59";
                    string dateString = CityServer.Lawer.DBTool.ToDateString(dateTime) + " " + CityServer.Lawer.DBTool.ToDateString(nextMonthDay);
                    ResultsEx<PersonnelWorkSumInfo> ret = MyPlan.PersonnelWorkReportByStation("", timeS, timeE, "", "", "", "", "", "", "");
                    mileageData.date = dateString;
                    mileageData.mileage = ret.getMe[0].onLineRoadSumTotal + "";
                    mileageDatas.Add(mileageData);
                }
            }
            // The out values are reset here, so a success always returns "1" and an empty message.
            statusCode = "1";
            errMsg = "";
            return mileageDatas;
        }

        /// <summary>
        /// 案件数量
        /// </summary>
        public List<Model.CaseNum> getCaseNums(string timeStart, string timeEnd, string flowName, out string statusCode, out string errMsg)
        {
            // Same status rules as getMileageDatas. Here the counts come from a record count query
            // instead of a report.
            statusCode = "1";
            errMsg = "";
            if (timeStart == null)
            {
                timeStart = "";
            }
            if (timeEnd == null)
            {
                timeEnd = "";
            }
            // A null or empty flowName is passed on as "", so the filter builder receives no flow
            // type.
            if (flowName == null)
            {
                flowName = "";
            }
            List<Model.CaseNum> caseNums = new List<Model.CaseNum>();
            ///1.没输入时间的话，默认输出当月总和
            if (timeStart == "" || timeEnd == "")
            {
                string currntTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                string[] timeArray = currntTime.Split('-');
                int year = int.Parse(timeArray[0]);
                int month = int.Parse(timeArray[1]);
                ///累计总数
                Model.CaseNum caseNum = new Model.CaseNum();
                DateTime dateTimeS = Convert.ToDateTime(year + "-" + month + "-01");
                DateTime nextMonthDay = dateTimeS.AddMonths(1).AddDays(-1);
                string timeS = CityServer.Lawer.DBTool.ToDateString(dateTimeS) + " " + "00:00:00";
                string timeE = CityServer.Lawer.DBTool.ToDateString(nextMonthDay) + " " + "23:59:59";
                string dateString = CityServer.Lawer.DBTool.ToDateString(dateTimeS) + " " + CityServer.Lawer.DBTool.ToDateString(nextMonthDay);
                // The builder takes the fixed "业务系统" source, the window and flowName, with every
                // other filter left empty, and returns a condition string for GetRecordCount.
                string sqlWhere = TelnoDex.EventMethod.GetCaseOverviewBoxSqlV2("业务系统", "", "", "", "", "", "", timeS, timeE, flowName,"","","","","");
                // errMsg is filled by the count call, but the reset at the end of the method
                // replaces it with "" on the success path.
                int num = CityServer.Lawer.DataBaseHelper.GetRecordCount(sqlWhere, out errMsg);
                caseNum.caseNum = num + "";
                caseNum.date = dateString;
                caseNums.Add(caseNum);
            }
            ///2.输入的话，则查找各个月度总和
            else
            {
                if (Convert.ToDateTime(timeStart) > Convert.ToDateTime(timeEnd))
                {
                    errMsg = "开始时间timeStart要小于结束时间timeEnd！";
                    statusCode = "0";
                    return null;
                }
                DateTime dateTimeS = Convert.ToDateTime(timeStart);
                DateTime dateTimeE = Convert.ToDateTime(timeEnd);
                int years = dateTimeE.Year - dateTimeS.Year;
                // Same month arithmetic and seven-window limit as getMileageDatas.
                int monthNum = ((dateTimeE.Year - dateTimeS.Year) * 12) + (dateTimeE.Month - dateTimeS.Month); ;
                if ((monthNum) > 6)
                {
                    errMsg = "查询时间最大跨度7个月！";
                    statusCode = "0";
                    return null;
                }
                ///首先连续月份汇总
                for (int i = 0; i <= monthNum; i++)
                {
                    ///统计每个月总数
                    Model.CaseNum caseNum = new Model.CaseNum();
                    DateTime dateTime = dateTimeS.AddMonths(i);
                    DateTime nextMonthDay = dateTime.AddMonths(1).AddDays(-1);
                    string timeS = CityServer.Lawer.DBTool.ToDateString(dateTime) + " " + "00:00:00";
                    string timeE = CityServer.Lawer.DBTool.ToDateString(nextMonthDay) + " " + "23:59:59";
                    string dateString = CityServer.Lawer.DBTool.ToDateString(dateTime) + " " + CityServer.Lawer.DBTool.ToDateString(nextMonthDay);
                    // Each window gets its own condition string, so each month is counted
                    // separately, not as a running total.
                    string sqlWhere = TelnoDex.EventMethod.GetCaseOverviewBoxSqlV2("业务系统", "", "", "", "", "", "", timeS, timeE, flowName, "", "", "", "", "");
                    int num = CityServer.Lawer.DataBaseHelper.GetRecordCount(sqlWhere, out errMsg);
                    caseNum.date = dateString;
                    caseNum.caseNum = num + "";
                    caseNums.Add(caseNum);
                }
            }
            // This clears any message left by GetRecordCount during the loop.
            statusCode = "1";
            errMsg = "";
            return caseNums;
        }

        /// <summary>
        /// 到达率
        /// </summary>
        public List<Model.ArriveRate> getAvailabilityRates(string timeStart, string timeEnd,string station, out string statusCode, out string errMsg)
        {
            statusCode = "1";
            errMsg = "";
            if (timeStart == null)
            {
                timeStart = "";
            }
            if (timeEnd == null)
            {
                timeEnd = "";
            }
            // An empty station is passed to the report, which then has no station filter.
            if (station == null)
            {
                station = "";
            }
            List<Model.ArriveRate> arriveRates = new List<Model.ArriveRate>();
            ///1.没输入时间的话，默认输出当月总和
            if (timeStart == "" || timeEnd == "")
            {
                string currntTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                string[] timeArray = currntTime.Split('-');
                int year = int.Parse(timeArray[0]);
                int month = int.Parse(timeArray[1]);
                ///累计总数
                Model.ArriveRate arriveRate = new Model.ArriveRate();
                DateTime dateTimeS = Convert.ToDateTime(year + "-" + month + "-01");
                DateTime nextMonthDay = dateTimeS.AddMonths(1).AddDays(-1);
                string timeS = CityServer.Lawer.DBTool.ToDateString(dateTimeS) + " " + "00:00:00";
                string timeE = CityServer.Lawer.DBTool.ToDateString(nextMonthDay) + " " + "23:59:59";
                string dateString = CityServer.Lawer.DBTool.ToDateString(dateTimeS) + " " + CityServer.Lawer.DBTool.ToDateString(nextMonthDay);
                // Unlike the mileage report, the station is the second argument, so the rate is
                // limited to that station when one is given.
                ResultsEx<TaskStatisticalSum> ret = MyPlan.TaskStatisticalReport("", station, timeS, timeE, "", "", "", "", "", "");
                arriveRate.date = dateString;
                // The rate is taken as already formatted by the report. A null becomes "" instead
                // of a number.
                arriveRate.arriveRate = ret.getMe[0].arriveRateSum ?? "";
                arriveRates.Add(arriveRate);
            }
            ///2.输入的话，则查找各个月度总和
            else
            {
                if (Convert.ToDateTime(timeStart) > Convert.ToDateTime(timeEnd))
                {
                    errMsg = "开始时间timeStart要小于结束时间timeEnd！";
                    statusCode = "0";
                    return null;
                }
                DateTime dateTimeS = Convert.ToDateTime(timeStart);
                DateTime dateTimeE = Convert.ToDateTime(timeEnd);
                int years = dateTimeE.Year - dateTimeS.Year;
                // Same month count and limit as the other statistics methods.
                int monthNum = ((dateTimeE.Year - dateTimeS.Year) * 12) + (dateTimeE.Month - dateTimeS.Month); ;

                if ((monthNum) > 6)
                {
                    errMsg = "查询时间最大跨度7个月！";
                    statusCode = "0";
                    return null;
                }
                ///首先连续月份汇总
                for (int i = 0; i <= monthNum; i++)
                {
                    ///统计每个月总数
                    Model.ArriveRate arriveRate = new Model.ArriveRate();
                    DateTime dateTime = dateTimeS.AddMonths(i);
                    DateTime nextMonthDay = dateTime.AddMonths(1).AddDays(-1);
                    string timeS = CityServer.Lawer.DBTool.ToDateString(dateTime) + " " + "00:00:00";
                    string timeE = CityServer.Lawer.DBTool.ToDateString(nextMonthDay) + " " + "23:59:59";
                    string dateString = CityServer.Lawer.DBTool.ToDateString(dateTime) + " " + CityServer.Lawer.DBTool.ToDateString(nextMonthDay);
                    // One report call per monthly window, with the same station filter each time.
                    ResultsEx<TaskStatisticalSum> ret = MyPlan.TaskStatisticalReport("", station, timeS, timeE, "", "", "", "", "", "");
                    arriveRate.date = dateString;
                    arriveRate.arriveRate = ret.getMe[0].arriveRateSum ?? "";
                    arriveRates.Add(arriveRate);
                }
            }
            statusCode = "1";
            errMsg = "";
            return arriveRates;
        }

        /// <summary>
        /// 及时率
        /// </summary>
        public List<Model.TimelyRate> getTimelyRates(string timeStart, string timeEnd, out string statusCode, out string errMsg)
        {
            statusCode = "1";
            errMsg = "";
            if (timeStart == null)
            {
                timeStart = "";
            }
            if (timeEnd == null)
            {
                timeEnd = "";
            }
            // The rate is computed here from state counts instead of being read from a report.
            List<Model.TimelyRate> timelyRates = new List<Model.TimelyRate>();
            ///1.没输入时间的话，默认输出当月总和
            if (timeStart == "" || timeEnd == "")
            {
                string currntTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                string[] timeArray = currntTime.Split('-');
                int year = int.Parse(timeArray[0]);
                int month = int.Parse(timeArray[1]);
                ///累计总数
                Model.TimelyRate timelyRate = new Model.TimelyRate();
                DateTime dateTimeS = Convert.ToDateTime(year + "-" + month + "-01");
                DateTime nextMonthDay = dateTimeS.AddMonths(1).AddDays(-1);
                string timeS = CityServer.Lawer.DBTool.ToDateString(dateTimeS) + " " + "00:00:00";
                string timeE = CityServer.Lawer.DBTool.ToDateString(nextMonthDay) + " " + "23:59:59";
                string dateString = CityServer.Lawer.DBTool.ToDateString(dateTimeS) + " " + CityServer.Lawer.DBTool.ToDateString(nextMonthDay);
                // A new EventManageOper is created for each window. It receives statusCode and
                // errMsg as its out targets, which overwrites the defaults set above.
                EventManageOper eventManageOper = new EventManageOper();
                // Asks for event counts per state in the window, limited to the "业务系统" source.
                // Each returned row carries a Status and a Num.
                List<EventItemState> eventItemStates = eventManageOper.GetEventStatesOverviewNum("", "", timeS, timeE, "业务系统", "", out statusCode, out errMsg);
                // A null result gives a literal "0%", which has no decimals, unlike the formatted
                // rates below.
                if (eventItemStates == null)
                {
                    ///如果为空则为0%
                    timelyRate.date = dateString;
                    timelyRate.timelyRate = "0%";
                    timelyRates.Add(timelyRate);
                }
                else
                {
                    ///及时结案数
                    int numE = 0;
                    ///结案总数
                    int numT = 0;
                    // Rows with any other status add nothing to either count.
                    for (int i = 0; i < eventItemStates.Count; i++)
                    {
                        if (eventItemStates[i].Status == "处理中")
                        {
                            numT = numT + eventItemStates[i].Num;
                        }
                        else if (eventItemStates[i].Status == "已处理")
                        {
                            numT = numT + eventItemStates[i].Num;
                            // numT adds up both "处理中" and "已处理" rows. numE is assigned the "已处理"
                            // Num, not added, so with several such rows the last one seen is kept.
                            numE = eventItemStates[i].Num;
                        }
                    }
                    // Guarding against numT of zero returns 0 instead of NaN. Example: "处理中" 30
                    // and "已处理" 70 give 70 / 100 = 0.7.
                    double val = numT == 0 ? 0 : Convert.ToDouble(numE) / Convert.ToDouble(numT);
                    // The percent format multiplies by 100 and keeps two decimals, so 0.7 becomes
                    // "70.00%".
                    string dbString = string.Format("{0:0.00%}", val);
                    timelyRate.date = dateString; ;
                    timelyRate.timelyRate = dbString;
                    timelyRates.Add(timelyRate);
                }
            }
            ///2.输入的话，则查找各个月度总和
            else
            {
                if (Convert.ToDateTime(timeStart) > Convert.ToDateTime(timeEnd))
                {
                    errMsg = "开始时间timeStart要小于结束时间timeEnd！";
                    statusCode = "0";
                    return null;
                }
                DateTime dateTimeS = Convert.ToDateTime(timeStart);
                DateTime dateTimeE = Convert.ToDateTime(timeEnd);
                int years = dateTimeE.Year - dateTimeS.Year; 
                // Same month count and seven-window limit as the other statistics methods.
                int monthNum = ((dateTimeE.Year - dateTimeS.Year) * 12) + (dateTimeE.Month - dateTimeS.Month); ;
                if ((monthNum) > 6)
                {
                    errMsg = "查询时间最大跨度7个月！";
                    statusCode = "0";
                    return null;
                }
                ///首先连续月份汇总
                for (int i = 0; i <= monthNum; i++)
                {
                    ///统计每个月总数
                    Model.TimelyRate timelyRate = new Model.TimelyRate();
                    DateTime dateTime = dateTimeS.AddMonths(i);
                    DateTime nextMonthDay = dateTime.AddMonths(1).AddDays(-1);
                    string timeS = CityServer.Lawer.DBTool.ToDateString(dateTime) + " " + "00:00:00";
                    string timeE = CityServer.Lawer.DBTool.ToDateString(nextMonthDay) + " " + "23:59:59";
                    string dateString = CityServer.Lawer.DBTool.ToDateString(dateTime) + " " + CityServer.Lawer.DBTool.ToDateString(nextMonthDay);
                    EventManageOper eventManageOper = new EventManageOper();
                    // statusCode and errMsg are overwritten on every window, and only the reset
                    // after the loop fixes their final values.
                    List<EventItemState> eventItemStates = eventManageOper.GetEventStatesOverviewNum("", "", timeS, timeE, "业务系统", "", out statusCode, out errMsg);
                    if (eventItemStates == null)
                    {
                        ///如果为空则为0%
                        timelyRate.date = dateString;
                        timelyRate.timelyRate = "0%";
                        timelyRates.Add(timelyRate);
                    }
                    else
                    {
                        ///及时结案数
                        int numE = 0;
                        ///结案总数
                        int numT = 0;
                        for (int j = 0; j < eventItemStates.Count; j++)
                        {
                            if (eventItemStates[j].Status == "处理中")
                            {
                                numT = numT + eventItemStates[j].Num;
                            }
                            else if (eventItemStates[j].Status == "已处理")
                            {
                                numT = numT + eventItemStates[j].Num;
                                numE = eventItemStates[j].Num;
                            }
                        }
                        // Same computation as the current-month branch, applied to one monthly
                        // window.
                        double val = numT == 0 ? 0 : Convert.ToDouble(numE) / Convert.ToDouble(numT);
                        string dbString = string.Format("{0:0.00%}", val);
                        timelyRate.date = dateString;
                        timelyRate.timelyRate = dbString;
                        timelyRates.Add(timelyRate);
                    }
                }
            }
            // A status of "0" from the event query is replaced here with "1".
            statusCode = "1";
            errMsg = "";
            return timelyRates;
        }

        /// <summary>
        /// 历史路线
        /// </summary>
        public List<Model.PatrolLocation> getPatrolerLocations(string patrolId, string date, string coordinateType, out string statusCode, out string errMsg)
        {
            statusCode = "1";
            errMsg = "";
            List<Model.PatrolLocation> patrolLocations = new List<Model.PatrolLocation>();
            // Only an empty string is rejected. A null patrolId passes this check and goes on to
            // the position query.
            if (patrolId == "")
            {
                errMsg = "查找用户的patrolId不能为空！";
                statusCode = "0";
                return null;
            }
            // Without a date, today's track is returned.
            if (date == null||date=="")
            {
                date = System.DateTime.Now.ToString("yyyy-MM-dd");
            }            
            // The query covers one whole day. Any time of day in date is left in the string as
            // given.
            string timeStart = date + " "+ "00:00:00";
            string timeEnd = date + " " + "23:59:59"; 
            string pId = patrolId;
            string tmS = timeStart;
            string tmE = timeEnd;
            NewPatrolREST eventsCore = new NewPatrolREST();
            // Only the patroller and the day window are passed. The boolean flags set the query
            // options of GetPerHisPosition.
            PatrolerHisPosition res = eventsCore.GetPerHisPosition(pId, tmS, tmE, "", "", "", "", false, true, false);
            // The whole track arrives as one string in the first Ppoint entry: points are
            // separated by '|' and fields within a point by ','.
            string pStr = res.Ppoint[0].Ppoint;
            string[] pStrArray = pStr.Split('|');
            for (int i = 0; i < pStrArray.Length; i++)
            {
                // Empty pieces, such as the one after a trailing '|', are skipped, so they add no
                // location.
                if (pStrArray[i] != "")
                {
                    Model.PatrolLocation patrolLocation = new Model.PatrolLocation();
                    // Field 0 is the time, and fields 1 and 2 are the local coordinates. Field 7
                    // holds '_'-separated parts, of which part 2 is read as y and part 3 as x.
                    string[] strArray = pStrArray[i].Split(',');
                    patrolLocation.time = strArray[0];
                    // Both parts are parsed for every point, even when the local coordinates are
                    // returned.
                    double y = double.Parse(strArray[7].Split('_')[2]);
                    double x = double.Parse(strArray[7].Split('_')[3]);
                    if (coordinateType == "local")
                    {
                        patrolLocation.pos = strArray[1] + "," + strArray[2];
                    }
                    else if (coordinateType == "gps")
                    {
                        // The "gps" output puts y first and then x, in the order they appear in
                        // field 7.
                        patrolLocation.pos = y + "," + x;
                    }
                    else if (coordinateType == "gould")
                    {
                        // For "gould", x and y go through Gps84ToGcj02 and the two returned values
                        // are joined with a comma.
                        double[] gps = GpsToGaoDe.Gps84ToGcj02(x, y);
                        patrolLocation.pos = gps[0] + "," + gps[1];
                    }
                    else
                    {
                        // Any other or missing coordinateType falls back to the local coordinates,
                        // the same as "local".
                        patrolLocation.pos = strArray[1] + "," + strArray[2];
                    }
                    patrolLocations.Add(patrolLocation);
                }              
            }
            statusCode = "1";
            errMsg = "";
            return patrolLocations;
        }

        /// <summary>
        /// 实时路线
        /// </summary>
        public List<Model.RealtimeLocation> getPatrolerRealtimeLocations(string coordinateType,string department, out string statusCode, out string errMsg)
        {
            statusCode = "1";
            errMsg = "";
            ///数据
            List<Model.RealtimeLocation> patrolLocations = new List<Model.RealtimeLocation>();
            NewPatrolREST eventsCore = new NewPatrolREST();
            // With empty arguments, the latest position of every patroller is fetched, and the
            // department filter is applied afterwards.
            PatrolerPosition res = eventsCore.GetPatrolerPosition("", "");
            // A non-empty Msg from the service is treated as failure and passed straight to the
            // caller.
            if (res.rntinfo.Msg != "")
            {
                errMsg = res.rntinfo.Msg;
                statusCode = "0";
                return null;
            }
            // Despite its name, this array holds user IDs. It stays null when no department is
            // given, which turns filtering off.
            string[] departNames = null;
            ///机构code集合
            ///根据机构名称返回所有的机构下的巡视员ID
            if (!string.IsNullOrWhiteSpace(department))
            {
                ///查找机构下的巡视员
                string sql = "";
                ///多个单位
                string[] departArr = department.Split(',');
                for (int i = 0; i < departArr.Length; i++)
                {
                    // Single quotes are doubled so that a name containing an apostrophe stays
                    // inside its quoted SQL literal.
                    string departName = departArr[i].Replace("'", "''");
                    // For each department name, selects the users of the group whose code equals
                    // that group's code, and of groups whose code contains the group's code
                    // followed by '-', so child groups are included.
                    string str = "select 用户ID from [dbo].FLOW_USER_ROLE where 机构ID in \r\n                            (select 机构ID from [dbo].[FLOW_GROUPS] where 编码 = (select 编码 from [dbo].[FLOW_GROUPS]\r\n                            where 名称 = '" + departName + "') or 编码 like '%'+(select 编码+'-' from [dbo].[FLOW_GROUPS] where 名称 = '" + departName + "')+'%')";
                    // The names are joined with union all, so a user in several listed departments
                    // appears more than once. This does not affect the IndexOf lookup.
                    if (i != 0)
                    {
                        sql = sql + " union all " + str;
                    }
                    else
                    {
                        sql = sql + str;
                    }
                }
                // errMsg may be set here, but it is overwritten before a successful return.
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                departNames = new string[dataTable.Rows.Count];
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow dataRow = dataTable.Rows[i];
                    departNames[i] = Convert.ToString(dataRow["用户ID"]);
                }
            }
            // Keeps the order of the service result. Filtering only removes entries.
            for (int i = 0; i < res.Ppoint.Count; i++)
            {
                ///根据机构过滤
                if (departNames != null)
                {
                    // A linear lookup: a patroller is kept only if its USERID is among the user
                    // IDs found for the departments.
                    if (Array.IndexOf(departNames, res.Ppoint[i].Perinfo.USERID) == -1)
                    {
                        continue;
                    }
                }
                Model.RealtimeLocation patrolLocation = new Model.RealtimeLocation();
                patrolLocation.patrolId = res.Ppoint[i].Perinfo.USERID;
                patrolLocation.name = res.Ppoint[i].Perinfo.name;
                patrolLocation.time = res.Ppoint[i].point.time;
                // The raw service position is the default output, so "local" and unknown
                // coordinate types return it unchanged.
                patrolLocation.pos = res.Ppoint[i].point.Position;
                // Patrollers without a position are still listed, with an empty pos.
                if (res.Ppoint[i].point.Position != "")
                {
                    string[] gpsArray = res.Ppoint[i].point.Position.Split(',');
                    // The position is read as "x,y". Both values must parse as doubles.
                    double x = double.Parse(gpsArray[0]);
                    double y = double.Parse(gpsArray[1]);
                    double GpsY;
                    double GpsX;
                    ///转gps坐标
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward(y, x, out GpsY, out GpsX);
                    // The "gps" output is GpsX followed by GpsY.
                    if (coordinateType == "gps")
                    {
                        patrolLocation.pos = GpsX + "," + GpsY;
                    }
                    else if (coordinateType == "gould")
                    {
                        // The same converter is used as for historical tracks, here with GpsY
                        // first.
                        double[] gps = GpsToGaoDe.Gps84ToGcj02(GpsY, GpsX);
                        patrolLocation.pos = gps[0] + "," + gps[1];
                    }
                }
                else
                {
                    patrolLocation.pos = "";
                }               
                patrolLocations.Add(patrolLocation);
            }
            statusCode = "1";
            errMsg = "";
            return patrolLocations;
        }

        #endregion
    }
}
