using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper
{
    /// <summary>
    /// Auxiliary field values for one layer.
    /// </summary>
    [Serializable]
    public class PwGetAuxFldValuesOpr : BaseSerialOper
    {
        /// <summary>
        /// 空间图层ID
        /// </summary> 
        public int nLayerID;                    
        /// <summary>
        /// 附属数据表名
        /// </summary>
        public string strAuxTblName;          
        /// <summary>
        /// 查询的附属数据表的字段
        /// </summary>
        public string strFldName;              
        /// <summary>
        /// 查询条件
        /// </summary>
        public string strCon;                   

    }

}
