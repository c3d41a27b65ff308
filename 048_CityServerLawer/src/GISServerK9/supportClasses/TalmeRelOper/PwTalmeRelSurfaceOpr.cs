/*
 * Holds two requests. The first is a source search with the same fields as PwBreakSurfaceOpr. The
 * second is a flow-path request naming one feature by layer and OID.
 */
using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.TalmeRelOper
{
    [Serializable]
    public class PwTalmeRelSurfaceOpr : BaseSerialOper
    {
        public int breaksurfaceType;                 //0：点选起始节点   1：框选起始节点
        public D_Dot pntDot0;                   //检索水源按钮在点图层上的检索点
        public D_Dot pntDot1;                   //检索水源按钮在面图层上的检索点
        public string nObjIDs;
        public string lineSFName;                  //水源图层名
    }

    [Serializable]
    public class PwWaterFlowPathAnlyOpr : BaseSerialOper
    {
        public int nLayerID;
        public int nOID;
    }
}
