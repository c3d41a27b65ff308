/*
 * A plain pair of text and value strings with no behaviour.
 */
namespace CityServer.OMS
{
    public class GetVectorIPResultItem
    {
        public string text;
        public string value;
    }
}
