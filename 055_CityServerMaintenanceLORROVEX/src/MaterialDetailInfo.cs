/*
 * One material line with money and quantity as doubles; the constructor zeroes the numbers and
 * empties the strings.
 */
namespace CityServer.Maintenance.LORROVEX
{
    public class MaterialDetailInfo
    {
        public string 项目编号;
        public string 部门名称;
        public string 名称;
        public string 规格;
        public string 单位;
        public double 单价;
        public double 数量;
        /// <summary>
        /// Stored, not computed: 单价 2.5 and 数量 4 leave 总价 at 0 until it is set.
        /// </summary>
        public double 总价;
        public string 领退料名称;
        public string 领退料类型;
        public MaterialDetailInfo()
        {
            项目编号 = "";
            部门名称 = "";
            名称 = "";
            规格 = "";
            单位 = "";
            单价 = 0;
            数量 = 0;
            总价 = 0;
            领退料名称 = "";
            领退料类型 = "";
        }
    }
}
