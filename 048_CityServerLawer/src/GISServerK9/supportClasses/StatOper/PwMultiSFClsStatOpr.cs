using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.StatOper
{
    /// <summary>
    /// Multi-layer statistics over a region; point and line layers take separate names and fields.
    /// </summary>
    public class PwMultiSFClsStatOpr : BaseSerialOper
    {
        /// <summary>
        /// 点图层名
        /// </summary>
        public string strPntLayerNames;      
        /// <summary>
        /// 线图层名
        /// </summary>
        public string strLineLayerNames;     
        /// <summary>
        /// 点图层需统计字段
        /// </summary>
        public string strPntStatFld;         
        /// <summary>
        /// 线图层需统计字段
        /// </summary>
        public string strLineStatFld;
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
        /// 查询条件："" 空串
        /// </summary>
        public string strCon;                
    }
}
