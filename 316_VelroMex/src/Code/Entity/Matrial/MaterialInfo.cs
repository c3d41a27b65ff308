namespace VelroMex.Code.Entity.Matrial
{
    /// <summary>
    /// One line of a material record, linked to its header through cgeneralhid and ordered by
    /// crowno.
    /// </summary>
    public class MaterialInfo
    {
        /// <summary>
        /// 物资记录id
        /// </summary>
        public string cgeneralhid { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string crowno { get; set; }

        /// <summary>
        /// 业务日期
        /// </summary>
        public string dbizdate { get; set; }

        /// <summary>
        /// 物资id
        /// </summary>
        public string cmaterialoid { get; set; }

        /// <summary>
        /// 物资编码
        /// </summary>
        public string materialcode { get; set; }

        /// <summary>
        /// 物资名称
        /// </summary>
        public string materialname { get; set; }

        /// <summary>
        /// 物资规格
        /// </summary>
        public string materialspec { get; set; }

        /// <summary>
        /// 物资类型
        /// </summary>
        public string materialtype { get; set; }

        /// <summary>
        /// 库存单位（hid）
        /// </summary>
        public string castunitid { get; set; }

        /// <summary>
        /// 库存单位名称
        /// </summary>
        public string castunitname { get; set; }

        /// <summary>
        /// 项目（hid）
        /// </summary>
        public string cprojectid { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string cprojectname { get; set; }

        /// <summary>
        /// 应收件数
        /// </summary>
        public string nshouldassistnum { get; set; }

        /// <summary>
        /// 实收辅数量
        /// </summary>
        public string nassistnum { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public string ncostprice { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public string ncostmny { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string vserialcode { get; set; }

        /// <summary>
        /// 业务描述
        /// </summary>
        public string vnotebody { get; set; }

        /// <summary>
        /// 维修类型
        /// </summary>
        public string vbdef10 { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string vbdef8 { get; set; }

        /// <summary>
        /// 状态名称
        /// </summary>
        public string vbdef8name { get; set; }

        /// <summary>
        /// 更换后配件ID
        /// </summary>
        public string vbdef11 { get; set; }
    }
}
