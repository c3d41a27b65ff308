using TelnoDex;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// 巡查日志信息
    /// </summary>
    public class SuperviseLogInfo
    {
        /// <summary>
        /// 上报时间
        /// </summary>
        public string reportTime { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string schedule { get; set; }
        /// <summary>
        /// 现场照片
        /// </summary>
        public string scenePhoto { get; set; }
        /// <summary>
        /// 到达时间
        /// </summary>
        public string arriveTime { get; set; }
        /// <summary>
        /// 离开时间
        /// </summary>
        public string leaveTime { get; set; }
        /// <summary>
        /// 巡查时长
        /// </summary>
        public string regionTime { get; set; }
        /// <summary>
        /// 巡查里程
        /// </summary>
        public string regionMileage { get; set; }
        /// <summary>
        /// 上报事件总数
        /// </summary>
        public string reportEvenNb { get; set; }
    }
    /// <summary>
    /// 供排水巡查日志类
    /// </summary>
    public class SuperviseLog : CaseItem
    {
        /// <summary>
        /// 工程名称
        /// </summary>
        public string schedule;
        /// <summary>
        /// 现场照片
        /// </summary>
        public string scenePhoto;
        /// <summary>
        /// 到达时间
        /// </summary>
        public string arriveTime;
        /// <summary>
        /// 离开时间
        /// </summary>
        public string leaveTime;
        /// <summary>
        /// 巡查时长
        /// </summary>
        public string regionTime;
        /// <summary>
        /// 启停机时间
        /// </summary>
        public string regionNoWorkTime;
        /// <summary>
        /// 巡查里程
        /// </summary>
        public string regionMileage;
        /// <summary>
        /// 上报事件总数
        /// </summary>
        public string reportEvenNb;

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID;

        /// <summary>
        /// 管网名称
        /// </summary>
        public string engineeringName;

        /// <summary>
        /// 巡查区域轨迹点
        /// </summary>
        public string regionXY;
    }
}
