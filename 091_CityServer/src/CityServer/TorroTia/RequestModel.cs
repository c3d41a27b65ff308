/*
 * Holds the SMS gateway's JSON reply; result "0" means success.
 */
namespace CityServer.TorroTia
{
    public class RequestModel
    {
        public string msgid { get; set; }
        public string result { get; set; }
        public string desc { get; set; }
    }
}
