using System.Runtime.Serialization;

namespace RalveNia.DAL.ValdaLia
{
    /// <summary>
    /// An incoming hotline record; EventState and EventType hold ids as strings, not numbers, so ""
    /// and null are both possible.
    /// </summary>
    [DataContract]
    public class HotlineEvent
    {
        [DataMember(Order = 1)]
        public int ID { get; set; }
        /// <summary>
        /// 事件状态ID
        /// </summary>        
        [DataMember(Order = 2)]
        public string EventState { get; set; }
        /// <summary>
        /// 事件类型ID
        /// </summary>  
        [DataMember(Order = 3)]
        public string EventType { get; set; }
        /// <summary>
        /// 案件类别
        /// </summary>        
        [DataMember(Order = 4)]
        public string EventCategory { get; set; }
        /// <summary>
        /// 反映时间
        /// </summary>
        [DataMember(Order = 5)]
        public string ReportTime { get; set; }
        /// <summary>
        ///客户编号
        /// </summary>
        [DataMember(Order = 6)]
        public string CustomerNo { get; set; }
        /// <summary>
        /// 联系人电话
        /// </summary>
        [DataMember(Order = 7)]
        public string PhoneNo { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        [DataMember(Order = 8)]
        public string CustomerName { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        [DataMember(Order = 9)]
        public string CustomerAddr { get; set; }
        /// <summary>
        /// 信息类型
        /// </summary>
        [DataMember(Order = 10)]
        public string InfoType { get; set; }
        /// <summary>
        /// 派发部门
        /// </summary>
        [DataMember(Order = 11)]
        public string SendDpt { get; set; }
        /// <summary>
        /// 案件内容
        /// </summary>
        [DataMember(Order = 12)]
        public string EventContent { get; set; }
    }
}
