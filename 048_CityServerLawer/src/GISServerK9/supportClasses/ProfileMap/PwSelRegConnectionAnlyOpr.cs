/*
 * A request that pairs a start feature (layer ID, object ID and which end of it) with a search
 * region and a valve-state flag.
 */
using System;
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    [Serializable]
    public class PwSelRegConnectionAnlyOpr : BaseSerialOper
    {
        public int nLayerID;             //图层ID
        public int nPointID;             //起始点对象ID
        /// <summary>
        /// 0：起点   1：终点
        /// </summary>
        public int nEndNod;          
        public int nGeomType;               //几何类型
        public D_Rect rect;                 //范围框
        public D_Dot center;                //圆中心点
        public double dRad;                 //半径
        public int nPolyLen;                //点数
        public List<D_Dot> pPolyXY;         //点串
        /// <summary>
        /// When set to 1, control points whose mdValveState marks them closed are excluded.
        /// </summary>
        public int bUseValveState;          //排除关闭mdValveState控制点 1：排除
    }
}
