/*
 * Passes most district metered area requests straight to query and operation objects, building a
 * new one on every call, so no state carries over between calls. Only three methods add logic of
 * their own. The station list is sorted and paged in memory after the full list is loaded. The
 * yearly NRW mean is computed from rows read directly from the DMA database. The alarm-history
 * sync turns a product result into a Status. The import and single-day alarm entry points raise an
 * HTTP 501 web fault instead of returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.DMA2.DAL;
using CityServer.DMA2.Model;
using CityServer.DMA2.SupportClasses;
using Newtonsoft.Json;

namespace CityServer.TELRALIA.DAL
{
    /// <summary>
    /// The district metered areas' jobs of the service: handed on to 019's classes that hold them (DMAQuery,
    /// HomeOper, EvaluationOper, OnTimeRequestOper) and 045's meter places; the station list paged and sorted
    /// by the fields of StationData that sortFields names; the alarm history's sync is 072's. The yearly NRW average is the mean of
    /// 019's monthly NRW forms. The revenue imports, the sound and light alarms' sync and the pressure import from Excel are held by no file: they answer 501.
    /// </summary>
    public class DmaDataOper
    {
        public Results<StationData> GetStationTree(string areaID, int diff, string stationType)
        {
            return new DMAQuery().GetStationTree(areaID, diff, stationType);
        }

        public Results<StationData> GetStationList(int pageSize, int pageIndex, string sortFields, string direction)
        {
            Results<StationData> res = new DMAQuery().GetStationList();
            // Each comma-separated name is looked up as a public field of StationData, and the
            // match is case-sensitive. Names that match no field are dropped without an error. So
            // "name, code" sorts by two fields, "Name" sorts by nothing if the field is "name",
            // and a null or empty sortFields leaves the order as loaded.
            var props = (sortFields ?? "").Split(',').Select(f => typeof(StationData).GetField(f.Trim())).Where(p => p != null).ToList();
            if (props.Count > 0)
            {
                Func<StationData, string> key = s => string.Join("\u0001", props.Select(p => Convert.ToString(p.GetValue(s))));
                // Only "desc", in any case, sorts descending; every other value, null included,
                // sorts ascending.
                res.getMe = ("desc".Equals(direction, StringComparison.OrdinalIgnoreCase) ? res.getMe.OrderByDescending(key) : res.getMe.OrderBy(key)).ToList();
            }
            // Paging happens only when both numbers are positive, and pageIndex counts from 1.
            // With pageSize 20 and pageIndex 3, the first 40 rows are skipped and the next 20
            // kept. Otherwise every row is returned and currentPageIndex is left as the query set
            // it.
            if (pageSize > 0 && pageIndex > 0)
            {
                res.getMe = res.getMe.Skip(pageSize * (pageIndex - 1)).Take(pageSize).ToList();
                res.currentPageIndex = pageIndex;
            }
            return res;
        }

        public Dictionary<string, Dictionary<string, double>> GetAreaNowFlow(string areas) { return new DMAQuery().GetAreaNowFlow(areas); }

        public Results<AlarmForm> GetAlarmFormsInfo(string areaID, string dateFrom, string dateTo) { return new DMAQuery().GetAlarmFormsInfo(areaID, dateFrom, dateTo); }

        public List<Model.ConstructItem> QueryConstructReport(string level, string buildStatus, string searchValue, string userOption, string userNum, string pipeOption, string pipeLength, string filterOffice)
        {
            // The JSON round trip copies the query's items into this namespace's
            // Model.ConstructItem by matching member names. Members with no counterpart are
            // dropped or left at their defaults.
            return JsonConvert.DeserializeObject<List<Model.ConstructItem>>(JsonConvert.SerializeObject(new DMAQuery().QueryConstructReport(level, buildStatus, searchValue, userOption, userNum, pipeOption, pipeLength, filterOffice)));
        }

        public List<FlowDataModal> GetFlowDataList(string areaName, string startTime, string endTime, out string err, out int num) { return new EvaluationOper().GetFlowDataList(areaName, startTime, endTime, out err, out num); }

        public List<StockLeakageModal> GetStockLeakageList(string areaName, string startTime, string endTime, out string err, out int num) { return new EvaluationOper().GetStockLeakageList(areaName, startTime, endTime, out err, out num); }

        public List<WaterSupplyAndSaleModal> GetWaterSupplyAndSaleList(string areaName, string startTime, string endTime, out string err, out int num) { return new EvaluationOper().GetWaterSupplyAndSaleList(areaName, startTime, endTime, out err, out num); }

        public AlarmDataModal GetAlarmDataByArea(string areaName, string startTime, string endTime, out string errMsg, out int num) { return new EvaluationOper().GetAlarmDataByArea(areaName, startTime, endTime, out errMsg, out num); }

        public List<LeakageModal> GetLeakageList(string starTime, string endTime, string areaName, string isDMA, string onlyHasSon, out string errMsg, out int num) { return new HomeOper().GetLeakageList(starTime, endTime, areaName, isDMA, onlyHasSon, out errMsg, out num); }

        public List<LDAndLLModal> GetLDAndLSL(string areaName, string startTime, string endTime, out string errMsg, out int num) { return new HomeOper().GetLDAndLSL(areaName, startTime, endTime, out errMsg, out num); }

        public List<Model.MonthlyAverageLeakageModal> GetMonthlyAverageLeakagList(string areaName, string onlyOneMonth, out string errMsg, out int num)
        {
            // Same JSON round trip as QueryConstructReport, which also turns the operation's items
            // into this namespace's model. The out values are set by the inner call before
            // serialization.
            return JsonConvert.DeserializeObject<List<Model.MonthlyAverageLeakageModal>>(JsonConvert.SerializeObject(new HomeOper().GetMonthlyAverageLeakagList(areaName, onlyOneMonth, out errMsg, out num)));
        }

        public Status UpdateDayHIS(string startTime, string endTime, bool isAll) { return new CityServer.DMA2.DAL.OnTimeRequestOper().UpdateDayHIS(startTime, endTime, isAll); }

        public Status InsertDayHIS(string day) { return new CityServer.DMA2.DAL.OnTimeRequestOper().InsertDayHIS(day); }

        public string UpdateUserXYByWaterNo(string layerName) { return new CityServer.SOLVEVEX.DAL.DmaDataOper().UpdateUserXYByWaterNo(layerName); }

        /// <summary>
        /// Throws instead of returning. The service layer sends the fault to the client as HTTP
        /// 501.
        /// </summary>
        public string ImportExcelYSData(string filePath, string startTime, string endTime) { throw NotHeld(); }
        public Results<string> GetRevenueDataImporter() { throw NotHeld(); }
        public Results<string> GetRevenueDataImportHistroy(string man, string startTime, string endTime) { throw NotHeld(); }
        public Status AddImportRecord(string userID, string fileName, string startTime, string endTime, string notes) { throw NotHeld(); }
        /// <summary>年平均产销差: the mean of an area's monthly NRW (产销差, tons) of the year in 019's NRW forms (CIV_DMA2_SaleForms_HIS).</summary>
        public Results<double> GetYearAveNrw(string area, string time)
        {
            Results<double> res = new Results<double>();
            int year;
            // Only the first four characters of time are read as the year, so anything after them
            // is ignored. A blank area, a null time or a non-numeric start gives 1001 without
            // touching the database.
            if (string.IsNullOrWhiteSpace(area) || time == null || time.Length < 4 || !int.TryParse(time.Substring(0, 4), out year))
            {
                res.say.statusCode = "1001";
                res.say.errMsg = "参数有误";
                return res;
            }
            string err;
            // The year goes in as text, matching yearTime as a string column parameter.
            // DMAQuery.DMA supplies the connection.
            System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable("select Nrw from CIV_DMA2_SaleForms_HIS where AreaName = @area and yearTime = @year", DMAQuery.DMA,
                new[] { new System.Data.SqlClient.SqlParameter("@area", area), new System.Data.SqlClient.SqlParameter("@year", year.ToString()) }, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                res.say.statusCode = "1004";
                res.say.errMsg = err;
                return res;
            }
            double value;
            // Each row's Nrw holds comma-separated monthly values, and every row of the year is
            // flattened into one list. Entries that don't parse are skipped. For example
            // "10,20,,x" yields 10 and 20, with mean 15.
            List<double> months = dt.Rows.Cast<System.Data.DataRow>().SelectMany(r => Convert.ToString(r["Nrw"]).Split(','))
                .Where(v => double.TryParse(v, out value)).Select(double.Parse).ToList();
            // When no value parses, the result is 0 with the success status. Otherwise the mean is
            // rounded to two decimals.
            res.getMe.Add(months.Count > 0 ? Math.Round(months.Average(), 2) : 0);
            return res;
        }
        /// <summary>同步报警历史数据: 072's job of that name (Product.SyncAlarmHisData), yesterday's readings replayed into SensorAlertHistory.</summary>
        public Status SyncSensorAlertHistory()
        {
            // The returned object is cast directly, so any other result type raises an
            // InvalidCastException to the caller.
            ProductResults<string> res = (ProductResults<string>)CityServer.SCADAServer.Product.SyncAlarmHisData();
            // A null errMsg becomes an empty string, so callers always get text.
            return new Status { statusCode = res.statusCode, errMsg = res.errMsg ?? "" };
        }
        public object SyncAlarmHisData(string day) { throw NotHeld(); }

        /// <summary>
        /// Builds the fault but does not raise it; each caller throws it, so the throw appears at
        /// the call site.
        /// </summary>
        private static WebFaultException NotHeld()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
