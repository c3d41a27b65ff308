using System.Collections.Generic;

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 巡检人员工作情况统计类
    /// </summary>
    public class PersonnelWork
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PersonnelWork()
        {
            // Counts of arrivals, feedback and line length are text here, while the totals class
            // holds them as int and double, so summing them means parsing each row's string.
            dept = "";
            stationName = "";
            userName = "";
            reportIncidentNum = 0;
            arriveNum = "";
            feedbackNum = "";
            coverLineLength = "";
            // The first four doubles only count sessions that pass the filter of at least 500 m
            // and over 60 minutes; the SumAll pair counts all online time and distance.
            // validOnLineTimeSum is not set here and stays at 0.0.
            onLineTimeSum = 0.0;
            onLineRoadSum = 0.0;
            onLineTimeDaySum = 0.0;
            onLineRoadDaySum = 0.0;
            onLineTimeSumAll = 0.0;
            onLineRoadSumAll = 0.0;
        }

        /// <summary>
        /// 部门
        /// </summary>
        public string dept { get; set; }

        /// <summary>
        /// 站室名
        /// </summary>
        public string stationName { get; set; }

        /// <summary>
        /// 人员名
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 案件总数量
        /// </summary>
        public int reportIncidentNum { get; set; }

        /// <summary>
        /// 到位数量
        /// </summary>
        public string arriveNum { get; set; }

        /// <summary>
        /// 反馈数量
        /// </summary>
        public string feedbackNum { get; set; }

        /// <summary>
        /// 巡线里程数量
        /// </summary>
        public string coverLineLength { get; set; }

        /// <summary>
        /// （至少距离500m且时长大于60分钟）在线时长(小时)
        /// </summary>
        public double onLineTimeSum { get; set; }

        /// <summary>
        /// 有效（在线有效） 在线时长(小时)
        /// </summary>
        public double validOnLineTimeSum { get; set; }

        /// <summary>
        /// （至少距离500m且时长大于60分钟）在线里程(公里)
        /// </summary>
        public double onLineRoadSum { get; set; }

        /// <summary>
        /// （至少距离500m且时长大于60分钟）日均在线时长(小时)
        /// </summary>
        public double onLineTimeDaySum { get; set; }

        /// <summary>
        /// （至少距离500m且时长大于60分钟）日均在线里程(公里)
        /// </summary>
        public double onLineRoadDaySum { get; set; }

        /// <summary>
        /// 累计在线时长(小时)
        /// </summary>
        public double onLineTimeSumAll { get; set; }

        /// <summary>
        /// 在线里程(公里)
        /// </summary>
        public double onLineRoadSumAll { get; set; }
    }

    /// <summary>
    /// 巡检人员工作情况统计合计类
    /// </summary>
    public class PersonnelWorkSumInfo
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PersonnelWorkSumInfo()
        {
            // list starts empty so that rows can be added at once. Every total starts at 0 and is
            // meant to equal the sum of the matching field across the rows in list.
            list = new List<PersonnelWork>();
            reportIncidentNumSum = 0;
            arriveNumSum = 0;
            feedbackNumSum = 0;
            coverLineLengthSum = 0.0;
            // validOnLineTimeSumTotal is not set here and stays at the double default of 0.0.
            onLineTimeSumTotal = 0.0;
            onLineRoadSumTotal = 0.0;
            onLineTimeDaySumTotal = 0.0;
            onLineRoadDaySumTotal = 0.0;
            onLineTimeSumAllTotal = 0.0;
            onLineRoadSumAllTotal = 0.0;
        }

        /// <summary>
        /// 巡检人员统计列表
        /// </summary>
        public List<PersonnelWork> list { get; set; }

        /// <summary>
        /// 案件总数量 合计
        /// </summary>
        public int reportIncidentNumSum { get; set; }

        /// <summary>
        /// 到位数量 合计
        /// </summary>
        public int arriveNumSum { get; set; }

        /// <summary>
        /// 反馈数量 合计
        /// </summary>
        public int feedbackNumSum { get; set; }

        /// <summary>
        /// 巡线里程数量 合计
        /// </summary>
        public double coverLineLengthSum { get; set; }

        /// <summary>
        /// （至少距离500m且时长大于60分钟）在线时长(小时) 合计
        /// </summary>
        public double onLineTimeSumTotal { get; set; }

        /// <summary>
        /// 有效（在线有效） 在线时长(小时)
        /// </summary>
        public double validOnLineTimeSumTotal { get; set; }

        /// <summary>
        /// （至少距离500m且时长大于60分钟）在线里程(公里) 合计
        /// </summary>
        public double onLineRoadSumTotal { get; set; }

        /// <summary>
        /// （至少距离500m且时长大于60分钟）日均在线时长(小时) 合计
        /// </summary>
        public double onLineTimeDaySumTotal { get; set; }

        /// <summary>
        /// （至少距离500m且时长大于60分钟）日均在线里程(公里) 合计
        /// </summary>
        public double onLineRoadDaySumTotal { get; set; }

        /// <summary>
        /// 累计在线时长(小时) 合计
        /// </summary>
        public double onLineTimeSumAllTotal { get; set; }

        /// <summary>
        /// 在线里程(公里) 合计
        /// </summary>
        public double onLineRoadSumAllTotal { get; set; }
    }
}
