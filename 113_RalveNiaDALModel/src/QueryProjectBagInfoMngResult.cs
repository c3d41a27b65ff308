/*
 * Wraps one page of ProjectBagInfo results with the total record count and current page index;
 * projectBaseInfoMngList starts empty, so callers Add without null checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    public class QueryProjectBagInfoMngResult
    {
        public QueryProjectBagInfoMngResult()
        {
            this.projectBaseInfoMngList = new List<ProjectBagInfo>();
        }
        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        [DataMember(Order = 3)]
        public List<ProjectBagInfo> projectBaseInfoMngList { get; set; }
    }
}
