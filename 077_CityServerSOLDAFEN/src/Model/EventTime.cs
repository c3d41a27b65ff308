namespace CityServer.SOLDAFEN.Model
{
    public class EventTime
    {
        public string time { get; set; }

        public string type { get; set; }

        public string buryTime { get; set; }

        public string inDatabase { get; set; }

    }

}
