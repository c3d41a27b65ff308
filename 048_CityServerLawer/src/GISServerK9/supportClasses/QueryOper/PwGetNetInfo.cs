/*
 * A request naming one pipe network by its name string.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwGetNetInfo : BaseSerialOper
    {
        public string strNetName;       //管网名称
    }
}
