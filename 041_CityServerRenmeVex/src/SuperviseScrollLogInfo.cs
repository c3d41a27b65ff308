namespace CityServer.RenmeVex
{
    /// <summary>
    /// 巡查日志统计汇总
    /// </summary>
    public class SuperviseScrollLogInfo : SuperviseLogInfo
    {
        /// <summary>
        /// 档案id
        /// </summary>
        public string caseNO
        {
            // Adds case and project details to the patrol log entry.
            get;set;
        }
        /// <summary>
        /// 工程名
        /// </summary>
        public string projectName
        {
            get;set;
        }
        /// <summary>
        /// 工程类型
        /// </summary>
        public string projectType
        {
            get;set;
        }

    }
}
