namespace CityServer.DMA2.Model
{
    /// <summary>
    /// 区域和测站信息
    /// </summary>
    public class AreaAndStationModal
    {
        /// <summary>
        /// Area identifier kept as a string, unlike MinFlow.AreaID, which is an int.
        /// </summary>
        public string areaId;
        public string areaName;
        ///<summary>
        /// 测站id
        ///</summary>
        public string station;
        ///<summary>
        /// 营业所代码
        ///</summary>
        public string business;
        ///<summary>
        /// 区域位置
        ///</summary>
        public string areaPos;
        ///<summary>
        /// 区域级别
        ///</summary>
        public string areaLevel;
        ///<summary>
        /// 区域状态
        ///</summary>
        public string areaState;
    }
}
