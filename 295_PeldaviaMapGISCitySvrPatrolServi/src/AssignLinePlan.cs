/*
 * Holds one immediate patrol assignment: the user it is sent to, the patrol point IDs already
 * sorted by time, and a flag for whether it may start at once. UserID starts at 0 and PointIds
 * stays null until a list is assigned.
 */
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 即时计划的类
    /// </summary>
    public class AssignLinePlan
    {
        int userID=0;
        /// <summary>
        /// 派发给巡检人的ID
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        List<int> pointIDs;
        /// <summary>
        /// 按时间排好序的巡检点的ID
        /// </summary>
        public List<int> PointIds
        {
            get { return pointIDs; }
            set { pointIDs = value; }
        }
        bool isRightNow;
        /// <summary>
        /// 是否可以立刻开始。
        /// </summary>
        public bool IsRightNow
        {
            get { return isRightNow; }
            set { isRightNow = value; }
        }
    }
}
