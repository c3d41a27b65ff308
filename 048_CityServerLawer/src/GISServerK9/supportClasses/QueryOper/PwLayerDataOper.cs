/*
 * A request whose only field is an integer layer ID.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwLayerDataOper :BaseSerialOper
    {
        public int nLayerID;        //图层ID
    }
}
