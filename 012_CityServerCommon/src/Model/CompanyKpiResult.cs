/*
 * One KPI line for a month as filled by GetCompanyKpiData, with month held as yyyy-MM text.
 */
namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// 公司KPI：某月一项指标的实际值、目标值和完成率（百分数，两位小数；目标为0时为空）
    /// </summary>
    public class CompanyKpiResult
    {
        public string month;
        public string name;
        public string unit;
        public double value;
        public double target;
        public string rate;
    }
}
