/*
 * An attribute query on one layer by element IDs, naming which fields to return.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwQueryAttByElemIDOpr : BaseSerialOper
    {
        public int nLayerID;        //图层ID
        public string strElemIDs;   //要素ID"，"号连接
        public string strDisplayFlds;       //返回字段
    }
}
