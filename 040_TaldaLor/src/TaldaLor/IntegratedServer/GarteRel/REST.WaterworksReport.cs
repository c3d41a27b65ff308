/*
 * Builds daily water-quality report tables for two stations from the SCADA database. Each table
 * holds one row per distinct reading Time in the requested range, blank padding rows up to the
 * length of dateTo's month, an average row (平均值) and a threshold row (限值). Both report methods
 * follow the same sequence on one connection and one command. First they read measurement records
 * in Time order, copy each ParamName/Value pair onto the matching field of the current day row,
 * and sum the numeric values per parameter. Once that reader is closed, a second query on the same
 * command reads the thresholds. validMonth supplies the day count used for padding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using CityServer.Lawer;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using CityServer.IntegratedServer.GarteRel.supportClasses;
namespace CityServer.IntegratedServer.GarteRel
{
    public partial class REST : IREST
    {
        #region 二水厂
        /// <summary>
        /// Returns the second-waterworks table as an array in a fixed order. Day rows come first,
        /// numbered from 1, then the blank padding rows, then the 平均值 row, then the 限值 row. A null
        /// dateFrom or dateTo is sent to SQL as an empty string. A dateTo string that does not
        /// parse as a date makes Convert.ToDateTime below throw, after all data records have been
        /// read.
        /// </summary>
        public SecondWaterworksDailyForm[] GetSecondWaterworksReportForm(string dateFrom, string dateTo)
        {
            /*
            ( 1 )@dateFrom:开始时间
            ( 2 )@dateTo:结束时间
            */
            List<SecondWaterworksDailyForm> secondWaterworksDailyFormList = new List<SecondWaterworksDailyForm>();
            // The range includes both ends. Ordering by Time places all records that share a Time
            // next to each other, which the row grouping below depends on. Records with equal Time
            // have no set order among themselves. So when one ParamName appears twice under one
            // Time, which of the two values ends up in the day row is not fixed.
            var sql = "select * from CIV_REPORTFORM_DATA where Time>=@dateFrom and Time<=@dateTo and FormType='水厂日检表' and StationName='二水厂' order by Time";
            // One connection and one command serve both queries. The using block closes the
            // connection when it ends, including when an exception leaves the method.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                // The connection is opened once here, and both readers below run on it one after
                // the other.
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = sql;
                    // The bounds are passed as string parameters rather than written into the SQL
                    // text. A null bound becomes an empty string, not DBNull.
                    command.Parameters.AddWithValue("@dateFrom", dateFrom ?? string.Empty);
                    command.Parameters.AddWithValue("@dateTo", dateTo ?? string.Empty);
                    // The limit row is created before the data query but filled only by the
                    // threshold query further down. It is appended to the list last, after the
                    // average row.
                    SecondWaterworksDailyForm secondWaterworksDailyFormLimit = new SecondWaterworksDailyForm();
                    secondWaterworksDailyFormLimit.No = "限值";
                    using (SqlDataReader datareader = command.ExecuteReader())
                    {
                        // The starting value of dateTimeTemp is never compared with anything. The
                        // number == 0 test makes the first record open a row whatever its Time.
                        DateTime dateTimeTemp = DateTime.Now;
                        int number = 0; //需要编号为几的数据
                        SecondWaterworksDailyForm secondWaterworksDailyForm = new SecondWaterworksDailyForm();
                        // Sums and counts are kept per ParamName over the whole range, not per
                        // day. Every ParamName whose Value is numeric is counted, including names
                        // the switch below ignores.
                        Dictionary<string, double> dictSum = new Dictionary<string, double>(); //每个指标的总和
                        Dictionary<string, int> dictCount = new Dictionary<string, int>(); //每个指标的的个数
                        // The average row is created before the loop, but its fields are filled
                        // only after the loop, from dictSum and dictCount.
                        SecondWaterworksDailyForm secondWaterworksDailyFormTemp = new SecondWaterworksDailyForm();
                        secondWaterworksDailyFormTemp.No = "平均值";
                        // Each record holds one parameter reading for one Time, so a day row is
                        // built from several consecutive records. With no records in range the
                        // loop body never runs and number stays 0. The result is then padding rows
                        // for the whole month, an average row with every field empty, and the
                        // limit row.
                        while (datareader.Read())
                        {
                            double value = double.MaxValue;
                            DateTime dateTimeNow = Convert.ToDateTime(datareader["Time"]);
                            // A new day row opens whenever Time differs from the previous record's
                            // Time. The comparison uses the full DateTime. Two records on the same
                            // calendar day with different times of day therefore produce two rows
                            // with the same Time text and consecutive numbers.
                            if (number == 0 || DateTime.Compare(dateTimeTemp, dateTimeNow) != 0)
                            {
                                dateTimeTemp = dateTimeNow;
                                secondWaterworksDailyForm = new SecondWaterworksDailyForm();
                                // Only the date part is kept in the row's Time text.
                                secondWaterworksDailyForm.Time = dateTimeTemp.ToString("yyyy-MM-dd");
                                secondWaterworksDailyFormList.Add(secondWaterworksDailyForm);
                                // The row is added to the list before its fields are set, so later
                                // assignments through secondWaterworksDailyForm still reach the
                                // listed row. No is the running row count; for example, the third
                                // distinct Time gets "3".
                                secondWaterworksDailyForm.No = (++number).ToString();
                            }
                            // Only Values that parse as double, using the current culture's number
                            // format, enter the averages. A non-numeric Value is still copied as
                            // text into the day row by the switch below.
                            if (double.TryParse(datareader["Value"].ToString(), out value))
                            {
                                // dictSum and dictCount always gain the same key together. The
                                // dictCount lookups therefore never miss a key that dictSum holds.
                                if (dictSum.ContainsKey(datareader["ParamName"].ToString()))
                                {
                                    dictSum[datareader["ParamName"].ToString()] += value;
                                    dictCount[datareader["ParamName"].ToString()]++;
                                }
                                else
                                {
                                    dictSum.Add(datareader["ParamName"].ToString(), value);
                                    // The indexer assignment adds the key with a count of 1. For
                                    // example, readings of 3 and 4 for one parameter leave a sum
                                    // of 7 and a count of 2, giving an average of 3.50.
                                    dictCount[datareader["ParamName"].ToString()]=1 ;
                                }
                            }
                            // Each known ParamName copies its raw Value text onto the matching
                            // field of the current day row. If the same parameter appears twice
                            // under one Time, the later record overwrites the earlier one in the
                            // row, while both still count toward the average.
                            switch (datareader["ParamName"].ToString())
                            {
                                case "色度_源水":
                                    secondWaterworksDailyForm.色度_源水 = datareader["Value"].ToString();
                                    break;
                                case "色度_出厂水":
                                    secondWaterworksDailyForm.色度_出厂水 = datareader["Value"].ToString();
                                    break;
                                case "浑浊度_源水":
                                    secondWaterworksDailyForm.浑浊度_源水 = datareader["Value"].ToString();
                                    break;
                                case "浑浊度_出厂水":
                                    secondWaterworksDailyForm.浑浊度_出厂水 = datareader["Value"].ToString();
                                    break;
                                case "臭和味_源水":
                                    secondWaterworksDailyForm.臭和味_源水 = datareader["Value"].ToString();
                                    break;
                                case "臭和味_出厂水":
                                    secondWaterworksDailyForm.臭和味_出厂水 = datareader["Value"].ToString();
                                    break;
                                case "肉眼可见物_源水":
                                    secondWaterworksDailyForm.肉眼可见物_源水 = datareader["Value"].ToString();
                                    break;
                                case "肉眼可见物_出厂水":
                                    secondWaterworksDailyForm.肉眼可见物_出厂水 = datareader["Value"].ToString();
                                    break;
                                case "氨氮_源水":
                                    secondWaterworksDailyForm.氨氮_源水 = datareader["Value"].ToString();
                                    break;
                                case "耗氧量_源水":
                                    secondWaterworksDailyForm.耗氧量_源水 = datareader["Value"].ToString();
                                    break;
                                case "耗氧量_出厂水":
                                    secondWaterworksDailyForm.耗氧量_出厂水 = datareader["Value"].ToString();
                                    break;
                                case "二氧化氯_出厂水":
                                    secondWaterworksDailyForm.二氧化氯_出厂水 = datareader["Value"].ToString();
                                    break;
                                case "细菌总数_源水":
                                    secondWaterworksDailyForm.细菌总数_源水 = datareader["Value"].ToString();
                                    break;
                                case "细菌总数_出厂水":
                                    secondWaterworksDailyForm.细菌总数_出厂水 = datareader["Value"].ToString();
                                    break;
                                case "总大肠菌群_源水":
                                    secondWaterworksDailyForm.总大肠菌群_源水 = datareader["Value"].ToString();
                                    break;
                                case "总大肠菌群_出厂水":
                                    secondWaterworksDailyForm.总大肠菌群_出厂水 = datareader["Value"].ToString();
                                    break;
                                case "耐热菌群_源水":
                                    secondWaterworksDailyForm.耐热菌群_源水 = datareader["Value"].ToString();
                                    break;
                                case "耐热菌群_出厂水":
                                    secondWaterworksDailyForm.耐热菌群_出厂水 = datareader["Value"].ToString();
                                    break;
                                // An unknown parameter name leaves the row unchanged, but its
                                // value has already been added to the sums above when numeric.
                                default:
                                    break;
                            }
                        }
                        // Padding depends only on dateTo's month and year, whatever month dateFrom
                        // falls in.
                        DateTime dateTime = Convert.ToDateTime(dateTo);
                        // day is the length of dateTo's month, for example 30 for a 30-day month.
                        int day = validMonth(dateTime.Month, dateTime.Year);
                        if (number < day)
                        {
                            // Blank rows continue from the number of day rows read. With 12 rows
                            // read and a 30-day month, rows for days 13 to 30 are appended. These
                            // day numbers follow the row count, not the dates actually present, so
                            // gaps in the data shift them. When number already equals or exceeds
                            // day, nothing is added.
                            for (int i = number; i < day; i++)
                            {
                                // Each blank row is built from dateTo's year and month and the day
                                // i + 1.
                                secondWaterworksDailyFormList.Add(new SecondWaterworksDailyForm(dateTime.Year, dateTime.Month,i+1));
                            }
                        }
                        // Each field gets the mean of its numeric readings over the whole range
                        // with two decimals, or an empty string when the parameter had no numeric
                        // reading. The ContainsKey test keeps the dictionary lookup from failing
                        // on a missing key, and since every stored count is at least 1 the
                        // division is never by zero.
                        secondWaterworksDailyFormTemp.色度_源水 = dictSum.ContainsKey("色度_源水") ? (dictSum["色度_源水"] / dictCount["色度_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.色度_出厂水 = dictSum.ContainsKey("色度_出厂水") ? (dictSum["色度_出厂水"] / dictCount["色度_出厂水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.浑浊度_源水 = dictSum.ContainsKey("浑浊度_源水") ? (dictSum["浑浊度_源水"] / dictCount["浑浊度_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.浑浊度_出厂水 = dictSum.ContainsKey("浑浊度_出厂水") ? (dictSum["浑浊度_出厂水"] / dictCount["浑浊度_出厂水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.臭和味_源水 = dictSum.ContainsKey("臭和味_源水") ? (dictSum["臭和味_源水"] / dictCount["臭和味_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.臭和味_出厂水 = dictSum.ContainsKey("臭和味_出厂水") ? (dictSum["臭和味_出厂水"] / dictCount["臭和味_出厂水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.肉眼可见物_源水 = dictSum.ContainsKey("肉眼可见物_源水") ? (dictSum["肉眼可见物_源水"] / dictCount["肉眼可见物_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.肉眼可见物_出厂水 = dictSum.ContainsKey("肉眼可见物_出厂水") ? (dictSum["肉眼可见物_出厂水"] / dictCount["肉眼可见物_出厂水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.氨氮_源水 = dictSum.ContainsKey("氨氮_源水") ? (dictSum["氨氮_源水"] / dictCount["氨氮_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.耗氧量_源水 = dictSum.ContainsKey("耗氧量_源水") ? (dictSum["耗氧量_源水"] / dictCount["耗氧量_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.耗氧量_出厂水 = dictSum.ContainsKey("耗氧量_出厂水") ? (dictSum["耗氧量_出厂水"] / dictCount["耗氧量_出厂水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.二氧化氯_出厂水 = dictSum.ContainsKey("二氧化氯_出厂水") ? (dictSum["二氧化氯_出厂水"] / dictCount["二氧化氯_出厂水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.细菌总数_源水 = dictSum.ContainsKey("细菌总数_源水") ? (dictSum["细菌总数_源水"] / dictCount["细菌总数_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.细菌总数_出厂水 = dictSum.ContainsKey("细菌总数_出厂水") ? (dictSum["细菌总数_出厂水"] / dictCount["细菌总数_出厂水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.总大肠菌群_源水 = dictSum.ContainsKey("总大肠菌群_源水") ? (dictSum["总大肠菌群_源水"] / dictCount["总大肠菌群_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.总大肠菌群_出厂水 = dictSum.ContainsKey("总大肠菌群_出厂水") ? (dictSum["总大肠菌群_出厂水"] / dictCount["总大肠菌群_出厂水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.耐热菌群_源水 = dictSum.ContainsKey("耐热菌群_源水") ? (dictSum["耐热菌群_源水"] / dictCount["耐热菌群_源水"]).ToString("0.00") : "";
                        secondWaterworksDailyFormTemp.耐热菌群_出厂水 = dictSum.ContainsKey("耐热菌群_出厂水") ? (dictSum["耐热菌群_出厂水"] / dictCount["耐热菌群_出厂水"]).ToString("0.00") : "";
                        // The average row follows all day and padding rows, so its index depends
                        // on how many rows came before it.
                        secondWaterworksDailyFormList.Add(secondWaterworksDailyFormTemp);
                        // The reader is closed here and again disposed by its using block. Either
                        // way it is closed before the threshold query below runs on the same
                        // connection, which matters when a connection allows only one open reader
                        // at a time.
                        datareader.Close();
                        datareader.Dispose();
                    }
                    // The second query reuses the same command. The date parameters stay attached,
                    // but the new text does not refer to them. All threshold records for this
                    // station are read, with no date filter.
                    sql = "select * from  CIV_REPORTFORM_INIT where FormType='水厂日检表' and StationName='二水厂'";
                    command.CommandText = sql;
                    // A new reader is opened on the reused command, after the data reader above
                    // has been closed.
                    using (SqlDataReader datareader = command.ExecuteReader())
                    {
                        while(datareader.Read())
                        {
                            // ThresholdValue is copied as text into the limit row. If a ParamName
                            // repeats, the last record read wins, and unknown names are ignored.
                            switch (datareader["ParamName"].ToString())
                            {
                                case "色度_源水":
                                    secondWaterworksDailyFormLimit.色度_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "色度_出厂水":
                                    secondWaterworksDailyFormLimit.色度_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "浑浊度_源水":
                                    secondWaterworksDailyFormLimit.浑浊度_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "浑浊度_出厂水":
                                    secondWaterworksDailyFormLimit.浑浊度_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "臭和味_源水":
                                    secondWaterworksDailyFormLimit.臭和味_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "臭和味_出厂水":
                                    secondWaterworksDailyFormLimit.臭和味_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "肉眼可见物_源水":
                                    secondWaterworksDailyFormLimit.肉眼可见物_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "肉眼可见物_出厂水":
                                    secondWaterworksDailyFormLimit.肉眼可见物_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "氨氮_源水":
                                    secondWaterworksDailyFormLimit.氨氮_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "耗氧量_源水":
                                    secondWaterworksDailyFormLimit.耗氧量_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "耗氧量_出厂水":
                                    secondWaterworksDailyFormLimit.耗氧量_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "二氧化氯_出厂水":
                                    secondWaterworksDailyFormLimit.二氧化氯_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "细菌总数_源水":
                                    secondWaterworksDailyFormLimit.细菌总数_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "细菌总数_出厂水":
                                    secondWaterworksDailyFormLimit.细菌总数_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "总大肠菌群_源水":
                                    secondWaterworksDailyFormLimit.总大肠菌群_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "总大肠菌群_出厂水":
                                    secondWaterworksDailyFormLimit.总大肠菌群_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "耐热菌群_源水":
                                    secondWaterworksDailyFormLimit.耐热菌群_源水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "耐热菌群_出厂水":
                                    secondWaterworksDailyFormLimit.耐热菌群_出厂水 = datareader["ThresholdValue"].ToString();
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The limit row is appended after the loop whether or not any threshold
                        // record was found, so it is always the last element. With no threshold
                        // records it carries only No.
                        secondWaterworksDailyFormList.Add(secondWaterworksDailyFormLimit);
                    }
                }
            }
            // The array keeps the list order: day rows, padding rows, average row, limit row.
            return secondWaterworksDailyFormList.ToArray();
        }
        #endregion

        #region 污水厂
        /// <summary>
        /// Builds the waste-water report the same way as the second-waterworks table, but returns a
        /// result object. The rows go into its List in the same order (day rows, padding, 平均值, 限值),
        /// and the remarks text goes into its 备注 field rather than into any row. If no remarks
        /// record falls in the range, 备注 keeps whatever value the result object starts with.
        /// </summary>
        public WasteWaterworksDailyFormResult GetWasteWaterworksReportForm(string dateFrom, string dateTo)
        {
            /*
            ( 1 )@dateFrom:开始时间
            ( 2 )@dateTo:结束时间
            */
            WasteWaterworksDailyFormResult wasteWaterworksDailyFormResult = new WasteWaterworksDailyFormResult();
            // Records are ordered by Time, then ID. Rows are grouped whenever Time changes between
            // consecutive records, so ordering by Time keeps one day's records together in a
            // single row.
            var sql = "select * from CIV_REPORTFORM_DATA where Time>=@dateFrom and Time<=@dateTo and FormType='水厂日检表' and StationName='污水厂' order by Time, ID";
            // One connection and one command serve both the data query and the threshold query
            // that follows it.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = sql;
                    // As in the other report, a null bound is sent as an empty string rather than
                    // DBNull.
                    command.Parameters.AddWithValue("@dateFrom", dateFrom ?? string.Empty);
                    command.Parameters.AddWithValue("@dateTo", dateTo ?? string.Empty);
                    // The limit row is filled only by the threshold query below and is added to
                    // the List last.
                    WasteWaterworksDailyForm wasteWaterworksDailyFormLimit = new WasteWaterworksDailyForm();
                    wasteWaterworksDailyFormLimit.No = "限值";
                    using (SqlDataReader datareader = command.ExecuteReader())
                    {
                        // As above, dateTimeTemp starts as a placeholder. The number == 0 test
                        // overrides it for the first record that is not a remark.
                        DateTime dateTimeTemp = DateTime.Now;
                        int number = 0; //需要编号为几的数据
                        WasteWaterworksDailyForm wasteWaterworksDailyForm = new WasteWaterworksDailyForm();
                        Dictionary<string, double> dictSum = new Dictionary<string, double>(); //每个指标的总和
                        Dictionary<string, int> dictCount = new Dictionary<string, int>(); //每个指标的的个数
                        WasteWaterworksDailyForm wasteWaterworksDailyFormTemp = new WasteWaterworksDailyForm();
                        wasteWaterworksDailyFormTemp.No = "平均值";
                        // Each record is one parameter reading. With no records, number stays 0
                        // and the List ends up as a full month of padding rows, an average row
                        // with empty fields, and the limit row.
                        while (datareader.Read())
                        {
                            // A remarks record is handled before any date grouping, so it never
                            // opens a day row or enters the averages. If several remarks fall in
                            // the range, the last one read (by Time, then ID) is kept.
                            if (datareader["ParamName"].ToString() == "备注")
                            {
                                wasteWaterworksDailyFormResult.备注 = datareader["Value"].ToString();
                                continue;
                            }
                            double value = double.MaxValue;
                            DateTime dateTimeNow = Convert.ToDateTime(datareader["Time"]);
                            // Grouping is by exact Time. Because the query orders by Time then ID,
                            // records that share a Time arrive in ID order. So when one parameter
                            // repeats under a Time, the record with the higher ID is the one left
                            // in the day row.
                            if (number == 0 || DateTime.Compare(dateTimeTemp, dateTimeNow) != 0)
                            {
                                dateTimeTemp = dateTimeNow;
                                wasteWaterworksDailyForm = new WasteWaterworksDailyForm();
                                wasteWaterworksDailyForm.Time = dateTimeTemp.ToString("yyyy-MM-dd");
                                // This relies on the result object's List being non-null from
                                // construction; this method never creates it.
                                wasteWaterworksDailyFormResult.List.Add(wasteWaterworksDailyForm);
                                wasteWaterworksDailyForm.No = (++number).ToString();
                            }
                            // Numeric values feed the range-wide averages. Here that includes 取样时间
                            // whenever its Value parses as a number.
                            if (double.TryParse(datareader["Value"].ToString(), out value))
                            {
                                if (dictSum.ContainsKey(datareader["ParamName"].ToString()))
                                {
                                    dictSum[datareader["ParamName"].ToString()] += value;
                                    dictCount[datareader["ParamName"].ToString()]++;
                                }
                                else
                                {
                                    dictSum.Add(datareader["ParamName"].ToString(), value);
                                    // The indexer assignment starts the count at 1, in step with
                                    // the new dictSum key.
                                    dictCount[datareader["ParamName"].ToString()] = 1;
                                }
                            }
                            // Known names copy their raw Value text into the current day row. A
                            // name missing from this switch is dropped from the row but may still
                            // be in the sums.
                            switch (datareader["ParamName"].ToString())
                            {
                                case "BOD5_进水":
                                    wasteWaterworksDailyForm.BOD5_进水 = datareader["Value"].ToString();
                                    break;
                                case "BOD5_出水":
                                    wasteWaterworksDailyForm.BOD5_出水 = datareader["Value"].ToString();
                                    break;
                                case "CODcr_进水":
                                    wasteWaterworksDailyForm.CODcr_进水 = datareader["Value"].ToString();
                                    break;
                                case "CODcr_出水_自检":
                                    wasteWaterworksDailyForm.CODcr_出水_自检 = datareader["Value"].ToString();
                                    break;
                                case "CODcr_出水_在线":
                                    wasteWaterworksDailyForm.CODcr_出水_在线 = datareader["Value"].ToString();
                                    break;
                                case "氨氮_进水":
                                    wasteWaterworksDailyForm.氨氮_进水 = datareader["Value"].ToString();
                                    break;
                                case "氨氮_出水_自检":
                                    wasteWaterworksDailyForm.氨氮_出水_自检 = datareader["Value"].ToString();
                                    break;
                                case "氨氮_出水_在线":
                                    wasteWaterworksDailyForm.氨氮_出水_在线 = datareader["Value"].ToString();
                                    break;
                                case "SS_进水":
                                    wasteWaterworksDailyForm.SS_进水 = datareader["Value"].ToString();
                                    break;
                                case "SS_出水":
                                    wasteWaterworksDailyForm.SS_出水 = datareader["Value"].ToString();
                                    break;
                                case "总磷_进水":
                                    wasteWaterworksDailyForm.总磷_进水 = datareader["Value"].ToString();
                                    break;
                                case "总磷_出水":
                                    wasteWaterworksDailyForm.总磷_出水 = datareader["Value"].ToString();
                                    break;
                                case "硫化物_进水":
                                    wasteWaterworksDailyForm.硫化物_进水 = datareader["Value"].ToString();
                                    break;
                                case "硫化物_出水":
                                    wasteWaterworksDailyForm.硫化物_出水 = datareader["Value"].ToString();
                                    break;
                                case "总氮_进水":
                                    wasteWaterworksDailyForm.总氮_进水 = datareader["Value"].ToString();
                                    break;
                                case "总氮_出水":
                                    wasteWaterworksDailyForm.总氮_出水 = datareader["Value"].ToString();
                                    break;
                                case "污泥沉降比_一期_1":
                                    wasteWaterworksDailyForm.污泥沉降比_一期_1 = datareader["Value"].ToString();
                                    break;
                                case "污泥沉降比_一期_2":
                                    wasteWaterworksDailyForm.污泥沉降比_一期_2 = datareader["Value"].ToString();
                                    break;
                                case "污泥沉降比_二期":
                                    wasteWaterworksDailyForm.污泥沉降比_二期 = datareader["Value"].ToString();
                                    break;
                                case "MLSS_一期_1":
                                    wasteWaterworksDailyForm.MLSS_一期_1 = datareader["Value"].ToString();
                                    break;
                                case "MLSS_一期_2":
                                    wasteWaterworksDailyForm.MLSS_一期_2 = datareader["Value"].ToString();
                                    break;
                                case "MLSS_二期":
                                    wasteWaterworksDailyForm.MLSS_二期 = datareader["Value"].ToString();
                                    break;
                                case "SVI_一期_1":
                                    wasteWaterworksDailyForm.SVI_一期_1 = datareader["Value"].ToString();
                                    break;
                                case "SVI_一期_2":
                                    wasteWaterworksDailyForm.SVI_一期_2 = datareader["Value"].ToString();
                                    break;
                                case "SVI_二期":
                                    wasteWaterworksDailyForm.SVI_二期 = datareader["Value"].ToString();
                                    break;
                                case "MLVSS_一期_1":
                                    wasteWaterworksDailyForm.MLVSS_一期_1 = datareader["Value"].ToString();
                                    break;
                                case "MLVSS_一期_2":
                                    wasteWaterworksDailyForm.MLVSS_一期_2 = datareader["Value"].ToString();
                                    break;
                                case "MLVSS_二期":
                                    wasteWaterworksDailyForm.MLVSS_二期 = datareader["Value"].ToString();
                                    break;
                                case "含水率":
                                    wasteWaterworksDailyForm.含水率 = datareader["Value"].ToString();
                                    break;
                                // 取样时间 is handled like the measurements: its text goes into the
                                // day row and, if numeric, into the average row below.
                                case "取样时间":
                                    wasteWaterworksDailyForm.取样时间 = datareader["Value"].ToString();
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Padding again uses only dateTo's month and year, and a dateTo that does
                        // not parse makes this call throw.
                        DateTime dateTime = Convert.ToDateTime(dateTo);
                        int day = validMonth(dateTime.Month, dateTime.Year);
                        if (number < day)
                        {
                            // For example, with 20 day rows read and a 31-day month, blank rows
                            // for days 21 to 31 are added. If number already reaches day, the loop
                            // adds nothing.
                            for (int i = number; i < day; i++)
                            {
                                wasteWaterworksDailyFormResult.List.Add(new WasteWaterworksDailyForm(dateTime.Year, dateTime.Month, i + 1));
                            }
                        }
                        // Each average is the sum divided by the count, shown with two decimals,
                        // or an empty string when the parameter had no numeric reading in the
                        // range.
                        wasteWaterworksDailyFormTemp.BOD5_进水 = dictSum.ContainsKey("BOD5_进水") ? (dictSum["BOD5_进水"] / dictCount["BOD5_进水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.BOD5_出水 = dictSum.ContainsKey("BOD5_出水") ? (dictSum["BOD5_出水"] / dictCount["BOD5_出水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.CODcr_进水 = dictSum.ContainsKey("CODcr_进水") ? (dictSum["CODcr_进水"] / dictCount["CODcr_进水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.CODcr_出水_自检 = dictSum.ContainsKey("CODcr_出水_自检") ? (dictSum["CODcr_出水_自检"] / dictCount["CODcr_出水_自检"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.CODcr_出水_在线 = dictSum.ContainsKey("CODcr_出水_在线") ? (dictSum["CODcr_出水_在线"] / dictCount["CODcr_出水_在线"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.氨氮_进水 = dictSum.ContainsKey("氨氮_进水") ? (dictSum["氨氮_进水"] / dictCount["氨氮_进水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.氨氮_出水_自检 = dictSum.ContainsKey("氨氮_出水_自检") ? (dictSum["氨氮_出水_自检"] / dictCount["氨氮_出水_自检"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.氨氮_出水_在线 = dictSum.ContainsKey("氨氮_出水_在线") ? (dictSum["氨氮_出水_在线"] / dictCount["氨氮_出水_在线"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.SS_进水 = dictSum.ContainsKey("SS_进水") ? (dictSum["SS_进水"] / dictCount["SS_进水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.SS_出水 = dictSum.ContainsKey("SS_出水") ? (dictSum["SS_出水"] / dictCount["SS_出水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.总磷_进水 = dictSum.ContainsKey("总磷_进水") ? (dictSum["总磷_进水"] / dictCount["总磷_进水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.总磷_出水 = dictSum.ContainsKey("总磷_出水") ? (dictSum["总磷_出水"] / dictCount["总磷_出水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.硫化物_进水 = dictSum.ContainsKey("硫化物_进水") ? (dictSum["硫化物_进水"] / dictCount["硫化物_进水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.硫化物_出水 = dictSum.ContainsKey("硫化物_出水") ? (dictSum["硫化物_出水"] / dictCount["硫化物_出水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.总氮_进水 = dictSum.ContainsKey("总氮_进水") ? (dictSum["总氮_进水"] / dictCount["总氮_进水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.总氮_出水 = dictSum.ContainsKey("总氮_出水") ? (dictSum["总氮_出水"] / dictCount["总氮_出水"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.污泥沉降比_一期_1 = dictSum.ContainsKey("污泥沉降比_一期_1") ? (dictSum["污泥沉降比_一期_1"] / dictCount["污泥沉降比_一期_1"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.污泥沉降比_一期_2 = dictSum.ContainsKey("污泥沉降比_一期_2") ? (dictSum["污泥沉降比_一期_2"] / dictCount["污泥沉降比_一期_2"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.污泥沉降比_二期 = dictSum.ContainsKey("污泥沉降比_二期") ? (dictSum["污泥沉降比_二期"] / dictCount["污泥沉降比_二期"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.MLSS_一期_1 = dictSum.ContainsKey("MLSS_一期_1") ? (dictSum["MLSS_一期_1"] / dictCount["MLSS_一期_1"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.MLSS_一期_2 = dictSum.ContainsKey("MLSS_一期_2") ? (dictSum["MLSS_一期_2"] / dictCount["MLSS_一期_2"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.MLSS_二期 = dictSum.ContainsKey("MLSS_二期") ? (dictSum["MLSS_二期"] / dictCount["MLSS_二期"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.SVI_一期_1 = dictSum.ContainsKey("SVI_一期_1") ? (dictSum["SVI_一期_1"] / dictCount["SVI_一期_1"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.SVI_一期_2 = dictSum.ContainsKey("SVI_一期_2") ? (dictSum["SVI_一期_2"] / dictCount["SVI_一期_2"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.SVI_二期 = dictSum.ContainsKey("SVI_二期") ? (dictSum["SVI_二期"] / dictCount["SVI_二期"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.MLVSS_一期_1 = dictSum.ContainsKey("MLVSS_一期_1") ? (dictSum["MLVSS_一期_1"] / dictCount["MLVSS_一期_1"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.MLVSS_一期_2 = dictSum.ContainsKey("MLVSS_一期_2") ? (dictSum["MLVSS_一期_2"] / dictCount["MLVSS_一期_2"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.MLVSS_二期 = dictSum.ContainsKey("MLVSS_二期") ? (dictSum["MLVSS_二期"] / dictCount["MLVSS_二期"]).ToString("0.00") : "";
                        wasteWaterworksDailyFormTemp.含水率 = dictSum.ContainsKey("含水率") ? (dictSum["含水率"] / dictCount["含水率"]).ToString("0.00") : "";
                        // 取样时间 also gets an averaged value, computed the same way as the
                        // measurement fields.
                        wasteWaterworksDailyFormTemp.取样时间 = dictSum.ContainsKey("取样时间") ? (dictSum["取样时间"] / dictCount["取样时间"]).ToString("0.00") : "";
                        // The average row comes after every day row and padding row.
                        wasteWaterworksDailyFormResult.List.Add(wasteWaterworksDailyFormTemp);
                        // The reader is closed before the threshold query runs on the same
                        // connection.
                        datareader.Close();
                        datareader.Dispose();
                    }
                    // The threshold query has no date filter and reads every threshold record for
                    // this station. A 备注 record here would fall to the default branch and be
                    // ignored.
                    sql = "select * from  CIV_REPORTFORM_INIT where FormType='水厂日检表' and StationName='污水厂'";
                    command.CommandText = sql;
                    using (SqlDataReader datareader = command.ExecuteReader())
                    {
                        while (datareader.Read())
                        {
                            // ThresholdValue text goes onto the matching limit field, and a
                            // repeated ParamName leaves the last one read.
                            switch (datareader["ParamName"].ToString())
                            {
                                case "BOD5_进水":
                                    wasteWaterworksDailyFormLimit.BOD5_进水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "BOD5_出水":
                                    wasteWaterworksDailyFormLimit.BOD5_出水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "CODcr_进水":
                                    wasteWaterworksDailyFormLimit.CODcr_进水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "CODcr_出水_自检":
                                    wasteWaterworksDailyFormLimit.CODcr_出水_自检 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "CODcr_出水_在线":
                                    wasteWaterworksDailyFormLimit.CODcr_出水_在线 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "氨氮_进水":
                                    wasteWaterworksDailyFormLimit.氨氮_进水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "氨氮_出水_自检":
                                    wasteWaterworksDailyFormLimit.氨氮_出水_自检 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "氨氮_出水_在线":
                                    wasteWaterworksDailyFormLimit.氨氮_出水_在线 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "SS_进水":
                                    wasteWaterworksDailyFormLimit.SS_进水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "SS_出水":
                                    wasteWaterworksDailyFormLimit.SS_出水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "总磷_进水":
                                    wasteWaterworksDailyFormLimit.总磷_进水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "总磷_出水":
                                    wasteWaterworksDailyFormLimit.总磷_出水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "硫化物_进水":
                                    wasteWaterworksDailyFormLimit.硫化物_进水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "硫化物_出水":
                                    wasteWaterworksDailyFormLimit.硫化物_出水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "总氮_进水":
                                    wasteWaterworksDailyFormLimit.总氮_进水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "总氮_出水":
                                    wasteWaterworksDailyFormLimit.总氮_出水 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "污泥沉降比_一期_1":
                                    wasteWaterworksDailyFormLimit.污泥沉降比_一期_1 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "污泥沉降比_一期_2":
                                    wasteWaterworksDailyFormLimit.污泥沉降比_一期_2 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "污泥沉降比_二期":
                                    wasteWaterworksDailyFormLimit.污泥沉降比_二期 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "MLSS_一期_1":
                                    wasteWaterworksDailyFormLimit.MLSS_一期_1 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "MLSS_一期_2":
                                    wasteWaterworksDailyFormLimit.MLSS_一期_2 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "MLSS_二期":
                                    wasteWaterworksDailyFormLimit.MLSS_二期 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "SVI_一期_1":
                                    wasteWaterworksDailyFormLimit.SVI_一期_1 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "SVI_一期_2":
                                    wasteWaterworksDailyFormLimit.SVI_一期_2 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "SVI_二期":
                                    wasteWaterworksDailyFormLimit.SVI_二期 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "MLVSS_一期_1":
                                    wasteWaterworksDailyFormLimit.MLVSS_一期_1 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "MLVSS_一期_2":
                                    wasteWaterworksDailyFormLimit.MLVSS_一期_2 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "MLVSS_二期":
                                    wasteWaterworksDailyFormLimit.MLVSS_二期 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "含水率":
                                    wasteWaterworksDailyFormLimit.含水率 = datareader["ThresholdValue"].ToString();
                                    break;
                                case "取样时间":
                                    wasteWaterworksDailyFormLimit.取样时间 = datareader["ThresholdValue"].ToString();
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The limit row is always the last entry in List, even when no threshold
                        // record exists.
                        wasteWaterworksDailyFormResult.List.Add(wasteWaterworksDailyFormLimit);
                    }
                }
            }
            // Both the rows and the remarks text travel in this one result object.
            return wasteWaterworksDailyFormResult;
        }
        #endregion
        /// <summary>
        /// Returns the number of days in the given month of the given year. Months 4, 6, 9 and 11
        /// fall through to the default and give 30. So does any value outside 1 to 12, such as 0 or
        /// 13, which means a bad month never raises an error.
        /// </summary>
        public int validMonth(int month, int year)
        {
            switch(month)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    return 31;
                case 2:
                    // February has 29 days when the year is divisible by 4 but not by 100, or is
                    // divisible by 400. A year divisible by 100 but not by 400 gives 28.
                    return ((year%4==0&&year%100!=0)||year % 400 == 0) ? 29 : 28;
                // Every month not matched above, valid or not, returns 30.
                default:
                    return 30;
            }
        }
    }
}
