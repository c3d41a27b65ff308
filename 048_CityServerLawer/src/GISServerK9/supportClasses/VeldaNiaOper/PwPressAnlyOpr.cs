namespace CityServer.Lawer.GISServerK9.supportClasses.VeldaNiaOper
{
    /// <summary>
    /// Low pressure valve shutoff analysis; same fields as PwLowPressAnlyOpr.
    /// </summary>
    [System.Serializable]
    /// <summary>
    /// 低压管网阀门停输分析
    /// </summary>
    public class PwPressAnlyOpr : BaseSerialOper
    {
        /// <summary>
        /// 上报停气事故发生的位置点
        /// </summary>
        public D_Dot pntDot;
        /// <summary>
        /// 上报停气事故的图层ID
        /// </summary>
        public int nLayerID;
        /// <summary>
        /// 上报停气事故的图层要素ID
        /// </summary>
        public int nOID;
        /// <summary>
        /// 是否导出excell，1：导出，0：不导出
        /// </summary>
        public int bIsExport;
        /// <summary>
        /// 需要失效的阀门(OID)列表，OID之间用逗号分隔
        /// </summary>
        public string strInvalidValves;
    }
}
