using CityServer.GISProject;

namespace CityServer.GeneralPorject.Model.青岛
{
    /// <summary>
    /// 数据统计结果集
    /// </summary>
    public class StatisticDataQD
    {
        /// <summary>
        /// 分公司
        /// </summary>
        public string station;
        /// <summary>
        /// 类型
        /// </summary>
        public string type;
        /// <summary>
        /// 工单数量
        /// </summary>
        public int count;
        /// <summary>
        /// 工单竣工量
        /// </summary>
        public int finishCount;
    }

    /// <summary>
    /// 人员到场，反馈数量结果集
    /// </summary>
    public class PersonnelWorkQD
    {
        /// <summary>
        ///部门
        /// </summary>
        public string dept;
        /// <summary>
        /// 分公司
        /// </summary>
        public string stationName;
        /// <summary>
        /// 姓名
        /// </summary>
        public string userName;   

        /// <summary>
        /// 上报标记设备数目
        /// </summary>
        public int reportIncidentNum;
        /// <summary>
        /// 到达数量
        /// </summary>
        public string arriveNum;
        /// <summary>
        /// 反馈数量
        /// </summary>
        public string feedbackNum;
        /// <summary>
        /// 覆盖管线长度
        /// </summary>
        public string coverLineLength;
        /// <summary>
        /// 在线时间总和
        /// </summary>
        public double onLineTimeSum;
        /// <summary>
        /// 在线有效时间总和
        /// </summary>
        public double validOnLineTimeSum;
        /// <summary>
        /// 在线总里程
        /// </summary>
        public double onLineRoadSum;
        /// <summary>
        /// 打卡签到天数在线时长总和
        /// </summary>
        public double onLineTimeDaySum;
        /// <summary>
        /// 打卡签到天数在线路程总和
        /// </summary>
        public double onLineRoadDaySum ;
        /// <summary>
        /// 总在线时长总合//最终根据参数设置取2者之和或者取最大值
        /// </summary>
        public double onLineTimeSumAll;
        /// <summary>
        /// 总在路程总合//最终根据参数设置取2者之和或者取最大值
        /// </summary>
        public double onLineRoadSumAll;
        /// <summary>
        /// 组织架构
        /// </summary>
        public string organizationName;
    }
}
