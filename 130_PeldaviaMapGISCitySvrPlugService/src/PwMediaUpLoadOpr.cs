/*
 * Serializable media upload request that carries nLayerID, nOID, bLocal and strFileName, each held
 * as a string.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 多媒体文件上传操作
    /// </summary>
    [Serializable]
    public class PwMediaUpLoadOpr : BaseSerialOper
    {
        public string nLayerID;
        public string nOID;
        public string bLocal;
        public string strFileName;     
    }
}
