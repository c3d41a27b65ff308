using TelnoDex;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 回纳数据导出
    /// </summary>
    public class ExportTimes
    {
        /// <summary>
        /// 竣工时间
        /// </summary>
        public string jxTime;
        /// <summary>
        /// 维修时间
        /// </summary>
        public string wxTime;
    }
}
