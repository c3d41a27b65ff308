namespace TordaNia
{
    /// <summary>
    /// Row for the partial pipe-relocation statistics. Every figure is held as text, including
    /// payments, lengths and the budget, submitted, first-review and approved amounts. Callers must
    /// parse them before doing any arithmetic or numeric comparison.
    /// </summary>
    public class PtialStatisticModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string ID;
        /// <summary>
        /// 工单编号
        /// </summary>
        public string 工单编号;
        /// <summary>
        /// 状态
        /// </summary>
        public string 状态;
        /// <summary>
        /// 申请时间
        /// </summary>
        public string 申请时间;
        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称;
        /// <summary>
        /// 施工单位
        /// </summary>
        public string 施工单位;
        /// <summary>
        /// 施工项目组
        /// </summary>
        public string 施工项目组;
        /// <summary>
        /// 施工电话
        /// </summary>
        public string 施工电话;
        /// <summary>
        /// 已付款
        /// </summary>
        public string 已付款;
        /// <summary>
        /// 口径
        /// </summary>
        public string 口径;
        /// <summary>
        /// 材质
        /// </summary>
        public string 材质;
        /// <summary>
        /// 长度
        /// </summary>
        public string 长度;
        /// <summary>
        /// 现场施工负责人
        /// </summary>
        public string 现场施工负责人;
        /// <summary>
        /// 甲方现场负责人
        /// </summary>
        public string 甲方现场负责人;
        /// <summary>
        /// 改管原因
        /// </summary>
        public string 改管原因;
        /// <summary>
        /// 审计编号
        /// </summary>
        public string 审计编号;
        /// <summary>
        /// 工程编号
        /// </summary>
        public string 工程编号;
        /// <summary>
        /// 施工单位联系人电话
        /// </summary>
        public string 施工单位联系人电话;
        /// <summary>
        /// 结算值
        /// </summary>
        public string 结算值;
        /// <summary>
        /// 初审值
        /// </summary>
        public string 初审值;
        /// <summary>
        /// 审定值
        /// </summary>
        public string 审定值;
        /// <summary>
        /// 考核表
        /// </summary>
        public string 考核表;
        /// <summary>
        /// 甲方现场负责人改管原因
        /// </summary>
        public string 甲方现场负责人改管原因;
        /// <summary>
        /// 预算值
        /// </summary>
        public string 预算值;
        /// <summary>
        /// 报审月份
        /// </summary>
        public string 报审月份;
        /// <summary>
        /// 申请部门
        /// </summary>
        public string 申请部门;
        
        /// <summary>
        /// 管材实际
        /// </summary>
        public string 材质_实际;
        /// <summary>
        /// 长度实际
        /// </summary>
        public string 长度_实际;
        /// <summary>
        /// 口径实际
        /// </summary>
        public string 口径_实际;
        /// <summary>
        /// 考核表实际
        /// </summary>
        public string 考核表_实际;
        /// <summary>
        /// 构造函数
        /// </summary>
        public PtialStatisticModel()
        {
            // Every text field starts as an empty string rather than null, so a field the server
            // never filled still serialises as "". ID is not assigned here, so it starts null.
            this.工单编号 = "";
            this.状态 = "";
            this.申请时间 = "";
            this.工程名称 = "";
            this.施工单位 = "";
            this.施工项目组 = "";
            this.施工电话 = "";
            this.已付款 = "";
            this.口径 = "";
            this.材质 = "";
            this.长度 = "";
            this.现场施工负责人 = "";
            this.甲方现场负责人 = "";
            this.改管原因 = "";
            this.审计编号 = "";
            this.工程编号 = "";
            this.施工单位联系人电话 = "";
            this.结算值 = "";
            this.初审值 = "";
            this.审定值 = "";
            this.考核表 = "";
            this.甲方现场负责人改管原因 = "";
            this.预算值 = "";
            this.报审月份 = "";
            this.申请部门 = "";
            // The fields ending in _实际 hold the values as actually built, alongside the requested
            // 材质, 长度, 口径 and 考核表 above. Both sets start empty, and nothing here ties one to the
            // other.
            this.材质_实际 = "";
            this.长度_实际 = "";
            this.口径_实际 = "";
            this.考核表_实际 = "";
        }
    }
}
