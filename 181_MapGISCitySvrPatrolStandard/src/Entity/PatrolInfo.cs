namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 巡线情况结果集实例类
    /// </summary>
    public class PatrolInfo
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PatrolInfo()
        {
            // Every field, counts included, starts as string.Empty rather than "0". A report that
            // reads these counts as numbers has to treat an empty string as zero or as absent.
            ID = string.Empty;
            WorkID = string.Empty;
            UserName = string.Empty;
            ArriveRegionList = string.Empty;
            FeedbackRegionList = string.Empty;
            ValveList = string.Empty;
            EquipmentList = string.Empty;
            HiddenDangerDetail = string.Empty;
            ArriveConstructionDetail = string.Empty;
            NewConstructionDetail = string.Empty;
            ProtectionScheme = string.Empty;
            // The report counts below are held as text, like the detail fields above, so a row
            // with no data shows blank counts rather than zero.
            ThirdPartyReportNum = string.Empty;
            HiddenDangerReportNum = string.Empty;
            FaultReportNum = string.Empty;
            DangerousReportNum = string.Empty;
            ProtectionSchemeNum = string.Empty;
            OtherNum = string.Empty;
            // PatrolDate is text as well, so any date format is kept exactly as it was written.
            PatrolDate = string.Empty;
        }

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 工单ID
        /// </summary>
        public string WorkID { get; set; }

        /// <summary>
        /// 计划制定人
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 到位情况详情
        /// </summary>
        public string ArriveRegionList { get; set; }

        /// <summary>
        /// 反馈情况详情
        /// </summary>
        public string FeedbackRegionList { get; set; }

        /// <summary>
        /// 阀门情况
        /// </summary>
        public string ValveList { get; set; }

        /// <summary>
        /// 工业调压装置
        /// </summary>
        public string EquipmentList { get; set; }

        /// <summary>
        /// 巡线发现的隐患情况
        /// </summary>
        public string HiddenDangerDetail { get; set; }

        /// <summary>
        /// 巡检范围内到位的工程情况
        /// </summary>
        public string ArriveConstructionDetail { get; set; }

        /// <summary>
        /// 作业范围发现的违章建筑情况
        /// </summary>
        public string NewConstructionDetail { get; set; }

        /// <summary>
        /// 防护方案
        /// </summary>
        public string ProtectionScheme { get; set; }

        /// <summary>
        /// 第三方报告数
        /// </summary>
        public string ThirdPartyReportNum { get; set; }

        /// <summary>
        /// 隐患报告数
        /// </summary>
        public string HiddenDangerReportNum { get; set; }

        /// <summary>
        /// 故障数
        /// </summary>
        public string FaultReportNum { get; set; }

        /// <summary>
        /// 险情数
        /// </summary>
        public string DangerousReportNum { get; set; }

        /// <summary>
        /// 防护方案数
        /// </summary>
        public string ProtectionSchemeNum { get; set; }

        /// <summary>
        /// 其他数量
        /// </summary>
        public string OtherNum { get; set; }

        /// <summary>
        /// 巡检日期
        /// </summary>
        public string PatrolDate { get; set; }
    }
}
