/*
 * Describes one patrol line with an ID, a point-position string, X and Y coordinates, a road name,
 * a remark and two flags, all as properties over private fields. It is marked [Serializable], so
 * formatters that require that attribute accept it. The coordinates use decimal, which keeps
 * base-10 values exact, so 114.305 is stored as 114.305 rather than as the nearest binary double.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class PatrolLineInfo
    {
        #region 字段定义

        private Int32 patrolLineID;
        private string strPatrolPointPosition;
        private decimal dbPatrolPositonX;
        private decimal dbPatrolPositonY;
        private string strRoadName;
        private string strRemark;
        private Boolean bIsUsed;
        private Boolean bIsNormalPoint;

        #endregion 字段定义

        #region 构造

        public PatrolLineInfo()
        {
        }

        /// <summary>
        /// Sets seven of the eight fields. StrPatrolPointPosition is not a parameter, so it stays
        /// null until it is assigned through its property.
        /// </summary>
        public PatrolLineInfo(Int32 patrolLineID, decimal dbPatrolPositonX, decimal dbPatrolPositonY, string strRoadName, string strRemark, Boolean bIsUsed, Boolean bIsNormalPoint)
        {
            // The this. prefix is needed because each parameter has the same name as the field it
            // fills; without it, each assignment would write the parameter to itself.
            this.patrolLineID = patrolLineID;
            this.dbPatrolPositonX = dbPatrolPositonX;
            this.dbPatrolPositonY = dbPatrolPositonY;
            this.strRoadName = strRoadName;
            this.strRemark = strRemark;
            this.bIsUsed = bIsUsed;
            this.bIsNormalPoint = bIsNormalPoint;
        }

        #endregion 构造

        #region 属性

        /// <summary>
        /// 线的ID
        /// </summary>
        public Int32 PatrolLineID
        {
            get { return patrolLineID; }
            set { patrolLineID = value; }
        }

        /// <summary>
        /// 线定义几何体的每个点，有这些点，面就可以构成了  为了能形成面，几个点之间的顺序，非常重要
        /// </summary>
        public string StrPatrolPointPosition
        {
            // Kept as one opaque string. Nothing here parses it or checks it against
            // DbPatrolPositonX and DbPatrolPositonY.
            get { return strPatrolPointPosition; }
            set { strPatrolPointPosition = value; }
        }

        /// <summary>
        /// 线定义的X轴经度
        /// </summary>
        public decimal DbPatrolPositonX
        {
            get { return dbPatrolPositonX; }
            set { dbPatrolPositonX = value; }
        }

        /// <summary>
        /// 线定义的Y轴经度
        /// </summary>
        public decimal DbPatrolPositonY
        {
            get { return dbPatrolPositonY; }
            set { dbPatrolPositonY = value; }
        }

        /// <summary>
        /// 路线名称
        /// </summary>
        public string StrRoadName
        {
            get { return strRoadName; }
            set { strRoadName = value; }
        }

        /// <summary>
        ///备注
        /// </summary>
        public string StrRemark
        {
            get { return strRemark; }
            set { strRemark = value; }
        }

        /// <summary>
        /// 是否被使用
        /// </summary>
        public Boolean BIsUsed
        {
            // BIsUsed and BIsNormalPoint are independent flags. Both default to false, and no
            // combination of them is rejected.
            get { return bIsUsed; }
            set { bIsUsed = value; }
        }

        /// <summary>
        /// 是否是普通点
        /// </summary>
        public Boolean BIsNormalPoint
        {
            get { return bIsNormalPoint; }
            set { bIsNormalPoint = value; }
        }

        #endregion 属性
    }
}
