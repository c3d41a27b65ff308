namespace CityServer.MelveVel
{
    /// <summary>
    /// 水量详细
    /// </summary>
    public class SaleDetail
    {
        /// <summary>
        /// 供水单号
        /// </summary>
        public string GS;

        /// <summary>
        /// 名称
        /// </summary>
        public string name;

        /// <summary>
        /// 水量
        /// </summary>
        public string waterVolume;

        /// <summary>
        /// 是否收费
        /// </summary>
        public string isCharge;

    }
}
