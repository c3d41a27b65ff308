/*
 * Request body fields serialized to JSON and posted to the SMS gateway by
 * SendMessageOper.SendMessage.
 */
namespace CityServer.TorroTia
{
    public class MessageModel
    {
        public string account;
        public string password;
        public string msgid;
        public string phones;
        public string content;
        public string sign;
        public string subcode;
        public string sendtime;
    }
}
