using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.EFModel;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// 日常巡检反馈中的管线记录表
    /// </summary>
    [DataContract]
    public class PatrolFBData
    {
        /// <summary>
        /// 巡检区域名称
        /// </summary>
        [DataMember(Order = 1)]
        public string AreaName { get; set; }
        /// <summary>
        /// 压力等级
        /// </summary>
        [DataMember(Order = 2)]
        public string PressLevel { get; set; }
        /// <summary>
        /// 时间段
        /// </summary>
        [DataMember(Order = 3)]
        public string TimePart { get; set; }
        /// <summary>
        /// 巡检情况
        /// </summary>
        [DataMember(Order = 4)]
        public string Condition { get; set; }
        /// <summary>
        /// 漏气点位
        /// </summary>
        [DataMember(Order = 5)]
        public string LeakPosition { get; set; }
    }

    /// <summary>
    /// 施工巡检表数据
    /// </summary>
    [DataContract]
    public class ConstructFBData
    {
        /// <summary>
        /// 施工单位
        /// </summary>
        [DataMember(Order = 1)]
        public string ConstructAreaName { get; set; }
        /// <summary>
        /// 压力等级
        /// </summary>
        [DataMember(Order = 2)]
        public string PressLevel { get; set; }
        /// <summary>
        /// 施工队伍
        /// </summary>
        [DataMember(Order = 3)]
        public string ConstructParty { get; set; }
        /// <summary>
        /// 施工人欧联系电话
        /// </summary>
        [DataMember(Order = 4)]
        public string Tel { get; set; }
    }

    /// <summary>
    /// 巡检日报返回数据
    /// </summary>
    [DataContract]
    public class PatrolDailyDataResult : Rnt
    {
        /// <summary>
        /// Both lists start empty so a day with no records sends empty lists. A deserialized
        /// instance skips this constructor, though.
        /// </summary>
        public PatrolDailyDataResult()
        {
            // Lists a pipeline patrol table on the same report.
            PatrolFBDataList  = new List<PatrolFBData>();
            // Lists a construction-site patrol table on the same report.
            ConstructFBDataList = new List<ConstructFBData>();
        }
        /// <summary>
        /// 巡检日期
        /// </summary>
        [DataMember(Order = 1)]
        public string PatrolDate { get; set; }
        /// <summary>
        /// 天气情况
        /// </summary>
        [DataMember(Order = 2)]
        public string Weather { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        [DataMember(Order = 3)]
        public string StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        [DataMember(Order = 4)]
        public string EndTime { get; set; }
        /// <summary>
        /// 巡检队伍
        /// </summary>
        [DataMember(Order = 5)]
        public string TeamName { get; set; }
        /// <summary>
        /// 巡检人员
        /// </summary>
        [DataMember(Order = 6)]
        public string PatrolMan { get; set; }
        /// <summary>
        /// 巡检区域
        /// </summary>
        [DataMember(Order = 7)]
        public string PatrolArea { get; set; }
        /// <summary>
        /// 巡检管线记录
        /// </summary>
        [DataMember(Order = 8)]
        public List<PatrolFBData> PatrolFBDataList { get; set; }
        /// <summary>
        /// 施工巡检记录
        /// </summary>
        [DataMember(Order = 9)]
        public List<ConstructFBData> ConstructFBDataList { get; set; }
        /// <summary>
        /// 其他记录
        /// </summary>
        [DataMember(Order = 9)]
        public string OtherContent { get; set; }
    }
}
