namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    /// <summary>
    /// Connectivity check between a start feature and an end feature, each given by layer ID and
    /// OID.
    /// </summary>
    [System.Serializable]
    public class PwConnectionJudgeNewOpr : BaseSerialOper
    {
        /// <summary>
        /// 起点图层ID
        /// </summary>
        public int nBeginLayerID;
        /// <summary>
        /// 起点要素OID
        /// </summary>
        public int nBeginOID;
        /// <summary>
        /// 终点图层ID
        /// </summary>
        public int nEndLayerID;
        /// <summary>
        /// 终点要素OID
        /// </summary>
        public int nEndOID;
    }
}
