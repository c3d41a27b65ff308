/*
 * A request whose only field is a single layer ID.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    public class PwCreateHealthTblOper :BaseSerialOper
    {
       public int nLayerID;
    }
}
