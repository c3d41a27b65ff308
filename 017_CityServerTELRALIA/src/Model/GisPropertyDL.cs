using TelnoDex;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 燃气案件实例
    /// </summary>
    public class GisPropertyDL: GisProperty
    {
        /// <summary>
        /// 完好情况
        /// </summary>
        public string checkState;
        /// <summary>
        /// 巡查人
        /// </summary>
        public string checkMan;
        /// <summary>
        /// 巡查时间
        /// </summary>
        public string checkTime;
        /// <summary>
        /// 信息反馈
        /// </summary>
        public string checkInfo;
    }
}
