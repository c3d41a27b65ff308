/*
 * A parameterless request: it adds no fields to BaseSerialOper.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwGetNetData : BaseSerialOper
    {

    }
}
