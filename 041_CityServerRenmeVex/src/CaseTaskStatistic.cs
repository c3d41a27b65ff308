namespace CityServer.RenmeVex
{
   /// <summary>
   /// Per-station counts of cases under construction and finished, kept as strings.
   /// </summary>
   public class CaseTaskStatistic
    {
        /// <summary>
        /// 营业所
        /// </summary>
        public string station { get; set; }
        /// <summary>
        /// 正在施工
        /// </summary>
        public string doing { get; set; }
        /// <summary>
        /// 施工完成
        /// </summary>
        public string finish { get; set; }

    }
}
