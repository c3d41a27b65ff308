/*
 * Field sets for one area's monthly water balance. DMABalance holds supply, billed and unbilled,
 * metered and unmetered, loss and meter-error parts with creator and modifier details.
 * DMABalanceHR carries a reduced set. waterBalanceData pairs two numeric values under their own
 * names.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DMABalance
    {
        public string dmaid;
        public string month;
        public double selfSupportWater;//自供水量
        public double otherSupportWater;//外供水量
        public double allSupportWater;//供水量
        public double registerWater;//抄表核算水量
        public double allLeakWater;
        public double lossWater;//漏损量
        public double billingWater;//计费水量
        public double unBillingWater;//未计费水量
        public double meteringLossWater;//计量漏损水量
        public double realLeakage;//现状测试漏失量
        public double otherLossWater;//其他漏损水量
        public double meteringBillingWater;//计费计量水量
        public double unMeteringBillingWater;//计费未计量水量
        public double meteringUnBillingWater;//计量未计费水量
        public double unMeteringUnBillingWater;//未计量未计费水量
        public double exposedLossWater;//可见漏损水量
        public double unExposedLossWater;//不可见漏损水量
        public double backgroundLossWater;//背景漏失水量
        public double containerLossWater;//容积漏失水量
        public double residentWatchError;//居民表误差
        public double unResidentWatchError;//非居民表误差
        public double xFactorLossWater;//表具误差
        public double diffSupplyAlarm;//与区域供水量监测异常
        public double leakdownAlarm;
        public double targetLeakRatio;//目标漏损率
        public string creator;//创建人
        /// <summary>
        /// createDate and modifyDate are strings, so their format is whatever the code filling them
        /// writes.
        /// </summary>
        public string createDate;
        public string modifier;//修改人
        public string modifyDate;
    }

    public class DMABalanceHR
    {
        public string dmaid;//dmaid
        public string month;
        /// <summary>
        /// Every value in DMABalanceHR is a string, unlike the doubles in DMABalance, so number
        /// formatting is left to whoever fills it.
        /// </summary>
        public string allSupportWater;//总供水量--阶段总供水量
        public string meteringBillingWater;//计量计费供水量--居民表(17D)供水量
    }

    public class waterBalanceData
    {
        public double 给水号;
        public double 核算水量;
    }

}
