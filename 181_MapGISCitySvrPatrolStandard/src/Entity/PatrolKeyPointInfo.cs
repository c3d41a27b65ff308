namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 巡线管理 关键点类
    /// </summary>
    public class PatrolKeyPointInfo
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PatrolKeyPointInfo()
        {
            // All fields start empty. Note that Class is described as the map code and LayerName
            // as the map type name, the same roles GISNo and LayerName have in the feedback
            // classes.
            ID = "";
            Geometry = "";
            AreaID = "";
            AreaName = "";
            Class = "";
            LayerName = "";
            Remark = "";
            // PointName also defaults to empty, so a point without a name still serializes with
            // the field present.
            PointName = "";
        }

        /// <summary>
        /// 关键点的要素编码
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 关键点的几何坐标
        /// </summary>
        public string Geometry { get; set; }

        /// <summary>
        /// 部门编号
        /// </summary>
        public string AreaID { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 地图编码
        /// </summary>
        public string Class { get; set; }

        /// <summary>
        /// 地图类型名
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 关键点名称
        /// </summary>
        public string PointName { get; set; }
    }
}
