/*
 * A date label paired with a case count, serialized as a string.
 */
using System.Runtime.Serialization;

namespace PatrolInterface.Model
{
    [DataContract]
    public class CaseNum
    {
        //日期
        [DataMember]
        public string date { get; set; }

        //案件数量
        [DataMember]
        public string caseNum { get; set; }
    }
}
