/*
 * Holds the attribute-change request that ChangeFldByAttCon sends through
 * GisSeverClient.SendRequest. That method fills only the layer, field, condition and value
 * strings, so the geometry members keep their defaults.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Edit
{
    [Serializable()]
    public class PwEditLayerAttOper : BaseSerialOper
    {
        public D_Rect rect = new D_Rect();
        public D_Dot center = new D_Dot();
        public string strLayerName;
        public string strFldName;
        public string strAttCon;
        public string strFldVal;
        public short nGeomType;
        public double dRad;
        public Int64 nPolyLen;
        public D_Dot[] pPolyXY;
    }
}
