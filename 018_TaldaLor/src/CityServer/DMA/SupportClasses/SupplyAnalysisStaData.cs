/*
 * Carries one area's supply analysis figures as public doubles. The ratio and rate fields sit
 * beside their amounts and are not computed from them here.
 */
namespace CityServer.DMA.SupportClasses
{
    public class SupplyAnalysisStaData
    {
        public string parentName;
        public string areaName;
        public string id;
        //供水量(售水量、免费供水量、制水量、用水量合计、NRW)
        public double supply;
        public double sellWater;
        public double sellRatio;
        public double freeWater;
        public double freeRatio;
        public double useTotal;
        public double nrw;
        public double nrwRate;
        //(漏损量、漏损率)
        public double leakageWater;
        public double leakageRate;
        public double leakageRateHb;
        public double leakageRateTb;
    }
}
