/*
 * Plain holder for a user code, name, phone, content and send time, all kept as strings.
 */
namespace CityServer.AuxDataServer.supportClasses
{
    public class MessageData
    {
        public string userCode;
        public string userName;
        public string userPhone;
        public string content;
        public string sendTime;
    }
}
