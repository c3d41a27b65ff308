namespace TelnoDex
{
    /// <summary>
    /// 隐患统计表Model
    /// </summary>
    public class HiddenDangerModel
    {
        /// <summary>
        /// 企业
        /// </summary>
        public string 企业 { get; set; }
        /// <summary>
        /// 站点
        /// </summary>
        public string 站点 { get; set; }
        /// <summary>
        /// 片区
        /// </summary>
        public string 片区 { get; set; }
        /// <summary>
        /// 上阶段遗留
        /// </summary>
        public int 上阶段遗留 { get; set; }
        /// <summary>
        /// 新增隐患
        /// </summary>
        public int 新增隐患 { get; set; }
        /// <summary>
        /// 完成隐患
        /// </summary>
        public int 完成隐患 { get; set; }
        /// <summary>
        /// 遗留隐患
        /// </summary>
        public int 遗留隐患 { get; set; }
        /// <summary>
        /// 超期未处理
        /// </summary>
        public int 超期未处理 { get; set; }
        /// <summary>
        /// 链接
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 隐患类型
        /// </summary>
        public string 隐患类型 { get; set; }
    }
}
