/*
 * A request giving layer IDs and an attribute condition, both as strings.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwQueryDataElemIDOpr : BaseSerialOper
    {
        public string strLayerIDs;  //要查询的图层IDs
        public string strCon;       //属性查询
    }

}
