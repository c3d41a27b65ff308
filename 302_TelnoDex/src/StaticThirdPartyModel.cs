namespace TelnoDex
{
    /// <summary>
    /// Every count here is a string, unlike the int counts in the other report models; numeric use
    /// needs parsing.
    /// </summary>
    public class StaticThirdPartyModel
    {
        /// <summary>
        /// 第三方施工总数
        /// </summary>
        public string 第三方施工总数 { get; set; }
        /// <summary>
        /// 新增数
        /// </summary>
        public string 新增数 { get; set; }
        /// <summary>
        /// 关闭施工数
        /// </summary>
        public string 关闭施工数 { get; set; }
        /// <summary>
        /// 监护数
        /// </summary>
        public string 监护数 { get; set; }
        /// <summary>
        /// 巡视反馈数
        /// </summary>
        public string 巡视反馈数 { get; set; }
        /// <summary>
        /// 管控反馈数
        /// </summary>
        public string 管控反馈数 { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string 企业名称 { get; set; }
    }
}
