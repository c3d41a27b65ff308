/*
 * A request for total patrol pipe length on one layer, within a time span given as begin and end
 * strings, and inside a search region.
 */
using System;
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    [Serializable]
    public class PwTotalPatrolPipeLenOper : BaseSerialOper
    {
        public int nLayerID;
        public string strBeginTime;
        public string strEndTime;
        public int nGeomType;
        public D_Rect rect;
        public D_Dot center;
        public double dRad;
        public int nPolyLen;
        public List<D_Dot> pPolyXY;
    }
}
