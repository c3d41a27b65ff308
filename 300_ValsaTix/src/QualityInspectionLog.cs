namespace ValsaTix
{
    public class QualityInspectionLog
    {
        /// <summary>
        /// Every string starts empty and every number at zero, so a newly built log never holds
        /// null and can be bound or saved as is.
        /// </summary>
        public QualityInspectionLog()
        {
            // ID is a string here and starts empty, unlike the int IDs of the other records.
            ID = "";
            ProjectID = "";
            ProjectName = "";
            ProjectPlace = "";
            LaunchMan = "";
            LaunchManID = "";
            LaunchUnit = "";
            LaunchUnitID = "";
            LaunchTime = "";
            AuditLog = "";
            Images = "";
            // ISInScene and IsSure are int flags rather than bool, and both start at 0.
            ISInScene = 0;
            // Headcounts are held as float, not int. Both amounts start at 0f.
            ConstructionAmount = 0f;
            ConstructionDesc = "";
            SupervisionAmount = 0f;
            SupervisionDesc = "";
            LogType = "";
            IsSure = 0;
        }
        /// <summary>
        /// 记录ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 工程ID
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 工程地点
        /// </summary>
        public string ProjectPlace { get; set; }
        /// <summary>
        /// 信息来源人
        /// </summary>
        public string LaunchMan { get; set; }
        /// <summary>
        /// 信息来源人ID
        /// </summary>
        public string LaunchManID { get; set; }
        /// <summary>
        /// 信息来源部门
        /// </summary>
        public string LaunchUnit { get; set; }
        /// <summary>
        /// 信息来源部门ID
        /// </summary>
        public string LaunchUnitID { get; set; }
        /// <summary>
        /// 登记时间
        /// </summary>
        public string LaunchTime { get; set; }
        /// <summary>
        /// 巡检或检查日志
        /// </summary>
        public string AuditLog { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public string Images { get; set; }
        /// <summary>
        /// 是否现场管理
        /// </summary>
        public int ISInScene { get; set; }
        /// <summary>
        /// 施工单位管理人数
        /// </summary>
        public float ConstructionAmount { get; set; }
        /// <summary>
        /// 施工单位管理情况
        /// </summary>
        public string ConstructionDesc { get; set; }
        /// <summary>
        /// 监理单位管理人数
        /// </summary>
        public float SupervisionAmount { get; set; }
        /// <summary>
        /// 监理单位管理情况
        /// </summary>
        public string SupervisionDesc { get; set; }
        /// <summary>
        /// 脱岗类型描述
        /// </summary>
        public string LogType { get; set; }
        /// <summary>
        /// 是否运算出结果
        /// </summary>
        public int IsSure { get; set; }  
    }
}
