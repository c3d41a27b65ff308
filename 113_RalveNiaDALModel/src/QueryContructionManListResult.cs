/*
 * Wraps one page of ConstructionMan results with the total record count and current page index,
 * starting ConstructionManList as an empty list, never null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    public class QueryContructionManListResult
    {
        public QueryContructionManListResult()
        {
            this.ConstructionManList = new List<ConstructionMan>();
        }

        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        [DataMember(Order = 3)]
        public List<ConstructionMan> ConstructionManList { get; set; }
    }
}
