using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.HitDetectOper
{
    /// <summary>
    /// Clash detection with a named rule over a region.
    /// </summary>
    [System.Serializable]
    public class PwHitDeteceOper : BaseSerialOper
    {
        /// <summary>
        /// HitType : 1=管线开挖,2=燃气安全间距检查
        /// </summary>
        public int nHitType;
        /// <summary>
        /// 检索方案名称
        /// </summary>
        public string strRuleName;
        /// <summary>
        /// 几何框类型
        /// </summary>
        public int nGeomType;
        /// <summary>
        /// Region fields used according to nGeomType.
        /// </summary>
        public D_Rect rect;
        /// <summary>
        /// 几何框的中心
        /// </summary>
        public D_Dot center;
        /// <summary>
        /// 几何框的半径
        /// </summary>
        public double dRad;
        /// <summary>
        /// 几何框的顶点集
        /// </summary>
        public List<D_Dot> pPolyXY;
        /// <summary>
        /// 几何框的顶点数
        /// </summary>
        public long nPolyLen;         
    }
}
