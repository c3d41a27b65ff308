/*
 * A request for the auxiliary information of one layer, given by ID.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    public class PwGetLayerAuxInfoOpr : BaseSerialOper
    {
        public int nLayerID;                //图层ID
    }
}
