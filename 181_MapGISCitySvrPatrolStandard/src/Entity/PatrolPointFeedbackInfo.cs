namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 单个到位反馈详细描述格式：所有的字段名、值和类型
    /// </summary>
    public class PatrolPointFeedbackInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PatrolPointFeedbackInfo()
        {
            // All fields start as string.Empty, so a feedback built from partial input has no null
            // members. The lower-case property names are kept because they form the serialized
            // field names.
            taskCode = string.Empty;
            taskName = string.Empty;
            gisLayer = string.Empty;
            gisCode = string.Empty;
            position = string.Empty;
            picture = string.Empty;
            context = string.Empty;
            pointID = string.Empty;
        }

        /// <summary>
        /// 巡线任务Id
        /// </summary>
        public string taskCode { set; get; }

        /// <summary>
        /// 巡线任务名
        /// </summary>
        public string taskName { set; get; }
        /// <summary>
        /// 地图类型
        /// </summary>
        public string gisLayer { set; get; }

        /// <summary>
        /// 地图编码
        /// </summary>
        public string gisCode { set; get; }
        /// <summary>
        /// 地图位置
        /// </summary>
        public string position { set; get; }
        /// <summary>
        /// 反馈照片
        /// </summary>
        public string picture { set; get; }
        /// <summary>
        /// 反馈说明
        /// </summary>
        public string context { set; get; }

        /// <summary>
        /// 单点编号
        /// </summary>
        public string pointID { set; get; }
    }
}
