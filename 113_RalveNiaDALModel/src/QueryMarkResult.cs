/*
 * Wraps one page of ProjectMark results with the total record count and current page index;
 * markList starts empty, so callers may Add directly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    public class QueryMarkResult
    {
        public QueryMarkResult()
        {
            this.markList = new List<ProjectMark>();
        }
        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        [DataMember(Order = 3)]
        public List<ProjectMark> markList { get; set; }
    }
}
