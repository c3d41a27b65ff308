using CityServer.DataTypes;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// Payload for the dispatch display. Each list is an auto-property with no initializer, so it
    /// stays null until assigned, and a consumer must check each one before iterating.
    /// </summary>
    public class DisplayDDData
    {
        /// <summary>
        /// 供水厂信息
        /// </summary>
        public List<DisplayWaterFactory> factory { get; set; }
        /// <summary>
        /// 关键点信息
        /// </summary>
        public List<DisplayWatchPoint> watchpoint { get; set; }
        /// <summary>
        /// 阀门信息
        /// </summary>
        public List<DisplayValve> valve { get; set; }
        /// <summary>
        /// 调度信息
        /// </summary>
        public List<DisplayDDWater> dispatch { get; set; }
    }
    /// <summary>
    /// One dispatch entry: a supply amount moved from a dispatching unit into an area. The area's
    /// extent is a polygon, unlike the point geometry used by the station classes.
    /// </summary>
    public class DisplayDDWater
    {
        /// <summary>
        /// 调度ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 调度单位
        /// </summary>
        public string from { get; set; }
        /// <summary>
        /// 调度区域
        /// </summary>
        public string to { get; set; }
        /// <summary>
        /// 范围
        /// </summary>
        public CityServer.DataTypes.Polygon geometry { get; set; }
        /// <summary>
        /// 供水量
        /// </summary>
        public double supply { get; set; }
    }
    /// <summary>
    /// Valve shown on the dispatch map. switchState is a plain int; no mapping of its values is
    /// enforced here.
    /// </summary>
    public class DisplayValve
    {
        /// <summary>
        /// ID
        /// </summary>
        public string stationID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public MapPoint geometry { get; set; }
        /// <summary>
        /// 开关状态
        /// </summary>
        public int switchState { get; set; }
    }

    /// <summary>
    /// Key monitoring point on the dispatch map. It carries only a pressure reading, while a water
    /// factory also carries flow, production and level.
    /// </summary>
    public class DisplayWatchPoint
    {
        /// <summary>
        /// ID
        /// </summary>
        public string stationID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public MapPoint geometry { get; set; }
        /// <summary>
        /// 压力
        /// </summary>
        public DDData1 pressure { get; set; }
    }

    /// <summary>
    /// Water factory on the dispatch map. Every reading uses the same DDData1 shape, so the display
    /// can draw them all alike.
    /// </summary>
    public class DisplayWaterFactory
    {
        /// <summary>
        /// ID
        /// </summary>
        public string stationID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public MapPoint geometry { get; set; }
        /// <summary>
        /// 压力
        /// </summary>
        public DDData1 pressure { get; set; }
        /// <summary>
        /// 流量
        /// </summary>
        public DDData1 flow { get; set; }
        /// <summary>
        /// 生产量
        /// </summary>
        public DDData1 produce { get; set; }
        /// <summary>
        /// 水厂液位
        /// </summary>
        public DDData1 waterlevel { get; set; }
        /// <summary>
        /// 水厂进水阀门状态 1：开，0：关
        /// </summary>
        public int rawwaterState { get; set; }
    }

}
