namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// All values, including mileage and rates, are held as preformatted text and have no defaults,
    /// so unset fields are null.
    /// </summary>
    public class PipelinePatrol
    {
        /// <summary>
        ///责任网格
        /// </summary>
        public string 网格 { get; set; }

        /// <summary>
        ///管网覆盖里程
        /// </summary>
        public string 管网覆盖里程 { get; set; }

        /// <summary>
        ///关键点到位数
        /// </summary>
        public string 关键点到位数 { get; set; }

        /// <summary>
        ///管线覆盖率
        /// </summary>
        public string 管线覆盖率{ get; set; }

        /// <summary>
        ///第三方施工点到位率
        /// </summary>
        public string 第三方施工点到位率{ get; set; }

        /// <summary>
        ///在线时长
        /// </summary>
        public string 在线时长{ get; set; }
    }
}
