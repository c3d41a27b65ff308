namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Payment record for one project. The constructor fills every number with 0 and every string
    /// with "", so a new instance never carries a null except PayTime, which stays null until set.
    /// </summary>
    public class MeterPayDetail
    {

        public MeterPayDetail()
        {
            // ID 0 marks a record not yet stored. ProjectFee and ProjectFeeDetail use -1 for the
            // same purpose, so code that checks for "new" must use the value of the type in hand.
            ID = 0;
            ProjectID = 0;
            PayNo = "";
            XiangMuGongChengKuan = 0;
            KanChaSheJiFei = 0;
            GuanDaoGongChengKuan = 0;
            GongChengShuiShun = 0;
            GaoChengWeiHuFei = 0;
            PayType = "";
            // IsPay is an int flag and not a bool, so code reading it should compare against the
            // stored values rather than assume only 0 and 1.
            IsPay = 0;
            totalMoney = 0;
            OperUser = "";
            // OperTime, endPayFeeTime and PayTime are plain strings. Any date format or parsing is
            // left to the code that fills and reads them.
            OperTime = "";
            predictTotalMoney = 0;
            payedTotalMoney = 0;
            // leftTotalMoney is stored and never computed here. By its comment, a totalMoney of
            // 1000 with payedTotalMoney of 400 should give 600, but the caller must keep the three
            // in step.
            leftTotalMoney = 0;
            WasteWaterMoney = 0;
            payingTotalMoney = 0;
            perTotalFee = 0;
            Remark = "";
            endPayFeeTime = "";
        }
        /// <summary>
        /// 表自增ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 创建项目时自动生成的项目ID
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// 支付单号
        /// </summary>
        public string PayNo { get; set; }

        /// <summary>
        /// 项目工程款
        /// </summary>
        public double XiangMuGongChengKuan { get; set; }

        /// <summary>
        /// 勘察设计费
        /// </summary>
        public double KanChaSheJiFei { get; set; }
        /// <summary>
        /// 给水工程水售费
        /// </summary>
        public double GuanDaoGongChengKuan { get; set; }

        /// <summary>
        /// 给水工程管理费
        /// </summary>
        public double GongChengShuiShun { get; set; }

        /// <summary>
        /// 给水工程高程维护费
        /// </summary>
        public double GaoChengWeiHuFei { get; set; }

        /// <summary>
        /// 支付类型
        /// </summary>
        public string PayType { get; set; }

        /// <summary>
        /// 是否支付
        /// </summary>
        public int IsPay { get; set; }
        /// <summary>
        /// 付款人
        /// </summary>
        public string OperUser { get; set; }

        /// <summary>
        /// 付款时间
        /// </summary>
        public string OperTime { get; set; }

        /// <summary>
        /// 项目总计
        /// </summary>
        public double totalMoney { get; set; }
        /// <summary>
        /// 预计总计
        /// </summary>
        public double predictTotalMoney { get; set; }
        /// <summary>
        /// 实缴总计
        /// </summary>
        public double payedTotalMoney { get; set; }
        /// <summary>
        /// 剩余总计(项目总计 - 实缴总计)
        /// </summary>
        public double leftTotalMoney { get; set; }
        /// <summary>
        /// 污水费
        /// </summary>
        public double WasteWaterMoney { get; set; }

        /// <summary>
        /// 正在支付
        /// </summary>
        public double payingTotalMoney { get; set; }

        /// <summary>
        /// 人工费
        /// </summary>
        public double perTotalFee { get; set; }

        /// <summary>
        /// 最晚支付时间
        /// </summary>
        public string endPayFeeTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 支付日期
        /// </summary>
        public string PayTime { get; set; }
    }
}
