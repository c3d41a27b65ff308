namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 登录时间信息类
    /// </summary>
    public class LogTimeInfo
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public LogTimeInfo()
        {
            // name, time and state stay free text. Any parsing of time or state is left to the
            // code that reads these records.
            name = "";
            time = "";
            state = "";
        }

        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        ///操作时间
        /// </summary>
        public string time { get; set; }

        /// <summary>
        /// 操作状态
        /// </summary>
        public string state { get; set; }
    }
}
