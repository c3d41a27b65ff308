/*
 * Serializable request object. Through its BaseSerialOper base it carries two public fields to the
 * auxiliary-table structure operation: a layer ID held as a long, and an auxiliary table name.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 附属表结构查询（GVP_AuxDataOper.GetAuxTblStruct）的参数：301的GetAuxTableInfo所用
    /// </summary>
    [Serializable]
    public class PwGetAuxTblStructOpr : BaseSerialOper
    {
        public long nLayerID;            //图层ID
        public string strAuxName;        //附属表名
    }
}
