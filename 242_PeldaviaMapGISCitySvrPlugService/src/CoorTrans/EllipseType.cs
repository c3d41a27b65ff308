namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 椭球参数集合
    /// </summary>
    public enum EllipseType
    {
        #region 代码实现
        /// <summary>
        /// 未知
        /// </summary>
        Unkonwn=-1,

        /// <summary>
        /// 北京54坐标系
        /// </summary>
        BeiJing54 = 0,

        /// <summary>
        /// 西安80坐标系
        /// </summary>
        XiAn80 = 1,

        /// <summary>
        /// WGS84坐标系
        /// </summary>
        WGS84 = 2,

        /// <summary>
        /// 2000国家大地坐标系
        /// </summary>
        CGCS2000 = 3,
        #endregion
    }
}
