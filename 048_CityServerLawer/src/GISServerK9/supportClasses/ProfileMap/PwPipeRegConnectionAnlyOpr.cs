/*
 * A request made of one search region, described by a geometry type plus rectangle, circle and
 * polygon fields.
 */
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    public class PwPipeRegConnectionAnlyOpr : BaseSerialOper
    {
        public int nGeomType;               //几何类型
        public D_Rect rect;                 //范围框
        public D_Dot center;                //圆中心点
        public double dRad;                 //半径
        public int nPolyLen;                //点数
        public List<D_Dot> pPolyXY;         //点串
    }
}
