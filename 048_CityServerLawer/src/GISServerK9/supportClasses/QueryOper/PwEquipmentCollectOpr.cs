using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    /// <summary>
    /// Equipment collect over a region; a null layer list returns the list of layers instead.
    /// </summary>
    [System.Serializable]
    public class PwEquipmentCollectOpr : BaseSerialOper
    {
        /// <summary>
        /// 设备图层ID
        /// </summary>
        public int nLayerID;
        /// <summary>
        /// 几何类型：0：矩形，1：圆，2：多边形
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
        /// 图层集合，采用逗号隔开,若为null，则返回rtnList为图层集合
        /// </summary>
        public string strCollectLayers; 
    }
}
