namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 设置单个到位反馈计划点的信息
    /// </summary>
    public class PlanPointInfo
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PlanPointInfo()
        {
            // IsCheck defaults to "是", so a new plan point counts as arrived unless it is set to
            // "否". The comment on IsCheck also lists "全部", which is used as a query filter value.
            ID = "";
            PlanID = "";
            LayerName = "";
            GisLayer = "";
            FieldName = "";
            FieldValue = "";
            Position = "";
            Remark = "";
            IsCheck = "是";
        }

        /// <summary>
        /// 计划点编号
        /// </summary>
        public string ID { set; get; }
        /// <summary>
        /// 计划编号
        /// </summary>
        public string PlanID { set; get; }
        /// <summary>
        /// 地图类型
        /// </summary>
        public string LayerName { set; get; }
        /// <summary>
        /// 地图编码
        /// </summary>
        public string GisLayer { set; get; }
        /// <summary>
        /// 属性字段名
        /// </summary>
        public string FieldName { set; get; }
        /// <summary>
        /// 属性字段值
        /// </summary>
        public string FieldValue { set; get; }
        /// <summary>
        /// 地位位置
        /// </summary>
        public string Position { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { set; get; }

        /// <summary>
        /// 是否到位（是、否、全部）
        /// </summary>
        public string IsCheck { set; get; }
    }
}
