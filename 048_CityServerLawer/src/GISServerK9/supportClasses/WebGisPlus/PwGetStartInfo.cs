/*
 * An empty request that declares no fields beyond those of BaseSerialOper.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.WebGisPlus
{
    [System.Serializable]
    public class PwGetStartInfo:BaseSerialOper
    {

    }


}
