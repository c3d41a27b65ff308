/*
 * Serializable request to export auxiliary table data for listed features of one layer.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    [Serializable]
    public class PwExportAuxDataOpr : BaseSerialOper
    {
        public long nLayerID;
        public string strAuxName;        //附属表名
        public string strOIDs;        //要素ID，多个ID参数之间使用逗号分隔

        /// <summary>
        /// Sets the layer to zero and both strings to empty, so an unfilled request carries empty
        /// strings rather than null.
        /// </summary>
        public PwExportAuxDataOpr()
        {
            nLayerID = 0;
            strAuxName = string.Empty;
            strOIDs = string.Empty;
        }

    }
}
