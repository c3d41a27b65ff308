/*
 * One listed report as produced by GetJson; Order fixes the serialized member order as id, name,
 * desc, condition, args, whatever the declaration order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ReadXml
{
    [DataContract]
    public class ReportCenterInfo
    {
        [DataMember(Order = 0, Name = "id")]
        public string reportIndex;

        [DataMember(Order = 4, Name = "args")]
        public List<ReportCenterArg> SQLArgs;

        [DataMember(Order = 1, Name = "name")]
        public string Name;

        [DataMember(Order = 2, Name = "desc")]
        public string Desc;

        [DataMember(Order = 3, Name = "condition")]
        public List<ReportCondition> Condition;

        public ReportCenterInfo()
        {
            this.SQLArgs = new List<ReportCenterArg>();
            this.Condition = new List<ReportCondition>();
        }
    }
}
