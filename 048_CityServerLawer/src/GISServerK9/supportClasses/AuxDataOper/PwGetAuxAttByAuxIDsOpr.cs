using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper
{
    /// <summary>
    /// Auxiliary attributes by IDs for one layer.
    /// </summary>
    [Serializable]
    public class PwGetAuxAttByAuxIDsOpr : BaseSerialOper
    {
        /// <summary>
        /// 空间图层ID
        /// </summary> 
        public int nLayerID;                    
        /// <summary>
        /// 附属数据的表名
        /// </summary>
        public string strAuxTblName;            
        /// <summary>
        /// 附属数据的id
        /// </summary>
        public string strAuxIDs;               
        /// <summary>
        /// 要显示的附属数据字段名，用','分隔
        /// </summary>
        public string strAuxDataFlds;           

    }

}
