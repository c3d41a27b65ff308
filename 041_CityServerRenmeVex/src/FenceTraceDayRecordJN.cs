using CityServer.CaseCenter;
using CityServer.CaseCenter.Model;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// 巡查栅格运行记录模型
    /// </summary>
    public class FenceTraceDayRecordJN : FenceTraceDayRecord
    {
        /// <summary>
        /// 栅格内未计入巡查工时总时长(单位：小时)
        /// </summary>
        public double sumNoWorkTimeInFence;
    }
}
