/*
 * Builds chart statistics and time-series curves for metered areas inside the partial REST service
 * class. Areas come from the SQL text of FormatSqlByLevel or from a numeric area id, and sensors
 * come from CIV_DMA_SENSOR. Counts and samples are read either from the default database
 * (CIV_DMA_MNF_ALARM, CIV_DMA_MNF_SET) or through the SCADA connection (SensorAlertHistory,
 * sensor, daily HIS tables). Monthly statistics become CommonStaData label/count pairs, merged by
 * label, and curves become dictionaries of HistoryScadaItem lists keyed by a sensor label. After
 * each ExecuteDataTable call, a non-empty errMsg is turned into an Exception, and the query
 * methods rethrow whatever is caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace CityServer.DMA
{
    public partial class REST : IREST
    {
        #region DMA_统计图表
        //报警次数统计
        private List<CommonStaData> QuerySensorAlarmNumRatio(string level, string month)
        {
            // Counts alert history rows per area for one month. FormatSqlByLevel(level, "") lists
            // the areas, each area's sensors are looked up, and one count query per area runs
            // through the SCADA connection. Areas without sensors or with zero alerts are left
            // out, so the list can hold fewer points than there are areas.
            List<CommonStaData> lstRslt = new List<CommonStaData>();
            try
            {
                string errMsg = "";
                // The SQL from FormatSqlByLevel is run as-is; its rows must carry the ID and 区域名称
                // columns, because both are read below.
                DataTable dt = DataBaseHelper.ExecuteDataTable(FormatSqlByLevel(level, ""), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dt.Rows.Count <= 0) { return lstRslt; }
                // month is expected as year-month text. Appending "-01" gives the inclusive start,
                // and AddMonths(1) gives the exclusive end, so month 12 rolls over to the first of
                // January of the next year. Text that Convert.ToDateTime cannot parse throws a
                // FormatException, which the catch rethrows.
                string firstdayOfMonth = month + "-01";
                DateTime t = Convert.ToDateTime(firstdayOfMonth);
                t = t.AddMonths(1);
                string firstdayOfNextMonth = t.ToString("yyyy-MM-dd");
                foreach (DataRow drLevel in dt.Rows)
                {
                    string DMAID = DBTool.ToString(drLevel["ID"]);
                    DataTable dtSensor = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_SENSOR where 区域ID=" + DMAID, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                    if (dtSensor.Rows.Count > 0)
                    {
                        List<string> SensorIDList = new List<string>();
                        foreach (DataRow drSensor in dtSensor.Rows)
                        {
                            // Each SensorID is wrapped in single quotes so the joined list forms
                            // an IN (...) clause of text values.
                            SensorIDList.Add("'" + DBTool.ToString(drSensor["SensorID"]) + "'");
                        }
                        // Alert history lives in the SCADA database, so this call passes
                        // SCADAConnectionString, while the area and sensor lookups use the default
                        // connection. count(*) without a group by always yields exactly one row,
                        // so Rows[0] below exists.
                        DataTable dtAlertHistory = DataBaseHelper.ExecuteDataTable("select count(*) num from SensorAlertHistory where SensorID in (" + string.Join(",", SensorIDList) + ") and StartTime>='" + firstdayOfMonth + "' and StartTime<'" + firstdayOfNextMonth + "';", ConnectionStringManager.SCADAConnectionString, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                        int num = DBTool.ToInt(dtAlertHistory.Rows[0]["num"]);
                        // Only areas with at least one alert become points, labelled with the area
                        // name from 区域名称.
                        if (num > 0)
                        {
                            lstRslt.Add(new CommonStaData()
                            {
                                xAxis = DBTool.ToString(drLevel["区域名称"]),
                                yAxis = num
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lstRslt;
        }
        //新增漏失报警情况统计
        private List<CommonStaData> QueryNewLeakNumRatio(string level, string month)
        {
            // Counts CIV_DMA_MNF_ALARM rows per area whose Date falls in the month, using one
            // count query per area on the default connection. Areas with no rows in that range are
            // omitted from the result.
            List<CommonStaData> lstRslt = new List<CommonStaData>();
            try
            {
                string errMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable(FormatSqlByLevel(level, ""), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dt.Rows.Count <= 0) { return lstRslt; }
                string firstdayOfMonth = month + "-01";
                DateTime t = Convert.ToDateTime(firstdayOfMonth);
                t = t.AddMonths(1);
                string firstdayOfNextMonth = t.ToString("yyyy-MM-dd");
                foreach (DataRow drLevel in dt.Rows)
                {
                    string DMAID = DBTool.ToString(drLevel["ID"]);
                    DataTable dtMNFAlarm = DataBaseHelper.ExecuteDataTable("select count(*) num from CIV_DMA_MNF_ALARM where Date>='" + firstdayOfMonth + "' and Date<'" + firstdayOfNextMonth + "' and AreaID=" + DMAID, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                    // The ungrouped count returns one row even when nothing matches, so Rows[0] is
                    // present and a zero simply skips the area.
                    int num = DBTool.ToInt(dtMNFAlarm.Rows[0]["num"]);
                    if (num > 0)
                    {
                        lstRslt.Add(new CommonStaData()
                        {
                            xAxis = DBTool.ToString(drLevel["区域名称"]),
                            yAxis = num
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lstRslt;
        }
        //报警类型统计
        public List<CommonStaData> QueryAlarmTypeRatio(string level, string month)
        {
            // Combines the two type breakdowns for all areas of the level: MNF alarm categories
            // first, then sensor alert categories. A sensor entry whose xAxis equals an existing
            // label adds its yAxis to that entry; otherwise it is appended. Example: MNF gives
            // ("新增漏失报警",3) and sensor gives ("入口压力过低",2), so the result holds both. A matching
            // label would instead be summed into one point.
            try
            {
                List<CommonStaData> lstRslt = QueryNewLeakTypeRatio(level, month);
                List<CommonStaData> lstRslt2 = QuerySensorAlarmTypeRatio(level, month);
                foreach (CommonStaData report in lstRslt2)
                {
                    bool isAdded = false;
                    foreach (CommonStaData commonReport in lstRslt)
                    {
                        // The merge key is exact string equality on xAxis. The break stops at the
                        // first match, which is the only one, because each input list already
                        // holds unique labels.
                        if (commonReport.xAxis == report.xAxis)
                        {
                            // CommonStaData must be a reference type, since its field is assigned
                            // through the foreach variable. This assignment therefore updates the
                            // entry stored in lstRslt.
                            commonReport.yAxis = commonReport.yAxis + report.yAxis;
                            isAdded = true;
                            break;
                        }
                    }
                    if (!isAdded)
                    {
                        // The entry object from the sensor list is added itself, not copied, so
                        // both lists refer to the same instance.
                        lstRslt.Add(report);
                    }
                }
                return lstRslt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //监测点报警类型统计
        private List<CommonStaData> QuerySensorAlarmTypeRatio(string level, string month)
        {
            // Loads all areas of the level, then all their sensors in one IN query, then one
            // grouped query through SCADA that returns (SensorID, Flag, num). The results are
            // joined in memory with nested loops, and counts are summed under the label 计量方位 +
            // "压力" or "流量" + flag text. Example: a sensor with 计量方位 "入口", a type containing "压力",
            // and groups Flag 1 num 4 and Flag 2 num 1 yields "入口压力过低"=4 and "入口压力过高"=1.
            List<CommonStaData> lstRslt = new List<CommonStaData>();
            try
            {
                string errMsg = "";
                DataTable dtDMA = DataBaseHelper.ExecuteDataTable(FormatSqlByLevel(level, ""), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dtDMA.Rows.Count <= 0) { return lstRslt; }
                List<string> DMAIDList = new List<string>();
                foreach (DataRow drDMA in dtDMA.Rows)
                {
                    DMAIDList.Add(DBTool.ToString(drDMA["ID"]));
                }
                // Area ids are joined without quotes, so they form a numeric IN list; it is
                // non-empty because the empty case returned above.
                DataTable dtSensor = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_SENSOR where 区域ID in (" + string.Join(",", DMAIDList) + ")", out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                // Returning here also keeps the SensorID IN list below from being empty, since an
                // empty IN () is not valid SQL.
                if (dtSensor.Rows.Count <= 0) { return lstRslt; }
                List<string> SensorIDList = new List<string>();
                foreach (DataRow drSensor in dtSensor.Rows)
                {
                    SensorIDList.Add("'" + DBTool.ToString(drSensor["SensorID"]) + "'");
                }
                string firstdayOfMonth = month + "-01";
                DateTime t = Convert.ToDateTime(firstdayOfMonth);
                t = t.AddMonths(1);
                string firstdayOfNextMonth = t.ToString("yyyy-MM-dd");
                // Grouping by SensorID and Flag gives one row per sensor and alert kind, with num
                // as its count in the month.
                DataTable dtAlertHistory = DataBaseHelper.ExecuteDataTable("select SensorID,Flag,count(*) num from SensorAlertHistory where SensorID in (" + string.Join(",", SensorIDList) + ") and StartTime>='" + firstdayOfMonth + "' and StartTime<'" + firstdayOfNextMonth + "' group by SensorID,Flag;", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                // The work grows with sensors times grouped rows. A SensorID listed in more than
                // one sensor row adds its counts once per such row.
                foreach (DataRow drSensor in dtSensor.Rows)
                {
                    foreach (DataRow drSensorAlert in dtAlertHistory.Rows)
                    {
                        if (DBTool.ToString(drSensor["SensorID"]) == DBTool.ToString(drSensorAlert["SensorID"]))
                        {
                            string sensorType = DBTool.ToString(drSensor["SensorType"]);
                            string flag = DBTool.ToString(drSensorAlert["Flag"]);
                            string flagStr = "";
                            // Flag "1" maps to "过低" and "2" to "过高"; any other flag value is
                            // labelled "传输超时".
                            if (flag == "1")
                            {
                                flagStr = "过低";
                            }
                            else if (flag == "2")
                            {
                                flagStr = "过高";
                            }
                            else
                            {
                                flagStr = "传输超时";
                            }
                            // Any SensorType containing "压力" is labelled pressure, and every other
                            // type falls to "流量". Different 计量方位 values therefore keep separate
                            // labels.
                            string xAxis = DBTool.ToString(drSensor["计量方位"]) + (sensorType.Contains("压力") ? "压力" : "流量") + flagStr;
                            int num = DBTool.ToInt(drSensorAlert["num"]);
                            bool isAdded = false;
                            foreach (CommonStaData commonReport in lstRslt)
                            {
                                if (commonReport.xAxis == xAxis)
                                {
                                    commonReport.yAxis = commonReport.yAxis + num;
                                    isAdded = true;
                                    break;
                                }
                            }
                            if (!isAdded)
                            {
                                lstRslt.Add(new CommonStaData()
                                {
                                    xAxis = xAxis,
                                    yAxis = num
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lstRslt;
        }
        //新增漏失类型统计
        private List<CommonStaData> QueryNewLeakTypeRatio(string level, string month)
        {
            // Loads every MNF alarm row of the level's areas in the month and counts rows by
            // severity. MNF above 报警阈值 gives "新增漏失报警"; otherwise MNF above 警告阈值 gives "新增漏失警告"; a
            // row at or below both is counted under an empty label. Example: with thresholds 10
            // and 5, MNF values 12, 8 and 4 fall into the three buckets in that order.
            List<CommonStaData> lstRslt = new List<CommonStaData>();
            try
            {
                string errMsg = "";
                DataTable dtDMA = DataBaseHelper.ExecuteDataTable(FormatSqlByLevel(level, ""), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dtDMA.Rows.Count <= 0) { return lstRslt; }
                List<string> DMAIDList = new List<string>();
                foreach (DataRow drDMA in dtDMA.Rows)
                {
                    DMAIDList.Add(DBTool.ToString(drDMA["ID"]));
                }
                string firstdayOfMonth = month + "-01";
                DateTime t = Convert.ToDateTime(firstdayOfMonth);
                t = t.AddMonths(1);
                string firstdayOfNextMonth = t.ToString("yyyy-MM-dd");
                DataTable dtMNFAlarm = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_MNF_ALARM where AreaID in (" + string.Join(",", DMAIDList) + ") and Date>='" + firstdayOfMonth + "' and Date<'" + firstdayOfNextMonth + "'", out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                foreach (DataRow drMNFAlarm in dtMNFAlarm.Rows)
                {
                    string xAxis = "";
                    // Both comparisons are strict, so an MNF exactly equal to a threshold falls
                    // through to the next check.
                    if (DBTool.ToDouble(drMNFAlarm["MNF"]) > DBTool.ToDouble(drMNFAlarm["报警阈值"]))
                    {
                        xAxis = "新增漏失报警";
                    }
                    else if (DBTool.ToDouble(drMNFAlarm["MNF"]) > DBTool.ToDouble(drMNFAlarm["警告阈值"]))
                    {
                        xAxis = "新增漏失警告";
                    }
                    bool isAdded = false;
                    foreach (CommonStaData commonReport in lstRslt)
                    {
                        if (commonReport.xAxis == xAxis)
                        {
                            // Each alarm row adds one. The sensor breakdown instead adds grouped
                            // counts taken from the database.
                            commonReport.yAxis++;
                            isAdded = true;
                            break;
                        }
                    }
                    if (!isAdded)
                    {
                        lstRslt.Add(new CommonStaData()
                        {
                            xAxis = xAxis,
                            yAxis = 1
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lstRslt;
        }
        //某区域报警类型统计
        public List<CommonStaData> QueryAlarmTypeRatioByID(string dmaid, string month)
        {
            // Same merge as QueryAlarmTypeRatio, applied to a single area id. A non-integer dmaid
            // fails in ToSqlNumber inside the MNF query before any sensor query runs.
            try
            {
                List<CommonStaData> lstRslt = QueryNewLeakTypeRatioByID(dmaid, month);
                List<CommonStaData> lstRslt2 = QuerySensorAlarmTypeRatioByID(dmaid, month);
                foreach (CommonStaData report in lstRslt2)
                {
                    bool isAdded = false;
                    foreach (CommonStaData commonReport in lstRslt)
                    {
                        if (commonReport.xAxis == report.xAxis)
                        {
                            commonReport.yAxis = commonReport.yAxis + report.yAxis;
                            isAdded = true;
                            break;
                        }
                    }
                    if (!isAdded)
                    {
                        lstRslt.Add(report);
                    }
                }
                return lstRslt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //监测点报警类型统计
        private List<CommonStaData> QuerySensorAlarmTypeRatioByID(string dmaid, string month)
        {
            // Single-area form of QuerySensorAlarmTypeRatio. Sensors are filtered by the id
            // normalised through ToSqlNumber, and labelling and summing follow the same flag and
            // type rules.
            List<CommonStaData> lstRslt = new List<CommonStaData>();
            try
            {
                string errMsg = "";
                DataTable dtSensor = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_SENSOR where 区域ID=" + ToSqlNumber(dmaid), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                // No sensors means no alert query, and no empty IN list is built.
                if (dtSensor.Rows.Count <= 0) { return lstRslt; }
                List<string> SensorIDList = new List<string>();
                foreach (DataRow drSensor in dtSensor.Rows)
                {
                    SensorIDList.Add("'" + DBTool.ToString(drSensor["SensorID"]) + "'");
                }
                string firstdayOfMonth = month + "-01";
                DateTime t = Convert.ToDateTime(firstdayOfMonth);
                t = t.AddMonths(1);
                string firstdayOfNextMonth = t.ToString("yyyy-MM-dd");
                DataTable dtAlertHistory = DataBaseHelper.ExecuteDataTable("select SensorID,Flag,count(*) num from SensorAlertHistory where SensorID in (" + string.Join(",", SensorIDList) + ") and StartTime>='" + firstdayOfMonth + "' and StartTime<'" + firstdayOfNextMonth + "' group by SensorID,Flag;", ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                foreach (DataRow drSensor in dtSensor.Rows)
                {
                    foreach (DataRow drSensorAlert in dtAlertHistory.Rows)
                    {
                        if (DBTool.ToString(drSensor["SensorID"]) == DBTool.ToString(drSensorAlert["SensorID"]))
                        {
                            string sensorType = DBTool.ToString(drSensor["SensorType"]);
                            string flag = DBTool.ToString(drSensorAlert["Flag"]);
                            string flagStr = "";
                            if (flag == "1")
                            {
                                flagStr = "过低";
                            }
                            else if (flag == "2")
                            {
                                flagStr = "过高";
                            }
                            else
                            {
                                flagStr = "传输超时";
                            }
                            string xAxis = DBTool.ToString(drSensor["计量方位"]) + (sensorType.Contains("压力") ? "压力" : "流量") + flagStr;
                            int num = DBTool.ToInt(drSensorAlert["num"]);
                            bool isAdded = false;
                            foreach (CommonStaData commonReport in lstRslt)
                            {
                                if (commonReport.xAxis == xAxis)
                                {
                                    commonReport.yAxis = commonReport.yAxis + num;
                                    isAdded = true;
                                    break;
                                }
                            }
                            if (!isAdded)
                            {
                                lstRslt.Add(new CommonStaData()
                                {
                                    xAxis = xAxis,
                                    yAxis = num
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lstRslt;
        }
        //某区域新增漏失类型统计
        private List<CommonStaData> QueryNewLeakTypeRatioByID(string dmaid, string month)
        {
            // Single-area form of QueryNewLeakTypeRatio, with no area lookup. An id that matches
            // no rows yields an empty list rather than an error.
            List<CommonStaData> lstRslt = new List<CommonStaData>();
            try
            {
                string errMsg = "";
                string firstdayOfMonth = month + "-01";
                DateTime t = Convert.ToDateTime(firstdayOfMonth);
                t = t.AddMonths(1);
                string firstdayOfNextMonth = t.ToString("yyyy-MM-dd");
                // AreaID is inserted as the integer text returned by ToSqlNumber, which throws
                // ArgumentException for non-numeric ids.
                DataTable dtMNFAlarm = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_MNF_ALARM where AreaID=" + ToSqlNumber(dmaid) + " and Date>='" + firstdayOfMonth + "' and Date<'" + firstdayOfNextMonth + "'", out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                foreach (DataRow drMNFAlarm in dtMNFAlarm.Rows)
                {
                    string xAxis = "";
                    if (DBTool.ToDouble(drMNFAlarm["MNF"]) > DBTool.ToDouble(drMNFAlarm["报警阈值"]))
                    {
                        xAxis = "新增漏失报警";
                    }
                    else if (DBTool.ToDouble(drMNFAlarm["MNF"]) > DBTool.ToDouble(drMNFAlarm["警告阈值"]))
                    {
                        xAxis = "新增漏失警告";
                    }
                    bool isAdded = false;
                    foreach (CommonStaData commonReport in lstRslt)
                    {
                        if (commonReport.xAxis == xAxis)
                        {
                            commonReport.yAxis++;
                            isAdded = true;
                            break;
                        }
                    }
                    if (!isAdded)
                    {
                        lstRslt.Add(new CommonStaData()
                        {
                            xAxis = xAxis,
                            yAxis = 1
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lstRslt;
        }
        //流量曲线
        public Dictionary<string, List<HistoryScadaItem>> QueryDMAFlowCurve(string dmaid, string from, string to)
        {
            // Picks the area's sensors whose SensorType is "流量" and FlowType is "瞬时", and fetches
            // each sensor's history between from and to through BaseQuery.GetHistoryScada. Each
            // list is stored under shortName-计量方位-counter. The counter starts at 1 and rises per
            // sensor, so two sensors with the same short name and position still get distinct
            // keys, e.g. "<short name>-入口-2".
            Dictionary<string, List<HistoryScadaItem>> dictRslt = new Dictionary<string, List<HistoryScadaItem>>();
            try
            {
                string errMsg = "";
                DataTable dtSensor = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID={2}", "流量", "瞬时", ToSqlNumber(dmaid)), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dtSensor.Rows.Count <= 0) { return dictRslt; }
                int i = 0;
                foreach (DataRow drSensor in dtSensor.Rows)
                {
                    i++;
                    HistoryScadaData historyDataRslt = BaseQuery.GetHistoryScada(drSensor["SensorID"].ToString(), from, to);
                    List<HistoryScadaItem> lstHis = historyDataRslt.historyItemList;
                    // The indexer assigns rather than adding, and with the counter in the key no
                    // earlier entry is replaced.
                    dictRslt[historyDataRslt.sensorShortName + "-" + drSensor["计量方位"].ToString() + "-" + i.ToString()] = lstHis;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dictRslt;
        }
        //压力曲线
        public Dictionary<string, List<HistoryScadaItem>> QueryDMAPressCurve(string dmaid, string from, string to)
        {
            // Same as QueryDMAFlowCurve, but for sensors whose SensorType is "压力".
            Dictionary<string, List<HistoryScadaItem>> dictRslt = new Dictionary<string, List<HistoryScadaItem>>();
            try
            {
                string errMsg = "";
                DataTable dtSensor = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID={2}", "压力", "瞬时", ToSqlNumber(dmaid)), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dtSensor.Rows.Count <= 0) { return dictRslt; }
                int i = 0;
                foreach (DataRow drSensor in dtSensor.Rows)
                {
                    i++;
                    HistoryScadaData historyDataRslt = BaseQuery.GetHistoryScada(drSensor["SensorID"].ToString(), from, to);
                    List<HistoryScadaItem> lstHis = historyDataRslt.historyItemList;
                    dictRslt[historyDataRslt.sensorShortName + "-" + drSensor["计量方位"].ToString() + "-" + i.ToString()] = lstHis;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dictRslt;
        }
        //流量历史趋势
        public Dictionary<string, List<HistoryScadaItem>> QueryDMAMNFCurve(string dmaid, string fromDate, string toDate, string fromTime, string toTime)
        {
            // Builds a net flow series for the area plus one night minimum per day. The inputs are
            // instantaneous flow sensors whose 计量方位 is "入口" or "出口". For each day from fromDate to
            // toDate, that day's SCADA table HISyyyyMMdd is read within fromTime–toTime, and days
            // without a table add nothing.
            Dictionary<string, List<HistoryScadaItem>> dictRslt = new Dictionary<string, List<HistoryScadaItem>>();
            try
            {
                string errMsg = "";
                DataTable dtSensor = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID={2} and (计量方位='{3}' or 计量方位='{4}')", "流量", "瞬时", ToSqlNumber(dmaid), "入口", "出口"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dtSensor.Rows.Count <= 0) { return dictRslt; }
                // Both keys are created only after sensors are found. Callers get an empty
                // dictionary when there are no sensors, and otherwise both series, possibly empty.
                dictRslt["净流量"] = new List<HistoryScadaItem>();
                dictRslt["最小夜间流量"] = new List<HistoryScadaItem>();
                // The loop runs one day at a time and includes toDate's day. A fromDate after
                // toDate gives no iterations and leaves both lists empty.
                for (DateTime t1 = DateTime.Parse(fromDate); t1 <= DateTime.Parse(toDate); t1 = t1.AddDays(1))
                {
                    string tableName = "HIS" + t1.ToString("yyyyMMdd");
                    // A day whose table ExistTable does not report as present contributes no
                    // points.
                    if (DataBaseHelper.ExistTable(tableName, ConnectionStringManager.SCADAConnectionString, out errMsg))
                    {
                        List<string> lstS1 = new List<string>();
                        List<string> lstS2 = new List<string>();
                        foreach (DataRow drSensor in dtSensor.Rows)
                        {
                            // Readings from "出口" sensors are multiplied by -1 so outflow is
                            // subtracted; every other selected sensor counts positive.
                            int flag = 1;
                            if (drSensor["计量方位"].ToString() == "出口")
                            {
                                flag = -1;
                            }
                            // This is a pivot per timestamp. MAX(case SensorID when X then
                            // PV*flag) picks sensor X's value, ISNULL(...,0) turns a missing
                            // reading into 0, and joining the terms with "+" gives V. Example:
                            // inlet 30 and outlet 12 at one PT give V = 30 + (-12) = 18; with no
                            // outlet row at that PT, V = 30.
                            lstS1.Add("ISNULL(MAX(case SensorID when '" + drSensor["SensorID"].ToString() + "' then PV*" + flag.ToString() + " else null end),0) ");
                            lstS2.Add("SensorID='" + drSensor["SensorID"].ToString() + "'");
                        }
                        // Both time bounds are inclusive and built from the day's date plus
                        // fromTime or toTime, with quotes doubled by ToSqlText. group by PT yields
                        // one row per timestamp in ascending order.
                        DataTable dt3 = DataBaseHelper.ExecuteDataTable(string.Format("select PT,{0} V from {1} where PT>='{2}' and PT<='{3}' and ({4}) group by PT order by PT", string.Join("+", lstS1), tableName, t1.ToString("yyyy-MM-dd") + " " + ToSqlText(fromTime), t1.ToString("yyyy-MM-dd") + " " + ToSqlText(toTime), string.Join(" or ", lstS2)), ConnectionStringManager.SCADAConnectionString, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                        if (dt3.Rows.Count > 0)
                        {
                            bool flgMin = false;
                            // A fresh item per day keeps each day's minimum a separate object in
                            // 最小夜间流量.
                            HistoryScadaItem item = new HistoryScadaItem();
                            // The night window runs from BaseParam.StartMNFTime to EndMNFTime on
                            // the same calendar day, with both ends inclusive. A start later than
                            // the end matches no point, because both comparisons must hold.
                            DateTime dtStartMNF = Convert.ToDateTime(t1.ToString("yyyy-MM-dd") + " " + BaseParam.StartMNFTime);
                            DateTime dtEndMNF = Convert.ToDateTime(t1.ToString("yyyy-MM-dd") + " " + BaseParam.EndMNFTime);
                            for (int i = 0; i < dt3.Rows.Count; i++)
                            {
                                // Rounding to 2 decimals happens before both storing and
                                // comparing, so the minimum is chosen on rounded values.
                                double pv = Math.Round(DBTool.ToDouble(dt3.Rows[i]["V"]), 2);
                                string pt = DBTool.ToDateString(dt3.Rows[i]["PT"]);
                                DateTime dtPT = Convert.ToDateTime(pt);
                                dictRslt["净流量"].Add(new HistoryScadaItem() { value = pv, valueTime = pt });
                                if ((DateTime.Compare(dtStartMNF, dtPT) <= 0) && (DateTime.Compare(dtEndMNF, dtPT) >= 0))
                                {
                                    // The first in-window point seeds the minimum, and a later
                                    // point replaces it when pv <= current. On ties the later
                                    // timestamp wins: 5.1 at 02:00, then 4.8 at 03:00 and 04:00,
                                    // leaves 4.8 at 04:00.
                                    if (!flgMin)
                                    {
                                        item.value = pv;
                                        item.valueTime = pt;
                                        flgMin = true;
                                    }
                                    else
                                    {
                                        if (pv <= item.value)
                                        {
                                            item.value = pv;
                                            item.valueTime = pt;
                                        }
                                    }
                                }
                            }
                            // A day with no samples in the night window adds no minimum, so 最小夜间流量
                            // can have fewer entries than 净流量 has days.
                            if (flgMin)
                            {
                                dictRslt["最小夜间流量"].Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dictRslt;
        }
        /// <summary>
        /// Wraps QueryDMAMNFCurve with the area's thresholds from the first CIV_DMA_MNF_SET row.
        /// Without a settings row, warnValue and alarmValue are not assigned here. The id is
        /// checked by ToSqlNumber in the settings query before the curve query runs.
        /// </summary>
        public DMAPressOrFlowAnalysisData QueryDMAMNFCurve2(string dmaid, string fromDate, string toDate, string fromTime, string toTime)
        {
            DMAPressOrFlowAnalysisData rslt = new DMAPressOrFlowAnalysisData();
            try
            {
                string errMsg = "";
                DataTable dtMNFSet = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_MNF_SET where AreaID={0}", ToSqlNumber(dmaid)), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dtMNFSet.Rows.Count > 0)
                {
                    rslt.warnValue = DBTool.ToDouble(dtMNFSet.Rows[0]["WarnValue"]);
                    rslt.alarmValue = DBTool.ToDouble(dtMNFSet.Rows[0]["AlarmValue"]);
                }
                rslt.id = dmaid;
                rslt.bindFlowHis = QueryDMAMNFCurve(dmaid, fromDate, toDate, fromTime, toTime);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return rslt;
        }
        //入口压力历史趋势报表
        public Dictionary<string, List<HistoryScadaItem>> QueryDMAInPressCurve(string dmaid, string fromDate, string toDate, string fromTime, string toTime)
        {
            // For each instantaneous pressure sensor at "入口" in the area, reads the ShortName from
            // the SCADA sensor table. It then appends raw PV rows from each existing daily HIS
            // table within fromTime–toTime, day by day, in time order. Keys follow
            // ShortName-入口-counter, with the counter starting at 1.
            Dictionary<string, List<HistoryScadaItem>> dictRslt = new Dictionary<string, List<HistoryScadaItem>>();
            try
            {
                string errMsg = "";
                DataTable dtSensor = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_SENSOR where SensorType='{0}' and FlowType='{1}' and 区域ID={2} and 计量方位='{3}'", "压力", "瞬时", ToSqlNumber(dmaid), "入口"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                if (dtSensor.Rows.Count <= 0) { return dictRslt; }
                int i = 0;
                foreach (DataRow drSensor in dtSensor.Rows)
                {
                    i++;
                    // Unlike the flow and pressure curves, the short name comes from SCADA's
                    // sensor table rather than from GetHistoryScada.
                    DataTable dtTemp = DataBaseHelper.ExecuteDataTable(string.Format("select * from sensor where id='{0}'", drSensor["SensorID"].ToString()), ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                    List<HistoryScadaItem> lstHis = new List<HistoryScadaItem>();
                    // The list is stored before it is filled, and the Add calls below fill that
                    // same list. A sensor with no samples still appears, with an empty list.
                    dictRslt[dtTemp.Rows[0]["ShortName"].ToString() + "-" + "入口" + "-" + i.ToString()] = lstHis;
                    for (DateTime t1 = DateTime.Parse(fromDate); t1 <= DateTime.Parse(toDate); t1 = t1.AddDays(1))
                    {
                        string tableName = "HIS" + t1.ToString("yyyyMMdd");
                        if (DataBaseHelper.ExistTable(tableName, ConnectionStringManager.SCADAConnectionString, out errMsg))
                        {
                            DataTable dt3 = DataBaseHelper.ExecuteDataTable(string.Format("select * from {0} where PT>='{1}' and PT<='{2}' and SensorID='{3}' order by PT", tableName, t1.ToString("yyyy-MM-dd") + " " + ToSqlText(fromTime), t1.ToString("yyyy-MM-dd") + " " + ToSqlText(toTime), drSensor["SensorID"].ToString()), ConnectionStringManager.SCADAConnectionString, out errMsg);
                            if (!string.IsNullOrEmpty(errMsg)) { throw new Exception(errMsg); }
                            for (int j = 0; j < dt3.Rows.Count; j++)
                            {
                                // Pressure values keep 3 decimals, whereas the net flow series
                                // keeps 2.
                                lstHis.Add(new HistoryScadaItem() { value = Math.Round(DBTool.ToDouble(dt3.Rows[j]["PV"]), 3), valueTime = DBTool.ToDateString(dt3.Rows[j]["PT"]) });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dictRslt;
        }
        //区域ID只允许数字
        private static string ToSqlNumber(string value)
        {
            // Accepts only text that long.TryParse reads as a 64-bit integer, and returns
            // number.ToString(), so " 007" becomes "7". Null, non-numeric text or values beyond
            // the long range throw an ArgumentException that names the value.
            long number;
            if (!long.TryParse(value, out number))
            {
                throw new ArgumentException("Invalid area id: " + value);
            }
            return number.ToString();
        }
        //转义SQL字符串中的单引号
        private static string ToSqlText(string value)
        {
            // Doubles each single quote, which is how a quote is written inside an SQL text
            // literal. Null returns null, which the concatenation at the call sites treats as
            // empty, leaving only the date and a space.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
