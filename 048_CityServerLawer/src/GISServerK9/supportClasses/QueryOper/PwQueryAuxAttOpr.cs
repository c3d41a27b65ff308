/*
 * An auxiliary attribute query: layer, record IDs, table name, fields to show and a condition; all
 * but the layer are strings.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwQueryAuxAttOpr : BaseSerialOper
    {
        public int nLayerID;                //图层ID
        public string strAuxIDs;            //附属数据ID
        public string strAuxTableName;      //附属数据表名称
        public string strDisplayFld;        //显示字段
        public string strAuxCon;            //查询条件
    }
}
