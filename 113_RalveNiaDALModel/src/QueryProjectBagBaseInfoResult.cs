/*
 * Wraps one page of ProjectBagBaseInfo results with the total record count and current page index;
 * projectBaseInfoList starts empty, so callers Add without null checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    public class QueryProjectBagBaseInfoResult
    {
        public QueryProjectBagBaseInfoResult()
        {
            this.projectBaseInfoList = new List<ProjectBagBaseInfo>();
        }
        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        [DataMember(Order = 3)]
        public List<ProjectBagBaseInfo> projectBaseInfoList { get; set; }
    }
}
