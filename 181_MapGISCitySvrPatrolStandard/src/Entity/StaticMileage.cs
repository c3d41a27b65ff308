namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 产生数据轨迹类
    /// </summary>
    public class StaticParameter
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string day { get; set; }
        /// <summary>
        /// 在线时长
        /// </summary>
        public string onlineTime { get; set; }
        /// <summary>
        /// 巡线时长
        /// </summary>
        public string realTime { get; set; }
        /// <summary>
        /// 在线里程
        /// </summary>
        public string onlineMil { get; set; }
        /// <summary>
        /// 巡线里程
        /// </summary>
        public string realMil { get; set; }
    }

    /// <summary>
    /// 产生数据轨迹 单个人员类
    /// </summary>
    public class StaticRealMil
    {
        /// <summary>
        /// 人员唯一名
        /// </summary>
        public string pid;
        /// <summary>
        /// 人员手机号
        /// </summary>
        public string pphone;
        /// <summary>
        /// 人员姓名
        /// </summary>
        public string pname;
        /// <summary>
        /// 在线里程
        /// </summary>
        public string pmil;
        /// <summary>
        /// 巡线里程
        /// </summary>
        public string prealmil;
    }
}
