namespace MapGISCitySvr_Patrol_Standard
{
    /// <summary>
    /// A record for a third-party construction report. Every field is a string, including the
    /// yes/no flags and the dates.
    /// </summary>
    public class ThirdPartyReportInfo
    {
        /// <summary>
        /// All fields start as empty strings, so serialisers and report bindings never see null.
        /// </summary>
        public ThirdPartyReportInfo()
        {
            ID = "";
            eventCode = "";
            Department = "";
            gkLevel = "";
            constructType = "";
            constructName = "";
            constructLocation = "";
            constructCycle = "";
            patrolMan = "";
            guanBaoplayer = "";
            whetherHasGIS = "";
            whetherHasFinish = "";
            whetherSignNotice = "";
            whetherMakeEmergencyPlan = "";
            whetherVerifyPipe = "";
            whetherMakeProtectPlan = "";
            whetherReal = "";
            constructionSideCompany = "";
            constructionSideLinkman = "";
            constructionSideLinkmanTel = "";
            developmentSideCompany = "";
            developmentSideLinkman = "";
            developmentSideLinkmanTel = "";
            // FirstDay to FiveDay hold, in order, the acceptance time, the first start time, the
            // second and third resumption times, and the latest resumption reminder. They are kept
            // as unparsed text.
            FirstDay = "";
            SecondDay = "";
            ThirdDay = "";
            FourDay = "";
            FiveDay = "";
        }

        /// <summary>
        /// 从外部系统接收信息导入
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string eventCode { get; set; }
        /// <summary>
        ///巡检部门
        /// </summary>
        public string Department{ get; set; }
        
        /// <summary>
        /// 第三方工程列级
        /// </summary>
        public string gkLevel { get; set; }
        /// <summary>
        /// 工程类型
        /// </summary>
        public string constructType { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string constructName { get; set; }
        /// <summary>
        /// 工程位置
        /// </summary>
        public string constructLocation { get; set; }
        /// <summary>
        /// 工程周期
        /// </summary>
        public string constructCycle{ get; set; }
        /// <summary>
        /// 巡检员 
        /// </summary>
        public string patrolMan { get; set; }
        /// <summary>
        /// 管保人姓名
        /// </summary>
        public string guanBaoplayer { get; set; }
        /// <summary>
        /// 是否有图纸
        /// </summary>
        public string whetherHasGIS { get; set; }
        /// <summary>
        /// 是否已完成交底
        /// </summary>
        public string whetherHasFinish { get; set; }
        /// <summary>
        /// 是否已签订安全告知书
        /// </summary>
        public string whetherSignNotice{ get; set; }
        /// <summary>
        /// 是否编制安全应急预案
        /// </summary>
        public string whetherMakeEmergencyPlan{ get; set; }
        /// <summary>
        /// 是否开挖探明管线
        /// </summary>
        public string whetherVerifyPipe{ get; set; }
        /// <summary>
        /// 是否编制专项安全施工方案
        /// </summary>
        public string whetherMakeProtectPlan{ get; set; }
        /// <summary>
        /// 是否进行现场复核
        /// </summary>
        public string whetherReal { get; set; }
        /// <summary>
        /// 建设方单位
        /// </summary>
        public string constructionSideCompany { get; set; }
        /// <summary>
        /// 建设方联系人
        /// </summary>
        public string constructionSideLinkman { get; set; }
        /// <summary>
        /// 建设方联系电话
        /// </summary>
        public string constructionSideLinkmanTel { get; set; }
        /// <summary>
        /// 施工单位
        /// </summary>
        public string developmentSideCompany { get; set; }
        /// <summary>
        /// 施工单位联系人
        /// </summary>
        public string developmentSideLinkman { get; set; }
        /// <summary>
        /// 施工单位联系电话
        /// </summary>
        public string developmentSideLinkmanTel { get; set; }

        #region 新增的	+	
        /// <summary>
        /// 	施工受理时间
        /// </summary>
        public string FirstDay { get; set; }

        /// <summary>
        /// 	第一次开工时间
        /// </summary>
        public string SecondDay { get; set; }

        /// <summary>
        /// 	第二次复工时间
        /// </summary>
        public string ThirdDay { get; set; }

        /// <summary>
        /// 	第三次复工时间
        /// </summary>
        public string FourDay { get; set; }

        /// <summary>
        /// 	最近复工提醒时间
        /// </summary>
        public string FiveDay { get; set; }



        #endregion
    }
}
