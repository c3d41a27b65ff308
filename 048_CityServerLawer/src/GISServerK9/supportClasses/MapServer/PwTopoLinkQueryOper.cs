using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.MapServer
{
    /// <summary>
    /// Topology link query; nLayerID is a string of several IDs despite the n prefix.
    /// </summary>
    [System.Serializable]
    public class PwTopoLinkQueryOper:BaseSerialOper
    {
        /// <summary>
        /// 图层IDs
        /// </summary>
        public string nLayerID;
        /// <summary>
        /// 属性查询条件
        /// </summary>
        public string strAttCon;
        /// <summary>
        /// 0： 矩形查询，1：圆查询，2：多边形查询，3：线，4：点
        /// </summary>
        public short nRectType;
        /// <summary>
        /// 范围框
        /// </summary>
        public D_Rect rect;
        /// <summary>
        /// 顶点个数
        /// </summary>
        public long nPolyLen;
        /// <summary>
        /// 顶点数组
        /// </summary>
        public List<D_Dot> pPolyXY;
    }
}
