/*
 * Serializable media update request that carries nLayerID, nOID, strFileName, strFileList and
 * strFileRemark, all held as strings.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 多媒体文件更新请求
    /// </summary>
    [Serializable]
    public class PwMediaUpdateOpr : BaseSerialOper
    {
        public string nLayerID;
        public string nOID;        
        public string strFileName;
        public string strFileList;
        public string strFileRemark;        
    }
}
