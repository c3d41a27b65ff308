/*
 * Holds the per-person rows of an inspection staff work report together with report-wide totals:
 * incident reports, arrivals, feedbacks, covered line length, and online time and distance at
 * several levels. The constructor starts the list empty, so callers can add rows at once without a
 * null check.
 */
using System.Collections.Generic;

namespace CityServer.GeneralPorject.Model.青岛
{
    /// <summary>
    /// 巡检人员工作情况统计合计类 (the report's people, PersonnelWorkQD, with the sums QD_Myplan adds up over them)
    /// </summary>
    public class PersonnelWorkSumInfoQD
    {
        public PersonnelWorkSumInfoQD()
        {
            list = new List<PersonnelWorkQD>();
        }

        public List<PersonnelWorkQD> list { get; set; }
        public int reportIncidentNumSum { get; set; }
        public int arriveNumSum { get; set; }
        public int feedbackNumSum { get; set; }
        public double coverLineLengthSum { get; set; }
        public double onLineTimeSumTotal { get; set; }
        public double onLineRoadSumTotal { get; set; }
        public double onLineTimeDaySumTotal { get; set; }
        public double onLineRoadDaySumTotal { get; set; }
        public double onLineTimeSumAllTotal { get; set; }
        public double onLineRoadSumAllTotal { get; set; }
    }
}
