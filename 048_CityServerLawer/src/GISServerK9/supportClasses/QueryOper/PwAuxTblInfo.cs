using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    //1.20 由图层ID、要素ID、附属数据ID查询附属数据记录
    [Serializable]
    public class PwAuxTblInfo : BaseSerialOper
    {
        /// <summary>
        /// 空间图层ID
        /// </summary>
        public int nLayerID;                //图层ID
        /// <summary>
        /// 要素ID
        /// </summary>
        public int nFeatureOID;             //要素ID
        /// <summary>
        /// 附属数据记录ID
        /// </summary>
        public string strAuxRecordOIDs;     //附属数据记录OIDs,可空(null);
        /// <summary>
        /// 附属数据表名
        /// </summary>
        public string strAuxTblName;        //附属数据表名，“空”则查询地物与附属数据连接所有附属数据.
        
        /// <summary>
        /// 业务逻辑层的函数回溯，返回数据
        /// </summary>
        public string strAuxReocrd;
    }
}
