using System.Collections.Generic;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 项目案件统计实体
    /// </summary>
    public class ProjecStatis
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        public string pojName;
        /// <summary>
        /// 项目区域
        /// </summary>
        public string pojArea;
        /// <summary>
        /// 管径
        /// </summary>
        public string gj;
        /// <summary>
        /// 动迁户数
        /// </summary>
        public string people;
        /// <summary>
        /// 设备统计
        /// </summary>
        public Dictionary<string, int> points;
        /// <summary>
        /// 管线统计
        /// </summary>
        public Dictionary<string, double> lines;
    }
}
