/*
 * Inputs for relating one GPoint to one GRegion with a nearness threshold, as plain settable
 * properties. It mirrors CLinRegRelationAnalyse, with a point in place of the line.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class CPntRegRelationAnalyse
    {
        /// <summary>
        /// 被分析的待分析点
        /// </summary>
        private GPoint pnt;

        public GPoint Pnt
        {
            get { return pnt; }
            set { pnt = value; }
        }

        /// <summary>
        /// 待分析点所关联的面数据
        /// </summary>
        private GRegion reg;

        public GRegion Reg
        {
            get { return reg; }
            set { reg = value; }
        }

        /// <summary>
        /// 小于这个值认为相邻
        /// </summary>
        private double nearDis;

        /// <summary>
        /// Starts at 0 and may be set negative; nothing here checks it.
        /// </summary>
        public double NearDis
        {
            get { return nearDis; }
            set { nearDis = value; }
        }
    }
}
