using System.Xml.Serialization;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    /// <summary>
    ///  查询标志
    /// </summary>
    public class QUERY_FLAG
    {
        /// <summary>
        /// 第一次
        /// </summary>
        public const int FIRST = 0;
        /// <summary>
        /// 之后
        /// </summary>
        public const int NEXT = 1;
    }
    /// <summary>
    ///  查询方式
    /// </summary>
    public class QUERY_TYPE
    {
        /// <summary>
        /// 全部
        /// </summary>
        public const int All = 0;
        /// <summary>
        ///  矩形查询
        /// </summary>
        public const int RECT = 1;
        /// <summary>
        ///  圆查询
        /// </summary>
        public const int CIRCLE = 2;
        /// <summary>
        ///  多边形查询
        /// </summary>
        public const int POLYGON = 4;
        /// <summary>
        ///  拖线查询
        /// </summary>
        public const int LOCLIN = 5;
        /// <summary>
        ///  空间最近查询
        /// </summary>
        public const int POINT = 8;
        /// <summary>
        ///  点击查询
        /// </summary>
        public const int CONTION = 16;
    }

}
