/*
 * Describes one patrol point on a patrol line: the assigned checker, point id, address,
 * coordinates, type, road, district, remark, a time and two status flags. It is marked
 * Serializable and, like the hydrant model, is only fields behind plain get/set properties.
 * Objects are filled either one property at a time after the empty constructor or all at once by
 * the 13-argument constructor.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class PatrolLineMod
    {
        /// <summary>
        /// Nullable: null means no checker is recorded, which is distinct from an id of 0.
        /// </summary>
        private int? nCheckUserId;
        /// <summary>
        /// 巡检人ID
        /// </summary>
        public int? NCheckUserId
        {
            get { return nCheckUserId; }
            set { nCheckUserId = value; }
        }

        private string strPatrolManName;
        /// <summary>
        /// 巡检人
        /// </summary>
        public string StrPatrolManName
        {
            get { return strPatrolManName; }
            set { strPatrolManName = value; }
        }

        /// <summary>
        /// A non-nullable int, so an unset point id reads as 0.
        /// </summary>
        private int nPatrolPointId;
        /// <summary>
        /// 巡查点ID
        /// </summary>
        public int NPatrolPointId
        {
            get { return nPatrolPointId; }
            set { nPatrolPointId = value; }
        }

        private string strPatrolPointPosition;
        /// <summary>
        /// 巡查点地址
        /// </summary>
        public string StrPatrolPointPosition
        {
            get { return strPatrolPointPosition; }
            set { strPatrolPointPosition = value; }
        }

        /// <summary>
        /// The coordinates are nullable decimals here, so a point without a position reads as null.
        /// The hydrant model instead uses non-nullable decimals that fall back to 0m.
        /// </summary>
        private decimal? dbPatrolPositonX;
        /// <summary>
        /// 巡查点坐标X
        /// </summary>
        public decimal? DbPatrolPositonX
        {
            get { return dbPatrolPositonX; }
            set { dbPatrolPositonX = value; }
        }

        private decimal? dbPatrolPositonY;
        /// <summary>
        /// 巡查点坐标Y
        /// </summary>
        public decimal? DbPatrolPositonY
        {
            get { return dbPatrolPositonY; }
            set { dbPatrolPositonY = value; }
        }

        /// <summary>
        /// Type and road are stored as strings rather than ids, so nothing in this class links them
        /// to other records.
        /// </summary>
        private string strPatrolTypeName;
        /// <summary>
        /// 巡查点类型
        /// </summary>
        public string StrPatrolTypeName
        {
            get { return strPatrolTypeName; }
            set { strPatrolTypeName = value; }
        }

        private string strRoadName;
        /// <summary>
        /// 道路名称
        /// </summary>
        public string StrRoadName
        {
            get { return strRoadName; }
            set { strRoadName = value; }
        }

        private string strPatrolDept;
        /// <summary>
        /// 巡查点所属区
        /// </summary>
        public string StrPatrolDept
        {
            get { return strPatrolDept; }
            set { strPatrolDept = value; }
        }

        private string strRemark;
        /// <summary>
        /// 备注
        /// </summary>
        public string StrRemark
        {
            get { return strRemark; }
            set { strRemark = value; }
        }

        /// <summary>
        /// Non-nullable, so an object made by the empty constructor reports DateTime.MinValue here
        /// until a time is set.
        /// </summary>
        private DateTime dtmAddtime;
        /// <summary>
        /// 巡检时间
        /// </summary>
        public DateTime DtmAddtime
        {
            get { return dtmAddtime; }
            set { dtmAddtime = value; }
        }

        /// <summary>
        /// bIsUsed and bIsNormalPoint are separate flags, and any combination of the two is
        /// allowed.
        /// </summary>
        private bool bIsUsed;
        /// <summary>
        /// 是否使用
        /// </summary>
        public bool BIsUsed
        {
            get { return bIsUsed; }
            set { bIsUsed = value; }
        }
        private bool bIsNormalPoint;
        /// <summary>
        /// 是否正常巡查点，false为临时巡查点
        /// </summary>
        public bool BIsNormalPoint
        {
            get { return bIsNormalPoint; }
            set { bIsNormalPoint = value; }
        }

        /// <summary>
        /// 巡查线
        /// </summary>
        public PatrolLineMod()
        {
        }

        /// <summary>
        /// 巡查线
        /// </summary>
        /// <param name="nCheckUserId">巡检人ID</param>
        /// <param name="strPatrolManName">巡检人</param>
        /// <param name="nPatrolPointId">巡查点ID</param>
        /// <param name="strPatrolPointPosition">巡查点地址</param>
        /// <param name="dbPatrolPositonX">巡查点坐标X</param>
        /// <param name="dbPatrolPositonY">巡查点坐标Y</param>
        /// <param name="strPatrolTypeName">巡查点类型</param>
        /// <param name="strRoadName">道路名称</param>
        /// <param name="strPatrolDept">巡查点所属区</param>
        /// <param name="strRemark">备注</param>
        /// <param name="dtmAddtime">巡检时间</param>
        /// <param name="bIsUsed">是否使用</param>
        /// <param name="bIsNormalPoint">是否正常巡查点，false为临时巡查点</param>
        public PatrolLineMod(int? nCheckUserId, string strPatrolManName, int nPatrolPointId, string strPatrolPointPosition, decimal? dbPatrolPositonX, decimal? dbPatrolPositonY, string strPatrolTypeName, string strRoadName, string strPatrolDept, string strRemark, DateTime dtmAddtime, bool bIsUsed, bool bIsNormalPoint)
        {
            // Copies the 13 arguments straight into their fields. The two nullable decimals share
            // a type, as do the four strings from strPatrolTypeName to strRemark, so swapped
            // arguments compile and land in the wrong fields. Passing Y before X, for example,
            // silently transposes the point.
            this.nCheckUserId = nCheckUserId;
            this.strPatrolManName = strPatrolManName;
            this.nPatrolPointId = nPatrolPointId;
            this.strPatrolPointPosition = strPatrolPointPosition;
            this.dbPatrolPositonX = dbPatrolPositonX;
            this.dbPatrolPositonY = dbPatrolPositonY;
            this.strPatrolTypeName = strPatrolTypeName;
            this.strRoadName = strRoadName;
            this.strPatrolDept = strPatrolDept;
            this.strRemark = strRemark;
            this.dtmAddtime = dtmAddtime;
            this.bIsUsed = bIsUsed;
            this.bIsNormalPoint = bIsNormalPoint;
        }
    }
}
