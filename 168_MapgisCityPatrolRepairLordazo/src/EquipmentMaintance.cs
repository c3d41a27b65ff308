using Robot;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using CityWorkFlowPublicTableUtilsLib;
using System.Data.SqlClient;
using CityWorkFlow.DataAuthority;
using CityWorkFlow;
using System.Web;
namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// One repairer's workload points per task type; every score starts at 0.0.
    /// </summary>
    public class EquipmentMaintance
    {
        public EquipmentMaintance()
        {
            维修人员 = "";
            民用户维护积分 = 0.0;
            点火1档积分 = 0.0;
            点火2档积分 = 0.0;
            点火3档积分 = 0.0;
            表具送检积分 = 0.0;
            调压器维护积分 = 0.0;
            安检积分 = 0.0;
            过滤器维护积分 = 0.0;
            阀门维护积分 = 0.0;
            // The total is a plain property and is not computed from the other scores here;
            // whoever fills the row must set it.
            合计积分 = 0.0;
        }
        /// <summary>
        /// 维修人员
        /// </summary>
        public string 维修人员 { get; set; }
        /// <summary>
        /// 民用户维护积分
        /// </summary>
        public double 民用户维护积分 { get; set; }
        /// <summary>
        /// 点火1档积分
        /// </summary>
        public double 点火1档积分 { get; set; }
        /// <summary>
        /// 点火2档积分
        /// </summary>
        public double 点火2档积分 { get; set; }
        /// <summary>
        /// 点火3档积分
        /// </summary>
        public double 点火3档积分 { get; set; }
        /// <summary>
        /// 表具送检积分
        /// </summary>
        public double 表具送检积分 { get; set; }
        /// <summary>
        /// 调压器维护积分
        /// </summary>
        public double 调压器维护积分 { get; set; }
        /// <summary>
        /// 安检积分
        /// </summary>
        public double 安检积分 { get; set; }
        /// <summary>
        /// 过滤器维护积分
        /// </summary>
        public double 过滤器维护积分 { get; set; }
        /// <summary>
        /// 阀门维护积分
        /// </summary>
        public double 阀门维护积分 { get; set; }
        /// <summary>
        /// 合计积分
        /// </summary>
        public double 合计积分 { get; set; }
    }
}
