using System.Collections.Generic;

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 人员轨迹定位信息类
    /// </summary>
    public class StaticRealTime
    {
        /// <summary>
        /// 绑定的行人位置
        /// </summary>
        public List<TableRealTimes> TableRealTimes
            = new List<TableRealTimes>();
    }

    /// <summary>
    /// 单条人员轨迹定位信息类
    /// </summary>
    public class TableRealTimes
    {
        /// <summary>
        /// 人员唯一名
        /// </summary>
        public string pid;
        /// <summary>
        /// 人员手机
        /// </summary>
        public string pphone;
        /// <summary>
        /// 人员姓名
        /// </summary>
        public string pname;
        /// <summary>
        /// 在线时长
        /// </summary>
        public string ptime;
        /// <summary>
        /// 在线里程
        /// </summary>
        public string prealtime;
        /// <summary>
        /// 在线记录
        /// </summary>
        public string log;
    }
}
