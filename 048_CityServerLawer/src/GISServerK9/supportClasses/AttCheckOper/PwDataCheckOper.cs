/*
 * Holds parameter objects for data checks. PwDataCheckOper carries a layer ID plus one search
 * region: a rectangle, a circle given by center and radius, or polygon points with a count. Most
 * of the check types extend it with their own fields. The topology-degree check instead derives
 * from BaseSerialOper directly, so it has no region fields. TopoDegreeCheckResult is the only type
 * here not derived from BaseSerialOper.
 */
using System;
using CityServer.DataTypes;
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper
{
    [Serializable]
    public class PwDataCheckOper : BaseSerialOper
    {
        public long nLayerID;
        public int nGeomType;
        public D_Rect rect;
        public D_Dot center;
        public double dRad;
        /// <summary>
        /// Nothing in this class keeps nPolyLen equal to the number of points in pPolyXY, so the
        /// caller sets both.
        /// </summary>
        public List<D_Dot> pPolyXY;
        public long nPolyLen;
    }
    
    public class PwOverClosePointCheckOper : PwDataCheckOper
    {
        #region 成员变量
        public string strCheckLayerID;
        public double dTolerance;
        /// <summary>
        /// This is an int flag (1 or 0), while the overlapped-line check declares its bCrossLayer
        /// as a bool.
        /// </summary>
        public int bCrossLayer; //1:	是,	0:否
	    public int bExcludeNeighbour;     //排除首尾相联要素
        /// <summary>
        /// 只检查是否孤立要素 1:是,   0:否
        /// </summary>
		public int bOnlyIsolated;

        #endregion
    }

    public class PwOverlappedLineCheckOper : PwDataCheckOper
    {
        public string strCheckLayerID;
        public double dTolerance;
        public bool bCrossLayer;       //1:	是,	0:否
    }

    public class PwNullValueCheckOper : PwDataCheckOper
    {
        public string strFldName;
    }

    public class PwIsolatedPntCheckOper : PwDataCheckOper
    {
        public string strLayerID;
    }

    public class PwIsolatedLineCheckOper : PwDataCheckOper
    {
        public string strLayerID;
    }

    public class PwTopoDegreeCheckOper : BaseSerialOper
    {
        /// <summary>
        /// Uses long IDs and a level count but no region, because this class derives from
        /// BaseSerialOper rather than PwDataCheckOper.
        /// </summary>
        public long nLayerID;
        public long nOID;
        public Int32 nLevel;    //监测层次数，具体含义及取值请见参数说明
    };

    public class TopoDegreeCheckResult
    {
        /// <summary>
        /// Carries a Geometry with its type name as text, plus the level, which defaults to 0.
        /// </summary>
        public Geometry geometry { get; set; }
        public string geometryType { get; set; }
        public int nLevel = 0;      //监测层次数，具体含义及取值请见参数说明
    }

    public class PwPipeDiamCheckOper : PwDataCheckOper
    {
        public string strCheckLayerID;          //检查图层
        public int bConsiderCorner;     //是否控制转弯半径，1：控制     0：不控制
        public int bThree;              //控制三径处理，1：控制     0：不控制    暂不控制
        public int bFour;               //控制四径处理，1：控制     0：不控制    暂不控制
        public int bBigSmall;           //管径大小接头，1：控制     0：不控制
        public int bEqualNo;            //管径相等接头，1：控制     0：不控制
    }
}
