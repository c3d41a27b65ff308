namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 地球椭球体种类
    /// </summary>
    public enum EllipseType
    {
        /// <summary>
        /// 未知椭球体
        /// </summary>
        Unkonwn = -1,
        /// <summary>
        /// 北京54椭球体
        /// </summary>
        BeiJing54 = 0,
        /// <summary>
        /// 西安80椭球体
        /// </summary>
        XiAn80,
        /// <summary>
        /// WGS84椭球体
        /// </summary>
        WGS84,
        /// <summary>
        /// 2000国家大地坐标系
        /// </summary>
        CGCS2000
    }
}
