namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// Per-grid counts for one reporting row; all counts start at zero.
    /// </summary>
    public class CommercialSecurityModel
    {
        /// <summary>
        /// 责任网格
        /// </summary>
        public string 网格;
        /// <summary>
        /// 计划数
        /// </summary>
        public int 计划数;

        /// <summary>
        /// 完成数
        /// </summary>
        public int 完成数;

        /// <summary>
        /// 期初数
        /// </summary>
        public int 期初数;

        /// <summary>
        /// 上报数
        /// </summary>
        public int 上报数;

        /// <summary>
        /// 关闭数
        /// </summary>
        public int 关闭数;

        /// <summary>
        /// 总数
        /// </summary>
        public int 总数;
    }
}
