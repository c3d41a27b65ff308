/*
 * Exposes the service's REST endpoints and fetches meter readings from an external service into
 * the SCADA database. Most endpoints parse a few string arguments, create a fresh operation object
 * (HotLineOper, ProductionOperationOpr, MarketOper, ProjectMange or ManageOper) and return its
 * Results, sometimes copying a record count, page index or status onto it. The two sync methods
 * read the meter list through WebServiceHelper and build MERGE statements from literal select rows
 * joined with union. They write stations first, then sensors, which look up those stations, then
 * latest values. SynHZFlowData2 also writes per-meter history into day, hour and per-date tables.
 * Values put into SQL text go through EscapeSqlLiteral or ToSqlNumber.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Globalization;
using Robot;

namespace CityServer.SelveLia
{
    /// <summary>
    /// Implements IREST and declares no fields, so each request works only with objects it creates
    /// itself and requests share no state in this class.
    /// </summary>
    public class REST : IREST
    {


        #region 测试接口

        /// <summary>
        /// 测试查询数据库名称
        /// </summary>
        /// <returns></returns>
        public string test()
        {
            // A non-empty findError is returned in place of the name, so the caller gets either
            // the first user name or the database error text in the same string.
            string findError;
            string name = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out findError));
            if (findError != "")
            {
                return findError;
            }
            return name;
        }
        #endregion

        #region 12345业务信息相关接口
        /// <summary>
        /// 查询业务办理统计
        /// </summary>
        /// <param name="reactType">事件大类</param>
        /// <param name="bussinessArea">业务地市</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">截至时间</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<HotLineItem> GetBussinessInfo(string reactType, string bussinessArea, string startTime, string endTime, string pageSize, string pageIndex)
        {
            CityServer.Lawer.Results<HotLineItem> results = new CityServer.Lawer.Results<HotLineItem>();
            int nPageSize = 0;
            int nPageIndex = 0;
            int totalRcdNum = 0;

            // TryParse sets the target to 0 when the text is not an integer, so "20" gives 20
            // while "abc", empty or null gives 0; both values go to HotLineOper unchecked.
            int.TryParse(pageIndex, out nPageIndex);
            int.TryParse(pageSize, out nPageSize);

            HotLineOper hotLineOper = new HotLineOper();
            // results is replaced by the object HotLineOper builds. The total arrives through the
            // out parameter and is copied onto that object, together with the page index this
            // method parsed.
            results = hotLineOper.GetBussinessInfo(reactType, bussinessArea, startTime, endTime, nPageSize, nPageIndex, out totalRcdNum);
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = nPageIndex;
            return results;
        }

        /// <summary>
        /// 查询事件反映类型
        /// </summary>
        /// <param name="fieldName">列名</param>
        /// <param name="fieldValue">列值</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<BrokenlineItem> GetBrokenlineInfo(string fieldName, string fieldValue, string startTime, string endTime)
        {
            CityServer.Lawer.Results<BrokenlineItem> results = new CityServer.Lawer.Results<BrokenlineItem>();
            int totalRcdNum = 0;
            HotLineOper hotLineOper = new HotLineOper();
            // Same shape as GetBussinessInfo without paging: the operation builds the result and
            // the out count is copied onto it.
            results = hotLineOper.GetBrokenlineInfo(fieldName, fieldValue, startTime, endTime, out totalRcdNum);
            results.totalRcdNum = totalRcdNum;
            return results;
        }

        /// <summary>
        /// 查询办理情况统计
        /// </summary>
        /// <param name="groupName">分组列名</param>
        /// <param name="groupValues">分组列名对应的列值（字符串，多个以逗号隔开）</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CylindricalGraphItem> GetCylindricalGraphInfo(string groupName, string groupValues, string startTime, string endTime)
        {
            CityServer.Lawer.Results<CylindricalGraphItem> results = new CityServer.Lawer.Results<CylindricalGraphItem>();
            int totalRcdNum = 0;
            HotLineOper hotLineOper = new HotLineOper();
            // groupValues stays a single comma-separated string here; this method neither splits
            // nor checks it.
            results = hotLineOper.GetCylindricalGraphInfo(groupName, groupValues, startTime, endTime, out totalRcdNum);
            results.totalRcdNum = totalRcdNum;
            return results;
        }

        /// <summary>
        /// 查询业务办理统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public CityServer.Lawer.Results<CylindricalGraphItem> GetStatisticsInfo(string startTime, string endTime)
        {
            CityServer.Lawer.Results<CylindricalGraphItem> results = new CityServer.Lawer.Results<CylindricalGraphItem>();
            string say_statusCode = "0000";
            string say_errMsg = "";
            int totalRcdNum = 0;
            HotLineOper hotLineOper = new HotLineOper();
            // After the call, say is always set to "0000" and an empty message, replacing whatever
            // status HotLineOper put there.
            results = hotLineOper.GetStatisticsInfo(startTime, endTime, out totalRcdNum);
            results.totalRcdNum = totalRcdNum;
            results.say.statusCode = say_statusCode;
            results.say.errMsg = say_errMsg;
            return results;
        }


        #endregion

        #region 抄表接口

        /// <summary>
        /// 同步水表站点、传感器及实时数据
        /// </summary>
        /// <returns></returns>
        public Status SynHZFlowData()
        {
            // Runs in a fixed order: read the meter list, merge stations, insert missing sensors,
            // fetch latest values, merge them into SensorRealTime. Each database step returns at
            // once on error, so a later table is only written after the earlier writes report no
            // error.
            Status status = new Status();
            try
            {
                string errorMsg = "";

                WebServiceHelper web = new WebServiceHelper();
                HZ_MeterInfo_Result meterInfo = web.GetUserData_HZ();
                // An empty meter list ends the sync before any SQL runs, and only the service's
                // message is passed back.
                if (meterInfo.data.Count <= 0)
                {
                    status.message = meterInfo.message;
                    return status;
                }
                List<string> sqlList1 = new List<string>();
                List<string> meterIDs = new List<string>();
                List<string> sqlList2 = new List<string>();
                foreach (HZ_MeterInfo item in meterInfo.data)
                {
                    // Only records whose userType equals one of these two codes are kept. meterIDs
                    // also drops repeated meterCode values, so a meter listed twice yields one
                    // station row and one set of five sensors.
                    if (item.userType == "13000002" || item.userType == "14000002")
                    {
                        if (!meterIDs.Contains(item.meterCode))
                        {
                            meterIDs.Add(item.meterCode);
                            // x and y come from abs(CHECKSUM(NEWID())) % (max + 1 - min) + min, an
                            // integer from @nMinimumCount to @nMaximumCount inclusive. For
                            // example, a checksum of 1000000 gives 1000000 % 797400 = 202600,
                            // minus 427 = 202173. The id "hz_" + meterCode is also the metercode
                            // column of the sensor rows below; that shared value links sensors to
                            // their station.
                            sqlList1.Add(string.Format("select '{0}' id,'{1}' name,'{2}' address,abs(CHECKSUM(NEWID()))%(@nMaximumCount+ 1-@nMinimumCount)+@nMinimumCount x,abs(CHECKSUM(NEWID()))%(@nMaximumCount+ 1-@nMinimumCount)+@nMinimumCount y", EscapeSqlLiteral("hz_" + item.meterCode), EscapeSqlLiteral(item.userName), EscapeSqlLiteral(item.userAddress)));
                            // Each sensor ID is "hz_" + meterCode + "_" + a name suffix. The same
                            // IDs are rebuilt when real-time values are written, so these suffixes
                            // and the ones there must stay identical or values miss their sensors.
                            sqlList2.Add(string.Format("select '{0}' sensorid,'瞬时流量' name,'{1}瞬流' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_瞬时流量"), EscapeSqlLiteral(item.userName), (int)SenSorType.Flow, EscapeSqlLiteral("hz_" + item.meterCode)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'累计流量' name,'{1}累流' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_累计流量"), EscapeSqlLiteral(item.userName), (int)SenSorType.Total, EscapeSqlLiteral("hz_" + item.meterCode)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'正累计流量' name,'{1}正累流' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_正累计流量"), EscapeSqlLiteral(item.userName), (int)SenSorType.Total, EscapeSqlLiteral("hz_" + item.meterCode)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'负累计流量' name,'{1}负累流' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_负累计流量"), EscapeSqlLiteral(item.userName), (int)SenSorType.Total, EscapeSqlLiteral("hz_" + item.meterCode)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'压力' name,'{1}压力' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_压力"), EscapeSqlLiteral(item.userName), (int)SenSorType.Pressure, EscapeSqlLiteral("hz_" + item.meterCode)));
                        }
                    }
                }
                // Reached when the service returned records but none passed the userType filter.
                if (meterIDs.Count <= 0)
                {
                    status.message = "未查询到水表编号" + meterInfo.message;
                    return status;
                }
                // The DECLARE statements set the bounds read by the random x and y expressions, so
                // they must run in the same batch as the merge. A station matched on ExternalID
                // and type only gets its name and address refreshed and keeps the coordinates it
                // got on insert.
                string insertSql1 = "DECLARE @nMinimumCount INT= " + -427 + ";DECLARE @nMaximumCount INT = " + 796972 + ";" +
                                string.Format(@"merge into station x using (select * from ({0}) t) y on x.ExternalID=y.id and x.StationTypeID={1} 
                                when matched then update set x.name=y.name,x.address=y.address 
                                when not matched then insert(Name,StationTypeID,X,Y,Address,ExternalID) values (y.name,{1},y.x,y.y,y.address,y.id);", string.Join(" union ", sqlList1), (int)StationTypeEnum.LiuLiang);

                // errorMsg is the out channel for database errors; any non-empty value stops the
                // sync with -1001 and the message.
                DataBaseHelper.ExecuteNonQuery(insertSql1, ConnectionStringManager.SCADAConnectionString, out errorMsg);

                if (!string.IsNullOrEmpty(errorMsg))
                {
                    status.statusCode = "-1001";
                    status.errMsg = errorMsg;
                    return status;
                }
                // The source joins each generated sensor row to station on ExternalID and type to
                // obtain the database station ID. A sensor whose station row is missing drops out
                // of the join, so this merge must follow the station merge. Only unmatched IDs are
                // inserted; existing sensors keep their name and station.
                string insertSql2 = string.Format(@"merge into sensor x using (select t.*,a.id stationid from ({0}) t,station a where 
                                t.metercode=a.ExternalID and a.StationTypeID={1}) y on x.id=y.sensorid 
                                when not matched then insert(ID,Name,ShortName,StationID,SensorTypeID) values (y.sensorid,y.name,y.shortname,y.stationid,y.sensortypeid);", string.Join(" union ", sqlList2), (int)StationTypeEnum.LiuLiang);
                DataBaseHelper.ExecuteNonQuery(insertSql2, ConnectionStringManager.SCADAConnectionString, out errorMsg);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    status.statusCode = "-1001";
                    status.errMsg = errorMsg;
                    return status;
                }

                // Latest values for all kept meters are requested in one call, with the meter
                // codes joined by commas.
                HZ_MeterRealTimeValue_Result realResult = web.GetRealTimeData_HZ(string.Join(",", meterIDs));

                // Returning here leaves the station and sensor rows already written.
                if (realResult.data.Count <= 0)
                {
                    status.message = "未查询到水表编号" + meterInfo.message;
                    return status;
                }

                //数据库写入实时和缓存信息
                List<string> sqlList3 = new List<string>();
                // Every real-time record yields five rows, one per sensor. ToSqlNumber turns a
                // missing or unparsable reading into the SQL literal null, so the statement stays
                // valid and the sensor's LastValue becomes NULL.
                foreach (HZ_MeterRealTimeValue item in realResult.data)
                {
                    sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_瞬时流量"), ToSqlNumber(item.timeFlow), EscapeSqlLiteral(item.collectTime)));
                    sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_累计流量"), ToSqlNumber(item.cumFlow), EscapeSqlLiteral(item.collectTime)));
                    sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_正累计流量"), ToSqlNumber(item.zCumFlow), EscapeSqlLiteral(item.collectTime)));
                    sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_负累计流量"), ToSqlNumber(item.fCumFlow), EscapeSqlLiteral(item.collectTime)));
                    sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_压力"), ToSqlNumber(item.press), EscapeSqlLiteral(item.collectTime)));
                }

                // Existing SensorRealTime rows get LastValue and LastTime replaced and new sensor
                // IDs get a row. This merge does not join to sensor, so a returned meter code with
                // no sensor row still gets SensorRealTime rows.
                string insertSql3 = string.Format(@"merge into SensorRealTime x using (select * from ({0}) t) y on x.SensorID=y.sensorid 
                                when matched then update set LastTime=y.valuetime,LastValue=y.value 
                                when not matched then insert(SensorID,LastValue,LastTime) values (y.sensorid,y.value,y.valuetime);", string.Join(" union ", sqlList3));
                DataBaseHelper.ExecuteNonQuery(insertSql3, ConnectionStringManager.SCADAConnectionString, out errorMsg);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    status.statusCode = "-1001";
                    status.errMsg = errorMsg;
                    return status;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including from the web calls, becomes -1002 with its message; the
                // status is then returned by the shared return below.
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }
            return status;
        }

        /// <summary>
        /// 同步水表站点、传感器、实时数据及历史数据
        /// </summary>
        /// <param name="days">起始时间距今天数</param>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        /// <returns></returns>
        public Status SynHZFlowData2(string days, string from, string to)
        {
            // Does what SynHZFlowData does for stations, sensors and latest values, then fetches
            // each meter's history and writes it to day, hour and per-date tables. The two phases
            // have separate try blocks, so a history failure is reported with its own codes after
            // the latest values have already been saved.
            Status status = new Status();
            string errorMsg = "";
            List<string> sqlList1 = new List<string>();
            List<string> meterIDs = new List<string>();
            List<string> sqlList2 = new List<string>();
            if (string.IsNullOrWhiteSpace(days))
                days = "1";//默认以昨天为起始时间
            // from and to are filled independently, so a caller may pass either one alone. With
            // days "3" and no from, from is three days before now, in the text form that is later
            // put into the delete range.
            if (string.IsNullOrEmpty(from))
            {
                from = DateTime.Now.AddDays(-1 * DBTool.ToInt(days)).ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (string.IsNullOrEmpty(to))
            {
                to = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            WebServiceHelper web = new WebServiceHelper();
            try
            {
                HZ_MeterInfo_Result meterInfo = web.GetUserData_HZ();
                if (meterInfo.data.Count <= 0)
                {
                    // Unlike the first sync, every early exit here sets its own statusCode: -1012
                    // empty list, -1010 no usable meter, -1001 station merge, -1002 sensor insert
                    // or empty real-time data, -1009 real-time merge.
                    status.statusCode = "-1012";
                    status.errMsg = meterInfo.message;
                    return status;
                }

                foreach (HZ_MeterInfo item in meterInfo.data)
                {
                    if (item.userType == "13000002" || item.userType == "14000002")
                    {
                        // Unlike SynHZFlowData, a meterCode containing 地产 is skipped as well.
                        if (!meterIDs.Contains(item.meterCode) && !item.meterCode.Contains("地产"))
                        {
                            meterIDs.Add(item.meterCode);
                            sqlList1.Add(string.Format("select '{0}' id,'{1}' name,'{2}' address,abs(CHECKSUM(NEWID()))%(@nMaximumCount+ 1-@nMinimumCount)+@nMinimumCount x,abs(CHECKSUM(NEWID()))%(@nMaximumCount+ 1-@nMinimumCount)+@nMinimumCount y", EscapeSqlLiteral("hz_" + item.meterCode), EscapeSqlLiteral(item.userName), EscapeSqlLiteral(item.userAddress)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'瞬时流量' name,'{1}瞬流' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_瞬时流量"), EscapeSqlLiteral(item.userName), (int)SenSorType.Flow, EscapeSqlLiteral("hz_" + item.meterCode)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'累计流量' name,'{1}累流' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_累计流量"), EscapeSqlLiteral(item.userName), (int)SenSorType.Total, EscapeSqlLiteral("hz_" + item.meterCode)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'正累计流量' name,'{1}正累流' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_正累计流量"), EscapeSqlLiteral(item.userName), (int)SenSorType.Total, EscapeSqlLiteral("hz_" + item.meterCode)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'负累计流量' name,'{1}负累流' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_负累计流量"), EscapeSqlLiteral(item.userName), (int)SenSorType.Total, EscapeSqlLiteral("hz_" + item.meterCode)));
                            sqlList2.Add(string.Format("select '{0}' sensorid,'压力' name,'{1}压力' shortname,{2} sensortypeid,'{3}' metercode", EscapeSqlLiteral("hz_" + item.meterCode + "_压力"), EscapeSqlLiteral(item.userName), (int)SenSorType.Pressure, EscapeSqlLiteral("hz_" + item.meterCode)));
                        }
                    }
                }
                if (meterIDs.Count <= 0)
                {
                    status.statusCode = "-1010";
                    status.errMsg = "未查询到水表编号" + meterInfo.message;
                    return status;
                }
                string insertSql1 = "DECLARE @nMinimumCount INT= " + -427 + ";DECLARE @nMaximumCount INT = " + 796972 + ";" +
                                string.Format(@"merge into station x using (select * from ({0}) t) y on x.ExternalID=y.id and x.StationTypeID={1} 
                                when matched then update set x.name=y.name,x.address=y.address 
                                when not matched then insert(Name,StationTypeID,X,Y,Address,ExternalID) values (y.name,{1},y.x,y.y,y.address,y.id);", string.Join(" union ", sqlList1), (int)StationTypeEnum.LiuLiang);

                DataBaseHelper.ExecuteNonQuery(insertSql1, ConnectionStringManager.SCADAConnectionString, out errorMsg);

                if (!string.IsNullOrEmpty(errorMsg))
                {
                    status.statusCode = "-1001";
                    return status;
                }
                string insertSql2 = string.Format(@"merge into sensor x using (select t.*,a.id stationid from ({0}) t,station a where 
                                t.metercode=a.ExternalID and a.StationTypeID={1}) y on x.id=y.sensorid 
                                when not matched then insert(ID,Name,ShortName,StationID,SensorTypeID) values (y.sensorid,y.name,y.shortname,y.stationid,y.sensortypeid);", string.Join(" union ", sqlList2), (int)StationTypeEnum.LiuLiang);
                DataBaseHelper.ExecuteNonQuery(insertSql2, ConnectionStringManager.SCADAConnectionString, out errorMsg);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    status.statusCode = "-1002";
                    status.errMsg = "插入Sensor错误：" + errorMsg;
                    return status;
                }

                // The meter list is logged before the request, and the whole response is
                // serialized to the log when it has no data, which is the record left of an empty
                // real-time fetch.
                AppUtil.WriteLog("水表集号：" + string.Join(",", meterIDs), true);
                HZ_MeterRealTimeValue_Result realResult = web.GetRealTimeData_HZ(string.Join(",", meterIDs));

                if (realResult.data.Count <= 0)
                {
                    AppUtil.WriteLog("返回信息：" + Newtonsoft.Json.JsonConvert.SerializeObject(realResult), true);
                    status.statusCode = "-1002";
                    status.message = "未查询到实时数据" + meterInfo.message;
                    return status;
                }

                //数据库写入实时和缓存信息
                List<string> sqlList3 = new List<string>();
                // A row is only built for fields the service filled in. A missing reading leaves
                // the sensor's previous LastValue and LastTime in place instead of writing null as
                // the first sync does.
                foreach (HZ_MeterRealTimeValue item in realResult.data)
                {
                    if (!string.IsNullOrEmpty(item.timeFlow))
                        sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_瞬时流量"), ToSqlNumber(item.timeFlow), EscapeSqlLiteral(item.collectTime)));
                    // Accumulated flow is computed, not read: forward total minus reverse total,
                    // so zCumFlow "120.5" and fCumFlow "20.5" give 100. It is only written when
                    // cumFlow, zCumFlow and fCumFlow are all present, although cumFlow's own value
                    // is not used.
                    if (!string.IsNullOrEmpty(item.cumFlow) && !string.IsNullOrEmpty(item.zCumFlow) && !string.IsNullOrEmpty(item.fCumFlow))
                        sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_累计流量"), Convert.ToDouble(item.zCumFlow) - Convert.ToDouble(item.fCumFlow), EscapeSqlLiteral(item.collectTime)));
                    if (!string.IsNullOrEmpty(item.zCumFlow))
                        sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_正累计流量"), ToSqlNumber(item.zCumFlow), EscapeSqlLiteral(item.collectTime)));
                    if (!string.IsNullOrEmpty(item.fCumFlow))
                        sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_负累计流量"), ToSqlNumber(item.fCumFlow), EscapeSqlLiteral(item.collectTime)));
                    if (!string.IsNullOrEmpty(item.press))
                        sqlList3.Add(string.Format("select '{0}' sensorid,{1} value,'{2}' valuetime", EscapeSqlLiteral("hz_" + item.meterCode + "_压力"), ToSqlNumber(item.press), EscapeSqlLiteral(item.collectTime)));
                }

                string insertSql3 = string.Format(@"merge into SensorRealTime x using (select * from ({0}) t) y on x.SensorID=y.sensorid 
                                when matched then update set LastTime=y.valuetime,LastValue=y.value 
                                when not matched then insert(SensorID,LastValue,LastTime) values (y.sensorid,y.value,y.valuetime);", string.Join(" union ", sqlList3));
                DataBaseHelper.ExecuteNonQuery(insertSql3, ConnectionStringManager.SCADAConnectionString, out errorMsg);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    status.statusCode = "-1009";
                    status.errMsg = "更新SensorRealTime表错误" + errorMsg;
                    return status;
                }

            }
            catch (Exception ex)
            {
                // An exception anywhere in the first phase returns -1004 at once, so history is
                // never fetched unless stations, sensors and latest values were handled.
                status.statusCode = "-1004";
                status.errMsg = "数据同步错误：" + ex.Message;
                return status;
            }

            try
            {
                //历史缓存数据，循环获取每个表的历史数据
                foreach (string meterID in meterIDs)
                {
                    // History is requested per meter for the from–to window, with "1" and "500"
                    // passed as the last two arguments; a meter with no history rows is skipped
                    // without error.
                    HZ_MeterHistoryValue_Result historyResult = web.GetHistoryData_HZ(meterID, from, to, "1", "500");
                    if (historyResult.data.Count > 0)
                    {
                        // Maps a destination table name to the rows gathered for it from this
                        // meter. It is rebuilt for every meter, so delete and bulk insert run once
                        // per meter and table.
                        Dictionary<string, DataTable> dicTables = new Dictionary<string, DataTable>();

                        try
                        {
                            foreach (HZ_MeterHisItemValue item in historyResult.data)
                            {
                                // A fresh four-column table per history item, holding up to five
                                // sensor rows. Target tables are cloned from its schema and its
                                // rows are copied in with ImportRow. ID is never assigned, so it
                                // stays DBNull.
                                DataTable dtAll = new DataTable();
                                dtAll.Columns.AddRange(new DataColumn[] { new DataColumn("ID", typeof(int)), new DataColumn("SensorID", typeof(string)), new DataColumn("PV", typeof(double)), new DataColumn("PT", typeof(string)) });
                                DataRow row = null; //瞬时
                                DataRow row1 = null;//累计
                                DataRow row2 = null;
                                DataRow row3 = null;
                                DataRow row4 = null;
                                if (!string.IsNullOrEmpty(item.timeFlow))
                                {
                                    row = dtAll.NewRow();
                                    row["SensorID"] = "hz_" + item.meterCode + "_瞬时流量";
                                    row["PV"] = item.timeFlow;
                                    row["PT"] = item.collectTime;
                                    dtAll.Rows.Add(row);
                                }
                                // Same guard and forward-minus-reverse calculation as the
                                // real-time accumulated row.
                                if (!string.IsNullOrEmpty(item.cumFlow) && !string.IsNullOrEmpty(item.zCumFlow) && !string.IsNullOrEmpty(item.fCumFlow))
                                {
                                    row1 = dtAll.NewRow();
                                    row1["SensorID"] = "hz_" + item.meterCode + "_累计流量";
                                    row1["PV"] = Convert.ToDouble(item.zCumFlow) - Convert.ToDouble(item.fCumFlow);
                                    row1["PT"] = item.collectTime;
                                    dtAll.Rows.Add(row1);
                                }
                                if (!string.IsNullOrEmpty(item.zCumFlow))
                                {
                                    row2 = dtAll.NewRow();
                                    row2["SensorID"] = "hz_" + item.meterCode + "_正累计流量";
                                    row2["PV"] = item.zCumFlow;
                                    row2["PT"] = item.collectTime;
                                    dtAll.Rows.Add(row2);
                                }
                                if (!string.IsNullOrEmpty(item.fCumFlow))
                                {
                                    row3 = dtAll.NewRow();
                                    row3["SensorID"] = "hz_" + item.meterCode + "_负累计流量";
                                    row3["PV"] = item.fCumFlow;
                                    row3["PT"] = item.collectTime;
                                    dtAll.Rows.Add(row3);
                                }
                                if (!string.IsNullOrEmpty(item.press))
                                {
                                    row4 = dtAll.NewRow();
                                    row4["SensorID"] = "hz_" + item.meterCode + "_压力";
                                    row4["PV"] = item.press;
                                    row4["PT"] = item.collectTime;
                                    dtAll.Rows.Add(row4);
                                }
                                // An item without collectTime lands in no table.
                                // Convert.ToDateTime throws on text it cannot read; the -1005
                                // catch then returns and the remaining meters are not processed.
                                if (!string.IsNullOrEmpty(item.collectTime))
                                {
                                    DateTime time = Convert.ToDateTime(item.collectTime);
                                    //计算日数据
                                    if (time.Hour == 0 && time.Minute == 0 && time.Second == 0)
                                    {
                                        // Clone copies columns and no rows, so each target table
                                        // starts empty with dtAll's schema, and the first item
                                        // that qualifies for it creates it.
                                        if (!dicTables.ContainsKey("DayCacheData"))
                                        {
                                            dicTables["DayCacheData"] = new DataTable();
                                            dicTables["DayCacheData"] = dtAll.Clone();
                                        }
                                        if (row != null)
                                            dicTables["DayCacheData"].ImportRow(row);
                                        if (row1 != null)
                                            dicTables["DayCacheData"].ImportRow(row1);
                                        if (row2 != null)
                                            dicTables["DayCacheData"].ImportRow(row2);
                                        if (row3 != null)
                                            dicTables["DayCacheData"].ImportRow(row3);
                                        if (row4 != null)
                                            dicTables["DayCacheData"].ImportRow(row4);
                                    }
                                    //计算小时数据
                                    if (time.Minute == 0 && time.Second == 0)
                                    {
                                        if (!dicTables.ContainsKey("HourCacheData"))
                                        {
                                            dicTables["HourCacheData"] = new DataTable();
                                            dicTables["HourCacheData"] = dtAll.Clone();
                                        }
                                        if (row != null)
                                            dicTables["HourCacheData"].ImportRow(row);
                                        if (row1 != null)
                                            dicTables["HourCacheData"].ImportRow(row1);
                                        if (row2 != null)
                                            dicTables["HourCacheData"].ImportRow(row2);
                                        if (row3 != null)
                                            dicTables["HourCacheData"].ImportRow(row3);
                                        if (row4 != null)
                                            dicTables["HourCacheData"].ImportRow(row4);
                                    }
                                    //计算每天数据
                                    string hisTable = "HIS" + time.ToString("yyyyMMdd");
                                    if (!dicTables.ContainsKey(hisTable))
                                    {
                                        dicTables[hisTable] = new DataTable();
                                        dicTables[hisTable] = dtAll.Clone();
                                    }
                                    if (row != null)
                                        dicTables[hisTable].ImportRow(row);
                                    if (row1 != null)
                                        dicTables[hisTable].ImportRow(row1);
                                    if (row2 != null)
                                        dicTables[hisTable].ImportRow(row2);
                                    if (row3 != null)
                                        dicTables[hisTable].ImportRow(row3);
                                    if (row4 != null)
                                        dicTables[hisTable].ImportRow(row4);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            status.statusCode = "-1005";
                            status.errMsg = "同步历史数据错误:" + ex.Message;
                            return status;
                        }

                        try
                        {
                            // For every collected table, rows are deleted before any insert: pt
                            // from 'from' inclusive to 'to' exclusive, limited to the sensor IDs
                            // present in the collected rows. Running the same window twice
                            // therefore replaces rows instead of adding a second copy.
                            foreach (string tablename in dicTables.Keys)
                            {
                                string sensorIDs = "";
                                foreach (DataRow item in dicTables[tablename].Rows)
                                {
                                    // The same sensor ID is appended once per reading; repeats do
                                    // not change the IN test. The trailing comma is trimmed where
                                    // the list is used.
                                    sensorIDs += "'" + EscapeSqlLiteral(item["sensorID"].ToString()) + "',";
                                }
                                if (!string.IsNullOrEmpty(sensorIDs))
                                {
                                    // tablename goes into the statement unquoted. Its values can
                                    // only be DayCacheData, HourCacheData or an HIS date name
                                    // built above.
                                    DataBaseHelper.ExecuteNonQuery(@"delete " + tablename + " where pt>='" + EscapeSqlLiteral(from) + "' and pt<'" + EscapeSqlLiteral(to) + "' and SensorID in (" + sensorIDs.TrimEnd(',') + ")", ConnectionStringManager.SCADAConnectionString, out errorMsg);
                                    if (!string.IsNullOrEmpty(errorMsg))
                                    {
                                        // After a failed delete the same statement runs once more
                                        // after ten seconds. The method then returns -1006 with
                                        // the error text from that second attempt.
                                        System.Threading.Thread.Sleep(10000);
                                        DataBaseHelper.ExecuteNonQuery(@"delete " + tablename + " where pt>='" + EscapeSqlLiteral(from) + "' and pt<'" + EscapeSqlLiteral(to) + "' and SensorID in (" + sensorIDs.TrimEnd(',') + ")", ConnectionStringManager.SCADAConnectionString, out errorMsg);
                                        status.statusCode = "-1006";
                                        status.errMsg = "删除数据失败：" + errorMsg;
                                        return status;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            status.statusCode = "-1007";
                            status.errMsg = "删除数据错误：" + ex.Message;
                            return status;
                        }

                        try
                        {
                            //调用sql的批量插入功能
                            foreach (string tablename in dicTables.Keys)
                            {
                                using (SqlConnection destConn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                                {
                                    destConn.Open();
                                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(destConn))
                                    {
                                        bulkCopy.DestinationTableName = tablename;
                                        bulkCopy.BulkCopyTimeout = 300;
                                        bulkCopy.WriteToServer(dicTables[tablename]);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // -1008 is used both for a bulk copy failure here and for any
                            // exception caught by the outer history handler below.
                            status.statusCode = "-1008";
                            status.errMsg = "同步历史数据错误：" + ex.Message;
                            return status;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This handler does not return, so the method falls through to the final return
                // with -1008 set.
                status.statusCode = "-1008";
                status.errMsg = "历史数据同步失败：" + ex.Message;
            }
            return status;
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubling each single quote keeps the value inside its surrounding quotes: it's
            // becomes it''s. null comes back as null, which string.Format writes as nothing
            // between the quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string ToSqlNumber(string value)
        {
            double d;
            // Parses with the invariant culture, so "12.5" gives "12.5". "1,5", "abc", empty or
            // null gives the bare word null, which SQL reads as NULL. "R" formats the double so it
            // parses back to the same value.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d.ToString("R", CultureInfo.InvariantCulture) : "null";
        }
        #endregion

        #region 生产运行相关接口

        /// <summary>
        /// 获取水厂实时数据
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">截止时间</param>
        /// <returns></returns>
        public Results<FactoryWaterSupplyData> GetFactoryWaterSupplyData(string startTime, string endTime)
        {
            CityServer.Lawer.Results<FactoryWaterSupplyData> results = new CityServer.Lawer.Results<FactoryWaterSupplyData>();
            string say_statusCode = "0000";
            string say_errMsg = "";
            ProductionOperationOpr productionOperationOpr = new ProductionOperationOpr();
            // The status variables are out arguments, so ProductionOperationOpr must assign them
            // and their "0000" and "" starting values are always replaced; the results are copied
            // into say.
            results = productionOperationOpr.GetFactoryWaterSupplyData(startTime, endTime, out say_statusCode, out say_errMsg);
            results.say.statusCode = say_statusCode;
            results.say.errMsg = say_errMsg;
            return results;
        }

        /// <summary>
        /// 获取月供水量
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">截止时间</param>
        /// <returns></returns>
        public Results<TimeValue> GetMonthSupplyWater(string startTime, string endTime)
        {
            CityServer.Lawer.Results<TimeValue> results = new CityServer.Lawer.Results<TimeValue>();
            string say_statusCode = "0000";
            string say_errMsg = "";
            ProductionOperationOpr productionOperationOpr = new ProductionOperationOpr();
            // Same out-status pattern as GetFactoryWaterSupplyData.
            results = productionOperationOpr.GetMonthSupplyWater(startTime, endTime, out say_statusCode, out say_errMsg);
            results.say.statusCode = say_statusCode;
            results.say.errMsg = say_errMsg;
            return results;
        }

        /// <summary>
        /// 获取年供水量情况
        /// </summary>
        /// <param name="startYear">起始年</param>
        /// <param name="endYear">截止年</param>
        /// <returns></returns>
        public Results<TimeValue> GetYearSupplyWater(string startYear, string endYear)
        {
            CityServer.Lawer.Results<TimeValue> results = new CityServer.Lawer.Results<TimeValue>();
            string say_statusCode = "0000";
            string say_errMsg = "";
            ProductionOperationOpr productionOperationOpr = new ProductionOperationOpr();
            // Year bounds are passed on as text without parsing or range checks here.
            results = productionOperationOpr.GetYearSupplyWater(startYear, endYear, out say_statusCode, out say_errMsg);
            results.say.statusCode = say_statusCode;
            results.say.errMsg = say_errMsg;
            return results;
        }
        #endregion

        #region 营销管理相关接口

        /// <summary>
        /// 查询受水站供应点
        /// </summary>
        /// <param name="field">查询字段名</param>
        /// <returns></returns>
        public Results<StationItem> GetMarketStation(string field)
        {
            CityServer.Lawer.Results<StationItem> results = new CityServer.Lawer.Results<StationItem>();
            MarketOper marketOper = new MarketOper();
            // Only getMe is filled; totals and say keep whatever a new Results starts with.
            results.getMe = marketOper.GetMarketStation(field);
            return results;
        }

        /// <summary>
        /// 【总供水量-各受水站点】查询受水站供应点
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MarketBizItem> GetBizDataByStation(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MarketBizItem> results = new CityServer.Lawer.Results<MarketBizItem>();
            MarketOper marketOper = new MarketOper();
            // MarketOper's object is returned as is, with no status, count or page fields added
            // here; the same holds for the other MarketOper calls below.
            return marketOper.GetBizDataByStation(startTime, endTime);
        }

        /// <summary>
        /// 【总供水量-各受水站点-用水类别同环比】
        /// </summary>
        /// <param name="station"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MarketBizItem> GetBizDataByType(string station, string startTime, string endTime)
        {
            CityServer.Lawer.Results<MarketBizItem> results = new CityServer.Lawer.Results<MarketBizItem>();
            MarketOper marketOper = new MarketOper();
            return marketOper.GetBizDataByType(station, startTime, endTime);
        }

        /// <summary>
        /// 【总供水量-各受水站点-分类别排名】
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MarketBizTypeItem> GetBizTypeDataByStation(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MarketBizTypeItem> results = new CityServer.Lawer.Results<MarketBizTypeItem>();
            MarketOper marketOper = new MarketOper();
            return marketOper.GetBizTypeDataByStation(startTime, endTime);
        }

        /// <summary>
        /// 【总供水量-各受水站点-月份同比变化】
        /// </summary>
        /// <param name="station"></param>
        /// <param name="type"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MonthItem> GetBizMonthData(string station, string type, string startTime, string endTime)
        {
            CityServer.Lawer.Results<MonthItem> results = new CityServer.Lawer.Results<MonthItem>();
            MarketOper marketOper = new MarketOper();
            return marketOper.GetBizMonthData(station, type, startTime, endTime);
        }

        /// <summary>
        /// 【总售水量-各受水站点】
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MarketChargeItem> GetChargeData(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MarketChargeItem> results = new CityServer.Lawer.Results<MarketChargeItem>();
            MarketOper marketOper = new MarketOper();
            // GetChargeData and GetWaterIntakeData both call GetStationWaterData with the same
            // arguments and so return the same data.
            return marketOper.GetStationWaterData(startTime, endTime);
        }

        /// <summary>
        /// 【总售水量-各受水站点-月份同比变化】
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MonthSellChargeItem> GetSellChargeMonthData(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MonthSellChargeItem> results = new CityServer.Lawer.Results<MonthSellChargeItem>();
            MarketOper marketOper = new MarketOper();
            // The method called here is GetHistorySellChargeData, whose name differs from this
            // endpoint's.
            return marketOper.GetHistorySellChargeData(startTime, endTime);
        }


        /// <summary>
        /// 【有表/无表计量情况】
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MarketMeterItem> GetMeterData(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MarketMeterItem> results = new CityServer.Lawer.Results<MarketMeterItem>();
            MarketOper marketOper = new MarketOper();
            return marketOper.GetMarketMeterData(startTime, endTime);
        }

        /// <summary>
        /// 【有表/无表计量情况-有表/无表计量同比变化】
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MonthMeterItem> GetMeterMonthData(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MonthMeterItem> results = new CityServer.Lawer.Results<MonthMeterItem>();
            MarketOper marketOper = new MarketOper();
            // The method called here is GetHistoryMeterData, whose name differs from this
            // endpoint's.
            return marketOper.GetHistoryMeterData(startTime, endTime);
        }

        /// <summary>
        /// 【售水量-月份同比】
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MonthItem> GetSellWaterMonthData(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MonthItem> results = new CityServer.Lawer.Results<MonthItem>();
            MarketOper marketOper = new MarketOper();
            return marketOper.GetHistorySellWaterData(startTime, endTime);
        }

        /// <summary>
        /// 【售水量年销售情况，从2011年到2016年】startYear=2011,endYear=2016
        /// </summary>
        /// <param name="startYear"></param>
        /// <param name="endYear"></param>
        /// <returns></returns>
        public Results<MonthSellChargeItem> GetSellWaterDataByYear(string startYear, string endYear, string order = "")
        {
            CityServer.Lawer.Results<MonthSellChargeItem> results = new CityServer.Lawer.Results<MonthSellChargeItem>();
            MarketOper marketOper = new MarketOper();
            // order is passed on unchanged and defaults to an empty string when the caller leaves
            // it out.
            return marketOper.GetSellChargeDataByYear(startYear, endYear, order);
        }

        /// <summary>
        /// 【各水厂取水情况】
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MarketChargeItem> GetWaterIntakeData(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MarketChargeItem> results = new CityServer.Lawer.Results<MarketChargeItem>();
            MarketOper marketOper = new MarketOper();
            // Same call and data as GetChargeData.
            return marketOper.GetStationWaterData(startTime, endTime);
        }

        /// <summary>
        /// 【售水量按用途分类】
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Results<MarketChargeItem> GetWaterUsedClassify(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MarketChargeItem> results = new CityServer.Lawer.Results<MarketChargeItem>();
            MarketOper marketOper = new MarketOper();
            // The method called here is GetTypeWaterData, whose name differs from this endpoint's.
            return marketOper.GetTypeWaterData(startTime, endTime);
        }

        #endregion

        #region 项目工程相关接口

        /// <summary>
        /// 工程总体情况管道工程
        /// </summary>
        /// <param name="startDate">查询的起始日期</param>
        /// <param name="endDate">查询的结束日期</param>
        /// <returns></returns>
        public Results<EngineeringStatisticsItem> GetEngineeringStatistics(string startDate, string endDate)
        {
            CityServer.Lawer.Results<EngineeringStatisticsItem> results = new CityServer.Lawer.Results<EngineeringStatisticsItem>();
            string statusCode = "0000";
            string errMsg = "";
            ProjectMange projectMange = new ProjectMange();
            // ProjectMange assigns the out status and message, which are copied into say; the four
            // methods below repeat this pattern.
            results = projectMange.GetEngineeringStatistics(startDate, endDate, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取工程收费情况
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public Results<ChargeItem> GetChargeInfo(string startDate, string endDate)
        {
            CityServer.Lawer.Results<ChargeItem> results = new CityServer.Lawer.Results<ChargeItem>();
            string statusCode = "0000";
            string errMsg = "";
            ProjectMange projectMange = new ProjectMange();
            results = projectMange.GetChargeInfo(startDate, endDate, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取超期办理情况
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public Results<OverdueItem> GetOverdueInfo(string startDate, string endDate)
        {
            CityServer.Lawer.Results<OverdueItem> results = new CityServer.Lawer.Results<OverdueItem>();
            string statusCode = "0000";
            string errMsg = "";
            ProjectMange projectMange = new ProjectMange();
            results = projectMange.GetOverdueInfo(startDate, endDate, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 获取污水发票创收情况
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public Results<Invoice> GetInvoice(string startDate, string endDate)
        {
            CityServer.Lawer.Results<Invoice> results = new CityServer.Lawer.Results<Invoice>();
            string statusCode = "0000";
            string errMsg = "";
            ProjectMange projectMange = new ProjectMange();
            results = projectMange.GetInvoice(startDate, endDate, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 工程总体情况管线优化
        /// </summary>
        /// <param name="startDate">查询的起始日期</param>
        /// <param name="endDate">查询的结束日期</param>
        /// <returns></returns>
        public Results<EngineeringStatisticsItem> GetOptimizingBusinessData(string startDate, string endDate)
        {
            CityServer.Lawer.Results<EngineeringStatisticsItem> results = new CityServer.Lawer.Results<EngineeringStatisticsItem>();
            string statusCode = "0000";
            string errMsg = "";
            ProjectMange projectMange = new ProjectMange();
            results = projectMange.GetOptimizingBusinessData(startDate, endDate, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 事件处理上报统计
        /// </summary>
        /// <param name="eventTypes">事件类型</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<StatisticItem> GetEventReport(string eventTypes, string startTime, string endTime)
        {
            CityServer.Lawer.Results<StatisticItem> results = new CityServer.Lawer.Results<StatisticItem>();
            ManageOper manageOper = new ManageOper();
            // ManageOper's Results is returned directly, with no status added here.
            return manageOper.GetEventReport(eventTypes, startTime, endTime);
        }

     

        /// <summary>
        /// 事件点位上报统计
        /// </summary>
        /// <param name="eventTypes">事件类型</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<string> GetEventPoints(string eventTypes, string startTime, string endTime)
        {
            ManageOper manageOper = new ManageOper();
            // Returns Results<string> straight from ManageOper, unlike the typed item results
            // elsewhere.
            return manageOper.GetEventPoints(eventTypes, startTime, endTime);
        }

        /// <summary>
        /// 案卷统计
        /// </summary>
        /// <param name="stations">厂站</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<StatisticItem> GetCaseStatistic(string stations, string startTime, string endTime)
        {
            CityServer.Lawer.Results<StatisticItem> results = new CityServer.Lawer.Results<StatisticItem>();
            ManageOper manageOper = new ManageOper();
            // stations is passed on as one string without splitting here.
            return manageOper.GetCaseStatistic(stations, startTime, endTime);
        }

        /// <summary>
        /// 不同受水站点的管网实养率总览
        /// </summary>
        /// <param name="startTime">开始时间，格式2016-12-20 00:00:00</param>
        /// <param name="endTime">结束时间，格式2016-12-20 00:00:00</param>
        /// <returns></returns>
        public Results<MileItem> GetStationValidMile(string startTime, string endTime)
        {
            CityServer.Lawer.Results<MileItem> results = new CityServer.Lawer.Results<MileItem>();
            ManageOper manageOper = new ManageOper();
            return manageOper.GetStationValidMile(startTime, endTime);
        }

        /// <summary>
        /// 查询到位反馈情况
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<TaskItem> GetArriveFeedback(string startTime, string endTime)
        {
            CityServer.Lawer.Results<TaskItem> results = new CityServer.Lawer.Results<TaskItem>();
            ManageOper manageOper = new ManageOper();
            return manageOper.GetArriveFeedback(startTime, endTime);
        }

        /// <summary>
        /// 项目统计-不同工程类型
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<EngineeringStatisticsItem> GetProjectTypeStatistics(string startTime, string endTime)
        {
            CityServer.Lawer.Results<EngineeringStatisticsItem> results = new CityServer.Lawer.Results<EngineeringStatisticsItem>();

            ProjectMange projectMange = new ProjectMange();
            // These ProjectMange statistics return their Results directly, with no out status,
            // unlike GetEngineeringStatistics.
            return projectMange.GetProjectTypeStatistics(startTime, endTime);
        }

        /// <summary>
        /// 项目统计-年度内项目案件总数统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<EngineeringStatisticsItem> GetProjectCaseTypeStatistics(string startTime, string endTime)
        {
            CityServer.Lawer.Results<EngineeringStatisticsItem> results = new CityServer.Lawer.Results<EngineeringStatisticsItem>();

            ProjectMange projectMange = new ProjectMange();
            return projectMange.GetProjectCaseTypeStatistics(startTime, endTime);
        }

        /// <summary>
        /// 项目统计-年度内完成情况统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<EngineeringStatisticsItem> GetProjectStatusStatistics(string startTime, string endTime)
        {
            CityServer.Lawer.Results<EngineeringStatisticsItem> results = new CityServer.Lawer.Results<EngineeringStatisticsItem>();

            ProjectMange projectMange = new ProjectMange();
            return projectMange.GetProjectStatusStatistics(startTime, endTime);
        }

        /// <summary>
        /// 项目统计-年度内项目及案件汇报统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<ProjectStatisticData> GetProjectReportStatistics(string startTime, string endTime)
        {
            CityServer.Lawer.Results<ProjectStatisticData> results = new CityServer.Lawer.Results<ProjectStatisticData>();

            ProjectMange projectMange = new ProjectMange();
            return projectMange.GetProjectReportStatistics(startTime, endTime);
        }

        /// <summary>
        /// 项目统计-项目内各案件规模排名
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<ProjectCaseData> GetCaseCountByProject(string startTime, string endTime)
        {
            CityServer.Lawer.Results<ProjectCaseData> results = new CityServer.Lawer.Results<ProjectCaseData>();

            ProjectMange projectMange = new ProjectMange();
            return projectMange.GetCaseCountByProject(startTime, endTime);
        }

        /// <summary>
        /// 项目统计-年度内项目及案件规模统计
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<ProjectData> GetProjectArea(string startTime, string endTime)
        {
            CityServer.Lawer.Results<ProjectData> results = new CityServer.Lawer.Results<ProjectData>();

            ProjectMange projectMange = new ProjectMange();
            return projectMange.GetProjectArea(startTime, endTime);
        }

        /// <summary>
        /// 查询项目案件情况
        /// </summary>
        /// <param name="projectAbstract">管线主题</param>
        /// <param name="projectStatus">案件状态</param>
        /// <param name="projectType">案件类型</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式</param>
        /// <param name="activeName">活动名称</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public Results<ProjectCaseInfo> GetPipeLineCaseInfo(string projectAbstract, string projectStatus, string projectType, string pageSize, string pageIndex, string sortFields, string direction, string activeName, string startTime, string endTime)
        {
            CityServer.Lawer.Results<ProjectCaseInfo> results = new CityServer.Lawer.Results<ProjectCaseInfo>();
            // say_statusCode starts empty here instead of "0000", but as an out argument it is
            // overwritten by ProjectMange either way.
            string say_statusCode = "";
            string say_errMsg = "";
            int totalRcdNum = 0;
            int nPageSize = 0;
            int nPageIndex = 0;

            // A non-numeric pageSize or pageIndex becomes 0, as in GetBussinessInfo.
            int.TryParse(pageSize, out nPageSize);
            int.TryParse(pageIndex, out nPageIndex);

            ProjectMange projectMange = new ProjectMange();
            // Unlike GetBussinessInfo, the operation returns only the items, which go into getMe.
            // This method then sets the page index, total and status from the parsed value and the
            // out parameters.
            results.getMe = projectMange.GetProjectCaseData(projectAbstract, projectStatus, projectType, nPageSize, nPageIndex, sortFields, direction, activeName, startTime, endTime, out totalRcdNum, out say_statusCode, out say_errMsg);

            results.currentPageIndex = nPageIndex;
            results.totalRcdNum = totalRcdNum;
            results.say.statusCode = say_statusCode;
            results.say.errMsg = say_errMsg;
            return results;
        }

        #endregion
    }
}
