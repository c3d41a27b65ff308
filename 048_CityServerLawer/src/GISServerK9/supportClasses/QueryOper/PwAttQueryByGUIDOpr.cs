/*
 * A request that locates a feature on one layer by its GUID string.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwAttQueryByGUIDOpr : BaseSerialOper
    {
        public int nLayerID;        //图层ID
        public string strGUID;      //图层GUID
    }
}
