/*
 * A request that pairs a spatial layer ID with an auxiliary table name, both as public fields.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper
{
    public class PwGetAuxTblStructOpr : BaseSerialOper
    {
        /// <summary>
        /// 空间图层ID
        /// </summary> 
        public int nLayerID;                
        /// <summary>
        /// 附属数据表名
        /// </summary>
        public string strAuxName;          
    }
}
