namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 客户3H建档信息
    /// </summary>
    public class CustomerInfo3H
    {
        /// <summary>
        /// Only some strings are set to "" here. S_TuoShouH, S_ShuiBiaoLX, S_LianXiR and S_LianXiDH
        /// stay null, and every int field stays 0.
        /// </summary>
        public CustomerInfo3H()
        {
            this.S_ST = "";
            this.S_ST2 = "";
            // I_BiaoFenL is set to 0 explicitly. I_WeiZhiFL, I_KouJingBH and I_HuShu get the same
            // 0 as the int default.
            this.I_BiaoFenL = 0;
            this.S_HM = "";
            this.S_DZ = "";
            this.WaterType = "";
            this.Telphone = "";
            this.IDCard = "";

            this.S_KaiHuYH = "";	//开户银行
            this.S_KaiHuHM = "";	//开户户名
            this.S_YinHangZH = "";	//银行账号
            this.S_ZD_TOKEN = "";   //自动扣费编号
            this.S_EMAIL = "";      //邮箱地址
        }

        /// <summary>
        /// 审核起始节点
        /// </summary>
        public string S_ST { get; set; }
        /// <summary>
        /// 审核结束节点
        /// </summary>
        public string S_ST2 { get; set; }
        /// <summary>
        /// 开户银行
        /// </summary>
        public string S_KaiHuYH { get; set; }
        /// <summary>
        /// 开户户名
        /// </summary>
        public string S_KaiHuHM { get; set; }
        /// <summary>
        /// 银行账号
        /// </summary>
        public string S_YinHangZH { get; set; }
        /// <summary>
        /// 托收户号
        /// </summary>
        public string S_TuoShouH { get; set; }
        /// <summary>
        /// 水表类型
        /// </summary>
        public string S_ShuiBiaoLX { get; set; }
        /// <summary>
        /// 标分类
        /// </summary>
        public int I_BiaoFenL { get; set; }
        /// <summary>
        /// 位置分类
        /// </summary>
        public int I_WeiZhiFL { get; set; }
        /// <summary>
        /// 口径编号
        /// </summary>
        public int I_KouJingBH { get; set; }
        /// <summary>
        /// 户名
        /// </summary>
        public string S_HM { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string S_DZ { get; set; }
        /// <summary>
        /// 户数
        /// </summary>
        public int I_HuShu { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string S_LianXiR { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string S_LianXiDH { get; set; }
        /// <summary>
        /// 邮箱地址
        /// </summary>
        public string S_EMAIL { get; set; }

        /// <summary>
        /// WaterType, Telphone and IDCard have no Chinese summary. They are initialised to "" in
        /// the constructor.
        /// </summary>
        public string WaterType { get; set; }

        public string Telphone { get; set; }

        public string IDCard { get; set; }

        /// <summary>
        /// 智能表编号
        /// </summary>
        public string S_ZD_TOKEN { get; set; }
    }
}
