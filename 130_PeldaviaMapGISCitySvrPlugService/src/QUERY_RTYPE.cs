namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 要素记录选择(enum)
    /// </summary>
    public enum QUERY_RTYPE : short
    {
        /// <summary>
        /// 所有的记录
        /// </summary>
        QUERY_ALL = 0,

        /// <summary>
        /// 矩形区域
        /// </summary>
        QUERY_RECT = 1,

        /// <summary>
        /// 圆
        /// </summary>
        QUERY_CIRCLE = 2,

        /// <summary>
        /// 空间多边形域
        /// </summary>
        QUERY_POLYGON = 4,

        /// <summary>
        /// 线串附近
        /// </summary>
        QUERY_LOCLIN = 5,

        /// <summary>
        /// The values are not contiguous and travel as short numbers, so existing numbers must not
        /// be renumbered.
        /// </summary>
        QUERY_POINT = 8,

        /// <summary>
        /// 满足条件的记录
        /// </summary>
        QUERY_CONTION = 16,

        /// <summary>
        /// The geometry kinds of a single-device query (302's LordaZoOper names them so): a clicked
        /// point with its radius, a line or polygon, a rectangle, and no geometry.
        /// </summary>
        enumGEO_POINT = QUERY_CIRCLE,
        enumGEO_LINEPOLY = QUERY_POLYGON,
        enumGEO_RECT = QUERY_RECT,
        enumGEO_SPECIAL = QUERY_ALL,
    };
}
