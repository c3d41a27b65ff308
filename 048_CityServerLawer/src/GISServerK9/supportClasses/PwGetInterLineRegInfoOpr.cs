/*
 * Serializable operation object holding a layer id, a geometry type, a rectangle, a center with
 * radius, and a polygon given as a point count and a point list.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class PwGetInterLineRegInfoOpr : BaseSerialOper
    {
        public int nLayerID;
        public int nGeomType;
        public D_Rect rect;
        public D_Dot center;
        public Double dRad;
        public int nPolyLen;
        public List<D_Dot> pPolyXY;
    }
}
