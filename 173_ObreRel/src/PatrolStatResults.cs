using System.Collections.Generic;

namespace ObreRel
{
    /// <summary>
    /// The answers of the patrol statistics (PatrolStatisticsOper) that the service gives and no file held: whether they were
    /// made, and their rows (PatrolArriveStatItem, PatrolDistanceStatItem in HXGDModel.cs).
    /// </summary>
    public class PatrolArriveStatResult
    {
        public bool success { get; set; }
        public List<PatrolArriveStatItem> list { get; set; } = new List<PatrolArriveStatItem>();
    }

    public class PatrolDistanceStatResult
    {
        public bool success { get; set; }
        public List<PatrolDistanceStatItem> list { get; set; } = new List<PatrolDistanceStatItem>();
    }
}
