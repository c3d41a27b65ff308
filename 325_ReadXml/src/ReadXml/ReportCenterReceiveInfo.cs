/*
 * A report request: reportIndex picks the report by its position under the XML root, and
 * rcReceiveArgs carries the argument values merged into that report's parameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ReadXml
{
    [DataContract]
    public class ReportCenterReceiveInfo
    {
        [DataMember(Name = "reportIndex")]
        public int reportIndex;

        [DataMember(Name = "rcReceiveArgs")]
        public List<ReportCenterReceiveArg> rcReceiveArgs;

        public ReportCenterReceiveInfo()
        {
            this.rcReceiveArgs = new List<ReportCenterReceiveArg>();
        }
    }
}
