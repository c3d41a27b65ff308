using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Locator
{
    /// <summary>
    /// 声明交叉口定位服务数据，查询时给出当前查询的相关交叉口名称
    /// </summary>
    [DataContract]
    public class RoadCrossPos
    {
        /// <summary>
        /// 请求是否成功(true：成功，false：失败)
        /// </summary>
        [DataMember(Order = 1)]
        public bool success;

        /// <summary>
        /// 当success == false时，返回错误消息；当success == true时message的值返回"" 也就是表示返回正常
        /// </summary>
        [DataMember(Order = 2)]
        public string message;


        /// <summary>
        /// 返回当前查询的第一条路名称
        /// </summary>
        [DataMember(Order = 3)]
        public string firstRoadName;


        /// <summary>
        /// 返回当前查询的第二条路名称
        /// </summary>
        [DataMember(Order = 4)]
        public string secondRoadName;

        /// <summary>
        /// 返回交叉口定位结果的集合
        /// </summary>
        [DataMember(Order = 5)]
        public List<RoadCrossPosItem> result;

        /// <summary>
        /// 交叉口定位构造函数
        /// </summary>
        public RoadCrossPos()
        {
            // Starts empty so crossings can be added without a null check, and a query with no
            // match still returns an empty list. DataContractSerializer skips constructors when
            // deserializing, so a received result can be null.
            result = new List<RoadCrossPosItem>();
        }
    }
}
