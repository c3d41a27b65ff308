/*
 * Inputs for relating two GRegion values, reg0 and reg1, with a nearness distance, as plain
 * settable properties.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class CRegionRelationAnalyse
    {
        /// <summary>
        /// 需要判断与面数据之间关系的面区域
        /// </summary>
        private GRegion reg0;

        public GRegion Reg0
        {
            get { return reg0; }
            set { reg0 = value; }
        }

        /// <summary>
        /// 判断是否与reg0有关系的面区域
        /// </summary>
        private GRegion reg1;

        public GRegion Reg1
        {
            get { return reg1; }
            set { reg1 = value; }
        }

        /// <summary>
        /// 是否相邻的距离阈值 （小于这个值就认为相邻）
        /// </summary>
        private double nearDis;

        /// <summary>
        /// Defaults to 0 and accepts any double; both regions likewise start null and are not
        /// checked.
        /// </summary>
        public double NearDis
        {
            get { return nearDis; }
            set { nearDis = value; }
        }
    }
}
