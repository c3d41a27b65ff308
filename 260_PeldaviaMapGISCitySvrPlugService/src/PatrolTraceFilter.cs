using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 轨迹过滤器
    /// </summary>
    public class PatrolTraceFilter
    {
        /// <summary>
        /// 上报时间
        /// </summary>
        public DateTime ReportTime;

        public PatrolTraceFilter()
        { }
    }
}
