using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer;

using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 得到管段计划巡检经过的点
    /// </summary>
    [DataContract]
    public class RtnRegArrivelPoints
    {
        /// <summary>
        /// 操作是否成功
        /// </summary>
        [DataMember(Order=1)]
        public bool isSuccess { get; set; }
        /// <summary>
        /// 失败原因信息
        /// </summary>
        [DataMember(Order=2)]
        public string Msg { get; set; }
        /// <summary>
        /// 到达管段管线的点集合结构
        /// </summary>
        [DataMember(Order=3)]
        public List<RegArrivelPoint> arrivelPoints { get; set; }
        /// <summary>
        /// Nothing is initialised here, so arrivelPoints stays null until it is assigned.
        /// </summary>
        public RtnRegArrivelPoints()
        {
        }

    }
    /// <summary>
    /// 管段点结构
    /// </summary>
    [DataContract]
    public class RegArrivelPoint
    {
        /// <summary>
        /// 检查管段
        /// </summary>
        [DataMember(Order=1)]
        public int regID;
        /// <summary>
        /// 巡检任务
        /// </summary>
        [DataMember(Order=2)]
        public int taskID;
        /// <summary>
        /// 管段经过点的坐标
        /// </summary>
        [DataMember(Order=3)]
        public MapPoint point;
     
  
    }
    /// <summary>
    /// 分公司管段到达次数汇总结果
    /// </summary>
    [DataContract]
    public class RtnPipeArrivelSum
    {
        /// <summary>
        /// 操作是否成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }
        /// <summary>
        /// 失败原因信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }
        /// <summary>
        /// 分公司管段到达次数汇总结果集合
        /// </summary>
        [DataMember(Order = 3)]
        public List<RegArrivelInfo> arrivelInfoList { get; set; }
        /// <summary>
        /// arrivelInfoList stays null until it is assigned.
        /// </summary>
        public RtnPipeArrivelSum()
        {
        }
    }
    /// <summary>
    /// The plan counts pair with the actual counts, arrivelCount with arrivelSum and
    /// arrivelCountToday with arrivelSumToday.
    /// </summary>
    [DataContract]
    public class RegArrivelInfo
    {
        /// <summary>
        /// 检查管段
        /// </summary>
        [DataMember(Order = 1)]
        public int regID;
        /// <summary>
        /// 计划:经过次数
        /// </summary>
        [DataMember(Order = 2)]
        public int arrivelCount;
        /// <summary>
        /// 实际: 经过次数
        /// </summary>
        [DataMember(Order = 3)]
        public int arrivelSum;
        /// <summary>
        /// 计划: 经过次数(当天)
        /// </summary>
        [DataMember(Order = 4)]
        public int arrivelCountToday;
        /// <summary>
        /// 实际: 经过次数(当天)
        /// </summary>
        [DataMember(Order = 5)]
        public int arrivelSumToday;
    }
}
