namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 部门信息类
    /// </summary>
    public class Departsinfo
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public Departsinfo()
        {
            // Both fields start empty, so a department row without data serializes with blank
            // values instead of nulls.
            pid = "";
            pname = "";
        }

        /// <summary>
        ///部门编码
        /// </summary>
        public string pid { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string pname { get; set; }
    }
}
