namespace CityServer.CaseCenter
{
    /// <summary>
    /// One dashboard tile: a caption, a numeric value, and its unit label.
    /// </summary>
    public class Overview
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Tittle { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
    }
}
