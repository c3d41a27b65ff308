using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using CityServer.DataTypes;
using System.Web.SessionState;
using CityServer.Lawer;
using Newtonsoft.Json;
namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// This is a leak monitoring station. The pressure and the two flow readings are null when the
    /// station has no such sensor.
    /// </summary>
    public class StationLeakData
    {
        /// <summary>
        /// 测站ID
        /// </summary>
        public int stationID { get; set; }

        /// <summary>
        /// 测站名称
        /// </summary>
        public string stationName { get; set; }

        /// <summary>
        /// x坐标
        /// </summary>
        public double x { get; set; }

        /// <summary>
        /// y坐标
        /// </summary>
        public double y { get; set; }

        /// <summary>
        /// 压力
        /// </summary>
        public CommonSensorValueVO yali { get; set; }

        /// <summary>
        /// 瞬时流量
        /// </summary>
        public CommonSensorValueVO ssll { get; set; }

        /// <summary>
        /// 累计流量
        /// </summary>
        public CommonSensorValueVO ljll { get; set; }
    }

    /// <summary>
    /// 漏损报警信息
    /// </summary>
    public class LeakAlarmInfo
    {
        /// <summary>
        /// 报警信息ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// 报警时间
        /// </summary>
        public string time { get; set; }

        /// <summary>
        /// 报警值
        /// </summary>
        public double value { get; set; }

        /// <summary>
        /// 是否已读
        /// </summary>
        public bool beenRead { get; set; }

        /// <summary>
        /// 报警阈值的设定
        /// </summary>
        public LeakAlarmSetting setting { get; set; }
    }

    /// <summary>
    /// 漏损报警阈值设定
    /// </summary>
    public class LeakAlarmSetting
    {
        /// <summary>
        /// 设定ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 测站ID
        /// </summary>
        public int stationID { get; set; }

        /// <summary>
        /// 测站名称
        /// </summary>
        public string stationName { get; set; }

        /// <summary>
        /// 传感器ID
        /// </summary>
        public int sensorID { get; set; }

        /// <summary>
        /// 传感器名称
        /// </summary>
        public string sensorName { get; set; }

        /// <summary>
        /// 比较方式
        /// </summary>
        public string compareType { get; set; }

        /// <summary>
        /// 比较值
        /// </summary>
        public double compareValue { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string endTime { get; set; }
    }

    /// <summary>
    /// 辖区漏损统计数据
    /// </summary>
    public class RegionLeakStatisticData
    {
        /// <summary>
        /// 辖区
        /// </summary>
        public string region { get; set; }

        /// <summary>
        /// 供水量
        /// </summary>
        public double supply { get; set; }

        /// <summary>
        /// 用水量
        /// </summary>
        public double usage { get; set; }

        /// <summary>
        /// 管网漏损率
        /// </summary>
        public double rate { get; set; }

    }

    /// <summary>
    /// 辖区巡线及事件统计
    /// </summary>
    public class PatrolMilesData
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 管线总里程
        /// </summary>
        public double pipeLength { get; set; }

        /// <summary>
        /// 已巡查里程
        /// </summary>
        public double patrolLength { get; set; }

        /// <summary>
        /// 占比
        /// </summary>
        public double rate { get; set; }
    }

    /// <summary>
    /// This class carries a colour block's boundary, the ID of the layer it sits on, and the OIDs
    /// of the records inside it. The oids list has no default, so it stays null until it is
    /// assigned.
    /// </summary>
    public class PatrolAreaData
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 色块边界
        /// </summary>
        public Polygon geometry { get; set; }

        /// <summary>
        /// 色块所在图层ID
        /// </summary>
        public int layerId { get; set; }

        /// <summary>
        /// 漏损及事件记录要素OID列表
        /// </summary>
        public List<int> oids { get; set; }
    }

    /// <summary>
    /// 辖区事件统计数据
    /// </summary>
    public class RegionEventStatisticData
    {
        /// <summary>
        /// 辖区
        /// </summary>
        public string region { get; set; }

        /// <summary>
        /// 事件数
        /// </summary>
        public int eventCount { get; set; }
    }

    /// <summary>
    /// 巡线及事件记录
    /// </summary>
    public class PatrolEventData
    {
        /// <summary>
        /// ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 事件类别
        /// </summary>
        public string eventType { get; set; }

        /// <summary>
        /// 检修内容
        /// </summary>
        public string specificType { get; set; }

        /// <summary>
        /// 反馈信息
        /// </summary>
        public string specificMatter { get; set; }

        /// <summary>
        /// 经纬度
        /// </summary>
        public MapPoint geometry { get; set; }

        /// <summary>
        /// 所属分公司
        /// </summary>
        public string region { get; set; }
    }

    /// <summary>
    /// The two lists start empty at the field. Types found for an event category can be added to
    /// them straight away.
    /// </summary>
    public class StatisEventType
    {
        /// <summary>
        /// The eventType field has no default and stays null until it is set.
        /// </summary>
        public string eventType;

        /// <summary>
        /// These lists can hold the same entry more than once if the caller does not check before
        /// adding.
        /// </summary>
        public List<string> specificType = new List<string>();

        public List<string> specificMatter = new List<string>();
    }
}
