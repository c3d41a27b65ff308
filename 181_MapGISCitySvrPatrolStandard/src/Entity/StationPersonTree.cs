using System.Collections.Generic;

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 站室人员类
    /// </summary>
    public class StationPersonTree
    {
        /// <summary>
        /// 站室
        /// </summary>
        public string Station;
        /// <summary>
        /// 人员信息列表
        /// </summary>
        public List<PersonInfo> personList = new List<PersonInfo>();
    }
    /// <summary>
    /// 人员信息类
    /// </summary>
    public class PersonInfo
    {
        /// <summary>
        /// 人员id
        /// </summary>
        public int UserID;
        /// <summary>
        /// 人员姓名
        /// </summary>
        public string UserName;
        /// <summary>
        /// 人员部门名
        /// </summary>
        public string deptName;
    }
}
