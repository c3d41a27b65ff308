using System;
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper
{
    /// <summary>
    /// Auxiliary data query over a region with device and auxiliary conditions.
    /// </summary>
    [Serializable]
    public class PwAuxDataQueryOpr:BaseSerialOper
    {
        /// <summary>
        /// Selects which region fields below apply.
        /// </summary>
        public int nGeomType;		    //几何类型，查询区域类型，0:矩形 1：圆形 2：多边形
        /// <summary>
        /// Rectangle region.
        /// </summary>
        public D_Rect rect;			    //查询区域为矩形
        /// <summary>
        /// Circle center paired with dRad.
        /// </summary>
        public D_Dot center;		    //查询区域为圆形
        /// <summary>
        /// Circle radius.
        /// </summary>
        public double dRad;            //查询区域为圆形
        /// <summary>
        /// Should equal the count of pPolyXY points.
        /// </summary>
        public long    nPolyLen;		//点数
        /// <summary>
        /// Polygon vertices.
        /// </summary>
        public List<D_Dot> pPolyXY;		//坐标
        /// <summary>
        /// Full table name.
        /// </summary>
        public string strAuxTblName;	//数据表全名
        /// <summary>
        /// Spatial layer name.
        /// </summary>
        public string strDevName;		//空间图层名
        /// <summary>
        /// Condition on device attributes.
        /// </summary>
        public string strDevAttCon;	    //设备属性
        /// <summary>
        /// Condition on auxiliary attributes.
        /// </summary>
        public string strAuxAttCon;	    //附数属性

    }
}
