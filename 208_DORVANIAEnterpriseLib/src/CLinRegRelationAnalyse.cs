/*
 * Inputs for relating one GLine to one GRegion with a nearness distance; each is a plain settable
 * property.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class CLinRegRelationAnalyse
    {
        /// <summary>
        /// 被分析的线
        /// </summary>
        private GLine lin;

        public GLine Lin
        {
            get { return lin; }
            set { lin = value; }
        }

        /// <summary>
        /// 线相关联的面数据
        /// </summary>
        private GRegion reg;

        public GRegion Reg
        {
            get { return reg; }
            set { reg = value; }
        }

        /// <summary>
        /// 小于这个值认为邻近
        /// </summary>
        private double nearDis;

        /// <summary>
        /// Starts at 0 and accepts negative values without a check. Under the field's own rule, an
        /// unset threshold of 0 lets no non-negative distance count as near.
        /// </summary>
        public double NearDis
        {
            get { return nearDis; }
            set { nearDis = value; }
        }
    }
}
