using System;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper
{
    /// <summary>
    /// 获取指定管点管线要素的附属信息记录
    /// </summary>
    [Serializable]
    public class PwGetOneDevAuxInfoOpr : BaseSerialOper
    {
        public int nLayerID;   ///要素图层号
        public string strAuxTblName;     ///要素附属信息表名
        /// <summary>
        /// Query condition applied to the auxiliary table.
        /// </summary>
        public string strAuxCon;     ///附属信息查询条件
        /// <summary>
        /// Despite its type, the oid is carried as a string.
        /// </summary>
        public string nDevOID;     ///要素图层ID
        public string strAuxDataFlds;   ///返回属性列

        public PwGetOneDevAuxInfoOpr()
        {
        }
    }

    /// <summary>
    /// 删除指定管线或管点的编码和管线或管点关联关系
    /// </summary>
    [Serializable]
    public class PwRemoveAuxLinkOpr : BaseSerialOper
    {
        /// <summary>
        /// 图层ID
        /// </summary>
        public int nLayerID;
        /// <summary>
        /// 管线要素oid
        /// </summary>
        public long nDevOID;
        /// <summary>
        /// 附属信息表名
        /// </summary>
        public string strAuxTblName;
        /// <summary>
        /// 需要删除的附属信息id串，','分隔
        /// </summary>
        public string strAuxIDs;

        public PwRemoveAuxLinkOpr()
        {
        }
    }
}
