namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Budget and fee figures for one project, with one row per ProjectID.
    /// </summary>
    public class ProjectFee
    {
        public ProjectFee()
        {
            // An ID of -1 marks a record that has not been saved yet. Callers that test for a new
            // record must check for -1 here and not 0.
            ID = -1;
            ProjectID = 0;
            ApplyNO = "";
            AcceptNO = "";
            YuSuanRen = "";
            YuSuanRiQi = "";
            GongChengKuanPiJian = 0;
            KanChaSheJiFeiPiJian = 0;
            YuSuanGongChengKuan = 0;
            HeTongGongChengKuan = 0;
            // YingShouKanChaSheJiFei is assigned twice in this constructor. Both assignments write
            // 0, so the second has no effect.
            YingShouKanChaSheJiFei = 0;
            ShunShiShuiLiang = 0;
            YingShouGongChengKuan = 0;
            YingShouKanChaSheJiFei = 0;
            KanChaSheJiFei = 0;
            ZuiZhongYuSuanZongJia = 0;
            ShuiSunDanJia = 0;
            ShuiSunZongJia = 0;
            advicePayBuliderFee = 0;
            // adviceDataNum is an int, so any fractional earthwork quantity is lost when it is
            // stored here.
            adviceDataNum = 0;
            adviceBuider = "";
            // basePrice is a string flag. It is read as changed only when it holds "true", and the
            // empty default means unchanged.
            basePrice = "";
        }
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public int ProjectID { get; set; }
        /// <summary>
        /// 申请编号
        /// </summary>
        public string ApplyNO { get; set; }

        /// <summary>
        /// 受理编号
        /// </summary>
        public string AcceptNO { get; set; }

        /// <summary>
        /// 预算员
        /// </summary>
        public string YuSuanRen { get; set; }

        /// <summary>
        /// 预算时间
        /// </summary>
        public string YuSuanRiQi { get; set; }
        /// <summary>
        /// 工程款皮尖
        /// </summary>
        public double GongChengKuanPiJian { get; set; }

        /// <summary>
        /// 勘察设计费皮尖
        /// </summary>
        public double KanChaSheJiFeiPiJian { get; set; }
        /// <summary>
        /// 预算公程款
        /// </summary>
        public double YuSuanGongChengKuan { get; set; }

        /// <summary>
        /// 合同公程款
        /// </summary>
        public double HeTongGongChengKuan { get; set; }

        /// <summary>
        /// 应收勘察设计费
        /// </summary>
        public double YingShouKanChaSheJiFei { get; set; }

        /// <summary>
        /// 顺势(度)水量
        /// </summary>
        public double ShunShiShuiLiang { get; set; }

        /// <summary>
        /// 应收工程款
        /// </summary>
        public double YingShouGongChengKuan { get; set; }
        /// <summary>
        /// 勘察设计费
        /// </summary>
        public double KanChaSheJiFei { get; set; }
        /// <summary>
        /// 最终预算总价
        /// </summary>
        public double ZuiZhongYuSuanZongJia { get; set; }
        /// <summary>
        /// 水损单价
        /// </summary>
        public double ShuiSunDanJia { get; set; }

        /// <summary>
        /// 水损总价
        /// </summary>
        public double ShuiSunZongJia { get; set; }

        /// <summary>
        /// 建议给水管理费
        /// </summary>
        public double advicePayBuliderFee { get; set; }

        /// <summary>
        /// 建议土方数
        /// </summary>
        public int adviceDataNum { get; set; }

        /// <summary>
        /// 建议施工单位Code
        /// </summary>
        public string adviceBuider { get; set; }

        /// <summary>
        /// 基准价是否变化（若为"true"，说明基准价已经改变，需要从新计算）
        /// </summary>

        public string basePrice { get; set; }
    }

}
