namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// 巡线GIS更新数据
    /// </summary>
    public class GISUpdateModel
    {
        /// <summary>
        /// 上报人
        /// </summary>
        public string Reporter { get; set; }

        /// <summary>
        /// 上报次数
        /// </summary>
        public int ReprortNum { get; set; }

        /// <summary>
        /// 巡线按时完成率
        /// </summary>
        public int OntimeRate { get; set; }

        /// <summary>
        /// Gives the reporter an empty string rather than null. The counters start at zero, so a
        /// report with no patrol data still has a reporter and shows zero counts.
        /// </summary>
        public GISUpdateModel()
        {
            this.Reporter = "";
            this.ReprortNum = 0;
            this.OntimeRate = 0;
        }
    }
}
