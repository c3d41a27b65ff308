namespace CityServer.RenmeVex
{
    /// <summary>
    /// 分区以及分区的状态
    /// </summary>
    public class PojStatu
    {
        /// <summary>
        /// 分区代码
        /// </summary>
        public int pojId;
        /// <summary>
        /// 分区名称
        /// </summary>
        public string pojName;
        /// <summary>
        /// Area outline stored as text; its format is left to the map side.
        /// </summary>
        public string rings;
        /// <summary>
        /// 分区状态：繁忙 空闲
        /// </summary>
        public string status;
    }
}
