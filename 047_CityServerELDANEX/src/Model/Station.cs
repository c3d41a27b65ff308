/*
 * Plain data model of a station returned by REST.GetStationList. It carries identifiers and names,
 * a 3-D position, the scale range in which the station is shown, a process diagram with its pixel
 * size, ground and viewing elevations, and an inside-view configuration string. It has no
 * behaviour of its own; all values are set by whoever builds the list.
 */
namespace CityServer.ELDANEX.Model
{
    /// <summary>
    /// Any member not assigned keeps its default: 0 for the double and int fields and null for the
    /// strings.
    /// </summary>
    public class Station
    {
        /// <summary>
        /// 站点ID
        /// </summary>
        public string stationID { get; set; }

        /// <summary>
        /// 站点类型ID
        /// </summary>
        public string stationTypeID { get; set; }

        /// <summary>
        /// 站点名称
        /// </summary>
        public string stationName { get; set; }

        /// <summary>
        /// 站点简称
        /// </summary>
        public string shortStationName { get; set; }

        /// <summary>
        /// 所属派出所
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 站点地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 站点类型
        /// </summary>
        public string stationTypeName { get; set; }

        /// <summary>
        /// 站点最小缩放比例
        /// </summary>
        public double minScale { get; set; }

        /// <summary>
        /// 站点最大缩放比例
        /// </summary>
        public double maxScale { get; set; }

        /// <summary>
        /// 站点空间位置X
        /// </summary>
        public double x { get; set; }

        /// <summary>
        /// 站点空间位置Y
        /// </summary>
        public double y { get; set; }

        /// <summary>
        /// 站点空间位置Z
        /// </summary>
        public double z { get; set; }

        /// <summary>
        /// 站点工艺图
        /// </summary>
        public string gongyitu { get; set; }

        /// <summary>
        /// 工艺图宽度
        /// </summary>
        public int width { get; set; }

        /// <summary>
        /// 工艺图高度
        /// </summary>
        public int height { get; set; }

        /// <summary>
        /// 地面高度
        /// </summary>
        public double groundElevation { get; set; }

        /// <summary>
        /// 站内视高度
        /// </summary>
        public double elevation { get; set; }

        /// <summary>
        /// 站内视角配置
        /// </summary>
        public string insideViewParam { get; set; }
    }
}
