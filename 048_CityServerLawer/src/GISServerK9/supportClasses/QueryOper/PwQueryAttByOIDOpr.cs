/*
 * An attribute query on one layer by OIDs given as a string, with the fields to return.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwQueryAttByOIDOpr : BaseSerialOper
    {
        public int nLayerID;        //要查询的图层ID
        public string strIDs;       //要查询的图层OID
        public string strDisplayFld;    //返回字段，多个以，隔开(只含属性字段)
    }
}
