/*
 * Wraps one page of ProjectPlan results with the total record count and current page index;
 * projectPlanList starts empty, so callers may Add directly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    public class QueryProjectPlanResult
    {
        public QueryProjectPlanResult()
        {
            this.projectPlanList = new List<ProjectPlan>();
        }
        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        [DataMember(Order = 3)]
        public List<ProjectPlan> projectPlanList { get; set; }
    }
}
