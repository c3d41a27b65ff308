using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 查询类(按点、线、面）的类型
    /// </summary>
    public enum QUERY_RTYPE : Int16
    {
        /// <summary>
        /// 按全图查所有
        /// </summary>
        QUERY_ALL = 0,

        /// <summary>
        /// 按矩形区域查
        /// </summary>
        QUERY_RECT = 1,

        /// <summary>
        /// 按圆区域查
        /// </summary>
        QUERY_CIRCLE = 2,

        /// <summary>
        /// 按多边形区域查（多边形 属性 图形表)
        /// </summary>
        QUERY_POLYGON = 4,

        /// <summary>
        /// 在按种子点查
        /// </summary>
        QUERY_LOCLIN = 5,

        /// <summary>
        /// 按种子点查点
        /// </summary>
        QUERY_POINT = 8,

        /// <summary>
        /// 按属性查
        /// </summary>
        QUERY_CONTION = 16
    }
    /// <summary>
    /// Paging flag: first page or next page of a query.
    /// </summary>
    public enum QUERY_FLG : int
    {
        QUERY_FIRST = 0,
        QUERY_NEXT = 1
    }
}
