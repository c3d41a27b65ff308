namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// One line item of a project budget, per household and meter.
    /// </summary>
    public class ProjectFeeDetail
    {
        public ProjectFeeDetail()
        {
            // An ID of -1 marks an unsaved line, the same convention as ProjectFee.
            ID = -1;
            ProjectID = 0;
            HuMing = "";
            LouCheng = "";
            ProjectTypeID = "";
            // BiaoJing, the meter bore, is free text. Grouping by bore depends on it being written
            // the same way each time.
            BiaoJing = "";
            BiaoQianGuan = 0;
            BiaoZhu = 0;
            ShangQiangGuan = 0;
            // Each cost part starts at 0.
            JiaoSouJia = 0;
            LuMianHuiTian = 0;
            LuMianXiuFu = 0;
            ZhengJiaBiaoQianGuan = 0;
            ZhengJiaShangQiangGuan = 0;
            GongChengKuan = 0;
            HeTongGongChengKuan = 0;
            KanChaSheJiFei = 0;
            QiTaFeiYong = 0;
            // HeJi is stored and is not summed from the parts in this type. Whoever changes a part
            // must also update HeJi, or the total will drift from its parts.
            HeJi = 0;
            BeiZhu = "";
            PiJian = 0;
            // EXIST is an int flag that starts at 0. The meaning of 0 is set by the code that
            // writes it.
            EXIST = 0;
            ApplyAddr = "";

        }

        /// <summary>
        /// 自增ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public int ProjectID { get; set; }
        /// <summary>
        /// 护名
        /// </summary>
        public string HuMing { get; set; }

        /// <summary>
        /// 楼层
        /// </summary>
        public string LouCheng { get; set; }

        /// <summary>
        /// 项目类型ID
        /// </summary>
        public string ProjectTypeID { get; set; }
        /// <summary>
        /// 表径
        /// </summary>
        public string BiaoJing { get; set; }
        /// <summary>
        /// 表桥管
        /// </summary>
        public double BiaoQianGuan { get; set; }

        /// <summary>
        /// 表主
        /// </summary>
        public double BiaoZhu { get; set; }

        /// <summary>
        /// 上桥管
        /// </summary>
        public double ShangQiangGuan { get; set; }

        /// <summary>
        /// 胶粘剂
        /// </summary>
        public double JiaoSouJia { get; set; }
        /// <summary>
        /// 路面回填
        /// </summary>
        public double LuMianHuiTian { get; set; }

        /// <summary>
        /// 路面修复
        /// </summary>
        public double LuMianXiuFu { get; set; }

        /// <summary>
        /// 正价表桥管
        /// </summary>
        public double ZhengJiaBiaoQianGuan { get; set; }

        /// <summary>
        /// 正价上桥管
        /// </summary>
        public double ZhengJiaShangQiangGuan { get; set; }

        /// <summary>
        /// 工程款
        /// </summary>
        public double GongChengKuan { get; set; }

        /// <summary>
        /// 合同公程款
        /// </summary>
        public double HeTongGongChengKuan { get; set; }

        /// <summary>
        /// 勘察设计费
        /// </summary>
        public double KanChaSheJiFei { get; set; }

        /// <summary>
        /// 其他费用
        /// </summary>
        public double QiTaFeiYong { get; set; }

        /// <summary>
        /// 合计
        /// </summary>
        public double HeJi { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string BeiZhu { get; set; }

        /// <summary>
        /// 皮尖
        /// </summary>
        public double PiJian { get; set; }

        /// <summary>
        /// 是否存在
        /// </summary>
        public int EXIST { get; set; }

        /// <summary>
        /// 申请地址
        /// </summary>
        public string ApplyAddr { get; set; }
    }
}
