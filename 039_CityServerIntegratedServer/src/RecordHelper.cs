/*
 * Declares data contracts for record lists: four record types, an id-and-text pair, and four
 * result types that each add a list of one record type and an integer total to OperResult. All
 * share one explicit contract namespace, so serialized names do not depend on the CLR namespace,
 * and changing it changes what clients must send and expect. Every record keys on a long id and
 * keeps its times as strings.
 */
using System.Collections.Generic;

namespace CityServer.IntegratedServer
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class SimpleRecord
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public long id;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string fileName;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string reporter;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string department;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string reportTime;//上报时间
    }
    /// <summary>
    /// Repeats SimpleRecord's five members with the same names and orders, then adds childName and
    /// parentName at 5 and 6. It does not derive from SimpleRecord, so changes to one must be
    /// copied to the other to keep their shapes aligned.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class commonFiles
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public long id;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string fileName;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string reporter;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string department;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string reportTime;//上报时间
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string childName;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string parentName;
    }


    /// <summary>
    /// reportTime comes last here, at Order 9, after reporter and department.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class SecurityRecord
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public long id;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string target;//检查单位 

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string checkType;//检查类型

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string checkInfo;//检查信息

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string fixInfo;//整改信息

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string recheckInfo;//复查信息

        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string checkTime;//检查日期

        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public string reporter;//检查单位 人员

        [System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public string department;//所属部门

        [System.Runtime.Serialization.DataMemberAttribute(Order = 9)]
        public string reportTime;//上报时间
    }

    /// <summary>
    /// Member order differs from SecurityRecord: reportTime sits at Order 6, before reporter and
    /// department. Code that maps columns by position must therefore follow each class's own order.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class DangerRecord
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public long id;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string target;//检查目标 单位

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string type;//风险项

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string address;//地址

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string baseInfo;//基本情况

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string fixInfo;//解决方案情况

        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string reportTime;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public string reporter;//责任人

        [System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public string department;//所属部门
    }

    /// <summary>
    /// Pairs the id with a single departments string; nothing here gives that string any structure.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class GetDepartmentsWithId
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public long id;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string departments;//部门
    }

    /// <summary>
    /// Data contract serialization writes the OperResult members first, so Orders 2 and 3 only
    /// place records before total within this class. total is a separate field, not computed from
    /// records, and need not equal records.Count.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class SimpleRecordResult : OperResult
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public List<SimpleRecord> records;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public int total;
    }
    /// <summary>
    /// Same layout as SimpleRecordResult, but over commonFiles.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class commonFilesResult : OperResult
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public List<commonFiles> records;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public int total;
    }

    /// <summary>
    /// Same records-then-total layout, over SecurityRecord.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class SecurityRecordResult : OperResult
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public List<SecurityRecord> records;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public int total;
    }

    /// <summary>
    /// Same records-then-total layout, over DangerRecord.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/civ")]
    public class DangerRecordResult : OperResult
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public List<DangerRecord> records;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public int total;
    }
}
