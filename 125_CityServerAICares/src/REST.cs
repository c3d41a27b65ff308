/*
 * Exposes a set of service operations that move sensor time series through external Python scripts
 * and back: cleaning, integrity checks, timestamp alignment, interpolation, outlier revision and
 * prediction. Each operation follows the same path. It writes series as "time,value" text or CSV
 * files under AppHome.ConfigCenter, runs python.exe on one of the scripts stored beside them,
 * waits for the script's standard output, then reads the files the script rewrote and deletes
 * them. Most operations take series in consecutive pairs, the first written as P and the second as
 * Q. Other operations build series from the SCADA database and the WaetherInfo and HolidayInfo
 * tables, store daily weather pulled from a remote HTTP service, or load preset series from an
 * .xls workbook.
 */
using System;
using System.Collections.Generic;
using CityServer.Lawer;
using CityServer.AICares.SupportClass;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data.OleDb;
using System.Data;
using System.IO;
using System.Diagnostics;
using NPOI.HSSF.UserModel;
using System.Net;
using System.Text.RegularExpressions;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CityServer.AICares
{
    /// <summary>
    /// Implements IREST. It holds no instance fields, so every call builds its own lists and
    /// temporary files and shares nothing with other calls except the files on disk and the
    /// database.
    /// </summary>
    public class REST : IREST
    {
        #region 数据预测
        /// <summary>
        /// RESTful接口：数据预测
        /// </summary>
        public Results<AISensorValue> DataPredict(AISensors sensors)
        {
            // The public wrappers never assign statusCode, so say.statusCode is always empty here;
            // callers have to rely on say.errMsg being empty to detect success.
            string statusCode = "";
            string errMsg = "";
            string infoMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> listSensorValue = new List<AISensorValue>();
            //本待处理list来自外部传感器预处理数据
            List<AISensorValue> list = sensors.sensors;
            // Prediction replaces each series' items in place, so the list returned is the same
            // list object that arrived in the request body.
            listSensorValue = _DataPredict(list, out errMsg, out infoMsg);
            returnObj.getMe = listSensorValue;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            returnObj.say.info = infoMsg;
            return returnObj;
        }
        /// <summary>
        /// RESTful接口：根据传入的传感器数据ID预测一段时间内的数据
        /// </summary>
        public Results<AISensorValue> DataPredictBySensorID(string sensorID, string from, string to)
        {
            string statusCode = "";
            string errMsg = "";
            string infoMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> result = new List<AISensorValue>();
            List<AISensorValue> dataFromSCADA = new List<AISensorValue>();
            List<AISensorValue> list = new List<AISensorValue>();
            // Runs a four-stage pipeline: history from SensorHistory, curve interpolation, weather
            // and calendar features, then prediction. Each later stage runs only while errMsg is
            // still empty and the previous stage produced data.
            dataFromSCADA = getAISensorValueByID(sensorID, from, to, out errMsg);
            if (string.IsNullOrEmpty(errMsg) && dataFromSCADA.Count > 0)
            {
                int count = 0;
                // With one series, _TimestampInterpolation takes its single-series branch and
                // passes the same file to the script twice. Its result items carry only PT and PV,
                // which is why the feature columns must be filled in again afterwards. The record
                // count it returns is not used here.
                list = _TimestampInterpolation("curve", dataFromSCADA, out errMsg, out count);
                if (string.IsNullOrEmpty(errMsg) && list.Count > 0)
                {
                    // Restores Season, IsHoliday, DW, Weather and Temperature on each interpolated
                    // item, because the interpolation step dropped them.
                    list = getFullSensorValue(list, from, to, out errMsg);
                }
            }
            // If any stage failed or returned nothing, prediction is skipped and the caller gets
            // an empty list with the first error message.
            if (string.IsNullOrEmpty(errMsg) && list.Count > 0)
            {
                result = _DataPredict(list, out errMsg, out infoMsg);
            }
            returnObj.getMe = result;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            returnObj.say.info = infoMsg;
            return returnObj;
        }
        /// <summary>
        /// /内部调用：将清洗完之后的数据和气象数据对齐
        /// </summary>
        private List<AISensorValue> getFullSensorValue(List<AISensorValue> cleaned, string from, string to, out string errMsg)
        {
            // Returns the input list itself, with its items mutated, in every case, including when
            // the query fails.
            errMsg = "";
            List<string> temp = new List<string>();
            foreach (AISensorValue item in cleaned)
            {
                // Single quotes are doubled so a sensor ID cannot end the literal. An ID that
                // appears in several series is simply repeated in the IN list, which SQL treats as
                // one value.
                temp.Add("'" + EscapeSql(item.sensorID) + "'");
            }
            // Each weather row is labelled with the previous day: W_Date comes out as W_Date minus
            // one day. So a series day D takes the weather recorded for D+1. Weather codes take
            // the first LIKE that matches, in the order snow 5, rain 4, overcast 3, cloudy 2,
            // sunny 1, else 0. For example, a text containing both 雨 and 多云 gives 4. dw runs from
            // 1 for 星期日 to 7 for 星期六. isHoliday is 1 for a weekend unless HolidayInfo lists that
            // date with 是否调休 = 1, and 1 for any other HolidayInfo date.
            string sql = string.Format(@"select 
                        b.SensorID,
                        CONVERT(date, DATEADD(DAY, -1, CONVERT(datetime, a.W_Date))) as W_Date,
                        case 
                            when MONTH(a.W_Date) in (1,2,3) then 1
		                    when MONTH(a.W_Date) in (4,5,6) then 2
		                    when MONTH(a.W_Date) in (7,8,9) then 3
		                    when MONTH(a.W_Date) in (10,11,12) then 1
                        end as season,
                        case
		                    when ((DATENAME(dw, CONVERT(datetime, a.W_Date)) in ('星期六', '星期日') 
			                      and CONVERT(date, a.W_Date) not in (SELECT H_Date FROM HolidayInfo where 是否调休 = 1))
			                    or (CONVERT(date, a.W_Date) in (SELECT H_Date FROM HolidayInfo where 是否调休 != 1 or 是否调休 is null))) 
		                    then 1
		                    else 0
                        end as isHoliday,
                        case DATENAME(dw, CONVERT(datetime, a.W_Date))
		                    when '星期日' then 1
		                    when '星期一' then 2
		                    when '星期二' then 3
		                    when '星期三' then 4
		                    when '星期四' then 5
		                    when '星期五' then 6
		                    when '星期六' then 7
                        end as dw,
                        case
		                    when a.Weather like '%雪%' then 5
		                    when a.Weather like '%雨%' then 4
		                    when a.Weather like '%阴%' then 3
		                    when a.Weather like '%多云%' then 2
		                    when a.Weather like '%晴%' then 1
		                    else 0
                        end as weather,
                        (a.Temp_highest + a.Temp_lowest) / 2 as temp
                    from WaetherInfo a
                    left join Sample b on a.CityID = b.CityID
                    where 1=1 and b.SensorID in ({0}) ", string.Join(",", temp));
            // The two bounds mirror the one-day shift in the select. W_Date greater than from, up
            // to to plus one day, yields labelled dates from "from" to "to" inclusive. For
            // example, from=2020-03-01 and to=2020-03-02 select W_Date 03-02 and 03-03, which are
            // labelled 03-01 and 03-02.
            string where = "";
            if (!string.IsNullOrEmpty(from))
            {
                where += string.Format("and a.W_Date > CONVERT(date, '{0}') ", EscapeSql(from));
            }
            if (!string.IsNullOrEmpty(to))
            {
                where += string.Format("and a.W_Date <= DATEADD(DAY, 1, CONVERT(datetime,  '{0}')) ", EscapeSql(to));
            }
            // With neither bound given, only the weather for the day after the latest
            // SensorHistory Date is fetched, so its label equals that latest date.
            if (string.IsNullOrEmpty(where))
            {
                where = "and a.W_Date = CONVERT(date, DATEADD(DAY, 1, (select distinct top 1 Date from SensorHistory order by Date desc))) ";
            }
            sql += where;
            // DataBaseHelper reports failure through errMsg. That message flows back to the
            // caller's errMsg because it is the same out parameter.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            // With no weather rows, the items keep whatever feature values they already had, which
            // after interpolation means none.
            if (!string.IsNullOrEmpty(errMsg) || dt.Rows.Count == 0)
            {
                return cleaned;
            }
            for (int i = 0; i < cleaned.Count; i++)
            {
                string id = cleaned[i].sensorID;
                // For every item there is a linear scan of all rows, so the cost is items times
                // rows. A day of 5-minute data over one week of weather is about 288 × 7
                // comparisons per series.
                foreach (AISensorItem item in cleaned[i].sensorValue)
                {
                    // Defaults to the first row, so an item whose date has no weather row still
                    // receives the features of the first row returned rather than staying blank.
                    DataRow dr = dt.Rows[0];
                    foreach (DataRow r in dt.Rows)
                    {
                        // Matches on sensor ID and on the date part of PT, which is the text
                        // before the first space. This relies on DBTool.ToDateString producing the
                        // same date text for W_Date as the date prefix of PT.
                        if (DBTool.ToString(r["SensorID"]) == id && DBTool.ToDateString(r["W_Date"]) == item.PT.Split(new char[]{' '})[0])
                        {
                            dr = r;
                            break;
                        }
                    }
                    item.Season = DBTool.ToString(dr["season"]);
                    item.IsHoliday = DBTool.ToString(dr["isHoliday"]);
                    item.DW = DBTool.ToString(dr["dw"]);
                    item.Weather = DBTool.ToString(dr["weather"]);
                    item.Temperature = DBTool.ToString(dr["temp"]);
                }
            }
            return cleaned;
        }
        /// <summary>
        /// 内部调用：根据传感器ID获得历史数据
        /// </summary>
        private List<AISensorValue> getAISensorValueByID(string sensorID, string from, string to, out string errMsg)
        {
            errMsg = "";
            List<AISensorValue> sensorValueList = new List<AISensorValue>();
            AISensorValue sensorValue = new AISensorValue();
            // dataFrequence is fixed at 5 here, and later interpolation of this single series
            // passes 5 to the script as its frequency.
            sensorValue.sensorID = sensorID;
            sensorValue.dataFrequence = 5;
            sensorValue.sensorValue = new List<AISensorItem>();
            // An empty ID returns an empty list, not a list holding one empty series, so the
            // caller's Count > 0 check fails and no prediction runs.
            if (string.IsNullOrEmpty(sensorID))
            {
                errMsg = "Error: 必须传入传感器编号";
                return sensorValueList;
            }
            // Joins every history row to the weather of its own calendar day, with no one-day
            // shift, and derives the same season, holiday, weekday, weather-code and
            // mean-temperature columns as getFullSensorValue. Rows without weather get NULL
            // weather text, which falls to code 0.
            string sql = string.Format(@"select a.PV ,a.PT,
                case 
                    when MONTH(a.PT) in (1,2,3) then 1
		            when MONTH(a.PT) in (4,5,6) then 2
		            when MONTH(a.PT) in (7,8,9) then 3
		            when MONTH(a.PT) in (10,11,12) then 1
                end as season,
                case
		            when ((DATENAME(dw, CONVERT(datetime, a.PT)) in ('星期六', '星期日') 
			              and CONVERT(date, a.PT) not in (SELECT H_Date FROM HolidayInfo where 是否调休 = 1))
			            or (CONVERT(date, a.PT) in (SELECT H_Date FROM HolidayInfo where 是否调休 != 1 or 是否调休 is null))) 
		            then 1
		            else 0
                end as isHoliday,
                case DATENAME(dw, CONVERT(datetime, a.PT))
		            when '星期日' then 1
		            when '星期一' then 2
		            when '星期二' then 3
		            when '星期三' then 4
		            when '星期四' then 5
		            when '星期五' then 6
		            when '星期六' then 7
                end as dw,
                case
		            when b.Weather like '%雪%' then 5
		            when b.Weather like '%雨%' then 4
		            when b.Weather like '%阴%' then 3
		            when b.Weather like '%多云%' then 2
		            when b.Weather like '%晴%' then 1
		            else 0
                end as weather,
                (b.Temp_highest + b.Temp_lowest) / 2 as temp
            FROM SensorHistory a 
            left join WaetherInfo b on CONVERT(date, a.PT) = b.W_Date
            where 1=1 and a.SensorID = '{0}' ", EscapeSql(sensorID));
            string where = "";
            // from is inclusive at its exact time. The upper bound is to plus one day, so passing
            // a bare date like 2020-03-02 includes rows up to 2020-03-03 00:00:00.
            if (!string.IsNullOrEmpty(from))
            {
                where += string.Format("and a.PT >= CONVERT(datetime, '{0}') ", EscapeSql(from));
            }
            if (!string.IsNullOrEmpty(to))
            {
                where += string.Format("and a.PT <= DATEADD(DAY,1,CONVERT(datetime, '{0}')) ", EscapeSql(to));
            }
            // With no bounds, the window is the latest SensorHistory Date through one day after
            // it.
            if (string.IsNullOrEmpty(where))
            {
                where = @"and a.PT >= CONVERT(datetime, (select distinct top 1 Date from SensorHistory order by Date desc)) 
                    and a.PT <= DATEADD(DAY, 1, CONVERT(datetime, (select distinct top 1 Date from SensorHistory order by Date desc))) ";
            }
            sql += where;
            // Ordering by PT keeps the series chronological, which the interpolation script
            // downstream receives line by line.
            sql += "order by a.PT";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            // On a query error, the list is returned empty even though a series object was built.
            // The error text is left in errMsg for the caller.
            if (!string.IsNullOrEmpty(errMsg))
            {
                return sensorValueList;
            }
            foreach (DataRow dr in dt.Rows)
            {
                AISensorItem item = new AISensorItem();
                // PT is normalised through DBTool.ToDateString. The same text form is later
                // compared against weather dates and returned by the prediction script.
                item.PT = DBTool.ToDateString(dr["PT"]);
                item.PV = DBTool.ToString(dr["PV"]);
                item.Season = DBTool.ToString(dr["season"]);
                item.IsHoliday = DBTool.ToString(dr["isHoliday"]);
                item.DW = DBTool.ToString(dr["dw"]);
                item.Weather = DBTool.ToString(dr["weather"]);
                item.Temperature = DBTool.ToString(dr["temp"]);
                sensorValue.sensorValue.Add(item);
            }
            // The result always holds at most one series, the one for the requested ID.
            sensorValueList.Add(sensorValue);
            return sensorValueList;
        }
        /// <summary>
        /// /内部调用：进行数据预测
        /// </summary>
        private List<AISensorValue> _DataPredict(List<AISensorValue> sensorValueList, out string errMsg, out string infoMsg)
        {
            errMsg = "";
            infoMsg = "";
            //将外界传入的json对象序列化为python可读入的csv文件
            //先按时间戳生成临时文件
            string configFolder=AppHome.ConfigCenter + "\\MeterCare\\Predict\\";
            for (int i = 0; i < sensorValueList.Count; i++)
            {
                // Milliseconds since 1970 taken from local time, since Ticks counts 100 ns units
                // (10,000 per millisecond). Example: a call made 1.5 s after another gets a stamp
                // larger by 1500. Two series processed within the same millisecond would share
                // file names.
                long ticks = DateTime.Now.Ticks;
                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long timeStamp = (ticks - dtStart.Ticks) / 10000;
                string fileP = configFolder + "DataPredict" + timeStamp.ToString() + ".csv";
                // The trained model path is passed to the script unchanged on every iteration;
                // only the input and result file names vary.
                string fileM = configFolder + "model_save6";
                string fileQ = configFolder + "PredictResult" + timeStamp.ToString() + ".csv";

                // FileInfo.Directory resolves the parent folder of fileP, so this creates Predict
                // on first use.
                FileInfo fileInfo = new FileInfo(fileP);
                if (!fileInfo.Directory.Exists)
                {
                    fileInfo.Directory.Create();
                }
                FileStream fs1 = new FileStream(fileP, FileMode.Create, FileAccess.Write);//创建写入文件 
                StreamWriter sw1 = new StreamWriter(fs1, Encoding.UTF8);
                List<AISensorItem> dataP = sensorValueList[i].sensorValue;
                // The script receives a header line and then one row per item in this fixed column
                // order. Empty features are written as empty fields, not skipped, so every item
                // produces a row.
                string titleHead = "Index,Time,Season,IsHoliday,DW,Weather,Temperature,Value";
                sw1.WriteLine(titleHead);
                for (int j = 0; j < dataP.Count; j++)
                {
                    string line = "";
                    // Index is 1-based. For example, the third item is written as "3,<PT>,...".
                    string Index = string.Format("{0}", j + 1);
                    line += Index + ",";
                    line += dataP[j].PT + ",";
                    line += dataP[j].Season + ",";
                    line += dataP[j].IsHoliday + ",";
                    line += dataP[j].DW + ",";
                    line += dataP[j].Weather + ",";
                    line += dataP[j].Temperature + ",";
                    line += dataP[j].PV;
                    sw1.WriteLine(line);
                }
                // The writer must be closed before python starts, so that the buffered rows are
                // flushed to disk.
                sw1.Close();
                fs1.Close();

                Process pr = new Process();
                pr.StartInfo.FileName = "python.exe";
                // Arguments are script path, input CSV, model path and output CSV, joined by
                // spaces without quoting. A ConfigCenter path containing spaces would therefore
                // split into several arguments.
                var a = @configFolder + "DataPredict.py " + fileP + " " + fileM + " " + fileQ;
                pr.StartInfo.Arguments = a;
                // Redirecting output requires UseShellExecute to be false.
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                pr.StartInfo.CreateNoWindow = false;
                try
                {
                    pr.Start();
                    // Standard error is drained asynchronously while standard output is read.
                    // Without this, a script writing heavily to stderr could fill that pipe and
                    // stall before closing stdout.
                    pr.BeginErrorReadLine();
                    // ReadToEnd blocks until the script closes standard output. That is what lets
                    // the result file be read right afterwards. The script's printed text becomes
                    // the caller's info message.
                    infoMsg = pr.StandardOutput.ReadToEnd();
                }
                catch (Exception e)
                {
                    // The message is recorded, but rethrowing means the caller never receives it
                    // in a Results object. The exception propagates to the service layer, and
                    // temporary files for this series stay on disk.
                    errMsg = e.Message;
                    throw e;
                }
                finally
                {
                    // Close releases the Process object's handles; it does not stop the script.
                    pr.Close();
                }

                //读取文件
                string[] a1 = File.ReadAllLines(fileQ, Encoding.UTF8);
                // Each result row becomes a new item carrying the time, upper and lower columns.
                // The actual reading is copied back where its time matches an input item.
                List<AISensorItem> dataQ = new List<AISensorItem>();

                // Starts at 1 to skip the script's header row. Blank lines, such as a trailing
                // newline, are ignored.
                for (int j = 1; j < a1.Length; j++)
                {
                    if (string.IsNullOrWhiteSpace(a1[j]))
                    {
                        continue;
                    }
                    AISensorItem item = new AISensorItem();
                    // Columns are taken by position: 0 time, 1 upper, 2 lower. A row with fewer
                    // than three comma-separated fields would throw.
                    item.PT = a1[j].Split(new char[] { ',' })[0];
                    // Matches only when the script writes the time in exactly the same text form
                    // as the input PT. For predicted times beyond the input, nothing matches and
                    // PV stays unset.
                    string sensorValue = findTrueValue(sensorValueList[i].sensorValue, item.PT);
                    if (!string.IsNullOrWhiteSpace(sensorValue))
                    {
                        item.PV = sensorValue;
                    }
                    item.Upper = a1[j].Split(new char[] { ',' })[1];
                    item.Lower = a1[j].Split(new char[] { ',' })[2];
                    dataQ.Add(item);
                }
                // The series' items are replaced by the prediction rows, so the feature columns
                // sent in are not returned.
                sensorValueList[i].sensorValue = dataQ;
                if (File.Exists(fileP))
                {
                    FileInfo fileInfo1 = new FileInfo(fileP);
                    // The attribute flags are tested by their text form. A read-only file is made
                    // normal first, because File.Delete refuses read-only files.
                    if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo1.Attributes = FileAttributes.Normal;
                    File.Delete(fileP);
                }
                if (File.Exists(fileQ))
                {
                    FileInfo fileInfo2 = new FileInfo(fileQ);
                    if (fileInfo2.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo2.Attributes = FileAttributes.Normal;
                    File.Delete(fileQ);
                }
            }
            return sensorValueList;
        }
        /// <summary>
        /// Linear search for the first item whose PT string equals time. It returns the empty
        /// string when there is no match or the list is empty, and callers treat that as "no actual
        /// value".
        /// </summary>
        private string findTrueValue(List<AISensorItem> list, string time)
        {
            string result = "";
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].PT == time)
                {
                    result = list[i].PV;
                    return result;
                }
            }
            return result;
        }
        #endregion
        #region 获取天气数据
        /// <summary>
        /// RESTful接口：存天气数据
        /// </summary>
        public string SaveWeatherHistory(string cityid, string time)
        {
            // Returns an empty string after a successful run, unless the last insert reported a
            // message. Otherwise it returns the WebException message or the last database error.
            string result = "";
            //配置您申请的APPKEY
            string host = "https://ali-weather.showapi.com";
            string path = "/weatherhistory";
            string method = "GET";
            string appcode = "YOUR_APPCODE";
            // cityid and time are inserted into the query string as given.
            string querys = string.Format("areaid={0}&month={1}", cityid, time);
            string bodys = "";
            string url = host + path;
            HttpWebRequest httpRequest = null;
            HttpWebResponse httpResponse = null;

            // querys always contains the two parameters, so a "?" is always appended.
            if (0 < querys.Length)
            {
                url = url + "?" + querys;
            }

            if (host.Contains("https://"))
            {
                // ServicePointManager is process-wide, so this callback applies to every HTTPS
                // request the process makes from this point on, not only this one. It accepts a
                // certificate only when there were no policy errors.
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                httpRequest = (HttpWebRequest)WebRequest.CreateDefault(new Uri(url));
            }
            else
            {
                httpRequest = (HttpWebRequest)WebRequest.Create(url);
            }
            httpRequest.Method = method;
            // The service authenticates through the Authorization header in the form "APPCODE
            // <code>".
            httpRequest.Headers.Add("Authorization", "APPCODE " + appcode);
            // bodys is empty, so no request body is written for this GET.
            if (0 < bodys.Length)
            {
                byte[] data = Encoding.UTF8.GetBytes(bodys);
                using (Stream stream = httpRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            try
            {
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
            }
            catch (WebException ex)
            {
                // On an HTTP error status, the WebException is caught and its message is returned
                // directly; nothing is inserted.
                httpResponse = (HttpWebResponse)ex.Response;
                result = ex.Message;
                return result;
            }
            Stream webstream = httpResponse.GetResponseStream();
            //获取响应内容
            StreamReader reader = new StreamReader(webstream, System.Text.Encoding.GetEncoding("utf-8"));
            List<WeatherInfobyDay> list = new List<WeatherInfobyDay>();
            string line = "";
            // Each line of the response is parsed as a complete JSON document. Day entries are
            // taken from showapi_res_body.list, so a response split across several lines would
            // fail to parse.
            while ((line = reader.ReadLine()) != null)
            {
                JsonObj json = JsonObj.Parse(line);
                JsonProperty li = json["showapi_res_body"]["list"];
                for (int i = 0; i < li.Count; i++)
                {
                    JsonProperty li2 = li[i];
                    WeatherInfobyDay item = new WeatherInfobyDay();
                    item.time = (string)li2["time"];
                    item.maxTemp = (string)li2["max_temperature"];
                    item.minTemp = (string)li2["min_temperature"];
                    item.weather = (string)li2["weather"];
                    list.Add(item);
                }
            }
            // reverseList refers to the same list, not a copy. Walking it from the end inserts the
            // days in the reverse of the order the service returned them.
            List<WeatherInfobyDay> reverseList=list;
            for (int i = reverseList.Count - 1; i >= 0; i--)
            {
                // Removes every character that is not a digit or minus sign. For example, "-3℃"
                // becomes "-3" and then -3.0. A value with a decimal point would lose the point,
                // so "12.5" would become 125.
                Regex rgx = new Regex(@"[^-\d]");
                string sql = string.Format(@"Insert into WaetherInfo(CityID, W_Date, Temp_highest, Temp_lowest, Weather)
                    values ('{0}', CONVERT(date, '{1}'), {2}, {3}, '{4}')",
                    EscapeSql(cityid), EscapeSql(reverseList[i].time), Convert.ToDouble(rgx.Replace(reverseList[i].maxTemp, "")), Convert.ToDouble(rgx.Replace(reverseList[i].minTemp, "")), EscapeSql(reverseList[i].weather));
                int count = 0;
                try
                {
                    // Each insert overwrites result, so only the outcome of the last statement,
                    // which is the first day in response order, is returned. Earlier errors are
                    // not accumulated.
                    count = DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, out result);
                }
                catch (Exception e)
                {
                    // A throwing insert does not stop the loop; the remaining days are still
                    // attempted.
                    result = "error:" + e;
                }
            }
            return result;
        }
        /// <summary>
        /// Used as the remote-certificate callback. It returns true exactly when the TLS stack
        /// found no policy errors.
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
        #endregion
        #region 数据清洗
        #region 数据完整性检查
        /// <summary>
        /// RESTful接口：数据完整性检查
        /// </summary>
        public AICheckStatus DataCleanCheck(AISensors sensors)
        {
            string statusCode = "";
            string errMsg = "";
            AICheckStatus returnObj = new AICheckStatus();
            AICheckCount checkCount = new AICheckCount();
            List<AISensorValue> list = sensors.sensors;
            // The script's standard output is expected to be four space-separated integers.
            // Positions 0 and 1 are read only when two or more series were sent, while positions 2
            // and 3 are always read.
            string check = _DataCheckAll(list, out errMsg);
            var check1 = check.Split(new char[] { ' ' });
            if (list.Count >= 2)
            {
                // For example, an output of "3 1 7 12" with two series gives Timestamp 3,
                // TimeFrequency 1, Abnormal 7 and TimeMissing 12. Note that position 2 maps to
                // Abnormal and position 3 to TimeMissing.
                checkCount.Timestamp = int.Parse(check1[0]);
                checkCount.TimeFrequency = int.Parse(check1[1]);
            }
            checkCount.TimeMissing = int.Parse(check1[3]);
            checkCount.Abnormal = int.Parse(check1[2]);

            returnObj.checkCount = checkCount;
            returnObj.statusCode = statusCode;
            returnObj.errMsg = errMsg;
            return returnObj;
        }
        /// <summary>
        /// Returns the raw standard output of DataCheck.py. With several pairs, each pair
        /// overwrites info, so only the last pair's counts are returned.
        /// </summary>
        private string _DataCheckAll(List<AISensorValue> sensorValueList, out string errMsg)
        {
            errMsg = "";
            string info = "";
            string configFolder=AppHome.ConfigCenter + "\\MeterCare\\";
            // With fewer than two series, the single series is written once and its file is passed
            // as both the P and the Q argument.
            if (sensorValueList.Count < 2)
            {
                long ticks = DateTime.Now.Ticks;
                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                // Milliseconds since 1970 in local time keep the file name unique per call, as
                // long as calls are at least a millisecond apart.
                long timeStamp = (ticks - dtStart.Ticks) / 10000;
                string file = configFolder + "DataCheckAllDataP" + timeStamp.ToString() + ".txt";
                // Creates or truncates the file. The stream is closed before File.AppendText
                // reopens it, because two open handles would conflict.
                FileStream fsp = File.Create(file);
                fsp.Seek(0, SeekOrigin.Begin);
                fsp.SetLength(0);//长度置为0同时file内容清空  
                fsp.Close();
                StreamWriter writerP = File.AppendText(file);
                List<AISensorItem> dataP = sensorValueList[0].sensorValue;

                for (int i = 0; i < dataP.Count; i++)
                {
                    // Items with a blank PV are left out. The script therefore sees only readings
                    // that exist, and the missing times show up as gaps in the file.
                    if (!string.IsNullOrWhiteSpace(dataP[i].PV)) writerP.WriteLine(dataP[i].PT + "," + dataP[i].PV);
                }
                writerP.Close();
                fsp.Close();
                Process pr = new Process();
                pr.StartInfo.FileName = "python.exe";
                // The same path is passed twice, matching the two-file signature the script is
                // called with in the paired branch.
                var a = @configFolder + "DataCheck.py " + file + " " + file;
                pr.StartInfo.Arguments = a;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                pr.StartInfo.CreateNoWindow = false;
                try
                {
                    pr.Start();
                    pr.BeginErrorReadLine();
                    // Blocks until the script closes stdout, so the file is no longer in use when
                    // it is deleted below.
                    info = pr.StandardOutput.ReadToEnd();
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    throw e;
                }
                finally
                {
                    pr.Close();
                }
                if (File.Exists(file))
                {
                    FileInfo fileInfo = new FileInfo(file);
                    if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo.Attributes = FileAttributes.Normal;
                    File.Delete(file);
                }
                return info;
            }
            else
            {
                // Series are consumed in pairs (0,1), (2,3) and so on. sensorValueList[i + 1] is
                // read on every step, so the list must hold an even number of series.
                for (int i = 0; i < sensorValueList.Count; i += 2)
                {
                    long ticks = DateTime.Now.Ticks;
                    DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long timeStamp = (ticks - dtStart.Ticks) / 10000;
                    string fileP = configFolder + "DataCheckAllDataP" + timeStamp.ToString() + ".txt";
                    FileStream fsp = File.Create(fileP);
                    fsp.Seek(0, SeekOrigin.Begin);
                    fsp.SetLength(0);//长度置为0同时file内容清空  
                    fsp.Close();
                    StreamWriter writerP = File.AppendText(fileP);
                    List<AISensorItem> dataP = sensorValueList[i].sensorValue;
                    for (int j = 0; j < dataP.Count; j++)
                    {
                        if (!string.IsNullOrWhiteSpace(dataP[j].PV)) writerP.WriteLine(dataP[j].PT + "," + dataP[j].PV);
                    }
                    writerP.Close();
                    fsp.Close();

                    string fileQ = configFolder + "DataCheckAllDataQ" + timeStamp.ToString() + ".txt";
                    FileStream fsq = File.Create(fileQ);
                    fsq.Seek(0, SeekOrigin.Begin);
                    fsq.SetLength(0);//长度置为0同时file内容清空  
                    fsq.Close();
                    StreamWriter writerQ = File.AppendText(fileQ);
                    // Q is always the series that immediately follows P in the request.
                    List<AISensorItem> dataQ = sensorValueList[i + 1].sensorValue;
                    for (int j = 0; j < dataQ.Count; j++)
                    {
                        if (!string.IsNullOrWhiteSpace(dataQ[j].PV)) writerQ.WriteLine(dataQ[j].PT + "," + dataQ[j].PV);
                    }
                    writerQ.Close();
                    fsq.Close();

                    Process pr = new Process();
                    pr.StartInfo.FileName = "python.exe";
                    // The P file is passed first and the Q file second, and the script receives
                    // both in that order.
                    var a = @configFolder + "DataCheck.py " + fileP + " " + fileQ;
                    pr.StartInfo.Arguments = a;
                pr.StartInfo.UseShellExecute = false;
                    pr.StartInfo.RedirectStandardOutput = true;
                    pr.StartInfo.RedirectStandardInput = true;
                    pr.StartInfo.RedirectStandardError = true;
                    pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                    pr.StartInfo.CreateNoWindow = false;
                    try
                    {
                        pr.Start();
                        pr.BeginErrorReadLine();
                        info = pr.StandardOutput.ReadToEnd();
                    }
                    catch (Exception e)
                    {
                        errMsg = e.Message;
                        throw e;
                    }
                    finally
                    {
                        pr.Close();
                    }
                    if (File.Exists(fileP))
                    {
                        FileInfo fileInfo1 = new FileInfo(fileP);
                        if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                            fileInfo1.Attributes = FileAttributes.Normal;
                        File.Delete(fileP);
                    }
                    if (File.Exists(fileQ))
                    {
                        FileInfo fileInfo2 = new FileInfo(fileQ);
                        if (fileInfo2.Attributes.ToString().IndexOf("ReadOnly") != -1)
                            fileInfo2.Attributes = FileAttributes.Normal;
                        File.Delete(fileQ);
                    }
                }
                return info;
            }
        }
        #endregion
        #region 数据清洗
        /// <summary>
        /// RESTful接口：数据清洗
        /// </summary>
        public Results<AISensorValue> DataCleanInAll(AISensors sensors)
        {
            string statusCode = "";
            string errMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> listSensorValue = new List<AISensorValue>();
            //本待处理list来自外部传感器预处理数据
            List<AISensorValue> list = sensors.sensors;
            // The cleaned values are written back into the request's own series objects, so the
            // returned list is the same list that was passed in.
            listSensorValue = _DataCleanInAll(list, out errMsg);
            returnObj.getMe = listSensorValue;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            return returnObj;
        }
        private List<AISensorValue> _DataCleanInAll(List<AISensorValue> sensorValueList, out string errMsg)
        {
            errMsg = "";
            string configFolder=AppHome.ConfigCenter + "\\MeterCare\\";
            // Pairs are taken two at a time, like the other paired operations, so an even number
            // of series is needed.
            for (int i = 0; i < sensorValueList.Count; i += 2)
            {
                long ticks = DateTime.Now.Ticks;
                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long timeStamp = (ticks - dtStart.Ticks) / 10000;
                string fileP = configFolder + "DataCleanInAllDataP" + timeStamp.ToString() + ".txt";
                FileStream fsp = File.Create(fileP);
                fsp.Seek(0, SeekOrigin.Begin);
                fsp.SetLength(0);//长度置为0同时file内容清空  
                fsp.Close();
                StreamWriter writerP = File.AppendText(fileP);
                List<AISensorItem> dataP = sensorValueList[i].sensorValue;
                for (int j = 0; j < dataP.Count; j++)
                {
                    // Only items with a non-blank PV are sent, so the script works on present
                    // readings only.
                    if (!string.IsNullOrWhiteSpace(dataP[j].PV)) writerP.WriteLine(dataP[j].PT + "," + dataP[j].PV);
                }
                writerP.Close();
                fsp.Close();

                string fileQ = configFolder + "DataCleanInAllDataQ" + timeStamp.ToString() + ".txt";
                FileStream fsq = File.Create(fileQ);
                fsq.Seek(0, SeekOrigin.Begin);
                fsq.SetLength(0);//长度置为0同时file内容清空  
                fsq.Close();
                StreamWriter writerQ = File.AppendText(fileQ);
                List<AISensorItem> dataQ = sensorValueList[i + 1].sensorValue;
                for (int j = 0; j < dataQ.Count; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataQ[j].PV)) writerQ.WriteLine(dataQ[j].PT + "," + dataQ[j].PV);
                }
                writerQ.Close();
                fsq.Close();

                Process pr = new Process();
                pr.StartInfo.FileName = "python.exe";
                // Datacleanpro.py rewrites both files in place; its standard output is read and
                // discarded.
                var a = @configFolder + "Datacleanpro.py " + fileP + " " + fileQ;
                pr.StartInfo.Arguments = a;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                pr.StartInfo.CreateNoWindow = false;
                try
                {
                    pr.Start();
                    pr.BeginErrorReadLine();
                    // Reading to the end still matters even though the text is ignored: it waits
                    // for the script to finish writing before the files are reopened.
                    pr.StandardOutput.ReadToEnd();
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    throw e;
                }
                finally
                {
                    pr.Close();
                }

                //读取文件
                FileStream fs2 = new FileStream(fileP, FileMode.Open);
                StreamReader sr2 = new StreamReader(fs2);
                string str2 = "";
                //先清空
                sensorValueList[i].sensorValue = new List<AISensorItem>();
                while ((str2 = sr2.ReadLine()) != null)
                {
                    var line = str2.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    // The script writes "nan" for a missing value; it becomes a null PV in the
                    // returned series.
                    item.PV = line[1] == "nan" ? null : line[1];
                    sensorValueList[i].sensorValue.Add(item);
                }
                sr2.Close();
                fs2.Close();

                //读取文件
                FileStream fs3 = new FileStream(fileQ, FileMode.Open);
                StreamReader sr3 = new StreamReader(fs3);
                string str3 = "";
                //先清空
                sensorValueList[i+1].sensorValue = new List<AISensorItem>();
                while ((str3 = sr3.ReadLine()) != null)
                {
                    var line = str3.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    item.PV = line[1] == "nan" ? null : line[1];
                    sensorValueList[i + 1].sensorValue.Add(item);
                }
                sr3.Close();
                fs3.Close();

                if (File.Exists(fileP))
                {
                    FileInfo fileInfo1 = new FileInfo(fileP);
                    if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo1.Attributes = FileAttributes.Normal;
                    File.Delete(fileP);
                }
                if (File.Exists(fileQ))
                {
                    FileInfo fileInfo2 = new FileInfo(fileQ);
                    if (fileInfo2.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo2.Attributes = FileAttributes.Normal;
                    File.Delete(fileQ);
                }
            }
            return sensorValueList;
        }
        #endregion
        #region 时间戳对齐
        /// <summary>
        /// RESTful接口：时间戳对齐
        /// </summary>
        public Results<AISensorValue> TimestampAlign(AISensors sensors)
        {
            string statusCode = "";
            string errMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> listSensorValue = new List<AISensorValue>();
            //本待处理list来自外部传感器预处理数据
            List<AISensorValue> list = sensors.sensors;
            int sum = 0;
            // totalRcdNum receives the sum of the integers printed by the script, one per pair.
            listSensorValue = _TimestampAlign(list, out errMsg, out sum);
            returnObj.getMe = listSensorValue;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            returnObj.totalRcdNum = sum;
            return returnObj;
        }
        /// <summary>
        /// Builds new series objects and leaves the inputs untouched. The output has two entries
        /// per pair, in input order, each carrying only sensorID and items.
        /// </summary>
        private List<AISensorValue> _TimestampAlign(List<AISensorValue> sensorValueList, out string errMsg, out int count)
        {
            errMsg = "";
            count = 0;
            List<AISensorValue> outList = new List<AISensorValue>();
            string configFolder=AppHome.ConfigCenter + "\\MeterCare\\";
            for (int i = 0; i < sensorValueList.Count; i += 2)
            {
                long ticks = DateTime.Now.Ticks;
                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long timeStamp = (ticks - dtStart.Ticks) / 10000;
                string fileP = configFolder + "TimeStampAlignDataP" + timeStamp.ToString() + ".txt";
                FileStream fsp = File.Create(fileP);
                fsp.Seek(0, SeekOrigin.Begin);
                fsp.SetLength(0);//长度置为0同时file内容清空  
                fsp.Close();
                StreamWriter writerP = File.AppendText(fileP);
                List<AISensorItem> dataP = sensorValueList[i].sensorValue;
                for (int j = 0; j < dataP.Count; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataP[j].PV)) writerP.WriteLine(dataP[j].PT + "," + dataP[j].PV);
                }
                writerP.Close();
                fsp.Close();

                string fileQ = configFolder + "TimeStampAlignDataQ" + timeStamp.ToString() + ".txt";
                FileStream fsq = File.Create(fileQ);
                fsq.Seek(0, SeekOrigin.Begin);
                fsq.SetLength(0);//长度置为0同时file内容清空  
                fsq.Close();
                StreamWriter writerQ = File.AppendText(fileQ);
                List<AISensorItem> dataQ = sensorValueList[i + 1].sensorValue;
                for (int j = 0; j < dataQ.Count; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataQ[j].PV)) writerQ.WriteLine(dataQ[j].PT + "," + dataQ[j].PV);
                }
                writerQ.Close();
                fsq.Close();

                Process pr = new Process();
                pr.StartInfo.FileName = "python.exe";
                // TimestampAlign.py rewrites both files in place. It must print a single integer,
                // because the output is passed to int.Parse and any other text throws.
                var a = @configFolder + "TimestampAlign.py " + fileP + " " + fileQ;
                pr.StartInfo.Arguments = a;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                pr.StartInfo.CreateNoWindow = false;
                try
                {
                    pr.Start();
                    pr.BeginErrorReadLine();
                    // int.Parse accepts surrounding whitespace, so a trailing newline from print
                    // is fine.
                    count = count + int.Parse(pr.StandardOutput.ReadToEnd());
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    throw e;
                }
                finally
                {
                    pr.Close();
                }

                //读取文件
                FileStream fs2 = new FileStream(fileP, FileMode.Open);
                StreamReader sr2 = new StreamReader(fs2);
                string str2 = "";
                AISensorValue outItemP = new AISensorValue();
                outItemP.sensorID = sensorValueList[i].sensorID;
                outItemP.sensorValue = new List<AISensorItem>();
                while ((str2 = sr2.ReadLine()) != null)
                {
                    var line = str2.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    item.PV = line[1] == "nan" ? null : line[1];
                    // Compares each new point with the last point already added, including
                    // placeholders, so the gap check always uses the immediately preceding time.
                    if (outItemP.sensorValue.Count >= 1)
                    {
                        var lastPT = outItemP.sensorValue[outItemP.sensorValue.Count - 1].PT.Split(new char[] { ' ' });
                        var lastPT1 = lastPT[1].Split(new char[] { ':' });
                        var pre1 = lastPT[0].Split(new char[] { '-' });
                        var PT = item.PT.Split(new char[] { ' ' });
                        var PT1 = PT[1].Split(new char[] { ':' });
                        var pre = PT[0].Split(new char[] { '-' });
                        // d1 is the earlier, previous time. Duration makes the difference
                        // positive, so the fill always steps forward from d1 even if the file went
                        // backwards in time.
                        DateTime d1 = new DateTime(int.Parse(pre1[0]), int.Parse(pre1[1]), int.Parse(pre1[2]), int.Parse(lastPT1[0]), int.Parse(lastPT1[1]), int.Parse(lastPT1[2]), 0);
                        DateTime d2 = new DateTime(int.Parse(pre[0]), int.Parse(pre[1]), int.Parse(pre[2]), int.Parse(PT1[0]), int.Parse(PT1[1]), int.Parse(PT1[2]), 0);
                        var diff = d1.Subtract(d2).Duration();
                        //判断两个时刻之间是否有数据缺失
                        int N = (int)diff.TotalMinutes;
                        for (int j = 1; j < N; j++)
                        {
                            AISensorItem itemTemp = new AISensorItem();
                            // Placeholders use the same "yyyy-MM-dd HH:mm:ss" form as the parsed
                            // lines, so later gap checks can split them the same way.
                            itemTemp.PT = d1.AddMinutes(j).ToString("yyyy-MM-dd HH:mm:ss");
                            itemTemp.PV = null;
                            outItemP.sensorValue.Add(itemTemp);
                        }
                    }
                    outItemP.sensorValue.Add(item);
                }
                outList.Add(outItemP);
                sr2.Close();
                fs2.Close();

                //读取文件
                FileStream fs3 = new FileStream(fileQ, FileMode.Open);
                StreamReader sr3 = new StreamReader(fs3);
                string str3 = "";
                AISensorValue outItemQ = new AISensorValue();
                outItemQ.sensorID = sensorValueList[i+1].sensorID;
                outItemQ.sensorValue = new List<AISensorItem>();
                while ((str3 = sr3.ReadLine()) != null)
                {
                    var line = str3.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    item.PV = line[1] == "nan"? null: line[1];
                    // Same one-minute gap filling for the Q series, using the last point of
                    // outItemQ as the reference.
                    if (outItemQ.sensorValue.Count >= 1)
                    {
                        var lastPT = outItemQ.sensorValue[outItemQ.sensorValue.Count - 1].PT.Split(new char[] { ' ' });
                        var lastPT1 = lastPT[1].Split(new char[] { ':' });
                        var pre1 = lastPT[0].Split(new char[] { '-' });
                        var PT = item.PT.Split(new char[] { ' ' });
                        var PT1 = PT[1].Split(new char[] { ':' });
                        var pre = PT[0].Split(new char[] { '-' });
                        DateTime d1 = new DateTime(int.Parse(pre1[0]), int.Parse(pre1[1]), int.Parse(pre1[2]), int.Parse(lastPT1[0]), int.Parse(lastPT1[1]), int.Parse(lastPT1[2]), 0);
                        DateTime d2 = new DateTime(int.Parse(pre[0]), int.Parse(pre[1]), int.Parse(pre[2]), int.Parse(PT1[0]), int.Parse(PT1[1]), int.Parse(PT1[2]), 0);
                        var diff = d1.Subtract(d2).Duration();
                        //判断两个时刻之间是否有数据缺失
                        int N = (int)diff.TotalMinutes;
                        for (int j = 1; j < N; j++)
                        {
                            AISensorItem itemTemp = new AISensorItem();
                            itemTemp.PT = d1.AddMinutes(j).ToString("yyyy-MM-dd HH:mm:ss");
                            itemTemp.PV = null;
                            outItemQ.sensorValue.Add(itemTemp);
                        }
                    }
                    outItemQ.sensorValue.Add(item);
                }
                outList.Add(outItemQ);

                sr3.Close();
                fs3.Close();

                if (File.Exists(fileP))
                {
                    FileInfo fileInfo1 = new FileInfo(fileP);
                    if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo1.Attributes = FileAttributes.Normal;
                    File.Delete(fileP);
                }
                if (File.Exists(fileQ))
                {
                    FileInfo fileInfo2 = new FileInfo(fileQ);
                    if (fileInfo2.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo2.Attributes = FileAttributes.Normal;
                    File.Delete(fileQ);
                }
            }
            return outList;
        }
        #endregion
        #region 时间间隔对齐
        /// <summary>
        /// Wrapper for the frequency operation. totalRcdNum is the sum of the integers printed by
        /// the script across all pairs.
        /// </summary>
        public Results<AISensorValue> TimeFrequency(AISensors sensors)
        {
            string statusCode = "";
            string errMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> listSensorValue = new List<AISensorValue>();
            //本待处理list来自外部传感器预处理数据
            List<AISensorValue> list = sensors.sensors;
            int sum = 0;
            listSensorValue = _TimeFrequency(list, out errMsg, out sum);
            returnObj.getMe = listSensorValue;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            returnObj.totalRcdNum = sum;
            return returnObj;
        }
        /// <summary>
        /// Like _TimestampAlign but without gap filling: the rewritten files are returned point for
        /// point, with "nan" mapped to null.
        /// </summary>
        private List<AISensorValue> _TimeFrequency(List<AISensorValue> sensorValueList, out string errMsg, out int count)
        {
            errMsg = "";
            count = 0;
            List<AISensorValue> outList = new List<AISensorValue>();
            string configFolder=AppHome.ConfigCenter + "\\MeterCare\\";
            for (int i = 0; i < sensorValueList.Count; i += 2)
            {
                long ticks = DateTime.Now.Ticks;
                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long timeStamp = (ticks - dtStart.Ticks) / 10000;
                string fileP = configFolder + "TimeFrequencyDataP" + timeStamp.ToString() + ".txt";
                FileStream fsp = File.Create(fileP);
                fsp.Seek(0, SeekOrigin.Begin);
                fsp.SetLength(0);//长度置为0同时file内容清空  
                fsp.Close();
                StreamWriter writerP = File.AppendText(fileP);
                List<AISensorItem> dataP = sensorValueList[i].sensorValue;
                for (int j = 0; j < dataP.Count; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataP[j].PV)) writerP.WriteLine(dataP[j].PT + "," + dataP[j].PV);
                }
                writerP.Close();
                fsp.Close();

                string fileQ = configFolder + "TimeFrequencyDataQ" + timeStamp.ToString() + ".txt";
                FileStream fsq = File.Create(fileQ);
                fsq.Seek(0, SeekOrigin.Begin);
                fsq.SetLength(0);//长度置为0同时file内容清空  
                fsq.Close();
                StreamWriter writerQ = File.AppendText(fileQ);
                List<AISensorItem> dataQ = sensorValueList[i + 1].sensorValue;
                for (int j = 0; j < dataQ.Count; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataQ[j].PV)) writerQ.WriteLine(dataQ[j].PT + "," + dataQ[j].PV);
                }
                writerQ.Close();
                fsq.Close();

                Process pr = new Process();
                pr.StartInfo.FileName = "python.exe";
                // TimeFrequency.py gets the P and Q files and rewrites them in place; it must
                // print one integer.
                var a = @configFolder + "TimeFrequency.py " + fileP + " " + fileQ;
                pr.StartInfo.Arguments = a;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                pr.StartInfo.CreateNoWindow = false;
                try
                {
                    pr.Start();
                    pr.BeginErrorReadLine();
                    count = count + int.Parse(pr.StandardOutput.ReadToEnd());
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    throw e;
                }
                finally
                {
                    pr.Close();
                }

                //读取文件
                FileStream fs2 = new FileStream(fileP, FileMode.Open);
                StreamReader sr2 = new StreamReader(fs2);
                string str2 = "";
                AISensorValue outItemP = new AISensorValue();
                outItemP.sensorID = sensorValueList[i].sensorID;
                outItemP.sensorValue = new List<AISensorItem>();
                while ((str2 = sr2.ReadLine()) != null)
                {
                    var line = str2.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    item.PV = line[1] == "nan" ? null : line[1];
                    outItemP.sensorValue.Add(item);
                }
                outList.Add(outItemP);
                sr2.Close();
                fs2.Close();

                //读取文件
                FileStream fs3 = new FileStream(fileQ, FileMode.Open);
                StreamReader sr3 = new StreamReader(fs3);
                string str3 = "";
                AISensorValue outItemQ = new AISensorValue();
                outItemQ.sensorID = sensorValueList[i + 1].sensorID;
                outItemQ.sensorValue = new List<AISensorItem>();
                while ((str3 = sr3.ReadLine()) != null)
                {
                    var line = str3.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    item.PV = line[1] == "nan" ? null : line[1];
                    outItemQ.sensorValue.Add(item);
                }
                outList.Add(outItemQ);

                sr3.Close();
                fs3.Close();

                if (File.Exists(fileP))
                {
                    FileInfo fileInfo1 = new FileInfo(fileP);
                    if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo1.Attributes = FileAttributes.Normal;
                    File.Delete(fileP);
                }
                if (File.Exists(fileQ))
                {
                    FileInfo fileInfo2 = new FileInfo(fileQ);
                    if (fileInfo2.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo2.Attributes = FileAttributes.Normal;
                    File.Delete(fileQ);
                }
            }
            return outList;
        }
        #endregion
        #region 时间戳插值
        /// <summary>
        /// RESTful接口：时间戳插值
        /// </summary>
        public Results<AISensorValue> TimestampInterpolation(string mode, AISensors sensors)
        {
            string statusCode = "";
            string errMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> listSensorValue = new List<AISensorValue>();
            //本待处理list来自外部传感器预处理数据
            List<AISensorValue> list = sensors.sensors;
            int sum = 0;
            listSensorValue = _TimestampInterpolation(mode, list, out errMsg, out sum);
            returnObj.getMe = listSensorValue;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            returnObj.totalRcdNum = sum;
            return returnObj;
        }
        private List<AISensorValue> _TimestampInterpolation(string mode,List<AISensorValue> sensorValueList, out string errMsg, out int count)
        {
            errMsg = "";
            count = 0;
            List<AISensorValue> outList = new List<AISensorValue>();
            string configFolder=AppHome.ConfigCenter + "\\MeterCare\\";
            string myPythonPath = "";
            switch (mode)
            {
                case "lagrange":
                    // The script name keeps a trailing space so that the file arguments can be
                    // appended directly after it.
                    myPythonPath = "LagrangeInterpolation.py ";
                    break;
                case "curve":
                    myPythonPath = "CurveInterpolation.py ";
                    break;
                default:
                    myPythonPath = "LinearInterpolation.py ";
                    break;
            }
            // A single series takes its own branch and returns one series. Two or more series are
            // processed in pairs.
            if (sensorValueList.Count < 2)
            {
                long ticks = DateTime.Now.Ticks;
                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long timeStamp = (ticks - dtStart.Ticks) / 10000;
                string fileP = configFolder + "TimeInterpolationDataP" + timeStamp.ToString() + ".txt";
                FileStream fsp = File.Create(fileP);
                fsp.Seek(0, SeekOrigin.Begin);
                fsp.SetLength(0);//长度置为0同时file内容清空  
                fsp.Close();
                StreamWriter writerP = File.AppendText(fileP);
                List<AISensorItem> dataP = sensorValueList[0].sensorValue;
                for (int j = 0; j < dataP.Count; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataP[j].PV)) writerP.WriteLine(dataP[j].PT + "," + dataP[j].PV);
                }
                writerP.Close();
                fsp.Close();

                Process pr = new Process();
                pr.StartInfo.FileName = "python.exe";
                // Arguments are the P file twice and then the series' own dataFrequence. The
                // script rewrites that one file.
                string args = configFolder + myPythonPath + fileP + " " + fileP + " " + sensorValueList[0].dataFrequence.ToString();
                pr.StartInfo.Arguments = args;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                pr.StartInfo.CreateNoWindow = false;
                try
                {
                    pr.Start();
                    pr.BeginErrorReadLine();
                    // The printed integer is added to count. A script that prints anything else
                    // makes int.Parse throw, and the exception is rethrown to the caller.
                    count = count + int.Parse(pr.StandardOutput.ReadToEnd());
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    throw e;
                }
                finally
                {
                    pr.Close();
                }

                //读取文件
                FileStream fs2 = new FileStream(fileP, FileMode.Open);
                StreamReader sr2 = new StreamReader(fs2);
                string str2 = "";
                AISensorValue outItemP = new AISensorValue();
                // The result series keeps only sensorID and the rewritten items. dataFrequence and
                // feature columns are not copied over.
                outItemP.sensorID = sensorValueList[0].sensorID;
                outItemP.sensorValue = new List<AISensorItem>();
                while ((str2 = sr2.ReadLine()) != null)
                {
                    var line = str2.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    item.PV = line[1] == "nan" ? null : line[1];
                    outItemP.sensorValue.Add(item);
                }
                outList.Add(outItemP);
                sr2.Close();
                fs2.Close();
                if (File.Exists(fileP))
                {
                    FileInfo fileInfo1 = new FileInfo(fileP);
                    if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo1.Attributes = FileAttributes.Normal;
                    File.Delete(fileP);
                }
                return outList;
            }
            else
            {
                for (int i = 0; i < sensorValueList.Count; i += 2)
                {
                    long ticks = DateTime.Now.Ticks;
                    DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    long timeStamp = (ticks - dtStart.Ticks) / 10000;
                    string fileP = configFolder + "TimeInterpolationDataP" + timeStamp.ToString() + ".txt";
                    FileStream fsp = File.Create(fileP);
                    fsp.Seek(0, SeekOrigin.Begin);
                    fsp.SetLength(0);//长度置为0同时file内容清空  
                    fsp.Close();
                    StreamWriter writerP = File.AppendText(fileP);
                    List<AISensorItem> dataP = sensorValueList[i].sensorValue;
                    for (int j = 0; j < dataP.Count; j++)
                    {
                        if (!string.IsNullOrWhiteSpace(dataP[j].PV)) writerP.WriteLine(dataP[j].PT + "," + dataP[j].PV);
                    }
                    writerP.Close();
                    fsp.Close();

                    string fileQ = configFolder + "TimeInterpolationDataQ" + timeStamp.ToString() + ".txt";
                    FileStream fsq = File.Create(fileQ);
                    fsq.Seek(0, SeekOrigin.Begin);
                    fsq.SetLength(0);//长度置为0同时file内容清空  
                    fsq.Close();
                    StreamWriter writerQ = File.AppendText(fileQ);
                    List<AISensorItem> dataQ = sensorValueList[i + 1].sensorValue;
                    for (int j = 0; j < dataQ.Count; j++)
                    {
                        if (!string.IsNullOrWhiteSpace(dataQ[j].PV)) writerQ.WriteLine(dataQ[j].PT + "," + dataQ[j].PV);
                    }
                    writerQ.Close();
                    fsq.Close();

                    Process pr = new Process();
                    pr.StartInfo.FileName = "python.exe";
                    // Both series of a pair are resampled to the larger of their two frequencies.
                    // For example, frequencies 1 and 5 give 5, so the finer series is brought to
                    // the coarser step.
                    int outFrequence = sensorValueList[i].dataFrequence >= sensorValueList[i + 1].dataFrequence ? sensorValueList[i].dataFrequence : sensorValueList[i + 1].dataFrequence;
                    // Script name, P file, Q file and shared frequency are passed in that order,
                    // separated by spaces.
                    string args = configFolder + myPythonPath + fileP + " " + fileQ + " " + outFrequence.ToString();
                    pr.StartInfo.Arguments = args;
                    pr.StartInfo.UseShellExecute = false;
                    pr.StartInfo.RedirectStandardOutput = true;
                    pr.StartInfo.RedirectStandardInput = true;
                    pr.StartInfo.RedirectStandardError = true;
                    pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                    pr.StartInfo.CreateNoWindow = false;
                    try
                    {
                        pr.Start();
                        pr.BeginErrorReadLine();
                        count = count + int.Parse(pr.StandardOutput.ReadToEnd());
                    }
                    catch (Exception e)
                    {
                        errMsg = e.Message;
                        throw e;
                    }
                    finally
                    {
                        pr.Close();
                    }

                    //读取文件
                    FileStream fs2 = new FileStream(fileP, FileMode.Open);
                    StreamReader sr2 = new StreamReader(fs2);
                    string str2 = "";
                    AISensorValue outItemP = new AISensorValue();
                    outItemP.sensorID = sensorValueList[i].sensorID;
                    outItemP.sensorValue = new List<AISensorItem>();
                    while ((str2 = sr2.ReadLine()) != null)
                    {
                        var line = str2.Split(new char[] { ',' });
                        AISensorItem item = new AISensorItem();
                        item.PT = line[0];
                        item.PV = line[1] == "nan" ? null : line[1];
                        outItemP.sensorValue.Add(item);
                    }
                    outList.Add(outItemP);
                    sr2.Close();
                    fs2.Close();

                    //读取文件
                    FileStream fs3 = new FileStream(fileQ, FileMode.Open);
                    StreamReader sr3 = new StreamReader(fs3);
                    string str3 = "";
                    AISensorValue outItemQ = new AISensorValue();
                    outItemQ.sensorID = sensorValueList[i + 1].sensorID;
                    outItemQ.sensorValue = new List<AISensorItem>();
                    while ((str3 = sr3.ReadLine()) != null)
                    {
                        var line = str3.Split(new char[] { ',' });
                        AISensorItem item = new AISensorItem();
                        item.PT = line[0];
                        item.PV = line[1] == "nan" ? null : line[1];
                        outItemQ.sensorValue.Add(item);
                    }
                    outList.Add(outItemQ);

                    sr3.Close();
                    fs3.Close();

                    if (File.Exists(fileP))
                    {
                        FileInfo fileInfo1 = new FileInfo(fileP);
                        if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                            fileInfo1.Attributes = FileAttributes.Normal;
                        File.Delete(fileP);
                    }
                    if (File.Exists(fileQ))
                    {
                        FileInfo fileInfo2 = new FileInfo(fileQ);
                        if (fileInfo2.Attributes.ToString().IndexOf("ReadOnly") != -1)
                            fileInfo2.Attributes = FileAttributes.Normal;
                        File.Delete(fileQ);
                    }
                }
            }
            return outList;
        }
        #endregion
        #region 数据异常值检测
        /// <summary>
        /// Processes each series on its own, not in pairs. Outliercheck.py rewrites the file, and
        /// the printed integer is added to count.
        /// </summary>
        private List<AISensorValue> _AbnormalDataCheck(List<AISensorValue> sensorValueList, out string errMsg, out int count)
        {
            errMsg = "";
            count = 0;
            List<AISensorValue> outList = new List<AISensorValue>();
            string configFolder=AppHome.ConfigCenter + "\\MeterCare\\";
            for (int i = 0; i < sensorValueList.Count; i++)
            {
                long ticks = DateTime.Now.Ticks;
                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long timeStamp = (ticks - dtStart.Ticks) / 10000;
                string fileP = configFolder + "abnormalCheckData" + timeStamp.ToString() + ".txt";
                FileStream fsp = File.Create(fileP);
                fsp.Seek(0, SeekOrigin.Begin);
                fsp.SetLength(0);//长度置为0同时file内容清空  
                fsp.Close();
                StreamWriter writerP = File.AppendText(fileP);
                List<AISensorItem> dataP = sensorValueList[i].sensorValue;
                for (int j = 0; j < dataP.Count; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataP[j].PV)) writerP.WriteLine(dataP[j].PT + "," + dataP[j].PV);
                }
                writerP.Close();
                fsp.Close();

                Process pr = new Process();
                pr.StartInfo.FileName = "python.exe";
                // Only the file path is passed; the script both reads and rewrites that same file.
                var a = @configFolder + "Outliercheck.py " + fileP;
                pr.StartInfo.Arguments = a;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                pr.StartInfo.CreateNoWindow = false;
                try
                {
                    pr.Start();
                    pr.BeginErrorReadLine();
                    count = count + int.Parse(pr.StandardOutput.ReadToEnd());
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    throw e;
                }
                finally
                {
                    pr.Close();
                }

                //读取文件
                FileStream fs2 = new FileStream(fileP, FileMode.Open);
                StreamReader sr2 = new StreamReader(fs2);
                // The first line of the rewritten file is read and discarded, so it is treated as
                // a header. The loop then parses every remaining line as "time,value".
                string str2 = sr2.ReadLine();
                AISensorValue outItemP = new AISensorValue();
                outItemP.sensorID = sensorValueList[i].sensorID;
                outItemP.sensorValue = new List<AISensorItem>();
                while ((str2 = sr2.ReadLine()) != null)
                {
                    var line = str2.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    item.PV = line[1] == "nan" ? null : line[1];
                    outItemP.sensorValue.Add(item);
                }
                outList.Add(outItemP);
                sr2.Close();
                fs2.Close();

                if (File.Exists(fileP))
                {
                    FileInfo fileInfo1 = new FileInfo(fileP);
                    if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo1.Attributes = FileAttributes.Normal;
                    File.Delete(fileP);
                }
            }
            return outList;
        }
        #endregion
        #region 异常值检测
        /// <summary>
        /// Wrapper for outlier revision. Each series is handled individually, and totalRcdNum is
        /// the sum of the integers the script printed.
        /// </summary>
        public Results<AISensorValue> TimeOutlierRevise(AISensors sensors)
        {
            string statusCode = "";
            string errMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> listSensorValue = new List<AISensorValue>();
            //本待处理list来自外部传感器预处理数据
            List<AISensorValue> list = sensors.sensors;
            int sum = 0;
            listSensorValue = _TimeOutlierRevise(list, out errMsg, out sum);
            returnObj.getMe = listSensorValue;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            returnObj.totalRcdNum = sum;
            return returnObj;
        }
        /// <summary>
        /// Each series is revised on its own by OutlierRevise.py. After read-back, gaps of more
        /// than one minute between consecutive points are filled with null placeholders.
        /// </summary>
        private List<AISensorValue> _TimeOutlierRevise(List<AISensorValue> sensorValueList, out string errMsg, out int count)
        {
            errMsg = "";
            count = 0;
            List<AISensorValue> outList = new List<AISensorValue>();
            string configFolder=AppHome.ConfigCenter + "\\MeterCare\\";
            for (int i = 0; i < sensorValueList.Count; i++)
            {
                long ticks = DateTime.Now.Ticks;
                DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long timeStamp = (ticks - dtStart.Ticks) / 10000;
                string fileP = configFolder + "TimeOutlierReviseData" + timeStamp.ToString() + ".txt";
                FileStream fsp = File.Create(fileP);
                fsp.Seek(0, SeekOrigin.Begin);
                fsp.SetLength(0);//长度置为0同时file内容清空  
                fsp.Close();
                StreamWriter writerP = File.AppendText(fileP);
                List<AISensorItem> dataP = sensorValueList[i].sensorValue;
                for (int j = 0; j < dataP.Count; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dataP[j].PV)) writerP.WriteLine(dataP[j].PT + "," + dataP[j].PV);
                }
                writerP.Close();
                fsp.Close();

                Process pr = new Process();
                pr.StartInfo.FileName = "python.exe";
                var a = @configFolder + "OutlierRevise.py " + fileP;
                pr.StartInfo.Arguments = a;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.RedirectStandardInput = true;
                pr.StartInfo.RedirectStandardError = true;
                pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                pr.StartInfo.CreateNoWindow = false;
                try
                {
                    pr.Start();
                    pr.BeginErrorReadLine();
                    count = count + int.Parse(pr.StandardOutput.ReadToEnd());
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    throw e;
                }
                finally
                {
                    pr.Close();
                }

                //读取文件
                FileStream fs2 = new FileStream(fileP, FileMode.Open);
                StreamReader sr2 = new StreamReader(fs2);
                string str2 = "";
                AISensorValue outItemP = new AISensorValue();
                outItemP.sensorID = sensorValueList[i].sensorID;
                outItemP.sensorValue = new List<AISensorItem>();
                while ((str2 = sr2.ReadLine()) != null)
                {
                    var line = str2.Split(new char[] { ',' });
                    AISensorItem item = new AISensorItem();
                    item.PT = line[0];
                    item.PV = line[1] == "nan" ? null : line[1];
                    // The gap fill is the same as in _TimestampAlign: d1 is the previous point,
                    // and one null item is added for each missing whole minute. For example,
                    // 08:00:00 followed by 08:03:00 adds 08:01 and 08:02.
                    if (outItemP.sensorValue.Count >= 1)
                    {
                        var PT = item.PT.Split(new char[] { ' ' });
                        var PT1 = PT[1].Split(new char[] { ':' });
                        var pre = PT[0].Split(new char[] { '-' });
                        var lastPT = outItemP.sensorValue[outItemP.sensorValue.Count - 1].PT.Split(new char[] { ' ' });
                        var lastPT1 = lastPT[1].Split(new char[] { ':' });
                        var pre1 = lastPT[0].Split(new char[] { '-' });
                        DateTime d2 = new DateTime(int.Parse(pre[0]), int.Parse(pre[1]), int.Parse(pre[2]), int.Parse(PT1[0]), int.Parse(PT1[1]), int.Parse(PT1[2]), 0);
                        DateTime d1 = new DateTime(int.Parse(pre1[0]), int.Parse(pre1[1]), int.Parse(pre1[2]), int.Parse(lastPT1[0]), int.Parse(lastPT1[1]), int.Parse(lastPT1[2]), 0);

                        var diff = d1.Subtract(d2).Duration();
                        //判断两个时刻之间是否有数据缺失
                        int N = (int)diff.TotalMinutes;
                        for (int j = 1; j < N; j++)
                        {
                            AISensorItem itemTemp = new AISensorItem();
                            itemTemp.PT = d1.AddMinutes(j).ToString("yyyy-MM-dd HH:mm:ss");
                            itemTemp.PV = null;
                            outItemP.sensorValue.Add(itemTemp);
                        }
                    }
                    outItemP.sensorValue.Add(item);
                }
                outList.Add(outItemP);
                sr2.Close();
                fs2.Close();

                if (File.Exists(fileP))
                {
                    FileInfo fileInfo1 = new FileInfo(fileP);
                    if (fileInfo1.Attributes.ToString().IndexOf("ReadOnly") != -1)
                        fileInfo1.Attributes = FileAttributes.Normal;
                    File.Delete(fileP);
                }
            }
            return outList;
        }
        #endregion
        #endregion
        #region 读取预制数据文件
        /// <summary>
        /// 提供从配置文件夹读取预制数据的接口
        /// </summary>
        /// <param name="excelName"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public Results<AISensorValue> readSensorExcel(string excelName, string sheetName)
        {
            //传入的两个参数我们都设置成可选,如果都省略，则读取./config/MeterCare/presetData文件夹下的第1、2个表单的内容；
            //可指定sheetName，则读取指定的sheetName；
            //不指定sheetName，可指定excelName，则读取当前解决方案临时目录xls文件夹下该文件的第1、2个表单的内容；
            //两个都指定的话，先按文件窗口打开XLS，再按表单窗口打开XLS，若无此名称节点，则返回错误信息及空表。
            string statusCode = "";
            // Preset loading works from an absolute path. Without excelName, it reads the bundled
            // presetData.xls under ConfigCenter. With excelName, it only reads files that resolve
            // inside the solution's xls temp folder.
            string errMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> listSensorValue = new List<AISensorValue>();
            bool getOK = false;
            string subPath = "";
            //引入容错性设计，使用绝对路径，将默认值设置为配置文件夹（为一切不确定因素的缓冲带）
            if (string.IsNullOrWhiteSpace(excelName))
            {
                // subPath stays empty in this case, so subPath + excelName below is just this
                // absolute path.
                excelName = AppHome.ConfigCenter + "\\MeterCare\\presetData.xls"; //  若excelName未指定，则定义若干个预制测试数据，由用户自行选择
            }
            else
            {
               subPath = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\xls\\";
               // Rejects names that resolve outside the xls folder, such as "..\\other.xls" or an
               // absolute path. The file is not opened at all in that case.
               if (!IsPathInFolder(subPath, subPath + excelName))
               {
                   statusCode = "2001";
                   errMsg = "EX2001: 未找到文件" + excelName;
                   returnObj.getMe = listSensorValue;
                   returnObj.say.statusCode = statusCode;
                   returnObj.say.errMsg = errMsg;
                   return returnObj;
               }
            }

            //读取Excel文件
            DataSet ds = ExcelToDataSet(subPath + excelName, out errMsg, sheetName);

            //将ds解析为AISensorValue格式的list
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX2001: " + errMsg;
                returnObj.getMe = listSensorValue;
                returnObj.say.statusCode = statusCode;
                returnObj.say.errMsg = errMsg;
                return returnObj;
            }
            else
            {
                // At most two sheets are used, matching the pairing convention of the cleaning
                // operations. Each sheet's name becomes the series' sensorID.
                int len = ds.Tables.Count > 2 ? 2 : ds.Tables.Count;
                for (int i = 0; i < len; i++)
                {
                    // getOK becomes true as soon as any used sheet has rows, so one non-empty
                    // sheet is enough to avoid the "no data" error.
                    if (ds.Tables[i].Rows.Count > 0) getOK = true;
                    AISensorValue item = new AISensorValue();
                    item.sensorID = ds.Tables[i].TableName;
                    // 999999 is the starting value for a minimum search. If no positive gap is
                    // found, it stays and makes the later gap filling add nothing.
                    int frequence = 999999;
                    // The step samples about ten gaps instead of all of them. For example, with
                    // 100 rows the step is 10, so the gaps checked end at rows 1, 11, 21 and so
                    // on. With fewer than 10 rows, the step is 1 and every gap is checked.
                    for (int j = 1; j < ds.Tables[i].Rows.Count; j += Math.Max(1, ds.Tables[i].Rows.Count / 10))
                    {
                        //记录开始行的上一行的时间戳
                        DataRow dr1 = ds.Tables[i].Rows[j];
                        // The "时间" column is read as text with '/' turned into '-'. It needs a
                        // date and a time separated by a space, and three time parts. For example,
                        // "2013/5/8 0:37:00" gives 2013, 5, 8, 0, 37, 0.
                        var PT = dr1["时间"].ToString().Replace('/', '-').Split(new char[] { ' ' });
                        var preTT = PT[0].Split(new char[] { '-' });//2013-5-8
                        var preTT1 = PT[1].Split(new char[] { ':' });//0:37
                        DateTime temp = new DateTime(int.Parse(preTT[0]), int.Parse(preTT[1]), int.Parse(preTT[2]), int.Parse(preTT1[0]), int.Parse(preTT1[1]), int.Parse(preTT1[2]), 0);

                        DataRow dr2 = ds.Tables[i].Rows[j-1];
                        var PT1 = dr2["时间"].ToString().Replace('/', '-').Split(new char[] { ' ' });
                        var preTT_ = PT1[0].Split(new char[] { '-' });//2013-5-8
                        var preTT1_ = PT1[1].Split(new char[] { ':' });//0:37
                        DateTime temp1 = new DateTime(int.Parse(preTT_[0]), int.Parse(preTT_[1]), int.Parse(preTT_[2]), int.Parse(preTT1_[0]), int.Parse(preTT1_[1]), int.Parse(preTT1_[2]), 0);
                        var diff = temp1.Subtract(temp).Duration();
                        // The gap is truncated to whole minutes. The smallest positive sampled gap
                        // becomes the series frequency; gaps of zero, such as duplicate
                        // timestamps, are ignored.
                        int frequenceTemp = (int)diff.TotalMinutes;
                        if (frequenceTemp < frequence && frequenceTemp > 0)
                            frequence = frequenceTemp;
                    }
                    item.dataFrequence = frequence;
                    for (int j = 0; j < ds.Tables[i].Rows.Count; j++)
                    {
                        AISensorItem aisItem = new AISensorItem();
                        DataRow dr = ds.Tables[i].Rows[j];
                        var PT = dr["时间"].ToString().Replace('/', '-').Split(new char[] { ' ' });
                        var preTT = PT[0].Split(new char[] { '-' });//2013-5-8
                        var preTT1 = PT[1].Split(new char[] { ':' });//0:37
                        DateTime temp = new DateTime(int.Parse(preTT[0]), int.Parse(preTT[1]), int.Parse(preTT[2]), int.Parse(preTT1[0]), int.Parse(preTT1[1]), int.Parse(preTT1[2]), 0);
                        // The time is re-formatted to "yyyy-MM-dd HH:mm:ss". This is the form that
                        // the gap filling and the Python read-back code split on.
                        aisItem.PT = temp.ToString("yyyy-MM-dd HH:mm:ss");
                        // The value is taken as text from the "传感器值" column. An empty cell yields
                        // an empty PV, which the script runners later skip.
                        aisItem.PV = dr["传感器值"].ToString();
                        item.sensorValue.Add(aisItem);

                        //补足数据
                        if (j < ds.Tables[i].Rows.Count - 1)   //判断当前行是否为最后一行
                        {
                            DataRow dr2 = ds.Tables[i].Rows[j + 1];
                            var PT1 = dr2["时间"].ToString().Replace('/', '-').Split(new char[] { ' ' });
                            var preTT_ = PT1[0].Split(new char[] { '-' });//2013-5-8
                            var preTT1_ = PT1[1].Split(new char[] { ':' });//0:37
                            DateTime temp1 = new DateTime(int.Parse(preTT_[0]), int.Parse(preTT_[1]), int.Parse(preTT_[2]), int.Parse(preTT1_[0]), int.Parse(preTT1_[1]), int.Parse(preTT1_[2]), 0);
                            var diff = temp.Subtract(temp1).Duration();
                            //判断两个时刻之间是否有数据缺失
                            int N = (int)diff.TotalMinutes / frequence;
                            for (int k = 1; k < N; k++)
                            {
                                AISensorItem itemTemp = new AISensorItem();
                                itemTemp.PT = temp.AddMinutes(k * frequence).ToString("yyyy-MM-dd HH:mm:ss");
                                itemTemp.PV = null;
                                item.sensorValue.Add(itemTemp);
                            }
                        }
                    }
                    listSensorValue.Add(item);
                }
                // Even with no rows, the empty series are still returned alongside the error.
                if (!getOK)
                {
                    statusCode = "2001";
                    errMsg = "EX2001: 未传入任何有效数据";
                }
                returnObj.getMe = listSensorValue;
                returnObj.say.statusCode = statusCode;
                returnObj.say.errMsg = errMsg;
                return returnObj;
            }
        }
        /// <summary>
        /// 判断路径是否位于指定文件夹内
        /// </summary>
        private static bool IsPathInFolder(string folder, string path)
        {
            // Any exception from path resolution, such as invalid characters, is treated as "not
            // inside".
            try
            {
                string baseFull = Path.GetFullPath(folder);
                // A trailing separator is appended to the base, so that a sibling folder like
                // "xls2" cannot pass a prefix check against "xls".
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFull += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                // Both paths are fully resolved, so ".." segments are applied before the
                // comparison. The comparison ignores case, as Windows paths do.
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取Excel指定工作表中的资料
        /// </summary>
        /// <param name="FileName">要获取资料的Excel文件名</param>
        /// <param name="SheetName">指定的Excel工作表，只返回指定工作表中的数据，為空时返回所有sheet的数据</param>
        /// <returns></returns>
        private DataSet ExcelToDataSet(string FileName, out string errMsg, string SheetName = "")
        {
            errMsg = "";
            DataSet ds = null;
            #region   配置不同代码版本支持不同的Excel文件
            //HDR=Yes，这代表第一行是标题，不做为资料使用 
            //HDR=NO，这代表第一行不是标题，做为资料来使用。
            //工作簿，是指一个excel文件，
            //工作表，指excel中的sheet，
            //工作表的总和构成了工作簿。
            OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder();
            // The ACE OLE DB provider reads the workbook. HDR=Yes takes the first row as column
            // names, which is how the "时间" and "传感器值" columns are found. IMEX=1 reads mixed-type
            // columns as text.
            csb.Provider = "Microsoft.ACE.OLEDB.12.0";
            csb["Extended Properties"] = "Excel 12.0; HDR=Yes; IMEX=1";
            csb.DataSource = FileName;
            string connectionString = csb.ConnectionString;
            #endregion
            try
            {
                OleDbConnection Conn = new OleDbConnection(connectionString);
                Conn.Open();
                string sqlSentence = " SELECT * FROM [Sheet1$]";
                if (!string.IsNullOrWhiteSpace(SheetName))
                //  判断是否取得Sheet名称
                {
                    // Square brackets are stripped from the sheet name, so the name cannot close
                    // the bracketed table identifier early.
                    sqlSentence = " SELECT * FROM [" + SheetName.Replace("[", "").Replace("]", "") + "$]";
                    OleDbDataAdapter odda = new OleDbDataAdapter(sqlSentence, Conn);
                    ds = new DataSet();
                    odda.Fill(ds);
                    odda.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
                else
                {
                    // The connection is closed before NPOI opens the file to list its sheets, and
                    // reopened afterwards for the per-sheet queries.
                    Conn.Close();
                    List<string> sheetNames=GetSheetNames(FileName, out errMsg);
                    // If the sheet names could not be read, ds stays null and the caller sees
                    // GetSheetNames' error text in errMsg.
                    if (sheetNames != null && sheetNames.Count > 0)
                    {
                        ds = new DataSet();
                        Conn.Open();
                        for (int i = 0; i < sheetNames.Count; i++)
                        {
                            sqlSentence = "SELECT * FROM [" + sheetNames[i] + "$]";
                            OleDbDataAdapter odda = new OleDbDataAdapter(sqlSentence, Conn);
                            // Each sheet is filled into its own DataTable named after the sheet.
                            // readSensorExcel uses that name as the sensorID.
                            odda.Fill(ds, sheetNames[i]);
                            odda.Dispose();
                        }
                        Conn.Close();
                        Conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure returns null with the exception text in errMsg. The caller checks
                // errMsg before it touches the DataSet.
                if (!string.IsNullOrWhiteSpace(ex.Message))
                {
                    errMsg = ex.Message;
                    return null;
                }
            }
            return ds;
        }
        /// <summary>
        /// 获取excel中的表单名
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public List<string> GetSheetNames(string FileName, out string errMsg)
        {
            // Returns null both when the file is missing and when reading fails, with the reason
            // in errMsg. On success it returns the names in workbook order.
            errMsg = "";
            List<string> list = new List<string>();
            if (!File.Exists(FileName))
            {
                errMsg = "未找到文件" + FileName;
                return null;
            }
            try
            {
                FileStream file = new FileStream(FileName, FileMode.Open);
                // HSSFWorkbook parses the binary .xls format; an .xlsx file fails here and falls
                // into the catch.
                HSSFWorkbook hssfworkbook = new HSSFWorkbook(file);
                if (hssfworkbook != null)
                {
                    for (int i = 0; i < hssfworkbook.NumberOfSheets; i++)
                    {
                        list.Add(hssfworkbook.GetSheetName(i));
                    }
                }
                file.Close();
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(ex.Message))
                {
                    errMsg = ex.Message;
                    return null;
                }
            }
            return list;
        }
        #endregion
        #region Test
        public Results<AISensorValue> TestCSharpPy(string sensorIds, string startTime, string endTime)
        {
            string statusCode = "";
            string errMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> list = new List<AISensorValue>();
            // Loads raw SensorHistory rows grouped by sensor. The test only proceeds when exactly
            // two sensors returned data, not merely when two IDs were passed.
            list = _GetScadaHistory(sensorIds, startTime, endTime, out errMsg, out statusCode);
            if (list.Count != 2)
            {
                returnObj.say.statusCode = "2001";
                returnObj.say.errMsg = "必须穿入两个传感器ID";
                returnObj.getMe = new List<AISensorValue>();
                return returnObj;
            }
            //先保存临时文件
            string configFolder=AppHome.CityTemp + "\\MeterCare\\";
            long ticks = DateTime.Now.Ticks;
            DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long timeStamp = (ticks - dtStart.Ticks) / 10000;
            string fileP = configFolder + "DataP" + timeStamp.ToString() + ".txt";
            string fileQ = configFolder + "DataQ" + timeStamp.ToString() + ".txt";

            FileStream fsp = File.Create(fileP);
            fsp.Seek(0, SeekOrigin.Begin);
            fsp.SetLength(0);//长度置为0同时file内容清空  
            fsp.Close();
            StreamWriter writerP = File.AppendText(fileP);
            List<AISensorItem> dataP = list[0].sensorValue;
            for (int i = 0; i < dataP.Count; i++)
            {
                // Every item is written, including blank values, because this path does no PV
                // filtering.
                writerP.WriteLine(dataP[i].PT + "," + dataP[i].PV);
            }
            writerP.Close();
            fsp.Close();

            FileStream fsq = File.Create(fileQ);
            fsq.Seek(0, SeekOrigin.Begin);
            fsq.SetLength(0);//长度置为0同时file内容清空  
            fsq.Close();
            StreamWriter writerQ = File.AppendText(fileQ);
            List<AISensorItem> dataQ = list[1].sensorValue;
            for (int i = 0; i < dataQ.Count; i++)
            {
                writerQ.WriteLine(dataQ[i].PT + "," + dataQ[i].PV);
            }
            writerQ.Close();
            fsq.Close();

            Process pr = new Process();
            pr.StartInfo.FileName = "python.exe";
            var a = @"C:\Work\TimeStampAlign.py " + fileP + " " + fileQ;
            pr.StartInfo.Arguments = a;
                pr.StartInfo.UseShellExecute = false;
            pr.StartInfo.RedirectStandardOutput = true;
            pr.StartInfo.RedirectStandardInput = true;
            pr.StartInfo.RedirectStandardError = true;
            pr.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
            pr.StartInfo.CreateNoWindow = false;
            string result = "";
            try
            {
                pr.Start();
                pr.BeginErrorReadLine();
                result = pr.StandardOutput.ReadToEnd();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                pr.Close();
            }

            //读取文件
            FileStream fs2 = new FileStream(fileP, FileMode.Open);
            StreamReader sr2 = new StreamReader(fs2);
            // The first line of each rewritten file is skipped as a header before the "time,value"
            // lines are parsed.
            string str2 = sr2.ReadLine();
            //清空
            list[0].sensorValue = new List<AISensorItem>();
            while ((str2 = sr2.ReadLine()) != null)
            {
                var line = str2.Split(new char[] { ',' });
                AISensorItem item = new AISensorItem();
                item.PT = line[0];
                item.PV = line[1] == "nan" ? null : line[1];
                list[0].sensorValue.Add(item);
            }
            sr2.Close();
            fs2.Close();

            //读取文件
            FileStream fs3 = new FileStream(fileQ, FileMode.Open);
            StreamReader sr3 = new StreamReader(fs3);
            string str3 = sr3.ReadLine();
            //清空
            list[1].sensorValue = new List<AISensorItem>();
            while ((str3 = sr3.ReadLine()) != null)
            {
                var line = str3.Split(new char[] { ',' });
                AISensorItem item = new AISensorItem();
                item.PT = line[0];
                item.PV = line[1] == "nan" ? null : line[1];
                list[1].sensorValue.Add(item);
            }
            sr3.Close();
            fs3.Close();

            returnObj.getMe = list;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            return returnObj;
        }
        public Results<AISensorValue> TestCSharpMATLAB(string sensorIds, string startTime, string endTime)
        {
            string statusCode = "";
            string errMsg = "";
            Results<AISensorValue> returnObj = new Results<AISensorValue>();
            List<AISensorValue> list = new List<AISensorValue>();
            list = _GetScadaHistory(sensorIds, startTime, endTime, out errMsg, out statusCode);
            if (list.Count != 2)
            {
                returnObj.say.statusCode = "2001";
                returnObj.say.errMsg = "必须穿入两个传感器ID";
                returnObj.getMe = new List<AISensorValue>();
                return returnObj;
            }

            returnObj.getMe = list;
            returnObj.say.statusCode = statusCode;
            returnObj.say.errMsg = errMsg;
            return returnObj;
        }
        /// <summary>
        /// Builds one series per sensor from SensorHistory. Series appear in the order each
        /// sensor's first row is returned, and the query has no ORDER BY, so the row order is the
        /// database's.
        /// </summary>
        private List<AISensorValue> _GetScadaHistory(string sensorIds, string startTime, string endTime, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            List<AISensorValue> retVal = new List<AISensorValue>();
            #region SQL
            sensorIds = sensorIds.Trim();
            List<string> ids = new List<string>();
            // Only the whole string is trimmed, so spaces around inner IDs remain. Empty entries
            // are dropped: "a,,b" gives the IDs a and b.
            ids = sensorIds.Split(',').Where(a => !string.IsNullOrEmpty(a)).ToList();

            if (string.IsNullOrEmpty(startTime))
            {
                // Missing bounds default to an early fixed start and to the current time, so
                // omitting both fetches a sensor's whole history.
                startTime = "1900-01-01 00:00:00";
            }
            if (string.IsNullOrEmpty(endTime))
            {
                endTime = DBTool.ToDateString(DateTime.Now.ToString());
            }
            // Each ID is escaped and joined with "','". Wrapped in the outer quotes of the format,
            // "a,b" becomes 'a','b'.
            sensorIds = string.Join("','", ids.Select(id => EscapeSql(id)));
            string sql = "";
            sql = string.Format(@"select SensorID,PV,PT 
                        from SensorHistory  where SensorID in ('{0}') and pt>='{1}' and PT <='{2}'", sensorIds, EscapeSql(startTime), EscapeSql(endTime));
            #endregion
            var dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                AISensorItem Item = new AISensorItem();
                // PV is rounded to four decimals before it is converted to text. For example,
                // 12.345678 becomes "12.3457".
                Item.PV = Math.Round(DBTool.ToDouble(dr["PV"]), 4).ToString();
                Item.PT = DBTool.ToDateString(dr["PT"]);
                // Finding the existing series is a linear search per row, so the cost grows with
                // rows times distinct sensors.
                var a = retVal.Find(e => e.sensorID == DBTool.ToString(dr["SensorID"]));
                if (a == null)
                {
                    AISensorValue obj = new AISensorValue();
                    obj.sensorID = DBTool.ToString(dr["SensorID"]);
                    obj.sensorValue.Add(Item);
                    retVal.Add(obj);
                }
                else
                {
                    a.sensorValue.Add(Item);
                }
            }

            return retVal;
        }

        #region 标准正态分布测试
        public Results<double> TestStandardDistribution()
        {

            // A fixed sample of scores drawn into a Gaussian distribution chart. The method's
            // result is always null, so the chart is its only output.
            var list = new List<double>{ 58, 58,59, 59, 59, 60, 60,40,67,54,33,22,88,99,66,44,55,67,87,56,98,76,45,64,78,54,35,87,90,87,90,90,87,89,78,67,78,87,67,98,65,78,67,98,76,78,86,76,56,89,90,99,100,45,78,99,87 };
            StandardDistribution sd = new StandardDistribution(list);

            sd.GetGaussianDistributionGraph(1000, 800, 100, "宋体");

            return null;
        }

        #endregion
        #endregion

        /// <summary>
        /// 内部调用：转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value stays inside a T-SQL string literal. For
            // example, ab'c becomes ab''c. A null input returns null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
