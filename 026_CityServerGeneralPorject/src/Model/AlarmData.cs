/*
 * Carries one alarm record as plain string fields, including density and time, so any parsing of
 * them is left to callers.
 */
namespace CityServer.GeneralPorject.Model
{
    public class AlarmData
    {
        public string ID;
        public string IMEI;
        public string eventType;
        public string eventTypeText;
        public string partTypeText;
        public string density;
        public string time;
        public string eventID;
    }
}
