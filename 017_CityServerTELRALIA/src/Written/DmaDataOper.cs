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
    /// by the fields of StationData that sortFields names. The revenue imports, the yearly non-revenue average,
    /// the alarm history syncs and the sale import from Excel are held by no file: they answer 501.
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
            var props = (sortFields ?? "").Split(',').Select(f => typeof(StationData).GetField(f.Trim())).Where(p => p != null).ToList();
            if (props.Count > 0)
            {
                Func<StationData, string> key = s => string.Join("\u0001", props.Select(p => Convert.ToString(p.GetValue(s))));
                res.getMe = ("desc".Equals(direction, StringComparison.OrdinalIgnoreCase) ? res.getMe.OrderByDescending(key) : res.getMe.OrderBy(key)).ToList();
            }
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
            return JsonConvert.DeserializeObject<List<Model.MonthlyAverageLeakageModal>>(JsonConvert.SerializeObject(new HomeOper().GetMonthlyAverageLeakagList(areaName, onlyOneMonth, out errMsg, out num)));
        }

        public Status UpdateDayHIS(string startTime, string endTime, bool isAll) { return new CityServer.DMA2.DAL.OnTimeRequestOper().UpdateDayHIS(startTime, endTime, isAll); }

        public Status InsertDayHIS(string day) { return new CityServer.DMA2.DAL.OnTimeRequestOper().InsertDayHIS(day); }

        public string UpdateUserXYByWaterNo(string layerName) { return new CityServer.SOLVEVEX.DAL.DmaDataOper().UpdateUserXYByWaterNo(layerName); }

        public string ImportExcelYSData(string filePath, string startTime, string endTime) { throw NotHeld(); }
        public Results<string> GetRevenueDataImporter() { throw NotHeld(); }
        public Results<string> GetRevenueDataImportHistroy(string man, string startTime, string endTime) { throw NotHeld(); }
        public Status AddImportRecord(string userID, string fileName, string startTime, string endTime, string notes) { throw NotHeld(); }
        public Results<double> GetYearAveNrw(string area, string time) { throw NotHeld(); }
        public Status SyncSensorAlertHistory() { throw NotHeld(); }
        public object SyncAlarmHisData(string day) { throw NotHeld(); }

        private static WebFaultException NotHeld()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
