using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;

namespace CityServer.SelveLia
{
    /// <summary>
    /// the marketing statistics (受水站 stations, business handled by type, billing, meter reading, water sold by use)
    /// that the service's Market/* operations read: no file holds the class, and nothing in the tree names the
    /// marketing system's tables or columns they come from, so each answers 501 (README.md, 032's row); the stations
    /// are ProjectOpr's (SG_BUSINESS_DICT).
    /// </summary>
    public class MarketOper
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);

        public List<StationItem> GetMarketStation(string field) => ProjectOpr.getMarketStation(field);
        public Results<MarketBizItem> GetBizDataByStation(string startTime, string endTime) => throw Pending();
        public Results<MarketBizItem> GetBizDataByType(string station, string startTime, string endTime) => throw Pending();
        public Results<MarketBizTypeItem> GetBizTypeDataByStation(string startTime, string endTime) => throw Pending();
        public Results<MonthItem> GetBizMonthData(string station, string type, string startTime, string endTime) => throw Pending();
        public Results<MarketChargeItem> GetStationWaterData(string startTime, string endTime) => throw Pending();
        public Results<MonthSellChargeItem> GetHistorySellChargeData(string startTime, string endTime) => throw Pending();
        public Results<MarketMeterItem> GetMarketMeterData(string startTime, string endTime) => throw Pending();
        public Results<MonthMeterItem> GetHistoryMeterData(string startTime, string endTime) => throw Pending();
        public Results<MonthItem> GetHistorySellWaterData(string startTime, string endTime) => throw Pending();
        public Results<MonthSellChargeItem> GetSellChargeDataByYear(string startYear, string endYear, string order) => throw Pending();
        public Results<MarketChargeItem> GetTypeWaterData(string startTime, string endTime) => throw Pending();
    }
}
