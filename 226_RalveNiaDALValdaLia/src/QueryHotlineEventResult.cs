/*
 * Pages HotlineEvent records the same way: totalRcdNum for the whole result, currentPageIndex for
 * this page and HotlineEventList for its items.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalveNia.DAL.ValdaLia
{
    [DataContract]
    public class QueryHotlineEventResult
    {
        public QueryHotlineEventResult()
        {
            // The empty list lets an empty page serialize as an empty collection instead of null.
            HotlineEventList = new List<HotlineEvent>();
        }

        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        [DataMember(Order = 3)]
        public List<HotlineEvent> HotlineEventList { get; set; }
    }
}
