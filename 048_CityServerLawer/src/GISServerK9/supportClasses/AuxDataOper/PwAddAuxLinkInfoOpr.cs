using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper
{
    /// <summary>
    /// Auxiliary link add keyed by layer ID, unlike the name-keyed UserWaterOper version.
    /// </summary>
    [Serializable]
    public class PwAddAuxLinkInfoOpr : BaseSerialOper
    {
        /// <summary>
        /// 空间图层ID
        /// </summary>              
        public int nLayerID;	
        /// <summary>
        /// 要链接的设备OID
        /// </summary>
        public long nDevOID;
        /// <summary>
        /// 附属数据的表名
        /// </summary>
        public string strAuxTblName;
        /// <summary>
        /// 要链接的附属数据ID，用','分隔
        /// </summary>
        public string strAuxIDs;	
        
    }

}
