using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.StatOper
{
    /// <summary>
    /// Network statistics over a region; not marked Serializable.
    /// </summary>
    public class PwNetStatOpr : BaseSerialOper
    {
        /// <summary>
        /// 管网名称
        /// </summary>
        public string strNetName;           
        /// <summary>
        /// 需统计字段
        /// </summary>
        public string strStatFld;           
        /// <summary>
        /// 区域定位方式 0：矩形，1：圆，2：多边形
        /// </summary>
        public int nGeomType;               
        /// <summary>
        /// 范围框
        /// </summary>
        public D_Rect rect;                 
        /// <summary>
        /// 圆中心点
        /// </summary>
        public D_Dot center;                
        /// <summary>
        /// 半径
        /// </summary>
        public double dRad;                 
        /// <summary>
        /// 多边形顶点个数
        /// </summary>
        public int nPolyLen;                
        /// <summary>
        /// 10000
        /// </summary>
        public List<D_Dot> pPolyXY;         
        /// <summary>
        ///  空串
        /// </summary>
        public string strCon;               
    }
}
