namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 定义人员绩效考核快速统计类
    /// </summary>
    public class PerformanceAppraisal
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public PerformanceAppraisal()
        {
            // Every figure, rates and counts alike, is text and starts empty rather than "0", so
            // an empty value means "not computed", not zero.
            ID = "";
            UserName = "";
            OrderReceiveNum = "";
            OrderFinishNum = "";
            OrderFinishRate = "";
            OrderScore = "";
            ThirdPartyGKNum = "";
            ThirdPartyGKTime = "";
            ZSTempAirSupplyTime = "";
            CoverLineLength = "";
            CoverLineRate = "";
            GSHSecurityCheckFinishNum = "";
            GSHSecurityCheckFinishRate = "";
            GSHMeterReadFinishNum = "";
            GSHMeterReadFinishRate = "";
            BJSecurityCheckDownNum = "";
            BJSecurityCheckOnNum = "";
            BJSecurityCheckNum = "";
            // TYQMaintenanceFinishNum and TYQMaintenanceFinishRate are not set here and stay null,
            // unlike the other figures, which start as empty strings.
            ValveMaintenanceFinishNum = "";
            ValveMaintenanceFinishRate = "";
            CollisionReplaceNum = "";
            GSHIgniteNum = "";
            BreakdownMaintenceNum = "";
            SmallSizeCGYNum = "";
            TempTaskNum = "";
            HiddenDangerNum = "";
            EventReportHidderDangerNum = "";
            EventReportBreakdownNum = "";
            EventReportThirdPartyNum = "";
            // The four EventReport counts are separate from HiddenDangerNum: HiddenDangerNum
            // counts hazards found, while these count events handled, by kind.
            EventReportOtherNum = "";
        }

        /// <summary>
        /// UUID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 人员姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 工单接收数量
        /// </summary>
        public string OrderReceiveNum { get; set; }
        /// <summary>
        /// 工单完成数量
        /// </summary>
        public string OrderFinishNum { get; set; }
        /// <summary>
        /// 工单完成率
        /// </summary>
        public string OrderFinishRate { get; set; }
        /// <summary>
        /// 工单得分
        /// </summary>
        public string OrderScore { get; set; }
        /// <summary>
        /// 第三方管控次数
        /// </summary>
        public string ThirdPartyGKNum { get; set; }
        /// <summary>
        /// 第三方管控时间
        /// </summary>
        public string ThirdPartyGKTime { get; set; }
        /// <summary>
        /// 直输/临时放散时间
        /// </summary>
        public string ZSTempAirSupplyTime { get; set; }
        /// <summary>
        /// 巡检管道覆盖里程
        /// </summary>
        public string CoverLineLength { get; set; }
        /// <summary>
        /// 巡视覆盖率
        /// </summary>
        public string CoverLineRate { get; set; }
        /// <summary>
        /// 工商户安检完成数
        /// </summary>
        public string GSHSecurityCheckFinishNum { get; set; }
        /// <summary>
        /// 工商户安检完成率
        /// </summary>
        public string GSHSecurityCheckFinishRate { get; set; }
        /// <summary>
        /// 工商户抄表完成数
        /// </summary>
        public string GSHMeterReadFinishNum { get; set; }
        /// <summary>
        /// 工商户抄表完成率
        /// </summary>
        public string GSHMeterReadFinishRate { get; set; }

        /// <summary>
        /// 表居安检下表台数
        /// </summary>
        public string BJSecurityCheckDownNum { get; set; }

        /// <summary>
        /// 表居安检上表台数
        /// </summary>
        public string BJSecurityCheckOnNum { get; set; }

        /// <summary>
        /// 表居安检总台数
        /// </summary>
        public string BJSecurityCheckNum { get; set; }

        /// <summary>
        /// 阀门维护完成数
        /// </summary>
        public string ValveMaintenanceFinishNum { get; set; }
        /// <summary>
        /// 阀门维护完成率
        /// </summary>
        public string ValveMaintenanceFinishRate { get; set; }
        /// <summary>
        /// 调压装置维护完成数
        /// </summary>
        public string TYQMaintenanceFinishNum { get; set; }
        /// <summary>
        /// 调压装置维护完成率
        /// </summary>
        public string TYQMaintenanceFinishRate { get; set; }
        /// <summary>
        /// 碰撞更换阀门台数
        /// </summary>
        public string CollisionReplaceNum { get; set; }
        /// <summary>
        /// 工商户引火次数
        /// </summary>
        public string GSHIgniteNum { get; set; }
        /// <summary>
        /// 事故抢修次数
        /// </summary>
        public string BreakdownMaintenceNum { get; set; }
        /// <summary>
        /// 小口径切改移次数
        /// </summary>
        public string SmallSizeCGYNum { get; set; }
        /// <summary>
        /// 临时任务处理次数
        /// </summary>
        public string TempTaskNum { get; set; }
        /// <summary>
        /// 发现隐患数
        /// </summary>
        public string HiddenDangerNum { get; set; }
        /// <summary>
        /// 处理隐患数
        /// </summary>
        public string EventReportHidderDangerNum { get; set; }
        /// <summary>
        /// 处理事故数
        /// </summary>
        public string EventReportBreakdownNum { get; set; }
        /// <summary>
        /// 参与救援第三方情况数量
        /// </summary>
        public string EventReportThirdPartyNum { get; set; }
        /// <summary>
        /// 处理其它数
        /// </summary>
        public string EventReportOtherNum { get; set; }
    }
}
