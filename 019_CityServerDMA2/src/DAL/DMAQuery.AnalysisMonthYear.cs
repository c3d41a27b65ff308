/*
 * Builds two DMA area water reports from the cumulative meter readings in DayCacheData: one row
 * per day of a month, or one row per month of a year. Each row's inflow is the summed readings of
 * the inlet sensors at the start of the next period minus their summed readings at the start of
 * this period, and outflow is found the same way from the outlet sensors. Both methods load a
 * single range of readings and then filter it in memory for each period. As they go they build
 * minimum, maximum, average and total rows, which are appended after the period rows in a fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CityServer.DMA2.Model;
using CityServer.Lawer;

namespace CityServer.DMA2.DAL
{
    public partial class DMAQuery
    {
        /// <summary>
        /// 获取既有年月历史，返回年月日候选项的DMA区域报表
        /// </summary>
        /// <param name="time"></param>
        /// <param name="inSensors"></param>
        /// <param name="outSensors"></param>
        /// <returns></returns>
        public Results<AreaWaterAnalysisForm> GetAreaWaterAnalysisFormsOfMonth(string time, List<string> inSensors, List<string> outSensors)
        {
            Results<AreaWaterAnalysisForm> msg = new Results<AreaWaterAnalysisForm>();
            // Union drops duplicate IDs so each sensor is queried once; a sensor listed as both
            // inlet and outlet still counts toward both totals, so its volumes cancel out in the
            // supply figure.
            List<string> sensorIDs = inSensors.Union(outSensors).ToList();
            string err;
            // month and y are unpadded text, so month is "1" to "12"; later filters pad it with
            // PadLeft, and the December checks compare against "12".
            string month = DateTime.Parse(time).Month.ToString();
            string y = DateTime.Parse(time).Year.ToString();
            int monthDays = DateTime.DaysInMonth(DateTime.Parse(time).Year, DateTime.Parse(time).Month);
            // The input is reduced to the first day of its month: any time in March becomes
            // "y-03-01", whatever its day or hour.
            time = y + "-" + month.PadLeft(2, '0') + "-01";
            // For December this yields month 13, which is why the next line replaces it with
            // January 1 of the following year.
            string nextMonth = y + "-" + DBTool.ToString(DBTool.ToInt(month) + 1).PadLeft(2, '0') + "-01";
            if (month == "12")
            {
                nextMonth = DBTool.ToString(DBTool.ToInt(y) + 1) + "-01-01";
            }
            // BETWEEN includes both ends, so readings from the first day of the next month are
            // loaded too; they supply the closing reading for the month's last day. Quotes in
            // sensor IDs are doubled before being joined into the IN list, and the month and day
            // columns exist only for the in-memory Select filters below.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select *,DATENAME(MM,PT) as month,DATENAME(DD,PT) as day from DayCacheData where SensorID in('"
                        + string.Join("','", sensorIDs.Select(s => s == null ? s : s.Replace("'", "''")))
                        + "') and  PT between '" + time + "' and '" + nextMonth + "' order by PT"
                        , SCADA, out err);
            // On a query error the result carries the message and status "0001" and has no rows.
            if (!string.IsNullOrWhiteSpace(err))
            {
                msg.say.errMsg = err;
                msg.say.statusCode = "0001";
                return msg;
            }

            // Six summary rows share the row type, with 时间 holding a label instead of a date; the
            // two Time rows store, in each column, the date on which that column's extreme
            // occurred.
            AreaWaterAnalysisForm min = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm minTime = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm max = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm maxTime = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm avg = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm sum = new AreaWaterAnalysisForm();
            min.时间 = "最小值"; minTime.时间 = "最小值时间"; max.时间 = "最大值"; maxTime.时间 = "最大值时间"; avg.时间 = "平均值"; sum.时间 = "合计值";

            // Stays false until the first day with data, so min and max take their first values
            // from real data rather than from empty fields.
            bool seeded = false;
            // Every calendar day gets a row, even one with no readings, so the report always has
            // monthDays rows followed by the six summary rows.
            for (int i = 1; i <= monthDays; i++)
            {
                bool noData = false;
                AreaWaterAnalysisForm d = new AreaWaterAnalysisForm();
                d.时间 = y + "-" + month.PadLeft(2, '0') + "-" + i.ToString().PadLeft(2, '0');
                double waterIn = 0, waterOut = 0;

                // The day is matched unpadded ("5") and the month padded ("03"), the forms these
                // filters expect the computed columns to hold.
                DataRow[] currPVs = dt.Select(string.Format("day='{0}' and month='{1}'", i, month.PadLeft(2, '0')));
                DataRow[] nextPVs;
                if (i != monthDays)
                {
                    // Day i's volume runs from its reading to day i+1's reading, so both days are
                    // needed.
                    nextPVs = dt.Select(string.Format("day='{0}' and month='{1}'", i + 1, month.PadLeft(2, '0')));
                }
                else//当天是该月最后一天
                {
                    // The last day closes against day 1 of the next month; in December that row
                    // has month "01" and comes from the next year, which the query range already
                    // covers.
                    string nextMonthNo = DBTool.ToString(DBTool.ToInt(month) + 1).PadLeft(2, '0');
                    if (month == "12")
                    {
                        nextMonthNo = "01";
                    }
                    nextPVs = dt.Select("day='1' and month='" + nextMonthNo + "'");
                }

                List<string> sensorIDInt = new List<string>();
                // Runs only when the two days hold different sets of sensors. It collects the
                // IDs present on both days, and later only those IDs are counted. If no ID is
                // shared, the day is shown blank. When the sets match, the list stays empty and
                // every row is used.
                if (currPVs.Length != nextPVs.Length || currPVs.Any(c => !nextPVs.Any(n => DBTool.ToString(n["SensorID"]) == DBTool.ToString(c["SensorID"]))))
                {
                    // Marks each sensor seen on the current day. Each sensor is expected to appear
                    // at most once per day, because a second row with the same ID makes Add throw.
                    Dictionary<string, int> da = new Dictionary<string, int>();

                    foreach (DataRow r in currPVs)
                    {
                        da.Add(DBTool.ToString(r["SensorID"]), 1);
                    }
                    foreach (DataRow r in nextPVs)
                    {
                        int v;
                        // TryGetValue leaves v at 0 for an ID missing from the current day, so
                        // only sensors found on both days pass the check. For example, if day i
                        // has A and B and day i+1 has only A, the list becomes [A] and B is
                        // ignored for that day.
                        da.TryGetValue(DBTool.ToString(r["SensorID"]), out v);
                        if (v == 1)
                            sensorIDInt.Add(DBTool.ToString(r["SensorID"]));
                    }
                    if (sensorIDInt.Count == 0)
                        noData = true;
                }

                // When both days have no rows, the sets count as equal and the list stays empty,
                // so it is this length check that blanks such a day.
                if (!noData && currPVs.Length != 0 && nextPVs.Length != 0)
                {
                    // Adding next-day readings and subtracting current-day readings gives each
                    // sensor's usage for the day. Inlet A at 1000 then 1130 gives inflow 130;
                    // outlet B at 400 then 450 gives outflow 50.
                    foreach (DataRow r in nextPVs)
                    {
                        if (inSensors.IndexOf(DBTool.ToString(r["SensorID"])) > -1)//进水总量
                        {
                            if (sensorIDInt.Count == 0 || sensorIDInt.IndexOf(DBTool.ToString(r["SensorID"])) > -1)
                            {
                                waterIn += DBTool.ToDouble(r["PV"]);
                            }
                        }
                        if (outSensors.IndexOf(DBTool.ToString(r["SensorID"])) > -1)//出水总量
                        {
                            if (sensorIDInt.Count == 0 || sensorIDInt.IndexOf(DBTool.ToString(r["SensorID"])) > -1)
                            {
                                waterOut += DBTool.ToDouble(r["PV"]);
                            }
                        }
                    }
                    // Subtraction uses the same membership and shared-ID tests as the addition
                    // above, so a sensor is counted in both passes or in neither.
                    foreach (DataRow r in currPVs)
                    {
                        if (inSensors.IndexOf(DBTool.ToString(r["SensorID"])) > -1)//进水总量
                        {
                            if (sensorIDInt.Count == 0 || sensorIDInt.IndexOf(DBTool.ToString(r["SensorID"])) > -1)
                            {
                                waterIn -= DBTool.ToDouble(r["PV"]);
                            }
                        }
                        if (outSensors.IndexOf(DBTool.ToString(r["SensorID"])) > -1)//出水总量
                        {
                            if (sensorIDInt.Count == 0 || sensorIDInt.IndexOf(DBTool.ToString(r["SensorID"])) > -1)
                            {
                                waterOut -= DBTool.ToDouble(r["PV"]);
                            }
                        }
                    }
                }
                else
                { noData = true; }

                // A blank day is shown as empty text rather than zero and is left out of min and
                // max.
                if (noData)
                {
                    d.进水合计 = "";
                    d.出水合计 = "";
                    d.分区供水量 = "";
                    d.供进水比 = "";
                }
                else
                {
                    // Values are rounded to two places and stored as text, and the supply and
                    // ratio are then computed from those rounded strings, not from the raw
                    // doubles.
                    d.进水合计 = DBTool.ToString(System.Math.Round(waterIn, 2));
                    d.出水合计 = DBTool.ToString(System.Math.Round(waterOut, 2));
                    d.分区供水量 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(d.进水合计) - DBTool.ToDouble(d.出水合计), 2));
                    // Supply as a percentage of inflow: in 130 and out 50 give supply 80 and ratio
                    // 80 / 130 × 100 = 61.54. The division is skipped when the rounded inflow text
                    // is "0".
                    d.供进水比 = d.进水合计 == "0" ? "0" : DBTool.ToString(System.Math.Round(DBTool.ToDouble(d.分区供水量) / DBTool.ToDouble(d.进水合计) * 100, 2));
                    // Min and max are seeded from the first slot with data. Once seeded, later
                    // slots are compared as numbers against the stored strings. A blank slot never
                    // takes part in this.
                    if (!seeded || DBTool.ToDouble(d.分区供水量) < DBTool.ToDouble(min.分区供水量))
                    {
                        // Each column is tracked separately, so the minimum supply and the minimum
                        // ratio can come from different days.
                        min.分区供水量 = d.分区供水量;
                        minTime.分区供水量 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.供进水比) < DBTool.ToDouble(min.供进水比))
                    {
                        min.供进水比 = d.供进水比;
                        minTime.供进水比 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.进水合计) < DBTool.ToDouble(min.进水合计))
                    {
                        min.进水合计 = d.进水合计;
                        minTime.进水合计 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.出水合计) < DBTool.ToDouble(min.出水合计))
                    {
                        min.出水合计 = d.出水合计;
                        minTime.出水合计 = d.时间;
                    }
                    // Uses a strict comparison like the minimum checks, so on ties the earliest
                    // day keeps the extreme.
                    if (!seeded || DBTool.ToDouble(d.分区供水量) > DBTool.ToDouble(max.分区供水量))
                    {
                        max.分区供水量 = d.分区供水量;
                        maxTime.分区供水量 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.供进水比) > DBTool.ToDouble(max.供进水比))
                    {
                        max.供进水比 = d.供进水比;
                        maxTime.供进水比 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.进水合计) > DBTool.ToDouble(max.进水合计))
                    {
                        max.进水合计 = d.进水合计;
                        maxTime.进水合计 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.出水合计) > DBTool.ToDouble(max.出水合计))
                    {
                        max.出水合计 = d.出水合计;
                        maxTime.出水合计 = d.时间;
                    }
                    seeded = true;
                }
                // Totals are rebuilt from text and rounded after each addition; blank days also
                // pass through this step with their empty fields.
                sum.进水合计 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.进水合计) + DBTool.ToDouble(d.进水合计), 2));
                sum.出水合计 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.出水合计) + DBTool.ToDouble(d.出水合计), 2));
                // Day rows are added in calendar order, ahead of the summary rows.
                msg.getMe.Add(d);
            }
            //计算合计、平均
            sum.分区供水量 = DBTool.ToString(DBTool.ToDouble(sum.进水合计) - DBTool.ToDouble(sum.出水合计));
            sum.供进水比 = sum.进水合计 == "0" ? "0" : DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.分区供水量) / DBTool.ToDouble(sum.进水合计) * 100, 2));
            // Averages divide by every day of the month, blank days included: a 3000 total inflow
            // over a 30-day month averages 100 even if only some days had data.
            avg.分区供水量 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.分区供水量) / monthDays, 2));
            avg.进水合计 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.进水合计) / monthDays, 2));
            avg.出水合计 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.出水合计) / monthDays, 2));
            // Computed from the averages, this ratio matches the total ratio apart from rounding,
            // because both share the same divisor.
            avg.供进水比 = avg.进水合计 == "0" ? "0" : DBTool.ToString(System.Math.Round(DBTool.ToDouble(avg.分区供水量) / DBTool.ToDouble(avg.进水合计) * 100, 2));

            // Summary rows always follow the period rows in this order: min, min time, max, max
            // time, average, total.
            msg.getMe.Add(min);
            msg.getMe.Add(minTime);
            msg.getMe.Add(max);
            msg.getMe.Add(maxTime);
            msg.getMe.Add(avg);
            msg.getMe.Add(sum);
            return msg;
        }

        /// <summary>
        /// 获取既有年历史，返回年月候选项的DMA区域报表
        /// </summary>
        /// <param name="time"></param>
        /// <param name="inSensors"></param>
        /// <param name="outSensors"></param>
        /// <returns></returns>
        public Results<AreaWaterAnalysisForm> GetAreaWaterAnalysisFormsOfYear(string time, List<string> inSensors, List<string> outSensors)
        {
            // Works the same way as the monthly report, but each period is a month, closed by the
            // readings taken on the first day of the following month.
            Results<AreaWaterAnalysisForm> msg = new Results<AreaWaterAnalysisForm>();
            List<string> sensorIDs = inSensors.Union(outSensors).ToList();
            // Only the year of the input is used, and the range runs from January 1 of that year
            // to January 1 of the next.
            string y = DateTime.Parse(time).Year.ToString();
            time = y + "-01-01";
            string nextMonth = DBTool.ToString(DBTool.ToInt(y) + 1) + "-01-01";
            string err;
            // Only readings from the first day of each month are loaded, and BETWEEN includes
            // January 1 of the next year, which closes December.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select *,DATENAME(YYYY,PT) as year,DATENAME(MM,PT) as month from DayCacheData where SensorID in('"
                        + string.Join("','", sensorIDs.Select(s => s == null ? s : s.Replace("'", "''")))
                        + "') and  PT between '" + time + "' and '" + nextMonth + "' and DATENAME(DD,PT)=1 order by PT"
                        , SCADA, out err);

            if (!string.IsNullOrWhiteSpace(err))
            {
                msg.say.errMsg = err;
                msg.say.statusCode = "0001";
                return msg;
            }

            AreaWaterAnalysisForm min = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm minTime = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm max = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm maxTime = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm avg = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm sum = new AreaWaterAnalysisForm();
            min.时间 = "最小值"; minTime.时间 = "最小值时间"; max.时间 = "最大值"; maxTime.时间 = "最大值时间"; avg.时间 = "平均值"; sum.时间 = "合计值";

            bool seeded = false;
            // Always twelve rows, one per month, each with a "y-MM" label.
            for (int i = 1; i <= 12; i++)
            {
                bool noData = false;
                AreaWaterAnalysisForm d = new AreaWaterAnalysisForm();
                d.时间 = y + "-" + i.ToString().PadLeft(2, '0');
                double waterIn = 0, waterOut = 0;

                // Matches both the padded month and the year, because January rows from the
                // following year are also in the table.
                DataRow[] currPVs = dt.Select("month='" + i.ToString().PadLeft(2, '0') + "' and year='" + y + "'");
                DataRow[] nextPVs;
                if (i != 12)
                {
                    nextPVs = dt.Select("month='" + (i + 1).ToString().PadLeft(2, '0') + "' and year='" + y + "'");
                }
                else//当月是最后一个月
                {
                    // December closes against January 1 of the next year, found by the year
                    // column.
                    nextPVs = dt.Select(string.Format("month='01' and year='{0}'", DBTool.ToInt(y) + 1));
                }

                List<string> sensorIDInt = new List<string>();
                // Same rule as the daily report: if the two months hold different sensor sets,
                // only sensors present on both first days are counted, and none shared leaves the
                // month blank.
                if (currPVs.Length != nextPVs.Length || currPVs.Any(c => !nextPVs.Any(n => DBTool.ToString(n["SensorID"]) == DBTool.ToString(c["SensorID"]))))
                {
                    Dictionary<string, int> da = new Dictionary<string, int>();

                    foreach (DataRow r in currPVs)
                    {
                        da.Add(DBTool.ToString(r["SensorID"]), 1);
                    }
                    foreach (DataRow r in nextPVs)
                    {
                        int v;
                        da.TryGetValue(DBTool.ToString(r["SensorID"]), out v);
                        if (v == 1)
                            sensorIDInt.Add(DBTool.ToString(r["SensorID"]));
                    }
                    if (sensorIDInt.Count == 0)
                        noData = true;
                }

                // A month whose own first-day readings or the next month's are missing is blanked.
                if (!noData && currPVs.Length != 0 && nextPVs.Length != 0)
                {
                    // The next month's first-day readings are added and this month's subtracted,
                    // giving the month's usage per sensor.
                    foreach (DataRow r in nextPVs)
                    {
                        if (inSensors.IndexOf(DBTool.ToString(r["SensorID"])) > -1)//进水总量
                        {
                            if (sensorIDInt.Count == 0 || sensorIDInt.IndexOf(DBTool.ToString(r["SensorID"])) > -1)
                            {
                                waterIn += DBTool.ToDouble(r["PV"]);
                            }
                        }
                        if (outSensors.IndexOf(DBTool.ToString(r["SensorID"])) > -1)//出水总量
                        {
                            if (sensorIDInt.Count == 0 || sensorIDInt.IndexOf(DBTool.ToString(r["SensorID"])) > -1)
                            {
                                waterOut += DBTool.ToDouble(r["PV"]);
                            }
                        }
                    }
                    foreach (DataRow r in currPVs)
                    {
                        if (inSensors.IndexOf(DBTool.ToString(r["SensorID"])) > -1)//进水总量
                        {
                            if (sensorIDInt.Count == 0 || sensorIDInt.IndexOf(DBTool.ToString(r["SensorID"])) > -1)
                            {
                                waterIn -= DBTool.ToDouble(r["PV"]);
                            }
                        }
                        if (outSensors.IndexOf(DBTool.ToString(r["SensorID"])) > -1)//出水总量
                        {
                            if (sensorIDInt.Count == 0 || sensorIDInt.IndexOf(DBTool.ToString(r["SensorID"])) > -1)
                            {
                                waterOut -= DBTool.ToDouble(r["PV"]);
                            }
                        }
                    }
                }
                else
                { noData = true; }

                if (noData)
                {
                    d.进水合计 = "";
                    d.出水合计 = "";
                    d.分区供水量 = "";
                    d.供进水比 = "";
                }
                else
                {
                    // Rounding, the supply and ratio derivation and the "0" guard follow the daily
                    // report exactly.
                    d.进水合计 = DBTool.ToString(System.Math.Round(waterIn, 2));
                    d.出水合计 = DBTool.ToString(System.Math.Round(waterOut, 2));
                    d.分区供水量 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(d.进水合计) - DBTool.ToDouble(d.出水合计), 2));
                    d.供进水比 = d.进水合计 == "0" ? "0" : DBTool.ToString(System.Math.Round(DBTool.ToDouble(d.分区供水量) / DBTool.ToDouble(d.进水合计) * 100, 2));
                    // Min and max are seeded by the first month with data and then updated only by
                    // strictly smaller or larger values.
                    if (!seeded || DBTool.ToDouble(d.分区供水量) < DBTool.ToDouble(min.分区供水量))
                    {
                        min.分区供水量 = d.分区供水量;
                        minTime.分区供水量 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.供进水比) < DBTool.ToDouble(min.供进水比))
                    {
                        min.供进水比 = d.供进水比;
                        minTime.供进水比 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.进水合计) < DBTool.ToDouble(min.进水合计))
                    {
                        min.进水合计 = d.进水合计;
                        minTime.进水合计 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.出水合计) < DBTool.ToDouble(min.出水合计))
                    {
                        min.出水合计 = d.出水合计;
                        minTime.出水合计 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.分区供水量) > DBTool.ToDouble(max.分区供水量))
                    {
                        max.分区供水量 = d.分区供水量;
                        maxTime.分区供水量 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.供进水比) > DBTool.ToDouble(max.供进水比))
                    {
                        max.供进水比 = d.供进水比;
                        maxTime.供进水比 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.进水合计) > DBTool.ToDouble(max.进水合计))
                    {
                        max.进水合计 = d.进水合计;
                        maxTime.进水合计 = d.时间;
                    }
                    if (!seeded || DBTool.ToDouble(d.出水合计) > DBTool.ToDouble(max.出水合计))
                    {
                        max.出水合计 = d.出水合计;
                        maxTime.出水合计 = d.时间;
                    }
                    seeded = true;
                }
                // The yearly totals accumulate across all twelve rows, blank months included.
                sum.进水合计 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.进水合计) + DBTool.ToDouble(d.进水合计), 2));
                sum.出水合计 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.出水合计) + DBTool.ToDouble(d.出水合计), 2));
                msg.getMe.Add(d);
            }

            // As in the monthly report, the total supply is left unrounded and the ratio is
            // guarded by the text comparison with "0".
            sum.分区供水量 = DBTool.ToString(DBTool.ToDouble(sum.进水合计) - DBTool.ToDouble(sum.出水合计));
            sum.供进水比 = sum.进水合计 == "0" ? "0" : DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.分区供水量) / DBTool.ToDouble(sum.进水合计) * 100, 2));

            //计算平均
            avg.分区供水量 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.分区供水量) / 12, 2));
            // Always divides by 12, so a year with blank months still averages over the full
            // twelve.
            avg.进水合计 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.进水合计) / 12, 2));
            avg.出水合计 = DBTool.ToString(System.Math.Round(DBTool.ToDouble(sum.出水合计) / 12, 2));
            avg.供进水比 = avg.进水合计 == "0" ? "0" : DBTool.ToString(System.Math.Round(DBTool.ToDouble(avg.分区供水量) / DBTool.ToDouble(avg.进水合计) * 100, 2));


            // The summary rows are appended in the same order as in the monthly report, after the
            // twelve month rows.
            msg.getMe.Add(min);
            msg.getMe.Add(minTime);
            msg.getMe.Add(max);
            msg.getMe.Add(maxTime);
            msg.getMe.Add(avg);
            msg.getMe.Add(sum);
            return msg;
        }
    }
}
