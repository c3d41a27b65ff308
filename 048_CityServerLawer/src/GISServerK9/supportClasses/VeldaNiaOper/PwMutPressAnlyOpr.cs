namespace CityServer.Lawer.GISServerK9.supportClasses.VeldaNiaOper
{
    /// <summary>
    /// Medium pressure repair analysis.
    /// </summary>
    [System.Serializable]
    /// <summary>
    /// 中压抢修分析
    /// </summary>
    public class PwMutPressAnlyOpr : BaseSerialOper
    {
        /// <summary>
        /// "LayerID:OID;LayerID:OID"
        /// </summary>
        public string strBreakInfo;
        /// <summary>
        /// 需要失效的阀门(OID)列表，OID之间用逗号分隔
        /// </summary>
        public string strInvalidValves;
        /// <summary>
        /// 是否导出excell，1：导出，0：不导出
        /// </summary>
        public int bIsExport;
    }
}
