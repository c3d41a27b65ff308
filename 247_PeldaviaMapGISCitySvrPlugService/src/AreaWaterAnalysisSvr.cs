/*
 * Serializable payloads that GisSeverClient.SendRequest sends to the GIS server. PwAreaCalcOpr
 * carries the sum and sub layer, OID and field triples for the area calculation. PwNetTraceOpr
 * carries start and end layers, OIDs, direction and paging for the connectivity search. Callers
 * also set opName and mapName, which come from the base class.
 */
using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
	#region 水事务分析

	#region 数据结构Model：pwAreaCalcOpr_3924
	//数据结构 pwAreaCalcOpr_3924
	[Serializable]
	public class PwAreaCalcOpr : Peldavia.MapgisK9.GisSever.Client.SerialDefine.BaseSerialOper
	{
		//汇聚图层ID
        public string sumLayerIDs;
        //汇聚对象OID
        public string sumOIDs;
        //汇聚统计字段名
        public string sumFlds;
        //被汇聚图层ID
        public string subLayerIDs;
        //被汇聚对象OID
        public string subOIDs;
        //被汇聚统计字段名
        public string subFlds;
        //统计方式
        public string strCalcType;
		
		
	}
	#endregion

    #region 数据结构Model：pwNetTraceOpr_3884
    //数据结构 pwNetTraceOpr_3884
    [Serializable]
    public class PwNetTraceOpr : Peldavia.MapgisK9.GisSever.Client.SerialDefine.BaseSerialOper
    { 
        //起点图层ID
        public string nStaLayerID;
        //终点图层ID
        public string nEndLayerID;
        //oid集，多个；隔开
        public string strOIDs;
        //起始结点（1起始结点->终结结点）、2（起始结点<-终结结点）
        public int nDirect;
        /// <summary>
        /// Paging start; _Getsublist sets it to 1, along with nRcdNum 200 and bRtnAll 1.
        /// </summary>
        public long nSIndex;
        //返回记录数，bRetAll为零时要填写
        public short nRcdNum;
        //返回全部（0：不返回；1：返回）
        public short bRtnAll; 
    }
    #endregion


	#endregion
}
