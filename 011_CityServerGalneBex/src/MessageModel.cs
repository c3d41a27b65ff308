/*
 * JSON request body for the SMS gateway; only message and phone are set.
 */
namespace CityServer.GalneBex
{
    public class MessageModel
    {
        public string appid;
        public string message;
        public string phone;
        public string isp;
    }
}
