/*
 * One Condition child of a report, kept as its element name and text, and serialized as key and
 * value for listed reports.
 */
using System.Runtime.Serialization;

namespace ReadXml
{
    [DataContract]
    public class ReportCondition
    {
        [DataMember(Order = 0, Name = "key")]
        public string TagName;

        [DataMember(Order = 1, Name = "value")]
        public string Value;

        public ReportCondition(string TagName, string Value)
        {
            this.TagName = TagName;
            this.Value = Value;
        }
    }
}
