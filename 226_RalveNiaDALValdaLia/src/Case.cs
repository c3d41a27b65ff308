/*
 * Holds one case record as a flat set of string and int properties, marked for DataContract
 * serialization so it can travel in the CaseList of QueryCaseResult. Every property is a plain
 * get/set with no validation, so nulls and empty strings pass through unchanged. The Order values
 * on the DataMember attributes set the sequence of elements in the serialized output, so
 * renumbering them changes the wire order that consumers may rely on.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.ValdaLia
{
    /// <summary>
    /// Only members marked DataMember are serialized under DataContract rules, so a new property
    /// added without the attribute is left out of the output.
    /// </summary>
    [DataContract]
    public class Case
    {        
        /// <summary>
        /// Integer key of the record; it stays 0 when nothing sets it or no value arrives during
        /// deserialization.
        /// </summary>
        [DataMember(Order = 1)]
        public int ID { get; set; }
        /// <summary>
        /// 案件类别
        /// </summary>        
        [DataMember(Order = 2)]
        public string EventCategory { get; set; }
        /// <summary>
        /// 反映时间
        /// </summary>
        [DataMember(Order = 3)]
        public string ReportTime { get; set; }
        /// <summary>
        /// 用户编号
        /// </summary>
        [DataMember(Order = 4)]
        public string CustomerNo { get; set; }
        /// <summary>
        /// 报修电话
        /// </summary>
        [DataMember(Order = 5)]
        public string PhoneNo { get; set; }
        /// <summary>
        /// 报修人
        /// </summary>
        [DataMember(Order = 6)]
        public string CustomerName { get; set; }
        /// <summary>
        /// 操作地址
        /// </summary>
        [DataMember(Order = 7)]
        public string CustomerAddr { get; set; }
        /// <summary>
        /// 信息类型
        /// </summary>
        [DataMember(Order = 8)]
        public string InfoType { get; set; }
        /// <summary>
        /// 派发部门
        /// </summary>
        [DataMember(Order = 9)]
        public string SendDpt { get; set; }
        /// <summary>
        /// 案件内容
        /// </summary>        
        [DataMember(Order = 10)]
        public string EventContent { get; set; }

        /// <summary>
        /// Flow and activity identifiers are strings here, whereas MobileTask keeps FlowID and
        /// ActiveID as ints, so values must be converted when copying between the two.
        /// </summary>
        [DataMember(Order = 11)]
        public string FlowId { get; set; }

        [DataMember(Order = 12)]
        public string FlowName { get; set; }

        [DataMember(Order = 12)]
        public string ActivityId { get; set; }       
       
        [DataMember(Order = 13)]
        public string ActivityName { get; set; }
       
        [DataMember(Order = 14)]
        public string ManageManId { get; set; }
        
        [DataMember(Order = 15)]
        public string ManageManName { get; set; }

        [DataMember(Order = 16)]
        public string ManageAdvise { get; set; }

        /// <summary>
        /// A second integer identifier kept alongside ID; this class never sets either one from the
        /// other.
        /// </summary>
        [DataMember(Order = 17)]
        public int ID0 { get; set; }

        [DataMember(Order = 18)]
        public string CaseNo { get; set; }
        
        [DataMember(Order = 19)]
        public string HotTransactionManID { get; set; }
        
        [DataMember(Order = 20)]
        public string HotTransactionMan { get; set; }

        [DataMember(Order = 21)]
        public string LastActivityName { get; set; }

        [DataMember(Order = 22)]
        public string EventSource { get; set; }

        [DataMember(Order = 23)]
        public string FixMan { get; set; }

        /// <summary>
        /// Times such as this one are held as strings, so serialization does no date parsing or
        /// format check and sends the text exactly as it was set.
        /// </summary>
        [DataMember(Order = 24)]
        public string FixEndTime { get; set; }

        [DataMember(Order = 24)]
        public string FixMethod { get; set; }        
    }
}
