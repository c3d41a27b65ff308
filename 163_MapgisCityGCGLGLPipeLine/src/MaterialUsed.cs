/*
 * Describes one material used on a project's bid section: name, spec, unit, quantity, price, PaiZi
 * and remark. Unlike the other records here, Count and Price are doubles rather than strings.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 上报用料情况，
    /// </summary>
    public class MaterialUsed
    {
        /// <summary>
        /// Strings start empty while Count and Price start at 0, so an untouched quantity and price
        /// read as zero, not as missing.
        /// </summary>
        public MaterialUsed()
        {
            ProjectID = "";
            BidSectionID = "";
            MaterialName = "";
            Spec = "";
            Unit = "";
            Count = 0;
            Price = 0;
            PaiZi = "";
            Remark = "";
        }

        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        /// <summary>
        ///材料名称
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public double Count { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 牌子
        /// </summary>
        public string PaiZi { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
