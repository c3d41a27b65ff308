namespace VelroMex.Code.Entity.Matrial
{
    /// <summary>
    /// Material record header. Each id field marked (hid) pairs with a name or code field beside
    /// it.
    /// </summary>
    public class MaterialHistory
    {
        /// <summary>
        /// 物资记录编号
        /// </summary>
        public string vbillcode { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string creator { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string creatorname { get; set; }

        /// <summary>
        /// 制单人
        /// </summary>
        public string billmaker { get; set; }

        /// <summary>
        /// 制单人姓名
        /// </summary>
        public string billmakername { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public string dbilldate { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string creationtime { get; set; }

        /// <summary>
        /// 最后修改人
        /// </summary>
        public string modifier { get; set; }

        /// <summary>
        /// 最后修改人姓名
        /// </summary>
        public string modifiername { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>
        public string approver { get; set; }

        /// <summary>
        /// 审核人姓名
        /// </summary>
        public string approvername { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public string cwarehouseid { get; set; }

        /// <summary>
        /// 仓库名称
        /// </summary>
        public string cwarehousename { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public string modifiedtime { get; set; }

        /// <summary>
        /// 审核时间
        /// </summary>
        public string taudittime { get; set; }

        /// <summary>
        /// 交易类型（hid）
        /// </summary>
        public string ctrantypeid { get; set; }

        /// <summary>
        /// 交易类型名
        /// </summary>
        public string ctrantypename { get; set; }

        /// <summary>
        /// 采购单位（hid）
        /// </summary>
        public string cdptid { get; set; }

        /// <summary>
        /// 采购单位编码
        /// </summary>
        public string cdptname { get; set; }

        /// <summary>
        /// 业务员（hid）
        /// </summary>
        public string cbizid { get; set; }

        /// <summary>
        /// 业务员编码
        /// </summary>
        public string cbizname { get; set; }

        /// <summary>
        /// 库管理员（hid）
        /// </summary>
        public string cwhsmanagerid { get; set; }

        /// <summary>
        /// 库管理员
        /// </summary>
        public string cwhsmanagername { get; set; }

        /// <summary>
        /// 所属组织（hid）
        /// </summary>
        public string pk_org { get; set; }

        /// <summary>
        /// 所属组织编码
        /// </summary>
        public string pk_orgcode { get; set; }

        /// <summary>
        /// 所属组织
        /// </summary>
        public string pk_orgname { get; set; }

        /// <summary>
        /// 单据id
        /// </summary>
        public string cgeneralhid { get; set; }
    }
}
