using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    /// <summary>
    /// Health table record update; adds point as a fourth region type and is not marked
    /// Serializable.
    /// </summary>
    public class PwUpdateHealthTblRcdOper : BaseSerialOper
    {
        /// <summary>
        /// 更新图层ID
        /// </summary>
        public int nLayerID;
        /// <summary>
        /// 主键字段名与主键值对应关系
        /// </summary>
        public string strFldValInfo;
        /// <summary>
        /// 几何类型：0：矩形，1：圆，2：多边形，3：点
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
        /// 点数
        /// </summary>
        public int nPolyLen;                
        /// <summary>
        /// 点串
        /// </summary>
        public List<D_Dot> pPolyXY;         
        /// <summary>
        /// sql查询条件
        /// </summary>
        public string strCon;               
    }
}
