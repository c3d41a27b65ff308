/*
 * A request for node queries over one region chosen by nGeomType, with a layer filter, an
 * attribute condition, a sort field and return and export flags.
 */
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    [System.Serializable]
    public class PwNetEndNodQueryOpr : BaseSerialOper
    {
        public string strLayerIDs;              //图层ID
        /// <summary>
        /// Only the region fields that match this code carry the shape: rect for 0, center and dRad
        /// for 1, and pPolyXY with nPolyLen for 2.
        /// </summary>
        public int nGeomType;                   //检索类型 ：0：矩形，1：圆，2：多边形
        public D_Rect rect;                     //矩形区域
        public D_Dot center;                    //中心点
        public double dRad;                     //半径
        public int nPolyLen;                    //多边形点串数
        public List<D_Dot> pPolyXY;             //多边形顶点数
        public int nEndNod;                     //是否返回首末点，0：不返回，1：返回
        public int nIsolatedNod;                //是否返回孤立点，0：不返回，1：返回
        public string strCon;                   //属性条件
        public string strOrderFld;              //排序字段名称
        public int bExport;                     //是否导出excle，0：不导出，1：导出
    }
}
