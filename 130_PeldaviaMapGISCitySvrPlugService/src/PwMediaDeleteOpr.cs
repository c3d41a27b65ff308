/*
 * Serializable media delete request that carries nLayerID, nOID and strFiles, all as strings.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 多媒体文件删除操作
    /// </summary>
    [Serializable]
    public class PwMediaDeleteOpr : BaseSerialOper
    {
        public string nLayerID;
        public string nOID;
        public string strFiles;
    }
}
