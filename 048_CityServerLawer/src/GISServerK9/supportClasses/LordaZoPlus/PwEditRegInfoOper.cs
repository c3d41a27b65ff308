namespace CityServer.Lawer.GISServerK9.supportClasses.LordaZoPlus
{
    /// <summary>
    /// Patrol area edit request; not marked Serializable, unlike most sibling requests.
    /// </summary>
    public class PwEditRegInfoOper:BaseSerialOper
    {
        /// <summary>
        /// 巡线图层名称
        /// </summary>
        public string strLayerName;
        /// <summary>
        /// 巡线图层关键字，必须是Int32位
        /// </summary>
        public string strKeyFldName;
        /// <summary>
        /// 巡线区域信息，为json串
        /// </summary>
        public string strRegGeomInfo;
    }
}
