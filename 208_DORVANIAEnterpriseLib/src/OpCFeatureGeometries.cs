using DORVANIA.EnterpriseLib;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 专用X版空间叠加类
    /// </summary>
    public class OpCFeatureGeometries
    {
        //要素的个数
        public int iFeatureNum;
        //要素的几何坐标点集
        public OpCFeatureGeometry[] pInfo;
    }
}
