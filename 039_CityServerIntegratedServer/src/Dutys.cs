using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Runtime.Serialization;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// 综治值班人
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class DutyMan
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Order = 0)]
        public int id;

        /// <summary>
        /// 姓名
        /// </summary>
        [DataMember(Order = 1)]
        public string name;
        /// <summary>
        /// 所属部门
        /// </summary>
        [DataMember(Order = 2)]
        public string department;
        /// <summary>
        /// 对应的值班类型
        /// </summary>
        [DataMember(Order = 3)]
        public BusinessType business;
        /// <summary>
        /// 角色
        /// </summary>
        [DataMember(Order = 4)]
        public string role;
    }

    /// <summary>
    /// 交接班信息
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class ChangeDuty
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Order = 0)]
        public int id;
        /// <summary>
        /// 姓名
        /// </summary>
        [DataMember(Order = 1)]
        public string name;
        /// <summary>
        /// 部门
        /// </summary>
        [DataMember(Order = 2)]
        public string department;
        /// <summary>
        /// 交接班时间
        /// </summary>
        [DataMember(Order = 3)]
        public string time;
        /// <summary>
        /// 交接班类型
        /// </summary>
        [DataMember(Order = 4)]
        public string type;
        /// <summary>
        /// 交接班事项
        /// </summary>
        [DataMember(Order = 5)]
        public string item;
        /// <summary>
        /// 是否已确认，0：否，1：是
        /// </summary>
        [DataMember(Order = 6)]
        public int isno;
        /// <summary>
        /// Order 7 places this after isno on the wire, and changing an Order value or the field
        /// name breaks clients built against the current contract. The departments travel as one
        /// string, so any list format is left to the code that fills it.
        /// </summary>
        [DataMember(Order = 7)]
        public string visibleDeparts;//日志可见部门
    }

    /// <summary>
    /// 业务类型
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class BusinessType
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Order = 0)]
        public int id;
        /// <summary>
        /// 业务类型
        /// </summary>
        [DataMember(Order = 1)]
        public string type;
    }

    /// <summary>
    /// 日志类型
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class LogType
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Order = 0)]
        public int id;
        /// <summary>
        /// 日志类型
        /// </summary>
        [DataMember(Order = 1)]
        public string type;
        /// <summary>
        /// 所属业务类型
        /// </summary>
        [DataMember(Order = 2)]
        public BusinessType business;
    }

    /// <summary>
    /// 某条日志信息
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class LogInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Order = 0)]
        public long id;
        /// <summary>
        /// 事件详情
        /// </summary>
        [DataMember(Order = 1)]
        public string info;
        /// <summary>
        /// 事件发生时间
        /// </summary>
        [DataMember(Order = 2)]
        public string time;
        /// <summary>
        /// 报告人
        /// </summary>
        [DataMember(Order = 3)]
        public string reporter;
        /// <summary>
        /// 值班人
        /// </summary>
        [DataMember(Order = 4)]
        public string onDuty;
        /// <summary>
        /// 是否置顶
        /// </summary>
        [DataMember(Order = 5)]
        public bool isTop;
        /// <summary>
        /// 是否隐藏
        /// </summary>
        [DataMember(Order = 6)]
        public bool hidden;
        /// <summary>
        /// 事件类型
        /// </summary>
        [DataMember(Order = 7)]
        public LogType type;
        /// <summary>
        /// Like visibleDeparts on ChangeDuty, this is a single string rather than a list, so both
        /// ends must use the same way of separating several departments.
        /// </summary>
        [DataMember(Order = 8)]
        public string departs;
        /// <summary>
        /// This is an int while the log's own id is a long. Members are not required, so a message
        /// without this element leaves it at 0, which cannot be told apart from an explicit 0.
        /// </summary>
        [DataMember(Order = 9)]
        public int dutyID;
    }
    /// <summary>
    /// 详细日志记录短语
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class LogTemplate
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Order = 0)]
        public int id;
        /// <summary>
        /// 短语详情
        /// </summary>
        [DataMember(Order = 1)]
        public string info;
        /// <summary>
        /// 创建者
        /// </summary>
        [DataMember(Order = 2, IsRequired = false)]
        public string creator;
        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember(Order = 3, IsRequired = false)]
        public string createtime;
        /// <summary>
        /// 所属业务类型
        /// </summary>
        [DataMember(Order = 4, IsRequired = false)]
        public BusinessType business;
    }
    /// <summary>
    /// 简洁日志记录短语
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class Phrase
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Order = 0)]
        public int id;
        /// <summary>
        /// 短语详情
        /// </summary>
        [DataMember(Order = 1)]
        public string info;
        /// <summary>
        /// 创建者
        /// </summary>
        [DataMember(Order = 2, IsRequired = false)]
        public string creator;
        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember(Order = 3, IsRequired = false)]
        public string createtime;
        /// <summary>
        /// 所属业务类型
        /// </summary>
        [DataMember(Order = 4, IsRequired = false)]
        public BusinessType business;
    }

    /// <summary>
    /// 操作结果
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class OperResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 0)]
        public bool success;
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember(Order = 1)]
        public string msg;
    }

    /// <summary>
    /// 值班信息返回对象
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class DutyResult : OperResult
    {
        /// <summary>
        /// 昨天上次值班人
        /// </summary>
        [DataMember(Order = 2)]
        public List<DutyMan> last;
        /// <summary>
        /// 今天值班人
        /// </summary>
        [DataMember(Order = 3)]
        public List<DutyMan> current;
    }

    /// <summary>
    /// 历史日志记录
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class HisLogResult : OperResult
    {
        /// <summary>
        /// 历史日志记录list
        /// </summary>
        [DataMember(Order = 2)]
        public List<LogInfo> logList;

        /// <summary>
        /// DataContractSerializer writes the inherited success and msg first, so Orders 2 and 3
        /// here continue after them. The count is sent on its own and need not match logList.Count.
        /// </summary>
        [DataMember(Order = 3)]
        public int total;
    }
    /// <summary>
    /// Members start at Order 1 with no Order 0. Only the relative order matters, so this is valid,
    /// but a new member must keep the existing sequence for current clients.
    /// </summary>
    [DataContract(Namespace = "http://www.gis-vendor.example/civ")]
    public class DutyManLogs
    {

        /// <summary>
        /// Times here, as elsewhere in these contracts, are plain strings, so the serializer
        /// neither checks nor converts their format.
        /// </summary>
        [DataMember(Order = 1)]
        public string time;

        [DataMember(Order = 2)]
        public string name;

    }

}
