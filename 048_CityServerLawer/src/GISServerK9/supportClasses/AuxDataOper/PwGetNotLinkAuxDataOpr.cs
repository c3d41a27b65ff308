using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper
{
    /// <summary>
    /// Unlinked auxiliary data with sorting.
    /// </summary>
    [Serializable]
    public class PwGetNotLinkAuxDataOpr : BaseSerialOper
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
        /// 查询条件
        /// </summary>
        public string strAuxCon;           
        /// <summary>
        /// 排序字段
        /// </summary>
        public string strSortFldName;      
        /// <summary>
        /// 排序方式
        /// </summary>
        public int    nSortType;           
        
    }

}
