/*
 * A request that carries a single layer ID and no other field.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.WebGisPlus
{
    [System.Serializable]
    public class PwGetMapMeterOpr : BaseSerialOper
    {
        public int nLayerID;
    }
}
