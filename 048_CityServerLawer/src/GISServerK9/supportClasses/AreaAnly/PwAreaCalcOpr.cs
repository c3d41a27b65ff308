/*
 * Holds two requests as plain public fields. PwAreaCalcOpr pairs "sum" and "sub" sets of layer
 * IDs, OIDs and field lists as strings. PwNetTraceOpr describes a trace between a start layer and
 * an end layer.
 */
using System;


namespace CityServer.Lawer.GISServerK9.supportClasses.AreaAnly
{
    [Serializable]
    public class PwAreaCalcOpr:BaseSerialOper
    {
        public string sumLayerIDs;
        public string sumOIDs;
        public string sumFlds;
        public string sumAuxFlds;

        public string subLayerIDs;
        public string subOIDs;
        public string subFlds;
        public string subAuxFlds;

        public string strCalcType;//计算类型
    }

    [Serializable]
    public class PwNetTraceOpr : BaseSerialOper
    {
        public int nStaLayerID;
        public int nEndLayerID;
        public string strOIDs;
        public int nDirect;
        public int nSIndex;
        public int nRcdNum;
        public short bRtnAll;
    }
}
