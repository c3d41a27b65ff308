/*
 * Supplies patrol statistics for attendance and distance as fixed sample figures. Each method
 * builds six named items with constant values written in the code, adds them to the result list
 * and marks the result successful. No database or remote call takes part, so the figures are the
 * same on every call.
 */
using Robot;
using System.Collections.Generic;

namespace ObreRel
{
    /// <summary>
    /// 巡查统计
    /// </summary>
    public class PatrolStatisticsOper
    {
        #region 巡查考勤统计
        /// <summary>
        /// 巡查考勤统计
        /// </summary>
        public PatrolArriveStatResult GetPatrolArriveStat(string startTime,string endTime)
        {
            // arriveNumView is arriveNum over arriveCount as text, and arriveRate is the same
            // ratio in percent. For example, item2 has 20 of 25, shown as "20/25" with rate 80.
            // reportNum stands apart from that ratio.
            PatrolArriveStatResult result = new PatrolArriveStatResult();
            PatrolArriveStatItem item1 = new PatrolArriveStatItem();
            item1.name = "巡查员一";
            item1.arriveNum = 20;
            item1.arriveCount = 23;
            item1.arriveNumView = "20/23";
            item1.arriveRate = 86.9;
            item1.reportNum = 10;
            PatrolArriveStatItem item2 = new PatrolArriveStatItem();
            item2.name = "巡查员二";
            item2.arriveNum = 20;
            item2.arriveCount = 25;
            item2.arriveNumView = "20/25";
            item2.arriveRate = 80;
            item2.reportNum = 5;
            PatrolArriveStatItem item3 = new PatrolArriveStatItem();
            item3.name = "巡查员三";
            item3.arriveNum = 45;
            item3.arriveCount = 45;
            item3.arriveNumView = "45/45";
            item3.arriveRate = 100;
            item3.reportNum = 16;
            PatrolArriveStatItem item4 = new PatrolArriveStatItem();
            item4.name = "巡查员四";
            item4.arriveNum = 43;
            item4.arriveCount = 43;
            item4.arriveNumView = "43/43";
            item4.arriveRate = 100;
            item4.reportNum = 34;
            PatrolArriveStatItem item5 = new PatrolArriveStatItem();
            item5.name = "巡查员五";
            item5.arriveNum = 40;
            item5.arriveCount = 55;
            item5.arriveNumView = "40/55";
            item5.arriveRate = 72.7;
            item5.reportNum = 32;
            PatrolArriveStatItem item6 = new PatrolArriveStatItem();
            item6.name = "巡查员六";
            item6.arriveNum = 37;
            item6.arriveCount = 37;
            item6.arriveNumView = "37/37";
            item6.arriveRate = 100;
            item6.reportNum = 12;
            
            // The six items are added in this order, and the caller receives them in the same
            // order.
            result.list.AddRange(new PatrolArriveStatItem[] { item1, item2, item3, item4, item5, item6 });
            
            result.success = true;
            return result;
        }
        #endregion

        #region 巡查距离统计
        /// <summary>
        /// 巡查距离统计
        /// </summary>
        public PatrolDistanceStatResult GetPatrolDistanceStat(string startTime, string endTime)
        {
            // validRate is validPatrolDistance over patrolDistance in percent. For example, item2
            // has 806 of 971, about 83, and item4 has 250 of 254, about 98.4.
            PatrolDistanceStatResult result = new PatrolDistanceStatResult();
            PatrolDistanceStatItem item1 = new PatrolDistanceStatItem();
            item1.name = "巡查员一";
            item1.patrolDistance = 1274;
            item1.validPatrolDistance = 876;
            item1.validRate = 68.7;
            PatrolDistanceStatItem item2 = new PatrolDistanceStatItem();
            item2.name = "巡查员二";
            item2.patrolDistance = 971;
            item2.validPatrolDistance = 806;
            item2.validRate = 83;
            PatrolDistanceStatItem item3 = new PatrolDistanceStatItem();
            item3.name = "巡查员三";
            item3.patrolDistance = 592;
            item3.validPatrolDistance = 350;
            item3.validRate = 59.1;
            PatrolDistanceStatItem item4 = new PatrolDistanceStatItem();
            item4.name = "巡查员四";
            item4.patrolDistance = 254;
            item4.validPatrolDistance = 250;
            item4.validRate = 98.4;
            PatrolDistanceStatItem item5 = new PatrolDistanceStatItem();
            item5.name = "巡查员五";
            item5.patrolDistance = 870;
            item5.validPatrolDistance = 600;
            item5.validRate = 68.9;
            PatrolDistanceStatItem item6 = new PatrolDistanceStatItem();
            item6.name = "巡查员六";
            item6.patrolDistance = 679;
            item6.validPatrolDistance = 478;
            item6.validRate = 70.3;
            // As in the attendance statistics, the list always holds these six items and success
            // is set without any check.
            result.list.AddRange(new PatrolDistanceStatItem[] { item1, item2, item3, item4, item5, item6 });
            result.success = true;
            return result;
        }
        #endregion
    }
}
