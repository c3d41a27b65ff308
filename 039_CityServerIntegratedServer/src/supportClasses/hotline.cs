/*
 * Reply shapes for data-contract serialization: daily hotline statistics, on-time counts, repair
 * and hotline event records, their paged results, and per-department values. Each field is marked
 * DataMember, so each one is written out, and the Order values fix the element order in the XML.
 * Each page result pairs a total count with one page of items.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// The contract namespace, not the CLR namespace, is the XML namespace clients see, so changing
    /// it changes what they must match.
    /// </summary>
    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class EventStatisticItem
    {
        /// <summary>
        /// Order sets the element sequence date, accept, answer, redirect. DataContractSerializer
        /// reads elements in that sequence, so renumbering changes the format that callers parse.
        /// </summary>
        [DataMember(Order = 0)]
        public string date;
        /// <summary>
        /// These are plain per-date integers; nothing here ties accept to answer plus redirect.
        /// </summary>
        [DataMember(Order = 1)]
        public int accept;
        [DataMember(Order = 2)]
        public int answer;
        [DataMember(Order = 3)]
        public int redirect;
    }

    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class InTimeItem
    {
        [DataMember(Order = 0)]
        public string date;
        /// <summary>
        /// inTime and notInTime are separate counts; total and percent are stored as supplied, not
        /// computed from them.
        /// </summary>
        [DataMember(Order = 1)]
        public int inTime;
        [DataMember(Order = 2)]
        public int notInTime;
        [DataMember(Order = 3)]
        public int total;
        [DataMember(Order = 3)]
        public double percent;
    }

    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class RepairEventItem
    {
        /// <summary>
        /// Every value here, times included, is a string, so date format and empty values depend on
        /// whoever fills the record.
        /// </summary>
        [DataMember(Order = 0)]
        public string id;
        [DataMember(Order = 1)]
        public string eventID;
        /// <summary>
        /// eventState is free text, and no set of allowed values is enforced here.
        /// </summary>
        [DataMember(Order = 2)]
        public string eventState;
        /// <summary>
        /// 上报时间
        /// </summary>
        [DataMember(Order = 3)]
        public string reportTime;
        /// <summary>
        /// 上报单位
        /// </summary>
        [DataMember(Order = 4)]
        public string reportDepart;
        /// <summary>
        /// 处理单位
        /// </summary>
        [DataMember(Order = 5)]
        public string dealDepart;
        /// <summary>
        /// 处理人员
        /// </summary>
        [DataMember(Order = 6)]
        public string dealer;
        /// <summary>
        /// 到达时间
        /// </summary>
        [DataMember(Order = 7)]
        public string arriveTime;
        /// <summary>
        /// 维护时间
        /// </summary>
        [DataMember(Order = 8)]
        public string repairTime;
        /// <summary>
        /// 事件类别
        /// </summary>
        [DataMember(Order = 9)]
        public string eventClass;
        /// <summary>
        /// 事件题目
        /// </summary>
        [DataMember(Order = 10)]
        public string eventInfo;
        /// <summary>
        /// 原因描述
        /// </summary>
        [DataMember(Order = 11)]
        public string reason;
        /// <summary>
        /// 处理结果
        /// </summary>
        [DataMember(Order = 12)]
        public string dealResult;
        /// <summary>
        /// 隐患类型
        /// </summary>
        [DataMember(Order = 13)]
        public string repairType;
        /// <summary>
        /// 处理描述
        /// </summary>
        [DataMember(Order = 14)]
        public string dealInfo;
        /// <summary>
        /// 是否按时处理
        /// </summary>
        [DataMember(Order = 15)]
        public string inTime;
        /// <summary>
        /// 突发事件等级
        /// </summary>
        [DataMember(Order = 16)]
        public string eventLevel;
    }

    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class RepairEventPageResult
    {
        /// <summary>
        /// total is set separately from list, so it need not equal list.Count, and list stays null
        /// if never assigned.
        /// </summary>
        [DataMember(Order = 0)]
        public int total;
        [DataMember(Order = 1)]
        public List<RepairEventItem> list;
    }

    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class DepartItem
    {
        /// <summary>
        /// Pairs a department name with one integer.
        /// </summary>
        [DataMember(Order = 0)]
        public string depart;
        [DataMember(Order = 1)]
        public int value;
    }

    /// <summary>
    /// Shares id, eventID, eventState, reportTime and reportDepart with RepairEventItem at the same
    /// Order positions 0 to 4. From Order 5 onward the members differ.
    /// </summary>
    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class HotlineEventInfo
    {
        /// <summary>
        /// id
        /// </summary>
        [DataMember(Order = 0)]
        public string id;
        [DataMember(Order = 1)]
        public string eventID;
        [DataMember(Order = 2)]
        public string eventState;

        /// <summary>
        /// 上报时间
        /// </summary>
        [DataMember(Order = 3)]
        public string reportTime;
        /// <summary>
        /// 上报单位
        /// </summary>
        [DataMember(Order = 4)]
        public string reportDepart;
        /// <summary>
        /// 上报人
        /// </summary>
        [DataMember(Order = 5)]
        public string reporter;
        /// <summary>
        /// 图片地址
        /// </summary>
        [DataMember(Order = 6)]
        public string pictures;
        /// <summary>
        /// 位置坐标
        /// </summary>
        [DataMember(Order = 7)]
        public string position;
        /// <summary>
        /// 事发地址
        /// </summary>
        [DataMember(Order = 8)]
        public string address;
        /// <summary>
        /// 事件类别
        /// </summary>
        [DataMember(Order = 9)]
        public string eventClass;
        /// <summary>
        /// 事件类型
        /// </summary>
        [DataMember(Order = 10)]
        public string eventType;
        /// <summary>
        /// 用户姓名
        /// </summary>
        [DataMember(Order = 11)]
        public string user;
        /// <summary>
        /// 电话
        /// </summary>
        [DataMember(Order = 12)]
        public string phone;
        /// <summary>
        /// 行政辖区
        /// </summary>
        [DataMember(Order = 13)]
        public string region;
    }

    [DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class HotlineEventPageResult
    {
        /// <summary>
        /// Same paging shape as RepairEventPageResult, holding HotlineEventInfo items.
        /// </summary>
        [DataMember(Order = 0)]
        public int total;
        [DataMember(Order = 1)]
        public List<HotlineEventInfo> list;
    }
}
