/*
 * Declares an empty WorkloadAccountModal, patrol workload records and a three-level hazard
 * category. The totals in PatrolFeedBackWorkloadModal start at zero and its List starts empty.
 * Nothing here sums List into the totals, so whoever fills the record must keep them consistent.
 */
using System.Collections.Generic;

namespace CityServer.IxreDex.Model
{
    public class WorkloadAccountModal { }
    //巡检工作量总和
    public class PatrolFeedBackWorkloadModal
    {
        //参加巡检任务总数
        public int PatrolFeedBackTotal = 0;
        //总计交通工具
        public double DriveDurationTotal = 0;
        //总计停留时长
        public double StopDurationTotal = 0;
        //总计在施工地的时长及交通时长
        public double TotalDurationTotal = 0;
        //总计参与巡查区域数
        public int PatrolAreaTotal = 0;
        //巡检工作量list
        public List<PatrolFeedBackWorkload> List = new List<PatrolFeedBackWorkload>();
    }

    //每日巡检反馈
    public class PatrolFeedBackWorkload
    {
        //参加巡检的人员
        public string Name;
        //巡检人员所属单位
        public string Department;
        //参加巡检任务数
        public int PatrolFeedBackTotal;
        //交通工具使用时长
        public double DriveDuration;
        //停留时长
        public double StopDuration;
        //在施工地的时长及交通时长
        public double TotalDuration;
        //参与巡查区域数
        public int PatrolAreaNum;
    }
    //隐患分类
    public class DangerItem
    {
        /// <summary>
        /// The id and all three levels are strings, null until set.
        /// </summary>
        public string id;
        public string level1; //隐患类型
        public string level2;     //隐患内容
        public string level3;     //隐患内容2
    }

}
