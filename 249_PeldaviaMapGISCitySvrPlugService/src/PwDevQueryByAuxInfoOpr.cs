/*
 * Serializable request for features by auxiliary table, comma-separated feature ids and layer; its
 * string fields default to null.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    [Serializable]
    public class PwDevQueryByAuxInfoOpr : BaseSerialOper
    {
        public string strAuxName;        //附属表名
        public string strArrOIDs;        //要素ID，多个ID参数之间使用逗号分隔
        public string nLayerID;          //图层ID
        /// <summary>
        /// No constructor sets this, so it stays zero unless the caller fills it.
        /// </summary>
        public short bRecord;

    }
}
