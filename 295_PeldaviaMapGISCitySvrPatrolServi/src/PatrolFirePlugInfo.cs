/*
 * Serializable record for one fire hydrant point: an integer ID, X and Y coordinates as doubles, a
 * short patrol point type, and a set of text fields for position, department, builder, remark, map
 * sheet number, calibre, ownership and meter number. Every property is a plain get/set over its
 * own private field with no checks, so whatever is assigned is returned unchanged. The
 * [Serializable] attribute lets .NET formatters that work on fields, such as BinaryFormatter,
 * write the whole object, private fields included.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 消火栓信息实体类
    /// </summary>
       [Serializable]
   public  class PatrolFirePlugInfo
    {
        #region  字段响应属性

        /// <summary>
        /// The ID is an int that reads 0 when it has never been set.
        /// </summary>
        private int nFirePlugId;
        /// <summary>
        /// 消火栓标识
        /// </summary>
        public int NFirePlugId
        {
            set { nFirePlugId = value; }
            get { return nFirePlugId; }
        }

        /// <summary>
        /// Coordinates are non-nullable doubles with no unit or reference system fixed here; an
        /// unset coordinate reads 0 and cannot be told apart from a real 0.
        /// </summary>
        private double dbPointx;
        /// <summary>
        /// 		巡检点坐标X
        /// </summary>
        public double DbPointx
        {
            set { dbPointx = value; }
            get { return dbPointx; }
        }
        private double dbPointy;
        /// <summary>
        /// 巡检点坐标Y
        /// </summary>
        public double DbPointy
        {
            set { dbPointy = value; }
            get { return dbPointy; }
        }

        /// <summary>
        /// The point type is a short, so it only holds values from -32768 to 32767.
        /// </summary>
        private short sPatrolTypeid;
        /// <summary>
        ///巡检点类型  
        /// </summary>
        public short SPatrolTypeid
        {
            set { sPatrolTypeid = value; }
            get { return sPatrolTypeid; }
        }

        /// <summary>
        /// Every string field below starts null and is never defaulted to an empty string.
        /// </summary>
        private string strPatrolPointPosition;
        /// <summary>
        /// 巡检点位置
        /// </summary>
        public string StrPatrolPointPosition
        {
            set { strPatrolPointPosition = value; }
            get { return strPatrolPointPosition; }
        }
        private string strPatrolDept;
        /// <summary>
        /// 巡检部门
        /// </summary>
        public string StrPatrolDept
        {
            set { strPatrolDept = value; }
            get { return strPatrolDept; }
        }

        private string strAddby;
        /// <summary>
        /// 建设人员
        /// </summary>
        public string StrAddby
        {
            set { strAddby = value; }
            get { return strAddby; }
        }

        private string strRemark;
        /// <summary>
        /// 备注
        /// </summary>
        public string StrRemark
        {
            set { strRemark = value; }
            get { return strRemark; }
        }


        private string strMapNO;
        /// <summary>
        ///  图幅号
        /// </summary>
        public string StrMapNO
        {
            set { strMapNO = value; }
            get { return strMapNO; }
        }
        private string strUserNO;
        /// <summary>
        /// 权证编号
        /// </summary>
        public string StrUserNO
        {
            set { strUserNO = value; }
            get { return strUserNO; }
        }

        private string strPointNO;
        /// <summary>
        /// 阀门编号
        /// </summary>
        public string StrPointNO
        {
            set { strPointNO = value; }
            get { return strPointNO; }
        }
        /// <summary>
        /// Calibre is kept as text, not a number, so any arithmetic on it needs parsing first.
        /// </summary>
        private string strPipeRound;
        /// <summary>
        /// 口径
        /// </summary>
        public string StrPipeRound
        {
            set { strPipeRound = value; }
            get { return strPipeRound; }
        }
        private string strPropertyRightDept;
        /// <summary>
        /// 产权单位
        /// </summary>
        public string StrPropertyRightDept
        {
            set { strPropertyRightDept = value; }
            get { return strPropertyRightDept; }
        }

        private string strSettingAddr;
        /// <summary>
        /// 埋设单位
        /// </summary>
        public string StrSettingAddr
        {
            set { strSettingAddr = value; }
            get { return strSettingAddr; }
        }
        private string strWaterType;
        /// <summary>
        /// 自来水类型
        /// </summary>
        public string StrWaterType
        {
            set { strWaterType = value; }
            get { return strWaterType; }
        }
           

        /// <summary>
        /// The meter number is text as well, so leading zeros or letters are kept as given.
        /// </summary>
        private string strMeterNO;
        /// <summary>
        /// 水表编号
        /// </summary>
        public string StrMeterNO
        {
            set { strMeterNO = value; }
            get { return strMeterNO; }
        }
        #endregion
    }
}
