namespace CityServer.Lawer.Data
{
    /// <summary>
    /// 泵站基本信息: what a pump station list and the map show of a station. Written from its
    /// users (070's PumpVQListData and PumpInfo); the station's DTU is online when PandaDTU says so.
    /// </summary>
    public class BasePump
    {
        public int id { get; set; }
        public string pumpName { get; set; }
        public string pumpType { get; set; }
        public string address { get; set; }
        public double x { get; set; }
        public double y { get; set; }
        /// <summary>前置机(DTU)编号</summary>
        public string dtuCode { get; set; }
        public bool isOnLine { get; set; }
    }
}
