using System.Runtime.Serialization;

namespace RalveNia.DAL.ValdaLia
{
    /// <summary>
    /// A delay request plus a copy of the case details; Orders 5 to 7 are unused, which is allowed
    /// since only relative order matters.
    /// </summary>
    [DataContract]
    public class DelayCase
    {
        [DataMember(Order = 1)]
        public int ID { get; set; }
        /// <summary>
        /// 案件来源
        /// </summary>
        [DataMember(Order = 2)]
        public string EventSource { get; set; }
        /// <summary>
        /// 案件ID
        /// </summary>
        [DataMember(Order = 3)]
        public int EventID { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        [DataMember(Order = 4)]
        public string CaseNo { get; set; }

        /// <summary>
        /// 处理时限
        /// </summary>
        [DataMember(Order = 8)]
        public int ProcessTimeLimit { get; set; }
        /// <summary>
        /// 待办时限
        /// </summary>
        [DataMember(Order = 9)]
        public int ReadTimeLimit { get; set; }

        /// <summary>
        /// 操作地址
        /// </summary>
        [DataMember(Order = 10)]
        public string Position { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [DataMember(Order = 11)]
        public string Remark { get; set; }
        /// <summary>
        /// 案件类别
        /// </summary>
        [DataMember(Order = 12)]
        public string EventCategory { get; set; }
        /// <summary>
        /// 反映时间
        /// </summary>
        [DataMember(Order = 13)]
        public string ReportTime { get; set; }
        /// <summary>
        /// 用户编号
        /// </summary>
        [DataMember(Order = 14)]
        public string CustomerNo { get; set; }
        /// <summary>
        /// 报修电话
        /// </summary>
        [DataMember(Order = 15)]
        public string PhoneNo { get; set; }
        /// <summary>
        /// 报修人
        /// </summary>
        [DataMember(Order = 16)]
        public string CustomerName { get; set; }
        /// <summary>
        /// 操作地址
        /// </summary>
        [DataMember(Order = 17)]
        public string CustomerAddr { get; set; }
        /// <summary>
        /// 信息类型
        /// </summary>
        [DataMember(Order = 18)]
        public string InfoType { get; set; }
        /// <summary>
        /// 派发部门
        /// </summary>
        [DataMember(Order = 19)]
        public string SendDpt { get; set; }
        /// <summary>
        /// 案件内容
        /// </summary>
        [DataMember(Order = 20)]
        public string EventContent { get; set; }
        /// <summary>
        /// 派发时间
        /// </summary>
        [DataMember(Order = 21)]
        public string DispatchTime { get; set; }
        /// <summary>
        /// 环节名称
        /// </summary>
        [DataMember(Order = 22)]
        public string CaseStep { get; set; }
        /// <summary>
        /// 延时单编号
        /// </summary>
        [DataMember(Order = 23)]
        public string DelayCaseNo { get; set; }

        /// <summary>
        /// 申请人
        /// </summary>
        [DataMember(Order = 24)]
        public string Applicator { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        [DataMember(Order = 25)]
        public string ApplicationTime { get; set; }


        /// <summary>
        /// 当前保修时限
        /// </summary>
        [DataMember(Order = 26)]
        public string CurrentEndTime { get; set; }

        /// <summary>
        /// 延时时长
        /// </summary>
        [DataMember(Order = 27)]
        public string DelayTimeLength { get; set; }

        /// <summary>
        /// 延时理由
        /// </summary>
        [DataMember(Order = 28)]
        public string Reason { get; set; }

        /// <summary>
        /// Highest Order, so ID0 is always written last in a delay request.
        /// </summary>
        [DataMember(Order = 29)]
        public int ID0 { get; set; }

    }
}
