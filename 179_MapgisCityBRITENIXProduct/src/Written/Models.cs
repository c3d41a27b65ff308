using System.Collections.Generic;
using CityServer.Lawer;

namespace MapgisCity_BRITENIX_Product
{
    // The answers' items that the contract names and no file holds. Those of the jobs that answer 501
    // (Written/Pending.cs) hold nothing: no file shows what they carry.

    /// <summary>A node of the event type tree (GetEventTypeTree): its name and its children, as 101 reads them.</summary>
    public class TreeData
    {
        public string Text { get; set; } = "";
        public List<TreeData> Children { get; set; } = new List<TreeData>();
    }

    /// <summary>Results with the two figures of the case statistics (QueryCaseListV1).</summary>
    public class StatisticResults<T>
    {
        public Status say { get; set; } = new Status();
        public List<T> getMe { get; set; } = new List<T>();
        public int currentPageIndex { get; set; }
        public int totalRcdNum { get; set; }
        public double statisticNum_1 { get; set; }
        public double statisticNum_2 { get; set; }
    }

    public class MaterialLib { }
    public class BizMaterial { }
    public class GatherProjectBean { }
    public class GatherDataLayer { }
    public class GisGahterCaseItem { }
    public class GisGahterEventItem { }
    public class GisGahterElementItem { }
    public class CaseVerifyItem { }
    public class MaintanceCase { }
    public class MaintanceDealNum { }
    public class PatrolOnlineRateModel { }
    public class PatrolDistanceModel { }
    public class PatrolWorkloadModel { }
    public class EventReportModel { }
    public class CaseDealReportModel { }
}
