/*
 * A request to update a named patrol region on one layer for a given month and year, with its
 * shape given by a geometry type and rectangle, circle or polygon fields.
 */
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    [System.Serializable]
    public class PwUpdatePatrolRegInfoOper:BaseSerialOper
    {
        public int nLayerID;
        public int nMonth;
        public int nYear;
        public string strRegName;
        public int nGeomType;               //几何类型
        public D_Rect rect;                 //范围框
        public D_Dot center;                //圆中心点
        public double dRad;                 //半径
        public int nPolyLen;                //点数
        public List<D_Dot> pPolyXY;         //点串
    }
}
