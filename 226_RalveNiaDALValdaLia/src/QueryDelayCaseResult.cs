/*
 * Has the same paged shape as QueryCaseResult but for DelayCase records: a total count, the
 * current page index and the list for that page.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalveNia.DAL.ValdaLia
{
    [DataContract]
    public class QueryDelayCaseResult
    {
        public QueryDelayCaseResult()
        {
            // DataContract deserialization does not run this constructor, so DelayCaseList is only
            // sure to be non-null for instances created in code.
            this.DelayCaseList = new List<DelayCase>();
        }

        /// <summary>
        /// 延时单总数
        /// </summary>
        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        [DataMember(Order = 3)]
        public List<DelayCase> DelayCaseList { get; set; }
    }
}
